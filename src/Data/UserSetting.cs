/*
 * Holds per-user preferences and their JSON round-trip, plus data helpers kept beside them.
 * UserSetting serializes only its [DataMember] properties through Json.NET; each actual property
 * change raises PropertyChanged, copies the JSON onto an attached UserInfo, saves to an attached
 * User once loading is finished, and calls the OnSettingChanged callback.
 * UserActivityReportSetting holds report frequency flags and forwards its own changes into that
 * same path. CachedObject and its subclasses share one item among leases and hold off disposing it
 * until the last lease is returned, and the two value converters map Color and DateTime values to
 * their stored forms.
 */
using DevExpress.Xpo;
using Expand.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Expand.Data.Objects;
using System.Linq;
using System.Runtime.Serialization;

using Newtonsoft.Json;
using Object = System.Object;

namespace Expand.Data
{
    public class UserActivityReportSetting : INotifyPropertyChanged
    {
        /// <summary>
        /// Flag values combine: Both is Daily | Weekly = 1 | 2 = 3, so a value can be tested for
        /// each bit on its own, and None (0) has no bits set.
        /// </summary>
        [Flags]
        public enum ReportFrequencyEnum
        {
            None = 0,
            Daily = 1,
            Weekly = 2,
            Both = Daily | Weekly,
        }

        ReportFrequencyEnum fSalesSoldMonthlyReport;
        ReportFrequencyEnum fSalesSoldReport;
        ReportFrequencyEnum fSalesCreatedReport;
        ReportFrequencyEnum fSalesWatchedReport;
        ReportFrequencyEnum fNotesStatisticsReport;
        ReportFrequencyEnum fNotesReminderSetReport;
        ReportFrequencyEnum fNotesReminderDueReport;
        ReportFrequencyEnum fNotesCreatedReport;

        /// <summary>
        /// Each setter returns early when the value is unchanged, so PropertyChanged fires only on
        /// a real change; the other seven properties follow the same pattern.
        /// </summary>
        public ReportFrequencyEnum NotesStatisticsReport
        {
            get { return fNotesStatisticsReport; }
            set
            {

                if (fNotesStatisticsReport == value) { return; }
                fNotesStatisticsReport = value;

                OnChanged("NotesStatisticsReport");
            }
        }

        public ReportFrequencyEnum NotesCreatedReport
        {
            get { return fNotesCreatedReport; }
            set
            {

                if (fNotesCreatedReport == value) { return; }
                fNotesCreatedReport = value;
                OnChanged("NotesCreatedReport");
            }
        }

        public ReportFrequencyEnum NotesReminderDueReport
        {
            get { return fNotesReminderDueReport; }
            set
            {

                if (fNotesReminderDueReport == value) { return; }
                fNotesReminderDueReport = value;
                OnChanged("NotesReminderDueReport");
            }
        }

        public ReportFrequencyEnum NotesReminderSetReport
        {
            get { return fNotesReminderSetReport; }
            set
            {

                if (fNotesReminderSetReport == value) { return; }
                fNotesReminderSetReport = value;
                OnChanged("NotesReminderSetReport");
            }
        }

        public ReportFrequencyEnum SalesWatchedReport
        {
            get { return fSalesWatchedReport; }
            set
            {

                if (fSalesWatchedReport == value) { return; }
                fSalesWatchedReport = value;
                OnChanged("SalesWatchedReport");
            }
        }

        public ReportFrequencyEnum SalesCreatedReport
        {
            get { return fSalesCreatedReport; }
            set
            {

                if (fSalesCreatedReport == value) { return; }
                fSalesCreatedReport = value;
                OnChanged("SalesCreatedReport");
            }
        }

        public ReportFrequencyEnum SalesSoldReport
        {
            get { return fSalesSoldReport; }
            set
            {

                if (fSalesSoldReport == value) { return; }
                fSalesSoldReport = value;
                OnChanged("SalesSoldReport");
            }
        }

        public ReportFrequencyEnum SalesSoldMonthlyReport
        {
            get { return fSalesSoldMonthlyReport; }
            set
            {
                if (fSalesSoldMonthlyReport == value) { return; }
                fSalesSoldMonthlyReport = value;
                OnChanged("SalesSoldMonthlyReport");
            }
        }






        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The only outlet for changes; UserSetting subscribes to it and sends them on through its
        /// own OnChanged.
        /// </summary>
        void OnChanged(string PropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));

        }
    }

    /// <summary>
    /// With DataContract on the class, Json.NET serializes only members marked DataMember: the four
    /// properties below. OnSettingChanged and the private fields stay out of the JSON.
    /// </summary>
    [DataContract]
    public class UserSetting : INotifyPropertyChanged
    {
        /// <summary>
        /// Invoked last in OnChanged, after the JSON copy and any automatic save.
        /// </summary>
        public Action<UserSetting> OnSettingChanged;



        bool fShowNoteDiscussionView;
        bool _showThumbnails;
        /// <summary>
        /// Stays false until the User constructor has finished reading stored settings, so that
        /// reading doesn't write them back.
        /// </summary>
        bool fAutoSave;
        Expand.Data.Objects.User fUser;
        UserInfo fUserInfo;

        public UserSetting(User user)
        {
            fUser = user;
            try
            {

                // PopulateObject runs the property setters, which call OnChanged, but fAutoSave is
                // still false and fUserInfo is null, so nothing is saved. If SettingsData can't be
                // read the exception is dropped and the defaults stay.
                JsonConvert.PopulateObject(user.SettingsData, this);
            }
            catch (Exception)
            {

            }
            // Set only after population, so from here on each change is saved to the user.
            fAutoSave = true;
        }

        /// <summary>
        /// With only a UserInfo attached, fAutoSave stays false: changes update the info's JSON but
        /// never call Save on their own.
        /// </summary>
        public UserSetting(UserInfo user)
        {
            fUserInfo = user;
        }



        public void SetUser(UserInfo user)
        {
            fUserInfo = user;
        }

        public UserSetting()
        {
        }

        /// <summary>
        /// With a User attached, only assigns SettingsData on that object and leaves committing to
        /// whatever session owns it. Otherwise opens a new session, loads the user by the info's
        /// ID, writes the JSON and commits.
        /// </summary>
        public void Save()
        {
            if (fUser != null)
            {
                fUser.SettingsData = this.ToJson();
            }
            else
            {
                using (var session = DataModule.CreateSession())
                {


                    session.GetObjectByKey<User>(fUserInfo.ID).SettingsData = this.ToJson();
                    session.CommitChanges();
                }
            }
        }

        /// <summary>
        /// A null, empty or unreadable string gives default settings tied to the given user, so
        /// callers always get an object back.
        /// </summary>
        public static UserSetting FromJson(UserInfo user, string json)
        {
            if (String.IsNullOrEmpty(json))
            {
                return new UserSetting(user);
            }
            try
            {
                // The deserializer uses the parameterless constructor, so fUser is null; SetUser
                // runs after, so changes applied while reading the JSON don't reach the user info.
                UserSetting userSetting = JsonConvert.DeserializeObject<UserSetting>(json);
                userSetting.SetUser(user);
                return userSetting;
            }
            catch (Exception)
            {
                return new UserSetting(user);
            }
        }

        public static string ToJson(UserSetting setting)
        {
            return JsonConvert.SerializeObject(setting);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson()
        {
            return ToJson(this);
        }


        UserActivityReportSetting fUserActivityReportSettings;

        [DataMember]
        public UserActivityReportSetting UserActivityReportSettings
        {
            get
            {
                if (fUserActivityReportSettings == null)
                {
                    // Assigns through the setter rather than the field so the forwarding handler
                    // is attached to the new object as well.
                    UserActivityReportSettings = new UserActivityReportSetting();
                }

                return fUserActivityReportSettings;
            }
            set
            {
                fUserActivityReportSettings = value;
                // Child changes go through this setting's own change handling.
                fUserActivityReportSettings.PropertyChanged += (sender, e) => OnChanged(e.PropertyName);
            }
        }

        bool _ShowHeader;

        [DataMember]
        public bool ShowHeader
        {
            get { return _ShowHeader; }
            set
            {
                // The change test is taken before the field is overwritten; afterwards the two
                // values would always match.
                var lState = !(_ShowHeader == value);
                _ShowHeader = value;
                if (lState)
                {
                    OnChanged("ShowHeader");
                }

            }
        }

        [DataMember]
        public bool ShowThumbnails
        {
            get { return _showThumbnails; }
            set
            {
                var lState = !(_showThumbnails == value);
                _showThumbnails = value;
                if (lState)
                {
                    OnChanged("ShowThumbnails");
                }

            }
        }
        [DataMember]
        public bool ShowNoteDiscussionView
        {
            get { return fShowNoteDiscussionView; }
            set
            {

                if (fShowNoteDiscussionView == value) { return; }
                fShowNoteDiscussionView = value;
                OnChanged("ShowNoteDiscussionView");
            }
        }

        /// <summary>
        /// When both fUserInfo and fUser are set, the JSON is kept on the user info and also saved
        /// to the user, once the user's stored settings have been read.
        /// </summary>
        void OnChanged(string PropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));


            // Keeps the user info's copy of the JSON in step with every change.
            if (fUserInfo != null)
            {
                fUserInfo.UserSettingsData = this.ToJson();

            }


            // Saves only for the User constructor path once loading is done.
            if (fUser != null && fAutoSave)
            {
                Save();
            }



            if (OnSettingChanged != null)
            {
                OnSettingChanged(this);
            }
        }
    }

    /// <summary>
    /// Handle on a shared cached item; disposing it tells the owning CachedObject that this holder
    /// is done.
    /// </summary>
    public class CachedObjectLease<T> : IDisposable
    {

        public event EventHandler Disposing;

        private T fItem;

        public CachedObjectLease(T Item)
        {
            fItem = Item;
        }

        public T Item { get { return fItem; } }

        bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes Disposing fire at most once per lease, so a second Dispose doesn't
            // repeat the release.
            if (!disposedValue)
            {
                if (disposing)
                {
                    Disposing?.Invoke(this, new EventArgs());
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }

    public class DisposableCacheObject<T> : CachedObject<T>
        where T : IDisposable
    {
        protected T Item { get { return fItem; } }
        public DisposableCacheObject(T Item) : base(Item)
        {

        }

        /// <summary>
        /// The null check guards reference types, which may hold no item.
        /// </summary>
        protected override void DisposeItem()
        {
            if (Item != null)
            {
                Item.Dispose();
            }
        }
    }


    public class SessionCachedObject<T> : CachedObject<T>
        where T : DevExpress.Xpo.Helpers.ISessionProvider
    {

        protected T Item { get { return fItem; } }
        public SessionCachedObject(T Item) : base(Item)
        {

        }

        /// <summary>
        /// Disposes the item's session rather than the item itself.
        /// </summary>
        protected override void DisposeItem()
        {
            Item.Session.Dispose();

        }
    }


    /// <summary>
    /// Reference-counts access to one item: each ObtainLease adds a lease, and the item is disposed
    /// only after Dispose has been called and every lease has been returned, in either order.
    /// </summary>
    public abstract class CachedObject<T> : IDisposable
    {

        private List<CachedObjectLease<T>> Leases = new List<CachedObjectLease<T>>();
        protected T fItem;

        public int LeaseCount { get { return Leases.Count; } }

        public CachedObject(T Item)
        {
            fItem = Item;
        }

        public CachedObjectLease<T> ObtainLease()
        {
            CachedObjectLease<T> lLease;
            lock (Leases)
            {
                lLease = new CachedObjectLease<T>(fItem);
                Leases.Add(lLease);
            }

            // With two leases out and Dispose already called, returning the first leaves a count
            // of 1 and nothing happens; returning the second brings it to 0, and Dispose runs
            // again and this time disposes the item.
            lLease.Disposing += delegate (object sender, EventArgs e)
            {
                lock (Leases)
                {
                    if (Leases.Contains(sender))
                    {
                        Leases.Remove((CachedObjectLease<T>)sender);
                    }
                }

                if (Leases.Count == 0 && IsToBeDisposed == true)
                {
                    Dispose();
                }

            };
            return lLease;
        }

        private bool IsToBeDisposed;

        /// <summary>
        /// With leases still out, only marks the object for disposal and returns; the last lease's
        /// Disposing handler finishes the job.
        /// </summary>
        public void Dispose()
        {
            lock (Leases)
            {
                if (Leases.Count > 0)
                {
                    IsToBeDisposed = true;
                    GC.SuppressFinalize(this);
                    return;
                }
            }
            if (fItem != null)
            {
                DisposeItem();
            }

        }

        protected abstract void DisposeItem();
    }


    /// <summary>
    /// Stores a Color as its 32-bit ARGB int and rebuilds it from that; opaque white, for example,
    /// becomes 0xFFFFFFFF, which as an int is -1.
    /// </summary>
    public class ColorConverter : DevExpress.Xpo.Metadata.ValueConverter
    {
        public override System.Type StorageType
        {
            get { return typeof(int); }
        }
        public override object ConvertToStorageType(object value)
        {
            return ((System.Drawing.Color)value).ToArgb();
        }
        public override object ConvertFromStorageType(object value)
        {
            return System.Drawing.Color.FromArgb((int)value);
        }
    }

    public class DateTimeZoneConverter : DevExpress.Xpo.Metadata.ValueConverter
    {
        /// <summary>
        /// Anything that isn't a DateTime, null included, maps to null. ToLocalTime treats a value
        /// of Unspecified kind as UTC, so stored values are read back as UTC and shifted to the
        /// machine's zone.
        /// </summary>
        public override object ConvertFromStorageType(object value)
        {
            if (!(value is DateTime))
            {
                return null;
            }


            return ((DateTime)value).ToLocalTime();
        }

        /// <summary>
        /// The reverse direction: non-DateTime values become null, and dates go through the
        /// ToUTCTime extension before storage.
        /// </summary>
        public override object ConvertToStorageType(object value)
        {
            if (!(value is DateTime))
            {
                return null;
            }

            return ((DateTime)value).ToUTCTime();



        }

        public override System.Type StorageType
        {
            get { return typeof(DateTime); }
        }
    }


}
