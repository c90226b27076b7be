using System;

namespace VelraVel.Common.Runtime.Attributes
{
    /// <summary>
    /// Inspector hint: only one component of the given type belongs on the object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DisallowMultipleComponentOfTypeAttribute : Attribute
    {
        public DisallowMultipleComponentOfTypeAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; private set; }
    }
}
