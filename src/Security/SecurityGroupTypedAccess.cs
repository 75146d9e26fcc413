/*
 * Generic base for groups that carry an access group and a data type. The constructor sets the
 * code to T's type name and the caption to that name passed through ToSplitString, then records T
 * as DataType. Access is created on first read.
 */
namespace Expand.Security {
    using System;
    using Expand.Data.Objects;
    using Expand.Extensions;

    public class SecurityGroupTypedAccess<T> : SecurityGroupCustom, ITypedSecurity, ISecurityAccess, ISecurityValue
        where T : BaseObject {

        public SecurityGroupTypedAccess() {
            Set(typeof(T).Name, typeof(T).Name.ToSplitString());
            SetType<T>();
        }

        #region Fields
        Type fDataType;
        AccessSecurityGroup fAccess;
        #endregion

        public Type DataType => fDataType;

        public AccessSecurityGroup Access {
            get {
                if (fAccess == null)
                    InitGroup(ref fAccess);
                return fAccess;
            }
        }

        public void SetType<T0>() where T0 : BaseObject => fDataType = typeof(T0);
    }
}
