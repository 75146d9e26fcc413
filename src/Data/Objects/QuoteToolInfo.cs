/*
 * Plain record of a quote tool file: its title, where it is stored, its size, tool number and tool
 * type.
 */
using System;

namespace Expand.Data.Objects {
    [Serializable]
    public class QuoteToolInfo {

        public int ID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string FolderLocation { get; set; }
        public string FileName { get; set; }
        public int FileSize { get; set; }
        public int ToolID { get; set; }
        public QuoteTool.ToolTypeEnum ToolType { get; set; }
    }
}
