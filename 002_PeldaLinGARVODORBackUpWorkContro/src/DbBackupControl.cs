// 数据备份与恢复：工作台菜单装载的界面。
// Written for the missing backup control that shows FrmDbFileList: backup copies the database
// file (DBFileOpeGlobalInfo.GetDBBackupFile) into the backup folder and adds the restore point to
// DBBackupLog.xml through LogOperation; restore lets the user pick a restore point with
// FrmDbFileList and copies that file back over the database file.
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using PeldaLin.IEDP.BaseClasses;

namespace PeldaLin.GARVODOR.BackUpWorkControl
{
    /// <summary>数据备份与恢复界面</summary>
    public class DbBackupControl : UserControl
    {
        private Button btnBackup;
        private Button btnRestore;

        public DbBackupControl()
        {
            InitializeComponent();
        }

        #region 备份
        /// <summary>
        /// Copies the database file into the backup folder, logs the copy, and ends with exactly
        /// one message box, for success or for failure.
        /// </summary>
        private void btnBackup_Click(object sender, EventArgs e)
        {
            // Current dir and backup dir are joined with backslashes; the prefix, time and
            // extension parts then run together with no separator.
            string path = DBFileOpeGlobalInfo.GetCurrentDir + "\\" + DBFileOpeGlobalInfo.GetBackupDir + "\\"
                + DBFileOpeGlobalInfo.GetPreName + DBFileOpeGlobalInfo.GetNowTime + DBFileOpeGlobalInfo.GetFileExtendName;

            FrmBackupProgress progress = new FrmBackupProgress();
            progress.Show(this);
            // Refresh paints the modeless form now, since the copy below blocks the UI thread
            // until it ends.
            progress.Refresh();
            try
            {
                // Runs before the copy, which fails if the target folder does not exist.
                DBFileOpeGlobalInfo.CreateBackupDir();
                // Overwrite is true, so a file already at this path is replaced.
                File.Copy(DBFileOpeGlobalInfo.GetDBBackupFile, path, true);

                BACKUPLOGDATABASELOG log = new BACKUPLOGDATABASELOG();
                log.DATETIME = DateTime.Now;
                // The flag is set with the value, marking DATETIME as present in the record.
                log.DATETIMESpecified = true;
                log.PATH = path;
                ArrayList lst = new ArrayList();
                lst.Add(log);
                LogOperation operation = Singleton<LogOperation>.Instance;
                operation.WriteLog(operation.GetNewAndOldLog(lst));
                LogOperation.DoDataBaseLog("数据备份成功：" + path);
            }
            catch (Exception exp)
            {
                // Any failure in the copy or the logging comes here; the progress form closes
                // before the modal error box, and returning skips the success box.
                progress.Close();
                MessageBox.Show("数据备份失败！" + exp.Message, "错误！", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            progress.Close();
            MessageBox.Show("数据备份成功！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
        #endregion

        #region 恢复
        private void btnRestore_Click(object sender, EventArgs e)
        {
            string path;
            // The dialog is disposed once its chosen file name is read; Cancel returns with the
            // database untouched.
            using (FrmDbFileList frm = new FrmDbFileList())
            {
                if (frm.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                path = frm.GetFileName;
            }

            try
            {
                // Overwrites the live database file with the chosen backup.
                File.Copy(path, DBFileOpeGlobalInfo.GetDBBackupFile, true);
                LogOperation.DoDataBaseLog("数据恢复成功：" + path);
            }
            catch (Exception exp)
            {
                MessageBox.Show("数据恢复失败！" + exp.Message, "错误！", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            MessageBox.Show("数据恢复成功！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
        #endregion

        #region 界面布局
        private void InitializeComponent()
        {
            this.btnBackup = new Button();
            this.btnRestore = new Button();
            this.SuspendLayout();

            this.btnBackup.Location = new System.Drawing.Point(24, 24);
            this.btnBackup.Size = new System.Drawing.Size(120, 30);
            this.btnBackup.Name = "btnBackup";
            this.btnBackup.Text = "数据备份(&B)";
            this.btnBackup.Click += new EventHandler(this.btnBackup_Click);

            this.btnRestore.Location = new System.Drawing.Point(160, 24);
            this.btnRestore.Size = new System.Drawing.Size(120, 30);
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Text = "数据恢复(&R)";
            this.btnRestore.Click += new EventHandler(this.btnRestore_Click);

            this.Controls.Add(this.btnBackup);
            this.Controls.Add(this.btnRestore);
            this.Name = "DbBackupControl";
            this.Size = new System.Drawing.Size(600, 400);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
