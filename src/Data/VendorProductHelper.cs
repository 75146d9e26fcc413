/*
 * Finds, creating on first use, a fixed set of vendor service products, each identified by its
 * product code and served by one extension method on UnitOfWork. Each method falls back to a new
 * session when given null, looks the product up by ProductCode and returns it if found. When it is
 * missing, the method builds the product with fixed field values in a separate session, commits
 * it, and calls itself on the original session so the result is read back through that session.
 * All seven methods share this flow and differ only in the code and field values they use.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Data.Objects;

namespace Expand.Data
{
    public static class VendorProductHelper
    {
        public static VendorServiceProduct  GetLoyaltyBonusVendorServiceProduct(this UnitOfWork  session)
        {
            // An extension method can be called on a null receiver, so a null session is replaced
            // with a new one; the next line covers CreateSession giving null.
            session ??= DataModule.CreateSession();
            if (session == null) return null;

            var criteria = new BinaryOperator(VendorServiceProduct.Fields.ProductCode, "LoyaltyBonus",
                BinaryOperatorType.Equal);
            var Sp = session.FindObject<VendorServiceProduct>(criteria);
            if (Sp == null)
            {
                // Creation goes through its own session, so its CommitChanges writes only the new
                // product and leaves pending changes in the caller's unit of work uncommitted.
                IExpandSession LicenceESession = DataModule.CreateSession();
                // If no new session is available, the caller's session is used, cast to
                // IExpandSession; the commit then also writes any other pending changes in that
                // session.
                LicenceESession ??= (IExpandSession)session;
                Sp = new VendorServiceProduct(LicenceESession.This);
                // Commission group, product code and category all take the same value for this
                // product.
                Sp.CommissionRateGroup = "LoyaltyBonus";
                Sp.ProductCode = "LoyaltyBonus";
                Sp.LookupCode = "custom";
                Sp.Title = "Loyalty Bonus Redemption";
                Sp.Category = "LoyaltyBonus";
                Sp.Group = "";
                LicenceESession.CommitChanges();
                // Runs the lookup again on the caller's session, so the returned object belongs to
                // that session rather than to the one that created it; this second call finds the
                // committed product.
                return session.GetLoyaltyBonusVendorServiceProduct();
            }

            return Sp;
        }
        /// <summary>
        /// Same lookup-or-create flow, keyed on "RevenuePlan"; the group and category use the
        /// spaced form "Revenue Plan".
        /// </summary>
        public static VendorServiceProduct  GetRevenuePlanVendorServiceProduct(this UnitOfWork  session)
        {
            session ??= DataModule.CreateSession();
            if (session == null) return null;

            var criteria = new BinaryOperator(VendorServiceProduct.Fields.ProductCode, "RevenuePlan",
                BinaryOperatorType.Equal);
            var Sp = session.FindObject<VendorServiceProduct>(criteria);
            if (Sp == null)
            {
                IExpandSession LicenceESession = DataModule.CreateSession();
                LicenceESession ??= (IExpandSession)session;
                Sp = new VendorServiceProduct(LicenceESession.This);
                Sp.CommissionRateGroup = "Revenue Plan";
                Sp.LookupCode = "custom";
                Sp.ProductCode = "RevenuePlan";
                Sp.Title = "Revenue Plan";
                Sp.Category = "Revenue Plan";
                Sp.Group = "";
                LicenceESession.CommitChanges();
                return session.GetRevenuePlanVendorServiceProduct();
            }

            return Sp;
        }
        /// <summary>
        /// Same flow for code "TBS-OEM"; it shares the "TBS" commission group and category with the
        /// other TBS products and is placed in the "Dealer Equipment" group.
        /// </summary>
        public static VendorServiceProduct  GetTBSPTOemVendorServiceProduct(this UnitOfWork  session)
        {
            session ??= DataModule.CreateSession();
            if (session == null) return null;

            var criteria = new BinaryOperator(VendorServiceProduct.Fields.ProductCode, "TBS-OEM",
                BinaryOperatorType.Equal);
            var Sp = session.FindObject<VendorServiceProduct>(criteria);
            if (Sp == null)
            {
                IExpandSession LicenceESession = DataModule.CreateSession();
                LicenceESession ??= (IExpandSession)session;
                Sp = new VendorServiceProduct(LicenceESession.This);
                Sp.CommissionRateGroup = "TBS";
                Sp.ProductCode = "TBS-OEM";
                Sp.LookupCode = "custom";
                Sp.Title = "TBS OEM Payment";
                Sp.Category = "TBS";
                Sp.Group = "Dealer Equipment";
                LicenceESession.CommitChanges();
                return session.GetTBSPTOemVendorServiceProduct();
            }

            return Sp;
        }
        /// <summary>
        /// Same flow for "TBS-INSTALL", grouped under "Installation".
        /// </summary>
        public static VendorServiceProduct  GetTBSPTInstallVendorServiceProduct(this UnitOfWork  session)
        {
            session ??= DataModule.CreateSession();
            if (session == null) return null;
            var Sp = session.FindObject<VendorServiceProduct>(new BinaryOperator(VendorServiceProduct.Fields.ProductCode, "TBS-INSTALL", BinaryOperatorType.Equal));
            if (Sp == null)
            {
                IExpandSession LicenceESession = DataModule.CreateSession();
                LicenceESession ??= (IExpandSession)session;
                Sp = new VendorServiceProduct(LicenceESession.This);
                Sp.ProductCode = "TBS-INSTALL";
                Sp.CommissionRateGroup = "TBS";
                Sp.Title = "TBS Install Payment";
                Sp.LookupCode = "custom";
                Sp.Category = "TBS";
                Sp.Group = "Installation";
                LicenceESession.CommitChanges();
                return session.GetTBSPTInstallVendorServiceProduct();
            }

            return Sp;
        }
        /// <summary>
        /// Same flow for "TBS-SALE", grouped under "Sale Commission".
        /// </summary>
        public static VendorServiceProduct  GetTBSPTSaleVendorServiceProduct(this UnitOfWork  session)
        {
            session ??= DataModule.CreateSession();
            if (session == null) return null;
            var Sp = session.FindObject<VendorServiceProduct>(new BinaryOperator(VendorServiceProduct.Fields.ProductCode, "TBS-SALE", BinaryOperatorType.Equal));
            if (Sp == null)
            {
                IExpandSession LicenceESession = DataModule.CreateSession();
                LicenceESession ??= (IExpandSession)session;
                Sp = new VendorServiceProduct(LicenceESession.This);
                Sp.ProductCode = "TBS-SALE";
                Sp.CommissionRateGroup = "TBS";
                Sp.Title = "TBS Sale Commission";
                Sp.Category = "TBS";
                Sp.LookupCode = "custom";
                Sp.Group = "Sale Commission";
                LicenceESession.CommitChanges();
                return session.GetTBSPTSaleVendorServiceProduct();
            }

            return Sp;
        }
        /// <summary>
        /// Same flow for "TBS-MAINTSALE", grouped under "Maintenance Sale".
        /// </summary>
        public static VendorServiceProduct  GetTBSPTMaintenanceSaleVendorServiceProduct(this UnitOfWork  session)
        {
            session ??= DataModule.CreateSession();
            if (session == null) return null;
            var Sp = session.FindObject<VendorServiceProduct>(new BinaryOperator(VendorServiceProduct.Fields.ProductCode, "TBS-MAINTSALE", BinaryOperatorType.Equal));
            if (Sp == null)
            {
                IExpandSession LicenceESession = DataModule.CreateSession();
                LicenceESession ??= (IExpandSession)session;
                Sp = new VendorServiceProduct(LicenceESession.This);
                Sp.ProductCode = "TBS-MAINTSALE";
                Sp.CommissionRateGroup = "TBS";
                Sp.Title = "TBS Maintenance Sale Commission";
                Sp.Category = "TBS";
                Sp.LookupCode = "custom";
                Sp.Group = "Maintenance Sale";
                LicenceESession.CommitChanges();
                return session.GetTBSPTMaintenanceSaleVendorServiceProduct();
            }

            return Sp;
        }
        /// <summary>
        /// Same flow for "TBS-MAINT", grouped under "Maintenance"; its code is a prefix of
        /// "TBS-MAINTSALE", but the Equal comparison keeps the two lookups apart.
        /// </summary>
        public static VendorServiceProduct  GetTBSPTMaintenanceVendorServiceProduct(this UnitOfWork  session)
        {
            session ??= DataModule.CreateSession();
            if (session == null) return null;
            var Sp = session.FindObject<VendorServiceProduct>(new BinaryOperator(VendorServiceProduct.Fields.ProductCode, "TBS-MAINT", BinaryOperatorType.Equal));
            if (Sp == null)
            {
                IExpandSession LicenceESession = DataModule.CreateSession();
                LicenceESession ??= (IExpandSession)session;
                Sp = new VendorServiceProduct(LicenceESession.This);
                Sp.ProductCode = "TBS-MAINT";
                Sp.CommissionRateGroup = "TBS";
                Sp.Title = "TBS Maintenance Commission";
                Sp.Category = "TBS";
                Sp.LookupCode = "custom";
                Sp.Group = "Maintenance";
                LicenceESession.CommitChanges();
                return session.GetTBSPTMaintenanceVendorServiceProduct();
            }

            return Sp;
        }
    }
}
