/*
 * Abstract persistent base for the application's XPO records: it stamps creator, modifier and
 * GUID, records which persistent members changed, turns those changes into an audit record on
 * save, and offers locking, read-only and validation checks. Values set through SetPropertyValue
 * here are remapped into this session, trimmed to column size and clamped to a floor date before
 * XPO stores them. The resulting OnChanged call adds the member to ChangedMembers and refreshes
 * the last-modified stamp. On save, OnSaving runs ProcessAuditing to fill the pending Audit from
 * ChangedMembers, and OnSaved either pushes the changes to the parent object of a nested unit of
 * work or clears them, then raises Saved and ModifiedStateChanged. GetAuditTrail reads those audit
 * rows back, and HasErrors and GetError collect GetPropertyError results across all persistent
 * properties.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using DevExpress.XtraEditors.DXErrorProvider;
using Expand.Attributes.Data;
using Expand.Core;
using Expand.Extensions;
using Expand.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace Expand.Data.Objects
{ 

    /// <summary>
    /// Applied to the class, this gives it no table of its own; the persistent fields declared here
    /// are stored with each derived class.
    /// </summary>
    [NonPersistent]
    public abstract class BaseObject : XPLiteObject, IDXDataErrorInfo
    {
        /// <summary>
        /// Raised after load, after save and from OnChanged once the session reports the object as
        /// pending save.
        /// </summary>
        public delegate void ModifiedStateChangedEventHandler();

        /// <summary>
        /// Raised near the end of OnSaved, after ChangedMembers and the pending Audit have been
        /// cleared, so handlers see the object in its saved state.
        /// </summary>
        public delegate void SavedEventHandler(BaseObject obj);

        private bool fIsRecordArchived;

        /// <summary>
        /// When true, OnSaving does not restamp the creator with the current user on first save.
        /// SetImportedCreatedBy and SetImportedCreatedOn set it.
        /// </summary>
        [NonPersistent]
        public bool IsImport;

        /// <summary>
        /// Set by OnDeleting; nothing in this class clears it again.
        /// </summary>
        [NonPersistent]
        internal bool IsDeleting;

        /// <summary>
        /// Auditing is on by default; Save with DisableAuditing true switches it off, after which
        /// ProcessAuditing writes nothing for this object.
        /// </summary>
        protected bool fIsAuditing = true;

        /// <summary>
        /// Only read and written through IsAuditingAsync; no logic in this class branches on it.
        /// </summary>
        private bool fIsAuditingAsync = true;

        /// <summary>
        /// One shared, lazily created helper for building criteria paths such as
        /// Fields.LastModifiedBy or Fields.GUID.
        /// </summary>
        public static FieldsClass Fields
        {
            get
            {
                if (fFields == null)
                {
                    fFields = new FieldsClass();
                }

                return fFields;
            }
        }

        [NonPersistent]
        [Browsable(false)]
        public bool IsAuditing
        {
            get => fIsAuditing;
            set => fIsAuditing = value;
        }

        [NonPersistent]
        [Browsable(false)]
        public bool IsAuditingAsync
        {
            get => fIsAuditingAsync;
            set => fIsAuditingAsync = value;
        }

        public event ModifiedStateChangedEventHandler ModifiedStateChanged;

        public event SavedEventHandler Saved;

        /// <summary>
        /// The session is taken as a UnitOfWork, and the Session property below casts back to that
        /// type.
        /// </summary>
        public BaseObject(UnitOfWork Session)
            : base(Session)
        {
        }

        /// <summary>
        /// Looks up the value by the operand's property name, so a path built from Fields resolves
        /// the same way as a plain name.
        /// </summary>
        public object GetMemberValue(OperandProperty prop)
        {
            return GetMemberValue(prop.PropertyName);
        }

        /// <summary>
        /// Derived classes that support attachments override this; the base never does.
        /// </summary>
        public virtual AttachmentType GetAttachmentType()
        {
            return AttachmentType.NotSupported;
        }

        public AuditItemCollection GetAuditTrail()
        {
            return GetAuditTrail(Session, this);
        }

        /// <summary>
        /// Builds a flat list of every recorded field change for one object, newest-first order not
        /// imposed, by reading only the columns it needs from matching Audit rows.
        /// </summary>
        public static AuditItemCollection GetAuditTrail(UnitOfWork Session, BaseObject obj)
        {
            AuditItemCollection AuditItems = new AuditItemCollection();
            // Audit rows match either by class name plus integer ID, or by GUID. Records whose ID
            // is not an int are found only through their GUID.
            int id = obj.GetID();
            CriteriaOperator linkCriteria = id == int.MinValue ? (CriteriaOperator)(Audit.Fields.LinkGuid == obj.GUID) : ((Audit.Fields.LinkTable == obj.ClassInfo.ClassType.Name & Audit.Fields.LinkID == id) | (Audit.Fields.LinkGuid == obj.GUID));
            // Only rows of the "record change" event are read, the event ProcessAuditing writes;
            // the view fetches three columns instead of whole Audit objects.
            using (XPView xPView = new XPView(Session, typeof(Audit), "", Audit.Fields.AuditEvent == "record change" & linkCriteria))
            {
                xPView.Properties.Add(new ViewProperty(Audit.Fields.Value.PropertyName, SortDirection.None, Audit.Fields.Value, false, true));
                xPView.Properties.Add(new ViewProperty(Audit.Fields.CreatedOn.PropertyName, SortDirection.None, Audit.Fields.CreatedOn, false, true));
                xPView.Properties.Add(new ViewProperty(Audit.Fields.CreatedBy.Fullname.PropertyName, SortDirection.None, Audit.Fields.CreatedBy.Fullname, false, true));
                foreach (ViewRecord item in xPView)
                {
                    // Each row's Value holds the XML ProcessAuditing built from one save; the
                    // collection constructor expands it into one AuditItem per changed property,
                    // each tagged with that row's author name and time.
                    foreach (AuditItem item2 in new AuditItemCollection(item[Audit.Fields.Value.PropertyName].ToString(), item[Audit.Fields.CreatedBy.Fullname.PropertyName].ToString(), (DateTime)item[Audit.Fields.CreatedOn.PropertyName]))
                    {
                        AuditItems.Add(item2);
                    }
                }
            }
            return AuditItems;
        }

        /// <summary>
        /// Returns parsed "monitor export" audit rows; with a non-null MonitorType only rows whose
        /// LinkTable equals that type's class name are kept.
        /// </summary>
        public static BindingList<AuditMonitorExportItem> GetAuditTrail(UnitOfWork Session, Type MonitorType)
        {
            BindingList<AuditMonitorExportItem> bindingList = new BindingList<AuditMonitorExportItem>();
            CriteriaOperator Criteria = null;
            Criteria = Criteria.AddWith(Audit.Fields.AuditEvent == "monitor export");
            if (MonitorType != null)
            {
                Criteria = Criteria.AddWith(Audit.Fields.LinkTable == MonitorType.Name);
            }

            using (XPView xPView = new XPView(Session, typeof(Audit), "", Criteria))
            {
                xPView.Properties.Add(new ViewProperty(Audit.Fields.Value.PropertyName, SortDirection.None, Audit.Fields.Value, false, true));
                foreach (ViewRecord item in xPView)
                {
                    // A null Value is passed on as null rather than as text, leaving its handling
                    // to FromXML.
                    bindingList.Add(AuditMonitorExportItem.FromXML(item[Audit.Fields.Value]?.ToString()));
                }
            }

            return bindingList;
        }

        /// <summary>
        /// Runs once for a brand-new object: stamps creator and modifier from the session user,
        /// gives it a fresh GUID and lets taxable records take the current tax rate.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            SetInternalCreatedBy();
            SetInternalLastModifiedBy();
            GUID = Guid.NewGuid();
            if (this is ITaxableObject)
            {
                ((ITaxableObject)this).SetCurrentTaxRate();
            }

            Trace.WriteLineIf(ExpandModule.TraceSwitch.TraceInfo, "New Object; " + GetType().Name + " " + ToString());
        }

        /// <summary>
        /// Marks the object deleted and, unless told not to, commits the whole unit of work, which
        /// also commits every other pending change in it.
        /// </summary>
        public void Delete(bool CommitChanges = true)
        {
            Trace.WriteLineIf(ExpandModule.TraceSwitch.TraceInfo, "Deleting Object: " + ToString());
            base.Delete();
            // The non-short-circuit & evaluates both sides; the commit happens only when the
            // session is a UnitOfWork and CommitChanges is true.
            if (base.Session is UnitOfWork & CommitChanges)
            {
                ((UnitOfWork)base.Session).CommitTransaction();
            }
        }

        /// <summary>
        /// Returns the key value in its own type, read through the key property name from XPO
        /// metadata.
        /// </summary>
        public object GetIDObject()
        {
            return GetMemberValue(GetIDFieldName());
        }

        /// <summary>
        /// Returns the key as an int, or int.MinValue when the key is null or not an int, because
        /// the failed unboxing cast is caught and ignored. GetAuditTrail and ProcessAuditing rely
        /// on that sentinel.
        /// </summary>
        public int GetID()
        {
            int result = int.MinValue;
            try
            {
                result = (int)GetIDObject();
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// A null key makes this throw, since ToString is called on it directly.
        /// </summary>
        public string GetIDString()
        {
            return GetIDObject().ToString();
        }

        public string GetIDFieldName()
        {
            return ((Session)Session).GetClassInfo(this).KeyProperty.Name;
        }

        /// <summary>
        /// Flags a string property whose value is longer than its Size attribute allows. Example:
        /// with Size 50 and a 60-character value, ErrorText becomes "&lt;display name&gt; exceeds
        /// max size of 50 characters, currently at 60 characters" and the error is Critical.
        /// </summary>
        public void GetPropertyError(string propertyName, ErrorInfo info)
        {
            // The Size and DisplayName attributes are read from this property only, without
            // inherit, so attributes on an overridden base property are not seen.
            var pi = GetType().GetProperty(propertyName);
            if (pi != null && pi.PropertyType == typeof(string))
            {
                var attr = (SizeAttribute)pi.GetCustomAttributes(typeof(SizeAttribute), false).FirstOrDefault();
                if (attr != null)
                {
                    var max = attr.Size;
                    // -1 is the unlimited size, so such columns are never length-checked.
                    if (max != -1)
                    {
                        var val = (pi.GetValue(this, null) as string);
                        if (val != null && val.Length > max)
                        {
                            string displayName = propertyName;
                            var dispAttr = (DevExpress.Xpo.DisplayNameAttribute)pi.GetCustomAttributes(typeof(DevExpress.Xpo.DisplayNameAttribute), false).FirstOrDefault();
                            if (dispAttr != null)
                            {
                                displayName = dispAttr.DisplayName;
                            }

                            info.ErrorText = displayName + " exceeds max size of " + max + " characters, currently at " + val.Length + " characters";
                            info.ErrorType = ErrorType.Critical;
                        }
                    }
                }
            }

            // The subclass hook runs only when the size check left ErrorText null or empty, so a
            // size error takes the place of any subclass error for that property.
            if ((info.ErrorText ?? "") == (string.Empty ?? ""))
            {
                OnGetPropertyError(propertyName, info);
            }
        }

        public int GetRawID(OperandProperty Field, int DefaultValue)
        {
            return GetRawId<int>(Field, DefaultValue);
        }

        /// <summary>
        /// Reads the stored key behind a delayed reference without forcing the referenced object to
        /// load. While the object is loading or saving, and on any failure, DefaultValue is
        /// returned.
        /// </summary>
        public T GetRawId<T>(OperandProperty Field, T DefaultValue= default)
        {
            try
            {
                if (IsReady())
                {
                    XPClassInfo classInfo = base.ClassInfo;
                    XPMemberInfo member = classInfo.GetMember(Field.PropertyName);
                    // The container holds either the referenced object, if it was already loaded,
                    // or just its raw key value.
                    object internalValue = XPDelayedPropertyHelper.GetInternalValue(XPDelayedPropertyHelper.GetDelayedPropertyContainer(this, member));
                    if (internalValue == null)
                    {
                        return DefaultValue;
                    }

                    // Already loaded: the object's own key is returned, provided it is of type T.
                    if (internalValue is BaseObject)
                    {
                        if (((BaseObject)internalValue).GetIDObject() is T)
                        {
                            return (T)((BaseObject)internalValue).GetIDObject();
                        }

                        throw new Exception("Invalid ID Type for DelayedGetRawID Field " + Field.PropertyName);
                    }

                    // Not loaded: the raw key must already be a T. Example: with T int and a
                    // stored 7 the result is 7; a stored Guid throws, is logged, and DefaultValue
                    // is returned.
                    if (internalValue is T)
                    {
                        return (T)internalValue;
                    }

                    throw new Exception("Invalid Value Type for DelayedGetRawID Field " + Field.PropertyName);
                }


                return DefaultValue;
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(ExpandModule.TraceSwitch.TraceError,"BaseObject.GetKey Failed: " + ex.Message);
                return DefaultValue;
            }
        }

        /// <summary>
        /// Ready means neither loading from the database nor in the middle of saving; GetRawId
        /// reads the delayed container only in this state.
        /// </summary>
        public bool IsReady()
        {
            if (!IsLoading)
            {
                return !IsSaving;
            }

            return false;
        }

        /// <summary>
        /// Override point for subclass validation; GetPropertyError calls it only when the size
        /// check found nothing.
        /// </summary>
        public virtual void OnGetPropertyError(string propertyName, ErrorInfo info)
        {
        }

        /// <summary>
        /// True flags switch validation override on and auditing off; false arguments leave the
        /// current flag values as they are.
        /// </summary>
        public void Save(bool saveToDb = true, bool OverrideValidation = false, bool DisableAuditing = false)
        {
            if (OverrideValidation)
            {
                fOverrideValidation = OverrideValidation;
            }

            if (DisableAuditing)
            {
                IsAuditing = !DisableAuditing;
            }

            // & binds tighter than &&, so this reads (UnitOfWork & saveToDb) && InTransaction. The
            // branch commits every pending change in the unit of work with optimistic locking
            // turned off, not only this object.
            if (base.Session is UnitOfWork & saveToDb && Session.InTransaction)
            {
                Session.LockingOption = LockingOption.None;
                ((UnitOfWork)base.Session).CommitChanges();
            }
            else if (ChangedMembers.Count > 0)
            {
                base.Save();
            }
        }

        /// <summary>
        /// Builds association collections and, for collections of Note, hides notes the current
        /// user may not view.
        /// </summary>
        protected override XPCollection CreateCollection(XPMemberInfo property)
        {
            ExpandAssociationCollection expandAssociationCollection = new ExpandAssociationCollection(Session, this, property);
            if (expandAssociationCollection.ObjectType == typeof(Note))
            {
                if (!SecuritySystem.Structure.Note.ViewInternal.Allowed(ISession?.UserId))
                {
                    // A user without ViewInternal rights only ever sees notes whose InternalOnly
                    // flag is false; the management flag is filtered the same way below.
                    expandAssociationCollection.Criteria = expandAssociationCollection.Criteria.AddWith(new BinaryOperator(Note.Fields.InternalOnly, false.ToOperandValue()));
                }

                if (!SecuritySystem.Structure.Note.ViewInternalManagement.Allowed(ISession?.UserId))
                {
                    expandAssociationCollection.Criteria = expandAssociationCollection.Criteria.AddWith(new BinaryOperator(Note.Fields.InternalManagementOnly, false.ToOperandValue()));
                }
            }

            // Stops the runtime from calling the collection's finalizer; its lifetime is otherwise
            // unchanged.
            GC.SuppressFinalize(expandAssociationCollection);
            return expandAssociationCollection;
        }

        /// <summary>
        /// Generic counterpart with the same Note filtering, chosen by T rather than by the
        /// collection's object type.
        /// </summary>
        protected override XPCollection<T> CreateCollection<T>(XPMemberInfo property)
        {
            ExpandAssociationCollection<T> expandAssociationCollection = new ExpandAssociationCollection<T>(Session, this, property);
            if (typeof(T) == typeof(Note))
            {
                if (!SecuritySystem.Structure.Note.ViewInternal.Allowed(ISession?.UserId))
                {
                    expandAssociationCollection.Criteria = expandAssociationCollection.Criteria.AddWith(new BinaryOperator(Note.Fields.InternalOnly, false.ToOperandValue()));
                }

                if (!SecuritySystem.Structure.Note.ViewInternalManagement.Allowed(ISession?.UserId))
                {
                    expandAssociationCollection.Criteria = expandAssociationCollection.Criteria.AddWith(new BinaryOperator(Note.Fields.InternalManagementOnly, false.ToOperandValue()));
                }
            }

            GC.SuppressFinalize(expandAssociationCollection);
            return expandAssociationCollection;
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so get =&gt;
        /// GetCollection&lt;T&gt;() inside a property named Items loads the Items association.
        /// </summary>
        protected XPCollection<T> GetCollection<T>([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
              where T : class
        {
            return base.GetCollection<T>(propertyName);
        }

        protected T GetDelayedPropertyValue<T>(OperandProperty Field)
        {
            return GetDelayedPropertyValue<T>(Field.PropertyName);
        }

        protected object GetDelayedPropertyValue(OperandProperty Field)
        {
            return GetDelayedPropertyValue(Field.PropertyName);
        }

        protected override void OnDeleted()
        {
            base.OnDeleted();
        }

        /// <summary>
        /// IsDeleting is set after the base hook has run, so it is already true for anything that
        /// runs later in the delete.
        /// </summary>
        protected override void OnDeleting()
        {
            base.OnDeleting();
            IsDeleting = true;
        }

        /// <summary>
        /// Listeners refresh their view of the modified state once loaded values are in place.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();
            this.ModifiedStateChanged?.Invoke();
        }

        /// <summary>
        /// After a save, pushes changes up from a nested unit of work, then clears change tracking
        /// and raises events.
        /// </summary>
        protected override void OnSaved()
        {
            base.OnSaved();
            Trace.WriteLineIf(ExpandModule.TraceSwitch.TraceInfo, ToString() + " is saved");
            if (base.Session is NestedUnitOfWork)
            {
                // In a nested unit of work this object is a copy; its changed members are added to
                // the parent-session object so that the parent's later save audits them.
                BaseObject parentObject = ((NestedUnitOfWork)Session).GetParentObject<BaseObject>(this);
                foreach (XPMemberInfo changedMember in ChangedMembers)
                {
                    if (!parentObject.ChangedMembers.Contains(changedMember))
                    {
                        if (IsAuditing && Audit == null && !(Session is NestedUnitOfWork) && !(this is Audit))
                        {
                            if (!Array.Exists(base.ClassInfo.Attributes, (Attribute attr) => attr is AuditExcludeClass))
                            {
                                if (!Array.Exists(changedMember.Attributes, (Attribute attr) => attr is AuditExcludedProperty))
                                {
                                    Trace.WriteLineIf(ExpandModule.TraceSwitch.TraceInfo, "Creating new audit: " + GetType().Name);
                                    Audit = new Audit(Session);
                                }
                            }
                        }

                        parentObject.ChangedMembers.Add(changedMember);
                    }
                }
            }

            // From here on the object counts as clean: tracked members, the pending audit and the
            // fired flag are all reset.
            Trace.WriteLineIf(ExpandModule.TraceSwitch.TraceVerbose, ToString() + " clearing changed members");
            ChangedMembers.Clear();
            // Dropping the collection makes the next ChangedMembers access create a fresh one.
            _ChangedMembers = null;
            // Without this reset, the next round of edits would reuse an audit that has already
            // been filled and saved.
            Audit = null;
            this.Saved?.Invoke(this);
            IsModifiedFired = false;
            this.ModifiedStateChanged?.Invoke();
        }

        /// <summary>
        /// Before XPO writes the row: makes sure a GUID exists and, when members changed, stamps
        /// the modifier, maybe the creator, and writes the audit.
        /// </summary>
        protected override void OnSaving()
        {
            base.OnSaving();
            // Covers objects that arrive here with an empty GUID, for example ones loaded from
            // rows whose GUID was never set.
            if (GUID == Guid.Empty)
            {
                GUID = Guid.NewGuid();
            }

            if (ChangedMembers.Count != 0)
            {
                SetInternalLastModifiedBy();
                // On the first save of a new object the creator and creation time are restamped to
                // the current user and save time, unless the object is an import or its creator
                // was overridden.
                if (Session.IsNewObject(this) & !IsImport & !OverrideCreatedModified)
                {
                    SetInternalCreatedBy();
                }

                ProcessAuditing();
            }
        }

        protected bool SetDelayedPropertyValue<T>(OperandProperty Field, T newValue)
        {
            return SetDelayedPropertyValue(Field.PropertyName, newValue);
        }

        /// <summary>
        /// A BaseObject from another session is swapped for the same record in this session before
        /// the delayed value is stored.
        /// </summary>
        protected bool SetDelayedPropertyValue(string Field, object newValue)
        {
            if (newValue is BaseObject)
            {
                newValue = GetObjectForThisSession(newValue);
            }

            return base.SetDelayedPropertyValue(Field, newValue);
        }

        protected bool SetPropertyValue<T>(OperandProperty Field, ref T valueHolder, T newValue)
        {
            return SetPropertyValue(Field.PropertyName, ref valueHolder, newValue);
        }

        /// <summary>
        /// Normalises a value before XPO stores it: remaps objects to this session, trims strings
        /// to the column size and clamps dates below a fixed floor.
        /// </summary>
        protected bool SetPropertyValue<T>(string propertyName, ref T valueHolder, T newValue)
        {
            if (newValue is BaseObject)
            {
                newValue = (T)GetObjectForThisSession(newValue);
            }

            if (newValue != null)
            {
                System.Type net = typeof(T);
                if (net == typeof(string))
                {
                    XPMemberInfo persistentMember = base.ClassInfo.GetPersistentMember(propertyName);
                    // Example: with a mapped column size of 10, "HelloWorld!!" (12 characters) is
                    // stored as "HelloWorld". Unlimited or unmapped members are not trimmed.
                    if (!string.IsNullOrEmpty(newValue.ToString()) && persistentMember != null && persistentMember.MappingFieldSize > 0 & newValue.ToString().Length > persistentMember.MappingFieldSize)
                    {
                        newValue = (T)(object)newValue.ToString().Substring(0, persistentMember.MappingFieldSize);
                    }
                }

                // A non-nullable DateTime below the floor, such as default(DateTime), is raised to
                // the floor date; a nullable one below it becomes null.
                if (net.IsValueType && net == typeof(DateTime) || Nullable.GetUnderlyingType(net) == typeof(DateTime))
                {
                    if ((DateTime)(object)newValue < new DateTime(1980, 1, 1))
                    {
                        if (Nullable.GetUnderlyingType(net) != null)
                        {
                            newValue = default(T);
                        }
                        else
                        {
                            newValue = (T)(object)new DateTime(1980, 1, 1);
                        }
                    }
                }
            }

            return base.SetPropertyValue(propertyName, ref valueHolder, newValue);
        }

        /// <summary>
        /// CallerMemberName supplies the property name, so a setter only needs to pass its backing
        /// field and new value.
        /// </summary>
        protected bool SetPropertyValueEx<T>(ref T valueHolder, T newValue, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            return SetPropertyValue(propertyName, ref valueHolder, newValue);
        }

        /// <summary>
        /// Turns the tracked changed members into one Audit record, queued in the same unit of work
        /// being saved.
        /// </summary>
        private void ProcessAuditing()
        {
            // No audit is written when auditing is off, the class is excluded, the session is not
            // an IExpandSession, it is a nested session, or the object is itself an Audit, which
            // stops audits from auditing themselves.
            if (!IsAuditing)
            {
                return;
            }

            if (Array.Exists(base.ClassInfo.Attributes, (Attribute attr) => attr is AuditExcludeClass))
            {
                return;
            }

            if (!(Session is IExpandSession))
            {
                return;
            }

            if (Session is ExpandNestedSession)
            {
                return;
            }

            if (this is Audit)
            {
                return;
            }

            AuditItemCollection auditItemCollection = new AuditItemCollection();
            // Reuses the audit OnChanged may already have created for this change set, otherwise
            // creates one now.
            if (Audit == null)
            {
                Audit = new Audit(Session);
            }

            foreach (XPMemberInfo changedMember in ChangedMembers)
            {
                try
                {
                    // Only members declared on this exact class are audited; members declared on a
                    // base class, such as IsRecordArchived or LockedBy, have that base as Owner
                    // and are skipped.
                    if (changedMember.Owner != base.ClassInfo)
                    {
                        continue;
                    }

                    if (Array.Exists(changedMember.Attributes, (Attribute attr) => attr is AuditExcludedProperty))
                    {
                        continue;
                    }

                    AuditItem auditItem = new AuditItem();
                    // An AuditProperty attribute can supply a caption and an expression evaluated
                    // against this object, so a reference can be recorded through a path such as
                    // Owner.Name instead of its ToString.
                    AuditProperty auditProperty = (AuditProperty)Array.Find(changedMember.Attributes, (Attribute attr) => attr is AuditProperty);
                    if (auditProperty != null)
                    {
                        auditItem.PropertyName = (string.IsNullOrEmpty(auditProperty.Caption) ? changedMember.Name : auditProperty.Caption);
                        auditItem.NewValue = Evaluate(string.IsNullOrEmpty(auditProperty.Value) ? changedMember.Name : auditProperty.Value)?.ToString();
                    }
                    else
                    {
                        auditItem.PropertyName = changedMember.Name;
                        object value = changedMember.GetValue(this);
                        if (value != null)
                        {
                            auditItem.NewValue = value.ToString();
                        }
                        else
                        {
                            // A null plain value is recorded as "<empty>"; with AuditProperty a
                            // null result leaves NewValue null.
                            auditItem.NewValue = "<empty>";
                        }
                    }

                    auditItemCollection.Add(auditItem);
                }
                catch (Exception)
                {
                }
            }

            Audit.AuditEvent = "record change";
            Audit.Value = auditItemCollection.GetXML();
            Audit.LinkTable = GetType().Name;
            // For a non-int key GetID returns int.MinValue, so LinkID holds that number as text;
            // the GUID written next is what still lets GetAuditTrail find such records.
            Audit.LinkID = GetID().ToString();
            Audit.LinkGuid = GUID;
            // saveToDb false means no commit here: the audit is only queued, and is written
            // together with the object being saved.
            Audit.Save(false, false, false);
            Trace.WriteLineIf(ExpandModule.TraceSwitch.TraceVerbose, ToString() + " audit updated");
        }

        /// <summary>
        /// Setters are private, so the creator is changed only through the stamping and override
        /// methods below; the value is stored in the fCreatedBy field.
        /// </summary>
        [PersistentAlias("fCreatedBy")]
        [Expand.Attributes.ImportFieldExcluded]
        [System.ComponentModel.DisplayName("Created By")]
        public User CreatedBy
        {
            get => fCreatedBy;
            private set => SetPropertyValue(Fields.CreatedBy, ref fCreatedBy, value);
        }

        /// <summary>
        /// The alias lets criteria and sorting use the creator's name directly; the getter returns
        /// an empty string when there is no creator.
        /// </summary>
        [PersistentAlias("CreatedBy.Fullname")]
        [System.ComponentModel.DisplayName("Created By Full Name")]
        public string CreatedByFullname
        {
            get
            {
                if (CreatedBy != null)
                {
                    return CreatedBy.Fullname;
                }

                return string.Empty;
            }
        }

        [PersistentAlias("fCreatedOn")]
        [Expand.Attributes.ImportFieldExcluded]
        [System.ComponentModel.DisplayName("Created On")]
        public DateTime CreatedOn
        {
            get => fCreatedOn;
            private set => SetPropertyValue(Fields.CreatedOn, ref fCreatedOn, value);
        }

        /// <summary>
        /// Excluded from audits and indexed; it is set in AfterConstruction or, if still empty, in
        /// OnSaving.
        /// </summary>
        [AuditExcludedProperty]
        [Browsable(false)]
        [Indexed]
        public Guid GUID
        {
            get => fgUID;
            set => SetPropertyValue("GUID", ref fgUID, value);
        }

        /// <summary>
        /// Null when the session does not implement IExpandSession, which is why many methods below
        /// use ?. on it.
        /// </summary>
        public IExpandSession ISession => Session as IExpandSession;

        [Browsable(false)]
        public bool IsModified => Session.IsObjectToSave(this);

        [Browsable(false)]
        [Persistent]
        public bool IsRecordArchived
        {
            get => fIsRecordArchived;
            set => SetPropertyValue("IsRecordArchived", ref fIsRecordArchived, value);
        }

        /// <summary>
        /// True until the object has been saved to the database for the first time.
        /// </summary>
        [Browsable(false)]
        public bool IsNew => Session.IsNewObject(this);

        [AuditExcludedProperty]
        [PersistentAlias("fLastModifiedBy")]
        [Expand.Attributes.ImportFieldExcluded]
        [System.ComponentModel.DisplayName("Last Modified By")]
        public User LastModifiedBy
        {
            get => fLastModifiedBy;
            private set => SetPropertyValue(Fields.LastModifiedBy, ref fLastModifiedBy, value);
        }

        [AuditExcludedProperty]
        [PersistentAlias("fLastModifiedOn")]
        [Expand.Attributes.ImportFieldExcluded]
        [System.ComponentModel.DisplayName("Last Modified On")]
        public DateTime LastModifiedOn
        {
            get => fLastModifiedOn;
            private set => SetPropertyValue(Fields.LastModifiedOn, ref fLastModifiedOn, value);
        }

        /// <summary>
        /// Hides the base Session with a UnitOfWork view; the cast throws when the object lives in
        /// any other kind of session.
        /// </summary>
        [Browsable(false)]
        public UnitOfWork Session => (UnitOfWork)base.Session;


        /// <summary>
        /// Existing records are read-only when the user lacks Modify rights on the type. For
        /// dealer-linked records, they are also read-only when the record belongs to another dealer
        /// and the user's filter is not All, unless the user is a super user. New records are never
        /// read-only.
        /// </summary>
        public virtual bool IsReadOnly()
        {
            if (!IsNew)
            {
                var access = SecuritySystem.Structure.FindForType<ISecurityAccess>(GetType())?.Access;
                if (access != null && !access.Modify.Allowed(ISession.UserId))
                {
                    return true;
                }

                var sc = SecuritySystem.Structure.FindForType<ISecurityFilter>(GetType());
                var userInfo = SecuritySystem.GetInfo(ISession.UserId);
                if (sc != null && this is IDealerLinkObject && !(((IDealerLinkObject)this).DealerLinked.ID == userInfo.DealerId) && !(sc.Filter.Value(ISession.UserId) == (int)SecurityFilterLevel.All) && !SecuritySystem.IsSuperUser(ISession.UserId))
                {
                    // A dealer mismatch alone is not enough: the record becomes read-only when the
                    // user's filter level is at or below DealerGroup, or when the record's dealer
                    // is among the user's dealer group ids.
                    if (sc.Filter.Value(ISession.UserId) <= (int)SecurityFilterLevel.DealerGroup || userInfo.DealerGroupIds.Contains(((IDealerLinkObject)this).DealerLinked.ID))
                    {
                        return true;
                    }
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Existing records are locked only when some other user holds the lock; the holder itself
        /// and new records are never locked.
        /// </summary>
        public virtual bool IsLocked()
        {
            if (!IsNew)
            {
                if (LockedBy != null)
                {
                    int? iD = LockedBy?.ID;
                    int valueOrDefault = ISession.UserId;
                    if (!(iD.GetValueOrDefault() == valueOrDefault & iD.HasValue))
                    {
                        return true;
                    }
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Writes the backing fields directly, bypassing SetPropertyValue, so no change is raised
        /// and nothing enters ChangedMembers.
        /// </summary>
        public void ReleaseLock()
        {
            fLockedBy = null;
            fLockedOn = null;
        }

        /// <summary>
        /// Tracking is switched on again by assigning false, not by restoring whatever value it had
        /// before the call.
        /// </summary>
        public void UpdateLockFromDb(User LockedBy, DateTime? LockedOn)
        {
            SuspendTrackChanges=true;
            SetLock(LockedBy, LockedOn);
            SuspendTrackChanges=false;
        }

        public void UpdateLockFromDb(int LockByUserId, DateTime? LockedOn)
        {
            SuspendTrackChanges = true;
            SetLock(LockByUserId, LockedOn);
            SuspendTrackChanges = false;
        }

        /// <summary>
        /// Resolves the user by key in this session and, like ReleaseLock, writes the fields
        /// without change notification.
        /// </summary>
        public void SetLock(int LockByUserId, DateTime? LockedOn)
        {
            fLockedBy = Session.GetObjectByKey<User>(LockByUserId);
            fLockedOn = LockedOn;
        }

        public void SetLock(User LockedBy, DateTime? LockedOn)
        {
            fLockedBy = LockedBy;
            fLockedOn = LockedOn;
        }

        /// <summary>
        /// Unlike SetLock, the public setters go through SetPropertyValue, so assignments here are
        /// tracked and audited like any other change.
        /// </summary>
        public User LockedBy
        {
            get => fLockedBy;
            set => SetPropertyValue("LockedBy", ref fLockedBy, value);
        }

        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? LockedOn
        {
            get => fLockedOn;
            set => SetPropertyValue("LockedOn", ref fLockedOn, value);
        }

        /// <summary>
        /// Created on first access; nothing in this class adds reasons to it.
        /// </summary>
        [Browsable(false)]
        public List<string> ReadOnlyReason
        {
            get
            {
                if (_ReadOnlyReason == null)
                {
                    _ReadOnlyReason = new List<string>();
                }

                return _ReadOnlyReason;
            }
        }

        /// <summary>
        /// Sets OverrideCreatedModified first so that later automatic stamping returns early and
        /// keeps this creator; notes also take it as their NoteBy.
        /// </summary>
        public void OverrideCreatedBy(User user, DateTime? CreatedOnDate)
        {
            OverrideCreatedModified = true;
            CreatedBy = ISession.GetObjectForThisSession(user);
            if (this is Note)
            {
                ((Note)this).NoteBy = CreatedBy;
            }
            if (CreatedOnDate.HasValue)
            {
                CreatedOn = CreatedOnDate.Value;
            }
        }

        /// <summary>
        /// Same override for the modifier; the creation fields are untouched, but automatic
        /// modifier stamping stops from now on.
        /// </summary>
        public void OverrideModifiedBy(User user, DateTime? ModifiedOnDate)
        {
            OverrideCreatedModified = true;
            LastModifiedBy = ISession.GetObjectForThisSession(user);
            if (ModifiedOnDate.HasValue)
            {
                LastModifiedOn = ModifiedOnDate.Value;
            }
        }

        /// <summary>
        /// Marks the object as an import so OnSaving will not restamp the creator when it is first
        /// saved.
        /// </summary>
        public void SetImportedCreatedBy(User User)
        {
            IsImport = true;
            SetInternalCreatedBy(User);
        }

        public void SetImportedCreatedOn(DateTime Created)
        {
            IsImport = true;
            // Only the date is set; the creator stays as AfterConstruction stamped it.
            SetInternalCreatedOn(created: Created);
        }

        /// <summary>
        /// Stamps nothing unless the session is an IExpandSession with a positive user id.
        /// </summary>
        internal void SetInternalCreatedBy()
        {
            if (ISession != null && ISession.UserId > 0)
            {
                SetInternalCreatedBy(ISession.GetObjectByKey<User>(ISession.UserId));
            }
        }

        internal void SetInternalLastModifiedBy()
        {
            if (ISession != null && ISession.UserId > 0)
            {
                SetLastModifiedBy(ISession.GetObjectByKey<User>(ISession.UserId));
            }
        }

        /// <summary>
        /// Does nothing after OverrideCreatedModified; without a date the current date from
        /// CommonModule is used.
        /// </summary>
        internal void SetInternalCreatedBy(User User, DateTime? CreatedOnDate = null)
        {
            if (OverrideCreatedModified)
            {
                return;
            }

            CreatedBy = ISession?.GetObjectForThisSession(User);
            if (CreatedBy == null)
            {
                // When no user resolves in this session, the creator falls back to a fixed user
                // key, so CreatedBy is not left null.
                CreatedBy = Session.GetObjectByKey<User>(1445);
            }

            // For notes, NoteBy is kept equal to the creator.
            if (this is Note)
            {
                ((Note)this).NoteBy = CreatedBy;
            }

            if (CreatedOnDate.HasValue)
            {
                CreatedOn = CreatedOnDate.Value;
            }
            else
            {
                CreatedOn = CommonModule.GetCurrentDate();
            }
        }

        internal void SetInternalCreatedOn(DateTime created)
        {
            CreatedOn = created;
        }

        /// <summary>
        /// Also does nothing without an IExpandSession; after stamping, the session itself is told
        /// to update its last-modified state.
        /// </summary>
        internal void SetLastModifiedBy(User User, DateTime? LastModifiedOnDate = null)
        {
            if (OverrideCreatedModified || ISession == null)
            {
                return;
            }

            LastModifiedBy = ISession?.GetObjectForThisSession(User);
            if (LastModifiedOnDate.HasValue)
            {
                LastModifiedOn = LastModifiedOnDate.Value;
            }
            else
            {
                LastModifiedOn = CommonModule.GetCurrentDate();
            }

            if (ISession != null)
            {
                ISession.UpdateLastModified();
            }
        }

        /// <summary>
        /// Returns the same record in this session: nulls, non-BaseObjects and objects already in
        /// this session pass through, others are fetched again by key.
        /// </summary>
        protected object GetObjectForThisSession(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            if (!(obj is BaseObject))
            {
                return obj;
            }

            if (((BaseObject)obj).Session == Session)
            {
                return obj;
            }

            // The lookup uses GetID, so an object whose key is not an int is looked up with
            // int.MinValue.
            return Session.GetObjectByKey(obj.GetType(), ((BaseObject)obj).GetID());
        }

        /// <summary>
        /// Once true, SetInternalCreatedBy and SetLastModifiedBy return early and OnSaving no
        /// longer restamps the creator.
        /// </summary>
        [NonPersistent]
        public bool OverrideCreatedModified
        {
            get =>  fOverrideCreatedModified; 
            set
            {
                if (fOverrideCreatedModified != value)
                {
                    fOverrideCreatedModified = value;
                }
            }
        }

        /// <summary>
        /// While true, OnChanged returns right after the base call: no last-modified stamp, no
        /// ChangedMembers entry and no ModifiedStateChanged event.
        /// </summary>
        [NonPersistent]
        public bool SuspendTrackChanges
        {
            get
            {
                return fSuspendTrackChanges;
            }
            set
            {
                fSuspendTrackChanges = value;
            }
        }

        /// <summary>
        /// Finds the persistent member behind a property name, following a simple alias path.
        /// Example: CreatedByFullname has no persistent member, its alias is "CreatedBy.Fullname",
        /// so the walk returns the Fullname member of the CreatedBy reference type.
        /// </summary>
        protected XPMemberInfo GetPersistentMember(string propertyName)
        {
            XPMemberInfo xPMemberInfo = base.ClassInfo.GetPersistentMember(propertyName);
            if (xPMemberInfo == null)
            {
                xPMemberInfo = base.ClassInfo.FindMember(propertyName);
                if (xPMemberInfo != null && xPMemberInfo.IsAliased)
                {
                    CriteriaOperator obj = CriteriaOperator.Parse(((PersistentAliasAttribute)xPMemberInfo.GetAttributeInfo(typeof(PersistentAliasAttribute))).AliasExpression);
                    // Aliases that are expressions rather than a plain property path are not
                    // followed; the aliased member itself is returned.
                    if (obj is OperandProperty)
                    {
                        string[] array = (obj as OperandProperty).PropertyName.Split('.');
                        xPMemberInfo = null;
                        string[] array2 = array;
                        foreach (string name in array2)
                        {
                            if (xPMemberInfo == null)
                            {
                                xPMemberInfo = base.ClassInfo.GetMember(name);
                            }
                            else
                            {
                                xPMemberInfo = xPMemberInfo.ReferenceType.GetMember(name);
                            }
                        }

                        return xPMemberInfo;
                    }
                }
            }

            return xPMemberInfo;
        }

        protected void OnChanged(OperandProperty field)
        {
            OnChanged(field.PropertyName);
        }

        /// <summary>
        /// Records a real change: null-to-null and equal values are ignored, and during loading
        /// only the modified event may be raised.
        /// </summary>
        protected override void OnChanged(string propertyName, object oldValue, object newValue)
        {
            base.OnChanged(propertyName, oldValue, newValue);
            if (oldValue == null & newValue == null)
            {
                return;
            }

            if (oldValue != null && oldValue.Equals(newValue))
            {
                return;
            }

            if (SuspendTrackChanges)
            {
                return;
            }

            if (!IsLoading)
            {
                // Changes to LastModifiedBy or LastModifiedOn do not restamp; otherwise setting
                // LastModifiedOn would call back into SetInternalLastModifiedBy without end.
                if ((propertyName ?? "") != ((OperandProperty)Fields.LastModifiedBy).PropertyName && (propertyName ?? "") != Fields.LastModifiedOn.PropertyName)
                {
                    SetInternalLastModifiedBy();
                }

                XPMemberInfo xPMemberInfo = GetPersistentMember(propertyName);
                // Each member is recorded once per change set; non-persistent properties that do
                // not resolve to a persistent member are not recorded.
                if (xPMemberInfo != null && !ChangedMembers.Contains(xPMemberInfo))
                {
                    Trace.WriteLineIf(ExpandModule.TraceSwitch.TraceVerbose, "Member changed for " + ToString() + " - " + propertyName + ", total changed members: " + ChangedMembers.Count);
                    // The pending Audit is created as soon as the first auditable member changes
                    // outside a nested unit of work, and is filled later by ProcessAuditing.
                    if (IsAuditing && Audit == null && !(Session is NestedUnitOfWork) && !(this is Audit))
                    {
                        if (!Array.Exists(base.ClassInfo.Attributes, (Attribute attr) => attr is AuditExcludeClass))
                        {
                            if (!Array.Exists(base.ClassInfo.GetMember(propertyName).Attributes, (Attribute attr) => attr is AuditExcludedProperty))
                            {
                                Trace.WriteLineIf(ExpandModule.TraceSwitch.TraceInfo, "Creating new audit: " + GetType().Name);
                                Audit = new Audit(Session);
                            }
                        }
                    }

                    ChangedMembers.Add(xPMemberInfo);
                }
            }

            // Lets listeners react once the session reports the object as pending save.
            if (IsModified & !IsModifiedFired)
            {
                this.ModifiedStateChanged?.Invoke();
            }
        }

        /// <summary>
        /// Created on first access; OnSaved clears it and nulls the field after every save.
        /// </summary>
        [Browsable(false)]
        public MemberInfoCollection ChangedMembers
        {
            get
            {
                if (_ChangedMembers == null)
                {
                    Trace.WriteLineIf(ExpandModule.TraceSwitch.TraceVerbose, "Changed Members created for " + ToString());
                    _ChangedMembers = new MemberInfoCollection(base.ClassInfo);
                }

                return _ChangedMembers;
            }
        }

        [Browsable(false)]
        [NonPersistent]
        internal Audit Audit { get; set; }

        /// <summary>
        /// Runs the property check for each persistent property and stops at the first Critical
        /// result.
        /// </summary>
        [Browsable(false)]
        public bool HasErrors
        {
            get
            {
                foreach (XPMemberInfo persistentProperty in base.ClassInfo.PersistentProperties)
                {
                    ErrorInfo info = new ErrorInfo();
                    GetPropertyError(persistentProperty.Name, info);
                    if (info.ErrorType == ErrorType.Critical)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Appends one "    * text" line per critical error to info.ErrorText; Critical wins over
        /// Warning, and a Warning is kept only if nothing Critical was found.
        /// </summary>
        public void GetError(ErrorInfo info)
        {                
            
            foreach (XPMemberInfo persistentProperty in base.ClassInfo.PersistentProperties)
            {
                ErrorInfo info2 = new ErrorInfo();
                this.GetPropertyError(persistentProperty.Name, info2);
                if (!String.IsNullOrEmpty(info2.ErrorText) & info2.ErrorType == ErrorType.Critical)
                {
                    info.ErrorText = info.ErrorText + "    * " + info2.ErrorText + System.Environment.NewLine;
                }
                if (info2.ErrorType == ErrorType.Critical)
                {
                    info.ErrorType = ErrorType.Critical;
                }
                else if (info2.ErrorType == ErrorType.Warning & !(info.ErrorType == ErrorType.Critical))
                {
                    info.ErrorType = ErrorType.Warning;
                }
            }
        }


        /// <summary>
        /// Criteria-path helpers for the properties here: constants give the plain names and the
        /// properties build operands.
        /// </summary>
        public class FieldsClass : DevExpress.Xpo.PersistentBase.FieldsClass
        {
            public const string fCreatedByFieldName = "fCreatedBy";
            public const string fCreatedOnFieldName = "fCreatedOn";
            public const string fLastModifiedByFieldName = "fLastModifiedBy";
            public const string fLastModifiedOnFieldName = "fLastModifiedOn";
            public const string CreatedByFieldName = "CreatedBy";
            public const string CreatedByFullnameFieldName = "CreatedByFullname";
            public const string CreatedOnFieldName = "CreatedOn";
            public const string CurrentUserFieldName = "CurrentUser";
            public const string GUIDFieldName = "GUID";
            public const string ISessionFieldName = "ISession";
            public const string IsModifiedFieldName = "IsModified";
            public const string IsRecordArchivedFieldName = "IsRecordArchived";
            public const string IsNewFieldName = "IsNew";
            public const string LastModifiedByFieldName = "LastModifiedBy";
            public const string LastModifiedOnFieldName = "LastModifiedOn";
            public const string SessionFieldName = "Session";
            public const string ChangedMembersFieldName = "ChangedMembers";
            public const string HasErrorsFieldName = "HasErrors";
            public const string LockedByFieldName = "LockedBy";
            public const string LockedOnFieldName = "LockedOn";
            public const string ReadOnlyReasonFieldName = "ReadOnlyReason";

            /// <summary>
            /// Paths go through GetNestedName, so a FieldsClass built with a property name produces
            /// paths prefixed by that name, as User.FieldsClass does for CreatedBy.
            /// </summary>
            public User.FieldsClass fCreatedBy => new User.FieldsClass(GetNestedName("fCreatedBy"));

            public OperandProperty fCreatedOn => new OperandProperty(GetNestedName("fCreatedOn"));

            public User.FieldsClass fLastModifiedBy => new User.FieldsClass(GetNestedName("fLastModifiedBy"));

            public OperandProperty fLastModifiedOn => new OperandProperty(GetNestedName("fLastModifiedOn"));

            public User.FieldsClass CreatedBy => new User.FieldsClass(GetNestedName("CreatedBy"));

            public OperandProperty CreatedByFullname => new OperandProperty(GetNestedName("CreatedByFullname"));

            public OperandProperty CreatedOn => new OperandProperty(GetNestedName("CreatedOn"));

            public User.FieldsClass CurrentUser => new User.FieldsClass(GetNestedName("CurrentUser"));

            public OperandProperty GUID => new OperandProperty(GetNestedName("GUID"));

            public OperandProperty ISession => new OperandProperty(GetNestedName("ISession"));

            public OperandProperty IsModified => new OperandProperty(GetNestedName("IsModified"));

            public OperandProperty IsRecordArchived => new OperandProperty(GetNestedName("IsRecordArchived"));

            public OperandProperty IsNew => new OperandProperty(GetNestedName("IsNew"));

            public User.FieldsClass LastModifiedBy => new User.FieldsClass(GetNestedName("LastModifiedBy"));

            public OperandProperty LastModifiedOn => new OperandProperty(GetNestedName("LastModifiedOn"));

            public OperandProperty Session => new OperandProperty(GetNestedName("Session"));

            public OperandProperty ChangedMembers => new OperandProperty(GetNestedName("ChangedMembers"));

            public OperandProperty HasErrors => new OperandProperty(GetNestedName("HasErrors"));

            public User.FieldsClass LockedBy => new User.FieldsClass(GetNestedName("LockedBy"));

            public OperandProperty LockedOn => new OperandProperty(GetNestedName("LockedOn"));

            public OperandProperty ReadOnlyReason => new OperandProperty(GetNestedName("ReadOnlyReason"));

            public FieldsClass()
            {
            }

            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }
        }

        private List<string> _ReadOnlyReason;

        private User fLockedBy;
        private DateTime? fLockedOn;
        private bool fOverrideCreatedModified;
        private bool fSuspendTrackChanges;
        protected bool fOverrideValidation;
        /// <summary>
        /// Backing field of the static Fields helper, created on first use.
        /// </summary>
        private static FieldsClass fFields;
        /// <summary>
        /// Stored in the CreatedBy column and excluded from audits; the public CreatedBy property
        /// maps onto it.
        /// </summary>
        [Persistent("CreatedBy")]
        [Expand.Attributes.Data.AuditExcludedProperty]
        [DevExpress.Xpo.DisplayName("Created By")]
        private User fCreatedBy;
        [Persistent("CreatedOn")]
        [Expand.Attributes.Data.AuditExcludedProperty]
        [ValueConverter(typeof(DateTimeZoneConverter))]
        [DevExpress.Xpo.DisplayName("Created On")]
        private DateTime fCreatedOn;
        private Guid fgUID;
        [Persistent("LastModifiedBy")]
        [Expand.Attributes.Data.AuditExcludedProperty]
        [DevExpress.Xpo.DisplayName("Last Modified By")]
        private User fLastModifiedBy;
        [Persistent("LastModifiedOn")]
        [Expand.Attributes.Data.AuditExcludedProperty]
        [ValueConverter(typeof(DateTimeZoneConverter))]
        [DevExpress.Xpo.DisplayName("Last Modified On")]
        private DateTime fLastModifiedOn;
        /// <summary>
        /// Reset to false in OnSaved and checked in OnChanged before raising ModifiedStateChanged.
        /// </summary>
        private bool IsModifiedFired;
        /// <summary>
        /// Backing field of ChangedMembers; null until first accessed and again after each save.
        /// </summary>
        private MemberInfoCollection _ChangedMembers;
    }
}
