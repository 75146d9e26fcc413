namespace Expand.Core.Setting
{
    /// <summary>
    /// The client-side settings; its assembly's version is sent as the client version at login.
    /// </summary>
    public class XmlClientSetting
    {
    }
}
