/*
 * Declares the Job permissions under configuration access as six lazily created security items,
 * each backed by a private field. Every getter checks its field for null and only then calls
 * InitItem with the field by ref, a code and a title, and then returns the field, so an item is
 * set up on first read rather than all at once. There is no LegacyInitItems override and there are
 * no setters, so the getters are the only place these fields are filled.
 */
using System;

namespace Expand.Security
{
    public class AdminConfigureJobSecurityGroup : SecurityGroupBase
    {
        #region Fields
        private SecurityItem fActionCategory;

        private SecurityItem fSLA;

        private SecurityItem fStatusCategory;

        private SecurityItem fStatus;

        private SecurityItem fCategory;

        private SecurityItem fContractCategory;
        #endregion

        #region Properties
        public SecurityItem ActionCategory
        {
            get
            {
                // InitItem runs only while the field is still null, so reading ActionCategory
                // again does not repeat the setup; the item is created with the code
                // ActionCategory and the title Action Category.
                if(fActionCategory == null)
                    InitItem(ref fActionCategory, "ActionCategory", "Action Category");

                return fActionCategory;
            }
        }

        public SecurityItem SLA
        {
            get
            {
                if(fSLA == null)
                    InitItem(ref fSLA, "SLA", "Job SLA's");

                return fSLA;
            }
        }

        public SecurityItem StatusCategory
        {
            get
            {
                if(fStatusCategory == null)
                    InitItem(ref fStatusCategory, "StatusCategory", "Job Status Categories");

                return fStatusCategory;
            }
        }

        public SecurityItem Status
        {
            get
            {
                if(fStatus == null)
                    InitItem(ref fStatus, "Status", "Job Statuses");

                return fStatus;
            }
        }

        public SecurityItem Category
        {
            get
            {
                if(fCategory == null)
                    InitItem(ref fCategory, "Category", "Job Category");

                return fCategory;
            }
        }

        public SecurityItem ContractCategory
        {
            get
            {
                if(fContractCategory == null)
                    InitItem(ref fContractCategory, "ContractCategory", "Service Contract Categories");

                return fContractCategory;
            }
        }


        #endregion

        #region Methods
        /// <summary>
        /// CodePrefix and DisplayName both return Job; AdminConfigureSecurityGroup holds this group
        /// as its Job subgroup through InitGroup.
        /// </summary>
        public override string CodePrefix()
        {
            return "Job";
        }
        public override string DisplayName()
        {
            return "Job";
        }
        #endregion
    }
}
