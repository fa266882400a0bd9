/*
 * TaxServer, invoice services (written from the client's BO classes in 017): the invoice number
 * ranges each invoicing point was allotted (FP in taxpayers.xml) and, kept in memory, what was
 * issued, voided, red-reversed and printed, and the blank ranges reported. Services: WP05 issue
 * (and void) upload, WP20 red-letter upload, WP19 lookup of an issued invoice, WP42 check before
 * issuing, WP28 print record, WP06 void reason, WP15/WP16 and ZKP05 blank or cancelled ranges,
 * WP30 valid stock, WP32 connection test, WP35 server time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace TaxServer
{
    public partial class TaxServer
    {
        /// <summary>An invoice the server has on record.</summary>
        public class InvoiceRecord
        {
            public string NSRDZDAH, KPDID, FPZL_DM, FP_DM, FPHM, KPRQ, SPF_MC, SPF_SBH, KPR, CXH;
            public decimal HJJE;
            public bool Voided, Red;
            public string ZFYY, DYLZ_FPDM, DYLZ_FPHM, KJHZYY, HYFL_DM, SFMSFP;
            /// <summary>The invoice content (KJXX children, items in XMXX) as the client sent it.</summary>
            public string PrivateXML;
            public int Prints;
            public InvoiceRecord RedBy;
        }

        private class BlankRange
        {
            public int XH;
            public string NSRDZDAH, KPDID, SWJGLX, FPZL_DM, FP_DM, HXYY_DM;
            public long FPQH, FPZH;
        }

        private readonly Dictionary<string, InvoiceRecord> invoices = new Dictionary<string, InvoiceRecord>();
        private readonly List<BlankRange> blanks = new List<BlankRange>();
        private int nextBlankXh = 1;

        /// <summary>The server's record of an invoice, or null.</summary>
        public InvoiceRecord FindInvoice(string fpdm, string fphm)
        {
            lock (sync)
            {
                InvoiceRecord record;
                return invoices.TryGetValue(fpdm + "|" + fphm, out record) ? record : null;
            }
        }

        private void AddInvoiceServices()
        {
            services.Add("WP05", UploadIssued);
            services.Add("WP20", UploadRed);
            services.Add("WP19", QueryIssued);
            services.Add("WP42", CheckBeforeIssue);
            services.Add("WP28", UploadPrints);
            services.Add("WP06", UploadVoids);
            services.Add("WP15", UploadCancelled);
            services.Add("WP16", QueryCancelled);
            services.Add("ZKP05", UploadBlankVoids);
            services.Add("WP30", ValidStock);
            services.Add("WP32", req => Reply("00", "成功"));
            services.Add("WP35", req => Reply("00", "成功", new XElement("FWQSJ", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))));
        }

        // The ranges (FP) allotted to the point KPDID: the taxpayer's n-th KPD is point NSRDZDAH + n (3 digits).
        private IEnumerable<XElement> Allotted(string nsrdzdah, string kpdid)
        {
            XElement taxpayer = Taxpayer("NSRDZDAH", nsrdzdah);
            if (taxpayer == null || kpdid == null)
                return Enumerable.Empty<XElement>();
            List<XElement> kpds = taxpayer.Elements("KPD").ToList();
            XElement kpd = kpds.FirstOrDefault(k => nsrdzdah + (kpds.IndexOf(k) + 1).ToString("000") == kpdid);
            return kpd == null ? Enumerable.Empty<XElement>() : kpd.Elements("FP");
        }

        private static long Number(string text)
        {
            long n;
            return long.TryParse(text, out n) ? n : -1;
        }

        private XElement AllottedRange(string nsrdzdah, string kpdid, string fpdm, string fphm)
        {
            long hm = Number(fphm);
            return Allotted(nsrdzdah, kpdid).FirstOrDefault(fp => (string)fp.Attribute("FP_DM") == fpdm
                && Number((string)fp.Attribute("FPQH")) <= hm && hm <= Number((string)fp.Attribute("FPZH")));
        }

        private bool IsBlank(string fpdm, long hm)
        {
            return blanks.Any(b => b.FP_DM == fpdm && b.FPQH <= hm && hm <= b.FPZH);
        }

        private static string Text(XElement item, string name)
        {
            return ((string)item.Element(name) ?? string.Empty).Trim();
        }

        private static decimal Amount(string text)
        {
            decimal d;
            decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out d);
            return d;
        }

        // PrivateXML: Base64(GZip(GB2312(KJXX children))).
        private static XElement Private(string privateXml)
        {
            byte[] zipped = Convert.FromBase64String(privateXml);
            MemoryStream plain = new MemoryStream();
            using (GZipStream gz = new GZipStream(new MemoryStream(zipped), CompressionMode.Decompress))
                gz.CopyTo(plain);
            return XElement.Parse("<KJXX>" + gb2312.GetString(plain.ToArray()) + "</KJXX>");
        }

        // The encrypted code returned for the invoice's QR code.
        private static string Jmm(InvoiceRecord r)
        {
            return Convert.ToBase64String(gb2312.GetBytes(r.FP_DM + "|" + r.FPHM + "|"
                + r.HJJE.ToString("0.00", CultureInfo.InvariantCulture) + "|" + r.KPRQ + "|" + r.NSRDZDAH));
        }

        // WP05 发票开具上传: KJXX/item per invoice (KJZTDM in PrivateXML: 10 issued, 20 voided). An
        // invoice already on record comes back in RtnMsg as FPZL_DM|FP_DM|FPHM, with RtnCode 10.
        private XElement UploadIssued(XElement req)
        {
            return Upload(req, false);
        }

        // WP20 发票冲红上传: as WP05, for red-letter invoices against an issued blue one.
        private XElement UploadRed(XElement req)
        {
            return Upload(req, true);
        }

        private XElement Upload(XElement req, bool red)
        {
            List<string> already = new List<string>();
            InvoiceRecord last = null;
            foreach (XElement item in req.Elements("KJXX").Elements("item"))
            {
                string nsrdzdah = Text(item, "NSRDZDAH"), kpdid = Text(item, "KPDID");
                string fpdm = Text(item, "FP_DM"), fphm = Text(item, "FPHM"), fpzl = Text(item, "FPZL_DM");
                XElement content = Private(Text(item, "PrivateXML"));
                string kjzt = (string)content.Element("KJZTDM") ?? "10";
                InvoiceRecord record;
                if (invoices.TryGetValue(fpdm + "|" + fphm, out record))
                {
                    if (kjzt == "20" && !record.Voided)
                    {
                        record.Voided = true;
                        last = record;
                        continue;
                    }
                    already.Add(fpzl + "|" + fpdm + "|" + fphm);
                    continue;
                }
                if (AllottedRange(nsrdzdah, kpdid, fpdm, fphm) == null || IsBlank(fpdm, Number(fphm)))
                    return Reply("99", "发票代码" + fpdm + "号码" + fphm + "不在本开票点的有效库存中！");
                record = new InvoiceRecord();
                record.NSRDZDAH = nsrdzdah;
                record.KPDID = kpdid;
                record.FPZL_DM = fpzl;
                record.FP_DM = fpdm;
                record.FPHM = fphm;
                record.KPRQ = Text(item, "KPRQ");
                record.HJJE = Amount(Text(item, "HJJE"));
                record.SPF_MC = Text(item, "SPF_MC");
                record.SPF_SBH = Text(item, "SPF_SBH");
                record.KPR = Text(item, "KPR");
                record.CXH = Text(item, "CXH");
                record.HYFL_DM = Text(item, "HYFL_DM");
                record.PrivateXML = Text(item, "PrivateXML");
                record.Voided = kjzt == "20";
                if (red)
                {
                    record.Red = true;
                    record.DYLZ_FPDM = Text(item, "DYLZ_FPDM");
                    record.DYLZ_FPHM = Text(item, "DYLZ_FPHM");
                    record.KJHZYY = Text(item, "KJHZYY");
                    InvoiceRecord blue;
                    if (!invoices.TryGetValue(record.DYLZ_FPDM + "|" + record.DYLZ_FPHM, out blue) || blue.Red)
                        return Reply("10", "对应蓝字发票" + record.DYLZ_FPDM + "，" + record.DYLZ_FPHM + "不存在！");
                    if (blue.Voided)
                        return Reply("10", "已经作废的发票不能冲红！");
                    if (blue.RedBy != null)
                        return Reply("10", "已被冲红的发票不能再次冲红！");
                    if (Math.Abs(record.HJJE) > blue.HJJE)
                        return Reply("10", "红字发票金额必须小于等于蓝字发票金额【" + blue.HJJE + "】！");
                    blue.RedBy = record;
                }
                invoices.Add(fpdm + "|" + fphm, record);
                last = record;
            }
            if (already.Count > 0)
                return Reply("10", string.Join(",", already) + ",");
            if (last == null)
                return Reply("00", "成功");
            return Reply("00", "成功", new XElement("AttachMsg", new XElement("JMM", Jmm(last)), new XElement("CXH", last.CXH)));
        }

        // WP19 蓝字发票查询: an issued invoice by FP_DM and FPHM, its content and its record.
        private XElement QueryIssued(XElement req)
        {
            XElement item = req.Elements("QUERY").Elements("item").FirstOrDefault();
            InvoiceRecord record;
            if (item == null || !invoices.TryGetValue(Text(item, "FP_DM") + "|" + Text(item, "FPHM"), out record)
                || record.NSRDZDAH != Text(item, "NSRDZDAH"))
                return Reply("00", "成功", new XElement("KJXX", new XElement("RtnMsg", "局端不存在此发票！")));
            return Reply("00", "成功", new XElement("KJXX", new XElement("PrivateXML", record.PrivateXML),
                new XElement("HYFL_DM", record.HYFL_DM), new XElement("FPZL_DM", record.FPZL_DM),
                new XElement("FP_DM", record.FP_DM), new XElement("FPHM", record.FPHM), new XElement("KPRQ", record.KPRQ),
                new XElement("HJJE", record.HJJE.ToString("0.00", CultureInfo.InvariantCulture)),
                new XElement("KJZT_DM", record.Voided ? "20" : "10"), new XElement("SPF_SBH", record.SPF_SBH),
                new XElement("SPF_MC", record.SPF_MC), new XElement("SFMSFP", record.SFMSFP ?? "N")));
        }

        // WP42 开具前校验: the number must be in the point's allotted stock and not used yet.
        private XElement CheckBeforeIssue(XElement req)
        {
            XElement fp = req.Element("FPXX");
            string fpdm = Text(fp, "FP_DM"), fphm = Text(fp, "FPHM");
            if (AllottedRange(Text(fp, "NSRDZDAH"), Text(fp, "KPDID"), fpdm, fphm) == null)
                return Reply("10", "发票代码" + fpdm + "号码" + fphm + "不是本开票点领购的发票！");
            if (invoices.ContainsKey(fpdm + "|" + fphm) || IsBlank(fpdm, Number(fphm)))
                return Reply("10", "发票代码" + fpdm + "号码" + fphm + "已使用，请同步库存！");
            return Reply("00", "成功");
        }

        // WP28 补打记录: each printed invoice must be on record.
        private XElement UploadPrints(XElement req)
        {
            List<InvoiceRecord> printed = new List<InvoiceRecord>();
            foreach (XElement item in req.Elements("BDXX").Elements("item"))
            {
                InvoiceRecord record;
                if (!invoices.TryGetValue(Text(item, "FP_DM") + "|" + Text(item, "FPHM"), out record))
                    return Reply("10", "发票代码" + Text(item, "FP_DM") + "号码" + Text(item, "FPHM") + "未上传开具信息！");
                printed.Add(record);
            }
            foreach (InvoiceRecord record in printed)
                record.Prints++;
            return Reply("00", "成功");
        }

        // WP06 发票作废: the void reason of invoices on record.
        private XElement UploadVoids(XElement req)
        {
            foreach (XElement item in req.Elements("ZFXX").Elements("item"))
            {
                InvoiceRecord record;
                if (!invoices.TryGetValue(Text(item, "FP_DM") + "|" + Text(item, "FPHM"), out record))
                    return Reply("10", "发票代码" + Text(item, "FP_DM") + "号码" + Text(item, "FPHM") + "不存在！");
                record.Voided = true;
                record.ZFYY = Text(item, "ZFYY");
            }
            return Reply("00", "成功");
        }

        private XElement AddBlanks(XElement req, IEnumerable<XElement> items, string hxyy)
        {
            string nsrdzdah = Text(req, "NSRDZDAH"), kpdid = Text(req, "KPDID");
            List<BlankRange> ranges = new List<BlankRange>();
            foreach (XElement item in items)
            {
                BlankRange b = new BlankRange();
                b.NSRDZDAH = nsrdzdah;
                b.KPDID = kpdid;
                b.SWJGLX = Text(item, "SWJGLX");
                b.FPZL_DM = Text(item, "FPZL_DM");
                b.FP_DM = Text(item, "FP_DM");
                b.FPQH = Number(Text(item, "FPQH"));
                b.FPZH = Number(Text(item, "FPZH"));
                b.HXYY_DM = hxyy ?? Text(item, "HXYY_DM");
                if (AllottedRange(nsrdzdah, kpdid, b.FP_DM, Text(item, "FPQH")) == null
                    || AllottedRange(nsrdzdah, kpdid, b.FP_DM, Text(item, "FPZH")) == null || b.FPQH > b.FPZH)
                    return Reply("10", "号段" + b.FP_DM + "：" + Text(item, "FPQH") + "-" + Text(item, "FPZH") + "不是本开票点领购的发票！");
                string used = invoices.Values.Where(r => r.FP_DM == b.FP_DM && b.FPQH <= Number(r.FPHM) && Number(r.FPHM) <= b.FPZH)
                    .Select(r => r.FPHM).FirstOrDefault();
                if (used != null)
                    return Reply("10", "发票代码" + b.FP_DM + "号码" + used + "已开具！");
                ranges.Add(b);
            }
            foreach (BlankRange b in ranges)
            {
                b.XH = nextBlankXh++;
                blanks.Add(b);
            }
            return Reply("00", "成功");
        }

        // WP15 发票缴销上传: IN adds handed-in or blank-voided ranges, DL removes them by XH.
        private XElement UploadCancelled(XElement req)
        {
            foreach (XElement item in req.Elements("DL").Elements("item"))
                blanks.RemoveAll(b => b.XH.ToString() == Text(item, "ID"));
            return AddBlanks(req, req.Elements("IN").Elements("item"), null);
        }

        // ZKP05 空白异常信息采集: blank-voided ranges (HXYY_DM 10).
        private XElement UploadBlankVoids(XElement req)
        {
            return AddBlanks(req, req.Elements("IN").Elements("item"), "10");
        }

        // WP16 缴销信息下载: the ranges on record for the point.
        private XElement QueryCancelled(XElement req)
        {
            string nsrdzdah = Text(req, "NSRDZDAH"), kpdid = Text(req, "KPDID");
            List<BlankRange> mine = blanks.Where(b => b.NSRDZDAH == nsrdzdah && b.KPDID == kpdid).ToList();
            if (mine.Count == 0)
                return Reply("00", "成功");
            return Reply("00", "成功",
                new XElement("YCXXS", mine.Select(b => new XElement("item", new XElement("XH", b.XH),
                    new XElement("FPZL_DM", b.FPZL_DM), new XElement("FP_DM", b.FP_DM),
                    new XElement("FS", b.FPZH - b.FPQH + 1), new XElement("FPQH", b.FPQH.ToString("00000000")),
                    new XElement("FPZH", b.FPZH.ToString("00000000")), new XElement("HXYY_DM", b.HXYY_DM),
                    new XElement("SWJGLX", b.SWJGLX)))),
                new XElement("FPYCXX", new XElement("TBSJ", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))));
        }

        // WP30 有效库存: the point's allotted ranges less the numbers issued and the blank ranges.
        private XElement ValidStock(XElement req)
        {
            XElement query = req.Element("QUERY");
            List<XElement> items = new List<XElement>();
            foreach (XElement fp in Allotted(Text(query, "NSRDZDAH"), Text(query, "KPDID")))
            {
                string fpdm = (string)fp.Attribute("FP_DM");
                string qh = (string)fp.Attribute("FPQH");
                long start = -1;
                for (long hm = Number(qh); hm <= Number((string)fp.Attribute("FPZH")) + 1; hm++)
                {
                    bool free = hm <= Number((string)fp.Attribute("FPZH")) && !IsBlank(fpdm, hm)
                        && !invoices.ContainsKey(fpdm + "|" + hm.ToString(new string('0', qh.Length)));
                    if (free && start < 0)
                        start = hm;
                    if (!free && start >= 0)
                    {
                        items.Add(new XElement("item", new XElement("SWJGLX", (string)fp.Attribute("SWJGLX")),
                            new XElement("FPZL_DM", (string)fp.Attribute("FPZL_DM")), new XElement("FP_DM", fpdm),
                            new XElement("FPQH", start.ToString(new string('0', qh.Length))),
                            new XElement("FPZH", (hm - 1).ToString(new string('0', qh.Length))),
                            new XElement("FS", hm - start), new XElement("KCZT_DM", "01")));
                        start = -1;
                    }
                }
            }
            if (items.Count == 0)
                return Reply("00", "成功");
            return Reply("00", "成功", new XElement("KCXX", items));
        }
    }
}
