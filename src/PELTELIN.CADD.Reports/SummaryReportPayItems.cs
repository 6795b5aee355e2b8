using System.Collections.Generic;
using System.Xml.Serialization;

namespace PELTELIN.CADD.Reports
{
    /// <summary>
    /// The pay item numbers of a summary report, padded to 10 characters as the catalog holds them.
    /// </summary>
    public class SummaryReportPayItems
    {
        [XmlArrayItem("PayItem")]
        public List<SummaryReportPayItemNumber> PayItemNumbers { get; set; } = new List<SummaryReportPayItemNumber>();
    }
}
