// Stands in for the Unity editor's inspector: reads and sets the serialized fields a saved scene holds.
using System;
using System.Reflection;

public static class Inspector
{
    // Set(target, "_a", 1, "_b", x): each named field (private ones of base classes too) gets its value.
    public static T Set<T>(T target, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            Field(target, (string) namesAndValues[i]).SetValue(target, namesAndValues[i + 1]);
        }

        return target;
    }

    public static object Get(object target, string name)
    {
        return Field(target, name).GetValue(target);
    }

    private static FieldInfo Field(object target, string name)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                return field;
            }
        }

        throw new MissingFieldException(target.GetType().Name, name);
    }
}
