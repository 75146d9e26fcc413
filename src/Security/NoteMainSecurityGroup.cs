/*
 * Groups the note permissions by the kind of record a note is attached to. There is a default
 * group plus seven NoteSecurityGroup children, one per record type, all created in
 * LegacyInitItems. GetForType searches the base Groups collection for a child whose DataType
 * equals a given type.
 */
namespace Expand.Security {
    using System;
    using Expand.Data.Objects;

    public class NoteMainSecurityGroup : SecurityGroupBase<NoteSecurityGroup> {
        #region Fields
        NoteSecurityGroup fDefault;
        NoteSecurityGroup fClient;
        NoteSecurityGroup fDealer;
        NoteSecurityGroup fSale;
        NoteSecurityGroup fJob;
        NoteSecurityGroup fUser;
        NoteSecurityGroup fAnnouncement;
        NoteSecurityGroup fPurchaseOrder;
        #endregion

        public override string DisplayName() => "Notes";

        public override string CodePrefix() => "Note";

        /// <summary>
        /// Returns the first group that implements ITypedSecurity and whose DataType is exactly the
        /// given type. A derived type does not match. A matching group that is not a
        /// NoteSecurityGroup yields null through the as cast, and no match also yields null.
        /// </summary>
        public NoteSecurityGroup GetForType(Type DataType) {
            foreach (SecurityGroupBase groupBase in Groups)
                if (groupBase is ITypedSecurity && (groupBase as ITypedSecurity).DataType == DataType)
                    return groupBase as NoteSecurityGroup;
            return null;
        }

        internal override void LegacyInitItems() {
            InitDefault(ref fDefault);
            // The Client group passes Entity as its type argument, while its code comes from
            // nameof(Client).
            InitGroup<NoteSecurityGroup, Entity>(ref fClient, nameof(Client), "Client Notes");
            InitGroup<NoteSecurityGroup, Dealer>(ref fDealer, nameof(Dealer), "Dealer Notes");
            InitGroup<NoteSecurityGroup, Sale>(ref fSale, nameof(Sale), "Sale Notes");
            InitGroup<NoteSecurityGroup, Job>(ref fJob, nameof(Job), "Job Notes");
            InitGroup<NoteSecurityGroup, Expand.Data.Objects.User>(ref fUser, nameof(User), "User Notes");
            InitGroup<NoteSecurityGroup, Announcement>(ref fAnnouncement, nameof(Announcement), "Announcement Notes");
            InitGroup<NoteSecurityGroup, PurchaseOrder>(ref fPurchaseOrder, nameof(PurchaseOrder), "Purchase Order Notes");
        }

        public NoteSecurityGroup Default => fDefault;
        public NoteSecurityGroup Client => fClient;
        public NoteSecurityGroup Dealer => fDealer;
        public NoteSecurityGroup Sale => fSale;
        public NoteSecurityGroup Job => fJob;
        public NoteSecurityGroup User => fUser;
        public NoteSecurityGroup Announcement => fAnnouncement;
        public NoteSecurityGroup PurchaseOrder => fPurchaseOrder;
    }
}
