/*
 * Defines a notification rule tied to a sale status, persisted by XPO to
 * tblSaleStatusNotifications. It holds a message template, reminder settings, boolean recipient
 * flags and an explicit list of user recipients. GetProcessedMessage fills the template from a
 * given sale by replacing %Name% tokens with values read from that sale.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using Expand.Attributes.Data;

using Expand.Data;

namespace Expand.Data.Objects
{
    [Persistent("tblSaleStatusNotifications")]
    public class SaleStatusNotification : BaseObject
    {


        string _comment;
        [Size(SizeAttribute.Unlimited)]
        public string Comment
        {
            get { return _comment; }
            set { SetPropertyValue(nameof(Comment), ref _comment, value); }
        }

        string _Message;
        [Size(SizeAttribute.Unlimited)]
        public string Message
        {
            get { return _Message; }
            set { SetPropertyValue(nameof(Message), ref _Message, value); }
        }

        /// <summary>
        /// Builds the text by applying every token to the template in turn. "Sale %ID% is now
        /// %Status%" for sale 17 with status title "Approved" gives "Sale 17 is now Approved".
        /// </summary>
        public string GetProcessedMessage(Sale sale)
        {
            var ret = Message;
            // An empty or null template returns "" before the sale is touched, so on this path a
            // null sale does not throw.
            if (string.IsNullOrEmpty(ret))
                return "";
            Dictionary<string, string> values = new Dictionary<string, string>();
            // A null sale throws a NullReferenceException here. Status, Category, Client,
            // ClientToBill and Dealer may each be null, giving a null value for their token.
            values.Add("ID", sale.ID.ToString());
            // The date uses the default ToString format of SaleDate, with no explicit format
            // applied.
            values.Add("Date", sale.SaleDate.ToString());
            values.Add("Status", sale.Status?.Title);
            values.Add("Category", sale.Category?.Title);
            values.Add("SiteCompany", sale.Client?.TradingName);
            values.Add("BillingCompany", sale.ClientToBill?.TradingName);
            values.Add("Dealer", sale.Dealer?.TradingName);
            foreach (var item in values.Keys)
            {
                // string.Replace matches case-sensitively, and a null replacement removes the
                // token. Tokens not listed here, or in different case, stay in the text unchanged.
                ret = ret.Replace("%" + item + "%", values[item]);
            }
            return ret;

        }


        bool _IsInactive;
        public bool IsInactive
        {
            get { return _IsInactive; }
            set { SetPropertyValue(nameof(IsInactive), ref _IsInactive, value); }
        }

        int _iD;
        [Key(true)]
        public int ID
        {
            get { return _iD; }
            set { SetPropertyValue(nameof(ID), ref _iD, value); }
        }

        int _reminderDays;
        public int ReminderDays
        {
            get { return _reminderDays; }
            set { SetPropertyValue(nameof(ReminderDays), ref _reminderDays, value); }
        }

        bool _sendENS;
        public bool SendENS
        {
            get { return _sendENS; }
            set { SetPropertyValue(nameof(SendENS), ref _sendENS, value); }
        }

        bool _setReminder;
        public bool SetReminder
        {
            get { return _setReminder; }
            set { SetPropertyValue(nameof(SetReminder), ref _setReminder, value); }
        }

        SaleStatus _status;
        /// <summary>
        /// The association name must match the one on the SaleStatus side for XPO to pair this
        /// reference with its collection.
        /// </summary>
        [Association("tblSaleStatusNotificationLinks")]
        public SaleStatus Status
        {
            get { return _status; }
            set { SetPropertyValue(nameof(Status), ref _status, value); }
        }

        string _title;
        [Size(200)]
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(nameof(Title), ref _title, value); }
        }

        bool _toDealerAccountsOfficer;
        public bool ToDealerAccountsOfficer
        {
            get { return _toDealerAccountsOfficer; }
            set { SetPropertyValue(nameof(ToDealerAccountsOfficer), ref _toDealerAccountsOfficer, value); }
        }

        bool _toDealerPrincipal;
        public bool ToDealerPrincipal
        {
            get { return _toDealerPrincipal; }
            set { SetPropertyValue(nameof(ToDealerPrincipal), ref _toDealerPrincipal, value); }
        }

        bool _toDealerSalesCoordinator;
        public bool ToDealerSalesCoordinator
        {
            get { return _toDealerSalesCoordinator; }
            set { SetPropertyValue(nameof(ToDealerSalesCoordinator), ref _toDealerSalesCoordinator, value); }
        }

        bool _toPartnerSupportAccounts;
        public bool ToPartnerSupportAccounts
        {
            get { return _toPartnerSupportAccounts; }
            set { SetPropertyValue(nameof(ToPartnerSupportAccounts), ref _toPartnerSupportAccounts, value); }
        }

        bool _toPartnerSupportManager;
        public bool ToPartnerSupportManager
        {
            get { return _toPartnerSupportManager; }
            set { SetPropertyValue(nameof(ToPartnerSupportManager), ref _toPartnerSupportManager, value); }
        }

        bool _toPrimaryDealerOnly;
        public bool ToPrimaryDealerOnly
        {
            get { return _toPrimaryDealerOnly; }
            set { SetPropertyValue(nameof(ToPrimaryDealerOnly), ref _toPrimaryDealerOnly, value); }
        }

        bool _toSalesPerson;
        public bool ToSalesPerson
        {
            get { return _toSalesPerson; }
            set { SetPropertyValue(nameof(ToSalesPerson), ref _toSalesPerson, value); }
        }

        /// <summary>
        /// UseAssociationNameAsIntermediateTableName makes XPO name the link table after the
        /// association rather than generating a name.
        /// </summary>
        [Association("tblSaleStatusNotificationUserLinks", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<User> ToUsers
        {
            get { return GetCollection<User>(nameof(ToUsers)); }
        }

        /// <summary>
        /// The session passed here owns this object and the objects loaded through its references
        /// and collections.
        /// </summary>
        public SaleStatusNotification(UnitOfWork session) : base(session) { }

    }
}
