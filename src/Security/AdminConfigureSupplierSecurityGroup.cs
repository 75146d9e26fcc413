/*
 * Declares the Supplier permissions under configuration access as two lazily created items, Status
 * and Category. Each getter calls InitItem only while its field is null and then returns the
 * field. DisplayName and CodePrefix both return Supplier, and nothing here overrides
 * LegacyInitItems.
 */
namespace Expand.Security
{
    public class AdminConfigureSupplierSecurityGroup:SecurityGroupBase
    {
        #region Fields
        private SecurityItem fStatus;

        private SecurityItem fCategory;
        #endregion

        #region Properties
        public SecurityItem Status
        {
            get
            {
                // The title says this one item covers both the supplier statuses and their status
                // states.
                if(fStatus == null)
                    InitItem(ref fStatus, "Status", "Edits the Supplier Status and Status States");

                return fStatus;
            }
        }

        public SecurityItem Category
        {
            get
            {
                if(fCategory == null)
                    InitItem(ref fCategory, "Category", "Edits the Supplier Categories");

                return fCategory;
            }
        }
        #endregion

        #region Methods
        public override string DisplayName()
        {
            return "Supplier";
        }

        public override string CodePrefix()
        {
            return "Supplier";
        }
        #endregion
    }
}
