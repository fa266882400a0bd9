/*
 * TaxServer, verification summaries and transmittal slips (written from the client's BO classes in
 * 017): from its record of issued invoices and blank ranges (InvoiceServices.cs) the server keeps,
 * in memory, the summaries (验旧汇总 / 传递单) each invoice or blank range went into. An invoice is
 * counted as normal (neither voided nor red), voided, or red; a blank range as blank-voided.
 * Services: WP07 submit of a summary the client made (checked against the record), WP21 the
 * invoice codes with invoices not yet summarised, WP22 their number range, WP23 a slip made by the
 * server, WP24 submit of a slip, WP39 delete of a slip.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace TaxServer
{
    public partial class TaxServer
    {
        private class Summary
        {
            public string NSRDZDAH, KPDID, HZBH, FP_DM, YJLX;
            public bool Submitted;
            public readonly List<InvoiceRecord> Invoices = new List<InvoiceRecord>();
            public readonly List<BlankRange> Blanks = new List<BlankRange>();
        }

        private readonly List<Summary> summaries = new List<Summary>();
        private int nextHzbh = 1;

        private void AddSummaryServices()
        {
            services.Add("WP07", SubmitSummary);
            services.Add("WP21", UnsummarisedCodes);
            services.Add("WP22", UnsummarisedRange);
            services.Add("WP23", CreateSlip);
            services.Add("WP24", SubmitSlip);
            services.Add("WP39", DeleteSlip);
        }

        /// <summary>Whether the summary HZBH of the taxpayer is on record, and if it was submitted.</summary>
        public bool? SummarySubmitted(string nsrdzdah, string hzbh)
        {
            lock (sync)
            {
                Summary s = FindSummary(nsrdzdah, hzbh);
                return s == null ? (bool?)null : s.Submitted;
            }
        }

        private Summary FindSummary(string nsrdzdah, string hzbh)
        {
            return summaries.FirstOrDefault(s => s.NSRDZDAH == nsrdzdah && s.HZBH == hzbh);
        }

        private bool Summarised(InvoiceRecord r)
        {
            return summaries.Any(s => s.Invoices.Contains(r));
        }

        private bool Summarised(BlankRange b)
        {
            return summaries.Any(s => s.Blanks.Contains(b));
        }

        private static bool IsNormal(InvoiceRecord r)
        {
            return !r.Voided && !r.Red;
        }

        private IEnumerable<InvoiceRecord> OpenInvoices(string nsrdzdah, string kpdid)
        {
            return invoices.Values.Where(r => r.NSRDZDAH == nsrdzdah && r.KPDID == kpdid && !Summarised(r));
        }

        private IEnumerable<BlankRange> OpenBlanks(string nsrdzdah, string kpdid)
        {
            return blanks.Where(b => b.NSRDZDAH == nsrdzdah && b.KPDID == kpdid && !Summarised(b));
        }

        private static string Money(decimal d)
        {
            return d.ToString("0.00", CultureInfo.InvariantCulture);
        }

        // WP21 发票验旧代码: KJXX/item{NSRDZDAH,KPDID}; the codes (with SWJGLX) that have invoices
        // or blank ranges not yet summarised.
        private XElement UnsummarisedCodes(XElement req)
        {
            XElement item = req.Elements("KJXX").Elements("item").FirstOrDefault();
            string nsrdzdah = Text(item, "NSRDZDAH"), kpdid = Text(item, "KPDID");
            List<string> codes = OpenInvoices(nsrdzdah, kpdid).Select(r => r.FP_DM)
                .Union(OpenBlanks(nsrdzdah, kpdid).Select(b => b.FP_DM)).Distinct().OrderBy(c => c).ToList();
            if (codes.Count == 0)
                return Reply("00", "成功");
            return Reply("00", "成功", new XElement("KJXX", codes.Select(c => new XElement("item",
                new XElement("FP_DM", c),
                new XElement("SWJGLX", Allotted(nsrdzdah, kpdid).Where(fp => (string)fp.Attribute("FP_DM") == c)
                    .Select(fp => (string)fp.Attribute("SWJGLX")).FirstOrDefault() ?? "")))));
        }

        // WP22 发票验旧号码: QUERY{NSRDZDAH,KPDID,FP_DM}; per allotted range of the code, the lowest
        // and highest number issued or blank-voided and not yet summarised.
        private XElement UnsummarisedRange(XElement req)
        {
            XElement query = req.Element("QUERY");
            string nsrdzdah = Text(query, "NSRDZDAH"), kpdid = Text(query, "KPDID"), fpdm = Text(query, "FP_DM");
            List<long> used = OpenInvoices(nsrdzdah, kpdid).Where(r => r.FP_DM == fpdm).Select(r => Number(r.FPHM))
                .Concat(OpenBlanks(nsrdzdah, kpdid).Where(b => b.FP_DM == fpdm).SelectMany(b => new[] { b.FPQH, b.FPZH })).ToList();
            List<XElement> items = new List<XElement>();
            foreach (XElement fp in Allotted(nsrdzdah, kpdid).Where(fp => (string)fp.Attribute("FP_DM") == fpdm))
            {
                string qh = (string)fp.Attribute("FPQH");
                List<long> inRange = used.Where(n => Number(qh) <= n && n <= Number((string)fp.Attribute("FPZH"))).ToList();
                if (inRange.Count == 0)
                    continue;
                string width = new string('0', qh.Length);
                items.Add(new XElement("item", new XElement("FPQH", inRange.Min().ToString(width)),
                    new XElement("FPZH", inRange.Max().ToString(width))));
            }
            if (items.Count == 0)
                return Reply("00", "成功");
            return Reply("00", "成功", new XElement("HMXX", items));
        }

        // One section of a slip's MX: an item per invoice; an empty section holds one empty item.
        private static XElement Section(string name, List<InvoiceRecord> list)
        {
            if (list.Count == 0)
                return new XElement(name, new XElement("item"));
            return new XElement(name, list.Select(r => new XElement("item", new XElement("FPQH", r.FPHM),
                new XElement("FPZH", r.FPHM), new XElement("FS", 1), new XElement("JE", Money(r.HJJE)))));
        }

        private static IEnumerable<XElement> Totals(string prefix, int fs, decimal je)
        {
            return new[] { new XElement(prefix + "_FS", fs), new XElement(prefix + "_JE", Money(je)), new XElement(prefix + "_SE", Money(0)) };
        }

        // WP23 生成验旧缴销传递单: QUERY/item{NSRDZDAH,FP_DM,FPQH,FPZH,KPDID,YJLX,...}; the point's
        // invoices of the code numbered FPQH..FPZH and its blank ranges inside it, not yet summarised,
        // go into a new slip; its totals and its detail (MX) come back in YJXX/item.
        private XElement CreateSlip(XElement req)
        {
            XElement item = req.Elements("QUERY").Elements("item").FirstOrDefault();
            string nsrdzdah = Text(item, "NSRDZDAH"), kpdid = Text(item, "KPDID"), fpdm = Text(item, "FP_DM");
            long qh = Number(Text(item, "FPQH")), zh = Number(Text(item, "FPZH"));
            Summary slip = new Summary();
            slip.NSRDZDAH = nsrdzdah;
            slip.KPDID = kpdid;
            slip.FP_DM = fpdm;
            slip.YJLX = Text(item, "YJLX");
            slip.Invoices.AddRange(OpenInvoices(nsrdzdah, kpdid)
                .Where(r => r.FP_DM == fpdm && qh <= Number(r.FPHM) && Number(r.FPHM) <= zh).OrderBy(r => r.FPHM));
            slip.Blanks.AddRange(OpenBlanks(nsrdzdah, kpdid).Where(b => b.FP_DM == fpdm && qh <= b.FPQH && b.FPZH <= zh));
            if (slip.Invoices.Count == 0 && slip.Blanks.Count == 0)
                return Reply("10", "号段" + Text(item, "FPQH") + "-" + Text(item, "FPZH") + "内没有需要验旧的发票！");
            slip.HZBH = DateTime.Now.ToString("yyyyMMdd") + (nextHzbh++).ToString("0000");
            summaries.Add(slip);

            List<InvoiceRecord> normal = slip.Invoices.Where(IsNormal).ToList();
            List<InvoiceRecord> voided = slip.Invoices.Where(r => r.Voided).ToList();
            List<InvoiceRecord> red = slip.Invoices.Where(r => r.Red).ToList();
            int blankCount = slip.Blanks.Sum(b => (int)(b.FPZH - b.FPQH + 1));
            List<DateTime> dates = slip.Invoices.Select(r => { DateTime d; return DateTime.TryParse(r.KPRQ, out d) ? d : DateTime.Today; }).ToList();
            if (dates.Count == 0)
                dates.Add(DateTime.Today);
            XElement mx = new XElement("MX", Section("ZCKJ", normal), Section("ZFFP", voided), Section("HZFP", red),
                new XElement("KBJJZF", slip.Blanks.Select(b => new XElement("item",
                    new XElement("FPQH", b.FPQH.ToString("00000000")), new XElement("FPZH", b.FPZH.ToString("00000000"))))));
            return Reply("00", "成功", new XElement("YJXX", new XElement("item",
                new XElement("HZBH", slip.HZBH), new XElement("FP_DM", fpdm),
                new XElement("FPQH", Text(item, "FPQH")), new XElement("FPZH", Text(item, "FPZH")),
                new XElement("KPRQ_Q", dates.Min().ToString("yyyy-MM-dd")), new XElement("KPRQ_Z", dates.Max().ToString("yyyy-MM-dd")),
                Totals("ZCKJ", normal.Count, normal.Sum(r => r.HJJE)),
                Totals("TKZF", voided.Count, voided.Sum(r => r.HJJE)),
                Totals("HZFP", red.Count, red.Sum(r => r.HJJE)),
                Totals("JJFP", blankCount, 0),
                Totals("HJ", slip.Invoices.Count + blankCount, slip.Invoices.Sum(r => r.HJJE)),
                new XElement("YJLX", slip.YJLX), new XElement("CLZT_DM", "0"), mx)));
        }

        // WP24 提交传递单: QUERY/item{NSRDZDAH,HZBH}.
        private XElement SubmitSlip(XElement req)
        {
            XElement item = req.Elements("QUERY").Elements("item").FirstOrDefault();
            Summary slip = FindSummary(Text(item, "NSRDZDAH"), Text(item, "HZBH"));
            if (slip == null)
                return Reply("10", "传递单" + Text(item, "HZBH") + "不存在！");
            slip.Submitted = true;
            return Reply("00", "成功");
        }

        // WP39 删除传递单: NSRDZDAH, HZBH; its invoices and blank ranges are free to summarise again.
        private XElement DeleteSlip(XElement req)
        {
            Summary slip = FindSummary(Text(req, "NSRDZDAH"), Text(req, "HZBH"));
            if (slip == null)
                return Reply("10", "传递单" + Text(req, "HZBH") + "不存在！");
            summaries.Remove(slip);
            return Reply("00", "成功");
        }

        // WP07 验旧汇总提交: the summary the client made (YJXX totals, MX numbers) must match the
        // server's record: each number issued by the taxpayer, of the kind it is listed under and not
        // yet summarised; each blank range (FPQH-FPZH) on record; counts and amounts equal to the
        // totals. YJXX/ISSUCCESS says whether it was taken.
        private XElement SubmitSummary(XElement req)
        {
            XElement yjxx = req.Element("YJXX"), mx = req.Element("MX");
            XElement taxpayer = Taxpayer("NSRSBH", Text(yjxx, "NSRSBH"));
            string fpdm = Text(yjxx, "FPDM"), hzbh = Text(yjxx, "HZBH");
            if (taxpayer == null)
                return Refused("纳税人识别号" + Text(yjxx, "NSRSBH") + "未登记！");
            string nsrdzdah = (string)taxpayer.Attribute("NSRDZDAH");
            if (FindSummary(nsrdzdah, hzbh) != null)
                return Refused("汇总编号" + hzbh + "已存在！");

            Summary summary = new Summary();
            summary.NSRDZDAH = nsrdzdah;
            summary.HZBH = hzbh;
            summary.FP_DM = fpdm;
            summary.Submitted = true;
            string[][] kinds = { new[] { "ZCKJ", "ZCKJ" }, new[] { "ZFFP", "TKZF" }, new[] { "HZFP", "HZFP" } };
            foreach (string[] kind in kinds)
            {
                List<InvoiceRecord> listed = new List<InvoiceRecord>();
                foreach (XElement item in mx.Elements(kind[0]).Elements("item"))
                {
                    InvoiceRecord r;
                    if (!invoices.TryGetValue(fpdm + "|" + Text(item, "FPHM"), out r) || r.NSRDZDAH != nsrdzdah)
                        return Refused("发票代码" + fpdm + "号码" + Text(item, "FPHM") + "未上传开具信息！");
                    bool ofKind = kind[0] == "ZCKJ" ? IsNormal(r) : kind[0] == "ZFFP" ? r.Voided : r.Red;
                    if (!ofKind || Summarised(r) || listed.Contains(r))
                        return Refused("发票号码" + r.FPHM + "不能汇总为" + kind[0] + "！");
                    listed.Add(r);
                }
                if (Number(Text(yjxx, kind[1] + "FS")) != listed.Count || Amount(Text(yjxx, kind[1] + "JE")) != listed.Sum(r => r.HJJE))
                    return Refused(kind[1] + "份数或金额与开具信息不符！");
                summary.Invoices.AddRange(listed.Except(summary.Invoices));
            }
            int blankCount = 0;
            foreach (XElement item in mx.Elements("KBJJZF").Elements("item"))
            {
                string[] range = Text(item, "FPHM").Split('-');
                BlankRange b = blanks.FirstOrDefault(x => x.NSRDZDAH == nsrdzdah && x.FP_DM == fpdm
                    && x.FPQH == Number(range[0]) && range.Length == 2 && x.FPZH == Number(range[1]));
                if (b == null || Summarised(b))
                    return Refused("空白作废号段" + Text(item, "FPHM") + "不存在！");
                summary.Blanks.Add(b);
                blankCount += (int)(b.FPZH - b.FPQH + 1);
            }
            if (Number(Text(yjxx, "JJFPFS")) != blankCount)
                return Refused("JJFP份数与空白作废信息不符！");
            summaries.Add(summary);
            return Reply("00", "成功", new XElement("YJXX", new XElement("ISSUCCESS", "true")));
        }

        private static XElement Refused(string message)
        {
            return Reply("10", message, new XElement("YJXX", new XElement("ISSUCCESS", "false")));
        }
    }
}
