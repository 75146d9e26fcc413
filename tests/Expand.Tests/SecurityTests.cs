/*
 * Tests the security system on the shared test database. It checks how a user's profile is built
 * from a role chain, a dealer, a dealer group and supervision links, and how named permission
 * values are read and written. It also covers the permission catalogue, row-level filtering of
 * sales, clients and jobs by filter level, per-object access to statuses and categories, and the
 * role cache. Data is built in a system session and committed, then read through SecuritySystem or
 * through sessions opened as a given user. SecuritySystem caches user profiles, so tests pass the
 * refresh flag or call ClearUserCache after changing rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Attributes.Data;
using Expand.Data;
using Expand.Data.Objects;
using Expand.Extensions;
using Expand.Security;
using Xunit;
using static Expand.Data.Objects.UserRoleObjectAccess;
using static Expand.Tests.TestDatabase;

namespace Expand.Tests
{
    /// <summary>
    /// This class shares the TestDatabase fixture of the "db" collection, so it never runs in
    /// parallel with the sale tests.
    /// </summary>
    [Collection("db")]
    public class SecurityTests
    {
        private readonly TestDatabase db;

        public SecurityTests(TestDatabase db)
        {
            this.db = db;
        }

        /// <summary>
        /// Each tuple becomes a UserRolePermission row on the new role. baseRole links roles into
        /// the chain that permissions are inherited through.
        /// </summary>
        private static UserRole NewRole(UnitOfWork session, UserRole baseRole = null, params (string Code, int Value)[] permissions)
        {
            UserRole role = new UserRole(session) { Title = Unique("role-"), BaseRole = baseRole };
            foreach ((string code, int value) in permissions)
            {
                new UserRolePermission(session) { Role = role, Code = code, Value = value };
            }
            return role;
        }

        /// <summary>
        /// Role, dealer and group may all be null, giving a user with no permissions and no links.
        /// </summary>
        private static User NewUser(UnitOfWork session, UserRole role, Dealer dealer = null, DealerGroup group = null)
        {
            string name = Unique("u");
            return new User(session) { Username = name, Fullname = name, Role = role, Dealer = dealer, DealerGroup = group };
        }

        /// <summary>
        /// A given group is joined through a DealerGroupMembership row on the dealer.
        /// </summary>
        private static Dealer NewDealer(UnitOfWork session, DealerGroup group = null)
        {
            string code = Unique("D");
            Dealer dealer = new Dealer(session) { Code = code, TradingName = code };
            if (group != null)
            {
                dealer.DealerGroups.Add(new DealerGroupMembership(session) { DealerGroup = group });
            }
            return dealer;
        }

        /// <summary>
        /// Ids are sorted so that comparisons do not depend on the order a query returns rows in.
        /// </summary>
        private static int[] Ids<T>(IEnumerable<T> objects) where T : BaseObject
        {
            return objects.Select(o => (int)o.GetID()).OrderBy(i => i).ToArray();
        }

        private static int[] Sorted(params int[] ids)
        {
            return ids.OrderBy(i => i).ToArray();
        }

        // ---- A user's security profile ----

        [Fact]
        public void GetInfoBuildsTheProfileWithInheritedRolesAndLinkedIds()
        {
            // The user has a child role over a base role, a dealer in a group, one supervisee and
            // one dealer it manages.
            int userId, baseId, childId, dealerId, otherId, groupId, superviseeId, managedId;
            using (ExpandSession session = db.System())
            {
                DealerGroup group = new DealerGroup(session) { Name = Unique("G") };
                Dealer dealer = NewDealer(session, group);
                Dealer other = NewDealer(session, group);
                UserRole baseRole = NewRole(session);
                UserRole child = NewRole(session, baseRole);
                User user = NewUser(session, child, dealer, group);
                User supervisee = NewUser(session, null);
                // Adding the user to the supervisee's Supervisors makes the user that person's
                // supervisor.
                supervisee.Supervisors.Add(user);
                Dealer managed = NewDealer(session);
                // Being PartnerSupportManager is what puts the dealer into DealersManagedIds.
                managed.PartnerSupportManager = user;
                session.CommitChanges();
                userId = user.ID; baseId = baseRole.ID; childId = child.ID; dealerId = dealer.ID; groupId = group.ID;
                superviseeId = supervisee.ID; managedId = managed.ID; otherId = other.ID;
            }

            // Passing true builds the profile fresh instead of taking it from the cache.
            UserSecurityInfo info = SecuritySystem.GetInfo(userId, true);
            Assert.Equal(userId, info.Id);
            Assert.Equal(dealerId, info.DealerId);
            Assert.Equal(groupId, info.DealerGroupId);
            Assert.StartsWith("D", info.DealerCode);
            Assert.False(info.IsSuperUser);
            // The user's own role comes first, then its base role.
            Assert.Equal(new[] { childId, baseId }, info.RoleIds);
            Assert.Equal(new[] { superviseeId }, info.SupervisesUserIds);
            Assert.Equal(new[] { managedId }, info.DealersManagedIds);
            // Every dealer in the user's group is listed, the user's own dealer included. The
            // order is not fixed, so both sides are sorted.
            Assert.Equal(Sorted(dealerId, otherId), Sorted(info.DealerGroupDealerIds));
            Assert.Equal(new[] { groupId }, info.DealerGroupIds);

            UserSecurityInfo admin = SecuritySystem.GetInfo(db.AdminId);
            Assert.True(admin.IsSuperUser);
            Assert.True(SecuritySystem.IsSuperUser(db.AdminId));
            Assert.False(SecuritySystem.IsSuperUser(userId));
            // A null user id is never a super user.
            Assert.False(SecuritySystem.IsSuperUser(null));
        }

        [Fact]
        public void GetInfoCachesUntilClearedAndReturnsNullForUnknownUsers()
        {
            int userId;
            using (ExpandSession session = db.System())
            {
                User user = NewUser(session, null);
                session.CommitChanges();
                userId = user.ID;
            }

            UserSecurityInfo first = SecuritySystem.GetInfo(userId);
            // A second call with no refresh returns the cached instance.
            Assert.Same(first, SecuritySystem.GetInfo(userId));
            // A forced refresh builds a new instance, and the next plain call returns that
            // refreshed one.
            Assert.NotSame(first, SecuritySystem.GetInfo(userId, true));
            UserSecurityInfo refreshed = SecuritySystem.GetInfo(userId);
            SecuritySystem.ClearUserCache();
            // After ClearUserCache, the next call builds a new profile.
            Assert.NotSame(refreshed, SecuritySystem.GetInfo(userId));

            // No role: no role ids; unknown or zero role ids add nothing.
            Assert.Empty(first.RoleIds);
            // A zero id and an unknown id add no roles.
            Assert.Empty(SecuritySystem.GetInheritedRoleIds(0, int.MaxValue));
            // An unknown user gets null, not an empty profile.
            Assert.Null(SecuritySystem.GetInfo(int.MaxValue - 1, true));
            using (ExpandSession session = db.System())
            {
                // The system session runs as the BMS system user; an ordinary user is not it.
                Assert.True(SecuritySystem.IsBmsSystemUser(session.UserId));
            }
            Assert.False(SecuritySystem.IsBmsSystemUser(userId));
        }

        [Fact]
        public void RoleMembershipFollowsTheBaseRoleChain()
        {
            using (ExpandSession session = db.System())
            {
                UserRole top = NewRole(session);
                UserRole middle = NewRole(session, top);
                UserRole leaf = NewRole(session, middle);
                User user = NewUser(session, leaf);
                session.CommitChanges();

                // The chain is walked from the user's role up through each BaseRole.
                Assert.Equal(new[] { leaf.ID, middle.ID, top.ID }, user.GetRoleMembership().ToArray());
                Assert.Equal(new[] { leaf.ID, middle.ID, top.ID }, SecuritySystem.GetUserRoleIds(user.ID));
                // Ids met twice are kept once.
                Assert.Equal(new[] { middle.ID, top.ID, leaf.ID }, SecuritySystem.GetInheritedRoleIds(middle.ID, leaf.ID));
            }
        }

        // ---- Named permissions ----

        [Fact]
        public void AllowedTakesTheHighestValueAcrossTheRoleChain()
        {
            SecurityItem item = SecuritySystem.Structure.Sale.ApproveSales;
            int userId, plainId;
            using (ExpandSession session = db.System())
            {
                // The base role stores the code in lower case with value 1 and the child stores 0.
                // Codes match without regard to case, and the higher value, 1, wins.
                UserRole baseRole = NewRole(session, null, (item.CodeKey.ToLower(), 1));
                UserRole child = NewRole(session, baseRole, (item.CodeKey, 0));
                User user = NewUser(session, child);
                User plain = NewUser(session, NewRole(session));
                session.CommitChanges();
                userId = user.ID; plainId = plain.ID;
            }

            Assert.Equal(1, item.Value(userId));
            Assert.True(item.Allowed(userId));
            Assert.True(item.Allowed(SecuritySystem.GetInfo(userId, true)));
            // -1 means no role in the chain holds the code.
            Assert.Equal(-1, item.Value(plainId));
            Assert.False(item.Allowed(plainId));
            Assert.False(item.Allowed((int?)null));
            // A null id, id 0 and a null profile are all refused.
            Assert.False(item.Allowed(0));
            Assert.False(item.Allowed((UserSecurityInfo)null));
            // A super user is allowed without any stored value.
            Assert.True(item.Allowed(db.AdminId));
            Assert.True(item.Allowed(SecuritySystem.GetInfo(db.AdminId)));

            // The attribute uses the same lookup, yet an unknown code is refused even for the
            // super user, whom item.Allowed passes.
            Assert.True(new SecureFieldAttribute(item.CodeKey).IsAllowed(userId));
            Assert.False(new SecureFieldAttribute(item.CodeKey).IsAllowed(plainId));
            Assert.False(new SecureFieldAttribute("NoSuchCode").IsAllowed(db.AdminId));
        }

        [Fact]
        public void RoleValuesAndDateValuesReadTheStoredRows()
        {
            SecurityItemDateValue from = SecuritySystem.Structure.Sale.FilterSaleDateFrom;
            SecurityItemDateValue till = SecuritySystem.Structure.Sale.FilterSaleDateTill;
            int roleId, otherId, userId;
            using (ExpandSession session = db.System())
            {
                // The role holds from = 31, till = 0 and CustomCode = 3. The other role holds
                // CUSTOMCODE = 7.
                UserRole role = NewRole(session, null, (from.CodeKey, 31), (till.CodeKey, 0), ("CustomCode", 3));
                UserRole other = NewRole(session, null, ("CUSTOMCODE", 7));
                User user = NewUser(session, role);
                session.CommitChanges();
                roleId = role.ID; otherId = other.ID; userId = user.ID;
            }

            // Across both roles the higher value, 7, wins, and case is ignored.
            Assert.Equal(7, SecuritySystem.GetRoleValue("customcode", roleId, otherId));
            Assert.Equal(3, SecuritySystem.GetRoleValue("CustomCode", true, roleId));
            // A role id that does not exist gives -1.
            Assert.Equal(-1, SecuritySystem.GetRoleValue("CustomCode", true, int.MaxValue));
            // The user's value comes through its role, 3.
            Assert.Equal(3, SecuritySystem.GetUserValue("CustomCode", userId));

            // A date value counts days from 1 Jan 2010, so 31 gives 1 Feb 2010. The same base is
            // used where the from-date is set later in this class.
            Assert.Equal(new DateTime(2010, 2, 1), SecuritySystem.GetRoleDateValue(from.CodeKey, false, roleId));
            // A stored 0 reads as no date, the same as a role with no row at all.
            Assert.Null(SecuritySystem.GetRoleDateValue(till.CodeKey, false, roleId));
            Assert.Null(SecuritySystem.GetRoleDateValue(till.CodeKey, false, otherId));
            Assert.Equal(new DateTime(2010, 2, 1), from.DateValue(userId));
            Assert.Null(till.DateValue(userId));
            // An unknown user has no date.
            Assert.Null(from.DateValue(-1));
        }

        // ---- Explain and set a role's permission ----

        [Fact]
        public void SetValueCreatesUpdatesAndClearsTheRolePermission()
        {
            string code = SecuritySystem.Structure.Sale.ModifyAll.CodeKey;
            int roleId;
            using (ExpandSession session = db.System())
            {
                UserRole role = NewRole(session);
                session.CommitChanges();
                roleId = role.ID;
            }

            SecuritySystem.SetValue(code, roleId, 1);
            // Setting 1 creates the permission row.
            Assert.Equal(1, SecuritySystem.GetRoleValue(code, true, roleId));
            SecuritySystem.SetValue(code, roleId, 0);
            // Setting 0 updates the same row; Single below proves there is still only one.
            Assert.Equal(0, SecuritySystem.GetRoleValue(code, true, roleId));
            using (ExpandSession session = db.System())
            {
                UserRolePermission row = session.QuerySystem<UserRolePermission>().Single(p => p.Role.ID == roleId);
                Assert.Equal(code, row.Code);
                Assert.Equal(roleId, row.Role.ID);
            }

            // Setting -1 deletes the row, so reading the value gives -1, undefined, again.
            SecuritySystem.SetValue(code, roleId, -1);
            Assert.Equal(-1, SecuritySystem.GetRoleValue(code, true, roleId));
            using (ExpandSession session = db.System())
            {
                Assert.Equal(0, session.QuerySystem<UserRolePermission>().Count(p => p.Role.ID == roleId));
            }
        }

        [Fact]
        public void GetPermissionValueListsEachRoleAndTheHighestValue()
        {
            string code = SecuritySystem.Structure.Sale.Filter.CodeKey;
            UserRole baseRole, child;
            using (ExpandSession session = db.System())
            {
                // The base role holds Dealer and the child holds Personal. A third role holds All
                // but is not in the chain, so it is ignored.
                baseRole = NewRole(session, null, (code, (int)SecurityFilterLevel.Dealer));
                child = NewRole(session, baseRole, (code, (int)SecurityFilterLevel.Personal));
                NewRole(session, null, (code, (int)SecurityFilterLevel.All));
                session.CommitChanges();
            }

            PermissionResult result = SecuritySystem.GetPermissionValue(code, SecuritySystem.GetInheritedRoleIds(child.ID));

            // The result is the higher of the two stored levels, Dealer, and there is one row per
            // role in the chain.
            Assert.Equal((int)SecurityFilterLevel.Dealer, result.Value);
            Assert.Equal(2, result.Results.Count);
            PermissionResult.PermissionResultItem own = result.Results.Single(r => r.Role == child.Title);
            PermissionResult.PermissionResultItem inherited = result.Results.Single(r => r.Role == baseRole.Title);
            Assert.Equal(1, own.Value);
            Assert.Equal("Allowed", own.ValueText);
            Assert.Equal("Dealer", inherited.ValueText);
            // Both roles were asked for, so neither row counts as inherited.
            Assert.False(own.IsInherited);
            Assert.False(inherited.IsInherited);

            // A key no role holds is not defined.
            PermissionResult none = SecuritySystem.GetPermissionValue(SecuritySystem.Structure.Sale.ApproveSales.CodeKey, child.ID);
            Assert.Equal(-1, none.Value);
            Assert.Empty(none.Results);
        }

        // ---- The permission catalogue ----

        [Fact]
        public void StructureBuildsCodeKeysAndFindsItemsAndTypedGroups()
        {
            SecurityRootGroup root = SecuritySystem.Structure;

            // A CodeKey joins the group path and the item name: Sale, Access, View gives
            // "SaleAccessView".
            Assert.Equal("SaleAccessView", root.Sale.Access.View.CodeKey);
            Assert.Equal("SaleFilter", root.Sale.Filter.CodeKey);
            Assert.Same(root.Sale.ApproveSales, root.FindItemRecursive("SaleApproveSales"));
            Assert.Same(root.Job.Filter, root.FindItemRecursive(root.Job.Filter.CodeKey));
            // FindItemRecursive is case-sensitive, unlike the permission value lookups.
            Assert.Null(root.FindItemRecursive("saleapprovesales"));
            Assert.Null(root.FindItemRecursive("NoSuchItem"));
            Assert.Same(root.Sale.ApproveSales, root.Sale.FindItem("ApproveSales"));
            // FindItem searches only a group's own items; the root has no item called
            // ApproveSales.
            Assert.Null(root.FindItem("ApproveSales"));

            // FindForType maps entity types to groups: Sale to the Sale group, Entity to the
            // Client group, Job through the generic overload. Setting has no group and gives null.
            Assert.Same(root.Sale, root.FindForType<ISecurityFilter>(typeof(Sale)));
            Assert.Same(root.Client.Filter, root.FindForType<ISecurityFilter>(typeof(Entity)).Filter);
            Assert.Same(root.Job.Access, root.FindForType<ISecurityAccess, Job>().Access);
            Assert.Null(root.FindForType<ISecurityFilter>(typeof(Setting)));

            // Items of different groups share bare codes, so the claim type is built from the key.
            Assert.NotEqual(root.Sale.Filter.ClaimType, root.Job.Filter.ClaimType);
            Assert.Equal(6, root.Sale.Filter.Values.Count);
            // The filter item offers six levels, with ids 0 to 5.
            Assert.Equal(Enumerable.Range(0, 6), root.Sale.Filter.Values.Select(v => v.Id));

            int count = root.AllItems.Count;
            root.Reinitialise();
            // Reinitialise rebuilds the catalogue without adding to the item count.
            Assert.Equal(count, root.AllItems.Count);
            Assert.Equal(root.AllItems.Count, root.AllItems.Select(i => i.CodeKey).Count());
        }

        // ---- Row-level security ----

        private sealed class World
        {
            /// <summary>
            /// Holds the ids of the users and rows that BuildWorld creates, grouped so each test
            /// can compare sets of ids.
            /// </summary>
            public int Personal, Supervisor, DealerUser, GroupUser, AllUser, NoneUser, Other, Far;
            public int[] Sales, Clients, Jobs;
            public int SaleP, SaleD, SaleG, SaleFar, SaleArchivedFlag, SaleRecordArchived, SaleViewDisabled;
            public int ClientP, ClientD, ClientG, ClientFar, ClientInactive;
            public int JobP, JobD, JobG, JobFar;
        }

        /// <summary>
        /// Builds one fixed scenario. d1 and d2 are in a group and d3 is outside it. There is one
        /// user per filter level, a user whose role has no permissions, and two users with no role,
        /// one of them supervised. Sales, clients and jobs are linked to dealers and people so that
        /// each level sees a different set.
        /// </summary>
        private World BuildWorld()
        {
            SecurityRootGroup s = SecuritySystem.Structure;
            World w = new World();
            using (ExpandSession session = db.System())
            {
                DealerGroup group = new DealerGroup(session) { Name = Unique("G") };
                Dealer d1 = NewDealer(session, group);
                Dealer d2 = NewDealer(session, group);
                Dealer d3 = NewDealer(session);

                // Every level role sets the same level for sales, clients and jobs, so the three
                // filters can be compared user by user.
                Func<SecurityFilterLevel, UserRole> level = l => NewRole(session, null,
                    (s.Sale.Filter.CodeKey, (int)l), (s.Client.Filter.CodeKey, (int)l), (s.Job.Filter.CodeKey, (int)l));
                User personal = NewUser(session, level(SecurityFilterLevel.Personal), d1, group);
                // The supervisor sits at d3 and is the only supervisor of far (see below).
                User supervisor = NewUser(session, level(SecurityFilterLevel.Supervises), d3, group);
                User dealerUser = NewUser(session, level(SecurityFilterLevel.Dealer), d1, group);
                User groupUser = NewUser(session, level(SecurityFilterLevel.DealerGroup), d2, group);
                User allUser = NewUser(session, level(SecurityFilterLevel.All), d3);
                // This role exists but holds no permissions.
                User noneUser = NewUser(session, NewRole(session), d1, group);
                User other = NewUser(session, null, d1);
                User far = NewUser(session, null, d3);
                far.Supervisors.Add(supervisor);

                // Each sale gets a dealer and a person through AssignDealer; no client is set.
                Func<Dealer, User, Sale> sale = (d, u) =>
                {
                    Sale x = new Sale(session);
                    x.AssignDealer(d, u);
                    return x;
                };
                Sale saleP = sale(d1, personal);
                Sale saleD = sale(d1, other);
                Sale saleG = sale(d2, other);
                Sale saleFar = sale(d3, far);
                Sale saleArchivedFlag = sale(d1, personal);
                // Archived and IsRecordArchived are two separate hiding flags, each tested on its
                // own.
                saleArchivedFlag.Archived = true;
                Sale saleRecordArchived = sale(d1, personal);
                saleRecordArchived.IsRecordArchived = true;
                Sale saleViewDisabled = sale(d1, other);
                // DisableView is set on the sale's only dealer assignment.
                saleViewDisabled.DealerAssignments[0].DisableView = true;

                Func<Dealer, User, Entity> client = (d, u) => new Entity(session) { Dealer = d, AccountManager = u, TradingName = Unique("C") };
                Entity clientP = client(d1, personal);
                Entity clientD = client(d1, other);
                Entity clientG = client(d2, other);
                Entity clientFar = client(d3, far);
                Entity clientInactive = client(d1, personal);
                clientInactive.Inactive = true;

                Func<Dealer, User, Job> job = (d, u) => new Job(session) { Dealer = d, TechnicianAssigned = u };
                Job jobP = job(d1, personal);
                Job jobD = job(d1, other);
                Job jobG = job(d2, other);
                Job jobFar = job(d3, far);
                session.CommitChanges();

                w.Personal = personal.ID; w.Supervisor = supervisor.ID; w.DealerUser = dealerUser.ID; w.GroupUser = groupUser.ID;
                w.AllUser = allUser.ID; w.NoneUser = noneUser.ID; w.Other = other.ID; w.Far = far.ID;
                w.SaleP = saleP.ID; w.SaleD = saleD.ID; w.SaleG = saleG.ID; w.SaleFar = saleFar.ID;
                w.SaleArchivedFlag = saleArchivedFlag.ID; w.SaleRecordArchived = saleRecordArchived.ID;
                w.SaleViewDisabled = saleViewDisabled.ID;
                w.Sales = new[] { w.SaleP, w.SaleD, w.SaleG, w.SaleFar, w.SaleArchivedFlag, w.SaleRecordArchived, w.SaleViewDisabled };
                w.ClientP = clientP.ID; w.ClientD = clientD.ID; w.ClientG = clientG.ID; w.ClientFar = clientFar.ID; w.ClientInactive = clientInactive.ID;
                w.Clients = new[] { w.ClientP, w.ClientD, w.ClientG, w.ClientFar, w.ClientInactive };
                w.JobP = jobP.ID; w.JobD = jobD.ID; w.JobG = jobG.ID; w.JobFar = jobFar.ID;
                w.Jobs = new[] { w.JobP, w.JobD, w.JobG, w.JobFar };
            }
            // Cleared because profiles cached by earlier tests would not know about these new
            // users and links.
            SecuritySystem.ClearUserCache();
            return w;
        }

        /// <summary>
        /// Limits every query to this world's ids, since the shared database also holds rows from
        /// other tests.
        /// </summary>
        private static CriteriaOperator Among(int[] ids)
        {
            return new OperandProperty("ID").In(ids.Select(i => new OperandValue(i)).ToArray());
        }

        private int[] SalesSeenBy(int userId, World w)
        {
            // A session opened as the given user, so that user's security criteria apply to the
            // query.
            using (ExpandSession session = db.Db.GetSession(userId))
            {
                return Ids(session.GetCollection<Sale>(Among(w.Sales)));
            }
        }

        [Fact]
        public void EachFilterLevelSeesItsOwnSales()
        {
            World w = BuildWorld();

            // The personal user also owns the two archived sales, but they are hidden by default.
            Assert.Equal(Sorted(w.SaleP), SalesSeenBy(w.Personal, w));
            // The Supervises level shows only the supervised user's sale, not other sales at the
            // supervisor's own dealer d3.
            Assert.Equal(Sorted(w.SaleFar), SalesSeenBy(w.Supervisor, w));
            // The dealer level shows the d1 sales, leaving out the one whose assignment has
            // DisableView set.
            Assert.Equal(Sorted(w.SaleP, w.SaleD), SalesSeenBy(w.DealerUser, w));
            // The group level adds d2's sale to d1's.
            Assert.Equal(Sorted(w.SaleP, w.SaleD, w.SaleG), SalesSeenBy(w.GroupUser, w));
            // All shows every sale, the view-disabled one included, but not the two archived ones.
            Assert.Equal(Sorted(w.SaleP, w.SaleD, w.SaleG, w.SaleFar, w.SaleViewDisabled), SalesSeenBy(w.AllUser, w));
            Assert.Empty(SalesSeenBy(w.NoneUser, w));
            // Super users and the system user skip the provider criteria.
            Assert.Equal(Sorted(w.SaleP, w.SaleD, w.SaleG, w.SaleFar, w.SaleViewDisabled), SalesSeenBy(db.AdminId, w));
            using (ExpandSession session = db.System())
            {
                Assert.Equal(Sorted(w.SaleP, w.SaleD, w.SaleG, w.SaleFar, w.SaleViewDisabled), Ids(session.GetCollection<Sale>(Among(w.Sales))));
            }
        }

        [Fact]
        public void QueryAndCountApplyTheSameFilterAndHideInactiveAndArchivedRows()
        {
            World w = BuildWorld();

            using (ExpandSession session = db.Db.GetSession(w.Personal))
            {
                // LINQ queries and counts apply the same filter as GetCollection.
                Assert.Equal(Sorted(w.SaleP), Ids(session.Query<Sale>().Where(x => w.Sales.Contains(x.ID)).ToList()));
                Assert.Equal(1, session.GetObjectCount<Sale>(Among(w.Sales)));
                // ShowInactive brings back the sale with the Archived flag. ShowArchived brings
                // back the one with IsRecordArchived.
                Assert.Equal(Sorted(w.SaleP, w.SaleArchivedFlag), Ids(session.GetCollection<Sale>(Among(w.Sales), ShowInactive: true)));
                Assert.Equal(Sorted(w.SaleP, w.SaleRecordArchived), Ids(session.GetCollection<Sale>(Among(w.Sales), ShowArchived: true)));
                // With both flags on, the user's three sales are counted.
                Assert.Equal(3, session.GetObjectCount<Sale>(Among(w.Sales), true, true));
                Assert.Equal(Sorted(w.SaleP), Ids(session.GetCollection(typeof(Sale), Among(w.Sales)).Cast<Sale>()));
                // A system view of the non-generic collection skips security and the flags.
                Assert.Equal(Sorted(w.Sales), Ids(session.GetCollection(typeof(Sale), Among(w.Sales), SystemView: true).Cast<Sale>()));
            }
        }

        [Fact]
        public void ClientAndJobFiltersFollowTheirOwnLinks()
        {
            World w = BuildWorld();

            using (ExpandSession session = db.Db.GetSession(w.Personal))
            {
                // Clients are matched through Dealer and AccountManager, jobs through Dealer and
                // TechnicianAssigned.
                Assert.Equal(Sorted(w.ClientP), Ids(session.GetCollection<Entity>(Among(w.Clients))));
                // The second argument brings back the inactive client.
                Assert.Equal(Sorted(w.ClientP, w.ClientInactive), Ids(session.GetCollection<Entity>(Among(w.Clients), true)));
                Assert.Equal(Sorted(w.JobP), Ids(session.Query<Job>().Where(j => w.Jobs.Contains(j.ID)).ToList()));
            }
            using (ExpandSession session = db.Db.GetSession(w.Supervisor))
            {
                Assert.Equal(Sorted(w.ClientFar), Ids(session.GetCollection<Entity>(Among(w.Clients))));
                Assert.Equal(Sorted(w.JobFar), Ids(session.GetCollection<Job>(Among(w.Jobs))));
            }
            using (ExpandSession session = db.Db.GetSession(w.DealerUser))
            {
                Assert.Equal(Sorted(w.ClientP, w.ClientD), Ids(session.GetCollection<Entity>(Among(w.Clients))));
                // The dealer user sees both d1 jobs.
                Assert.Equal(2, session.GetObjectCount<Job>(Among(w.Jobs)));
            }
            using (ExpandSession session = db.Db.GetSession(w.GroupUser))
            {
                Assert.Equal(Sorted(w.ClientP, w.ClientD, w.ClientG), Ids(session.GetCollection<Entity>(Among(w.Clients))));
                Assert.Equal(Sorted(w.JobP, w.JobD, w.JobG), Ids(session.GetCollection<Job>(Among(w.Jobs))));
            }
            using (ExpandSession session = db.Db.GetSession(w.NoneUser))
            {
                Assert.Equal(0, session.GetObjectCount<Entity>(Among(w.Clients)));
                Assert.Equal(0, session.GetObjectCount<Job>(Among(w.Jobs)));
            }
            using (ExpandSession session = db.Admin())
            {
                // The admin sees four clients because the inactive one stays hidden.
                Assert.Equal(4, session.GetObjectCount<Entity>(Among(w.Clients)));
                Assert.Equal(4, session.GetObjectCount<Job>(Among(w.Jobs)));
            }
        }

        [Fact]
        public void GetCriteriaRulesForUsersAndPlainTypes()
        {
            // Asking for a secured type's criteria for user 0 throws.
            Assert.Throws<InvalidOperationException>(() => SecuritySystem.GetCriteria(typeof(Sale), 0, null, false, false));
            // A type with no security group, such as string, has no criteria and gives null.
            Assert.Null(SecuritySystem.GetCriteria(typeof(string), 0, null, false, false));

            using (ExpandSession session = db.System())
            {
                // The system user never lists itself, even with every flag on.
                Assert.Equal(0, session.GetObjectCount<User>(User.Fields.Username == ExpandSession.BmsSystemUsername, true, true));
                // The admin account exists exactly once.
                Assert.Equal(1, session.GetObjectCount<User>(User.Fields.Username == "admin"));
            }
        }

        // ---- Object-level access to statuses and categories ----

        [Fact]
        public void HasAccessComparesEveryMatchingRowWithTheLevel()
        {
            int userId, editable, readOnly, hidden, free, jobCat;
            using (ExpandSession session = db.System())
            {
                SaleStatus a = new SaleStatus(session) { Title = Unique("S") };
                SaleStatus b = new SaleStatus(session) { Title = Unique("S") };
                SaleStatus c = new SaleStatus(session) { Title = Unique("S") };
                SaleStatus d = new SaleStatus(session) { Title = Unique("S") };
                JobCategory category = new JobCategory(session) { Title = Unique("J") };
                UserRole baseRole = NewRole(session);
                UserRole role = NewRole(session, baseRole);
                // Status a is Editable on the role, b is ReadOnly on the base role, c is NoAccess,
                // and d has no row. The job category is ReadOnlyButAssignable.
                new UserRoleObjectAccess(session) { Role = role, SaleStatus = a, Visibility = VisibilityEnum.Editable };
                new UserRoleObjectAccess(session) { Role = baseRole, SaleStatus = b, Visibility = VisibilityEnum.ReadOnly };
                new UserRoleObjectAccess(session) { Role = role, SaleStatus = c, Visibility = VisibilityEnum.NoAccess };
                new UserRoleObjectAccess(session) { Role = role, JobCategory = category, Visibility = VisibilityEnum.ReadOnlyButAssignable };
                User user = NewUser(session, role);
                session.CommitChanges();
                userId = user.ID;
                editable = a.ID; readOnly = b.ID; hidden = c.ID; free = d.ID; jobCat = category.ID;
            }
            UserSecurityInfo info = SecuritySystem.GetInfo(userId, true);

            Assert.True(SecuritySystem.HasAccess<SaleStatus>(info, VisibilityEnum.Editable, editable));
            // A ReadOnly row does not satisfy a request for Editable.
            Assert.False(SecuritySystem.HasAccess<SaleStatus>(info, VisibilityEnum.Editable, readOnly));
            // The base role's row counts through the chain.
            Assert.True(SecuritySystem.HasAccess(userId, VisibilityEnum.ReadOnly, typeof(SaleStatus), readOnly));
            Assert.False(SecuritySystem.HasAccess<SaleStatus>(info, VisibilityEnum.ReadOnly, hidden));
            // With several ids, every id must pass; the hidden one makes the result false.
            Assert.False(SecuritySystem.HasAccess<SaleStatus>(info, VisibilityEnum.ReadOnly, editable, hidden));
            // No row for the id: allowed.
            Assert.True(SecuritySystem.HasAccess<SaleStatus>(info, VisibilityEnum.Editable, free));
            Assert.True(SecuritySystem.HasAccess<JobCategory>(info, VisibilityEnum.ReadOnlyButAssignable, jobCat));
            Assert.False(SecuritySystem.HasAccess<JobCategory>(info, VisibilityEnum.Editable, jobCat));

            // Only ids that have a row at or above the level are listed, so d, which has no row,
            // is missing.
            Assert.Equal(Sorted(editable, readOnly), SecuritySystem.GetAccessIds<SaleStatus>(info, VisibilityEnum.ReadOnly).OrderBy(i => i).ToArray());
            Assert.Equal(new[] { editable }, SecuritySystem.GetAccessIds<SaleStatus>(info, VisibilityEnum.Editable).ToArray());
            // There are no SaleCategory rows, so the list is empty.
            Assert.Empty(SecuritySystem.GetAccessIds<SaleCategory>(info, VisibilityEnum.NoAccess));

            using (ExpandSession session = db.System())
            {
                User user = session.GetObjectByKey<User>(userId);
                // IsViewable and IsEditable on the user agree with HasAccess at the ReadOnly and
                // Editable levels.
                Assert.True(user.IsViewable<SaleStatus>(readOnly));
                Assert.False(user.IsEditable<SaleStatus>(readOnly));
                Assert.True(user.IsEditable<SaleStatus>(editable));
                Assert.False(user.IsViewable(typeof(SaleStatus), hidden));
            }

            // It throws when no ids are given, when the type is null, and when Sale, a type with
            // no access rows, is asked for.
            Assert.Throws<InvalidOperationException>(() => SecuritySystem.HasAccess<SaleStatus>(info, VisibilityEnum.ReadOnly));
            Assert.Throws<InvalidOperationException>(() => SecuritySystem.HasAccess(info, VisibilityEnum.ReadOnly, null, 1));
            Assert.Throws<InvalidOperationException>(() => SecuritySystem.HasAccess<Sale>(info, VisibilityEnum.ReadOnly, 1));
            Assert.Throws<InvalidOperationException>(() => SecuritySystem.GetAccessIds<Sale>(info, VisibilityEnum.ReadOnly));
        }

        [Fact]
        public void ReadableStatusesLimitTheSalesAUserSees()
        {
            World w = BuildWorld();
            using (ExpandSession session = db.System())
            {
                SaleStatus status = new SaleStatus(session) { Title = Unique("S") };
                Sale sale = session.GetObjectByKey<Sale>(w.SaleFar);
                sale.Status = status;
                UserRole role = session.GetObjectByKey<User>(w.AllUser).Role;
                // The All user's role gets a ReadOnly row for the new status given to SaleFar.
                new UserRoleObjectAccess(session) { Role = role, SaleStatus = status, Visibility = VisibilityEnum.ReadOnly };
                session.CommitChanges();
            }
            SecuritySystem.ClearUserCache();

            // Once the role has this status row, the other sales, whose default status has no row,
            // drop out. That differs from HasAccess, which allows ids that have no row.
            Assert.Equal(Sorted(w.SaleFar), SalesSeenBy(w.AllUser, w));

            // The sale-date bounds from the role apply too, and take effect at once.
            int roleId = SecuritySystem.GetInfo(w.AllUser).RoleIds[0];
            // Worked: the value is the number of days from 1 Jan 2010 to tomorrow, so the
            // from-date is tomorrow and today's sale is excluded.
            SecuritySystem.SetValue(SecuritySystem.Structure.Sale.FilterSaleDateFrom.CodeKey, roleId, (DateTime.Today.AddDays(1) - new DateTime(2010, 1, 1)).Days);
            Assert.Empty(SalesSeenBy(w.AllUser, w));
            SecuritySystem.SetValue(SecuritySystem.Structure.Sale.FilterSaleDateFrom.CodeKey, roleId, (DateTime.Today.AddDays(-1) - new DateTime(2010, 1, 1)).Days);
            Assert.Equal(Sorted(w.SaleFar), SalesSeenBy(w.AllUser, w));
        }

        // ---- Role cache ----

        [Fact]
        public void UserRoleCacheFindsRolesAndPermissionsIgnoringCase()
        {
            int roleId, otherId;
            using (ExpandSession session = db.System())
            {
                UserRole role = NewRole(session, null, ("SaleApproveSales", 1), ("SaleModifyAll", 0));
                UserRole other = NewRole(session);
                session.CommitChanges();
                roleId = role.ID; otherId = other.ID;
            }

            using (ExpandSession session = db.System())
            {
                // The cache is loaded with only the two roles the criteria match.
                UserRoleCacheCollection cache = new UserRoleCacheCollection(session, Among(new[] { roleId, otherId }));
                Assert.Equal(roleId, cache.FindRole(roleId).ID);
                Assert.Null(cache.FindRole(int.MaxValue));
                // Permission codes are matched without regard to case.
                Assert.Equal(1, cache.FindPermission(roleId, "saleapprovesales").Value);
                Assert.Equal(0, cache.FindPermission(roleId, "SALEMODIFYALL").Value);
                // Null comes back for a code the role does not hold, for a role with no
                // permissions and for an unknown role.
                Assert.Null(cache.FindPermission(roleId, "SaleFilter"));
                Assert.Null(cache.FindPermission(otherId, "SaleApproveSales"));
                Assert.Null(cache.FindPermission(int.MaxValue, "SaleApproveSales"));
            }

            // The parameterless form loads every role, so the new role is found too.
            UserRoleCacheCollection all = new UserRoleCacheCollection();
            Assert.Equal(1, all.FindPermission(roleId, "SaleApproveSales").Value);
        }
    }
}
