/*
 * Holds a snapshot of one user's identity, dealer details and role flags, loaded by Create in a
 * single projection. It also exposes several ID lists, each fetched through its own data session
 * on first read and then kept. Obtained records when the snapshot was built, and RecordAge
 * measures how old it is. The lazy lists query by Id, DealerId and DealerGroupId, so those must be
 * set, as Create sets them, before any list is read.
 */
using Expand.Data;
using Expand.Data.Objects;
using System;
using System.Linq;

namespace Expand.Security
{
    public class UserSecurityInfo
    {
        /// <summary>
        /// Backing caches for the lazy ID lists. Null means not yet loaded, and an empty array
        /// counts as loaded, so a query that finds nothing is not repeated.
        /// </summary>
        int[] roleIds;
        int[] supervisesUserIds;
        int[] dealerVendorIds;
        int[] dealersManagedIds;
        int[] dealerGroupIds;
        int[] dealerGroupDealerIds;
        public UserSecurityInfo()
        {

        }

        /// <summary>
        /// Returns null when no user has the given ID, because FirstOrDefault yields null, and also
        /// when the query throws, because every exception is caught and turned into null.
        /// </summary>
        public static UserSecurityInfo Create(int UserId)
        {
            using (var Session = DataModule.CreateSession(UserId))
            {
                try
                {
                    // A missing dealer, dealer group or dealer category becomes 0, and a missing
                    // dealer code or trading name becomes empty text, so these properties never
                    // come back null from Create.
                    return Session.QuerySystem<User>()
                       .Where(u => u.ID == UserId)
                       .Select(u => new UserSecurityInfo()
                       {
                           Id = u.ID,
                           Username = u.Username,
                           Fullname = u.Fullname,
                           Initials = u.Initials,
                           Position = u.Position,
                           GUID = u.GUID,
                           Mobile = u.Mobile,
                           FirstName = u.FirstName,
                           LastName = u.LastName,
                           EmailAddress = u.EmailAddress,
                           DealerId = u.Dealer == null ? 0 : u.Dealer.ID,
                           DealerGroupId = u.DealerGroup == null ? 0 : u.DealerGroup.ID,
                           Phone = u.Phone,

                           DealerCode = u.Dealer == null ? "" : u.Dealer.Code,
                           DealerTradingName = u.Dealer == null ? "" : u.Dealer.TradingName,
                           DealerCategoryId = u.Dealer == null ? 0 : (u.Dealer.Category == null ? 0 : u.Dealer.Category.ID),

                           IsSalesPerson = u.IsSalesPerson,
                           IsTechnician = u.IsTechnician,
                           IsDealerBmsAdministrator = u.IsDealerBmsAdministrator,
                           IsAccountsOfficer = u.IsAccountsOfficer,
                           IsSalesCoordinator = u.IsSalesCoordinator,
                           IsDealerPrincipal = u.IsDealerPrincipal,
                           IsSuperUser = u.IsSuperUser,

                           Obtained = DateTime.Now
                       }).FirstOrDefault();
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public DateTime Obtained { get; set; }
        /// <summary>
        /// Elapsed time since Obtained, measured against the local DateTime.Now; if Obtained is
        /// left at its default, the age is very large.
        /// </summary>
        public TimeSpan RecordAge
        {
            get
            {
                return DateTime.Now.Subtract(Obtained);
            }
        }
        public Guid GUID { get; set; }
        public string EmailAddress { get; set; }
        public string Fullname { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Username { get; set; }
        public string Initials { get; set; }
        public string Mobile { get; set; }
        public string Phone { get; set; }
        public string Position { get; set; }
        public string DealerTradingName { get; set; }
        public string DealerCode { get; set; }

        public int[] RoleIds
        {
            get
            {
                // Roles come from SecuritySystem.GetUserRoleIds and are cached after the first
                // call.
                if (roleIds == null)
                {
                    roleIds = SecuritySystem.GetUserRoleIds(Id);
                }
                return roleIds;
            }
        }

        public int[] SupervisesUserIds
        {
            get
            {
                if (supervisesUserIds == null)
                {

                    using (var Session = DataModule.CreateSession(Id))
                    {
                        // IDs of the users whose Supervisors collection contains this user, that
                        // is, the users this user supervises.
                        supervisesUserIds = Session.QuerySystem<User>()
                            .Where(u => u.Supervisors.Any(s => s.ID == Id))
                            .Select(u => u.ID).ToArray();
                    }
                }
                return supervisesUserIds;
            }
        }

        public int Id { get; set; }
        public int DealerId { get; set; }
        public int DealerGroupId { get; set; }
        public int DealerCategoryId { get; set; }

        public int[] DealerVendorIds
        {
            get
            {
                if (dealerVendorIds == null)
                {
                    using (var Session = DataModule.CreateSession(Id))
                    {
                        // Vendors of the user's own dealer; with a DealerId of 0 the filter looks
                        // for dealer ID 0.
                        dealerVendorIds = Session.QuerySystem<DealerVendor>()
                            .Where(v => v.Dealer != null && v.Dealer.ID == DealerId)
                            .Select(v => v.ID).ToArray();
                    }
                }
                return dealerVendorIds;
            }

        }

        public int[] DealersManagedIds
        {
            get
            {
                if (dealersManagedIds == null)
                {
                    using (var Session = DataModule.CreateSession(Id))
                    {
                        // Dealers whose PartnerSupportManager is this user.
                        dealersManagedIds = Session.QuerySystem<Dealer>()
                            .Where(d => d.PartnerSupportManager != null && d.PartnerSupportManager.ID == Id)
                            .Select(d => d.ID).ToArray();
                    }
                }
                return dealersManagedIds;
            }

        }

        /// <summary>
        /// Ids of the dealer groups this user's dealer is a member of.
        /// </summary>
        public int[] DealerGroupIds
        {
            get
            {
                if (dealerGroupIds == null)
                {
                    using (var Session = DataModule.CreateSession(Id))
                    {
                        // Starts from the user's dealer and follows its group memberships, unlike
                        // DealerGroupDealerIds, which starts from the user's own DealerGroupId.
                        dealerGroupIds = Session.QuerySystem<DealerGroupMembership>()
                            .Where(g => g.Dealer != null && g.Dealer.ID == DealerId && g.DealerGroup != null)
                            .Select(v => v.DealerGroup.ID).ToArray();
                    }
                }
                return dealerGroupIds;
            }
        }

        public int[] DealerGroupDealerIds
        {
            get
            {
                // A session is opened on every read here, even after the cache is filled; only the
                // query itself runs just once.
                using (var Session = DataModule.CreateSession(Id))
                {
                    if (dealerGroupDealerIds == null)
                    {
                        // Dealers that belong to the user's own dealer group, so a DealerGroupId
                        // of 0 matches only memberships of group ID 0.
                        dealerGroupDealerIds = Session.QuerySystem<DealerGroupMembership>()
                            .Where(m => m.Dealer != null && m.DealerGroup != null && m.DealerGroup.ID == DealerGroupId)
                            .Select(m => m.Dealer.ID).ToArray();
                    }
                }
                return dealerGroupDealerIds;
            }
        }

        public bool IsSalesPerson { get; set; }

        public bool IsTechnician { get; set; }

        public bool IsDealerBmsAdministrator { get; set; }

        /// <summary>
        /// IsAccountsOfficer and IsDealerPrincipal have private setters, so outside code can read
        /// them but only this class, as in Create, can set them.
        /// </summary>
        public bool IsAccountsOfficer { get; private set; }

        public bool IsSalesCoordinator { get; set; }

        public bool IsDealerPrincipal { get; private set; }

        public bool IsSuperUser { get; set; }

    }
}
