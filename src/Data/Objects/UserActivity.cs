/*
 * Keeps a persisted activity record that ties a note and an activity type to one of six linked
 * objects: dealer, entity, sale, supplier, user or project. CreateViewActivity builds a "View"
 * record in the owner's own session and adds it to the owner's Activities collection. GetBaseView
 * returns a flat projection of activity rows, with columns for the creator and the creator's
 * dealer. GetLinkType picks the linked type, GetObjectLinkField maps that type to its criteria
 * field, and GetLinkValue reads the property named by that field. These lookups must stay in step
 * whenever a link reference is added.
 */
using System;
using System.ComponentModel;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Data;

namespace Expand.Data.Objects
{
    [Persistent("tblUserActivity"), DefaultProperty("ActivityNote")]
    public class UserActivity : BaseObject
    {
        private Project fProject;

        /// <summary>
        /// When no session is passed, a new one is obtained from DataModule.CreateSession. Each
        /// added property is a criteria path that the view resolves into one column, so
        /// Fields.CreatedBy.Dealer.DisplayName is reached through the creator and then the
        /// creator's dealer.
        /// </summary>
        public static XPView GetBaseView(IExpandSession Session = null)
        {
            if (Session == null) Session = DataModule.CreateSession();
            XPView Result = Session.GetView<UserActivity>(null, false, false, false);

            Result.AddProperty(Fields.ID);
            Result.AddProperty(Fields.CreatedBy.ID);
            Result.AddProperty(Fields.CreatedBy.Fullname);
            Result.AddProperty(Fields.CreatedBy.DisplayName);
            Result.AddProperty(Fields.CreatedBy.Dealer.ID);
            Result.AddProperty(Fields.CreatedBy.Dealer.DisplayName);
            Result.AddProperty(Fields.ActivityType);
            Result.AddProperty(Fields.ActivityNote);
            Result.AddProperty(Fields.CreatedOn);
            return Result;
        }

        #region Fields...

        /// <summary>
        /// Criteria helper. Each property passes its name through GetNestedName, which builds on
        /// the path this instance was constructed with, so nested helpers such as
        /// Dealer.FieldsClass extend a path through that reference.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            public const string
            IDFieldName = "ID",
            ActivityNoteFieldName = "ActivityNote",
            ActivityTypeFieldName = "ActivityType",
            DealerFieldName = "Dealer",
            EntityFieldName = "Entity",
            SaleFieldName = "Sale",
            SupplierFieldName = "Supplier",
            UserFieldName = "User",
            ProjectFieldName = "Project";

            public OperandProperty ID
            {
                get { return new OperandProperty(GetNestedName(IDFieldName)); }
            }
            public OperandProperty ActivityNote
            {
                get { return new OperandProperty(GetNestedName(ActivityNoteFieldName)); }
            }
            public OperandProperty ActivityType
            {
                get { return new OperandProperty(GetNestedName(ActivityTypeFieldName)); }
            }

            public Dealer.FieldsClass Dealer
            {
                get { return new Dealer.FieldsClass(GetNestedName(DealerFieldName)); }
            }
            public Entity.FieldsClass Entity
            {
                get { return new Entity.FieldsClass(GetNestedName(EntityFieldName)); }
            }
            public Sale.FieldsClass Sale
            {
                get { return new Sale.FieldsClass(GetNestedName(SaleFieldName)); }
            }
            public Supplier.FieldsClass Supplier
            {
                get { return new Supplier.FieldsClass(GetNestedName(SupplierFieldName)); }
            }
            public User.FieldsClass User
            {
                get { return new User.FieldsClass(GetNestedName(UserFieldName)); }
            }
            public Project.FieldsClass Project
            {
                get { return new Project.FieldsClass(GetNestedName(ProjectFieldName)); }
            }

            public FieldsClass()
            {
            }
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }
        }

        /// <summary>
        /// These are the fixed strings stored in ActivityType. The setter accepts any string, so
        /// compare against these constants rather than literals.
        /// </summary>
        public struct ActivityTypes
        {
            public const string View = "View";
            public const string WatchingSale = "WatchingSale";
            public const string AwaitingLock = "AwaitingLock";
        }

        private static FieldsClass fFields;
        public static FieldsClass Fields
        {
            get
            {
                if (object.ReferenceEquals(fFields, null)) fFields = new FieldsClass();
                return fFields;
            }
        }
        #endregion

        private int fID;
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>(nameof(ID), ref fID, value); }
        }
        private string fActivityNote;
        [Size(250)]
        public string ActivityNote
        {
            get { return fActivityNote; }
            set { SetPropertyValue<string>(nameof(ActivityNote), ref fActivityNote, value); }
        }
        private string fActivityType;
        [Size(50), Indexed]
        public string ActivityType
        {
            get { return fActivityType; }
            set { SetPropertyValue<string>(nameof(ActivityType), ref fActivityType, value); }
        }
        private Dealer fDealer;
        /// <summary>
        /// This association name must match the collection on the linked class so that both ends
        /// stay consistent. Dealer is the first of the six link references that GetLinkType checks.
        /// </summary>
        [Association("DealerActivities")]
        public Dealer Dealer
        {
            get { return fDealer; }
            set { SetPropertyValue<Dealer>(nameof(Dealer), ref fDealer, value); }
        }
        private Entity fEntity;
        [Association("EntityActivities")]
        public Entity Entity
        {
            get { return fEntity; }
            set { SetPropertyValue<Entity>(nameof(Entity), ref fEntity, value); }
        }
        private Sale fSale;
        [Association("SaleActivities")]
        public Sale Sale
        {
            get { return fSale; }
            set { SetPropertyValue<Sale>(nameof(Sale), ref fSale, value); }
        }
        private Supplier fSupplier;
        [Association("SupplierActivities")]
        public Supplier Supplier
        {
            get { return fSupplier; }
            set { SetPropertyValue<Supplier>(nameof(Supplier), ref fSupplier, value); }
        }
        private User fUser;
        [Association("UserActivities")]
        public User User
        {
            get { return fUser; }
            set { SetPropertyValue<User>(nameof(User), ref fUser, value); }
        }

        [Association("ProjectActivities")]
        public Project Project
        {
            get { return fProject; }
            set { SetPropertyValue(nameof(Project), ref fProject, value); }
        }

        public UserActivity(UnitOfWork session) : base(session)
        {
        }

        public static UserActivity CreateViewActivity(IActivitiesObject ownerObject)
        {
            // The owner's collection session is cast to UnitOfWork, which throws
            // InvalidCastException for any other session type. Creating the activity there puts it
            // in the same unit of work as its owner, so it is saved when that unit commits.
            UserActivity Activity = new UserActivity((UnitOfWork)ownerObject.Activities.Session);
            Activity.ActivityType = ActivityTypes.View;
            Activity.ActivityNote = ownerObject.ToString();
            // Adding the activity to the owner's association collection sets the matching
            // back-reference on it, which fills its single link field.
            ownerObject.Activities.Add(Activity);
            return Activity;
        }

        /// <summary>
        /// Returns the type of the first non-null link, checked in the order Dealer, Entity, Sale,
        /// Supplier, User, Project. A record with both Sale and User set gives typeof(Sale), and a
        /// record with nothing linked gives null.
        /// </summary>
        public Type GetLinkType()
        {
            if (!object.ReferenceEquals(Dealer, null)) return typeof(Dealer);
            if (!object.ReferenceEquals(Entity, null)) return typeof(Entity);
            if (!object.ReferenceEquals(Sale, null)) return typeof(Sale);
            if (!object.ReferenceEquals(Supplier, null)) return typeof(Supplier);
            if (!object.ReferenceEquals(User, null)) return typeof(User);
            if (!object.ReferenceEquals(Project, null)) return typeof(Project);
            return null;
        }
        /// <summary>
        /// GetLinkType picks the type, and GetObjectLinkField turns it into a field whose
        /// PropertyName, for example "Sale", is read with GetMemberValue. The result is cast with
        /// as, so a value that is not a BaseObject becomes null.
        /// </summary>
        public BaseObject GetLinkValue()
        {
            return GetMemberValue(GetObjectLinkField(GetLinkType()).PropertyName) as BaseObject;
        }

        /// <summary>
        /// Reads the reference for the given type even when another link is set. For example,
        /// GetLinkValue(typeof(User)) on a record tied to both a sale and a user returns the user.
        /// </summary>
        public BaseObject GetLinkValue(Type LinkType)
        {
            return GetMemberValue(GetObjectLinkField(LinkType).PropertyName) as BaseObject;
        }
        public BaseObject GetLinkValue<T>() where T : BaseObject
        {
            return GetLinkValue(typeof(T));
        }

        public static OperandProperty GetObjectLinkField<T>() where T: BaseObject
        {
            return GetObjectLinkField(typeof(T));
        }

        /// <summary>
        /// Maps each of the six link types to its field on Fields; any other type, including null,
        /// yields null. The checks run in a different order from GetLinkType, but each type matches
        /// only one branch, so the order has no effect here.
        /// </summary>
        public static OperandProperty GetObjectLinkField(Type DataType)
        {
            if (DataType == typeof(Sale)) return Fields.Sale;
            if (DataType == typeof(User)) return Fields.User;
            if (DataType == typeof(Project)) return Fields.Project;
            if (DataType == typeof(Supplier)) return Fields.Supplier;
            if (DataType == typeof(Entity)) return Fields.Entity;
            if (DataType == typeof(Dealer)) return Fields.Dealer;
            return null;

        }
    }
}
