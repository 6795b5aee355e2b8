using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace PELTELIN.CADD.Reports
{
    /// <summary>
    /// The summary reports that can be created, read from the definitions XML file.
    /// </summary>
    public class SummaryReportDefinitions
    {
        public List<SummaryReportDefinition> ReportDefinitions { get; set; } = new List<SummaryReportDefinition>();

        /// <summary>
        /// Reads the definitions file and lists the definitions in their SortOrder.
        /// </summary>
        public static SummaryReportDefinitions GetSummaryReportDefinitions(string summaryReportDefinitionsFile)
        {
            SummaryReportDefinitions summaryReportDefinitions;

            using (StreamReader reader = new StreamReader(summaryReportDefinitionsFile))
            {
                summaryReportDefinitions = (SummaryReportDefinitions)new XmlSerializer(typeof(SummaryReportDefinitions)).Deserialize(reader);
            }

            summaryReportDefinitions.ReportDefinitions = summaryReportDefinitions.ReportDefinitions.OrderBy(definition => definition.SortOrder).ToList();

            return summaryReportDefinitions;
        }
    }
}
