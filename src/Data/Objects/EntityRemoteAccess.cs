/*
 * Persists remote access details for a client in tblEntityRemoteAccess, along with the product
 * they relate to. The details are an address, username, password, software version, connection
 * details, comments and last download time. Values pass straight through SetPropertyValue with no
 * checks here. AttachmentCount is not a column: it counts the Attachment rows linked to this
 * record's ID under the ClientRemoteAccess type, the same type named in the class attribute. The
 * nested FieldsClass exposes criteria operands, including one for AttachmentCount, and the static
 * Fields instance is shared.
 */
using System;
using System.Data.SqlTypes;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Attributes.Data;

namespace Expand.Data.Objects;

[Persistent("tblEntityRemoteAccess")]
[AttachmentSupported(AttachmentType.ClientRemoteAccess)]
public class EntityRemoteAccess : BaseObject
{
    public class FieldsClass : BaseObject.FieldsClass
    {
        public FieldsClass()
        {
        }

        public FieldsClass(string propertyName) : base(propertyName)
        {
        }

        public OperandProperty ID => new(GetNestedName("ID"));

        public Entity.FieldsClass Client => new(GetNestedName("Client"));

        public OperandProperty AttachmentCount => new(GetNestedName("AttachmentCount"));

        public OperandProperty RemoteAddress => new(GetNestedName("RemoteAddress"));

        public OperandProperty Username => new(GetNestedName("Username"));

        public OperandProperty Password => new(GetNestedName("Password"));

        public OperandProperty SoftwareVersion => new(GetNestedName("SoftwareVersion"));

        public OperandProperty ConnectionDetails => new(GetNestedName("ConnectionDetails"));

        public OperandProperty Comments => new(GetNestedName("Comments"));

        public OperandProperty LastDownload => new(GetNestedName("LastDownload"));

        public Product.FieldsClass Product => new(GetNestedName("Product"));
    }

    private int fID;

    /// <summary>
    /// Key(true) lets the database generate the value.
    /// </summary>
    [Key(true)]
    public int ID
    {
        get => fID;
        set => SetPropertyValue(nameof(ID), ref fID, value);
    }

    private Entity fClient;

    /// <summary>
    /// Stored in the CLID column and paired with the remote access collection on Entity.
    /// </summary>
    [Persistent("CLID")]
    [Association("Client-RemoteAccess", typeof(Entity))]
    public Entity Client
    {
        get => fClient;
        set => SetPropertyValue(nameof(Client), ref fClient, value);
    }

    /// <summary>
    /// fAttachmentLoaded decides whether AttachmentCount queries the database, and fAttachmentCount
    /// holds the last result.
    /// </summary>
    private bool fAttachmentLoaded;

    private int fAttachmentCount;

    /// <summary>
    /// Stored in the RDANumber column, capped at 50 characters.
    /// </summary>
    [Persistent("RDANumber")]
    [Size(50)]
    public string RemoteAddress
    {
        get => fRemoteAddress;
        set => SetPropertyValue(nameof(RemoteAddress), ref fRemoteAddress, value);
    }

    [Size(50)]
    public string Username
    {
        get => fUsername;
        set => SetPropertyValue(nameof(Username), ref fUsername, value);
    }

    [Size(50)]
    public string Password
    {
        get => fPassword;
        set => SetPropertyValue(nameof(Password), ref fPassword, value);
    }

    [Size(50)]
    public string SoftwareVersion
    {
        get => fSoftwareVersion;
        set => SetPropertyValue(nameof(SoftwareVersion), ref fSoftwareVersion, value);
    }

    [Size(255)]
    public string ConnectionDetails
    {
        get => fConnectionDetails;
        set => SetPropertyValue(nameof(ConnectionDetails), ref fConnectionDetails, value);
    }

    /// <summary>
    /// A size of -1 is XPO's unlimited size, so comments have no fixed length cap.
    /// </summary>
    [Size(-1)]
    public string Comments
    {
        get => fComments;
        set => SetPropertyValue(nameof(Comments), ref fComments, value);
    }

    /// <summary>
    /// Not nullable, so an unset value reads as DateTime.MinValue.
    /// </summary>
    public DateTime LastDownload
    {
        get => fLastDownload;
        set => SetPropertyValue(nameof(LastDownload), ref fLastDownload, value);
    }

    /// <summary>
    /// Stored in the SystemType column.
    /// </summary>
    [Persistent("SystemType")]
    public Product Product
    {
        get => fProduct;
        set => SetPropertyValue(nameof(Product), ref fProduct, value);
    }

    public EntityRemoteAccess(UnitOfWork Session) : base(Session)
    {
    }

    private static FieldsClass _fields;

    public new static FieldsClass Fields => _fields ??= new FieldsClass();

    public int AttachmentCount
    {
        get
        {
            // Runs a Count aggregate on Attachment where LinkID equals this ID and LinkType equals
            // ClientRemoteAccess, and both conditions must hold. Before the first save, the
            // generated ID is still 0, so the count is taken against 0.
            if (!fAttachmentLoaded)
                fAttachmentCount = Convert.ToInt32(Session.Evaluate<Attachment>(
                    new AggregateOperand("", Aggregate.Count),
                    new BinaryOperator(Attachment.Fields.LinkID, new OperandValue(ID), BinaryOperatorType.Equal)
                    & new BinaryOperator(Attachment.Fields.LinkType, new OperandValue(AttachmentType.ClientRemoteAccess), BinaryOperatorType.Equal)));
            return fAttachmentCount;
        }
    }

    private string fRemoteAddress;

    private string fUsername;

    private string fPassword;

    private string fSoftwareVersion;

    private string fConnectionDetails;

    private string fComments;

    private DateTime fLastDownload;

    private Product fProduct;
}
