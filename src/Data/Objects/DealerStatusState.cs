/*
 * Persists to tblDealerStatusState the state that a DealerStatus refers to, with a title and two
 * stored flags, Inactive and IsActive. IsInactive is not stored: it reads and writes the inverse
 * of IsActive, and its alias lets criteria use it. DealerStatus derives its own IsActive and
 * IsInactive from this object's IsActive.
 */
namespace Expand.Data.Objects {
  using DevExpress.Data.Filtering;
  using DevExpress.Xpo;
  using DevExpress.Xpo.Metadata;
  using DevExpress.Xpo.DB;
  using System.ComponentModel;
  using Expand.Attributes.Data;
using System.ComponentModel.DataAnnotations.Schema;


  [PersistentAttribute("tblDealerStatusState")]
  [DefaultProperty("Title")]
  [ActiveFlagField("Inactive")]
    public partial class DealerStatusState : BaseObject {
    private static FieldsClass _Fields;

    private int _iD;

    private bool _inactive;

    private string _title;

    private bool fIsActive;

    public DealerStatusState(UnitOfWork Session) : 
            base(Session) {
    }

    /// <summary>
    /// Root field set, created on first access and shared by every caller; it sits here with the
    /// properties rather than in the second partial part.
    /// </summary>
    public static FieldsClass Fields {
      get {
        if ((_Fields == null))
        {
          _Fields = new FieldsClass();
        }
        return _Fields;
      }
    }

    [KeyAttribute(true)]

    public int ID {
      get {
        return this._iD;
      }
      set {
        this.SetPropertyValue("ID", ref this._iD, value);
      }
    }

    /// <summary>
    /// Independent of IsActive; writing one leaves the other as it was.
    /// </summary>
    public bool Inactive {
      get {
        return this._inactive;
      }
      set {
        this.SetPropertyValue("Inactive", ref this._inactive, value);
      }
    }

    /// <summary>
    /// The flag that DealerStatus reads through its State alias expressions.
    /// </summary>
    public bool IsActive {
      get {
        return this.fIsActive;
      }
      set {
        this.SetPropertyValue("IsActive", ref this.fIsActive, value);
      }
    }

    /// <summary>
    /// There is no IsInactive column: setting IsInactive to true stores IsActive as false, and the
    /// alias "Not IsActive" lets queries filter on it.
    /// </summary>
    [PersistentAliasAttribute("Not IsActive")]
    public bool IsInactive {
      get {
        return !this.IsActive;
      }
      set {
        this.IsActive = !value;
      }
    }

    /// <summary>
    /// Sized to 100 characters and used as the lookup display and the default property.
    /// </summary>
    [SizeAttribute(100)]
    [LookupColumnAttribute("Status", DevExpress.Data.ColumnSortOrder.Ascending)]
    [LookupDisplay]
    public string Title {
      get {
        return this._title;
      }
      set {
        this.SetPropertyValue("Title", ref this._title, value);
      }
    }
  }

  public partial class DealerStatusState
  {
    public partial class FieldsClass : Expand.Data.Objects.BaseObject.FieldsClass
    {
      public const string IDFieldName = "ID";
      public const string InactiveFieldName = "Inactive";
      public const string IsActiveFieldName = "IsActive";
      public const string IsInactiveFieldName = "IsInactive";
      public const string TitleFieldName = "Title";
      public FieldsClass() : 
          base() {
      }

      public FieldsClass(string propertyName) : 
          base(propertyName) {
      }

      public OperandProperty ID {
        get {
          return new OperandProperty(this.GetNestedName(IDFieldName));
        }
      }

      public OperandProperty Inactive {
        get {
          return new OperandProperty(this.GetNestedName(InactiveFieldName));
        }
      }

      public OperandProperty IsActive {
        get {
          return new OperandProperty(this.GetNestedName(IsActiveFieldName));
        }
      }

      public OperandProperty IsInactive {
        get {
          return new OperandProperty(this.GetNestedName(IsInactiveFieldName));
        }
      }

      public OperandProperty Title {
        get {
          return new OperandProperty(this.GetNestedName(TitleFieldName));
        }
      }
    }
  }
}
