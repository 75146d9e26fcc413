/*
 * Defines material permissions: a main group with prefix "Material" that creates a default child
 * and four children tied to data types, and the child group type that registers five material
 * actions. The main group builds its children eagerly in LegacyInitItems and exposes them through
 * plain getters, and each typed child records its data type so FindForType can find it. Because
 * keys come from stacked prefixes, the same action code gets a different key in each child.
 */
using System;

namespace Expand.Security {

    public class MaterialMainSecurityGroup : SecurityGroupBase {

        MaterialSecurityGroup fDefault;
        MaterialSecurityGroup fSale;
        MaterialSecurityGroup fPurchaseOrder;
        MaterialSecurityGroup fMobileContract;
        MaterialSecurityGroup fJob;

        /// <summary>
        /// Runs at the start of InitItems, before the reflection pass; the getters below return
        /// null until it has run.
        /// </summary>
        internal override void LegacyInitItems() {

            // The default child ends with an empty prefix, so its Delete item keys as "Material" +
            // "" + "Delete" = "MaterialDelete" under any ancestor prefixes, while the Job child's
            // Delete becomes "MaterialJobDelete".
            InitDefault(ref fDefault);

            InitGroup<MaterialSecurityGroup, Expand.Data.Objects.Job>(ref fJob, "Job", "Job Materials");
            InitGroup<MaterialSecurityGroup, Expand.Data.Objects.Sale>(ref fSale, "Sale", "Sale Materials");
            InitGroup<MaterialSecurityGroup, Expand.Data.Objects.PurchaseOrder>(ref fPurchaseOrder, "PO", "Purchase Orders");
            InitGroup<MaterialSecurityGroup, Expand.Data.Objects.MobileContract>(ref fMobileContract, "Mobile", "Mobiles Contract Accessories");


        }

        public override string CodePrefix() {
            return "Material";
        }

        public override string DisplayName() {
            return "Materials";
        }

        public MaterialSecurityGroup Default {
            get { return fDefault; }
        }

        public MaterialSecurityGroup Sale {
            get { return fSale; }
        }

        public MaterialSecurityGroup PurchaseOrder {
            get { return fPurchaseOrder; }
        }

        public MaterialSecurityGroup MobileContract {
            get { return fMobileContract; }
        }

        public MaterialSecurityGroup Job {
            get { return fJob; }
        }
    }
    public class MaterialSecurityGroup : SecurityGroupCustom, ITypedSecurity {

        SecurityItem fDelete;
        SecurityItem fModify;
        SecurityItem fModifyLocking;
        SecurityItem fModifyUnitCost;
        SecurityItem fModifyUnitSell;
        Type fType;

        /// <summary>
        /// These are only starting values: the one-argument InitGroup keeps them, while the Set
        /// done by the custom or default InitGroup replaces them after the items are registered.
        /// </summary>
        public MaterialSecurityGroup() {
            Set("Material", "Material");
        }
        internal override void LegacyInitItems() {
            // Each call returns early once its field is set, so repeated InitItems runs leave
            // these five items unchanged.
            InitItem(ref fDelete, "Delete", "Allow to delete existing materials", "");
            InitItem(ref fModify, "Modify", "Allow to modify materials collection (add/modify)", "");
            InitItem(ref fModifyLocking, "ModifyLocking", "Allow to modify locked materials, including lock status", "");
            InitItem(ref fModifyUnitCost, "ModifyUnitCost", "Allow to modify unit cost", "");
            InitItem(ref fModifyUnitSell, "ModifyUnitSell", "Allow to modify unit sell", "");
        }

        public SecurityItem Delete {
            get { return fDelete; }
        }

        public SecurityItem Modify {
            get { return fModify; }
        }

        public SecurityItem ModifyLocking {
            get { return fModifyLocking; }
        }

        public SecurityItem ModifyUnitCost {
            get { return fModifyUnitCost; }
        }

        public SecurityItem ModifyUnitSell {
            get { return fModifyUnitSell; }
        }

        public Type DataType {
            get { return fType; }
        }

        /// <summary>
        /// Called by the typed InitGroup after this group's items are registered; FindForType
        /// compares its argument against the stored type.
        /// </summary>
        public void SetType<T>() where T : Expand.Data.Objects.BaseObject {
            fType = typeof(T);
        }

    }
}
