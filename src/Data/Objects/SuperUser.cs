/*
 * XPO persistent subclass of User stored in the parent's table, exposing its own field list and
 * showing its full name as its text.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using System.Security.Claims;
using Expand.Attributes.Data;

namespace Expand.Data.Objects {
    [MapInheritance(MapInheritanceType.ParentTable)]
    [ActiveFlagField("Inactive")]
    public  class SuperUser : User {

        private static FieldsClass _fields;

        /// <summary>
        /// Created on first read and cached; new hides User.Fields so SuperUser.Fields returns the
        /// subclass type.
        /// </summary>
        public static new FieldsClass Fields {
            get {
                if (_fields == null)
                    _fields = new FieldsClass();
                return _fields;
            }
        }
   

        public SuperUser(UnitOfWork Session) : base(Session) { }

        public override void AfterConstruction() {
            base.AfterConstruction();
        }

        /// <summary>
        /// Adds nothing to the User field list; both constructors pass straight through.
        /// </summary>
        public class FieldsClass : Expand.Data.Objects.User.FieldsClass {
            public FieldsClass() : base() { }

            public FieldsClass(string propertyName) : base(propertyName) { }
        }

        public override string ToString() {
            return this.Fullname;
        }
    }
}
