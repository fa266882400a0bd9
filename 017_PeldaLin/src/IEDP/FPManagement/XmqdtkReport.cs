/*
 * Fills the item-list report before printing: the header labels take their text from a hashtable,
 * and the line items go to the embedded subreport as a table.
 */
using DevExpress.XtraReports.UI;
using System.Data;
using System.Collections;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.BaseClasses;
using System.Windows.Forms;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 打印项目清单填开单
    /// </summary>
    public partial class XmqdtkReport : DevExpress.XtraReports.UI.XtraReport
    {
        public XmqdtkReport()
        {
            // The labels and the subreport are created here, so BindData only works on an instance
            // built through this constructor.
            InitializeComponent();
        }

        //绑定数据
        public void BindData(DataSet ds, Hashtable htb)
        {
            // Every key read here must be present, since a missing Hashtable key returns null and
            // ToString then throws.
            this.txtBZ.Text = htb["BZ"].ToString();
            this.txtFP_HM.Text = htb["FPHM"].ToString();
            this.txtFPDM.Text = htb["FPDM"].ToString();
            this.txtJE_DX.Text = htb["JEDX"].ToString();
            this.txtJE_XX.Text = htb["JEXX"].ToString();
            this.txtKPF_MC.Text = htb["KPFMC"].ToString();
            this.txtKPF_SBH.Text = htb["KPFSBH"].ToString();            
            this.txtSPF_MC.Text = htb["SPFMC"].ToString();
            this.txtSPF_SBH.Text = htb["SPFSBH"].ToString();

            // The designer sets ReportSource to an XmqdtkSubReport, which makes this cast hold,
            // and only the first table of ds supplies the rows.
            XmqdtkSubReport sub = (XmqdtkSubReport)this.subreport1.ReportSource;
            sub.BindData(ds.Tables[0]);
        }

    }
}
