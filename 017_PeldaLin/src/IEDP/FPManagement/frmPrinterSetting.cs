/*
 * Lets the user pick an installed printer before printing and makes it the Windows default printer
 * through SetDefaultPrinter in winspool.drv. Load records the current default in
 * oldDefaultPrintName and preselects it. OK sets the new default and raises blPrintFlag, while
 * Cancel closes with the flag still false. Callers read both properties after the dialog closes.
 */
using System;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 选择打印机：所选打印机设为默认打印机，并记下原默认打印机以便打印后恢复
    /// </summary>
    public class frmPrinterSetting : Form
    {
        private ComboBox cmbPrinter;
        private Label label1;
        private Button btnOK;
        private Button btnCancel;
        private string oldDefaultPrintName = string.Empty;
        private bool blPrintFlag = false;

        [DllImport("winspool.drv", EntryPoint = "SetDefaultPrinter")]
        private static extern bool SetDefaultPrinter(string printerName);

        public frmPrinterSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 原默认打印机
        /// </summary>
        public string OldDefaultPrintName
        {
            get { return oldDefaultPrintName; }
        }

        /// <summary>
        /// 是否确定打印
        /// </summary>
        public bool BlPrintFlag
        {
            get { return blPrintFlag; }
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.cmbPrinter = new ComboBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Size = new System.Drawing.Size(60, 20);
            this.label1.Text = "打印机：";
            this.cmbPrinter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbPrinter.Location = new System.Drawing.Point(75, 12);
            this.cmbPrinter.Size = new System.Drawing.Size(250, 20);
            this.cmbPrinter.Name = "cmbPrinter";
            this.btnOK.Location = new System.Drawing.Point(169, 48);
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "打印(&P)";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Location = new System.Drawing.Point(250, 48);
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(340, 84);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbPrinter);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "frmPrinterSetting";
            this.Text = "打印机设置";
            this.Load += new EventHandler(this.frmPrinterSetting_Load);
            this.ResumeLayout(false);
        }

        private void frmPrinterSetting_Load(object sender, EventArgs e)
        {
            // A new PrinterSettings names the current default printer, so this is recorded before
            // anything is changed.
            oldDefaultPrintName = new PrinterSettings().PrinterName;
            foreach (string name in PrinterSettings.InstalledPrinters)
            {
                cmbPrinter.Items.Add(name);
            }
            cmbPrinter.SelectedItem = oldDefaultPrintName;
            // If the default printer is not in the installed list, the first printer is chosen.
            // With no printers the box stays empty, and OK only shows a warning.
            if (cmbPrinter.SelectedIndex < 0 && cmbPrinter.Items.Count > 0)
            {
                cmbPrinter.SelectedIndex = 0;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (cmbPrinter.SelectedItem == null)
            {
                MessageBox.Show("请选择打印机！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            SetDefaultPrinter(cmbPrinter.SelectedItem.ToString());
            blPrintFlag = true;
            this.Close();
        }
    }
}
