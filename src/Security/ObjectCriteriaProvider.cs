/*
 * Typed bridge between the untyped base provider and the concrete providers. The constructor
 * passes T's type to the base, and GetObjectCriteria casts the incoming fields to FC before it
 * calls the typed method. A fields object that is not an FC throws InvalidCastException at that
 * cast.
 */
using Expand.Data.Objects;

namespace Expand.Security
{
    public abstract class ObjectCriteriaProvider<T, FC> : BaseObjectCriteriaProvider where T : BaseObject where FC : BaseObject.FieldsClass
    {
        public ObjectCriteriaProvider() : base(typeof(T)){}


        protected override DevExpress.Data.Filtering.CriteriaOperator GetObjectCriteria(UserSecurityInfo User, BaseObject.FieldsClass Fields)
        {
            return GetObjectCriteriaTyped(User, (FC)Fields);
        }


        protected abstract DevExpress.Data.Filtering.CriteriaOperator GetObjectCriteriaTyped(UserSecurityInfo User, FC Fields);        
    }
}
