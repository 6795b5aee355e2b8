/*
 * Checks the summary-report path. Definitions are read from SummaryReportDefinitions.xml,
 * SummaryTableDataLoader turns a takeoff into rows, and the rows are filtered to a definition's
 * pay items. ExcelUtilities.SummarizeReportData merges them, CreateExcelSummaryReport writes them
 * onto the master template, and HideUnusedColumns finishes the workbook. Other tests drive
 * QuantityTakeoffManagerForm: its report grid, the selection buttons, and the output folder
 * derived from the ProjectsDirectory registry value. Tests that write temp files or the current
 * user's registry remove them at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using OfficeOpenXml;
using PELTELIN.CADD.Reports;
using Xunit;

namespace QuantityTakeoffManager.Tests
{
    public class ReportTests
    {
        /// <summary>
        /// Single throws unless exactly one definition has this name.
        /// </summary>
        private static SummaryReportDefinition Definition(string reportName) =>
            SummaryReportDefinitions.GetSummaryReportDefinitions(TestSupport.DataDirectory + "SummaryReportDefinitions.xml")
                .ReportDefinitions.Single(d => d.ReportName == reportName);

        [Fact]
        public void ComputeWritesTheReportWorkbookWithSummarizedRowsAndUnusedColumnsHidden()
        {
            string reportFile = Path.Combine(Path.GetTempPath(), "Curb and Sidewalk " + Guid.NewGuid() + ".xlsx");
            SummaryReportDefinition definition = Definition("Curb and Sidewalk");

            // The steps of btnCompute_Click for one selected report.
            List<SummaryTableData> summaryTableData = SummaryTableDataLoader.GetSummaryTableData(TestSupport.ComputeTestRoad("All", true), false);
            // Contains compares whole strings, so a row's pay item number must equal the
            // definition's entry exactly, trailing blanks included, as in "0520 1 10 ".
            List<string> payItemNumbers = definition.PayItems.PayItemNumbers.Select(item => item.Number).ToList();
            List<SummaryTableData> reportData = summaryTableData.Where(row => payItemNumbers.Contains(row.PayItemNumber)).ToList();
            List<SummaryTableData> summarizedData = ExcelUtilities.SummarizeReportData(definition, reportData);
            ExcelUtilities.CreateExcelSummaryReport(definition, summarizedData, QuantityTakeoffManagerForm.MasterSummaryReportFile, reportFile);
            ExcelUtilities.HideUnusedColumns(definition, reportFile);

            using (ExcelPackage package = new ExcelPackage(new FileInfo(reportFile)))
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets[1];
                Assert.Equal("Curb and Sidewalk", sheet.Cells["A1"].Text);
                // Row 1 holds the title and row 2 the headers; data starts at row 3.
                Assert.Equal(new[] { "Alignment", "Side", "Quantity", "Begin Station" }, new[] { 1, 7, 8, 5 }.Select(c => sheet.Cells[2, c].Text));
                // The line and the arc on the right of CL Main read the same: one row of 200 + 78.54.
                Assert.Equal(new object[] { "CL Main", "0520 1 10 ", "RT", 278.54 }, new[] { 1, 2, 7, 8 }.Select(c => sheet.Cells[3, c].Value));
                // CL Side's line lies left at 250. Row 5 is empty, so only these two groups passed
                // the pay item filter.
                Assert.Equal(new object[] { "CL Side", "LT", 250.0 }, new[] { 1, 7, 8 }.Select(c => sheet.Cells[4, c].Value));
                Assert.Null(sheet.Cells[5, 1].Value);
                // Begin Station keeps its header in column 5 although the column is hidden;
                // columns 1 to 4, 7, 8 and 11 stay visible.
                Assert.Equal(new[] { 5, 6, 9, 10, 12, 13, 14, 15 }, Enumerable.Range(1, 15).Where(c => sheet.Column(c).Hidden));
            }
            File.Delete(reportFile);
        }

        [Fact]
        public void ReportsListShowsDefinitionsBoldWhereTheyListPayItemsAndTheButtonsSelect()
        {
            using (QuantityTakeoffManagerForm form = new QuantityTakeoffManagerForm())
            {
                TestSupport.OpenDrawing(TestSupport.DrawingPath("TestRoad.xml"));
                form.Show();
                DataGridView grid = TestSupport.Find<DataGridView>(form, "dataGridViewSummaryReports");

                Assert.Equal(new[] { "Pavement", "Curb and Sidewalk", "Drainage", "Turf and Traffic Control", "Utility Adjustments" },
                    grid.Rows.Cast<DataGridViewRow>().Select(r => ((SummaryReportDefinition)r.DataBoundItem).ReportName));
                // Font?.Bold == true counts a row without a font of its own as not bold; only
                // Utility Adjustments is plain.
                Assert.Equal(new[] { true, true, true, true, false }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.DefaultCellStyle.Font?.Bold == true));
                // No row is selected once the form is shown.
                Assert.Empty(grid.SelectedRows);

                TestSupport.Find<Button>(form, "buttonSelectAll").PerformClick();
                Assert.Equal(5, grid.SelectedRows.Count);
                TestSupport.Find<Button>(form, "buttonDeselectAll").PerformClick();
                Assert.Empty(grid.SelectedRows);
                grid.Rows[1].Selected = true;
                TestSupport.Find<Button>(form, "buttonInvert").PerformClick();
                // Invert flips each row, so with only row 1 selected the other four become
                // selected.
                Assert.Equal(new[] { 0, 2, 3, 4 }, grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i));
            }
        }

        [Fact]
        public void OutputFolderIsTheProjectsCalculationsFolderAndEnablesComputeOnceItExists()
        {
            string projectsDirectory = Path.Combine(Path.GetTempPath(), "Projects" + Guid.NewGuid().ToString("N"));
            string designDirectory = Path.Combine(projectsDirectory, "Road7", "Design");
            string calculationsDirectory = Path.Combine(projectsDirectory, "Road7", "calculations");
            Directory.CreateDirectory(designDirectory);
            File.Copy(TestSupport.DrawingPath("TestRoad.xml"), Path.Combine(designDirectory, "TestRoad.xml"));
            // Writes to the current user's real registry. The key and the folder tree are both
            // removed in finally, even when an assert fails.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\PELTELIN\CADD"))
            {
                key.SetValue("ProjectsDirectory", projectsDirectory);
            }
            try
            {
                TestSupport.OpenDrawing(Path.Combine(designDirectory, "TestRoad.xml"));
                using (QuantityTakeoffManagerForm form = new QuantityTakeoffManagerForm())
                {
                    form.Show();
                    TextBox output = TestSupport.Find<TextBox>(form, "txtOutputFileLocation");
                    // The drawing sits in <projects>\Road7\Design, and the output folder is the
                    // calculations folder beside Design under the same project folder.
                    Assert.Equal(calculationsDirectory, output.Text);
                    Assert.Equal(Color.Red, output.ForeColor);
                    Assert.False(TestSupport.Find<Button>(form, "btnCompute").Enabled);
                }

                // Each form is checked right after Show. Creating the folder and opening a new
                // form shows the state once the folder exists.
                Directory.CreateDirectory(calculationsDirectory);
                using (QuantityTakeoffManagerForm form = new QuantityTakeoffManagerForm())
                {
                    form.Show();
                    Assert.Equal(Color.Green, TestSupport.Find<TextBox>(form, "txtOutputFileLocation").ForeColor);
                    Assert.True(TestSupport.Find<Button>(form, "btnCompute").Enabled);
                    Assert.True(TestSupport.Find<Button>(form, "buttonCreatePdf").Enabled);
                }
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKey(@"Software\PELTELIN\CADD");
                Directory.Delete(projectsDirectory, true);
            }
        }

        [Fact]
        public void SideFollowsTheOffsetRangeAndRowsSortByStation()
        {
            QuantityTakeoffData data = new QuantityTakeoffData();
            // Each triple is sort station, minimum offset and maximum offset; they are added in
            // descending station order.
            foreach (double[] range in new[] { new double[] { 40, -5, -1 }, new double[] { 30, 1, 5 }, new double[] { 20, -1, 1 }, new double[] { 10, 0, 0 } })
            {
                data.QuantityTakeoffObjectsList.Add(new QuantityTakeoffObjectData
                {
                    SortStation = range[0], MinOffset = range[1], MaxOffset = range[2], PayItemDataList = { new PayItemData() }
                });
            }

            List<SummaryTableData> rows = SummaryTableDataLoader.GetSummaryTableData(data, false);

            // Rows come back sorted by station ascending: 10 with offsets 0..0 gives ???, 20 with
            // -1..1 gives LT/RT, 30 with 1..5 gives RT, and 40 with -5..-1 gives LT.
            Assert.Equal(new[] { "???", "LT/RT", "RT", "LT" }, rows.Select(r => r.Side));
        }

        [Fact]
        public void SummarizingMergesRowsThatReadTheSameInTheShownColumns()
        {
            SummaryReportDefinition definition = new SummaryReportDefinition { ReportColumns = { "PayItemNumber", "Side", "QuantityP" } };
            List<SummaryTableData> rows = new List<SummaryTableData>
            {
                new SummaryTableData { PayItemNumber = "A", Side = "RT", QuantityP = 10, DesignNotes = "x", SortValue = 100 },
                new SummaryTableData { PayItemNumber = "B", Side = "RT", QuantityP = 5, SortValue = 200 },
                new SummaryTableData { PayItemNumber = "A", Side = "RT", QuantityP = 2.5, DesignNotes = "y", SortValue = 300 },
                new SummaryTableData { PayItemNumber = "A", Side = "LT", QuantityP = 1, SortValue = 400 },
            };

            // Only the shown columns PayItemNumber and Side decide a merge. The two A RT rows
            // merge to 10 + 2.5 = 12.5 although their DesignNotes and SortValue differ, and rows
            // keep the order in which they first appear.
            List<SummaryTableData> summarized = ExcelUtilities.SummarizeReportData(definition, rows);

            Assert.Equal(new[] { "A RT 12.5", "B RT 5", "A LT 1" }, summarized.Select(r => r.PayItemNumber + " " + r.Side + " " + r.QuantityP));
            // The input row still holds 10, so the merged total is not written back into the rows
            // passed in.
            Assert.Equal(10, rows[0].QuantityP);
        }
    }
}
