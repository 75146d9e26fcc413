/*
 * Adds a settable Dealer to the read-only DealerLinked inherited from IDealerLinkObject.
 */
using Expand.Data.Objects;

namespace Expand.Data
{
    public interface IDealerObject : IDealerLinkObject
    {
        Dealer Dealer { get; set; }
    }
}
