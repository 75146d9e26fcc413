/*
 * Exercises the collaboration objects (notes, attachments, announcements, task processes, item
 * values and vendor service qualifications) against the shared test database. Most tests make a
 * throwaway user with CreateUser and build objects in a session opened as that user, so every
 * who-stamp records its ID. They then commit and reopen the rows in a fresh system session, which
 * checks what was stored and that computed members also work inside criteria. The row-security
 * test tags its titles and filters its query on that tag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Data;
using Expand.Data.Objects;
using Expand.Security;
using Xunit;
using static Expand.Tests.TestDatabase;

namespace Expand.Tests
{
    /// <summary>
    /// The "db" collection supplies the TestDatabase passed to the constructor, and xUnit runs the
    /// classes of one collection one after another, which matters because they share one database
    /// and its static hooks.
    /// </summary>
    [Collection("db")]
    public class CollaborationTests
    {
        /// <summary>
        /// The fixture handed in by xUnit; each test opens its sessions through it and disposes
        /// them itself.
        /// </summary>
        private readonly TestDatabase db;

        public CollaborationTests(TestDatabase db)
        {
            this.db = db;
        }

        /// <summary>
        /// Adds a login-enabled user with a new dealer of its own under a system session and
        /// returns the committed ID. The optional setup callback runs before the commit, so flags
        /// it sets, such as IsAccountsOfficer, are saved with the row.
        /// </summary>
        private int CreateUser(string name, Action<User> setup = null)
        {
            using (ExpandSession session = db.System())
            {
                User user = new User(session);
                user.Username = name;
                user.Fullname = name + " Person";
                user.Dealer = NewDealer(session, name);
                user.AllowLogin = true;
                setup?.Invoke(user);
                session.CommitChanges();
                return user.ID;
            }
        }

        [Fact]
        public void NoteLinksSetTheLinkTypeAndResolveTheDealer()
        {
            int userId = CreateUser(Unique("NL"));
            int noteId;
            int clientDealerId;
            int dealerId;
            // The session is opened as the new user, so anything the objects stamp with the
            // current user records userId.
            using (ExpandSession session = db.Db.GetSession(userId))
            {
                // A new Entity already has a Dealer before it is saved; that ID is kept to show
                // later which dealer the note resolves to.
                Entity client = new Entity(session) { TradingName = Unique("NC") };
                clientDealerId = client.Dealer.ID;
                Dealer dealer = NewDealer(session, Unique("ND"));
                // Notes is set to the empty string here and comes back as null after the reload
                // below.
                Note note = new Note(session) { Notes = "" };
                note.Client = client;
                // Setting Client alone gives link type 4 and makes the client the link object;
                // setting Dealer afterwards switches the link type to 10 and the link object to
                // the dealer.
                Assert.Equal(4, note.LinkType);
                Assert.Same(client, note.GetLinkObject());
                note.Dealer = dealer;
                Assert.Equal(10, note.LinkType);
                Assert.Same(dealer, note.GetLinkObject());
                // The client's dealer comes before the dealer link.
                Assert.Equal(clientDealerId, note.NoteDealerID);
                session.CommitChanges();
                noteId = note.ID;
                dealerId = dealer.ID;
            }

            // A separate system session reads the committed row, so the checks below see stored
            // values, not the in-memory objects.
            using (ExpandSession session = db.System())
            {
                Note note = session.GetObjectByKey<Note>(noteId);
                Assert.Equal(10, note.LinkType);
                Assert.Equal(dealerId, ((Dealer)note.GetLinkObject()).ID);
                Assert.Null(note.Notes);
                // Evaluating Max(NoteDealerID) for this one note shows that NoteDealerID also
                // works inside a criteria query and gives the client's dealer there too.
                Assert.Equal(clientDealerId, session.Evaluate<Note>(CriteriaOperator.Parse("Max(NoteDealerID)"), Note.Fields.ID == noteId));
            }
        }

        [Fact]
        public void NoteThreadingMeetingAndReminderStamps()
        {
            int userId = CreateUser(Unique("NT"));
            int rootId;
            using (ExpandSession session = db.Db.GetSession(userId))
            {
                Note root = new Note(session) { Notes = "root" };
                // Making a note its own parent is refused: ParentNote reads null afterwards.
                root.ParentNote = root;
                Assert.Null(root.ParentNote);
                Note reply = new Note(session) { Notes = "reply", ParentNote = root };
                Note deeper = new Note(session) { Notes = "deeper", ParentNote = reply };
                // The notification is a direct child of root, like reply, while deeper hangs off
                // reply.
                new Note(session) { Notes = "sent", ParentNote = root, Category = Note.NoteCategoryEnum.Notification };
                // ThreadLevel counts the steps up to the root: deeper to reply to root gives 2.
                Assert.Equal(2, deeper.ThreadLevel);

                // Switching a note to Meeting sets MeetingOn; switching it back to Note clears it
                // again.
                root.Category = Note.NoteCategoryEnum.Meeting;
                Assert.NotNull(root.MeetingOn);
                reply.Category = Note.NoteCategoryEnum.Meeting;
                reply.Category = Note.NoteCategoryEnum.Note;
                Assert.Null(reply.MeetingOn);

                // Marking the reminder done stamps ReminderDoneBy with the session's user at once,
                // before any commit.
                root.ReminderFor = session.GetObjectByKey<User>(userId);
                root.ReminderDue = DateTime.UtcNow;
                root.ReminderDone = true;
                Assert.Equal(userId, root.ReminderDoneBy.ID);
                session.CommitChanges();
                rootId = root.ID;
            }

            using (ExpandSession session = db.System())
            {
                Note root = session.GetObjectByKey<Note>(rootId);
                // Root has two direct children: ReplyCount counts only the plain reply and
                // NotificationCount only the notification, while deeper, a grandchild, counts in
                // neither. The FindObject call checks the same numbers through criteria.
                Assert.Equal(1, root.ReplyCount);
                Assert.Equal(1, root.NotificationCount);
                Assert.NotNull(session.FindObject<Note>(CriteriaOperator.Parse("ID = ? And ReplyCount = 1 And NotificationCount = 1", rootId)));
                Assert.NotNull(root.MeetingOn);
                Assert.True(root.ReminderDone);
                Assert.Equal(userId, root.ReminderDoneBy.ID);
                // ReminderDoneOn is compared with local time, within a window of a few minutes
                // around the run.
                Assert.InRange(root.ReminderDoneOn.Value, DateTime.Now.AddMinutes(-2), DateTime.Now.AddMinutes(1));
                Assert.True(root.ThreadDate >= root.CreatedOn);
                // Clearing ReminderDone clears both done stamps; this change is never committed.
                root.ReminderDone = false;
                Assert.Null(root.ReminderDoneBy);
                Assert.Null(root.ReminderDoneOn);
            }
        }

        [Fact]
        public void ReminderCriteriaAndJoinCountOpenRemindersDueByTheEndOfTheDay()
        {
            int userId = CreateUser(Unique("RM"));
            // Today is local midnight, and each ReminderDue below is a local time converted to
            // UTC.
            DateTime today = DateTime.Now.Date;
            using (ExpandSession session = db.System())
            {
                User user = session.GetObjectByKey<User>(userId);
                // Four reminders for one user: three days overdue, 23:00 today, 01:00 tomorrow,
                // and one due today but already done.
                new Note(session) { Notes = "overdue", ReminderFor = user, ReminderDue = today.AddDays(-3).ToUniversalTime() };
                new Note(session) { Notes = "today", ReminderFor = user, ReminderDue = today.AddHours(23).ToUniversalTime() };
                new Note(session) { Notes = "tomorrow", ReminderFor = user, ReminderDue = today.AddDays(1).AddHours(1).ToUniversalTime() };
                Note done = new Note(session) { Notes = "done", ReminderFor = user, ReminderDue = today.ToUniversalTime() };
                done.ReminderDone = true;
                session.CommitChanges();
            }

            using (ExpandSession session = db.System())
            {
                // For today the criteria returns the overdue and today notes: the one due after
                // midnight falls outside the day and the done one is left out.
                XPCollection<Note> due = new XPCollection<Note>(session, User.GetReminderCriteria(today, userId));
                Assert.Equal(new[] { "overdue", "today" }, due.Select(n => n.Notes).OrderBy(s => s).ToArray());

                // The join operand counts the same open reminders per user in a view: 2 for today,
                // and 3 for tomorrow, when the 01:00 reminder also falls due. The done note stays
                // out of both counts.
                XPView view = session.GetView<User>(User.Fields.ID == userId);
                view.AddProperty("Reminders", User.GetReminderJoinOperandField(today));
                Assert.Equal(2, Convert.ToInt32(view[0]["Reminders"]));
                view = session.GetView<User>(User.Fields.ID == userId);
                view.AddProperty("Reminders", User.GetReminderJoinOperandField(today.AddDays(1)));
                Assert.Equal(3, Convert.ToInt32(view[0]["Reminders"]));
            }
        }

        [Fact]
        public void AttachmentLinksAndRelativePaths()
        {
            using (ExpandSession session = db.System())
            {
                Supplier supplier = new Supplier(session) { Company = Unique("AS") };
                Dealer dealer = NewDealer(session, Unique("AD"));
                Job job = new Job(session);
                // The supplier, dealer and job are committed first so their IDs exist before
                // SetLink is given them.
                session.CommitChanges();

                // SetLink with a type and an ID resolves the linked object, here the supplier, and
                // sets LinkType and LinkID.
                Attachment attachment = new Attachment(session) { FileLocation = "store/abc.tmp", FileExtension = ".pdf", Name = "a" };
                attachment.SetLink(AttachmentType.Supplier, supplier.ID);
                Assert.Same(supplier, attachment.Supplier);
                Assert.Equal(AttachmentType.Supplier, attachment.LinkType);
                Assert.Equal(supplier.ID, attachment.LinkID);
                // The relative paths are attachments, then the link type number, the link ID and
                // the file name. The stored path keeps the name from FileLocation (abc.tmp), while
                // the download path swaps in FileExtension, giving abc.pdf.
                Assert.Equal(Path.Combine("attachments", "10", supplier.ID.ToString(), "abc.tmp"), attachment.GetStoredRelativePath());
                Assert.Equal(Path.Combine("attachments", "10", supplier.ID.ToString(), "abc.pdf"), attachment.GetDownloadRelativePath());
                session.CommitChanges();
                // After the commit the supplier's Attachments collection holds the new attachment,
                // and the criteria shows that LinkType 10 is what gets stored.
                Assert.Equal(1, supplier.Attachments.Count);
                Assert.NotNull(session.FindObject<Attachment>(CriteriaOperator.Parse("ID = ? And LinkType = 10 And LinkID = ?", attachment.ID, supplier.ID)));

                Attachment forDealer = new Attachment(session);
                forDealer.SetLink(AttachmentType.Dealer, dealer.ID);
                Assert.Equal(AttachmentType.Dealer, forDealer.LinkType);
                // Relinking the same attachment to a project with ID 1 leaves Project null; an
                // attachment that was never linked reports NotSupported.
                forDealer.SetLink(AttachmentType.Project, 1);
                Assert.Null(forDealer.Project);
                Assert.Equal(AttachmentType.NotSupported, new Attachment(session).LinkType);
                Attachment forJob = new Attachment(session) { FileLocation = "store/j.tmp" };
                forJob.SetLink(AttachmentType.Job, job.ID);
                // A job link puts 2 in the type segment of the path.
                Assert.Equal(Path.Combine("attachments", "2", job.ID.ToString(), "j.tmp"), forJob.GetStoredRelativePath());
                session.CommitChanges();
                // The stored row for forDealer still has LinkType 7 and the dealer's ID: the
                // project link, which left Project null, did not replace them.
                Assert.NotNull(session.FindObject<Attachment>(CriteriaOperator.Parse("ID = ? And LinkType = 7 And LinkID = ?", forDealer.ID, dealer.ID)));
            }
        }

        [Fact]
        public void AnnouncementExportsItsContentToHtmlAndPdf()
        {
            int userId = CreateUser(Unique("AN"));
            using (ExpandSession session = db.Db.GetSession(userId))
            {
                // A new announcement is stamped with the session user as AnnouncedBy and the
                // current local time as AnnouncedOn.
                Announcement announcement = new Announcement(session) { Title = "Price list" };
                Assert.Equal(userId, announcement.AnnouncedBy.ID);
                Assert.InRange(announcement.AnnouncedOn, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
                // Content holds RTF, and both exports render its text.
                announcement.Content = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0\pard New prices from Monday\par}";

                string html = announcement.ExportToHtml();
                Assert.Contains("New prices from Monday", html);

                // ExportToPDF takes the stream by ref and leaves it at position 0, ready to be
                // read.
                Stream stream = new MemoryStream();
                announcement.ExportToPDF(ref stream);
                Assert.Equal(0, stream.Position);
                // The bytes are decoded as ASCII only to check the PDF header and the heading
                // built from the title.
                string pdf = Encoding.ASCII.GetString(((MemoryStream)stream).ToArray());
                Assert.StartsWith("%PDF", pdf);
                Assert.Contains("BRALEDOR Announcement (Price list)", pdf);
            }
        }

        [Fact]
        public void AnnouncementRecipientsFiltersAndArchiving()
        {
            using (ExpandSession session = db.System())
            {
                Announcement announcement = new Announcement(session) { Title = Unique("AR") };
                // Recipient strings are parsed: <U12|Bob Smith> gives Id 12 and display name Bob
                // Smith, and the bare <O> token shows as Accounts Officers.
                announcement.Recipients.Add(new AnnouncementRecipient("<U12|Bob Smith>"));
                announcement.Recipients.Add(new AnnouncementRecipient("<O>"));
                Assert.Equal("Bob Smith", announcement.Recipients[0].DisplayName);
                Assert.Equal(12, announcement.Recipients[0].Id);
                Assert.Equal("Accounts Officers", announcement.Recipients[1].DisplayName);
                // The group name holds the | < > characters that the filter string uses as
                // delimiters; FilterData drops them, so North|<West> is written as NorthWest.
                DealerGroup group = new DealerGroup(session) { Name = "North|<West>" };
                session.CommitChanges();
                // The group was committed first so its ID is known when the filter entry is built.
                announcement.Filter.Add(AnnouncementFilter.DealerGroup(group));
                Assert.Equal("<DG|" + group.ID + "|NorthWest>", announcement.FilterData);
                // IsArchived is true only once ArchivedOn is in the past: a date tomorrow keeps it
                // false, yesterday makes it true, and null clears it again below.
                announcement.ArchivedOn = DateTime.Now.AddDays(1);
                Assert.False(announcement.IsArchived);
                announcement.ArchivedOn = DateTime.Now.AddDays(-1);
                Assert.True(announcement.IsArchived);
                session.CommitChanges();
                int id = announcement.ID;

                // A second system session loads the row fresh: recipients round-trip through
                // RecipientString, the filter comes back as one DG entry with the group's ID, and
                // IsArchived also works inside criteria.
                using (ExpandSession other = db.System())
                {
                    Announcement loaded = other.GetObjectByKey<Announcement>(id);
                    Assert.Equal(new[] { "<U12|Bob Smith>", "<O>" }, loaded.Recipients.Select(r => r.RecipientString).ToArray());
                    Assert.Equal(group.ID, loaded.Filter.Single().ID);
                    Assert.Equal("DG", loaded.Filter.Single().Type);
                    Assert.NotNull(other.FindObject<Announcement>(CriteriaOperator.Parse("ID = ? And IsArchived", id)));
                    loaded.ArchivedOn = null;
                    Assert.False(loaded.IsArchived);
                }
            }
        }

        [Fact]
        public void AnnouncementRowSecurityFollowsRecipientsAndFilter()
        {
            // Every title starts with tag so the Visible query can pick out just this test's
            // announcements.
            string tag = Unique("ARS");
            int authorId = CreateUser(tag + ".a");
            int readerId = CreateUser(tag + ".r");
            // Four users, each with a dealer of its own from CreateUser; only the officer has
            // IsAccountsOfficer set.
            int officerId = CreateUser(tag + ".o", u => u.IsAccountsOfficer = true);
            int outsiderId = CreateUser(tag + ".x");
            // All five announcements are created by the author.
            using (ExpandSession session = db.Db.GetSession(authorId))
            {
                AnnouncementFilter authorDealer = AnnouncementFilter.Dealer(session.GetObjectByKey<User>(authorId).Dealer);
                // Recipients reach users the filter leaves out.
                Announcement toReader = new Announcement(session) { Title = tag + " user" };
                toReader.Recipients.Add(new AnnouncementRecipient("<U" + readerId + "|Reader>"));
                // The filter on toReader names the outsider's dealer.
                toReader.Filter.Add(AnnouncementFilter.Dealer(session.GetObjectByKey<User>(outsiderId).Dealer));
                Announcement toOfficers = new Announcement(session) { Title = tag + " officers" };
                toOfficers.Recipients.Add(new AnnouncementRecipient("<O>"));
                // toOfficers is filtered to the author's own dealer, yet the <O> recipient lets
                // the accounts officer see it.
                toOfficers.Filter.Add(authorDealer);
                Announcement forDealer = new Announcement(session) { Title = tag + " dealer" };
                // forDealer has no recipients and is filtered to the reader's dealer only.
                forDealer.Filter.Add(AnnouncementFilter.Dealer(session.GetObjectByKey<User>(readerId).Dealer));
                // With no recipients, filter or visibility flags, this one is seen by every user
                // below.
                new Announcement(session) { Title = tag + " public" };
                new Announcement(session) { Title = tag + " roles", UserVisibility = AnnouncementUserVisibilityEnum.AccountOfficers | AnnouncementUserVisibilityEnum.SalesPerson };
                session.CommitChanges();
            }

            // Runs the query in a session opened as the given user, so row security decides which
            // titles come back. It then strips the tag and the space after it and sorts, giving
            // the short names asserted below.
            string[] Visible(int userId)
            {
                using (ExpandSession session = db.Db.GetSession(userId))
                {
                    return session.Query<Announcement>().Where(a => a.Title.StartsWith(tag)).Select(a => a.Title).ToArray().Select(t => t.Substring(tag.Length + 1)).OrderBy(t => t).ToArray();
                }
            }

            // The author sees all five, including those filtered to other dealers or roles.
            Assert.Equal(new[] { "dealer", "officers", "public", "roles", "user" }, Visible(authorId));
            Assert.Equal(new[] { "dealer", "public", "user" }, Visible(readerId));
            // A role flag on the visibility reaches that role only.
            Assert.Equal(new[] { "officers", "public", "roles" }, Visible(officerId));
            // The outsider sees toReader through the filter on its dealer, not as a recipient.
            Assert.Equal(new[] { "public", "user" }, Visible(outsiderId));
        }

        [Fact]
        public void TaskProcessCompletesWhenAllItemsAreCompletedAndItemsStampWhoAndWhen()
        {
            int userId = CreateUser(Unique("TP"));
            int processId;
            using (ExpandSession session = db.Db.GetSession(userId))
            {
                // A process with no items counts as complete.
                TaskProcess process = new TaskProcess(session) { Title = Unique("TP") };
                Assert.True(process.IsComplete);
                TaskProcessItem first = new TaskProcessItem(session) { Title = "one", Process = process };
                TaskProcessItem second = new TaskProcessItem(session) { Title = "two", Process = process };
                // Assigning an item stamps AssignedBy with the session user and sets AssignedOn;
                // completing it stamps CompletedBy.
                first.AssignedTo = session.GetObjectByKey<User>(userId);
                Assert.Equal(userId, first.AssignedBy.ID);
                Assert.NotNull(first.AssignedOn);
                first.IsCompleted = true;
                Assert.Equal(userId, first.CompletedBy.ID);
                // With one of two items done, the process is no longer complete.
                Assert.False(process.IsComplete);
                session.CommitChanges();
                processId = process.ID;
            }

            using (ExpandSession session = db.System())
            {
                TaskProcess process = session.GetObjectByKey<TaskProcess>(processId);
                TaskProcessItem first = process.Items.Single(i => i.Title == "one");
                Assert.Equal(userId, first.AssignedBy.ID);
                Assert.Equal(userId, first.CompletedBy.ID);
                Assert.NotNull(first.CompletedOn);
                // IsComplete also works in criteria: the process is not found while item two is
                // open, and is found once that item is completed and committed.
                Assert.Null(session.FindObject<TaskProcess>(CriteriaOperator.Parse("ID = ? And IsComplete", processId)));
                process.Items.Single(i => i.Title == "two").IsCompleted = true;
                Assert.True(process.IsComplete);
                session.CommitChanges();
                Assert.NotNull(session.FindObject<TaskProcess>(CriteriaOperator.Parse("ID = ? And IsComplete", processId)));
                // A separate session confirms that completing item two stored CompletedOn.
                using (ExpandSession other = db.System())
                {
                    Assert.NotNull(other.GetObjectByKey<TaskProcess>(processId).Items.Single(i => i.Title == "two").CompletedOn);
                }
                // Clearing AssignedTo and IsCompleted clears each matching who and when stamp;
                // these changes are not committed.
                first.AssignedTo = null;
                first.IsCompleted = false;
                Assert.Null(first.AssignedBy);
                Assert.Null(first.AssignedOn);
                Assert.Null(first.CompletedBy);
                Assert.Null(first.CompletedOn);
            }
        }

        [Fact]
        public void ItemValueTypedValuesLinkTypeAndPresetValuesJson()
        {
            int id;
            using (ExpandSession session = db.System())
            {
                Supplier supplier = new Supplier(session) { Company = Unique("IV") };
                ItemField field = new ItemField(session) { Title = Unique("F") };
                // Values are serialised into ValuesData as a JSON array in insertion order;
                // FromJson reads it back and gives an empty collection for text that is not JSON.
                field.Values.Add("Red");
                field.Values.Add("Blue");
                Assert.Equal("[\"Red\",\"Blue\"]", field.ValuesData);
                Assert.Equal(new[] { "Red", "Blue" }, ItemFieldValueCollection.FromJson(field, field.ValuesData).ToArray());
                Assert.Empty(ItemFieldValueCollection.FromJson(field, "not json"));

                ItemValue value = new ItemValue(session) { ItemField = field };
                // Setting Supplier makes Supplier both the link type and the link object.
                value.Supplier = supplier;
                Assert.Equal(ItemValue.ItemValueLinkTypeEnum.Supplier, value.LinkType);
                Assert.Same(supplier, value.GetLinkObject());
                value.ValueDate = new DateTime(2021, 3, 14);
                Assert.Equal(new DateTime(2021, 3, 14), value.ValueDate);
                // Collects the name of each property-change notification raised from here on.
                List<string> changed = new List<string>();
                ((INotifyPropertyChanged)value).PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
                // Setting Value as text raises a change for Value and also parses it as a month
                // and a year: mar-2021 gives a ValueDate of 1 March 2021.
                value.Value = "mar-2021";
                Assert.Contains("Value", changed);
                Assert.Equal(new DateTime(2021, 3, 1), value.ValueDate);
                value.ValueBoolean = true;
                Assert.True(value.ValueBoolean);
                session.CommitChanges();
                id = value.ID;
            }

            using (ExpandSession session = db.System())
            {
                ItemValue value = session.GetObjectByKey<ItemValue>(id);
                // Title can be used in criteria on ItemValue and matches the title of its
                // ItemField.
                Assert.Same(value, session.FindObject<ItemValue>(CriteriaOperator.Parse("ID = ? And Title = ?", id, value.ItemField.Title)));
                Assert.True(value.ValueBoolean);
                Assert.Equal(ItemValue.ItemValueLinkTypeEnum.Supplier, value.LinkType);
                Assert.Equal(new[] { "Red", "Blue" }, value.ItemField.Values.ToArray());
                // A numeric value set in a later session is stored and read back by a third
                // session.
                value.ValueNumber = 12.5;
                session.CommitChanges();
            }

            using (ExpandSession session = db.System())
            {
                Assert.Equal(12.5, session.GetObjectByKey<ItemValue>(id).ValueNumber);
            }
        }

        [Fact]
        public void QualificationStatusStampsSubmitsCompletesAndLogs()
        {
            int userId = CreateUser(Unique("VQ"));
            int id;
            using (ExpandSession session = db.Db.GetSession(userId))
            {
                // Under the user's session, every stamp below records userId.
                VendorServiceQualification qualification = new VendorServiceQualification(session);
                qualification.PartnerAcknowledged = true;
                Assert.Equal(userId, qualification.PartnerAcknowledgedBy.ID);
                // Moving to IndicativeCosts counts as submitting: SubmittedBy is stamped, and the
                // earlier partner acknowledgement and its stamp are cleared.
                qualification.Status = VendorServiceQualification.StatusEnum.IndicativeCosts;
                Assert.True(qualification.IsSubmitted);
                Assert.False(qualification.IsCompleted);
                Assert.False(qualification.PartnerAcknowledged);
                Assert.Null(qualification.PartnerAcknowledgedBy);
                Assert.Equal(userId, qualification.SubmittedBy.ID);
                // NotAvailable counts as completing: it stamps CompletedBy and writes a comments
                // line that starts with today's date in dd-MMM-yy form and names both statuses.
                qualification.Status = VendorServiceQualification.StatusEnum.NotAvailable;
                Assert.True(qualification.IsCompleted);
                Assert.Equal(userId, qualification.CompletedBy.ID);
                Assert.StartsWith(DateTime.Now.ToString("dd-MMM-yy"), qualification.Comments);
                Assert.Contains("changed status from Indicative Costs to Not Available", qualification.Comments);
                // A change of cost approval stamps CostApprovalBy and adds a comments line;
                // finding it in the first line shows that the newest entry goes on top.
                qualification.CostApproval = VendorServiceQualification.CostApprovalEnum.Declined;
                Assert.Equal(userId, qualification.CostApprovalBy.ID);
                Assert.Contains("marked cost approval as DECLINED", qualification.Comments.Split('\n')[0]);
                session.CommitChanges();
                id = qualification.ID;
            }

            using (ExpandSession session = db.System())
            {
                VendorServiceQualification qualification = session.GetObjectByKey<VendorServiceQualification>(id);
                Assert.Equal(VendorServiceQualification.StatusEnum.NotAvailable, qualification.Status);
                Assert.InRange(qualification.StatusLastChanged, DateTime.Now.AddMinutes(-2), DateTime.Now.AddMinutes(1));
                Assert.NotNull(qualification.CostApprovalOn);
                Assert.NotNull(qualification.SubmittedOn);
                // Returning cost approval to NoResponse clears its who and when stamps.
                qualification.CostApproval = VendorServiceQualification.CostApprovalEnum.NoResponse;
                Assert.Null(qualification.CostApprovalBy);
                Assert.Null(qualification.CostApprovalOn);
                // This session runs as the system user, yet CompletedBy still names userId after
                // the move to Available, so the stamp from the first completion is kept.
                qualification.Status = VendorServiceQualification.StatusEnum.Available;
                Assert.Equal(userId, qualification.CompletedBy.ID);
            }
        }

        [Fact]
        public void QualificationAcknowledgementPersistsAndVendorServiceLinkIsOneToOne()
        {
            int userId = CreateUser(Unique("VQL"));
            int id;
            using (ExpandSession session = db.Db.GetSession(userId))
            {
                VendorServiceQualification qualification = new VendorServiceQualification(session);
                VendorService first = new VendorService(session);
                VendorService second = new VendorService(session);
                // The one-to-one link is kept in step from either side: setting it on the
                // qualification sets first.ServiceQualification, and pointing second at the
                // qualification moves the link and clears first.
                qualification.VendorService = first;
                Assert.Same(qualification, first.ServiceQualification);
                second.ServiceQualification = qualification;
                Assert.Same(second, qualification.VendorService);
                Assert.Null(first.ServiceQualification);
                session.CommitChanges();
                id = qualification.ID;
            }

            // Acknowledged once saved, so the update must write the stamp.
            using (ExpandSession session = db.Db.GetSession(userId))
            {
                session.GetObjectByKey<VendorServiceQualification>(id).PartnerAcknowledged = true;
                session.CommitChanges();
            }

            using (ExpandSession session = db.System())
            {
                VendorServiceQualification qualification = session.GetObjectByKey<VendorServiceQualification>(id);
                Assert.True(qualification.PartnerAcknowledged);
                Assert.InRange(qualification.PartnerAcknowledgedOn.Value, DateTime.Now.AddMinutes(-2), DateTime.Now.AddMinutes(1));
            }
        }
    }
}
