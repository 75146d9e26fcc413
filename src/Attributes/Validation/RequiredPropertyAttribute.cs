/*
 * Data-free marker attribute, allowed once per property; it derives directly from Attribute, not
 * from any DataAnnotations type.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Expand.Attributes.Validation
{
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class RequiredPropertyAttribute : Attribute
{
	public RequiredPropertyAttribute()
	{
	}
}
} // namespace Expand.Attributes.Validation
