/*
 * Holds one pay item number, read from the Number XML attribute.
 */
using System.Xml.Serialization;

namespace PELTELIN.CADD.Reports
{
    public class SummaryReportPayItemNumber
    {
        [XmlAttribute]
        public string Number { get; set; } = "";
    }
}
