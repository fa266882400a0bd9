/*
 * Uploads invoice records that were stored locally while offline, then offers small query and
 * update helpers over the same local invoice tables. FPSJFSC runs five phases in a fixed order:
 * blank and abnormal void reports, blue and voided issued invoices, red-offset invoices, void
 * flags for invoices already uploaded, and reprint records. Each phase counts its pending rows,
 * pages them by ascending ID in batches of EnterpriseInfo.CurrentPLSCTS, and builds a packet with
 * OrgPackSrv.BuiTirPack. It posts the packet with HttpNetProvider.SyncNetPost and, when
 * OrgPackSrv.ProceByReturnTirPack accepts the reply, flags the batch's rows as sent. Failures are
 * collected in one error string that is returned, and one progress dialog is shared by all phases
 * through the boolIsinit flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;
using System.Data;
using System.Windows.Forms;
using PeldaLin.IEDP.BaseClasses;
using OrgPackService;
using PeldaLin.IEDP.CommunicatServic;

namespace PeldaLin.IEDP.FPManagement
{
    public partial class FPManage
    {
        public static string FPSJFSC()
        {
            // Batch size shared by every phase. Each page query takes at most this many rows, and
            // the page count is derived from it.
            int plscts = EnterpriseInfo.CurrentPLSCTS;
            int minMid = 0;
            int maxMid = 0;
            long startAFullID = 0;
            long endAFullID = 0;
            int count = 0;
            int pl = 0;
            // Set by whichever phase first finds pending data, so UpdateProgress.Begin runs at
            // most once per call. Later phases only change the message. At the end the flag also
            // decides whether the success box is shown.
            bool boolIsinit = false;
            // Accumulates one line per failed batch across all phases and is the method's return
            // value. It stays empty when nothing was pending or every batch succeeded.
            string sErr = string.Empty;
            string HTTP_RTCODE = string.Empty;
            string HTTP_RTMSG = string.Empty;
            string HTTP_RTDATA = string.Empty;
            string sql;
            byte[] htPack = null;
            byte[] htReturn = null;
            DataSet ds = null;
            DataSet ds1 = null;
            // One provider instance serves every query and update in this method.
            DataProviderService dps = new DataProviderService();
            try
            {
                #region  同步开具HTML(空白异常作废)报告

                // Counts the pending HXKC rows, which decides whether this phase runs and how many
                // pages it takes.
                sql = "Select COUNT(*) from IEDP_FP_HXKC where SCZT=0";
                ds = dps.QueryData(sql);
                count = int.Parse((ds.Tables[0].Rows[0][0]).ToString());
                if (count > 0)
                {
                    if (!boolIsinit)
                    {
                        // The progress dialog is opened only once pending data is found, so a call
                        // with nothing to upload shows no dialog and no success box.
                        UpdateProgress.Begin();
                        UpdateProgress.SetMessage("正在上传离线空白异常发票数据，请稍候……");
                        boolIsinit = true;
                    }
                    // Resets the keyset cursor so the first page starts from the lowest pending
                    // ID.
                    startAFullID = 0;
                    endAFullID = 0;
                    // Ceiling division into pages. For example, count 25 with plscts 10 gives 25 %
                    // 10 = 5, so pl = 2 + 1 = 3 pages of 10, 10 and 5 rows. A plscts of 0 throws
                    // DivideByZeroException, which the outer catch reports.
                    if (count % plscts == 0)
                    {
                        pl = count / plscts;
                    }
                    else
                    {
                        pl = count / plscts + 1;
                    }

                    for (int j = 1; j <= pl; j++)
                    {
                        // Keyset paging: each page takes rows with ID above the previous page's
                        // last ID. Rows whose batch failed, and so keep SCZT=0, are not fetched
                        // again in this call, which stops the loop from repeating the same batch.
                        sql = "Select * from IEDP_FP_HXKC where SCZT=0 and ID>" + endAFullID + " order by ID Limit " + plscts;
                        ds = dps.QueryData(sql);
                        // Records the first and last ID of the page. The last ID becomes the
                        // cursor for the next page's query.
                        startAFullID = long.Parse((ds.Tables[0].Rows[0]["ID"]).ToString());
                        endAFullID = long.Parse((ds.Tables[0].Rows[ds.Tables[0].Rows.Count - 1]["ID"]).ToString());
                        // Wraps the whole page DataSet under the key "IN" as the WP15 packet
                        // payload.
                        System.Collections.Hashtable hash = new System.Collections.Hashtable();
                        hash.Add("IN", ds);
                        htPack = OrgPackSrv.BuiTirPack("WP15", out HTTP_RTDATA, hash);
                        // When no packet is built, the batch is skipped without adding anything to
                        // sErr.
                        if (htPack != null)
                        {
                            // Blocking post. A null reply is treated as a network break.
                            htReturn = HttpNetProvider.SyncNetPost(htPack);
                            if (htReturn != null)
                            {
                                // Parses the reply and fills HTTP_RTCODE and HTTP_RTMSG. The
                                // boolean decides whether the batch counts as accepted.
                                bool bRTState = OrgPackSrv.ProceByReturnTirPack(htReturn, out HTTP_RTCODE, out HTTP_RTMSG);
                                if (bRTState)
                                {
                                    //更改数据上传状态
                                    htPack = OrgPackSrv.BuiTirPack("WP16", out HTTP_RTDATA, "");
                                    //发送同步HTTP请求
                                    if (htPack != null)
                                    {
                                        // After an accepted WP15 batch, a WP16 packet with an
                                        // empty payload is posted. This phase changes no local
                                        // row. The outcome of this second exchange does not affect
                                        // sErr.
                                        htReturn = HttpNetProvider.SyncNetPost(htPack);
                                        //解析返回的报文
                                        if (htReturn != null)
                                        {
                                            //返回报文正常
                                            bool bRTState1 = OrgPackSrv.ProceByReturnTirPack(htReturn, out HTTP_RTCODE, out HTTP_RTMSG);
                                        }
                                    }
                                }
                                else
                                {
                                    // Rejected report batch. The message is assigned to sErr here,
                                    // not appended.
                                    sErr = "发票离线空白异常报告数据上传失败\r\n";
                                }
                            }
                            else
                            {
                                // Null reply from the post for this batch.
                                sErr += "发票离线开具数据上传失败：网络中断\r\n";
                            }
                        }
                    }
                }
                #endregion

                #region 同步开具发票报告
                {
                    // Pending blue invoices: not yet uploaded, and whose extension row marks them
                    // as neither red-offset nor voided.
                    sql = "select COUNT(*) FROM IEDP_FP_KJXX where SCZT=0 and KPID in (select KPID FROM IEDP_FP_KJXX_KZ where SFHZFP=0 and SFZFFP=0)";
                    ds = dps.QueryData(sql);
                    count = int.Parse((ds.Tables[0].Rows[0][0]).ToString());
                    // Pending voided invoices are counted before the blue batches run. The blue
                    // batches only touch rows with SFZFFP=0, so this count is not changed by them.
                    ds1 = dps.QueryData("select COUNT(*) FROM IEDP_FP_KJXX where SCZT=0 and KPID in (select KPID FROM IEDP_FP_KJXX_KZ where SFZFFP=1)");
                    int zfCount = int.Parse((ds1.Tables[0].Rows[0][0]).ToString());
                    if (count > 0)
                    {
                        // Opens the dialog if the report phase found nothing. Otherwise the dialog
                        // is already open and only its message changes.
                        if (!boolIsinit)
                        {
                            UpdateProgress.Begin();
                            UpdateProgress.SetMessage("正在上传离线开具发票数据，请稍候……");
                            boolIsinit = true;
                        }
                        else
                        {
                            UpdateProgress.SetMessage("正在上传离线开具发票数据，请稍候……");
                        }
                        // The cursor resets for each phase because each phase pages its own row
                        // set.
                        minMid = 0;
                        maxMid = 0;
                        if (count % plscts == 0)
                        {
                            pl = count / plscts;
                        }
                        else
                        {
                            pl = count / plscts + 1;
                        }
                        for (int j = 1; j <= pl; j++)
                        {
                            // Only KPID and ID are fetched, since the WP05 payload carries just
                            // the invoice key and a kind code.
                            sql = "select  KPID,ID FROM IEDP_FP_KJXX where SCZT=0 and KPID in (select KPID FROM IEDP_FP_KJXX_KZ where SFHZFP=0 and SFZFFP=0) and ID>" + maxMid + " order by IEDP_FP_KJXX.ID Limit " + plscts;
                            ds = dps.QueryData(sql);
                            // IDs are parsed as int here, unlike the long in the report phase. An
                            // ID above int.MaxValue throws OverflowException, which ends the whole
                            // upload through the outer catch.
                            minMid = int.Parse((ds.Tables[0].Rows[0]["ID"]).ToString());
                            maxMid = int.Parse((ds.Tables[0].Rows[ds.Tables[0].Rows.Count - 1]["ID"]).ToString());
                            // Builds one [KPID, kind] pair per row. Kind "10" marks these as blue
                            // invoices, and the voided phase below uses "20" instead.
                            List<string[]> ReturnValue = new List<string[]>();
                            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                            {
                                string kpid = ds.Tables[0].Rows[i][0].ToString();
                                string[] str = new string[2];
                                str[0] = kpid;
                                str[1] = "10";//表示蓝字
                                ReturnValue.Add(str);
                            }
                            // WP05 is the packet used for both blue and voided invoices. Only the
                            // kind code in each pair differs.
                            htPack = OrgPackSrv.BuiTirPack("WP05", out HTTP_RTDATA, ReturnValue);
                            if (htPack != null)
                            {
                                htReturn = HttpNetProvider.SyncNetPost(htPack);
                                if (htReturn != null)
                                {
                                    // Four outcomes follow: accepted, code "-3", code "-2", or any
                                    // other rejection. Each rejection leaves the batch's rows at
                                    // SCZT=0 for a later call to retry.
                                    bool bState = OrgPackSrv.ProceByReturnTirPack(htReturn, out HTTP_RTCODE, out HTTP_RTMSG);
                                    if (bState)
                                    {
                                        //数据同步成功时
                                        List<string> urSql = new List<string>();
                                        // The batch is marked uploaded by its ID range from minMid
                                        // to maxMid and its kind, limited to the current taxpayer
                                        // and terminal.
                                        urSql.Add("update IEDP_FP_KJXX set SCZT=1 where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and ID>='" + minMid + "' and ID<='" + maxMid + "' and KPID in (select KPID FROM IEDP_FP_KJXX_KZ where SFHZFP=0 and SFZFFP=0)");
                                        // The update list is passed as an array, the same form
                                        // used when several statements are needed.
                                        dps.ExcuteCommandWithNonData(urSql.ToArray());
                                    }
                                    else if (!bState && HTTP_RTCODE.Equals("-3"))
                                    {
                                        // Code "-3" reports an invoice the server already holds.
                                        // HTTP_RTMSG is read as "kind|code|number" before the
                                        // first comma. For example, "A|B|C,rest" gives FPZL_DM
                                        // "A", FP_DM "B" and FPHM "C". Only that one invoice is
                                        // set to SCZT=1, and other rows of the batch stay pending.
                                        try
                                        {
                                            //3代表局端数据已存在，存在此情况不予同步，直接修改成SCZT为已同步
                                            string string1 = HTTP_RTMSG.Split(',')[0];
                                            // A message with fewer than three '|' parts throws
                                            // IndexOutOfRangeException. The empty catch swallows
                                            // it, so nothing is marked and no error line is added
                                            // for that batch.
                                            string FPZL_DM = string1.Split('|')[0];
                                            string FP_DM = string1.Split('|')[1];
                                            string FPHM1 = string1.Split('|')[2];
                                            dps.ExcuteCommandWithNonData("update IEDP_FP_KJXX set SCZT=1 where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and FP_DM='" + EscapeSql(FP_DM) + "' and FPHM='" + EscapeSql(FPHM1) + "' and FPZL_DM='" + EscapeSql(FPZL_DM) + "'");
                                            // The already-held invoice is still reported in sErr,
                                            // so a "-3" batch prevents the success message.
                                            sErr = sErr + "发票离线开具数据上传失败：发票种类代码：" + FPZL_DM + "发票代码：" + FP_DM + "发票号码：" + FPHM1 + "已存在局端。\r\n";
                                        }
                                        catch
                                        { }
                                    }
                                    else if (!bState && HTTP_RTCODE.Equals("-2"))//弹发票段号大小头消息提示对话匡
                                    {
                                        // Code "-2" appends the server's own message text as the
                                        // error line.
                                        sErr = sErr + HTTP_RTMSG + "\r\n";
                                    }
                                    else
                                    {
                                        // Any other rejection adds a generic failure line.
                                        sErr += "发票离线开具数据上传失败\r\n";
                                    }
                                }
                                else
                                {
                                    // Null reply for a blue batch.
                                    sErr += "发票离线开具数据上传失败：网络中断\r\n";
                                }
                            }
                        }
                    }
                    // Voided invoices not yet uploaded are sent in their own batches with the same
                    // WP05 packet.
                    if (zfCount > 0)
                    {
                        if (!boolIsinit)
                        {
                            UpdateProgress.Begin();
                            UpdateProgress.SetMessage("正在上传离线开具发票数据，请稍候……");
                            boolIsinit = true;
                        }
                        else
                        {
                            UpdateProgress.SetMessage("正在上传离线开具发票数据，请稍候……");
                        }
                        minMid = 0;
                        maxMid = 0;
                        // Same ceiling division, applied to the voided count.
                        if (zfCount % plscts == 0)
                        {
                            pl = zfCount / plscts;
                        }
                        else
                        {
                            pl = zfCount / plscts + 1;
                        }
                        for (int j = 1; j <= pl; j++)
                        {
                            //有作废数据存在，取出部分KPID去调用报送接口
                            sql = "select KPID,ID FROM IEDP_FP_KJXX where SCZT=0 and KPID in (select KPID FROM IEDP_FP_KJXX_KZ where SFZFFP=1) and ID>" + maxMid + " order by IEDP_FP_KJXX.ID Limit " + plscts;

                            // The page goes into ds1, and the success branch loops over those same
                            // rows again to flag each KPID.
                            ds1 = dps.QueryData(sql);
                            minMid = int.Parse((ds1.Tables[0].Rows[0]["ID"]).ToString());
                            maxMid = int.Parse((ds1.Tables[0].Rows[ds1.Tables[0].Rows.Count - 1]["ID"]).ToString());
                            List<string[]> ReturnValue = new List<string[]>();
                            for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
                            {
                                string kpid = ds1.Tables[0].Rows[i][0].ToString();
                                string[] str = new string[2];
                                str[0] = kpid;
                                // Kind "20" distinguishes these entries from the blue "10" entries
                                // in the same packet format.
                                str[1] = "20";//表示作废
                                ReturnValue.Add(str);
                            }
                            htPack = OrgPackSrv.BuiTirPack("WP05", out HTTP_RTDATA, ReturnValue);
                            if (htPack != null)
                            {
                                htReturn = HttpNetProvider.SyncNetPost(htPack);
                                if (htReturn != null)
                                {
                                    bool bState = OrgPackSrv.ProceByReturnTirPack(htReturn, out HTTP_RTCODE, out HTTP_RTMSG);
                                    if (bState)
                                    {
                                        //数据同步成功时
                                        List<string> urSql = new List<string>();
                                        // On success each voided invoice's extension row gets
                                        // ZFSCBZ=1, so phase four does not send its void again.
                                        // Then the ID range is set to SCZT=1. Both statements go
                                        // to the provider in one array call.
                                        for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
                                        {
                                            string kpid = ds1.Tables[0].Rows[i][0].ToString();
                                            urSql.Add("update IEDP_FP_KJXX_KZ set ZFSCBZ=1 where  KPID='" + EscapeSql(kpid) + "'");
                                        }
                                        urSql.Add("update IEDP_FP_KJXX set SCZT=1 where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and ID>='" + minMid + "' and ID<='" + maxMid + "' and KPID in (select KPID FROM IEDP_FP_KJXX_KZ where SFZFFP=1)");
                                        dps.ExcuteCommandWithNonData(urSql.ToArray());
                                    }
                                    else if (!bState && HTTP_RTCODE.Equals("-3"))//3代表局端数据已存在，存在此情况不予同步，直接修改成SCZT为已同步
                                    {
                                        // On "-3" only SCZT is set to 1, and ZFSCBZ stays 0. The
                                        // row then matches phase four's query, which runs later in
                                        // this same call and sends its void with WP06.
                                        try
                                        {
                                            string string1 = HTTP_RTMSG.Split(',')[0];
                                            string FPZL_DM = string1.Split('|')[0];
                                            string FP_DM = string1.Split('|')[1];
                                            string FPHM1 = string1.Split('|')[2];
                                            dps.ExcuteCommandWithNonData("update IEDP_FP_KJXX set SCZT=1 where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and FP_DM='" + EscapeSql(FP_DM) + "' and FPHM='" + EscapeSql(FPHM1) + "' and FPZL_DM='" + EscapeSql(FPZL_DM) + "'");
                                            // Same error line as the blue phase, so the caller
                                            // cannot tell from the text whether a blue or a voided
                                            // invoice was already held.
                                            sErr = sErr + "发票离线开具数据上传失败：发票种类代码：" + FPZL_DM + "发票代码：" + FP_DM + "发票号码：" + FPHM1 + "已存在局端。\r\n";
                                        }
                                        catch
                                        { }
                                    }
                                    else if (!bState && HTTP_RTCODE.Equals("-2"))//弹发票段号大小头消息提示对话匡
                                    {
                                        sErr = sErr + HTTP_RTMSG + "\r\n";
                                    }
                                    else
                                    {
                                        sErr += "发票离线开具数据上传失败\r\n";
                                    }
                                }
                                else
                                {
                                    // Null reply for a voided batch.
                                    sErr += "发票离线开具数据上传失败：网络中断\r\n";
                                }
                            }
                        }
                    }

                }
                #endregion

                #region 同步红冲报问题
                // Pending red-offset invoices: SFHZFP=1 and not voided.
                sql = "select COUNT(*) FROM IEDP_FP_KJXX where SCZT=0 and KPID in (select KPID FROM IEDP_FP_KJXX_KZ where SFHZFP=1 and SFZFFP=0)";
                ds = dps.QueryData(sql);
                count = int.Parse((ds.Tables[0].Rows[0][0]).ToString());
                if (count > 0)
                {
                    if (!boolIsinit)
                    {
                        UpdateProgress.Begin();
                        UpdateProgress.SetMessage("正在上传离线红冲发票数据，请稍候……");
                        boolIsinit = true;
                    }
                    else
                    {
                        UpdateProgress.SetMessage("正在上传离线红冲发票数据，请稍候……");
                    }
                    minMid = 0;
                    maxMid = 0;
                    if (count % plscts == 0)
                    {
                        pl = count / plscts;
                    }
                    else
                    {
                        pl = count / plscts + 1;
                    }
                    for (int j = 1; j <= pl; j++)
                    {
                        // Same keyset paging as the other phases, over red-offset rows only.
                        sql = "select KPID,ID FROM IEDP_FP_KJXX where SCZT=0 and KPID in (select KPID FROM IEDP_FP_KJXX_KZ where SFHZFP=1 and SFZFFP=0) and ID>" + maxMid + " order by IEDP_FP_KJXX.ID Limit " + plscts;
                        ds = dps.QueryData(sql);
                        minMid = int.Parse((ds.Tables[0].Rows[0]["ID"]).ToString());
                        maxMid = int.Parse((ds.Tables[0].Rows[ds.Tables[0].Rows.Count - 1]["ID"]).ToString());
                        List<string[]> ReturnValue = new List<string[]>();
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            string kpid = ds.Tables[0].Rows[i][0].ToString();
                            string[] str = new string[2];
                            str[0] = kpid;
                            // The pair again carries "10", but the packet code WP20 distinguishes
                            // red-offset uploads.
                            str[1] = "10";
                            ReturnValue.Add(str);
                        }
                        // WP20 payload: one [KPID, "10"] pair per row.
                        htPack = OrgPackSrv.BuiTirPack("WP20", out HTTP_RTDATA, ReturnValue);
                        if (htPack != null)
                        {
                            htReturn = HttpNetProvider.SyncNetPost(htPack);
                            if (htReturn != null)
                            {
                                bool bState = OrgPackSrv.ProceByReturnTirPack(htReturn, out HTTP_RTCODE, out HTTP_RTMSG);
                                if (bState)
                                {
                                    //数据同步成功时
                                    List<string> urSql = new List<string>();
                                    // Marks the red-offset batch by ID range, taxpayer and
                                    // terminal. The kind filter keeps other kinds in the same ID
                                    // range from being flagged.
                                    urSql.Add("update IEDP_FP_KJXX set SCZT=1 where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and ID>='" + minMid + "' and ID<='" + maxMid + "' and KPID in (select KPID FROM IEDP_FP_KJXX_KZ where SFHZFP=1 and SFZFFP=0)");
                                    dps.ExcuteCommandWithNonData(urSql.ToArray());
                                }
                                else if (!bState && HTTP_RTCODE.Equals("-3"))//3代表局端数据已存在，存在此情况不予同步，直接修改成SCZT为已同步
                                {
                                    // Same "-3" parsing and single-invoice marking as the blue
                                    // phase. Parse failures are swallowed.
                                    try
                                    {
                                        string string1 = HTTP_RTMSG.Split(',')[0];
                                        string FPZL_DM = string1.Split('|')[0];
                                        string FP_DM = string1.Split('|')[1];
                                        string FPHM1 = string1.Split('|')[2];
                                        dps.ExcuteCommandWithNonData("update IEDP_FP_KJXX set SCZT=1 where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and FP_DM='" + EscapeSql(FP_DM) + "' and FPHM='" + EscapeSql(FPHM1) + "' and FPZL_DM='" + EscapeSql(FPZL_DM) + "'");
                                        // Both this line and the generic lines below name the
                                        // red-offset phase, so these errors can be told apart from
                                        // the blue ones.
                                        sErr = sErr + "发票离线红冲数据上传失败：发票种类代码：" + FPZL_DM + "发票代码：" + FP_DM + "发票号码：" + FPHM1 + "已存在局端。\r\n";
                                    }
                                    catch
                                    { }
                                }
                                else if (!bState && HTTP_RTCODE.Equals("-2"))//弹发票段号大小头消息提示对话匡
                                {
                                    sErr = sErr + HTTP_RTMSG + "\r\n";
                                }
                                else
                                {
                                    sErr += "发票离线冲红数据上传失败\r\n";
                                }
                            }
                            else
                            {
                                // Null reply for a red-offset batch.
                                sErr += "发票离线冲红数据上传失败：网络中断\r\n";
                            }
                        }
                    }
                }
                #endregion

                #region 同步局端ZFSCBZ标志为0且SFZFFP等于1的
                // Finds voided invoices whose main row is already uploaded but whose void flag is
                // not. Because the WHERE clause tests B columns, rows with no matching extension
                // row are excluded despite the LEFT JOIN.
                sql = "select COUNT(*) FROM IEDP_FP_KJXX A LEFT JOIN IEDP_FP_KJXX_KZ B ON A.KPID=B.KPID where A.SCZT=1 and B.ZFSCBZ=0 and B.SFZFFP=1";
                ds = dps.QueryData(sql);
                count = int.Parse((ds.Tables[0].Rows[0][0]).ToString());
                //发票作废数据量传真效率考虑暂设定为局端作废总量
                if (count > 0)
                {
                    if (!boolIsinit)
                    {
                        UpdateProgress.Begin();
                        UpdateProgress.SetMessage("正在上传离线作废发票数据，请稍候……");
                        boolIsinit = true;
                    }
                    else
                    {
                        UpdateProgress.SetMessage("正在上传离线作废发票数据，请稍候……");
                    }
                    minMid = 0;
                    maxMid = 0;
                    // Ceiling division as in the other phases, applied to the count of unsent
                    // voids.
                    if (count % plscts == 0)
                    {
                        pl = count / plscts;
                    }
                    else
                    {
                        pl = count / plscts + 1;
                    }
                    for (int j = 1; j <= pl; j++)
                    {
                        // Pages by B.ID, the extension row's ID. The result column is named ID, so
                        // minMid and maxMid here are extension-table IDs, matching the range in
                        // the KZ update below.
                        sql = "select B.ID,A.KPID,FPHM,FP_DM,ZFYY FROM IEDP_FP_KJXX A LEFT JOIN IEDP_FP_KJXX_KZ B ON A.KPID=B.KPID where A.SCZT=1 and B.ZFSCBZ=0 and B.SFZFFP=1 and B.ID>" + maxMid + " order by B.ID Limit " + plscts;
                        ds = dps.QueryData(sql);
                        minMid = int.Parse((ds.Tables[0].Rows[0]["ID"]).ToString());
                        maxMid = int.Parse((ds.Tables[0].Rows[ds.Tables[0].Rows.Count - 1]["ID"]).ToString());
                        List<string[]> ReturnValue = new List<string[]>();
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            DataRow dr = ds.Tables[0].Rows[i];
                            // Each void is sent as [invoice code, invoice number, void reason],
                            // with no KPID.
                            string[] str = new string[3];
                            str[0] = dr["FP_DM"].ToString();
                            str[1] = dr["FPHM"].ToString();
                            str[2] = dr["ZFYY"].ToString();
                            ReturnValue.Add(str);
                        }
                        // WP06 carries void details for invoices the server already holds.
                        htPack = OrgPackSrv.BuiTirPack("WP06", out HTTP_RTDATA, ReturnValue);
                        if (htPack != null)
                        {
                            htReturn = HttpNetProvider.SyncNetPost(htPack);
                            if (htReturn != null)
                            {
                                bool bState = OrgPackSrv.ProceByReturnTirPack(htReturn, out HTTP_RTCODE, out HTTP_RTMSG);
                                if (bState)
                                {
                                    //数据同步成功时
                                    List<string> urSql = new List<string>();
                                    // Only ZFSCBZ is set here, on the rows of the ID range that the
                                    // batch's select took: voided, of an invoice whose SCZT was already 1.
                                    urSql.Add("update IEDP_FP_KJXX_KZ set ZFSCBZ=1 where ID>='" + minMid + "' and ID<='" + maxMid + "' and SFZFFP=1 and KPID in (select KPID FROM IEDP_FP_KJXX where SCZT=1)");
                                    dps.ExcuteCommandWithNonData(urSql.ToArray());
                                }
                                else
                                {
                                    // This phase has no "-3" or "-2" handling. Any rejection
                                    // leaves ZFSCBZ at 0 for a later call.
                                    sErr += "发票离线作废数据上传失败\r\n";
                                }
                            }
                            else
                            {
                                // Null reply for a void batch.
                                sErr += "发票离线作废数据上传失败：网络中断\r\n";
                            }
                        }
                    }
                }
                #endregion

                #region 补打数据上传
                // Reprint records in IEDP_FP_BDXX not yet uploaded.
                sql = "select COUNT(*) FROM IEDP_FP_BDXX WHERE SCZT=0";
                ds = dps.QueryData(sql);
                count = int.Parse((ds.Tables[0].Rows[0][0]).ToString());
                if (count > 0)
                {
                    if (!boolIsinit)
                    {
                        UpdateProgress.Begin();
                        UpdateProgress.SetMessage("正在上传离线补打发票数据，请稍候……");
                        boolIsinit = true;
                    }
                    else
                    {
                        UpdateProgress.SetMessage("正在上传离线补打发票数据，请稍候……");
                    }
                    minMid = 0;
                    maxMid = 0;
                    if (count % plscts == 0)
                    {
                        pl = count / plscts;
                    }
                    else
                    {
                        pl = count / plscts + 1;
                    }
                    for (int j = 1; j <= pl; j++)
                    {
                        // Whole rows are selected because the WP28 packet receives the DataSet
                        // itself.
                        sql = "select * FROM IEDP_FP_BDXX WHERE SCZT=0 and ID>" + maxMid + " order by ID Limit " + plscts;
                        ds = dps.QueryData(sql);
                        minMid = int.Parse((ds.Tables[0].Rows[0]["ID"]).ToString());
                        maxMid = int.Parse((ds.Tables[0].Rows[ds.Tables[0].Rows.Count - 1]["ID"]).ToString());
                        // The page DataSet is passed directly as the WP28 payload. On success the
                        // ID range is set to SCZT=1, with no taxpayer or terminal filter.
                        htPack = OrgPackSrv.BuiTirPack("WP28", out HTTP_RTDATA, ds);
                        if (htPack != null)
                        {
                            htReturn = HttpNetProvider.SyncNetPost(htPack);
                            if (htReturn != null)
                            {
                                bool bState = OrgPackSrv.ProceByReturnTirPack(htReturn, out HTTP_RTCODE, out HTTP_RTMSG);
                                if (bState)
                                {
                                    //数据同步成功时
                                    dps.ExcuteCommandWithNonData("update IEDP_FP_BDXX set SCZT=1 where ID>='" + minMid + "' and ID<='" + maxMid + "'");
                                }
                                else
                                {
                                    // Rejected reprint batch. Its rows keep SCZT=0.
                                    sErr += "发票离线补打数据上传失败\r\n";
                                }
                            }
                            else
                            {
                                // Null reply for a reprint batch.
                                sErr += "发票离线补打数据上传失败：网络中断\r\n";
                            }
                        }
                    }
                }
                #endregion

                // The success box needs both conditions: some phase found data, and no batch added
                // an error line. A "-3" line therefore suppresses it even though the invoice was
                // marked.
                if (boolIsinit && string.IsNullOrEmpty(sErr))
                {
                    UpdateProgress.End();
                    MessageBox.Show("离线数据上传成功", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a parse overflow, zero batch size or an empty page, stops
                // all remaining phases. The text is shown in a message box, not thrown.
                MessageBox.Show("离线数据上传错误信息：" + ex.ToString() + "\r\n" + ex.StackTrace, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally
            {
                // Closes the dialog on every exit path, including after the End call above and
                // when Begin was never called.
                UpdateProgress.End();
            }
            // Returns the error lines gathered so far. After an exception these cover only the
            // batches that ran before it.
            return sErr;
        }

        /// <summary>
        /// 判断传进的发票是否属于库存
        /// </summary>
        /// <param name="fpdm"></param>
        /// <param name="fphm"></param>
        /// <param name="fpzl_dm"></param>
        /// <returns></returns>
        public static bool IsExist(string fpdm, string fphm, string fpzl_dm)
        {
            // Counts stock ranges of the current taxpayer that have the given kind and code and
            // whose start FPQH and end FPZH bracket the number. The bounds are compared as
            // strings, so the range test matches numeric order only when numbers have equal width.
            // For example, "00000150" lies between "00000100" and "00000200".
            string sql = "select count(*) from IEDP_FP_KC where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and FPZL_DM='" + EscapeSql(fpzl_dm) + "' and FP_DM='" + EscapeSql(fpdm) + "' and (FPQH<='" + EscapeSql(fphm) + "' and '" + EscapeSql(fphm) + "'<=FPZH)";
            DataSet ds = Query(sql);
            int i = int.Parse((ds.Tables[0].Rows[0][0]).ToString());
            // True when at least one stock range contains the invoice.
            if (i > 0)
                return true;
            else
                return false;

        }

        /// <summary>
        /// 得到打印明细单域映射
        /// </summary>
        /// <returns></returns>
        public static string PmMatch(string DE_DM)
        {
            // Looks up the DOMAIN mapped to a data-element code for the detail print layout.
            string sql = "select DOMAIN from IEDP_DM_FPMB_DE where DE_DM='" + EscapeSql(DE_DM) + "'";
            DataSet ds = Query(sql);
            // Returns an empty string when the query yields null or no row. Otherwise it returns
            // the first row's first column, ignoring any further matches.
            if (ds == null || ds.Tables[0].Rows.Count == 0)
                return "";
            else
                return ds.Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 得到B4打印清单域映射
        /// </summary>
        /// <returns></returns>
        public static string GridMatch(string DE_DM)
        {
            // Same lookup as PmMatch, but against the cell-layout mapping table.
            string sql = "select DOMAIN from IEDP_DM_FPMB_DE4CELL where DE_DM='" + EscapeSql(DE_DM) + "'";
            DataSet ds = Query(sql);
            if (ds == null || ds.Tables[0].Rows.Count == 0)
                return "";
            else
                return ds.Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 修改打印协议状态
        /// </summary>
        /// <returns></returns>
        public static bool UpdateHZZT(string hzbh)
        {
            // Sets SCBZ=1 on the summary agreement with this HZBH, limited to the current
            // taxpayer. The result of ExcuteCommandWithNonData is returned unchanged.
            string sql = " update IEDP_FP_YJHZXX set SCBZ=1 where HZBH='" + EscapeSql(hzbh) + "' and NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' ";
            return ExcuteCommandWithNonData(sql);
        }

        /// <summary>
        /// 修改撤单打印协议状态
        /// </summary>
        /// <returns></returns>
        public static bool UpdateCDDHZZT(string hzbh, string ztdm)
        {
            // Like UpdateHZZT, but also stores the given status code ZTDM in the same statement.
            string sql = " update IEDP_FP_YJHZXX set SCBZ=1,ZTDM='" + EscapeSql(ztdm) + "' where HZBH='" + EscapeSql(hzbh) + "' and NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' ";
            return ExcuteCommandWithNonData(sql);
        }

        /// <summary>
        /// 删除撤单的打印协议，删除调从库存转为未领用
        /// </summary>
        /// <returns></returns>
        public static bool DeleteCDD(string hzbh, string fpqh, string fpzh)
        {
            // Four statements in this order: delete the agreement's detail rows, delete its
            // header, then clear HZBH on uploaded invoices whose number lies in fpqh..fpzh. Last,
            // clear HZBH on HXKC rows whose whole FPQH..FPZH range lies inside that span. The
            // number bounds are compared as strings.
            string[] sqls = new string[]{"delete from IEDP_FP_YJHZFPMX where HZBH='" + EscapeSql(hzbh) + "'",
            "delete from IEDP_FP_YJHZXX where HZBH='" + EscapeSql(hzbh) + "'",
            "update IEDP_FP_KJXX set HZBH=null where  NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and SCZT=1 and ('" + EscapeSql(fpqh) + "'<= FPHM and FPHM <= '" + EscapeSql(fpzh) + "')",
            "update IEDP_FP_HXKC set HZBH=null where  NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and SCZT=1 and ('" + EscapeSql(fpqh) + "'<= FPQH and FPZH <= '" + EscapeSql(fpzh) + "')"};
            // Uses the shared singleton provider and sends all four statements in one array call.
            DataProviderService dps = PeldaLin.IEDP.BaseClasses.Singleton<DataProviderService>.Instance;
            return dps.ExcuteCommandWithNonData(sqls);
        }


        public static DataSet GetFP_DMS(String fp_dm, String fpzl_dm)
        {
            // Returns the distinct invoice codes of the same kind, other than fp_dm, found
            // anywhere in stock. This query has no taxpayer filter.
            String sql = "select distinct FP_DM from IEDP_FP_KC where FP_DM <> '" + EscapeSql(fp_dm) + "' and FPZL_DM='" + EscapeSql(fpzl_dm) + "'";
            return Query(sql);
        }

        /// <summary>
        /// 更新发票库存状态，把可用变为不可用
        /// </summary>
        /// <param name="fpzl_dm"></param>
        /// <param name="fp_dm"></param>
        /// <returns></returns>
        public static bool UpdateSetHM(string fpzl_dm, string fp_dm)
        {
            // Sets CFBZ to null on the current taxpayer's stock rows with this kind and code.
            string sql = "update IEDP_FP_KC set CFBZ=null where FPZL_DM='" + EscapeSql(fpzl_dm) + "' and FP_DM='" + EscapeSql(fp_dm) + "' and NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "'";
            return ExcuteCommandWithNonData(sql);
        }

        /// <summary>
        /// 查询原因信息（限制选择部分）
        /// </summary>
        /// <returns></returns>
        public static DataSet GetYYXX()
        {
            // Returns the distinct reason texts of the current taxpayer whose YXBZ is 1.
            string sql = "select distinct YYXX from IEDP_FP_YYWH where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and YXBZ=1";
            return Query(sql);
        }

        /// <summary>
        /// 获取开票参数
        /// </summary>
        /// <param name="xx"></param>
        /// <returns></returns>
        public static string GetXX(string xx)
        {
            // The argument becomes the select list as given, without EscapeSql, and is read from
            // the current taxpayer's parameter row.
            string sql = "select " + xx + " from IEDP_KJYWRJCXX where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "'";
            DataSet ds = Query(sql);
            // Returns an empty string when there is no row. Otherwise it returns the first
            // selected column of the first row as text.
            if (ds == null || ds.Tables[0].Rows.Count == 0)
                return "";
            else
                return ds.Tables[0].Rows[0][0].ToString();
        }


    }
}
