namespace Expand.Security
{
    /// <summary>
    /// Common root of the typed security-group capability interfaces.
    /// </summary>
    public interface ISecurityValue
    {
    }
}
