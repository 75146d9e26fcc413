/*
 * Vendor link sent through DataContract serialization, so only the members marked DataMember
 * travel.
 */
using Expand.Data.Objects;
using Microsoft.Extensions.Logging;
using System;
using System.Runtime.Serialization;

namespace Expand.Data.Objects {
    [DataContract]
    public class DealerVendorInfo {

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public DealerVendor.VendorTypeEnum Type { get; set; }

        [DataMember]
        public QuoteToolInfo TBSPT { get; set; }

        [DataMember]
        public DealerManufacturerInfo Manufacturer { get; set; }

        /// <summary>
        /// Not required in incoming data; when absent it deserializes as false.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool IsCertified { get; set; }

    }
}
