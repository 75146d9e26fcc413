/*
 * Persists a client asset in tblEntityAsset: an installed item with a make, model, serial number,
 * install date and comment, linked to a client, a product and a sale. Choosing a product on a live
 * object copies its make and model into the asset's own fields, while records being loaded keep
 * their stored values. ToString and ProductGroup read through the product when one is set and
 * otherwise fall back to stored text. OnGetPropertyError reports a missing client as a critical
 * error to editors that ask, and the static Fields instance offers criteria operands for each
 * property.
 */
using System;
using System.Data.SqlTypes;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
namespace Expand.Data.Objects;

    [Persistent("tblEntityAsset")]
    public class EntityAsset : BaseObject
    {
        private Entity fClient;

        /// <summary>
        /// Key(true) lets the database generate the value.
        /// </summary>
        [Key(true)]
        public int ID
        {
            get => fID;
            set => SetPropertyValue(nameof(ID), ref fID, value);
        }

        /// <summary>
        /// DateTimeZoneConverter is applied whenever the value is read from or written to the
        /// database.
        /// </summary>
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime InstallDate
        {
            get => fInstallDate;
            set => SetPropertyValue(nameof(InstallDate), ref fInstallDate, value);
        }

        public string Make
        {
            get => fMake;
            set => SetPropertyValue(nameof(Make), ref fMake, value);
        }

        [Size(200)]
        public string Model
        {
            get => fModel;
            set => SetPropertyValue(nameof(Model), ref fModel, value);
        }

        public bool Primary
        {
            get => fPrimary;
            set => SetPropertyValue(nameof(Primary), ref fPrimary, value);
        }

        private int fID;

        private DateTime fInstallDate;

        private string fMake;

        private string fModel;

        private bool fPrimary;
        private Product fProduct;
        private string fComment;

        /// <summary>
        /// Stored in the CLID column; the ClientAsset association ties it to the matching
        /// collection on Entity.
        /// </summary>
        [Persistent("CLID")]
        [Association("ClientAsset")]
        public Entity Client
        {
            get => fClient;
            set => SetPropertyValue(nameof(Client), ref fClient, value);
        }

        [Association("ProductAsset")]
        public Product Product
        {
            get => fProduct;
            set
            {
                // SetPropertyValue returns true only when the value changes, so picking the same
                // product again leaves an edited make and model alone. A null product also leaves
                // them unchanged, and nothing is copied while the object is loading.
                if (SetPropertyValue(nameof(Product), ref fProduct, value))
                    if (Product != null)
                        if (!IsLoading)
                        {
                            Make = Product.Make;
                            Model = Product.Model;
                        }
            }
        }

        [Size(255)]
        public string Comment
        {
            get => fComment;
            set => SetPropertyValue(Fields.Comment, ref fComment, value);
        }

        /// <summary>
        /// Not persisted; returns the product group's title, or an empty string when either the
        /// product or its group is missing.
        /// </summary>
        public string ProductGroup => Product != null && Product.ProductGroup != null ? Product.ProductGroup.Title : "";

        /// <summary>
        /// Stored in the SaleID column.
        /// </summary>
        [Persistent("SaleID")]
        public Sale Sale
        {
            get => _sale;
            set
            {
                if (SetPropertyValue(nameof(Sale), ref _sale, value))
                {
                    var _ = Sale;
                }
            }
        }

        private Sale _sale;
        private string fSerialNumber;

        public string SerialNumber
        {
            get => fSerialNumber;
            set => SetPropertyValue(nameof(SerialNumber), ref fSerialNumber, value);
        }

        /// <summary>
        /// The related objects Client, Product and Sale return their own FieldsClass so criteria
        /// can reach their properties, while the rest return plain operands built from the name
        /// constants below.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }

            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public Entity.FieldsClass Client => new(GetNestedName("Client"));

            public OperandProperty ID => new(GetNestedName(IDFieldName));

            public OperandProperty InstallDate => new(GetNestedName(InstallDateFieldName));

            public OperandProperty Make => new(GetNestedName(MakeFieldName));

            public OperandProperty Model => new(GetNestedName(ModelFieldName));

            public OperandProperty Primary => new(GetNestedName(PrimaryFieldName));

            public Product.FieldsClass Product => new(GetNestedName("Product"));

            public OperandProperty Comment => new(GetNestedName(CommentFieldName));

            public OperandProperty ProductGroup => new(GetNestedName(ProductGroupFieldName));

            public Sale.FieldsClass Sale => new(GetNestedName("Sale"));

            public OperandProperty SerialNumber => new(GetNestedName(SerialNumberFieldName));

            /// <summary>
            /// The new keyword hides a constant of the same name in the base FieldsClass.
            /// </summary>
            public new const string IDFieldName = "ID";

            public const string InstallDateFieldName = "InstallDate";

            public const string MakeFieldName = "Make";

            public const string ModelFieldName = "Model";

            public const string PrimaryFieldName = "Primary";

            public const string CommentFieldName = "Comment";

            public const string ProductGroupFieldName = "ProductGroup";

            public const string SerialNumberFieldName = "SerialNumber";
        }

        public EntityAsset(UnitOfWork Session) : base(Session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        public override string ToString()
        {
            // Falls back to Make and Model joined by a space, so an asset with no product, make
            // Acme and model X1 shows as "Acme X1". With both unset, the result is a single space.
            return Product != null ? Product.Title : Make + " " + Model;
        }
        private static FieldsClass _fields;

        /// <summary>
        /// Built on first read and then reused.
        /// </summary>
        public new static FieldsClass Fields => _fields ??= new FieldsClass();

        public override void OnGetPropertyError(string propertyName, DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
        {
            // Matches the Client property name without regard to case, either bare or with the
            // !key suffix. For example, Client!Key lowers to client!key and matches.
            if (propertyName.ToLower() == Fields.Client.PropertyName.ToLowerInvariant() || propertyName.ToLower() == Fields.Client.PropertyName.ToLowerInvariant() + "!key")
                if (Client == null)
                {
                    info.ErrorText = "No Client entered for the Asset";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                }
        }
    }
