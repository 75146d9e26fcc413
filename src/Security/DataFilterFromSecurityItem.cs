/*
 * Defines a data-filter security item whose choices are six fixed scope levels, numbered 0 to 5,
 * from NotVisible up to All, and which records the BaseObject type it filters. The level list is
 * built once in a static field and returned by Values to every instance. The data type stays null
 * until SetType is called.
 */
namespace Expand.Security {
    using System;
    using System.Collections.Generic;
    using Expand.Data.Objects;
    using Expand.Extensions;
    using static Expand.Security.SecurityItemCustom;

    public class DataFilterFromSecurityItem : SecurityItemCustom, ITypedSecurity {
        #region Fields
        private Type fDataType;
        /// <summary>
        /// Static, so one list is shared by every instance of this class; a caller that edits the
        /// list returned by Values changes it for all of them.
        /// </summary>
        static List<SecurityItemValue> fValues;
        #endregion

        public override List<SecurityItemValue> Values => ScopeValues;

        public Type DataType => fDataType;

        #region Methods
        public void SetType<T>() where T : BaseObject => fDataType = typeof(T);

        static List<SecurityItemValue> ScopeValues {
            get {
                if (fValues == null) {
                    fValues = new List<SecurityItemValue>();
                    // Only the level 0 entry passes true as its final argument.
                    fValues.Add(new SecurityItemValue(0, "NotVisible", "Items are not visible", true));
                    fValues.Add(new SecurityItemValue(1, "Personal", "Show only items directly associated with the user", false));
                    fValues.Add(new SecurityItemValue(2, "Supervisees", "Show Personal and items directly associated with users supervisees", false));
                    fValues.Add(new SecurityItemValue(3, "Dealer", "Show Personal, Supervisees and items associated with the users assigned dealer", false));
                    fValues.Add(new SecurityItemValue(4, "Dealer Group", "Show Personal, Supervisees, Dealer, and items associated with dealers within the users assigned dealer group", false));
                    fValues.Add(new SecurityItemValue(5, "All", "Show all items", false));
                }

                return fValues;
            }
        }
        #endregion
    }
}
