/*
 * TaxServer, collection of invoices issued outside the client (written from 017's FPXXDR and
 * FPXXSC): ZKP04 takes the issue records of invoices from the taxpayer's own invoicing system or
 * written by hand into the server's record of invoices (InvoiceServices.cs).
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace TaxServer
{
    public partial class TaxServer
    {
        private void AddCollectServices()
        {
            services.Add("ZKP04", CollectIssued);
        }

        // ZKP04 发票开具信息采集: KJXX/item per invoice. Each must be in the point's allotted stock
        // and not in a blank range; a red one (SFHZFP Y) needs its blue invoice on record, neither
        // voided nor reversed by another, for at least its amount. An invoice on record is replaced.
        // Each item is taken or refused by itself; the refused come back in KJXX/item with CLZT_SM.
        private XElement CollectIssued(XElement req)
        {
            string nsrdzdah = Text(req, "NSRDZDAH"), kpdid = Text(req, "KPDID");
            List<XElement> refused = new List<XElement>();
            foreach (XElement item in req.Elements("KJXX").Elements("item"))
            {
                string fpdm = Text(item, "FP_DM"), fphm = Text(item, "FPHM");
                decimal hjje = Amount(Text(item, "HJJE"));
                bool red = Text(item, "SFHZFP") == "Y";
                InvoiceRecord blue = null;
                string reason = null;
                if (AllottedRange(nsrdzdah, kpdid, fpdm, fphm) == null)
                    reason = "不是本开票点领购的发票！";
                else if (IsBlank(fpdm, Number(fphm)))
                    reason = "已作为空白发票作废！";
                else if (red)
                {
                    invoices.TryGetValue(Text(item, "DYLZ_FPDM") + "|" + Text(item, "DYLZ_FPHM"), out blue);
                    if (blue == null || blue.Red)
                        reason = "对应蓝字发票不存在！";
                    else if (blue.Voided)
                        reason = "对应蓝字发票已作废，不能冲红！";
                    else if (blue.RedBy != null && !(blue.RedBy.FP_DM == fpdm && blue.RedBy.FPHM == fphm))
                        reason = "对应蓝字发票已被冲红！";
                    else if (Math.Abs(hjje) > blue.HJJE)
                        reason = "红字发票金额必须小于等于蓝字发票金额【" + blue.HJJE + "】！";
                }
                if (reason != null)
                {
                    refused.Add(new XElement("item", new XElement("FP_DM", fpdm), new XElement("FPHM", fphm),
                        new XElement("CLZT_DM", "10"), new XElement("CLZT_SM", "发票代码" + fpdm + "号码" + fphm + reason)));
                    continue;
                }
                InvoiceRecord record;
                if (!invoices.TryGetValue(fpdm + "|" + fphm, out record))
                {
                    record = new InvoiceRecord();
                    invoices.Add(fpdm + "|" + fphm, record);
                }
                record.NSRDZDAH = nsrdzdah;
                record.KPDID = kpdid;
                record.FPZL_DM = Text(item, "FPZL_DM");
                record.FP_DM = fpdm;
                record.FPHM = fphm;
                record.KPRQ = Text(item, "KPRQ");
                record.HJJE = hjje;
                record.Voided = Text(item, "KJZT_DM") == "20";
                record.KPR = Text(item, "KPR");
                record.SPF_SBH = Text(item, "SPF_SBH");
                record.SPF_MC = Text(item, "SPF_MC");
                record.SFMSFP = Text(item, "SFMSFP");
                record.Red = red;
                record.DYLZ_FPDM = Text(item, "DYLZ_FPDM");
                record.DYLZ_FPHM = Text(item, "DYLZ_FPHM");
                record.KJHZYY = Text(item, "KJHZYY");
                if (blue != null)
                    blue.RedBy = record;
            }
            if (refused.Count > 0)
                return Reply("10", refused.Count + "张发票未被采集", new XElement("KJXX", refused));
            return Reply("00", "成功");
        }
    }
}
