/*
 * Tests the shared BaseObject behaviour through concrete objects such as LeadSource, User, Note
 * and Entity. It covers stamping and auditing on save, validation messages, read-only and lock
 * rules, secured note collections, value normalisation on set, and how Save and Delete commit.
 * NewUser creates users with chosen role permissions, commits them in a system session and returns
 * only the key. Tests then open sessions as those users through db.Db.GetSession, or as admin or
 * system, so results depend on the session's current user. Audits are read back by the object's
 * GUID.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.XtraEditors.DXErrorProvider;
using Expand.Data;
using Expand.Data.Objects;
using Expand.Security;
using Xunit;
using static Expand.Tests.TestDatabase;

namespace Expand.Tests
{
    [Collection("db")]
    public class BaseObjectTests
    {
        private readonly TestDatabase db;

        public BaseObjectTests(TestDatabase db)
        {
            this.db = db;
        }

        /// <summary>A plain user, optionally with a role holding the given permissions ("Code" for value 1, or "Code=N").</summary>
        private int NewUser(string name, Dealer dealer = null, params string[] permissionCodes)
        {
            using (ExpandSession session = db.System())
            {
                // Fullname is the name plus " Test", which audit trails and read-only reasons show
                // later.
                User user = new User(session) { Username = Unique(name), Fullname = name + " Test" };
                user.Dealer = session.GetObjectForThisSession(dealer) ?? session.FindObject<Dealer>(Dealer.Fields.Code == "OFFICE");
                if (permissionCodes.Length > 0)
                {
                    UserRole role = new UserRole(session) { Title = Unique("role") };
                    foreach (string code in permissionCodes)
                    {
                        string[] parts = code.Split('=');
                        new UserRolePermission(session) { Role = role, Code = parts[0], Value = parts.Length > 1 ? int.Parse(parts[1]) : 1 };
                    }
                    user.Role = role;
                }
                // Committed so that other sessions can load the user by key.
                session.CommitChanges();
                return user.ID;
            }
        }

        private static Audit[] AuditsFor(ExpandSession session, Guid guid)
        {
            // Returns every audit row linked to the object's GUID, from any user.
            return new XPCollection<Audit>(session, Audit.Fields.LinkGuid == guid).ToArray();
        }

        // A save stamps creator and modifier from the session user and writes one audit row
        // with the changed members, in the same commit; a later edit by another user restamps only
        // the modifier and adds to the trail.
        [Fact]
        public void SaveStampsCreatorAndModifierAndAuditsTheChange()
        {
            string title = Unique("lead");
            Guid guid;
            int id;
            using (ExpandSession session = db.Admin())
            {
                // Created in the Admin session, so the admin is expected as creator.
                LeadSource source = new LeadSource(session) { Title = title, Description = "first" };
                session.CommitChanges();
                guid = source.GUID;
                id = source.ID;
            }

            int editor = NewUser("editor");
            // A session for the new user, so the edit below is stamped and audited as that user.
            using (ExpandSession session = db.Db.GetSession(editor))
            {
                LeadSource source = session.GetObjectByKey<LeadSource>(id);
                source.Description = "second";
                // Save commits the change here.
                source.Save();
            }

            using (ExpandSession session = db.System())
            {
                LeadSource source = session.GetObjectByKey<LeadSource>(id);
                Assert.Equal(db.AdminId, source.CreatedBy.ID);
                Assert.Equal(editor, source.LastModifiedBy.ID);
                // A five-minute window is checked rather than an exact time.
                Assert.True(DateTime.Now - source.CreatedOn < TimeSpan.FromMinutes(5));
                Assert.True(source.LastModifiedOn >= source.CreatedOn);

                Audit[] audits = AuditsFor(session, guid);
                // There is one audit per save: the creation by admin and the edit by editor.
                Assert.Equal(2, audits.Length);
                Assert.All(audits, a => Assert.Equal("record change", a.AuditEvent));
                Assert.All(audits, a => Assert.Equal("LeadSource", a.LinkTable));
                // Each audit's Value holds the changed members. The admin's holds the title and
                // the editor's holds the new description.
                Assert.Contains(title, audits.Single(a => a.CreatedBy.ID == db.AdminId).Value);
                Assert.Contains("second", audits.Single(a => a.CreatedBy.ID == editor).Value);

                AuditItemCollection trail = source.GetAuditTrail();
                Assert.Contains(trail, i => i.PropertyName == "Title" && i.NewValue == title);
                // Trail entries carry the user's full name, which NewUser set to "editor Test".
                Assert.Contains(trail, i => i.PropertyName == "Description" && i.NewValue == "second" && i.CreatedBy == "editor Test");
                // Stamp fields are not audited.
                Assert.DoesNotContain(trail, i => i.PropertyName.Contains("LastModified"));
            }
        }

        // Excluded classes write no audit, excluded members are left out of it, a null
        // value is written as <empty>, and overridden stamps survive the save.
        [Fact]
        public void AuditSkipsExcludedClassesAndMembersAndKeepsOverriddenStamps()
        {
            int other = NewUser("creator");
            using (ExpandSession session = db.Admin())
            {
                // PasswordBlacklist is expected to write no audit at all.
                PasswordBlacklist excluded = new PasswordBlacklist(session) { Password = Unique("pw") };
                User user = new User(session) { Username = Unique("audited"), Fullname = "Audited" };
                // LastActivityDate is set so the test can check that it is left out of the user's
                // audit.
                user.LastActivityDate = new DateTime(2020, 5, 1);
                LeadSource imported = new LeadSource(session) { Title = Unique("imp") };
                // OverrideCreatedBy replaces the stamp the save would write with another user and
                // a past date.
                imported.OverrideCreatedBy(session.GetObjectByKey<User>(other), new DateTime(2015, 3, 4));
                session.CommitChanges();

                Assert.Empty(AuditsFor(session, excluded.GUID));
                // Single asserts that the user's creation wrote exactly one audit row.
                string xml = AuditsFor(session, user.GUID).Single().Value;
                Assert.Contains("Fullname", xml);
                Assert.DoesNotContain("LastActivityDate", xml);

                user.Fullname = null;
                session.CommitChanges();
                Assert.Contains(user.GetAuditTrail(), i => i.PropertyName == "Fullname" && i.NewValue == "<empty>");

                // The overridden creator and date are still in place after the commit.
                Assert.Equal(other, imported.CreatedBy.ID);
                Assert.Equal(new DateTime(2015, 3, 4), imported.CreatedOn);
            }
        }

        // Changes made in a nested unit of work are audited when the outer unit commits.
        [Fact]
        public void NestedUnitOfWorkChangesAreAuditedByTheOuterCommit()
        {
            using (ExpandSession session = db.Admin())
            {
                LeadSource source = new LeadSource(session) { Title = Unique("nested") };
                session.CommitChanges();
                // The nested session works on its own copy of the object, got through
                // GetNestedObject.
                using (ExpandNestedSession nested = session.BeginNestedSession())
                {
                    LeadSource copy = (LeadSource)nested.GetNestedObject(source);
                    copy.Description = "from nested";
                    // This commit passes the change to the outer session only. The audit entry
                    // appears only after the outer commit below.
                    nested.CommitChanges();
                }

                Assert.Equal("from nested", source.Description);
                session.CommitChanges();
                Assert.Contains(source.GetAuditTrail(), i => i.PropertyName == "Description" && i.NewValue == "from nested");
            }
        }

        // The size check comes first and a class rule runs only when it found nothing;
        // GetError lists every critical error and HasErrors follows it.
        [Fact]
        public void ValidationReportsSizeErrorsAndClassRules()
        {
            using (ExpandSession session = db.Admin())
            {
                // 256 characters is one more than the 255-character limit.
                SaleCommission commission = new SaleCommission(session) { Description = new string('d', 256) };
                ErrorInfo size = new ErrorInfo();
                commission.GetPropertyError("Description", size);
                Assert.Equal(ErrorType.Critical, size.ErrorType);
                Assert.StartsWith("Description exceeds max size of 255 characters", size.ErrorText);

                // A reminder due date without a ReminderFor user is a critical error.
                Note note = new Note(session) { Notes = "call back", ReminderDue = DateTime.Now.AddDays(1) };
                ErrorInfo reminderFor = new ErrorInfo();
                note.GetPropertyError("ReminderFor", reminderFor);
                Assert.Equal(ErrorType.Critical, reminderFor.ErrorType);
                Assert.True(note.HasErrors);
                ErrorInfo all = new ErrorInfo();
                note.GetError(all);
                Assert.Equal(ErrorType.Critical, all.ErrorType);
                // GetError lists each critical error on its own indented, starred line.
                Assert.Contains("    * Reminder For has not been entered", all.ErrorText);

                // Once ReminderFor is set, no errors remain.
                note.ReminderFor = session.GetCurrentUser();
                Assert.False(note.HasErrors);
                // The reverse also fails: a ReminderFor without a ReminderDue.
                note.ReminderDue = null;
                ErrorInfo due = new ErrorInfo();
                note.GetPropertyError("ReminderDue", due);
                Assert.Equal(ErrorType.Critical, due.ErrorType);
                note.Notes = null;
                ErrorInfo text = new ErrorInfo();
                note.GetPropertyError("Notes", text);
                // Clearing the text gives a plain message, not the starred list form.
                Assert.Equal("Note must be entered", text.ErrorText);
                // The unsaved invalid objects are dropped from the session's identity map before
                // it is disposed.
                session.DropIdentityMap();
            }
        }

        // Dealer requires its main fields and checks every phone and fax member.
        [Fact]
        public void DealerValidationRequiresFieldsAndValidPhones()
        {
            using (ExpandSession session = db.Admin())
            {
                Dealer dealer = new Dealer(session);
                // Returns the error text only for a critical error and null otherwise, so "no
                // error" can be asserted with Null.
                Func<string, string> error = name =>
                {
                    ErrorInfo info = new ErrorInfo();
                    dealer.GetPropertyError(name, info);
                    return info.ErrorType == ErrorType.Critical ? info.ErrorText : null;
                };
                // A new dealer is missing all three required fields.
                Assert.Equal("Location Code Is required", error("Code"));
                Assert.Equal("Trading Name Is required", error("TradingName"));
                Assert.Equal("You must enter an office phone contact", error("OfficePhone"));

                dealer.OfficePhone = "07 1234 5678";
                // Spaces make the number invalid, while the same digits without them pass.
                Assert.StartsWith("Phone Number Is Not a valid number", error("OfficePhone"));
                dealer.OfficePhone = "0712345678";
                Assert.Null(error("OfficePhone"));
                // A six-digit number beginning with 13 passes as a fax, while "+61x" fails.
                dealer.OfficeFax = "131234";
                Assert.Null(error("OfficeFax"));
                dealer.OfficeFax = "+61x";
                Assert.NotNull(error("OfficeFax"));
                session.DropIdentityMap();
            }
        }

        // Sale and Job report their required references.
        [Fact]
        public void SaleAndJobRequireTheirReferences()
        {
            using (ExpandSession session = db.Admin())
            {
                Sale sale = new Sale(session);
                // Category and Status are cleared so that each required reference is empty when
                // validated.
                sale.Category = null;
                sale.Status = null;
                Func<BaseObject, string, string> error = (obj, name) =>
                {
                    ErrorInfo info = new ErrorInfo();
                    obj.GetPropertyError(name, info);
                    // Returns the text whatever the error type.
                    return info.ErrorText;
                };
                Assert.Equal("Sale category must be entered", error(sale, "Category"));
                Assert.Equal("Sale status must be entered", error(sale, "Status"));
                Assert.Equal("Client is not entered", error(sale, "Client"));

                Job job = new Job(session);
                job.Dealer = null;
                job.Category = null;
                job.Status = null;
                Assert.Equal("Dealer must be entered", error(job, "Dealer"));
                Assert.Equal("Category must be entered", error(job, "Category"));
                Assert.Equal("Status must be entered", error(job, "Status"));
                session.DropIdentityMap();
            }
        }

        // An existing record is read-only without the Modify right, or when it belongs to
        // another dealer and the user's filter stops at Dealer; new records never are, nor any to
        // a super user.
        [Fact]
        public void IsReadOnlyFollowsTheModifyRightAndTheDealerFilter()
        {
            string modify = SecuritySystem.Structure.Client.Access.Modify.CodeKey;
            string filter = SecuritySystem.Structure.Client.Filter.CodeKey;
            int own;
            int foreign;
            using (ExpandSession session = db.System())
            {
                Dealer dealer = new Dealer(session) { Code = Unique("D"), TradingName = "Other dealer" };
                Entity mine = new Entity(session) { TradingName = Unique("mine") };
                mine.Dealer = session.FindObject<Dealer>(Dealer.Fields.Code == "OFFICE");
                Entity theirs = new Entity(session) { TradingName = Unique("theirs"), Dealer = dealer };
                session.CommitChanges();
                own = mine.ID;
                foreign = theirs.ID;
            }

            int plain = NewUser("plain");
            // Both users have Modify and differ only in the Filter value given after '='.
            int dealerOnly = NewUser("dealeronly", null, modify, filter + "=3");
            int everyone = NewUser("everyone", null, modify, filter + "=5");
            Func<int, int, bool> readOnly = (userId, clientId) =>
            {
                using (ExpandSession session = db.Db.GetSession(userId))
                {
                    return session.GetObjectByKey<Entity>(clientId).IsReadOnly();
                }
            };
            // Without Modify, even a client of the user's own dealer is read-only.
            Assert.True(readOnly(plain, own));
            Assert.False(readOnly(dealerOnly, own));
            // The Filter value given to dealerOnly makes the other dealer's client read-only,
            // while the value given to everyone does not.
            Assert.True(readOnly(dealerOnly, foreign));
            Assert.False(readOnly(everyone, foreign));
            Assert.False(readOnly(db.AdminId, foreign));
            using (ExpandSession session = db.Db.GetSession(plain))
            {
                // A new, unsaved Entity is editable even for the user without Modify.
                Assert.False(new Entity(session).IsReadOnly());
                session.DropIdentityMap();
            }
        }

        // A client with a house account manager is read-only to others, with a reason,
        // but not to the manager, a holder of ModifyAccountManager, or the manager's supervisor.
        [Fact]
        public void HouseAccountClientIsReadOnlyToOtherUsers()
        {
            string modify = SecuritySystem.Structure.Client.Access.Modify.CodeKey;
            string modifyManager = SecuritySystem.Structure.Client.ModifyAccountManager.CodeKey;
            int manager = NewUser("manager", null, modify);
            int other = NewUser("other", null, modify);
            int allowed = NewUser("allowed", null, modify, modifyManager);
            int supervisor = NewUser("supervisor", null, modify);
            int clientId;
            using (ExpandSession session = db.System())
            {
                // supervisor is made the manager's supervisor, and this is committed together with
                // the client.
                session.GetObjectByKey<User>(supervisor).Supervises.Add(session.GetObjectByKey<User>(manager));
                Entity client = new Entity(session) { TradingName = Unique("client") };
                client.Dealer = session.FindObject<Dealer>(Dealer.Fields.Code == "OFFICE");
                client.AccountManager = session.GetObjectByKey<User>(manager);
                session.CommitChanges();
                clientId = client.ID;
            }

            SecuritySystem.ClearUserCache();
            // Opens a session as the given user and returns the client from it.
            Func<int, Entity> load = userId => db.Db.GetSession(userId).GetObjectByKey<Entity>(clientId);
            Entity seenByOther = load(other);
            Assert.True(seenByOther.IsReadOnly());
            // There is exactly one reason, and it names the manager by full name.
            Assert.Single(seenByOther.ReadOnlyReason);
            Assert.Contains("House Account manager assigned: manager Test", seenByOther.ReadOnlyReason[0]);
            Assert.False(load(manager).IsReadOnly());
            Assert.False(load(allowed).IsReadOnly());
            Assert.False(load(supervisor).IsReadOnly());
        }

        // A lock held by another user blocks; the holder's own lock does not; lock updates
        // from the database are not tracked as changes, and ReleaseLock clears it.
        [Fact]
        public void LocksBlockOnlyOtherUsers()
        {
            int holder = NewUser("holder");
            int id;
            using (ExpandSession session = db.System())
            {
                LeadSource source = new LeadSource(session) { Title = Unique("lock") };
                session.CommitChanges();
                id = source.ID;
            }

            using (ExpandSession session = db.Admin())
            {
                LeadSource source = session.GetObjectByKey<LeadSource>(id);
                Assert.False(source.IsLocked());
                // UpdateLockFromDb sets the lock as if it had been read from the database, so the
                // object is not marked modified.
                source.UpdateLockFromDb(holder, DateTime.Now);
                Assert.Equal(holder, source.LockedBy.ID);
                Assert.True(source.IsLocked());
                Assert.Empty(source.ChangedMembers);
                Assert.False(source.IsModified);
                // ReleaseLock clears both the holder and the time.
                source.ReleaseLock();
                Assert.False(source.IsLocked());
                Assert.Null(source.LockedOn);
            }

            using (ExpandSession session = db.Db.GetSession(holder))
            {
                LeadSource source = session.GetObjectByKey<LeadSource>(id);
                // A lock set by the session's own user does not count as locked for that user.
                source.SetLock(session.GetCurrentUser(), DateTime.Now);
                Assert.False(source.IsLocked());
            }
        }

        // Note collections hide internal notes from users without Note.ViewInternal and
        // management notes from users without Note.ViewInternalManagement.
        [Fact]
        public void NoteCollectionsHideInternalNotesWithoutTheRight()
        {
            int viewer = NewUser("viewer", null, SecuritySystem.Structure.Note.ViewInternal.CodeKey);
            int plain = NewUser("noview");
            int ownerId = NewUser("owner");
            using (ExpandSession session = db.System())
            {
                User owner = session.GetObjectByKey<User>(ownerId);
                // All three notes belong to the owner, so they appear in the owner's Notes
                // collection, filtered for each viewer.
                new Note(session) { Notes = "public", User = owner };
                new Note(session) { Notes = "internal", User = owner, InternalOnly = true };
                new Note(session) { Notes = "management", User = owner, InternalManagementOnly = true };
                session.CommitChanges();
            }

            Func<int, string[]> seen = userId =>
            {
                using (ExpandSession session = db.Db.GetSession(userId))
                {
                    return session.GetObjectByKey<User>(ownerId).Notes.Select(n => n.Notes).OrderBy(n => n).ToArray();
                }
            };
            Assert.Equal(new[] { "public" }, seen(plain));
            // ViewInternal reveals internal notes but not management ones.
            Assert.Equal(new[] { "internal", "public" }, seen(viewer));
            // The admin sees all three.
            Assert.Equal(new[] { "internal", "management", "public" }, seen(db.AdminId));
        }

        // Values are normalised on set: strings cut to the column, early dates raised to
        // 1980 (nullable ones cleared), and objects from another session swapped for this one's.
        [Fact]
        public void SetPropertyValueNormalisesStringsDatesAndSessions()
        {
            using (ExpandSession other = db.System())
            using (ExpandSession session = db.Admin())
            {
                User user = new User(session) { Username = Unique("norm") };
                // Gender is cut to its column, so "Female" becomes "F".
                user.Gender = "Female";
                Assert.Equal("F", user.Gender);
                // A non-nullable date before 1980 is raised to 1980-01-01.
                user.LastLockOutDate = new DateTime(1970, 1, 1);
                Assert.Equal(new DateTime(1980, 1, 1), user.LastLockOutDate);
                // A nullable date before 1980 is cleared to null instead.
                user.DateOfBirth = new DateTime(1975, 6, 1);
                Assert.Null(user.DateOfBirth);
                user.DateOfBirth = new DateTime(1985, 6, 1);
                Assert.Equal(new DateTime(1985, 6, 1), user.DateOfBirth);

                Dealer foreign = other.FindObject<Dealer>(Dealer.Fields.Code == "OFFICE");
                // Assigning an object loaded in the other session stores this session's copy of
                // the same row.
                user.Dealer = foreign;
                Assert.NotSame(foreign, user.Dealer);
                Assert.Same(session, user.Dealer.Session);
                Assert.Equal(foreign.ID, user.Dealer.ID);
                session.CommitChanges();
            }
        }

        // Save and Delete commit the whole unit of work by default; Delete(false) does not.
        [Fact]
        public void SaveAndDeleteCommitTheUnitOfWork()
        {
            string first = Unique("save");
            string second = Unique("side");
            using (ExpandSession session = db.Admin())
            {
                LeadSource a = new LeadSource(session) { Title = first };
                // This second object is never saved itself. It is stored because Save commits the
                // whole unit of work.
                new LeadSource(session) { Title = second };
                a.Save();
            }

            using (ExpandSession session = db.Admin())
            {
                Assert.NotNull(session.FindObject<LeadSource>(LeadSource.Fields.Title == second));
                // Delete(false) leaves the deletion uncommitted, and disposing the session
                // discards it.
                session.FindObject<LeadSource>(LeadSource.Fields.Title == first).Delete(false);
            }

            using (ExpandSession session = db.Admin())
            {
                Assert.NotNull(session.FindObject<LeadSource>(LeadSource.Fields.Title == first));
                // Delete with no argument commits, so the next session finds nothing.
                session.FindObject<LeadSource>(LeadSource.Fields.Title == first).Delete();
            }

            using (ExpandSession session = db.Admin())
            {
                Assert.Null(session.FindObject<LeadSource>(LeadSource.Fields.Title == first));
            }
        }

        // GetRawId reads a [Delayed] reference's key without loading it, and gives the default
        // when the reference is empty.
        [Fact]
        public void GetRawIdReadsADelayedReferenceKey()
        {
            int userId;
            int noteId;
            using (ExpandSession session = db.System())
            {
                User user = new User(session) { Username = Unique("raw") };
                Note note = new Note(session) { Notes = "request" };
                // The note is committed together with the user, so after the reload the user holds
                // only the note's key.
                user.DealerAdminRequest = note;
                session.CommitChanges();
                userId = user.ID;
                noteId = note.ID;
            }

            using (ExpandSession session = db.System())
            {
                User user = session.GetObjectByKey<User>(userId);
                // The generic and non-generic readers agree on the stored key.
                Assert.Equal(noteId, user.GetRawId<int>(User.Fields.DealerAdminRequest, -1));
                Assert.Equal(noteId, user.GetRawID(User.Fields.DealerAdminRequest, -1));
                // Loading the reference itself gives the same key.
                Assert.Equal(noteId, user.DealerAdminRequest.ID);
                user.DealerAdminRequest = null;
                // With the reference empty, the given default of -1 comes back.
                Assert.Equal(-1, user.GetRawId<int>(User.Fields.DealerAdminRequest, -1));
            }
        }
    }
}
