/*
 * Holds the on/off choices for an activity report: four sales sections and four notes sections.
 * Each is a plain flag with no other logic, and HasReports tells a caller whether any section is
 * chosen.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Data;
using Expand.Data.Objects;

namespace Expand.Data.Objects
{
    public class UserActivityReportArgs
    {
        /// <summary>
        /// All eight flags start false, so a new instance reports HasReports false until a caller
        /// turns at least one section on.
        /// </summary>
        private bool fIncludeSalesWatched,
            fIncludeSalesCreated,
            fIncludeSalesSold,
            fIncludeSalesSoldMonthly,
            fIncludeNotesReminderDue,
            fIncludeNotesReminderSet,
            fIncludeNotesCreated,
            fIncludeNotesStatistics;

        /// <summary>
        /// ORs all eight flags with the non-short-circuit | operator, so every getter runs. With
        /// only IncludeNotesCreated true the result is true; with all flags false it is false. A
        /// new flag must be added here too, or choosing only that flag would still report no
        /// sections.
        /// </summary>
        public bool HasReports { get { return this.IncludeNotesCreated | this.IncludeNotesReminderDue | this.IncludeNotesReminderSet | this.IncludeNotesStatistics | this.IncludeSalesCreated | this.IncludeSalesSold | this.IncludeSalesSoldMonthly | this.IncludeSalesWatched; } }
        /// <summary>
        /// Independent of IncludeSalesSold; either can be set without the other.
        /// </summary>
        public bool IncludeSalesSoldMonthly
        {
            get
            {
                return this.fIncludeSalesSoldMonthly;
            }
            set
            {
                this.fIncludeSalesSoldMonthly = value;
            }
        }
        public bool IncludeSalesSold
        {
            get
            {
                return this.fIncludeSalesSold;
            }
            set
            {
                this.fIncludeSalesSold = value;
            }
        }
        public bool IncludeSalesCreated
        {
            get
            {
                return this.fIncludeSalesCreated;
            }
            set
            {
                this.fIncludeSalesCreated = value;
            }
        }
        public bool IncludeSalesWatched
        {
            get
            {
                return this.fIncludeSalesWatched;
            }
            set
            {
                this.fIncludeSalesWatched = value;
            }
        }

        /// <summary>
        /// The notes flags are independent of the sales flags and of one another.
        /// </summary>
        public bool IncludeNotesStatistics
        {
            get
            {
                return this.fIncludeNotesStatistics;
            }
            set
            {
                this.fIncludeNotesStatistics = value;
            }
        }
        public bool IncludeNotesCreated
        {
            get
            {
                return this.fIncludeNotesCreated;
            }
            set
            {
                this.fIncludeNotesCreated = value;
            }
        }
        public bool IncludeNotesReminderSet
        {
            get
            {
                return this.fIncludeNotesReminderSet;
            }
            set
            {
                this.fIncludeNotesReminderSet = value;
            }
        }
        public bool IncludeNotesReminderDue
        {
            get
            {
                return this.fIncludeNotesReminderDue;
            }
            set
            {
                this.fIncludeNotesReminderDue = value;
            }
        }
    }
}
