/*
 * Stores a supplier commission claim in tblSupplierCommissionClaim, holding an optional submission
 * date, a reference number of up to 250 characters and a status. It owns its
 * SupplierCommissionClaimItem rows through the "SupplierCommissionClaim-Items" association. Its
 * attachments are filed under the SupplierCommissionClaim attachment type.
 */
using DevExpress.Xpo;
using Expand.Attributes.Data;
using System;
using System.Drawing;
using System.Linq;

namespace Expand.Data.Objects
{
    [PersistentAttribute("tblSupplierCommissionClaim")]
    [AttachmentSupported(AttachmentType.SupplierCommissionClaim)]
    public class SupplierCommissionClaim : BaseObjectWithID
    {

        public SupplierCommissionClaim(UnitOfWork Session) :
                base(Session)
        {
        }

        /// <summary>
        /// Status holds the enum's zero value until it is set.
        /// </summary>
        private SupplierCommissionClaimStatusEnum fStatus;

        /// <summary>
        /// Nullable, so the submission date can stay empty.
        /// </summary>
        DateTime? fDateSubmitted;
        public DateTime? DateSubmitted
        {
            get { return fDateSubmitted; }
            set { SetPropertyValue(nameof(DateSubmitted), ref fDateSubmitted, value); }
        }
        [Size(250)]
        public string ReferenceNumber
        {
            get { return fReferenceNumber; }
            set { SetPropertyValue(nameof(ReferenceNumber), ref fReferenceNumber, value); }
        }

        string fReferenceNumber;

        public SupplierCommissionClaimStatusEnum Status
        {
            get { return fStatus; }
            set { SetPropertyValue(nameof(Status), ref fStatus, value); }
        }

        /// <summary>
        /// Backreference child items of this 'SupplierCommissionClaim' ('tblSupplierCommissionClaimItem')
        /// </summary>
        [Association("SupplierCommissionClaim-Items")]
        public XPCollection<SupplierCommissionClaimItem> Items => GetCollection<SupplierCommissionClaimItem>("Items");
    }
}
