using System;
using System.Reflection;

namespace BT.GameShared
{
    /// <summary>
    /// Marks the enum member DataTable uses for a cell that names no member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class Fallback : Attribute
    {
        /// <summary>
        /// The member of enumType marked with Fallback, or null when none is.
        /// </summary>
        public static object GetFallbackValue(Type enumType)
        {
            foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.IsDefined(typeof(Fallback), false))
                {
                    return field.GetValue(null);
                }
            }
            return null;
        }
    }
}
