/*
 * Defines a persisted announcement category: an auto-keyed row in tblAnnouncementCategory with a
 * required title of up to 50 characters, a default flag and two colours. Every setter goes through
 * SetPropertyValue with the property's name. That lets the XPO session see each change and write
 * it when the owning UnitOfWork commits. The nested FieldsClass turns property names into criteria
 * operands, and Fields holds one shared instance of it for building filters against this type.
 */
using DevExpress.Xpo;
using Expand.Attributes.Data;
using Expand.Attributes.Validation;
using System.Drawing;

namespace Expand.Data.Objects {
    [DefaultField(nameof(IsDefault))]
    [Persistent("tblAnnouncementCategory")]
    public class AnnouncementCategory : BaseObject {

        /// <summary>
        /// Each instance belongs to the given UnitOfWork and is saved or discarded together with
        /// that unit.
        /// </summary>
        public AnnouncementCategory(UnitOfWork Session) : base(Session) {}

        private int fId;
        [Key(true)]
        public int Id {
            get => fId;
            set => this.SetPropertyValue(Fields.Id, ref fId, value);
        }
        private string fTitle;
        [Size(50)]
        [LookupColumn(nameof(Title))]
        [LookupDisplay]
        [RequiredProperty]
        public string Title {
            get => fTitle;
            set => this.SetPropertyValue(Fields.Title, ref fTitle, value);
        }
        private bool fIsDefault;
        public bool IsDefault {
            get => fIsDefault;
            set => this.SetPropertyValue(Fields.IsDefault.PropertyName, ref fIsDefault, value);
        }

        /// <summary>
        /// Starts as Transparent, so a category saved without colours keeps that value. The
        /// ValueConverter attribute has XPO store the Color through the named converter type.
        /// </summary>
        private Color fBackgroundColor = Color.Transparent;
        [ValueConverter(typeof(ColorConverter))]
        public Color BackgroundColor
        {
            get => fBackgroundColor;
            set => this.SetPropertyValue(Fields.BackgroundColor.PropertyName, ref fBackgroundColor, value);
        }

        private Color fForegroundColor = Color.Transparent;
        [ValueConverter(typeof(ColorConverter))]
        public Color ForegroundColor
        {
            get => fForegroundColor;
            set => this.SetPropertyValue(Fields.ForegroundColor.PropertyName, ref fForegroundColor, value);
        }

        #region Fields
        private static FieldsClass _Fields;
        private static FieldsClass fFields;
        /// <summary>
        /// Built on first read and reused afterwards. Every operand it hands out is freshly
        /// created, so callers may keep or combine them.
        /// </summary>
        public static FieldsClass Fields => _Fields ?? (_Fields = new FieldsClass());
        public class FieldsClass : BaseObject.FieldsClass {

            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }

            /// <summary>
            /// Each constant holds the bare property name for string use. The matching property
            /// wraps GetNestedName of that name in a new OperandProperty for criteria.
            /// </summary>
            public const string IdFieldName = nameof(Id);
            public DevExpress.Data.Filtering.OperandProperty Id {
                get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IdFieldName)); }
            }
            public const string TitleFieldName = nameof(Title);
            public DevExpress.Data.Filtering.OperandProperty Title {
                get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(TitleFieldName)); }
            }
            public const string IsDefaultFieldName = nameof(IsDefault);
            public DevExpress.Data.Filtering.OperandProperty IsDefault {
                get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IsDefaultFieldName)); }
            }
            public const string BackgroundColorFieldName = nameof(BackgroundColor);
            public DevExpress.Data.Filtering.OperandProperty BackgroundColor {
                get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(BackgroundColorFieldName)); }
            }
            public const string ForegroundColorFieldName = nameof(ForegroundColor);
            public DevExpress.Data.Filtering.OperandProperty ForegroundColor {
                get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(ForegroundColorFieldName)); }
            }
        }
        #endregion Fields
    }
}
