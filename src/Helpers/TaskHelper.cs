/*
 * Maps a data object's runtime Type to the ItemValue link type that matches it, and falls through
 * to SysAdmin for any type not listed.
 */
using Expand.Data.Objects;
using System;

namespace Expand.Helpers
{
    public static class TaskHelper
    {
        public static ItemValue.ItemValueLinkTypeEnum GetTaskLinkType(Type dataType)
        {
            // Each test is exact type equality, so a subclass of Sale or of any other listed type
            // does not match and ends at the SysAdmin default.
            if (dataType == typeof(Sale))
            {
                return ItemValue.ItemValueLinkTypeEnum.Sale;
            }
            if (dataType == typeof(Dealer))
            {
                return ItemValue.ItemValueLinkTypeEnum.Dealer;
            }
            if (dataType == typeof(Entity))
            {
                return ItemValue.ItemValueLinkTypeEnum.Entity;
            }
            if (dataType == typeof(Project))
            {
                return ItemValue.ItemValueLinkTypeEnum.Project;
            }
            if (dataType == typeof(Job))
            {
                return ItemValue.ItemValueLinkTypeEnum.Job;
            }
            if (dataType == typeof(User))
            {
                return ItemValue.ItemValueLinkTypeEnum.User;
            }
            if (dataType == typeof(Supplier))
            {
                return ItemValue.ItemValueLinkTypeEnum.Supplier;
            }

            // A null type also lands here, because comparing null with each typeof result is
            // false.
            return ItemValue.ItemValueLinkTypeEnum.SysAdmin;
        }
    }
}
