/*
 * Dealer relationship states for referral, Eltera and vendor links, plus a flags set for
 * announcement audiences. In all three status enums NotApplicable is -100 and SignedAgreement is
 * 100.
 */
using System;
using System.ComponentModel;
using DevExpress.Xpo;

namespace Expand.Data.Objects
{
    public enum DealerReferralStatusEnum
    {
        NotApplicable = -100,
        SELNOLIATerminated = -20,
        DealerDeclined = -10,
        Lead = -5,
        NoAgreement = -1,
        Unknown = 0,
        AwaitingAgreement = 1,
        SignedAgreement = 100
    }

    public enum DealerElteraStatusEnum
    {
        NotApplicable = -100,
        ElteraTerminated = -50,
        SELNOLIATerminated = -20,
        DealerDeclined = -10,
        Lead = -5,
        NoAgreement = -1,
        Unknown = 0,
        AwaitingAgreement = 1,
        Expired = 5,
        SignedAgreement = 100
    }

    public enum DealerVendorStatusEnum
    {
        NotApplicable = -100,
        SELNOLIATerminated = -20,
        VendorDeclined = -10,
        Lead = -5,
        /// <summary>
        /// Here AwaitingAgreement is -1 and NoAgreement is 0, unlike the referral and Eltera enums,
        /// where NoAgreement is -1 and AwaitingAgreement is 1.
        /// </summary>
        AwaitingAgreement = -1,
        NoAgreement = 0,
        SignedAgreement = 100
    }

    /// <summary>
    /// Each role has its own bit, so audiences combine: SalesPerson | DealerPrincipals is 1 + 8 =
    /// 9.
    /// </summary>
    [Flags]
    public enum AnnouncementUserVisibilityEnum
    {
        [Description("Sales Person")] SalesPerson = 1 ,
        [Description("Sales Coordinators")]SalesCoordinators = 2,
        [Description("Account Officers")] AccountOfficers = 4,
        [Description("Dealer Principals")] DealerPrincipals = 8,
        [Description("BMS Administrators")] BMSAdministrators = 16
    }
}
