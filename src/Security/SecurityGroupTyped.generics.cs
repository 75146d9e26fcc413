/*
 * Generic form that fixes DataType to T in its constructor.
 */
namespace Expand.Security {
    using Expand.Data.Objects;

    public class SecurityGroupTyped<T> : SecurityGroupTyped where T : BaseObject {

        public SecurityGroupTyped() : base() => SetType<T>();
    }
}
