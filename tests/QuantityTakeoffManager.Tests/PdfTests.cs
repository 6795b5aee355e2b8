/*
 * Writes a one-row Excel summary report, hides its unused columns and converts the folder with
 * SummaryReportsBuilderForm.CreatePdfFiles. It then reads back the first page's text to check that
 * the title, headers and row appear and that the value of a column outside the report does not.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using iTextSharp.text.pdf;
using PELTELIN.CADD.Reports;
using SummaryReportsBuilder;
using Xunit;

namespace QuantityTakeoffManager.Tests
{
    public class PdfTests
    {
        /// <summary>The text shown on the PDF's first page: the strings of its text operators, blanks left out.</summary>
        private static string PageText(string pdfFile)
        {
            PdfReader reader = new PdfReader(pdfFile);
            // The content stream is raw bytes, decoded as Windows-1252. The regex takes each
            // literal string shown by a Tj operator, up to the first closing parenthesis. Strings
            // that are only blanks are dropped and the rest are joined with "|".
            string content = Encoding.GetEncoding(1252).GetString(reader.GetPageContent(1));
            reader.Close();
            return string.Join("|", Regex.Matches(content, @"\((.*?)\)\s*Tj").Cast<Match>()
                .Select(m => m.Groups[1].Value).Where(text => text.Trim().Length > 0));
        }

        [Fact]
        public void CreatePdfWritesTitleHeadersAndRowsWithoutHiddenColumns()
        {
            string outputDirectory = Path.Combine(Path.GetTempPath(), "Reports" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(outputDirectory);
            SummaryReportDefinition definition = new SummaryReportDefinition { ReportName = "Drainage", ReportColumns = { "PayItemNumber", "QuantityP", "Function" } };
            string reportFile = Path.Combine(outputDirectory, "Drainage.xlsx");
            ExcelUtilities.CreateExcelSummaryReport(definition, new List<SummaryTableData>
            {
                new SummaryTableData { PayItemNumber = "0425 1351 ", QuantityP = 2, Function = "Storm", DesignNotes = "hidden note" },
            }, QuantityTakeoffManagerForm.MasterSummaryReportFile, reportFile);
            ExcelUtilities.HideUnusedColumns(definition, reportFile);

            using (SummaryReportsBuilderForm form = new SummaryReportsBuilderForm(outputDirectory))
            {
                // The folder holds one workbook, and exactly Drainage.pdf is expected back.
                Assert.Equal(new[] { Path.Combine(outputDirectory, "Drainage.pdf") }, form.CreatePdfFiles());
            }

            string text = PageText(Path.Combine(outputDirectory, "Drainage.pdf"));
            // The quantity 2 prints as 2.00, the pay item appears without its trailing blank, and
            // the DesignNotes value "hidden note" is absent.
            Assert.Equal("Drainage|Pay Item|Quantity|Function|0425 1351|2.00|Storm", text);
            Directory.Delete(outputDirectory, true);
        }
    }
}
