/*
 * Derives password hashes with PBKDF2, salted by each user's GUID, checks a supplied password
 * against the stored hash, and grades a proposed password against a set of rules.
 * ValidateUserPassword recomputes the hash through HashPassword and compares the strings.
 * ValidatePasswordStrength runs the in-memory length and username checks first, then opens a data
 * session to check the blacklist and the stored user's details, and returns the first failure it
 * finds.
 */
using Expand.Data;
using Expand.Extensions;
using System;
using System.Linq;
using System.Security.Cryptography;

namespace Expand.Security.Authentication
{
    public static class AuthenticationModule
    {

        /// <summary>
        /// Rfc2898DeriveBytes is PBKDF2, here with 10000 iterations; the 16 bytes of the GUID are
        /// the salt and 36 derived bytes are encoded to text, so the same salt and password always
        /// give the same string.
        /// </summary>
        public static string HashPassword(Guid Salt, string Password)
        {
            using (var deriveBytes = new Rfc2898DeriveBytes(Password, Salt.ToByteArray(), 10000))
            {
                return deriveBytes.GetBytes(36).ToBase64();
            }
        }

        /// <summary>
        /// A null stored hash is compared as empty text, so a user with no hash never matches a
        /// non-empty derived hash.
        /// </summary>
        public static bool ValidateUserPassword(Data.Objects.User UserToValidate, string Password) => (UserToValidate.PasswordHash ?? "") == (HashPassword(UserToValidate.GUID, Password) ?? "");


        public static bool ValidateUserPassword(Data.IExpandSession Session, string Username, string Password)
        {
            // The user is found with the field's Like operator rather than plain equality; when no
            // user matches, the method returns false without hashing.
            var userToValidate = Session.FindObject<Data.Objects.User>(Data.Objects.User.Fields.Username.Like(Username));

            if (userToValidate == null)
            {
                return false;
            }

            return ValidateUserPassword(userToValidate, Password);
        }



        public static PasswordStrengthResultEnum ValidatePasswordStrength(string Username, string Password)
        {

            // A password shorter than eight characters, or made only of whitespace, fails before
            // any other rule is tried.
            if (string.IsNullOrWhiteSpace(Password) || Password.Length < 8)
            {
                return PasswordStrengthResultEnum.FailedPasswordLengthTooSmall;
            }

            // No dot-separated part of the username longer than three characters may appear in the
            // password, and Contains is case-sensitive, so for john.smith the password John1234
            // passes while xjohn99x fails.
            foreach (var i in Username.Split('.'))
            {
                var s = i.Trim();
                if (s.Length > 3)
                {
                    if (Password.Contains(s))
                    {
                        return PasswordStrengthResultEnum.FailedPasswordContainsName;
                    }
                }
            }



            // The database checks run only after the username rules pass. The blacklist is matched
            // with Like, and when no user is found the personal-detail rules are skipped and the
            // password is approved.
            using (var Session = DataModule.CreateSession(-1))
            {

                // check blacklist
                if (Session.FindObject<Data.Objects.PasswordBlacklist>(Data.Objects.PasswordBlacklist.Fields.Password.Like(Password)) != null)
                {
                    return PasswordStrengthResultEnum.FailedPasswordBlacklisted;
                }


                // check against user info
                var ToChange = Session.FindObject<Data.Objects.User>(Data.Objects.User.Fields.Username.Like(Username));
                if (ToChange != null)
                {
                    if (!string.IsNullOrEmpty(ToChange.Mobile?.Trim()) && ToChange.Mobile.Length > 3)
                    {
                        // The number is tested both as stored and with its spaces removed, so a
                        // mobile of 555 0101 is caught whether the password holds 555 0101 or
                        // 5550101.
                        if (Password.Contains(ToChange.Mobile) || Password.Contains(ToChange.Mobile.Replace(" ", "")))
                        {
                            return PasswordStrengthResultEnum.FailedPasswordContainsPhone;
                        }
                    }

                    if (!string.IsNullOrEmpty(ToChange.Phone?.Trim()) && ToChange.Phone.Length > 3)
                    {
                        if (Password.Contains(ToChange.Phone) || Password.Contains(ToChange.Phone.Replace(" ", "")))
                        {
                            return PasswordStrengthResultEnum.FailedPasswordContainsPhone;
                        }
                    }

                    if (!string.IsNullOrEmpty(ToChange.Fullname?.Trim()))
                    {
                        foreach (var i in ToChange.Fullname.Split(' '))
                        {
                            var s = i.Trim();
                            if (s.Length > 3)
                            {
                                if (Password.Contains(s))
                                {
                                    return PasswordStrengthResultEnum.FailedPasswordContainsName;
                                }
                            }
                        }
                    }

                    if (ToChange.Dealer != null)
                    {
                        foreach (var i in ToChange.Dealer.TradingName.Trim().Split(' '))
                        {
                            var s = i.Trim();
                            if (s.Length > 3)
                            {
                                if (Password.Contains(s))
                                {
                                    return PasswordStrengthResultEnum.FailedPasswordContainsDealer;
                                }
                            }
                        }
                    }

                }

            }

            return PasswordStrengthResultEnum.Approved;
        }



    }
}
