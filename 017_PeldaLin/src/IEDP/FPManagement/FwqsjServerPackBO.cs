/*
 * Gets the tax server's current time and hands it to TimerSrv. BDBox sends only NSRDZDAH under
 * taxXML as sub-package 1. BizProc decodes the reply and reads FWQSJ from the taxXML table, then
 * passes the parsed value to TimerSrv.SetInitServerTime. Any missing or unreadable piece sets the
 * error state instead, and the timer is left unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using BasPostMeta;
using OrgPackService;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 获取局端服务器时间(WP35)：返回的 FWQSJ 设为系统的服务器时间(TimerSrv)
    /// </summary>
    public class FwqsjServerPackBO : DefaultSubPackBO
    {
        public override subPackageType[] BDBox(object Param)
        {
            MemoryStream stream = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.GetEncoding("gb2312"));
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            writer.WriteStartElement("taxXML");
            // NSRDZDAH sits directly under taxXML, with no inner wrapper element as the other
            // requests use.
            writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            writer.WriteEndElement();
            writer.Flush();
            byte[] content = stream.ToArray();
            writer.Close();

            List<subPackageType> packages = new List<subPackageType>();
            subPackageType package = new subPackageType();
            package.id = 1;
            package.plaintext = content;
            packages.Add(package);
            return packages.ToArray();
        }

        public override void BizProc(object bizdata, object param)
        {
            string xml = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            DataSet ds = GetResponseDS(xml, "taxXML");
            DateTime time;
            // The checks are ordered so each guards the next: no set, no row, no FWQSJ column,
            // then text that does not parse. TryParse follows the current culture's date formats.
            if (ds == null || ds.Tables[0].Rows.Count == 0 || !ds.Tables[0].Columns.Contains("FWQSJ")
                || !DateTime.TryParse(ds.Tables[0].Rows[0]["FWQSJ"].ToString(), out time))
            {
                error = "获取服务器时间失败！";
                errcode = "-3";
                rtnstate = false;
                return;
            }
            // Reached only when every check above passed.
            TimerSrv.SetInitServerTime(time);
        }
    }
}
