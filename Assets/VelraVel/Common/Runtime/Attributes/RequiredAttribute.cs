using UnityEngine;

namespace VelraVel.Common.Runtime.Attributes
{
    /// <summary>
    /// Inspector hint: the field must be assigned.
    /// </summary>
    public class RequiredAttribute : PropertyAttribute
    {
        public string Message { get; set; }
    }
}
