/*
 * Checks that a login identity turns into a pipe-separated raw id, and that IsValid and Decode
 * read such ids back. One test round-trips a built identity. One decodes a hand-written id that
 * carries the optional trailing disconnect flag and the anonymous username. One feeds in short or
 * malformed ids to show which exception each failure raises.
 */
using System;
using Expand.Core;
using Expand.Core.Setting;
using Expand.Data;
using Xunit;

namespace Expand.Tests
{
    public class LoginIdentityTests
    {
        [Fact]
        public void RawIdentificationIdRoundTripsThroughDecode()
        {
            ExpandLoginIdentity identity = new ExpandLoginIdentity(42, "jane.doe") { AuthToken = "token-1" };

            string raw = identity.RawIdentificationId;
            Assert.True(ExpandLoginIdentity.IsValid(raw));

            ExpandLoginIdentity decoded = ExpandLoginIdentity.Decode(raw);
            // The constructor is never given a client version, yet the decoded id carries the
            // version number of XmlClientSetting.
            Assert.Equal(CommonModule.GetVersionNumber<XmlClientSetting>(), decoded.ClientVersion);
            Assert.Equal(identity.SessionId, decoded.SessionId);
            Assert.Equal(42, decoded.UserId);
            Assert.Equal("jane.doe", decoded.Username);
            Assert.Equal("token-1", decoded.AuthToken);
            // No hardware key was set, so the field decodes as an empty string.
            Assert.Equal("", decoded.HardwareKey);
            Assert.Equal(identity.ConnectionKey, decoded.ConnectionKey);
            Assert.False(decoded.Disconnect);
            Assert.False(decoded.IsAnonymous);
            Assert.Equal(raw, decoded.RawIdentificationId);
        }

        [Fact]
        public void DecodeReadsTheOptionalDisconnectFlagAndTheAnonymousId()
        {
            // Traced field by field: 7 is the client version, "HW" and "3" together form the
            // connection key, -1 the user id, then the anonymous name, the token "t" and the flag.
            ExpandLoginIdentity decoded = ExpandLoginIdentity.Decode("7|HW|3|-1|" + ExpandLoginIdentity.AnonymousUsername + "|t|True");

            Assert.True(decoded.Disconnect);
            Assert.True(decoded.IsAnonymous);
            Assert.Equal(7L, decoded.ClientVersion);
            Assert.Equal("HW|3", decoded.ConnectionKey);
            // The flag is never written back.
            Assert.Equal("7|HW|3|-1|" + ExpandLoginIdentity.AnonymousUsername + "|t", decoded.RawIdentificationId);
        }

        [Fact]
        public void IsValidAndDecodeRefuseShortOrMalformedIds()
        {
            Assert.False(ExpandLoginIdentity.IsValid(null));
            Assert.False(ExpandLoginIdentity.IsValid(""));
            // Five fields, one short of the six that IsValid wants. Decode reads past the end of
            // the split and throws IndexOutOfRangeException.
            Assert.False(ExpandLoginIdentity.IsValid("1|k|1|5|bob"));

            Assert.Throws<IndexOutOfRangeException>(() => ExpandLoginIdentity.Decode("1|k|1|5|bob"));
            // In turn these are a non-numeric user id, a non-numeric version and a seventh field
            // that is not a boolean.
            Assert.Throws<FormatException>(() => ExpandLoginIdentity.Decode("1|k|1|five|bob|t"));
            Assert.Throws<FormatException>(() => ExpandLoginIdentity.Decode("v1|k|1|5|bob|t"));
            Assert.Throws<FormatException>(() => ExpandLoginIdentity.Decode("1|k|1|5|bob|t|maybe"));
        }
    }
}
