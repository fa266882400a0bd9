/*
 * TaxServer, reference data and contracts (written from the client's BO classes in 017): what the
 * data file holds for each taxpayer (HD quota with its industries, FPZL invoice types, CS common
 * parameters, MB templates with the invoice types they serve) and, kept in memory, the taxpayer's
 * contracts. Services: WP03 quota and invoice types, WP13 templates, WP14 common parameters,
 * WP33 contract upload, WP34 contract download. A template's MBXX goes out as JSON (the client
 * turns it back into XML under "root"), made from the template's XML in the data file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace TaxServer
{
    public partial class TaxServer
    {
        private class Contract
        {
            public string NSRDZDAH;
            public XElement Item; // XH and the fields as the client sent them
        }

        private readonly List<Contract> contracts = new List<Contract>();
        private int nextContractXh = 1;

        private void AddRefDataServices()
        {
            services.Add("WP03", Quota);
            services.Add("WP13", Templates);
            services.Add("WP14", CommonParameters);
            services.Add("WP33", UploadContracts);
            services.Add("WP34", QueryContracts);
        }

        // A download with SCTBSJ (the client's last sync time) at or after the data file's time has nothing new.
        private bool Unchanged(XElement req)
        {
            DateTime sctbsj;
            return DateTime.TryParse((string)req.Element("SCTBSJ"), out sctbsj) && sctbsj >= dataTime;
        }

        private string DataTimeText
        {
            get { return dataTime.ToString("yyyy-MM-dd HH:mm:ss"); }
        }

        private static XElement Items(string name, IEnumerable<XElement> items)
        {
            return new XElement(name, items.Select(i => new XElement("item", i.Elements())));
        }

        // WP03 核定信息: HDXX holds, by position, the taxpayer, the time, the quota per tax authority
        // type (with its industries) and the invoice types with their single-invoice limits.
        private XElement Quota(XElement req)
        {
            XElement taxpayer = Taxpayer("NSRDZDAH", (string)req.Element("NSRDZDAH"));
            if (taxpayer == null)
                return Reply("10", "没有此纳税人的核定信息！", new XElement("HDXX"));
            if (Unchanged(req))
                return Reply("00", "核定信息没有变化。", new XElement("HDXX"));
            string nsrdzdah = (string)taxpayer.Attribute("NSRDZDAH");
            return Reply("00", "成功", new XElement("HDXX",
                new XElement("NSRDZDAH", nsrdzdah),
                new XElement("TBSJ", DataTimeText),
                new XElement("HDXXS", taxpayer.Elements("HD").Select(hd => new XElement("item",
                    new XElement("SWJGLX", (string)hd.Attribute("SWJGLX")),
                    new XElement("NSRDZDAH", nsrdzdah),
                    new[] { "SFLXKJ", "LXKJZDFS", "LXKJDYZGJE", "SFSYZKPRJ", "SCSX_DM", "SFESCDW", "ESCSFLX", "SCTS", "MYKPXE", "HZMYKPXE" }
                        .Select(n => new XElement(n, (string)hd.Attribute(n))),
                    new XElement("HYFLS", hd.Elements("HY").Select(hy => new XElement("item", Fields(hy))))))),
                new XElement("FPZLS", taxpayer.Elements("FPZL").Select(fp => new XElement("item",
                    new[] { "SWJGLX", "FPZL_DM", "FPZL_MC", "DFFPKPXE" }.Select(n => new XElement(n, (string)fp.Attribute(n))),
                    new XElement("SCBZ", (string)fp.Attribute("SCBZ") ?? "N"))))));
        }

        // WP13 发票模板: FPMBS (time), FP_MB (the templates, MBXX as JSON) and WH_FPZL_MB_DZ (which
        // template serves which invoice type and industry; the client keeps only these mappings).
        private XElement Templates(XElement req)
        {
            XElement taxpayer = Taxpayer("NSRDZDAH", (string)req.Element("NSRDZDAH"));
            if (taxpayer == null)
                return Reply("10", "没有此纳税人的模板信息！");
            if (Unchanged(req))
                return Reply("00", "模板信息没有变化。", new XElement("FPMBS", new XElement("TBSJ", DataTimeText)));
            List<XElement> templates = taxpayer.Elements("MB").ToList();
            return Reply("00", "成功",
                new XElement("FPMBS", new XElement("TBSJ", DataTimeText)),
                new XElement("FP_MB", templates.Select(mb => new XElement("item",
                    new[] { "MB_DM", "MB_MC", "BBH", "SS_SWJG_DM" }.Select(n => new XElement(n, (string)mb.Attribute(n))),
                    new XElement("MBXX", JsonConvert.SerializeXNode(mb.Element("MBXX"), Formatting.None, true)),
                    new[] { "YXQ_Q", "YXQ_Z", "SWJGLX" }.Select(n => new XElement(n, (string)mb.Attribute(n) ?? ""))))),
                new XElement("WH_FPZL_MB_DZ", templates.SelectMany(mb => mb.Elements("DZ").Select(dz => new XElement("item",
                    new XElement("MB_DM", (string)mb.Attribute("MB_DM")), Fields(dz))))));
        }

        // WP14 公共信息: XTGGXX (time) and CSXXS, the common parameters.
        private XElement CommonParameters(XElement req)
        {
            XElement taxpayer = Taxpayer("NSRDZDAH", (string)req.Element("NSRDZDAH"));
            if (taxpayer == null)
                return Reply("10", "没有此纳税人的公共信息！");
            if (Unchanged(req))
                return Reply("00", "公共信息没有变化。", new XElement("XTGGXX", new XElement("TBSJ", DataTimeText)));
            return Reply("00", "成功",
                new XElement("XTGGXX", new XElement("TBSJ", DataTimeText)),
                new XElement("CSXXS", taxpayer.Elements("CS").Select(cs => new XElement("item", Fields(cs)))));
        }

        private Contract ContractOf(string nsrdzdah, string xh)
        {
            return contracts.FirstOrDefault(c => c.NSRDZDAH == nsrdzdah && (string)c.Item.Element("XH") == xh);
        }

        // WP33 合同信息上传: IN adds contracts (the server numbers them, XH), UP changes and DL deletes them by XH.
        private XElement UploadContracts(XElement req)
        {
            string nsrdzdah = (string)req.Element("NSRDZDAH");
            if (Taxpayer("NSRDZDAH", nsrdzdah) == null)
                return Reply("10", "纳税人" + nsrdzdah + "不存在！");
            foreach (XElement item in req.Elements("UP").Elements("item").Concat(req.Elements("DL").Elements("item")))
            {
                if (ContractOf(nsrdzdah, Text(item, "XH")) == null)
                    return Reply("10", "合同" + Text(item, "XH") + "不存在！");
            }
            foreach (XElement item in req.Elements("IN").Elements("item"))
            {
                Contract contract = new Contract();
                contract.NSRDZDAH = nsrdzdah;
                contract.Item = new XElement("item", new XElement("XH", nextContractXh++), item.Elements());
                contracts.Add(contract);
            }
            foreach (XElement item in req.Elements("UP").Elements("item"))
                ContractOf(nsrdzdah, Text(item, "XH")).Item = new XElement(item);
            foreach (XElement item in req.Elements("DL").Elements("item"))
                contracts.Remove(ContractOf(nsrdzdah, Text(item, "XH")));
            return Reply("00", "合同信息上传成功！");
        }

        // WP34 合同信息下载: the taxpayer's contracts; none gives no HTXX section.
        private XElement QueryContracts(XElement req)
        {
            string nsrdzdah = (string)req.Element("NSRDZDAH");
            List<Contract> mine = contracts.Where(c => c.NSRDZDAH == nsrdzdah).ToList();
            if (mine.Count == 0)
                return Reply("00", "成功");
            return Reply("00", "成功", Items("HTXX", mine.Select(c => c.Item)));
        }
    }
}
