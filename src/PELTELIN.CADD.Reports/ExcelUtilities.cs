using OfficeOpenXml;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace PELTELIN.CADD.Reports
{
    /// <summary>
    /// Writes summary report workbooks from the master template: the report name in the title
    /// cell, then one row per summary row under the header row.
    /// </summary>
    public class ExcelUtilities
    {
        /// <summary>
        /// The SummaryTableData fields a report may show, in the order of the template's columns.
        /// </summary>
        public static readonly string[] ReportFields = { "AlignmentName", "PayItemNumber", "PayItemDescription", "UnitOfMeasure", "BeginStation", "EndStation", "Side", "QuantityP", "BarrierWidth", "ConstructionPhase", "DesignNotes", "Function", "LengthRestriction", "ObjectHandle", "ObjectId" };

        public const string TitleCell = "A1";

        public const int HeaderRow = 2;

        /// <summary>
        /// Rows that read the same in every column the report shows, the quantity aside, become one
        /// row whose QuantityP is their sum. The rows stay in station order, each summarized row at
        /// the place of its first row; the given rows are not changed.
        /// </summary>
        public static List<SummaryTableData> SummarizeReportData(SummaryReportDefinition summaryReportDefinition, List<SummaryTableData> reportData)
        {
            List<SummaryTableData> summarizedData = new List<SummaryTableData>();
            Dictionary<string, SummaryTableData> summarizedRows = new Dictionary<string, SummaryTableData>();

            foreach (SummaryTableData row in reportData)
            {
                string key = string.Join("\t", from column in summaryReportDefinition.ReportColumns
                                               where column != "QuantityP"
                                               select GetFieldValue(row, column));

                SummaryTableData summarizedRow;
                if (summarizedRows.TryGetValue(key, out summarizedRow))
                {
                    summarizedRow.QuantityP = System.Math.Round(summarizedRow.QuantityP + row.QuantityP, 2);
                }
                else
                {
                    summarizedRow = new SummaryTableData();
                    foreach (PropertyInfo property in typeof(SummaryTableData).GetProperties())
                    {
                        property.SetValue(summarizedRow, property.GetValue(row));
                    }
                    summarizedRows.Add(key, summarizedRow);
                    summarizedData.Add(summarizedRow);
                }
            }

            return summarizedData;
        }

        /// <summary>
        /// Copies the master template over reportFilePath and fills in the report name and rows.
        /// </summary>
        public static void CreateExcelSummaryReport(SummaryReportDefinition summaryReportDefinition, List<SummaryTableData> reportData, string masterSummaryReportFile, string reportFilePath)
        {
            File.Copy(masterSummaryReportFile, reportFilePath, true);

            using (ExcelPackage excelPackage = new ExcelPackage(new FileInfo(reportFilePath)))
            {
                ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets[1];
                worksheet.Cells[TitleCell].Value = summaryReportDefinition.ReportName;

                int rowNumber = HeaderRow + 1;
                foreach (SummaryTableData row in reportData)
                {
                    for (int i = 0; i < ReportFields.Length; i++)
                    {
                        worksheet.Cells[rowNumber, i + 1].Value = typeof(SummaryTableData).GetProperty(ReportFields[i]).GetValue(row);
                    }
                    rowNumber++;
                }

                excelPackage.Save();
            }
        }

        /// <summary>
        /// Hides each template column whose field the report's columns do not list.
        /// </summary>
        public static void HideUnusedColumns(SummaryReportDefinition summaryReportDefinition, string reportFilePath)
        {
            using (ExcelPackage excelPackage = new ExcelPackage(new FileInfo(reportFilePath)))
            {
                ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets[1];

                for (int i = 0; i < ReportFields.Length; i++)
                {
                    worksheet.Column(i + 1).Hidden = !summaryReportDefinition.ReportColumns.Contains(ReportFields[i]);
                }

                excelPackage.Save();
            }
        }

        /// <summary>
        /// Hands the workbook to the system's program for it. Mono's shell execute refuses a file
        /// that is not executable, so on Unix the desktop's opener is called.
        /// </summary>
        public static void OpenExcelSpreadsheet(string reportFilePath)
        {
            if (System.Environment.OSVersion.Platform == System.PlatformID.Unix)
            {
                Process.Start("xdg-open", "\"" + reportFilePath + "\"");
            }
            else
            {
                Process.Start(reportFilePath);
            }
        }

        private static string GetFieldValue(SummaryTableData row, string fieldName)
        {
            PropertyInfo property = typeof(SummaryTableData).GetProperty(fieldName);
            return property == null ? "" : property.GetValue(row).ToString();
        }
    }
}
