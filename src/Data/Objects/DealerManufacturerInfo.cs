/*
 * Describes a manufacturer a dealer deals with and the quote tools offered for it, keyed by
 * integer ID; QuoteTools is never null when read.
 */
using System;
using System.Collections.Generic;

namespace Expand.Data.Objects {
    [Serializable]
    public class DealerManufacturerInfo {

        private Dictionary<int, QuoteToolInfo> fQuoteTools;

        public int ID { get; set; }
        public string Title { get; set; }
        public string Category { get; set; }
        public Dictionary<int, QuoteToolInfo> QuoteTools { get => fQuoteTools = fQuoteTools ?? new Dictionary<int, QuoteToolInfo>(); set => fQuoteTools = value; }
    }
}
