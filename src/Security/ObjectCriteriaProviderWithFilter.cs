/*
 * Turns a user's security filter level into criteria for type T. The level read through
 * GetSecurityFilterItem decides which of the four level methods are ORed together. That result is
 * then ANDed with SetGeneralCriteria, so subclasses supply only the per-level and general pieces.
 * The typed entry point is sealed, so every subclass follows this order.
 */
using Expand.Data.Objects;
using Expand.Extensions;

namespace Expand.Security
{
    public abstract class ObjectCriteriaProviderWithFilter<T, FC> : ObjectCriteriaProvider<T, FC> where T : BaseObject where FC : BaseObject.FieldsClass
    {
        sealed protected override DevExpress.Data.Filtering.CriteriaOperator GetObjectCriteriaTyped(UserSecurityInfo User, FC Fields)
        {
            // The level methods and the general criteria receive this info, looked up by ID,
            // rather than the User argument that was passed in.
            var UserInfo = SecuritySystem.GetInfo(User.Id, false);

            DevExpress.Data.Filtering.CriteriaOperator securityFilters = null;

            // APPLY SECURITY FILTERS BASE ON LEVEL DEFINED IN SECURITY FILTER SETTINGS
            // Check security level - if NotVisible - send false criterear      
            var securityLevel = (SecurityFilterLevel)GetSecurityFilterItem.Value(User.Id);
            if ((securityLevel == SecurityFilterLevel.NotVisible) || (securityLevel == SecurityFilterLevel.NotDefined))
            {
                // NotVisible and NotDefined both compare CreatedBy.ID with int.MinValue, which
                // serves as a match-nothing condition.
                securityFilters = securityFilters.AddWith(Fields.CreatedBy.ID == int.MinValue, DevExpress.Data.Filtering.GroupOperatorType.And);
            }
            else if (securityLevel < SecurityFilterLevel.All)
            {
                // The thresholds are cumulative: each level ORs in every branch whose threshold it
                // meets. If Dealer ranks above Personal and Supervises, a Dealer user sees
                // Personal OR Supervises OR Dealer matches. At All or above no branch is added and
                // securityFilters stays null.
                if (securityLevel >= SecurityFilterLevel.Personal)
                    securityFilters = securityFilters.AddWith(SetLevelCriteriaPersonal(UserInfo, Fields), DevExpress.Data.Filtering.GroupOperatorType.Or);
                if (securityLevel >= SecurityFilterLevel.Supervises)
                    securityFilters = securityFilters.AddWith(SetLevelCriteriaSupervises(UserInfo, Fields), DevExpress.Data.Filtering.GroupOperatorType.Or);
                if (securityLevel >= SecurityFilterLevel.Dealer)
                    securityFilters = securityFilters.AddWith(SetLevelCriteriaDealer(UserInfo, Fields), DevExpress.Data.Filtering.GroupOperatorType.Or);
                if (securityLevel >= SecurityFilterLevel.DealerGroup)
                    securityFilters = securityFilters.AddWith(SetLevelCriteriaDealerGroup(UserInfo, Fields), DevExpress.Data.Filtering.GroupOperatorType.Or);
            }

            DevExpress.Data.Filtering.CriteriaOperator operatorCriteriaSeqment_General = null;
            // The level filter and the general criteria are ANDed, so status and permission limits
            // still apply at All.
            operatorCriteriaSeqment_General =  operatorCriteriaSeqment_General.AddWith(securityFilters, DevExpress.Data.Filtering.GroupOperatorType.And);
            operatorCriteriaSeqment_General = operatorCriteriaSeqment_General.AddWith(SetGeneralCriteria(UserInfo, Fields), DevExpress.Data.Filtering.GroupOperatorType.And);

            return operatorCriteriaSeqment_General;
        }


        protected abstract DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaPersonal(UserSecurityInfo User, FC Fields);
        protected abstract DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaSupervises(UserSecurityInfo User, FC Fields);
        protected abstract DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaDealer(UserSecurityInfo User, FC Fields);
        protected abstract DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaDealerGroup(UserSecurityInfo User, FC Fields);
        protected abstract DevExpress.Data.Filtering.CriteriaOperator SetGeneralCriteria(UserSecurityInfo User, FC Fields);
    
        
        /// <summary>
        /// Subclasses name the security setting whose per-user value sets the level.
        /// </summary>
        protected abstract DataFilterSecurityItem GetSecurityFilterItem { get; }
    }
}
