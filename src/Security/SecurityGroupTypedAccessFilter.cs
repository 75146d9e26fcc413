/*
 * Adds a lazily created data filter to the typed access group. The constructor repeats the base
 * constructor's Set and SetType calls with the same T. AccessDataType mirrors DataType, and
 * InternalSetType forwards to SetType so the type can change after construction.
 */
namespace Expand.Security {
    using System;
    using Expand.Data.Objects;
    using Expand.Extensions;

    public class SecurityGroupTypedAccessFilter<T> : SecurityGroupTypedAccess<T>, ITypedSecurity, ISecurityFilter, ISecurityValue
        where T : BaseObject {

        public SecurityGroupTypedAccessFilter() : base() {
            Set(typeof(T).Name, typeof(T).Name.ToSplitString());
            SetType<T>();
        }

        #region Fields
        DataFilterSecurityItem fFilter;
        #endregion

        public Type AccessDataType => DataType;

        public DataFilterSecurityItem Filter {
            get {
                if (fFilter == null)
                    InitItem(ref fFilter, "Filter", "Filter");
                return fFilter;
            }
        }

        public void InternalSetType<T0>() where T0 : BaseObject => SetType<T0>();
    }
}
