namespace Expand
{
    /// <summary>
    /// A row of a self-referencing lookup table shown in a tree list; ParentID 0 marks a root.
    /// </summary>
    public interface ITreeListItem
    {
        int ID { get; set; }
        int ParentID { get; set; }
    }

    /// <summary>
    /// A tree list item with a display text built from its parent chain.
    /// </summary>
    public interface ITreeListItemDisplayName
    {
        string DisplayName { get; }
    }

    /// <summary>
    /// A tree list item with a sort order among its siblings.
    /// </summary>
    public interface ITreeListItemOrderable
    {
        int Order { get; set; }
    }

    /// <summary>
    /// A tree list item that the tree list can show as disabled.
    /// </summary>
    public interface ITreeListItemSupportsDisabled
    {
        bool IsDisabled { get; set; }
    }
}
