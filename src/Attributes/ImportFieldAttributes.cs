using System;

namespace Expand.Attributes
{
    /// <summary>
    /// Marks a property that the data-import tool must not offer or write.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ImportFieldExcludedAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a property that an import file must supply.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ImportFieldRequiredAttribute : Attribute
    {
    }
}
