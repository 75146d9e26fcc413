/*
 * Names a dealer group and the IDs of its dealers; DealerIds reads as an empty list rather than
 * null when unset.
 */
using System;
using System.Collections.Generic;

namespace Expand.Data.Objects {
    [Serializable]
    public class DealerGroupInfo {

        public int ID { get; set; }
        public string Title { get; set; }
        public IEnumerable<int> DealerIds { get => fDealerIds = fDealerIds ?? new List<int>(); set => fDealerIds = value; }

        private IEnumerable<int> fDealerIds;
    }
}
