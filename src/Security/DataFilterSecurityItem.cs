/*
 * Supplies the Filter item that the typed security groups declare: a custom item whose allowed
 * values are six scope levels numbered 0 to 5, each wider than the one before, plus the BaseObject
 * type it applies to. The groups create it lazily through InitItem and read its levels through
 * Values.
 */
namespace Expand.Security {
    using System;
    using System.Collections.Generic;
    using Expand.Data.Objects;
    using Expand.Extensions;
    using static Expand.Security.SecurityItemCustom;

    /// <summary>
    /// Attribute gives the security user the ability to restrict what data they view within given parameters
    /// </summary>
    public class DataFilterSecurityItem : SecurityItemCustom, ITypedSecurity {
        #region Fields
        private Type fDataType;
        /// <summary>
        /// Static, so every instance of this class gets the same list object from Values.
        /// </summary>
        static List<SecurityItemValue> fValues;
        #endregion

        public override List<SecurityItemValue> Values => ScopeValues;

        public Type DataType => fDataType;

        #region Methods
        public void SetType<T>() where T : BaseObject => fDataType = typeof(T);

        /// <summary>
        /// Built lazily on first read. The null check creates the list and adds levels 0 to 5 in
        /// order, so each entry's position equals its number. Later reads return the same list.
        /// </summary>
        static List<SecurityItemValue> ScopeValues {
            get {
                if (fValues == null) {
                    fValues = new List<SecurityItemValue>();
                    // Only level 0 passes true as the final constructor argument; levels 1 to 5
                    // pass false.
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
