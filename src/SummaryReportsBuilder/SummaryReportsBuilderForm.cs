/*
 * Fills a checklist with the .xlsx files of one folder, sorted by path, and turns each checked
 * workbook into a landscape Letter PDF when Create PDF is pressed. EPPlus reads each workbook and
 * iTextSharp writes the PDF. The title comes from ExcelUtilities.TitleCell and the table from
 * ExcelUtilities.HeaderRow downward, so it expects the layout that ExcelUtilities writes,
 * including the columns it hides. The click handler shows either the list of PDFs made or the
 * first error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OfficeOpenXml;
using PELTELIN.CADD.Reports;
using PdfDocument = iTextSharp.text.Document;
using PdfFont = iTextSharp.text.Font;
using PdfPageSize = iTextSharp.text.PageSize;
using PdfParagraph = iTextSharp.text.Paragraph;
using PdfPhrase = iTextSharp.text.Phrase;
using PdfPTable = iTextSharp.text.pdf.PdfPTable;
using PdfWriter = iTextSharp.text.pdf.PdfWriter;

namespace SummaryReportsBuilder
{
    /// <summary>
    /// Dialog that lists the summary report workbooks of the output folder, all checked, and writes
    /// a PDF of each checked workbook beside it.
    /// </summary>
    public class SummaryReportsBuilderForm : Form
    {
        /// <summary>
        /// Folder that is scanned for workbooks and that receives the PDFs; the list items hold
        /// bare file names, so CreatePdfFiles combines them with this path.
        /// </summary>
        private readonly string outputDirectory;

        private IContainer components;

        private GroupBox groupBoxReports;

        private CheckedListBox checkedListBoxReports;

        private Button buttonCreatePdf;

        private Button buttonClose;

        public SummaryReportsBuilderForm(string outputDirectory)
        {
            this.outputDirectory = outputDirectory;
            InitializeComponent();
            // Directory.GetFiles gives no set order, hence the sort; a missing folder throws from
            // here, before the dialog is shown.
            foreach (string reportFile in Directory.GetFiles(outputDirectory, "*.xlsx").OrderBy(reportFile => reportFile))
            {
                checkedListBoxReports.Items.Add(Path.GetFileName(reportFile), true);
            }
        }

        private void buttonCreatePdf_Click(object sender, EventArgs e)
        {
            try
            {
                // The finally block restores the cursor whether or not conversion succeeds.
                Cursor.Current = Cursors.WaitCursor;
                List<string> pdfFiles = CreatePdfFiles();
                string pdfList = "";
                foreach (string pdfFile in pdfFiles)
                {
                    // Each name goes on its own line, e.g. two files give "\nA.pdf\nB.pdf".
                    pdfList = pdfList + "\n" + Path.GetFileName(pdfFile);
                }
                MessageBox.Show("Summary Report PDF(s) Successfully Created:\n" + pdfList, "Summary Reports Builder", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                // The first failing workbook ends the loop; PDFs already written stay on disk but
                // are not listed here.
                MessageBox.Show("Unable to Create Summary Report PDF(s)!\n\nError: " + ex.Message, "Summary Reports Builder", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Writes a PDF of the same name beside each checked workbook and returns their paths.
        /// </summary>
        internal List<string> CreatePdfFiles()
        {
            List<string> pdfFiles = new List<string>();
            // CheckedItems holds the file names added in the constructor, in list order.
            foreach (string reportFile in checkedListBoxReports.CheckedItems)
            {
                string reportPath = Path.Combine(outputDirectory, reportFile);
                // "Report.xlsx" becomes "Report.pdf" in the same folder; CreatePdf opens it with
                // FileMode.Create, so an existing PDF of that name is replaced.
                string pdfFile = Path.ChangeExtension(reportPath, ".pdf");
                CreatePdf(reportPath, pdfFile);
                pdfFiles.Add(pdfFile);
            }
            return pdfFiles;
        }

        /// <summary>
        /// The workbook's title, then a table of its header row and rows; hidden columns are left out.
        /// </summary>
        private static void CreatePdf(string reportFile, string pdfFile)
        {
            using (ExcelPackage excelPackage = new ExcelPackage(new FileInfo(reportFile)))
            using (FileStream pdfStream = new FileStream(pdfFile, FileMode.Create))
            {
                ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets[1];
                // Dimension spans the used cells only, so columns past the last used one are
                // ignored; EPPlus gives a null Dimension for a sheet with no cells.
                List<int> visibleColumns = (from column in Enumerable.Range(1, worksheet.Dimension.End.Column)
                                            where !worksheet.Column(column).Hidden
                                            select column).ToList();

                // Letter rotated to landscape, with 36-point (half-inch) margins on every side.
                PdfDocument pdfDocument = new PdfDocument(PdfPageSize.Letter.Rotate(), 36, 36, 36, 36);
                // The writer must be bound to the document before Open so that added content goes
                // into pdfStream.
                PdfWriter.GetInstance(pdfDocument, pdfStream);
                pdfDocument.Open();
                pdfDocument.Add(new PdfParagraph(worksheet.Cells[ExcelUtilities.TitleCell].Text, new PdfFont(PdfFont.HELVETICA, 14, PdfFont.BOLD)) { SpacingAfter = 12 });

                // One PDF column per visible sheet column; HeaderRows = 1 repeats the first row
                // added, the sheet's header row, on each page.
                PdfPTable table = new PdfPTable(visibleColumns.Count) { WidthPercentage = 100, HeaderRows = 1 };
                // Starting at HeaderRow keeps the title cell out of the table; rows run to the
                // last used row.
                for (int row = ExcelUtilities.HeaderRow; row <= worksheet.Dimension.End.Row; row++)
                {
                    PdfFont font = new PdfFont(PdfFont.HELVETICA, 8, row == ExcelUtilities.HeaderRow ? PdfFont.BOLD : PdfFont.NORMAL);
                    foreach (int column in visibleColumns)
                    {
                        // Text is the cell's displayed, formatted text, so numbers appear as the
                        // sheet shows them.
                        table.AddCell(new PdfPhrase(worksheet.Cells[row, column].Text, font));
                    }
                }
                pdfDocument.Add(table);
                // Close completes the PDF before the using block disposes the stream.
                pdfDocument.Close();
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout: the group box is anchored on all four sides so the list grows
        /// with the dialog, and the buttons stay at the bottom right.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            groupBoxReports = new GroupBox();
            checkedListBoxReports = new CheckedListBox();
            buttonCreatePdf = new Button();
            buttonClose = new Button();
            groupBoxReports.SuspendLayout();
            SuspendLayout();
            groupBoxReports.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            groupBoxReports.Controls.Add(checkedListBoxReports);
            groupBoxReports.Location = new Point(12, 12);
            groupBoxReports.Name = "groupBoxReports";
            groupBoxReports.Size = new Size(360, 300);
            groupBoxReports.TabIndex = 1;
            groupBoxReports.TabStop = false;
            groupBoxReports.Text = "Summary Reports";
            checkedListBoxReports.CheckOnClick = true;
            checkedListBoxReports.IntegralHeight = false;
            checkedListBoxReports.Dock = DockStyle.Fill;
            checkedListBoxReports.Name = "checkedListBoxReports";
            checkedListBoxReports.TabIndex = 1;
            buttonCreatePdf.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            buttonCreatePdf.Location = new Point(216, 318);
            buttonCreatePdf.Name = "buttonCreatePdf";
            buttonCreatePdf.Size = new Size(75, 23);
            buttonCreatePdf.TabIndex = 2;
            buttonCreatePdf.Text = "Create PDF";
            buttonCreatePdf.UseVisualStyleBackColor = true;
            buttonCreatePdf.Click += buttonCreatePdf_Click;
            buttonClose.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            buttonClose.Location = new Point(297, 318);
            buttonClose.Name = "buttonClose";
            buttonClose.Size = new Size(75, 23);
            buttonClose.TabIndex = 3;
            buttonClose.Text = "Close";
            buttonClose.UseVisualStyleBackColor = true;
            buttonClose.Click += buttonClose_Click;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(384, 353);
            base.Controls.Add(groupBoxReports);
            base.Controls.Add(buttonCreatePdf);
            base.Controls.Add(buttonClose);
            base.Name = "SummaryReportsBuilderForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Summary Reports Builder";
            groupBoxReports.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
