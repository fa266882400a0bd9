/*
 * Builds a one-packet query for the current taxpayer record and invoicing point, and writes the
 * stock data that comes back into the local IEDP_FP_KC table. BDBox builds the request. BizProc
 * takes the downloaded bytes, decodes them as gb2312, turns the KCXX part into rows, and replaces
 * every stored row for the same two keys in one transaction. Both methods read those keys from
 * EnterpriseInfo, so if the current enterprise changes between the calls, the stock is stored
 * under the new keys.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Data;

using OrgPackService;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.DataProveder.Service;

namespace PeldaLin.IEDP.FPManagement
{
	//《防伪服务接口规范》，《IEDP防伪报文XML接口规范 （1.2.12）》
	public class FpjcServrPackBO : OrgPackService.DefaultSubPackBO
	{
		private DataProviderService dps = PeldaLin.IEDP.BaseClasses.Singleton<DataProviderService>.Instance;

		public FpjcServrPackBO()
		{
		}

		/// <summary>
		/// 组织查询报文（纳税人电子档案号、开票点）
		/// </summary>
		public override BasPostMeta.subPackageType[] BDBox(object Param)
		{
			MemoryStream stream = new MemoryStream();
			XmlTextWriter writer = new XmlTextWriter(stream, Encoding.GetEncoding("gb2312"));
			writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
			writer.WriteStartElement("taxXML");
			writer.WriteStartElement("QUERY");
			writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
			writer.WriteElementString("KPDID", EnterpriseInfo.CurrentKPDID);
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.Flush();
			// The array is taken after Flush, so all of the buffered XML is in the stream.
			byte[] content = stream.ToArray();
			writer.Close();

			List<BasPostMeta.subPackageType> packages = new List<BasPostMeta.subPackageType>();
			BasPostMeta.subPackageType package = new BasPostMeta.subPackageType();
			package.id = 1;
			package.plaintext = content;
			packages.Add(package);
			return packages.ToArray();
		}

		/// <summary>
		/// 应用数据逻辑处理
		/// </summary>
		/// <param name="bizdata">下载的库存信息报文</param>
		/// <param name="param"></param>
		public override void BizProc(object bizdata, object param)
		{
			string downJson = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
			DataSet kcds = GetResponseDS(downJson, "KCXX");
			// When GetResponseDS yields null, the method returns and the stored stock is left
			// unchanged.
			if (kcds == null)
				return;
			// The 1=2 condition matches no rows, so this returns only the table's columns, ready
			// for new rows.
			DataSet localDS = dps.QueryData("select * from IEDP_FP_KC where 1=2");
			for (int i = 0; i < kcds.Tables[0].Rows.Count; i++)
			{
				DataRow newRow = localDS.Tables[0].NewRow();
				DataRow srcRow = kcds.Tables[0].Rows[i];
				newRow["NSRDZDAH"] = EnterpriseInfo.CurrentNSRDZDAH;
				newRow["KPDID"] = EnterpriseInfo.CurrentKPDID;
				newRow["SWJGLX"] = srcRow["SWJGLX"];
				newRow["FPZL_DM"] = srcRow["FPZL_DM"];
				newRow["FP_DM"] = srcRow["FP_DM"];
				newRow["FPQH"] = srcRow["FPQH"];
				newRow["FPZH"] = srcRow["FPZH"];
				newRow["FS"] = srcRow["FS"];
				// The reply calls this column KCZT_DM, but the local table stores it as
				// FP_KCZT_DM.
				newRow["FP_KCZT_DM"] = srcRow["KCZT_DM"];
				localDS.Tables[0].Rows.Add(newRow);
			}
			//以局端的有效库存替换本开票点的库存
			IDbDataParameter[] pa = new IDbDataParameter[2];
			object[] values = { EnterpriseInfo.CurrentNSRDZDAH, EnterpriseInfo.CurrentKPDID };
			for (int i = 0; i < pa.Length; i++)
			{
				pa[i] = dps.GetDbFactory().CreateParameter();
				pa[i].ParameterName = "@p" + i;
				pa[i].Value = values[i];
			}
			DataSet oldDS = dps.DoDataSet("select * from IEDP_FP_KC where NSRDZDAH=@p0 and KPDID=@p1", pa);
			// The old rows are only marked deleted here. They are saved together with the new rows
			// in one transaction, so if the save fails, the old stock stays.
			foreach (DataRow row in oldDS.Tables[0].Rows)
			{
				row.Delete();
			}
			if (!dps.UpdateDataSetsWithTransaction(new DataSet[] { oldDS, localDS }, new string[] { "IEDP_FP_KC", "IEDP_FP_KC" }))
			{
				// Failure is reported only through the inherited error, errcode and rtnstate
				// fields, not by an exception.
				error = "保存有效库存信息失败！";
				errcode = "-3";
				rtnstate = false;
			}
		}
	}
}
