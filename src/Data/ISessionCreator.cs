/*
 * Source of ExpandSession objects over a shared ThreadSafeDataLayer, created with or without a
 * user id.
 */
using DevExpress.Xpo;

namespace Expand.Data
{
    public interface ISessionCreator
    {
        ThreadSafeDataLayer DataLayer { get; }

        ExpandSession CreateSession(int UserId);

        ExpandSession CreateSession();
    }
}
