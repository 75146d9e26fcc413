/*
 * Tests AuthenticationModule: password hashing, login checks against the seeded users, and the
 * password strength rules, some of which read data from the shared test database. The hash test
 * works out the expected value directly with PBKDF2. Each strength assertion pairs a password with
 * the first rule it is expected to fail.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Expand.Data;
using Expand.Data.Objects;
using Expand.Security.Authentication;
using Xunit;

namespace Expand.Tests
{
    [Collection("db")]
    public class AuthenticationTests
    {
        private readonly TestDatabase db;

        public AuthenticationTests(TestDatabase db)
        {
            this.db = db;
        }

        [Fact]
        public void HashPasswordIsPbkdf2OfTheGuidSalt()
        {
            Guid salt = Guid.NewGuid();
            // The expected hash is PBKDF2 with SHA-1, 10000 iterations, the Guid's 16 bytes as
            // salt and a 36-byte result, compared as Base64.
            byte[] expected = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes("s3cret pass"), salt.ToByteArray(), 10000, HashAlgorithmName.SHA1, 36);
            Assert.Equal(Convert.ToBase64String(expected), AuthenticationModule.HashPassword(salt, "s3cret pass"));
        }

        [Fact]
        public void ValidateUserPasswordAcceptsTheSeededAdminAndRefusesOthers()
        {
            using (ExpandSession session = db.System())
            {
                Assert.True(AuthenticationModule.ValidateUserPassword(session, "admin", "admin"));
                // Username matching ignores case.
                Assert.True(AuthenticationModule.ValidateUserPassword(session, "ADMIN", "admin"));
                Assert.False(AuthenticationModule.ValidateUserPassword(session, "admin", "wrong"));
                Assert.False(AuthenticationModule.ValidateUserPassword(session, "nobody", "admin"));
                // The system user has no password hash, so no password matches it.
                Assert.False(AuthenticationModule.ValidateUserPassword(session, ExpandSession.BmsSystemUsername, ""));
            }
        }

        [Fact]
        public void ValidatePasswordStrengthChecksInOrder()
        {
            // A five-character password fails on length before the name check is reached.
            Assert.Equal(PasswordStrengthResultEnum.FailedPasswordLengthTooSmall, AuthenticationModule.ValidatePasswordStrength("jane.smith", "short"));
            Assert.Equal(PasswordStrengthResultEnum.FailedPasswordContainsName, AuthenticationModule.ValidatePasswordStrength("jane.smith", "xxsmithxx99"));
            // Parts of three characters or fewer are not checked.
            Assert.Equal(PasswordStrengthResultEnum.Approved, AuthenticationModule.ValidatePasswordStrength("al.bo", "al.bo-Long-Enough1"));
        }

        [Fact]
        public void ValidatePasswordStrengthChecksBlacklistPhoneAndDealer()
        {
            using (ExpandSession session = db.System())
            {
                new PasswordBlacklist(session) { Password = "Password123" }.Save();
                User user = new User(session) { Username = "pat.lee", Fullname = "Patricia Lee", Mobile = "0400 123 456" };
                user.Dealer = session.FindObject<Dealer>(null);
                // The user is committed first because the strength checks receive only the
                // username, yet their results depend on the user's name, mobile and dealer.
                session.CommitChanges();
            }
            // The blacklist match ignores case.
            Assert.Equal(PasswordStrengthResultEnum.FailedPasswordBlacklisted, AuthenticationModule.ValidatePasswordStrength("pat.lee", "password123"));
            // The mobile number is matched with its spaces removed.
            Assert.Equal(PasswordStrengthResultEnum.FailedPasswordContainsPhone, AuthenticationModule.ValidatePasswordStrength("pat.lee", "x0400123456x"));
            // Part of the full name, not the username, causes the name failure here.
            Assert.Equal(PasswordStrengthResultEnum.FailedPasswordContainsName, AuthenticationModule.ValidatePasswordStrength("pat.lee", "Patricia-2024"));
            // The dealer is whichever one FindObject with null criteria returned above.
            Assert.Equal(PasswordStrengthResultEnum.FailedPasswordContainsDealer, AuthenticationModule.ValidatePasswordStrength("pat.lee", "Office-2024!"));
            Assert.Equal(PasswordStrengthResultEnum.Approved, AuthenticationModule.ValidatePasswordStrength("pat.lee", "Tr0ub4dor&3"));
        }
    }
}
