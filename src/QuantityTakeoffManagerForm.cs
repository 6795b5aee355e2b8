/*
 * A Windows Forms dialog lets the user pick an alignment filter, select summary report definitions
 * loaded from XML, choose an output folder, and then write one Excel workbook per selected
 * definition. On load it fills the alignment list with "All" first, binds the definitions grid,
 * and derives a default calculations folder from the active drawing's path. The folder text box
 * gates both the Compute and Create PDF buttons, which are enabled only while its text names an
 * existing directory. Compute runs the takeoff once, turns it into summary rows, then filters,
 * summarizes and writes those rows for each selected report, and ends by showing either the sorted
 * list of created reports or the error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Civil.DatabaseServices;
using PELTELIN.CADD.Civil3D;
using PELTELIN.CADD.Reports;
using SummaryReportsBuilder;

namespace QuantityTakeoffManager
{
    public class QuantityTakeoffManagerForm : Form
    {
        /// <summary>
        /// Passed as the master workbook argument to CreateExcelSummaryReport for every generated
        /// report. Like the two paths below, it is built by plain concatenation, so
        /// LocalDirectoryReg must already end with a directory separator.
        /// </summary>
        public static string MasterSummaryReportFile = PELTELINAutoCADEnvironment.LocalDirectoryReg + @"Data\Pay Item Data\MasterSummaryReport.xlsx";

        /// <summary>
        /// Read on each form load by GetSummaryReportDefinitions to fill the report grid.
        /// </summary>
        private static string SummaryReportDefinitionsFile = PELTELINAutoCADEnvironment.LocalDirectoryReg + @"Data\Pay Item Data\SummaryReportDefinitions.xml";

        /// <summary>
        /// Handed to ComputeQuantityTakeoff on every Compute run.
        /// </summary>
        private string aecMergeFilePath = PELTELINAutoCADEnvironment.LocalDirectoryReg + @"Data\Pay Item Data\aecmerge.xml";

        private IContainer components;

        private Label label3;

        private GroupBox groupBox4;

        /// <summary>
        /// Each row is bound to one SummaryReportDefinition, which the handlers recover through
        /// DataBoundItem.
        /// </summary>
        private DataGridView dataGridViewSummaryReports;

        private Button buttonCreatePdf;

        private Button buttonInvert;

        private Button buttonDeselectAll;

        private Button buttonSelectAll;

        private GroupBox groupBox3;

        private CheckBox checkBoxOpenOutputFiles;

        private CheckBox checkBoxUpperCase;

        /// <summary>
        /// Checked by default; its state is passed to ComputeQuantityTakeoff as the flag for
        /// including referenced drawings.
        /// </summary>
        private CheckBox checkBoxIncludeReferrences;

        public Button btnOutputFileLocationLookup;

        private Label label2;

        /// <summary>
        /// The Text of this box is the output folder read by both Compute and Create PDF.
        /// </summary>
        private TextBox txtOutputFileLocation;

        private GroupBox groupBox1;

        private ComboBox comboBoxAlignments;

        private Button btnCompute;

        private Button btnClose;

        private DataGridViewTextBoxColumn reportNameDataGridViewTextBoxColumn;

        private DataGridViewTextBoxColumn sortOrderDataGridViewTextBoxColumn;

        private DataGridViewTextBoxColumn payItemsDataGridViewTextBoxColumn;

        private DataGridViewTextBoxColumn reportColumnsDataGridViewTextBoxColumn;

        private BindingSource summaryReportDefinitionBindingSource;

        private FolderBrowserDialog folderBrowserDialogOutput;

        /// <summary>
        /// InitializeComponent also attaches the Load handler, so the data loading in
        /// QuantityTakeoffManagerForm_Load runs before the form is first shown rather than in this
        /// constructor.
        /// </summary>
        public QuantityTakeoffManagerForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// InitializeDirectories runs last because setting the folder text fires TextChanged, which
        /// enables the action buttons. If it returns early, both buttons keep their disabled
        /// designer state until the user picks a folder.
        /// </summary>
        private void QuantityTakeoffManagerForm_Load(object sender, EventArgs e)
        {
            InitializeAlignmentsComboBox();
            InitializeSummaryReportsDataGridView();
            InitializeDirectories();
        }

        /// <summary>
        /// Items are cleared first so that repeated calls do not duplicate entries. Index 0 is
        /// always "All", which leaves SelectedItem non-null for btnCompute_Click.
        /// </summary>
        public void InitializeAlignmentsComboBox()
        {
            List<Alignment> alignments = Utilities.GetAlignments();
            comboBoxAlignments.Items.Clear();
            comboBoxAlignments.Items.Add("All");
            foreach (Alignment alignment in alignments)
            {
                comboBoxAlignments.Items.Add(alignment.Name);
            }
            comboBoxAlignments.SelectedIndex = 0;
        }

        private void InitializeSummaryReportsDataGridView()
        {
            SummaryReportDefinitions summaryReportDefinitions = SummaryReportDefinitions.GetSummaryReportDefinitions(SummaryReportDefinitionsFile);
            // The grid is then bound directly to the same ReportDefinitions list, so each row's
            // DataBoundItem is a SummaryReportDefinition.
            summaryReportDefinitionBindingSource.DataSource = summaryReportDefinitions.ReportDefinitions;
            dataGridViewSummaryReports.DataSource = summaryReportDefinitions.ReportDefinitions;
            // One bold style is shared by every row whose definition already lists at least one
            // pay item number. Rows with none keep the normal font, and Compute would find no
            // matching rows for them.
            DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
            dataGridViewCellStyle.Font = new Font(dataGridViewSummaryReports.Font, FontStyle.Bold);
            foreach (DataGridViewRow row in dataGridViewSummaryReports.Rows)
            {
                SummaryReportDefinition summaryReportDefinition = (SummaryReportDefinition)row.DataBoundItem;
                if (summaryReportDefinition.PayItems.PayItemNumbers.Count > 0)
                {
                    row.DefaultCellStyle = dataGridViewCellStyle;
                }
            }
            // Binding selects a row by default, so the selection is cleared here to make every
            // report choice explicit.
            dataGridViewSummaryReports.ClearSelection();
        }

        private void InitializeDirectories()
        {
            // For a saved drawing, Name holds the full path; an unsaved default drawing has no
            // folder to derive from, so the box stays empty.
            string documentName = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name;
            if (documentName == "Drawing1.dwg")
            {
                return;
            }
            // Example: with ProjectsDirectoryReg "P:\Projects\" and
            // "P:\Projects\Job1\Plans\road.dwg", relativePath becomes "Job1\Plans\road.dwg",
            // separatorIndex is 4, projectName is "Job1", and the folder is
            // "P:\Projects\Job1\calculations".
            string relativePath = documentName.Replace(PELTELINAutoCADEnvironment.ProjectsDirectoryReg, "");
            int separatorIndex = relativePath.IndexOf(Path.DirectorySeparatorChar);
            // No separator means the drawing is not inside a project subfolder, so no calculations
            // folder can be derived.
            if (separatorIndex < 0)
            {
                return;
            }
            string projectName = relativePath.Remove(separatorIndex);
            string calculationsDirectory = Path.Combine(PELTELINAutoCADEnvironment.ProjectsDirectoryReg, projectName, "calculations");
            // This assignment fires TextChanged; the folder is not created here, so the buttons
            // become enabled only if it already exists.
            txtOutputFileLocation.Text = calculationsDirectory;
            // Makes the browse dialog open at the same derived folder.
            folderBrowserDialogOutput.SelectedPath = calculationsDirectory;
        }

        private void buttonSelectAll_Click(object sender, EventArgs e)
        {
            dataGridViewSummaryReports.SelectAll();
        }

        private void buttonDeselectAll_Click(object sender, EventArgs e)
        {
            dataGridViewSummaryReports.ClearSelection();
        }

        /// <summary>
        /// Each row is toggled on its own, so a selection made of separate rows is inverted row by
        /// row.
        /// </summary>
        private void buttonInvert_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dataGridViewSummaryReports.Rows)
            {
                row.Selected = !row.Selected;
            }
        }

        /// <summary>
        /// This is the only check on the output path: a green colour and enabled buttons mean the
        /// directory existed when the text last changed.
        /// </summary>
        private void txtOutputFileLocation_TextChanged(object sender, EventArgs e)
        {
            if (Directory.Exists(txtOutputFileLocation.Text))
            {
                btnCompute.Enabled = true;
                buttonCreatePdf.Enabled = true;
                txtOutputFileLocation.ForeColor = Color.Green;
            }
            else
            {
                btnCompute.Enabled = false;
                buttonCreatePdf.Enabled = false;
                txtOutputFileLocation.ForeColor = Color.Red;
            }
        }

        /// <summary>
        /// Cancelling leaves the text unchanged, while OK sends the new path through TextChanged
        /// validation.
        /// </summary>
        private void btnOutputFileLocationLookup_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialogOutput.ShowDialog() == DialogResult.OK)
            {
                txtOutputFileLocation.Text = folderBrowserDialogOutput.SelectedPath;
            }
        }

        /// <summary>
        /// The builder dialog receives the current folder text and is disposed as soon as it
        /// closes.
        /// </summary>
        private void buttonCreatePdf_Click(object sender, EventArgs e)
        {
            using (var summaryReportsBuilderForm = new SummaryReportsBuilderForm(txtOutputFileLocation.Text))
            {
                summaryReportsBuilderForm.ShowDialog();
            }
        }


        private void btnCompute_Click(object sender, EventArgs e)
        {
            // Holds either "All" or one alignment name, and it is passed unchanged to
            // ComputeQuantityTakeoff as the filter.
            var alignmentFilter = comboBoxAlignments.SelectedItem.ToString();
            // Updated as each report starts so the error message can name it; it is still empty if
            // the failure happens before the loop.
            var reportName = "";
            List<string> createdReports = new List<string>();
            bool includeReferencedXrefs = checkBoxIncludeReferrences.Checked;
            bool appendNote = false;
            bool openOutputFiles = checkBoxOpenOutputFiles.Checked;
            // Cleared on every path that must not show the success box (no selection, Cancel, or
            // an exception), because the finally block runs on all of them.
            bool showSuccessMessage = true;

            try
            {
                if (dataGridViewSummaryReports.SelectedRows.Count <= 0)
                {
                    MessageBox.Show("Please Select Desired Summary Report(s).", "Compute Quantity Takeoff", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    showSuccessMessage = false;
                }
                else if (MessageBox.Show("You are about to generate Quantity Summary Report(s).\n\nThis will replace existing reports in the output directory.\n\nPlease press Ok to continue...", "Quantity Takeoff Manager", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel)
                {
                    showSuccessMessage = false;
                }
                else
                {
                    Cursor.Current = Cursors.WaitCursor;
                    QuantityTakeoffData quantityTakeoffData = new QuantityTakeoffData();

                    // The takeoff is computed once and fills quantityTakeoffData, which every
                    // selected report then shares.
                    QuantityTakeoffManager.ComputeQuantityTakeoff(alignmentFilter, includeReferencedXrefs, quantityTakeoffData, aecMergeFilePath);

                    List<SummaryTableData> summaryTableData = SummaryTableDataLoader.GetSummaryTableData(quantityTakeoffData, appendNote);
                    foreach (DataGridViewRow selectedRow in dataGridViewSummaryReports.SelectedRows)
                    {
                        SummaryReportDefinition summaryReportDefinition = (SummaryReportDefinition)selectedRow.DataBoundItem;
                        reportName = summaryReportDefinition.ReportName;
                        // Duplicate numbers are removed. For example, "101", "101", "205" gives
                        // ["101", "205"], and only summary rows whose PayItemNumber is in that
                        // list are kept, in their original order.
                        List<string> payItemNumbers = (from item in summaryReportDefinition.PayItems.PayItemNumbers
                                                       select item.Number).Distinct().ToList();
                        List<SummaryTableData> reportData = new List<SummaryTableData>();
                        foreach (SummaryTableData summaryRow in summaryTableData)
                        {
                            if (payItemNumbers.Contains(summaryRow.PayItemNumber))
                            {
                                reportData.Add(summaryRow);
                            }
                        }
                        string reportFilePath = "";
                        // The steps run in a fixed order: summarize the filtered rows, write the
                        // workbook, then hide columns in the file just written, so
                        // HideUnusedColumns must follow the creation step.
                        List<SummaryTableData> summarizedData = ExcelUtilities.SummarizeReportData(summaryReportDefinition, reportData);
                        // The report name is used as the file name, so "Earthwork" becomes
                        // "<folder>\Earthwork.xlsx".
                        reportFilePath = Path.Combine(txtOutputFileLocation.Text, summaryReportDefinition.ReportName + ".xlsx");
                        ExcelUtilities.CreateExcelSummaryReport(summaryReportDefinition, summarizedData, MasterSummaryReportFile, reportFilePath);
                        ExcelUtilities.HideUnusedColumns(summaryReportDefinition, reportFilePath);
                        if (openOutputFiles)
                        {
                            ExcelUtilities.OpenExcelSpreadsheet(reportFilePath);
                        }
                        // A name is added only after its workbook has been written and, if
                        // requested, opened.
                        createdReports.Add(reportName);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception ends the loop, so workbooks written before it remain on disk but
                // are not listed.
                MessageBox.Show("Unable to Create Quantity Summary Report:\n\n" + reportName + "\n\nError: " + ex.Message, "Quantity Takeoff Manager", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                showSuccessMessage = false;
            }
            finally
            {
                if (showSuccessMessage)
                {
                    // Names are sorted alphabetically and each one is placed on its own line under
                    // the heading.
                    createdReports.Sort();
                    string reportList = "";
                    foreach (string createdReport in createdReports)
                    {
                        reportList = reportList + "\n" + createdReport;
                    }
                    MessageBox.Show("Quantity Summary Report(s) Successfully Created:\n" + reportList, "Quantity Takeoff Manager", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                // Resets the wait cursor on every exit path, including the early validation
                // returns.
                Cursor.Current = Cursors.Default;
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The container disposes components registered with it, such as the binding source;
        /// base.Dispose releases the form's controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout with behaviour that matters. Compute and Create PDF start disabled. The
        /// grid is read-only, uses full-row selection, does not auto-generate columns and shows
        /// only ReportName. Include references starts checked, while the upper-case box is hidden
        /// and disabled. The Load event is attached here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            label3 = new Label();
            groupBox4 = new GroupBox();
            dataGridViewSummaryReports = new DataGridView();
            reportNameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            sortOrderDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            payItemsDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            reportColumnsDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            summaryReportDefinitionBindingSource = new BindingSource(components);
            buttonCreatePdf = new Button();
            buttonInvert = new Button();
            buttonDeselectAll = new Button();
            buttonSelectAll = new Button();
            groupBox3 = new GroupBox();
            checkBoxOpenOutputFiles = new CheckBox();
            checkBoxUpperCase = new CheckBox();
            checkBoxIncludeReferrences = new CheckBox();
            btnOutputFileLocationLookup = new Button();
            label2 = new Label();
            txtOutputFileLocation = new TextBox();
            groupBox1 = new GroupBox();
            comboBoxAlignments = new ComboBox();
            btnCompute = new Button();
            btnClose = new Button();
            folderBrowserDialogOutput = new FolderBrowserDialog();
            groupBox4.SuspendLayout();
            ((ISupportInitialize)dataGridViewSummaryReports).BeginInit();
            ((ISupportInitialize)summaryReportDefinitionBindingSource).BeginInit();
            groupBox3.SuspendLayout();
            groupBox1.SuspendLayout();
            SuspendLayout();
            label3.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            label3.AutoSize = true;
            label3.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            label3.Location = new Point(275, 581);
            label3.Name = "label3";
            label3.Size = new Size(142, 13);
            label3.TabIndex = 21;
            label3.Text = "Auto-Populated Reports";
            groupBox4.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            groupBox4.Controls.Add(dataGridViewSummaryReports);
            groupBox4.Location = new Point(13, 65);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new Size(410, 510);
            groupBox4.TabIndex = 2;
            groupBox4.TabStop = false;
            groupBox4.Text = "Summary Reports";
            dataGridViewSummaryReports.AllowUserToAddRows = false;
            dataGridViewSummaryReports.AllowUserToDeleteRows = false;
            dataGridViewSummaryReports.AllowUserToResizeRows = false;
            dataGridViewSummaryReports.AutoGenerateColumns = false;
            dataGridViewSummaryReports.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewSummaryReports.ColumnHeadersVisible = false;
            dataGridViewSummaryReports.Columns.AddRange(reportNameDataGridViewTextBoxColumn, sortOrderDataGridViewTextBoxColumn, payItemsDataGridViewTextBoxColumn, reportColumnsDataGridViewTextBoxColumn);
            dataGridViewSummaryReports.DataSource = summaryReportDefinitionBindingSource;
            dataGridViewSummaryReports.Dock = DockStyle.Fill;
            dataGridViewSummaryReports.Location = new Point(3, 16);
            dataGridViewSummaryReports.Name = "dataGridViewSummaryReports";
            dataGridViewSummaryReports.ReadOnly = true;
            dataGridViewSummaryReports.RowHeadersVisible = false;
            dataGridViewSummaryReports.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridViewSummaryReports.Size = new Size(404, 491);
            dataGridViewSummaryReports.TabIndex = 1;
            reportNameDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            reportNameDataGridViewTextBoxColumn.DataPropertyName = "ReportName";
            reportNameDataGridViewTextBoxColumn.HeaderText = "ReportName";
            reportNameDataGridViewTextBoxColumn.Name = "reportNameDataGridViewTextBoxColumn";
            reportNameDataGridViewTextBoxColumn.ReadOnly = true;
            sortOrderDataGridViewTextBoxColumn.DataPropertyName = "SortOrder";
            sortOrderDataGridViewTextBoxColumn.HeaderText = "SortOrder";
            sortOrderDataGridViewTextBoxColumn.Name = "sortOrderDataGridViewTextBoxColumn";
            sortOrderDataGridViewTextBoxColumn.ReadOnly = true;
            sortOrderDataGridViewTextBoxColumn.Visible = false;
            payItemsDataGridViewTextBoxColumn.DataPropertyName = "PayItems";
            payItemsDataGridViewTextBoxColumn.HeaderText = "PayItems";
            payItemsDataGridViewTextBoxColumn.Name = "payItemsDataGridViewTextBoxColumn";
            payItemsDataGridViewTextBoxColumn.ReadOnly = true;
            payItemsDataGridViewTextBoxColumn.Visible = false;
            reportColumnsDataGridViewTextBoxColumn.DataPropertyName = "ReportColumns";
            reportColumnsDataGridViewTextBoxColumn.HeaderText = "ReportColumns";
            reportColumnsDataGridViewTextBoxColumn.Name = "reportColumnsDataGridViewTextBoxColumn";
            reportColumnsDataGridViewTextBoxColumn.ReadOnly = true;
            reportColumnsDataGridViewTextBoxColumn.Visible = false;
            summaryReportDefinitionBindingSource.DataSource = typeof(SummaryReportDefinition);
            buttonCreatePdf.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            buttonCreatePdf.Enabled = false;
            buttonCreatePdf.Location = new Point(267, 726);
            buttonCreatePdf.Name = "buttonCreatePdf";
            buttonCreatePdf.Size = new Size(75, 23);
            buttonCreatePdf.TabIndex = 8;
            buttonCreatePdf.Text = "Create PDF";
            buttonCreatePdf.UseVisualStyleBackColor = true;
            buttonCreatePdf.Click += buttonCreatePdf_Click;
            buttonInvert.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            buttonInvert.Location = new Point(175, 581);
            buttonInvert.Name = "buttonInvert";
            buttonInvert.Size = new Size(75, 23);
            buttonInvert.TabIndex = 5;
            buttonInvert.Text = "Invert";
            buttonInvert.UseVisualStyleBackColor = true;
            buttonInvert.Click += buttonInvert_Click;
            buttonDeselectAll.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            buttonDeselectAll.Location = new Point(94, 581);
            buttonDeselectAll.Name = "buttonDeselectAll";
            buttonDeselectAll.Size = new Size(75, 23);
            buttonDeselectAll.TabIndex = 4;
            buttonDeselectAll.Text = "Deselect All";
            buttonDeselectAll.UseVisualStyleBackColor = true;
            buttonDeselectAll.Click += buttonDeselectAll_Click;
            buttonSelectAll.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            buttonSelectAll.Location = new Point(13, 581);
            buttonSelectAll.Name = "buttonSelectAll";
            buttonSelectAll.Size = new Size(75, 23);
            buttonSelectAll.TabIndex = 3;
            buttonSelectAll.Text = "Select All";
            buttonSelectAll.UseVisualStyleBackColor = true;
            buttonSelectAll.Click += buttonSelectAll_Click;
            groupBox3.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            groupBox3.Controls.Add(checkBoxOpenOutputFiles);
            groupBox3.Controls.Add(checkBoxUpperCase);
            groupBox3.Controls.Add(checkBoxIncludeReferrences);
            groupBox3.Controls.Add(btnOutputFileLocationLookup);
            groupBox3.Controls.Add(label2);
            groupBox3.Controls.Add(txtOutputFileLocation);
            groupBox3.Location = new Point(12, 610);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new Size(410, 110);
            groupBox3.TabIndex = 6;
            groupBox3.TabStop = false;
            groupBox3.Text = "Output Options";
            checkBoxOpenOutputFiles.AutoSize = true;
            checkBoxOpenOutputFiles.Location = new Point(6, 84);
            checkBoxOpenOutputFiles.Name = "checkBoxOpenOutputFiles";
            checkBoxOpenOutputFiles.Size = new Size(117, 17);
            checkBoxOpenOutputFiles.TabIndex = 5;
            checkBoxOpenOutputFiles.Text = "Open Output File(s)";
            checkBoxOpenOutputFiles.UseVisualStyleBackColor = true;
            checkBoxUpperCase.AutoSize = true;
            checkBoxUpperCase.Enabled = false;
            checkBoxUpperCase.Location = new Point(256, 61);
            checkBoxUpperCase.Name = "checkBoxUpperCase";
            checkBoxUpperCase.Size = new Size(117, 17);
            checkBoxUpperCase.TabIndex = 4;
            checkBoxUpperCase.TabStop = false;
            checkBoxUpperCase.Text = "Output Upper Case";
            checkBoxUpperCase.UseVisualStyleBackColor = true;
            checkBoxUpperCase.Visible = false;
            checkBoxIncludeReferrences.AutoSize = true;
            checkBoxIncludeReferrences.Checked = true;
            checkBoxIncludeReferrences.CheckState = CheckState.Checked;
            checkBoxIncludeReferrences.Location = new Point(6, 61);
            checkBoxIncludeReferrences.Name = "checkBoxIncludeReferrences";
            checkBoxIncludeReferrences.Size = new Size(163, 17);
            checkBoxIncludeReferrences.TabIndex = 3;
            checkBoxIncludeReferrences.Text = "Include External Referrences";
            checkBoxIncludeReferrences.UseVisualStyleBackColor = true;
            btnOutputFileLocationLookup.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            btnOutputFileLocationLookup.Location = new Point(379, 33);
            btnOutputFileLocationLookup.Name = "btnOutputFileLocationLookup";
            btnOutputFileLocationLookup.Size = new Size(24, 23);
            btnOutputFileLocationLookup.TabIndex = 2;
            btnOutputFileLocationLookup.Text = "...";
            btnOutputFileLocationLookup.UseVisualStyleBackColor = true;
            btnOutputFileLocationLookup.Click += btnOutputFileLocationLookup_Click;
            label2.AutoSize = true;
            label2.Location = new Point(6, 18);
            label2.Name = "label2";
            label2.Size = new Size(105, 13);
            label2.TabIndex = 1;
            label2.Text = "File Output Location:";
            txtOutputFileLocation.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            txtOutputFileLocation.Location = new Point(6, 35);
            txtOutputFileLocation.Name = "txtOutputFileLocation";
            txtOutputFileLocation.Size = new Size(367, 20);
            txtOutputFileLocation.TabIndex = 1;
            txtOutputFileLocation.TextChanged += txtOutputFileLocation_TextChanged;
            groupBox1.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            groupBox1.Controls.Add(comboBoxAlignments);
            groupBox1.Location = new Point(13, 12);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(410, 47);
            groupBox1.TabIndex = 1;
            groupBox1.TabStop = false;
            groupBox1.Text = "Alignment Options";
            comboBoxAlignments.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            comboBoxAlignments.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxAlignments.FormattingEnabled = true;
            comboBoxAlignments.ItemHeight = 13;
            comboBoxAlignments.Location = new Point(3, 20);
            comboBoxAlignments.Name = "comboBoxAlignments";
            comboBoxAlignments.Size = new Size(398, 21);
            comboBoxAlignments.TabIndex = 1;
            btnCompute.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            btnCompute.Enabled = false;
            btnCompute.Location = new Point(186, 726);
            btnCompute.Name = "btnCompute";
            btnCompute.Size = new Size(75, 23);
            btnCompute.TabIndex = 7;
            btnCompute.Text = "Compute";
            btnCompute.UseVisualStyleBackColor = true;
            btnCompute.Click += btnCompute_Click;
            btnClose.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            btnClose.Location = new Point(348, 726);
            btnClose.Name = "btnClose";
            btnClose.RightToLeft = RightToLeft.No;
            btnClose.Size = new Size(75, 23);
            btnClose.TabIndex = 9;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += btnClose_Click;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(434, 761);
            base.Controls.Add(label3);
            base.Controls.Add(groupBox4);
            base.Controls.Add(buttonCreatePdf);
            base.Controls.Add(buttonInvert);
            base.Controls.Add(buttonDeselectAll);
            base.Controls.Add(buttonSelectAll);
            base.Controls.Add(groupBox3);
            base.Controls.Add(groupBox1);
            base.Controls.Add(btnCompute);
            base.Controls.Add(btnClose);
            base.Name = "QuantityTakeoffManagerForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Quantity Takeoff Manager";
            Load += QuantityTakeoffManagerForm_Load;
            groupBox4.ResumeLayout(false);
            ((ISupportInitialize)dataGridViewSummaryReports).EndInit();
            ((ISupportInitialize)summaryReportDefinitionBindingSource).EndInit();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
