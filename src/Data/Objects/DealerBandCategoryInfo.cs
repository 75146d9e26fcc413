/*
 * Holds a dealer band category's title and group, and shows and sorts it by that title.
 */
using System;

namespace Expand.Data.Objects
{
    [Serializable]
    public class DealerBandCategoryInfo : IComparable
    {
        private DealerBandCategoryGroupEnum fGroup;
        public int ID { get; set; }

        private string fTitle;
        public string Title
        {
            get { return fTitle; }
            set { fTitle = value; }
        }

        public DealerBandCategoryGroupEnum Group
        {
            get { return fGroup; }
            set { fGroup = value; }
        }

        public override string ToString()
        {
            return Title;
        }

        public int CompareTo(object obj)
        {
            // obj must be a non-null DealerBandCategoryInfo, because Title is read straight off
            // the cast result. A null own Title sorts first.
            return string.Compare(Title, (obj as DealerBandCategoryInfo).Title);
        }
    }
}
