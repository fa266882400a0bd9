/*
 * TaxServer: a small local stand-in for the tax bureau's server, written from the client's BO
 * classes (023 KJYWRJCXX). It listens on http://127.0.0.1:<port>/, unpacks each posted
 * tiripPackage (BasPostMeta) with OrgPackService's content-control encoders, runs the service
 * named by identity/serviceId on each sub-package's taxXML and answers with a packed taxXML.
 * Its data: taxpayers, their invoicing points with registration codes and the clerks each point
 * starts with, from taxpayers.xml; the points it registers and the clerks it stores are kept in
 * memory. Services: WP01 registration, WP02 taxpayer info, WP17 clerk upload, WP18 clerk query;
 * a further service is one more entry in the services table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using BasPostMeta;
using OrgPackService;

namespace TaxServer
{
    public partial class TaxServer
    {
        private static readonly Encoding gb2312 = Encoding.GetEncoding("gb2312");
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(tiripPackageType));

        // Content-control plug types (as the client's contentControlType section names them).
        private static readonly Dictionary<string, Func<IParsEncode>> encoders =
            new Dictionary<string, Func<IParsEncode>>
            {
                { "zip", () => new GZipEncode() },
                { "code", () => new Base64Encode() },
            };

        private class Clerk
        {
            public int KPYID;
            public string KPDID, KPY_ZH, KPY_MC, PASSWORD, JS_DM, DHHM;
        }

        private readonly Dictionary<string, Func<XElement, XElement>> services;
        private readonly HttpListener listener = new HttpListener();
        private readonly XElement taxpayers;
        private readonly DateTime dataTime;
        private readonly object sync = new object();
        private readonly Dictionary<string, string> points = new Dictionary<string, string>(); // KPDID → NSRDZDAH
        private readonly List<Clerk> clerks = new List<Clerk>();
        private int nextKpyId = 1;

        public string Url { get; private set; }

        public TaxServer(int port, string dataFile)
        {
            taxpayers = XElement.Load(dataFile);
            DateTime t = File.GetLastWriteTime(dataFile);
            dataTime = new DateTime(t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second);
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            services = new Dictionary<string, Func<XElement, XElement>>
            {
                { "WP01", Register },
                { "WP02", TaxpayerInfo },
                { "WP17", UploadClerks },
                { "WP18", QueryClerks },
            };
            AddInvoiceServices();
            AddRefDataServices();
            AddSummaryServices();
            AddCollectServices();
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
            }
        }

        private void Answer(HttpListenerContext ctx)
        {
            byte[] reply;
            try
            {
                if (ctx.Request.HttpMethod != "POST")
                {
                    reply = Encoding.ASCII.GetBytes("TaxServer"); // the client's NetTest: a GET gets 200
                }
                else
                {
                    MemoryStream body = new MemoryStream();
                    ctx.Request.InputStream.CopyTo(body);
                    lock (sync)
                        reply = Handle(body.ToArray());
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                ctx.Response.StatusCode = 500;
                reply = gb2312.GetBytes(e.Message);
            }
            ctx.Response.ContentType = "application/octet-stream";
            ctx.Response.ContentLength64 = reply.Length;
            ctx.Response.OutputStream.Write(reply, 0, reply.Length);
            ctx.Response.Close();
        }

        /// <summary>
        /// Unpacks a tiripPackage (GB2312 bytes), runs its service on each sub-package and packs
        /// the answers with the same content controls.
        /// </summary>
        public byte[] Handle(byte[] request)
        {
            tiripPackageType pack = (tiripPackageType)serializer.Deserialize(
                new StreamReader(new MemoryStream(request), gb2312));
            tiripPackageType answer = new tiripPackageType();
            answer.version = pack.version;
            answer.identity = new identityType();
            answer.identity.serviceId = pack.identity.serviceId;
            answer.contentControl = pack.contentControl ?? new controlType[0];
            answer.returnState = new returnStateType();

            Func<XElement, XElement> service;
            if (!services.TryGetValue(pack.identity.serviceId, out service))
                return Pack(answer, "99999999", "未开通的服务：" + pack.identity.serviceId);
            controlType unknown = Array.Find(answer.contentControl, c => !encoders.ContainsKey(c.type));
            if (unknown != null)
                return Pack(answer, "99999999", "不支持的包内容控制：" + unknown.type);

            List<subPackageType> subs = new List<subPackageType>();
            foreach (subPackageType sub in pack.businessContent)
            {
                object data = sub.content;
                for (int i = answer.contentControl.Length - 1; i >= 0; i--)
                    data = encoders[answer.contentControl[i].type]().Decode(data);
                XElement reply = service(XDocument.Parse(gb2312.GetString((byte[])data)).Root);
                data = gb2312.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                    + reply.ToString(SaveOptions.DisableFormatting));
                foreach (controlType control in answer.contentControl)
                    data = encoders[control.type]().Encode(data);
                subPackageType result = new subPackageType();
                result.id = sub.id;
                result.content = data.ToString();
                subs.Add(result);
            }
            answer.businessContent = subs.ToArray();
            return Pack(answer, "00000000", "处理成功");
        }

        private static byte[] Pack(tiripPackageType answer, string code, string message)
        {
            answer.returnState.returnCode = code;
            answer.returnState.returnMessage = message;
            StringWriter text = new StringWriter();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            using (XmlWriter writer = XmlWriter.Create(text, settings))
                serializer.Serialize(writer, answer);
            return gb2312.GetBytes("<?xml version=\"1.0\" encoding=\"gb2312\"?>" + text);
        }

        private static XElement Reply(string code, string message, params object[] content)
        {
            return new XElement("taxXML", new XElement("RtnCode", code), new XElement("RtnMsg", message), content);
        }

        // The attributes of a data-file element as taxXML fields.
        private static IEnumerable<XElement> Fields(XElement e)
        {
            return e.Attributes().Select(a => new XElement(a.Name, a.Value));
        }

        private XElement Taxpayer(string attribute, string value)
        {
            return taxpayers.Elements("Taxpayer").FirstOrDefault(t => (string)t.Attribute(attribute) == value);
        }

        private bool IsPointOf(string nsrdzdah, string kpdid)
        {
            string owner;
            return kpdid != null && points.TryGetValue(kpdid, out owner) && owner == nsrdzdah;
        }

        private Clerk ClerkOf(string nsrdzdah, string kpyid)
        {
            return clerks.FirstOrDefault(c => c.KPYID.ToString() == kpyid && points[c.KPDID] == nsrdzdah);
        }

        private static void Fill(Clerk clerk, XElement item)
        {
            clerk.KPY_MC = (string)item.Element("KPY_MC");
            clerk.KPY_ZH = (string)item.Element("KPY_ZH");
            clerk.PASSWORD = (string)item.Element("PASSWORD");
            clerk.JS_DM = (string)item.Element("JSDM");
            clerk.KPDID = (string)item.Element("KPDID");
            clerk.DHHM = (string)item.Element("DHHM");
        }

        // WP01 开票点注册: NSRSBH and ZCM, the registration code of one of the taxpayer's points.
        // The point gets its KPDID (NSRDZDAH + its number) and its first clerks.
        private XElement Register(XElement req)
        {
            string nsrsbh = (string)req.Element("NSRSBH"), zcm = (string)req.Element("ZCM");
            XElement taxpayer = Taxpayer("NSRSBH", nsrsbh);
            if (taxpayer == null)
                return Reply("10", "纳税人识别号" + nsrsbh + "未登记！");
            List<XElement> kpds = taxpayer.Elements("KPD").ToList();
            XElement kpd = kpds.FirstOrDefault(k => (string)k.Attribute("ZCM") == zcm);
            if (kpd == null)
                return Reply("10", "注册码错误！");
            string nsrdzdah = (string)taxpayer.Attribute("NSRDZDAH");
            string kpdid = nsrdzdah + (kpds.IndexOf(kpd) + 1).ToString("000");
            if (!points.ContainsKey(kpdid))
            {
                points.Add(kpdid, nsrdzdah);
                foreach (XElement kpy in kpd.Elements("KPY"))
                {
                    Clerk clerk = new Clerk();
                    clerk.KPYID = nextKpyId++;
                    clerk.KPY_MC = (string)kpy.Attribute("KPY_MC");
                    clerk.KPY_ZH = (string)kpy.Attribute("KPY_ZH");
                    clerk.PASSWORD = (string)kpy.Attribute("PASSWORD");
                    clerk.JS_DM = (string)kpy.Attribute("JS_DM");
                    clerk.DHHM = (string)kpy.Attribute("DHHM");
                    clerk.KPDID = kpdid;
                    clerks.Add(clerk);
                }
            }
            return Reply("00", "开票点注册成功！", new XElement("ZCXX",
                new XElement("NSRDZDAH", nsrdzdah), new XElement("ZCM", zcm),
                new XElement("KPDID", kpdid), new XElement("KPDMC", (string)kpd.Attribute("KPDMC")),
                new XElement("SJKPDID", ""), new XElement("SJKPDMC", "")));
        }

        // WP02 纳税人基础信息: NSRDZDAH and SCTBSJ, the client's last sync time. TY (with TBSJ, the
        // data file's time) and the GS/DS sections come back when the data changed after SCTBSJ.
        private XElement TaxpayerInfo(XElement req)
        {
            XElement taxpayer = Taxpayer("NSRDZDAH", (string)req.Element("NSRDZDAH"));
            if (taxpayer == null)
                return Reply("10", "没有此纳税人基础信息！", new XElement("TY", new XElement("NSRDZDAH")));
            DateTime sctbsj;
            if (DateTime.TryParse((string)req.Element("SCTBSJ"), out sctbsj) && sctbsj >= dataTime)
                return Reply("00", "纳税人基础信息没有变化。");
            return Reply("00", "成功",
                new XElement("TY", Fields(taxpayer), new XElement("TBSJ", dataTime.ToString("yyyy-MM-dd HH:mm:ss"))),
                taxpayer.Elements("GS").Select(e => new XElement("GS", Fields(e))),
                taxpayer.Elements("DS").Select(e => new XElement("DS", Fields(e))));
        }

        // WP17 开票员上传: IN adds clerks, UP changes them and DL deletes them (both by KPYID).
        private XElement UploadClerks(XElement req)
        {
            string nsrdzdah = (string)req.Element("NSRDZDAH");
            foreach (XElement item in req.Elements("IN").Elements("item"))
            {
                string kpdid = (string)item.Element("KPDID");
                if (!IsPointOf(nsrdzdah, kpdid))
                    return Reply("10", "开票点" + kpdid + "未注册！");
                if (clerks.Any(c => c.KPDID == kpdid && c.KPY_ZH == (string)item.Element("KPY_ZH")))
                    return Reply("10", "开票员账号" + (string)item.Element("KPY_ZH") + "已存在！");
                Clerk clerk = new Clerk();
                clerk.KPYID = nextKpyId++;
                Fill(clerk, item);
                clerks.Add(clerk);
            }
            foreach (XElement item in req.Elements("UP").Elements("item"))
            {
                Clerk clerk = ClerkOf(nsrdzdah, (string)item.Element("KPYID"));
                if (clerk == null)
                    return Reply("10", "开票员" + (string)item.Element("KPYID") + "不存在！");
                if (!IsPointOf(nsrdzdah, (string)item.Element("KPDID")))
                    return Reply("10", "开票点" + (string)item.Element("KPDID") + "未注册！");
                Fill(clerk, item);
            }
            foreach (XElement item in req.Elements("DL").Elements("item"))
            {
                Clerk clerk = ClerkOf(nsrdzdah, (string)item.Element("KPYID"));
                if (clerk == null)
                    return Reply("10", "开票员" + (string)item.Element("KPYID") + "不存在！");
                clerks.Remove(clerk);
            }
            return Reply("00", "开票员信息上传成功！");
        }

        // WP18 开票员查询: the clerks of the invoicing point KPDID.
        private XElement QueryClerks(XElement req)
        {
            string nsrdzdah = (string)req.Element("NSRDZDAH"), kpdid = (string)req.Element("KPDID");
            if (!IsPointOf(nsrdzdah, kpdid))
                return Reply("10", "开票点" + kpdid + "未注册！");
            return Reply("00", "成功", new XElement("KPY", clerks.Where(c => c.KPDID == kpdid).Select(c =>
                new XElement("item", new XElement("KPYID", c.KPYID), new XElement("KPY_ZH", c.KPY_ZH),
                    new XElement("KPY_MC", c.KPY_MC), new XElement("KPDID", c.KPDID),
                    new XElement("DHHM", c.DHHM ?? ""), new XElement("JS_DM", c.JS_DM)))));
        }
    }
}
