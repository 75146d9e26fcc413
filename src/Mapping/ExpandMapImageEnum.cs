namespace Expand.Mapping
{
    /// <summary>
    /// The map-marker icon of an IExpandMapItem.
    /// </summary>
    public enum ExpandMapImageEnum
    {
        Default,
        Client,
        Sale,
        Job
    }
}
