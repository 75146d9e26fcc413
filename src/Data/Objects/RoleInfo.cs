/*
 * Role with its security claims; Claims reads as an empty list rather than null when unset.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;

namespace Expand.Data.Objects {
    [Serializable]
    public class RoleInfo {
        private List<Claim> claims;

        public int ID { get; set; }
        public string Title { get; set; }
        public List<Claim> Claims { get => claims = claims ?? new List<Claim>(); set => claims = value; }
    }
}
