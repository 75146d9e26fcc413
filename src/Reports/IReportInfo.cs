using System;

namespace Expand.Reports
{
    /// <summary>
    /// A stored report definition as the report designer and viewer see it.
    /// </summary>
    public interface IReportInfo
    {
        Guid ReportId { get; set; }
        string Title { get; set; }
        string DataType { get; set; }
        byte[] Layout { get; set; }
    }
}
