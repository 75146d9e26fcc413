/*
 * Named band template for one category group, holding its band assignments keyed by integer ID.
 */
using System;
using System.Collections.Generic;

namespace Expand.Data.Objects {
    [Serializable]
    public class DealerBandTemplateInfo {

        private Dictionary<int, DealerBandAssignmentInfo> fAssignments;
        private DealerBandCategoryGroupEnum fGroup;
        private string fTitle;
        private int fID;

        public int ID { get => fID; set => fID = value; }
        public string Title { get => fTitle; set => fTitle = value; }
        public DealerBandCategoryGroupEnum Group { get => fGroup; set => fGroup = value; }
        /// <summary>
        /// Reads never yield null: an empty dictionary is created and kept on first read, or after
        /// null is assigned.
        /// </summary>
        public Dictionary<int, DealerBandAssignmentInfo> Assignments { get => fAssignments = fAssignments ?? new Dictionary<int, DealerBandAssignmentInfo>(); set => fAssignments = value; }
    }
}
