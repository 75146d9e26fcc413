/*
 * No values are given explicitly, so members number 0 to 5 in order: the five failures come first
 * and Approved is last at 5.
 */
namespace Expand.Security.Authentication
{
    public enum PasswordStrengthResultEnum
    {
        FailedPasswordLengthTooSmall,
        FailedPasswordBlacklisted,
        FailedPasswordContainsName,
        FailedPasswordContainsPhone,
        FailedPasswordContainsDealer,
        Approved
    }
}
