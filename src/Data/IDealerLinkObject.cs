/*
 * Read-only linked dealer; IDealerObject extends this with a settable Dealer.
 */
using Expand.Data.Objects;

namespace Expand.Data
{
    public interface IDealerLinkObject
    {
        Dealer DealerLinked { get; }
    }
}
