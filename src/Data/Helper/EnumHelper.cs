/*
 * Turns an enum value into display text, preferring the member's Display name, then its
 * Description, then the member name itself.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Expand.Data.Helper
{
    /// <summary>
    /// Enum display helpers.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// The member's Display name, else its Description, else its name.
        /// </summary>
        public static string GetEnumDescription(this Enum value)
        {
            // A combined flags value or an undefined number has no field of that exact name, so
            // GetField returns null and the plain ToString text is returned, such as "3" or "Read,
            // Write".
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field != null)
            {
                string name = field.GetCustomAttribute<DisplayAttribute>()?.Name;
                if (name != null)
                    return name;
                string description = field.GetCustomAttribute<DescriptionAttribute>()?.Description;
                if (description != null)
                    return description;
            }
            return value.ToString();
        }
    }
}
