/*
 * Models permissions as a tree in which groups hold child groups and named security items, and
 * each item's full key is its code prefixed by the code prefixes of its group and every ancestor.
 * A parent builds a child through InitGroup, which sets the parent link, adds the child to Groups
 * and then runs the child's InitItems. InitItems runs the subclass's LegacyInitItems and then uses
 * reflection over public item and group properties to initialise nested groups. Each InitItem call
 * adds the new item to the group's Items and to AllItems of the group and every ancestor reached
 * through Parent, so a lookup by full key can start at any level.
 */
using Expand.Data.Objects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Expand.Security {

    /// <summary>
    /// Generic form that adds no members; T is only constrained to a group type.
    /// </summary>
    public abstract class SecurityGroupBase<T> : SecurityGroupBase where T : SecurityGroupBase {
        protected SecurityGroupBase() {
        }
    }

    public abstract class SecurityGroupBase : SecurityItemBase {

        bool fIsDefaultGroup = false;
        List<SecurityItem> fItems = new List<SecurityItem>();
        /// <summary>
        /// Items made in this group or in any descendant whose parent chain reached this group at
        /// creation time, kept in creation order; FindItemRecursive searches this list.
        /// </summary>
        List<SecurityItem> fAllItems = new List<SecurityItem>();
        /// <summary>
        /// Direct children only, in the order InitGroup created them; FindForType and
        /// FindDefaultGroup scan it front to back.
        /// </summary>
        List<SecurityGroupBase> fGroups = new List<SecurityGroupBase>();
        SecurityGroupBase fParent;

        public abstract string DisplayName();
        public abstract string CodePrefix();

        public bool IsDefaultGroup {
            get { return fIsDefaultGroup; }
        }
        public ISecurityInterface FindForType<ISecurityInterface, DataType>()
            where ISecurityInterface : ISecurityValue
            where DataType: BaseObject {
            return FindForType<ISecurityInterface>(typeof(DataType));
        }
        /// <summary>
        /// First looks among direct children that implement ITypedSecurity with exactly this
        /// DataType and also implement ISecurityInterface, then recurses depth first into each
        /// child in list order. The first hit wins, and default (null for reference types) comes
        /// back when nothing matches. A child whose DataType was never set holds null, so it
        /// matches only a null argument.
        /// </summary>
        public ISecurityInterface FindForType<ISecurityInterface>(Type DataType) where ISecurityInterface : ISecurityValue {

            ISecurityInterface toReturn = default(ISecurityInterface);

            toReturn =
                (from g in Groups.OfType<ITypedSecurity>()
                    where g.DataType == DataType
                    select g).OfType<ISecurityInterface>().FirstOrDefault();

            if (toReturn != null)
                return toReturn;

            foreach (var group in Groups) {
                toReturn = group.FindForType<ISecurityInterface>(DataType);
                if (toReturn != null) return toReturn;
            }
            return default(ISecurityInterface);

        }

        internal virtual void LegacyInitItems() {
        }

        /// <summary>
        /// Can be called again on an initialised group, because InitItem and InitGroup return early
        /// for holders that are already set, so nothing is added twice. Reading a property runs its
        /// getter, which may itself build a lazily created group (running its InitItems) before the
        /// loop below runs InitItems on it again.
        /// </summary>
        internal void InitItems() {

            LegacyInitItems();

            // Item-typed properties are collected as well, but only group values are acted on
            // below; a property typed exactly SecurityGroupBase is skipped because IsSubclassOf is
            // false for the type itself.
            var groupProps = (from p in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).ToList()
                              where
                                  p.PropertyType == typeof(SecurityItem) ||
                                  p.PropertyType.IsSubclassOf(typeof(SecurityItem)) ||
                                  p.PropertyType.IsSubclassOf(typeof(SecurityGroupBase))
                              select p).ToList();

            foreach (var prop in groupProps) {
                object propVal = prop.GetValue(this);
                if (propVal is SecurityGroupBase) {
                    (propVal as SecurityGroupBase).InitItems();
                }
            }
        }

        public void AssignParent(SecurityGroupBase Parent) {
            fParent = Parent;
        }

        public SecurityGroupBase Parent {
            get { return fParent; }
        }

        public List<SecurityItem> Items {
            get { return fItems; }
        }

        public List<SecurityItem> AllItems {
            get { return fAllItems; }
        }

        public List<SecurityGroupBase> Groups {
            get { return fGroups; }
        }

        public void SetDefault() {
            fIsDefaultGroup = true;
        }

        /// <summary>
        /// Forwards with an empty description; since the four-argument overload returns early for a
        /// set holder, an existing item keeps its original title and description.
        /// </summary>
        protected SecurityItem InitItem<T>(ref T ValueHolder, string Code, string Title) where T : SecurityItem, new() {
            string Description = string.Empty;
            InitItem(ref ValueHolder, Code, Title, Description);
            return ValueHolder;
        }

        protected SecurityItem InitItem<T, DT>(ref T ValueHolder, string Code, string Title)
            where T : SecurityItem, ITypedSecurity, new()
            where DT : Expand.Data.Objects.BaseObject {

            // SetType runs even when the holder already existed, so a repeated call still sets the
            // item's type to DT.
            InitItem(ref ValueHolder, Code, Title);
            ValueHolder.SetType<DT>();
            return ValueHolder;

        }

        protected SecurityItem InitItem<T>(ref T ValueHolder, string Code, string Title, string Description) where T : SecurityItem, new() {

            // An existing item is returned untouched, which keeps registration idempotent across
            // repeated InitItems runs.
            if (ValueHolder != null) {
                return ValueHolder;
            }

            ValueHolder = new T();
            ValueHolder.Set(this, Code, Title, Description);

            // Parent must already be assigned for ancestors to receive the item, which InitGroup
            // ensures by calling AssignParent before InitItems; the self-parent check stops a
            // group that is its own parent from looping forever.
            var cur = this;
            while (cur != null) {
                cur.AllItems.Add(ValueHolder);
                if (cur == cur.Parent) break;
                cur = cur.Parent;
            }

            Items.Add(ValueHolder);

            return ValueHolder;
        }

        public SecurityItem FindItemRecursive(string Key){
            // Compares the full CodeKey, with null on either side treated as an empty string, and
            // returns the first match in AllItems order, or null.
            foreach(var item in AllItems){
                if ((item.CodeKey??"")==(Key??""))
                    return item;
            }
            return null;
        }

        public SecurityItem FindItem(string Code){
            // Matches the bare Code among this group's own items only, with null treated as empty.
            foreach(var item in Items){
                if ((item.Code??"")==(Code??""))
                    return item;
            }
            return null;
        }

        protected T InitGroup<T>(ref T ValueHolder) where T : SecurityGroupBase, new() {

            if (ValueHolder != null)
                return ValueHolder;

            ValueHolder = new T();
            // The parent is set before InitItems so that items the child registers also reach
            // AllItems of this group and its ancestors.
            ValueHolder.AssignParent(this);

            Groups.Add(ValueHolder);

            ValueHolder.InitItems();

            return ValueHolder;
        }

        protected T InitGroup<T, DT>(ref T ValueHolder) where T : SecurityGroupBase, ITypedSecurity, new() where DT : Expand.Data.Objects.BaseObject {

            InitGroup<T>(ref ValueHolder);
            // SetType runs after the child's InitItems, so DataType is still null while the child
            // registers its items.
            ValueHolder.SetType<DT>();

            return ValueHolder;

        }

        protected T InitGroup<T>(ref T ValueHolder, string CodePrefix, string DisplayName) where T : SecurityGroupCustom, new() {

            InitGroup<T>(ref ValueHolder);
            // Set runs after InitItems, so during initialisation the child still reports whatever
            // prefix its constructor gave; CodeKey is rebuilt on every read, so keys read
            // afterwards use the prefix set here.
            ValueHolder.Set(CodePrefix, DisplayName);

            return ValueHolder;

        }


        protected T InitGroup<T, DT>(ref T ValueHolder, string CodePrefix, string DisplayName)
            where T : SecurityGroupCustom, ITypedSecurity, new() where DT : Expand.Data.Objects.BaseObject {

            InitGroup<T>(ref ValueHolder, CodePrefix, DisplayName);
            ValueHolder.SetType<DT>();

            return ValueHolder;

        }


        protected T InitDefault<T>(ref T ValueHolder) where T : SecurityGroupCustom, new() {

            InitGroup<T>(ref ValueHolder);
            // The empty prefix means the default group adds no key segment at its level.
            ValueHolder.Set(string.Empty, "(default)");
            ValueHolder.SetDefault();

            return ValueHolder;

        }

        /// <summary>
        /// Returns the first direct child marked by SetDefault, or null; nested groups are not
        /// searched.
        /// </summary>
        public SecurityGroupBase FindDefaultGroup() {
            foreach (var group in Groups) {
                if (group.IsDefaultGroup) {
                    return group;
                }
            }
            return null;
        }
    }
    public class SecurityItemBase {
    }

    public class SecurityItem : SecurityItemBase {

        string fInheritedCode = string.Empty;

        public string Code { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public SecurityGroupBase Group { get; set; }

        /// <summary>
        /// Rebuilt on every read by prepending prefixes from the item's group upward. Example: code
        /// "Delete" in a group with prefix "Job", whose parent has prefix "Material" and
        /// grandparent prefix "", goes "Delete", "JobDelete", "MaterialJobDelete", and then stays
        /// unchanged. With a null Group only the Code is returned.
        /// </summary>
        public string CodeKey {
            get {
                string result = Code;
                var cur = Group;
                while (cur != null) {
                    result = cur.CodePrefix() + result;
                    if (cur == cur.Parent) break;
                    cur = cur.Parent;
                }
                return result;
            }
        }

        public string ClaimType {
            get {
                // Passes the full key, so changing any prefix on the path changes the claim type
                // as well.
                return SecuritySystem.GetClaimType(CodeKey);
            }
        }

        public void SetInheritedCode(string Code) {
            fInheritedCode = Code;
        }

        public string InheritedCode {
            // Falls back to Code when no inherited code was set or it was set to null or empty.
            get {
                if (!string.IsNullOrEmpty(fInheritedCode))
                    return fInheritedCode;
                else
                    return Code;
            }
        }

        /// <summary>
        /// Only stores the values; adding the item to a group's lists is done by InitItem.
        /// </summary>
        public void Set(SecurityGroupBase Group, string Code, string Title, string Description) {
            this.Group = Group;
            this.Code = Code;
            this.Title = Title;
            this.Description = Description;
        }
    }

    public abstract class SecurityItemCustom : SecurityItem {

        public SecurityItemCustom() {
        }

        /// <summary>
        /// Subclasses supply the list of values the item can take.
        /// </summary>
        public abstract List<SecurityItemValue> Values { get; }

        public class SecurityItemValue {

            int fId;
            string fTitle;
            string fDescription;
            bool fIsNullValue;

            /// <summary>
            /// Values cannot change after construction; IsNullValue defaults to false.
            /// </summary>
            public SecurityItemValue(int Id, string Title, string Description, bool IsNullValue = false) {
                fId = Id;
                fTitle = Title;
                fDescription = Description;
                fIsNullValue = IsNullValue;
            }

            public int Id { get { return fId; } }
            public string Title { get { return fTitle; } }
            public string Description { get { return fDescription; } }
            public bool IsNullValue { get { return fIsNullValue; } }
        }
    }

    public class SecurityItemDateValue : SecurityItem {
    }

}
