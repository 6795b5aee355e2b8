using System.Collections.Generic;
using System.Xml.Serialization;

namespace PELTELIN.CADD.Reports
{
    /// <summary>
    /// One summary report: its name, its place in the list, the pay items whose rows it holds and
    /// the SummaryTableData fields it shows.
    /// </summary>
    public class SummaryReportDefinition
    {
        public string ReportName { get; set; } = "";
        public int SortOrder { get; set; }
        public SummaryReportPayItems PayItems { get; set; } = new SummaryReportPayItems();

        [XmlArrayItem("Column")]
        public List<string> ReportColumns { get; set; } = new List<string>();
    }
}
