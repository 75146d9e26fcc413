/*
 * Band category groups, with Description attributes giving their display names.
 */
using System.ComponentModel;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Expand.Security;

namespace Expand.Data.Objects
{
    public enum DealerBandCategoryGroupEnum
    {
        [Description("Other")]
        Other = 0,
        [Description("Complex Data")]
        ComplexData = 1,
        /// <summary>
        /// Hidden with Browsable(false) but kept at 2, so records already holding 2 still map to
        /// Cloud.
        /// </summary>
        [Description("Old Cloud/IaaS/SaaS"), Browsable(false)]
        Cloud = 2,
        [Description("Fixed")]
        Fixed = 3,
        [Description("TBS")]
        TBS = 4,
        [Description("Mobility")]
        Mobility = 5,
    }
}
