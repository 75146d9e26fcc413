/*
 * Persists to tblDealerStatus a lookup entry with a title, a description, a display order, two
 * stored flags (Inactive and IsPartialRegistration) and an optional DealerStatusState. IsActive
 * and IsInactive are not stored: both are derived from the State's IsActive, in C# for loaded
 * objects and through PersistentAlias expressions for queries, and a missing State counts as
 * inactive. The stored Inactive flag is separate and is not tied to IsInactive. The class
 * attributes name Title as the default property and pass Inactive and Order to ActiveFlagField and
 * SortField, and Title also carries the lookup attributes.
 */
namespace Expand.Data.Objects {
  using DevExpress.Data.Filtering;
  using DevExpress.Xpo;
  using DevExpress.Xpo.Metadata;
  using DevExpress.Xpo.DB;
  using System.ComponentModel;
  using Expand.Attributes.Data;
using System.ComponentModel.DataAnnotations.Schema;
    

        [PersistentAttribute("tblDealerStatus")]
    [DefaultProperty("Title")]
    [ActiveFlagField("Inactive")]
    [SortField("Order")]
        public partial class DealerStatus : BaseObject {
            private bool fIsPartialRegistration;

            private string _description;

            private bool _inactive;

            private int _order;

            private DealerStatusState _state;

            private string _title;

            private int fID;

            public DealerStatus(UnitOfWork Session) : 
                    base(Session) {
            }

            [SizeAttribute(255)]
            public string Description {
                get {
                    return this._description;
                }
                set {
                    this.SetPropertyValue("Description", ref this._description, value);
                }
            }

            [KeyAttribute(true)]
            public int ID {
                get {
                    return this.fID;
                }
                set {
                    this.SetPropertyValue("ID", ref this.fID, value);
                }
            }

            public bool IsPartialRegistration {
                get {
                    return this.fIsPartialRegistration;
                }
                set {
                    this.SetPropertyValue("IsPartialRegistration", ref this.fIsPartialRegistration, value);
                }
            }

            /// <summary>
            /// Stored flag that is set directly; changing State does not change it, and it does not
            /// affect IsInactive.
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
            /// The alias and the getter must agree: no State gives True, State.IsActive false gives
            /// True, and true gives False. The C# form matches this by treating a null State as not
            /// equal to true.
            /// </summary>
            [PersistentAliasAttribute("Iif(IsNull(State.IsActive), True, Not State.IsActive)")]
            public bool IsInactive {
                get {
                    return this.State?.IsActive != true;
                }
            }

            /// <summary>
            /// Mirrors IsInactive: a null State gives False, otherwise the result is
            /// State.IsActive. Checked case by case, the two properties are always opposites.
            /// </summary>
            [PersistentAliasAttribute("Iif(IsNull(State.IsActive), False, State.IsActive)")]
            public bool IsActive {
                get {
                    return this.State?.IsActive ?? false;
                }
            }

            /// <summary>
            /// Passed by name to SortField on the class; nothing here keeps the values unique.
            /// </summary>
            public int Order {
                get {
                    return this._order;
                }
                set {
                    this.SetPropertyValue("Order", ref this._order, value);
                }
            }

            /// <summary>
            /// Changing State changes IsActive and IsInactive at once, because both read through
            /// it.
            /// </summary>
            public DealerStatusState State {
                get {
                    return this._state;
                }
                set {
                    this.SetPropertyValue("State", ref this._state, value);
                }
            }

            /// <summary>
            /// Shown by ToString and by the lookup display; the column is sized to 50 characters.
            /// </summary>
            [SizeAttribute(50)]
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

    public override void AfterConstruction()
    {
      base.AfterConstruction();
    }

    /// <summary>
    /// Returns Title unchanged, so a status without a title yields null.
    /// </summary>
    public override string ToString() {
      return Title;
    }
  }

  public partial class DealerStatus
  {
    public partial class FieldsClass : Expand.Data.Objects.BaseObject.FieldsClass
    {
      public const string DescriptionFieldName = "Description";
      public const string IDFieldName = "ID";
      public const string IsPartialRegistrationFieldName = "IsPartialRegistration";
      public const string InactiveFieldName = "Inactive";
      /// <summary>
      /// IsInactive and IsActive name alias properties, so criteria that use them are translated
      /// through the alias expressions rather than a column.
      /// </summary>
      public const string IsInactiveFieldName = "IsInactive";
      public const string IsActiveFieldName = "IsActive";
      public const string OrderFieldName = "Order";
      public const string StateFieldName = "State";
      public const string TitleFieldName = "Title";
      public FieldsClass() : 
          base() {
      }

      public FieldsClass(string propertyName) : 
          base(propertyName) {
      }

      public OperandProperty Description {
        get {
          return new OperandProperty(this.GetNestedName(DescriptionFieldName));
        }
      }

      public OperandProperty ID {
        get {
          return new OperandProperty(this.GetNestedName(IDFieldName));
        }
      }

      public OperandProperty IsPartialRegistration {
        get {
          return new OperandProperty(this.GetNestedName(IsPartialRegistrationFieldName));
        }
      }

      public OperandProperty Inactive {
        get {
          return new OperandProperty(this.GetNestedName(InactiveFieldName));
        }
      }

      public OperandProperty IsInactive {
        get {
          return new OperandProperty(this.GetNestedName(IsInactiveFieldName));
        }
      }

      public OperandProperty IsActive {
        get {
          return new OperandProperty(this.GetNestedName(IsActiveFieldName));
        }
      }

      public OperandProperty Order {
        get {
          return new OperandProperty(this.GetNestedName(OrderFieldName));
        }
      }

      /// <summary>
      /// Returns a DealerStatusState field set rooted at State, so criteria can reach
      /// State.IsActive.
      /// </summary>
      public DealerStatusState.FieldsClass State {
        get {
          return new DealerStatusState.FieldsClass(this.GetNestedName(StateFieldName));
        }
      }

      public OperandProperty Title {
        get {
          return new OperandProperty(this.GetNestedName(TitleFieldName));
        }
      }
    }

    private static FieldsClass _fields;

    /// <summary>
    /// Created on first access and reused by every caller.
    /// </summary>
    public static FieldsClass Fields {
      get {
        if ((_fields == null)) {
          _fields = new FieldsClass();
        }
        return _fields; 
      }
    }
  }
}
