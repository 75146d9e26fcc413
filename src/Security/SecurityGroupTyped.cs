/*
 * Non-generic base for groups bound to one BaseObject type; DataType stays null until SetType<T>
 * records the type.
 */
namespace Expand.Security {
    using System;
    using Expand.Data.Objects;

    public class SecurityGroupTyped : SecurityGroupCustom, ITypedSecurity {
        #region Fields
        Type fDataType;
        #endregion

        public Type DataType => fDataType;

        public void SetType<T>() where T : BaseObject => fDataType = typeof(T);
    }
}
