/*
 * Shows one taxpayer's common invoice items in an editable grid and saves edits back to
 * IEDP_FP_CYKPXMSZ. On load, InitData fills dsKPXM and binds its first table to the grid. Add,
 * delete, edit and Excel import all change that table only, marking rows Added, Modified or
 * Deleted. Only btnSave_Click writes these changes, after CheckValid passes, and then reloads from
 * the database. The exit button runs the same validate-then-save path before closing the control.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.FPManagement
{
	public partial class CYKPXMWH : UserControl
	{
		/// <summary>
		/// Holds the table the grid is bound to; InitData replaces it on every load and after each
		/// successful save.
		/// </summary>
		private DataSet dsKPXM = null;

		private DataProviderService dps = Singleton<DataProviderService>.Instance;

		public CYKPXMWH()
		{
			this.InitializeComponent();
			// Must run after InitializeComponent, since it fills repositoryItemImageComboBox1,
			// which the industry column uses to show names for the HYFL_DM codes stored in each
			// row.
			this.InitHY();
		}

		private void InitHY()
		{
			this.dsHY = FPManage.GetHY();
			if (this.dsHY != null)
			{
				// Each industry row becomes one combo item pairing its code with its display name;
				// if GetHY returns null, the list stays empty.
				for (int i = 0; i < this.dsHY.Tables[0].Rows.Count; i++)
				{
					ImageComboBoxItem item = new ImageComboBoxItem();
					DataRow dr = this.dsHY.Tables[0].Rows[i];
					item.Description = dr["HYFL_MC"].ToString();
					item.Value = dr["HYFL_DM"];
					this.repositoryItemImageComboBox1.Items.Add(item);
				}
			}
		}

		private void gridView1_CustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e)
		{
			// Negative handles are the header cell, which gets a caption; data rows are numbered
			// from 1, so handle 0 shows "1".
			if (e.RowHandle < 0)
			{
				e.Info.DisplayText = "序号";
			}
			else
			{
				e.Info.DisplayText = (e.RowHandle + 1).ToString();
			}
		}

		private void CYKPXMWH_Load(object sender, EventArgs e)
		{
			this.InitData();
		}

		private void InitData()
		{
			// Single quotes in the taxpayer key are doubled before it is put into the SQL literal.
			string nsrdzdah = EnterpriseInfo.CurrentNSRDZDAH == null ? null : EnterpriseInfo.CurrentNSRDZDAH.ToString().Replace("'", "''");
			// The inner join loads only rows whose HYFL_DM has a match in IEDP_DM_HY.
			string txtWhere = "select b.* from IEDP_FP_CYKPXMSZ b inner join  IEDP_DM_HY a on a.[HYFL_DM]=b.HYFL_DM  where NSRDZDAH='" + nsrdzdah + "'";
			this.dsKPXM = this.dps.QueryDataWithoutTranscation(txtWhere);
			if (this.dsKPXM == null)
			{
				// On a failed query the grid keeps its previous data source, but dsKPXM is now
				// null.
				MessageBox.Show("查询常用劳务信息错误！", "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			else
			{
				this.gridControl1.DataSource = this.dsKPXM.Tables[0];
			}
		}

		private bool CheckValid()
		{
			// Deleted rows are still counted here, so strOperCode keeps one slot per row index and
			// deleted slots stay null.
			int nRowCount = this.dsKPXM.Tables[0].Rows.Count;
			if (nRowCount > 0)
			{
				string[] strOperCode = new string[nRowCount];
				string strTemp = "";
				for (int i = 0; i < nRowCount; i++)
				{
					if (this.dsKPXM.Tables[0].Rows[i].RowState != DataRowState.Deleted)
					{
						strTemp = this.dsKPXM.Tables[0].Rows[i]["KPXM"].ToString();
						if (string.IsNullOrEmpty(strTemp))
						{
							MessageBox.Show("劳务名称不能为空！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							this.gridView1.FocusedRowHandle = i;
							return false;
						}
						if (string.IsNullOrEmpty(this.dsKPXM.Tables[0].Rows[i]["HYFL_DM"].ToString()))
						{
							MessageBox.Show("行业名称不能为空！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							this.gridView1.FocusedRowHandle = i;
							return false;
						}
						if (string.IsNullOrEmpty(this.dsKPXM.Tables[0].Rows[i]["YXBZ"].ToString()))
						{
							MessageBox.Show("是否有效不能为空！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							this.gridView1.FocusedRowHandle = i;
							return false;
						}
						else
						{
							strOperCode[i] = strTemp;
						}
					}
				}
				// Compares every pair of names, skipping null (deleted) slots; the match is exact,
				// so "A" and "A " count as different names.
				for (int i = 0; i < strOperCode.Length; i++)
				{
					strTemp = strOperCode[i];
					if (strTemp != null)
					{
						for (int j = i + 1; j < strOperCode.Length; j++)
						{
							if (strTemp == strOperCode[j])
							{
								// Moves the binding position and the grid focus to the later
								// duplicate, so the user sees the second copy.
								this.BindingContext[this.dsKPXM, this.dsKPXM.Tables[0].ToString()].Position = j;
								MessageBox.Show(this, "劳务名称不能重复！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								this.gridView1.FocusedRowHandle = j;
								return false;
							}
						}
					}
				}
			}
			return true;
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			// A new row gets the current taxpayer key and starts as valid; the user fills in name,
			// industry, unit, price and spec in the grid.
			DataRow newRow = this.dsKPXM.Tables[0].NewRow();
			newRow["NSRDZDAH"] = EnterpriseInfo.CurrentNSRDZDAH;
			newRow["YXBZ"] = true;
			this.dsKPXM.Tables[0].Rows.Add(newRow);
		}

		private void btnDel_Click(object sender, EventArgs e)
		{
			if (this.gridView1.FocusedRowHandle < 0)
			{
				return;
			}
			// Under ADO.NET, deleting a row that was added but never saved removes it at once,
			// while a loaded row is only marked Deleted until the next save.
			this.gridView1.GetDataRow(this.gridView1.FocusedRowHandle).Delete();
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			if (!this.CheckValid())
			{
				return;
			}
			if (this.dsKPXM.HasChanges())
			{
				// GetChanges keeps only Added, Modified and Deleted rows, so Update gets just
				// those rows for IEDP_FP_CYKPXMSZ.
				DataSet dsChanges = this.dsKPXM.GetChanges();
				if (this.dps.Update(dsChanges, "IEDP_FP_CYKPXMSZ"))
				{
					MessageBox.Show("保存成功！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					int rowhandle = this.gridView1.FocusedRowHandle;
					// Reloading clears the change flags, and the saved row handle puts focus back
					// at the same position.
					this.InitData();
					this.gridView1.FocusedRowHandle = rowhandle;
				}
				else
				{
					MessageBox.Show("保存失败！", "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			else
			{
				MessageBox.Show("没有需要保存的数据！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		private void btnExit_Click(object sender, EventArgs e)
		{
			if (this.dsKPXM != null && this.dsKPXM.HasChanges())
			{
				if (MessageBox.Show("数据已经修改，是否保存？", "提示信息", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					// If validation fails the control stays open so the user can fix the row.
					// Otherwise it closes once the save handler has written the changes.
					if (this.CheckValid())
					{
						// btnSave_Click runs CheckValid again and reloads on success; a failed
						// save leaves changes pending, and the control stays open.
						this.btnSave_Click(null, null);
						// A null dsKPXM means the reload after saving failed; in that case the
						// control closes too.
						if (this.dsKPXM == null || !this.dsKPXM.HasChanges())
						{
							EdpWorkbench.Close(this);
						}
						return;
					}
				}
				else
				{
					EdpWorkbench.Close(this);
					return;
				}
			}
			else
			{
				EdpWorkbench.Close(this);
			}
		}

		private void gridView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			if (e.Column.Name == "DJ")
			{
				string strValue = this.gridView1.GetDataRow(this.gridView1.FocusedRowHandle)["DJ"].ToString();
				// An empty price becomes 0; other values use Math.Round's default to-even rule, so
				// 12.345 becomes 12.34 and 12.355 becomes 12.36.
				decimal rValue = string.IsNullOrEmpty(strValue) ? 0m : Math.Round(Convert.ToDecimal(strValue), 2);
				this.gridView1.GetDataRow(this.gridView1.FocusedRowHandle)["DJ"] = rValue.ToString();
			}
		}

		private void openFileDialog1_FileOk(object sender, CancelEventArgs e)
		{
			string filename = this.openFileDialog1.FileName;
			// The extension is taken from the text after the last backslash and its last dot, then
			// lowercased, so "C:\d\items.XLSX" gives ".xlsx".
			string extension = filename.Substring(filename.LastIndexOf("\\") + 1);
			extension = extension.Substring(extension.LastIndexOf("."));
			extension = extension.ToLower();
			if (extension != ".xls" && extension != ".xlsx")
			{
				MessageBox.Show("请选择excel文件");
			}
			else
			{
				ExportExcel export = new ExportExcel();
				DataSet ds = export.ConvertExcelToDataSet(filename);
				DataTable dt = ds == null || ds.Tables.Count == 0 ? null : ds.Tables[0];
				if (dt == null)
				{
					MessageBox.Show("请检查excel文件");
				}
				else
				{
					try
					{
						for (int i = 0; i < dt.Rows.Count; i++)
						{
							DataRow dr = this.dsKPXM.Tables[0].NewRow();
							dr["NSRDZDAH"] = EnterpriseInfo.CurrentNSRDZDAH;
							// Only "是" and "否" set YXBZ; any other value leaves it empty, and
							// CheckValid then rejects the row on save.
							if (dt.Rows[i]["是否有效"].ToString().Trim() == "是")
							{
								dr["YXBZ"] = "True";
							}
							else if (dt.Rows[i]["是否有效"].ToString().Trim() == "否")
							{
								dr["YXBZ"] = "False";
							}
							dr["KPXM"] = dt.Rows[i]["项目名称"].ToString();
							string hymc = dt.Rows[i]["行业名称"].ToString();
							// The industry name from the sheet is turned back into its code by
							// looking it up by name.
							dr["HYFL_DM"] = FPManage.GetHydmByHymc(hymc);
							dr["JLDW"] = dt.Rows[i]["单位"].ToString();
							dr["DJ"] = dt.Rows[i]["单价"].ToString();
							dr["GG"] = dt.Rows[i]["规格型号/等级"].ToString();
							this.dsKPXM.Tables[0].Rows.Add(dr);
						}
						MessageBox.Show("导入成功,请保存！");
					}
					catch (Exception)
					{
						// Rows added before the exception stay in the table and are still pending.
						MessageBox.Show("数据格式不正确，请检查模板！");
					}
				}
			}
		}

		private void btCheckIn_Click(object sender, EventArgs e)
		{
			this.openFileDialog1.ShowDialog();
		}

		private void btCheckOut_Click(object sender, EventArgs e)
		{
			bool flag = false;
			// DataRowCount counts only the rows the grid shows, so rows that were deleted but not
			// yet saved are not exported.
			flag = (this.gridView1.DataRowCount > 0);
			if (flag)
			{
				string filename = string.Empty;
				string suggestedFileName = string.Empty;
				string strSInfo = "导出到 ...Microsoft Excel Document";
				// The suggested name adds the year and a two-digit month, so month 3 becomes "03".
				suggestedFileName = "常用劳务信息" + DateTime.Now.Year.ToString() + string.Format("{0:D2}", DateTime.Now.Month) + ".xls";
				SaveFileDialog dlgSaveFileDialog = new SaveFileDialog();
				dlgSaveFileDialog.RestoreDirectory = true;
				dlgSaveFileDialog.Title = strSInfo;
				dlgSaveFileDialog.FileName = suggestedFileName;
				dlgSaveFileDialog.Filter = "Micorsoft Excel|*.xls";
				if (dlgSaveFileDialog.ShowDialog() == DialogResult.OK)
				{
					filename = dlgSaveFileDialog.FileName;
				}
				// Cancelling the dialog leaves filename empty and nothing is written.
				if (string.IsNullOrEmpty(filename))
				{
					return;
				}
				try
				{
					ExportExcel export = new ExportExcel();
					export.FillDataToExcelFile(filename, this.gridView1);
					this.Openfile(filename);
				}
				catch
				{
					MessageBox.Show("导出文件出错!");
				}
			}
			else
			{
				MessageBox.Show("没有要导出的数据！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		private void Openfile(string filename)
		{
			// The exported file is opened only if the user agrees; if starting it throws, the user
			// is told to open it by hand.
			if (MessageBox.Show("文件导出成功，是否打开此文件？", "导出到……", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				try
				{
					global::System.Diagnostics.Process process = new global::System.Diagnostics.Process();
					process.StartInfo.FileName = filename;
					process.StartInfo.Verb = "Open";
					process.StartInfo.WindowStyle = global::System.Diagnostics.ProcessWindowStyle.Normal;
					process.Start();
				}
				catch
				{
					MessageBox.Show(this, "您的系统没有打开此文件的程序，请尝试手动打开", global::System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		private void button1_Click(object sender, EventArgs e)
		{
			string filename = string.Empty;
			string suggestedFileName = string.Empty;
			string strSInfo = "导出到 ...Microsoft Excel Document";
			suggestedFileName = "常用劳务信息模板.xls";
			SaveFileDialog dlgSaveFileDialog = new SaveFileDialog();
			dlgSaveFileDialog.RestoreDirectory = true;
			dlgSaveFileDialog.Title = strSInfo;
			dlgSaveFileDialog.FileName = suggestedFileName;
			dlgSaveFileDialog.Filter = "Micorsoft Excel|*.xls";
			if (dlgSaveFileDialog.ShowDialog() == DialogResult.OK)
			{
				filename = dlgSaveFileDialog.FileName;
			}
			if (string.IsNullOrEmpty(filename))
			{
				return;
			}
			try
			{
				ExportExcel export = new ExportExcel();
				// Writes a template file laid out from gridView1, then offers to open it the same
				// way as an export.
				export.FillDataToExcelFileEmpty(filename, this.gridView1);
				this.Openfile(filename);
			}
			catch
			{
				MessageBox.Show("导出文件出错!");
			}
		}
	}
}
