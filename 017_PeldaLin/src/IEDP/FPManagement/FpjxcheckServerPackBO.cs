/*
 * Keeps the local IEDP_FP_HXKC table in step with a server list, using a sync time kept in
 * IEDP_SYSTEM_CS.JXTBSJ. BDBox sends the taxpayer, the current KPDID and that stored time (empty
 * if none) as one gb2312 XML sub-package. BizProc takes the reply and inserts the listed rows not
 * held locally. It then re-keys the matching local rows to the server's XH and stores the reply's
 * TBSJ as the new sync time. That stored time is what the next BDBox sends, and what decides
 * whether an empty reply clears the table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using OrgPackService;
using BasPostMeta;
using System.Data;
using PeldaLin.IEDP.DataProveder.Service;
using System.Collections;

namespace PeldaLin.IEDP.FPManagement
{
    public class FpjxcheckServerPackBO : DefaultSubPackBO
    {
        /// <summary>
        /// Param is not read. The request carries NSRDZDAH, KPDID and SCTBSJ, where SCTBSJ is empty
        /// until a first successful BizProc has stored a sync time.
        /// </summary>
        public override subPackageType[] BDBox(object Param)
        {

            DataProviderService service = new DataProviderService();

             string date = "";
            // Only the first non-empty JXTBSJ row is used. The cast needs the column to come back
            // as DateTime; a value of another type throws InvalidCastException. The FFF format
            // drops trailing zero digits of the fraction.
            DataSet dsCS = service.QueryData("select JXTBSJ  from IEDP_SYSTEM_CS where JXTBSJ <> ''");
            if (dsCS.Tables[0].Rows.Count > 0)
                date = ((DateTime)dsCS.Tables[0].Rows[0]["JXTBSJ"]).ToString("yyyy-MM-dd HH:mm:ss.FFF");
            else
               date= string.Empty;
            


   
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
            setting.CloseOutput = true;
            setting.Encoding = Encoding.GetEncoding("gb2312");
            setting.Indent = true;
            setting.IndentChars = "\t";
            setting.NewLineOnAttributes = true;
            System.Xml.XmlWriter writer = new System.Xml.XmlTextWriter(stream, Encoding.GetEncoding("gb2312"));
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            writer.WriteStartElement("taxXML");
            writer.WriteElementString("NSRDZDAH", GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH);
            writer.WriteElementString("KPDID", GlobalInfo.EnterpriseInfo.CurrentKPDID);
            writer.WriteElementString("SCTBSJ", date);
            writer.WriteEndElement();

            // Flush pushes the writer's buffered output into the stream; without it ToArray could
            // copy an incomplete document.
            writer.Flush();

            byte[] buffer = stream.ToArray();
            writer.Close();

            // The decoded text is only for the log; the raw buffer bytes are what goes into the
            // sub-package.
            string result = Encoding.GetEncoding("gb2312").GetString(buffer);
            IOService.WriteXmlLog(string.Format("{0}   发票缴销下载请求业务报文:\r\n{1}", DateTime.Now, result));

            // A single sub-package with id 1 carries the whole request.
            List<subPackageType> subList = new List<subPackageType>();
            subPackageType spt = new subPackageType();
            spt.id = 1;
            spt.plaintext = buffer;
            subList.Add(spt);
            return subList.ToArray();
        }

        /// <summary>
        /// Applies the reply to IEDP_FP_HXKC without deleting local rows the reply leaves out, then
        /// advances the sync time.
        /// </summary>
        public override void BizProc(object bizdata, object param)
        {
            string result = System.Text.Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            IOService.WriteXmlLog(string.Format("{0}   发票缴销下载返回业务报文:\r\n{1}", DateTime.Now, result));
            DataProviderService service = new DataProviderService();
           
            DataSet ds = GetResponseDS(result, "YCXXS");
            // A response without YCXXS returns before the sync time is updated. It empties the
            // local table only for a full download (no sync time stored yet); after a sync it
            // just means nothing changed since then.
            if (ds == null)
            {
                

                if (service.QueryData("select JXTBSJ  from IEDP_SYSTEM_CS where JXTBSJ <> ''").Tables[0].Rows.Count == 0)
                    service.ExcuteCommandWithNonData("delete from IEDP_FP_HXKC");
                return;
            }

            // FPYCXX supplies the TBSJ read after the batch; its first row must exist, or the
            // indexing below throws after the batch has already run.
            DataSet dsInfo = GetResponseDS(result, "FPYCXX");

            List<string> sqlarr = new List<string>();

            string sql = string.Empty;

            DataSet hxkc = service.QueryData("select * from IEDP_FP_HXKC");

            Hashtable hxkcData = new Hashtable();

            Hashtable serData = new Hashtable();

            for (int i = 0; i < hxkc.Tables[0].Rows.Count; i++)
            {
                DataRow row = hxkc.Tables[0].Rows[i];
                // Rows are matched on trimmed FPZL_DM, FP_DM, FPQH and FPZH joined with no
                // separator, e.g. A, 1, 001, 050 give the key A1001050. hxkcData is just the set
                // of local keys, with repeats kept once.
                string hxkc_Key = row["FPZL_DM"].ToString().Trim() + row["FP_DM"].ToString().Trim() + row["FPQH"].ToString().Trim() + row["FPZH"].ToString().Trim();
                if (!hxkcData.Contains(hxkc_Key))
                {
                    hxkcData.Add(hxkc_Key, hxkc_Key);
                }
            }

            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                DataRow row = ds.Tables[0].Rows[i];
                string ser_Key = row["FPZL_DM"].ToString().Trim() + row["FP_DM"].ToString().Trim() + row["FPQH"].ToString().Trim() + row["FPZH"].ToString().Trim();
                // A server row whose key is already held locally only records its XH for the
                // re-keying pass. serData.Add throws ArgumentException if two such server rows
                // share a key, before any SQL runs.
                if (hxkcData.ContainsKey(ser_Key))
                {
                    string xh = row["XH"].ToString().Trim();
                    serData.Add(ser_Key, xh);
                }
                else
                {
                    // Server rows with unknown keys are inserted with XH as ID, the current
                    // taxpayer, the database's datetime() as RKRQ and SCZT 1.
                    sql = string.Format("insert into IEDP_FP_HXKC (ID,NSRDZDAH,FPZL_DM,FP_DM,FS,FPQH,FPZH,RKRQ,HXYY_DM,SWJGLX,SCZT) values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}', datetime() ,'{7}','{8}','{9}')",
                           SqlText(row["XH"].ToString()),
                           SqlText(GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH),
                           SqlText(row["FPZL_DM"].ToString()),
                           SqlText(row["FP_DM"].ToString()),
                           SqlText(row["FS"].ToString()),
                           SqlText(row["FPQH"].ToString()),
                           SqlText(row["FPZH"].ToString()),
                           SqlText(row["HXYY_DM"].ToString()),
                           SqlText(row["SWJGLX"].ToString()),
                           "1"
                       );
                    sqlarr.Add(sql);
                }
            }

            // Every local row whose key matched, including each copy of a repeated key, is found
            // by its old ID and given the server XH as ID plus SCZT 1. These updates follow all
            // inserts in the batch.
            for (int i = 0; i < hxkc.Tables[0].Rows.Count; i++)
            {              
                DataRow row = hxkc.Tables[0].Rows[i];
                string hxkc_Key = row["FPZL_DM"].ToString().Trim() + row["FP_DM"].ToString().Trim() + row["FPQH"].ToString().Trim() + row["FPZH"].ToString().Trim();
                if (serData.ContainsKey(hxkc_Key))
                {
                    sql = string.Format("update IEDP_FP_HXKC set ID='{0}'", SqlText(serData[hxkc_Key].ToString()));
                    sql += ",SCZT=1 where ID='" + SqlText(row["ID"].ToString()) + "'";
                        sqlarr.Add(sql);
                 }
            }
            // The batch is sent only when it holds something; the sync time below is written
            // either way, in its own command.
            if (sqlarr.Count>0)
            {
                service.ExcuteCommandWithNonData(sqlarr.ToArray());
             
            }

            string Mysczt = dsInfo.Tables[0].Rows[0]["TBSJ"].ToString();
            // If IEDP_SYSTEM_CS has any row, the update, having no WHERE clause, sets JXTBSJ on
            // every row; otherwise one row is inserted.
            bool hascs = int.Parse( service.GetScalar("select count(*) from IEDP_SYSTEM_CS").ToString())>0;


            string chercs="";
           if (hascs)
           {
               chercs = "update IEDP_SYSTEM_CS set JXTBSJ='" + SqlText(Mysczt) + "'";
           }
           else
           {
               chercs = "insert into IEDP_SYSTEM_CS (JXTBSJ) VALUES ('" + SqlText(Mysczt) + "')";
           }
            
      
            service.ExcuteCommandWithNonData(chercs);

        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. a'b becomes
        /// a''b. Null is returned as null, which string.Format writes as empty.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
