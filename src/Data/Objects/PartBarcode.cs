/*
 * Defines a barcode record stored in tblPartBarcode, linked to one Part through the
 * "Part-Barcodes" association, whose other side is Part.Barcodes. Validation reports a missing
 * barcode or a missing part as critical. The nested FieldsClass gives typed operands, including a
 * Part path that reaches the part's own fields.
 */
using System.ComponentModel;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraEditors.DXErrorProvider;
using Expand.Attributes.Data;
using Expand.Extensions;

namespace Expand.Data.Objects
{
    [Persistent("tblPartBarcode")]
    [DevExpress.Xpo.DisplayName("Barcode")]
    public class PartBarcode : BaseObject
    {
        public PartBarcode(UnitOfWork session) : base(session) { }

        #region Properties

        private int _iD;
        [Key(true)]
        public int ID
        {
            get { return _iD; }
            set { SetPropertyValue(Fields.ID.PropertyName, ref _iD, value); }
        }

        private Part _part;
        /// <summary>
        /// Owning side of Part.Barcodes; because that collection is aggregated, the barcode is
        /// deleted together with its part.
        /// </summary>
        [Association("Part-Barcodes")]
        public Part Part
        {
            get { return _part; }
            set { SetPropertyValue(Fields.Part.PropertyName, ref _part, value); }
        }

        public override string ToString()
        {
            return this.Barcode;
        }
        #endregion

        #region Other Fields

        private string _barcode;
        /// <summary>
        /// The unique index stops the same barcode from being stored twice, whether for one part or
        /// for two.
        /// </summary>
        [Indexed(Unique = true)]
        public string Barcode
        {
            get { return _barcode; }
            set { SetPropertyValue(Fields.Barcode.PropertyName, ref _barcode, value); }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Reports an empty barcode or an unset part as critical errors; other properties get none.
        /// </summary>
        public override void OnGetPropertyError(string propertyName, ErrorInfo info)
        {
            if (Fields.Barcode.Is(propertyName))
            {
                if (string.IsNullOrEmpty(this.Barcode))
                {
                    info.ErrorText = "Barcode must be entered";
                    info.ErrorType = ErrorType.Critical;
                }
            }
            else if (Fields.Part.Is(propertyName) && this.Part == null)
            {
                info.ErrorText = "Part must be entered";
                info.ErrorType = ErrorType.Critical;
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Our cached version of Fields
        /// </summary>
        private static FieldsClass _fields;

        /// <summary>
        /// Created on first use and cached in _fields; hides BaseObject.Fields.
        /// </summary>
        public static new FieldsClass Fields
        {
            get
            {
                if (_fields == null)
                {
                    _fields = new FieldsClass();
                }
                return _fields;
            }
        }

        /// <summary>
        /// A strongly typed  field class for properties with row level persistence, as distinct
        /// static property
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }

            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public OperandProperty ID
            {
                get { return new OperandProperty(base.GetNestedName(nameof(ID))); }
            }

            /// <summary>
            /// Rooted at Part, so criteria can address the owning part's properties.
            /// </summary>
            public Part.FieldsClass Part
            {
                get { return new Part.FieldsClass(base.GetNestedName(nameof(Part))); }
            }

            public OperandProperty Barcode
            {
                get { return new OperandProperty(base.GetNestedName(nameof(Barcode))); }
            }
        }
        #endregion
    }
}
