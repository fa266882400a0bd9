// Stand-in for the remote TELLAFEN portal server: its state (company, users, notices, chat,
// app roles, app store) and its answers to the YF messages that 022 PacketManager sends.
// Written from PacketManager's requests and from the reply fields it reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace PortalServer
{
    public class PortalState
    {
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        private class PortalUser
        {
            public long UserID;
            public string Name, Password, RealName, Email, Phone, RoleID;
            public DateTime Stamp;
        }

        private class Account
        {
            public string Code, BM, MC, YXBZ;
            public DateTime Stamp;
        }

        private class Notice
        {
            public string Title, Publisher, Body, Popup;
            public byte Type;
            public DateTime PublishTime;
            public List<KeyValuePair<string, string>> Attachments = new List<KeyValuePair<string, string>>();
        }

        private class ChatMessage
        {
            public long UserID, CSID;
            public string Content;
            public DateTime Time;
        }

        private class AppRoleGroup
        {
            public List<long> UserIDs = new List<long>();
            public DateTime Stamp;
        }

        private readonly object sync = new object();
        private string qyh;
        private readonly List<Account> accounts = new List<Account>();
        private readonly List<PortalUser> users = new List<PortalUser>();
        private readonly Dictionary<long, string> customServices = new Dictionary<long, string>();
        private readonly List<XElement> servers = new List<XElement>();
        private readonly List<XElement> apps = new List<XElement>();
        private readonly Dictionary<string, byte[]> packages = new Dictionary<string, byte[]>();
        private readonly List<Notice> notices = new List<Notice>();
        private readonly List<ChatMessage> received = new List<ChatMessage>();
        private readonly List<ChatMessage> replies = new List<ChatMessage>();
        private readonly Dictionary<string, AppRoleGroup> appRoles = new Dictionary<string, AppRoleGroup>();

        // Change stamps have whole seconds, as LAST_TIME does. A change made after an answer gets a
        // stamp later than every FKSJ already answered, so a client asking "changed after FKSJ"
        // never misses it.
        private DateTime lastStamp = DateTime.MinValue;

        public PortalState(string dataFile)
        {
            XElement root = XDocument.Load(dataFile).Root;
            DateTime now = NewStamp();

            XElement company = root.Element("Company");
            qyh = (string)company.Attribute("QYH");
            foreach (XElement a in company.Elements("Account"))
            {
                accounts.Add(new Account { Code = (string)a.Attribute("YWBH_DM"), BM = (string)a.Attribute("BM"), MC = (string)a.Attribute("MC"), YXBZ = (string)a.Attribute("YXBZ"), Stamp = now });
            }
            foreach (XElement u in root.Elements("User"))
            {
                users.Add(new PortalUser
                {
                    UserID = (long)u.Attribute("USERID"),
                    Name = (string)u.Attribute("YHM"),
                    Password = (string)u.Attribute("MM"),
                    RealName = (string)u.Attribute("XM"),
                    Email = (string)u.Attribute("EMAIL"),
                    Phone = (string)u.Attribute("SJHM"),
                    RoleID = (string)u.Attribute("JS_DM"),
                    Stamp = now
                });
            }
            foreach (XElement cs in root.Elements("CustomService"))
            {
                customServices[(long)cs.Attribute("KFBH")] = (string)cs.Attribute("KFMC");
            }
            servers.AddRange(root.Elements("Server"));
            foreach (XElement app in root.Elements("App"))
            {
                // The package is the folder the URL names beside the data file (apps/IEDP.zip from
                // apps/IEDP), zipped with that folder's name: it unpacks into Pipeline\addins\IEDP.
                string url = (string)app.Attribute("URL");
                string zipFile = Path.GetTempFileName();
                File.Delete(zipFile);
                ZipFile.CreateFromDirectory(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFile)), Path.ChangeExtension(url, null)), zipFile, CompressionLevel.Optimal, true);
                byte[] package = File.ReadAllBytes(zipFile);
                File.Delete(zipFile);
                packages["/" + url] = package;
                // 036 checks the MD5 as Base64.
                app.SetAttributeValue("MD5", Convert.ToBase64String(MD5.Create().ComputeHash(package)));
                app.SetAttributeValue("WJCD", package.Length);
                apps.Add(app);
            }
            foreach (XElement n in root.Elements("Notice"))
            {
                PublishNotice(byte.Parse((string)n.Attribute("ZXLX")), (string)n.Attribute("ZT"), (string)n.Attribute("FBDW"), n.Value, (string)n.Attribute("SFTC") == "Y");
            }
        }

        public string CompanyID
        {
            get { return qyh; }
        }

        /// <summary>
        /// The server's own address (set by Program.Start); the store's package URLs are relative to it.
        /// </summary>
        public string ServerUrl { get; set; }

        /// <summary>
        /// The app package served at a URL path such as /apps/IEDP.zip, or null.
        /// </summary>
        public byte[] Package(string path)
        {
            byte[] package;
            packages.TryGetValue(path, out package);
            return package;
        }

        /// <summary>
        /// Publishes an announcement (type 1) or notice (type 2) to every user of the company.
        /// </summary>
        public void PublishNotice(byte type, string title, string publisher, string htmlBody, bool popup)
        {
            lock (sync)
            {
                notices.Add(new Notice { Type = type, Title = title, Publisher = publisher, Body = htmlBody, Popup = popup ? "Y" : "N", PublishTime = NewStamp() });
            }
        }

        /// <summary>
        /// An agent's reply to a user; the client picks it up with YF12.
        /// </summary>
        public bool Reply(long userID, long csID, string content)
        {
            lock (sync)
            {
                if (!customServices.ContainsKey(csID) || FindUser(userID) == null)
                {
                    return false;
                }
                replies.Add(new ChatMessage { UserID = userID, CSID = csID, Content = content, Time = NewStamp() });
                return true;
            }
        }

        /// <summary>
        /// Messages users sent to the agents (YF11), oldest first, as "USERID KFBH time: text".
        /// </summary>
        public List<string> ReceivedMessages()
        {
            lock (sync)
            {
                return received.Select(m => string.Format("{0} {1} {2}: {3}", m.UserID, m.CSID, m.Time.ToString(TimeFormat), m.Content)).ToList();
            }
        }

        /// <summary>
        /// Answers one request packet.
        /// </summary>
        public string Handle(string requestXml)
        {
            XElement req = null;
            try
            {
                req = XDocument.Parse(requestXml).Root;
            }
            catch (Exception)
            {
            }
            string name = req == null ? string.Empty : (string)req.Attribute("name");
            XElement reply;
            lock (sync)
            {
                switch (req == null ? null : name)
                {
                    case "YF01": reply = ValidateUser(req); break;
                    case "YF02": reply = SyncInfomation(req); break;
                    case "YF03": reply = ChangePassword(req); break;
                    case "YF04": reply = RecommendApps(req); break;
                    case "YF05": reply = UploadUsers(req); break;
                    case "YF06": reply = DownloadUsers(req); break;
                    case "YF07": reply = DownloadAccounts(req); break;
                    case "YF09": reply = AddUser(req); break;
                    case "YF10": reply = Ok(name); break;
                    case "YF11": reply = ReceiveMessage(req); break;
                    case "YF12": reply = SyncFeedback(req); break;
                    case "YF13": reply = ListCustomServices(name); break;
                    case "YF14": reply = ListServers(name); break;
                    case "YF15": reply = UploadAppRoleUsers(req); break;
                    case "YF16": reply = DownloadAppRoleUsers(req); break;
                    case "YF17": reply = AppStore(req); break;
                    case "YF23": reply = ResetPassword(req); break;
                    case "YF25": reply = DeleteUsers(req); break;
                    case null: reply = Fail(name, "97", "报文格式错误"); break;
                    default: reply = Fail(name, "99", "不支持的报文：" + name); break;
                }
            }
            return "<?xml version=\"1.0\" encoding=\"utf-8\" ?>" + reply.ToString(SaveOptions.DisableFormatting);
        }

        #region messages

        private XElement ValidateUser(XElement req)
        {
            PortalUser user = (string)req.Element("QYH") == qyh ? FindUser((string)req.Element("YHZH")) : null;
            if (user == null || user.Password != (string)req.Element("PASSWORD"))
            {
                return Fail(req, "01", "企业号、用户名或密码错误");
            }
            string session = Guid.NewGuid().ToString("N");
            return Ok(req,
                new XElement("USER", new XElement("USERID", user.UserID), new XElement("JS_DM", user.RoleID)),
                new XElement("CLIENT_SESSION", new XElement("item", new XElement("SESSION_NAME", "TELLAFEN-SESSION"), new XElement("SESSION_VALUE", session))));
        }

        private XElement SyncInfomation(XElement req)
        {
            if (!IsCompanyUser(req))
            {
                return Fail(req, "02", "用户不存在");
            }
            DateTime last = LastTime(req);
            XElement list = new XElement("ZXXX");
            foreach (Notice n in notices.Where(x => x.PublishTime > last))
            {
                XElement files = new XElement("FJLBS", n.Attachments.Select(a => new XElement("item", new XElement("FJMC", a.Key), new XElement("LINK", a.Value))));
                list.Add(new XElement("item",
                    new XElement("ZT", n.Title),
                    new XElement("FBSJ", n.PublishTime.ToString(TimeFormat)),
                    new XElement("FBDW", n.Publisher),
                    new XElement("ZWXX", Convert.ToBase64String(GZip(Encoding.UTF8.GetBytes(n.Body ?? string.Empty)))),
                    new XElement("ZXLX", n.Type),
                    new XElement("SFTC", n.Popup),
                    files));
            }
            return Ok(req, Attach(list));
        }

        private XElement ChangePassword(XElement req)
        {
            PortalUser user = FindUser((long)req.Element("USERID"));
            if (user == null)
            {
                return Fail(req, "02", "用户不存在");
            }
            if (user.Password != (string)req.Element("YMM"))
            {
                return Fail(req, "01", "原密码错误");
            }
            user.Password = (string)req.Element("NEW_PASSWORD");
            return Ok(req);
        }

        private XElement RecommendApps(XElement req)
        {
            XElement list = new XElement("TJXX");
            foreach (XElement app in apps)
            {
                list.Add(new XElement("item",
                    new XElement("CPH", (string)app.Attribute("CPH")),
                    new XElement("CPMC", (string)app.Attribute("CPMC")),
                    new XElement("BBH", (string)app.Attribute("BBH")),
                    new XElement("FBSJ", (string)app.Attribute("FBSJ")),
                    new XElement("BQSYZ", (string)app.Attribute("BQSYZ")),
                    new XElement("SM", (string)app.Attribute("SM")),
                    new XElement("TJDJ", (string)app.Attribute("TJDJ")),
                    new XElement("TB", Convert.ToBase64String(GZip(new byte[0])))));
            }
            return Ok(req, new XElement("AttachMsg", list));
        }

        private XElement UploadUsers(XElement req)
        {
            if (!IsCompanyUser(req))
            {
                return Fail(req, "02", "用户不存在");
            }
            DateTime stamp = NewStamp();
            foreach (XElement item in req.Element("QY_YH").Elements("item"))
            {
                PortalUser user = FindUser((long)item.Element("USERID"));
                if (user == null)
                {
                    continue;
                }
                user.RealName = (string)item.Element("XM");
                user.Email = (string)item.Element("EMAIL");
                user.Phone = (string)item.Element("SJHM");
                user.Stamp = stamp;
            }
            return Ok(req);
        }

        private XElement DownloadUsers(XElement req)
        {
            if ((string)req.Element("QYH") != qyh || !IsCompanyUser(req))
            {
                return Fail(req, "02", "用户不存在");
            }
            DateTime last = LastTime(req);
            XElement list = new XElement("YHXX");
            foreach (PortalUser u in users.Where(x => x.Stamp > last))
            {
                list.Add(new XElement("item",
                    new XElement("USERID", u.UserID),
                    new XElement("YHM", u.Name),
                    new XElement("XM", u.RealName),
                    new XElement("EMAIL", u.Email),
                    new XElement("SJHM", u.Phone),
                    new XElement("JS_DM", u.RoleID)));
            }
            return Ok(req, Attach(list));
        }

        private XElement DownloadAccounts(XElement req)
        {
            if ((string)req.Element("QYH") != qyh)
            {
                return Fail(req, "03", "企业不存在");
            }
            DateTime last = LastTime(req);
            XElement list = new XElement("ZHXX");
            foreach (Account a in accounts.Where(x => x.Stamp > last))
            {
                list.Add(new XElement("item", new XElement("YWBH_DM", a.Code), new XElement("BM", a.BM), new XElement("MC", a.MC), new XElement("YXBZ", a.YXBZ)));
            }
            return Ok(req, Attach(list));
        }

        private XElement AddUser(XElement req)
        {
            if ((string)req.Element("QYH") != qyh || !IsAdmin((long)req.Element("USERID")))
            {
                return Fail(req, "04", "没有添加用户的权限");
            }
            XElement u = req.Element("QY_YH");
            string name = ((string)u.Element("YHM") ?? string.Empty).Trim();
            if (name.Length == 0 || FindUser(name) != null)
            {
                return Fail(req, "05", "用户" + name + "已存在");
            }
            PortalUser user = new PortalUser
            {
                UserID = users.Max(x => x.UserID) + 1,
                Name = name,
                Password = (string)u.Element("MM"),
                RealName = (string)u.Element("XM"),
                Email = (string)u.Element("EMAIL"),
                Phone = (string)u.Element("SJHM"),
                RoleID = string.IsNullOrEmpty((string)u.Element("JS_DM")) ? "10" : (string)u.Element("JS_DM"),
                Stamp = NewStamp()
            };
            users.Add(user);
            return Ok(req, new XElement("USERID", user.UserID));
        }

        private XElement ReceiveMessage(XElement req)
        {
            long userID = (long)req.Element("USERID");
            long csID = (long)req.Element("KHBH");
            if (FindUser(userID) == null)
            {
                return Fail(req, "02", "用户不存在");
            }
            if (!customServices.ContainsKey(csID))
            {
                return Fail(req, "06", "客服不存在");
            }
            ChatMessage msg = new ChatMessage { UserID = userID, CSID = csID, Content = (string)req.Element("ZWXX"), Time = NewStamp() };
            received.Add(msg);
            return Ok(req, new XElement("FSSJ", msg.Time.ToString(TimeFormat)));
        }

        private XElement SyncFeedback(XElement req)
        {
            long userID = (long)req.Element("USERID");
            if (FindUser(userID) == null)
            {
                return Fail(req, "02", "用户不存在");
            }
            DateTime last = LastTime(req);
            XElement list = new XElement("KFFKXX");
            foreach (ChatMessage m in replies.Where(x => x.UserID == userID && x.Time > last))
            {
                // The client decodes ZWXX once more after reading it, so the text goes out escaped.
                list.Add(new XElement("item", new XElement("KFBH", m.CSID), new XElement("FKSJ", m.Time.ToString(TimeFormat)), new XElement("ZWXX", Escape(m.Content))));
            }
            return Ok(req, Attach(list));
        }

        private XElement ListCustomServices(string name)
        {
            return Ok(name, new XElement("AttachMsg", new XElement("KFLBS", customServices.Select(cs => new XElement("item", new XElement("KFBH", cs.Key), new XElement("KFMC", cs.Value))))));
        }

        private XElement ListServers(string name)
        {
            return Ok(name, new XElement("AttachMsg", new XElement("FWQS", servers.Select(s => new XElement("item",
                new XElement("FWQ_DM", (string)s.Attribute("FWQ_DM")),
                new XElement("FWQ_MC", (string)s.Attribute("FWQ_MC")),
                new XElement("FWQ_URL", (string)s.Attribute("FWQ_URL")))))));
        }

        private XElement UploadAppRoleUsers(XElement req)
        {
            if ((string)req.Element("QYH") != qyh || !IsAdmin((long)req.Element("USERID")))
            {
                return Fail(req, "04", "没有分配角色的权限");
            }
            List<long> ids = req.Element("APP_JSS").Elements("item").Select(i => (long)i.Element("USERID")).Distinct().ToList();
            if (ids.Any(id => FindUser(id) == null))
            {
                return Fail(req, "02", "用户不存在");
            }
            string key = (string)req.Element("CPH") + "\n" + (string)req.Element("JSDM");
            appRoles[key] = new AppRoleGroup { UserIDs = ids, Stamp = NewStamp() };
            return Ok(req);
        }

        private XElement DownloadAppRoleUsers(XElement req)
        {
            if ((string)req.Element("QYH") != qyh || !IsCompanyUser(req))
            {
                return Fail(req, "02", "用户不存在");
            }
            DateTime last = LastTime(req);
            XElement list = new XElement("APP_JSS");
            foreach (KeyValuePair<string, AppRoleGroup> group in appRoles.Where(g => g.Value.Stamp > last))
            {
                string[] key = group.Key.Split('\n');
                foreach (long id in group.Value.UserIDs)
                {
                    list.Add(new XElement("item", new XElement("CPH", key[0]), new XElement("JSDM", key[1]), new XElement("USERID", id)));
                }
            }
            return Ok(req, Attach(list));
        }

        private XElement AppStore(XElement req)
        {
            HashSet<string> installed = new HashSet<string>(((string)req.Element("EXISTS") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            XElement list = new XElement("TJXX");
            foreach (XElement app in apps.Where(a => !installed.Contains((string)a.Attribute("CPH"))))
            {
                list.Add(new XElement("item",
                    new XElement("CPH", (string)app.Attribute("CPH")),
                    new XElement("TB", string.Empty),
                    new XElement("CPMC", (string)app.Attribute("CPMC")),
                    new XElement("URL", ServerUrl + (string)app.Attribute("URL")),
                    new XElement("MD5", (string)app.Attribute("MD5")),
                    new XElement("BQSYZ", (string)app.Attribute("BQSYZ")),
                    new XElement("TJDJ", (string)app.Attribute("TJDJ")),
                    new XElement("WJCD", (string)app.Attribute("WJCD"))));
            }
            return Ok(req, new XElement("AttachMsg", list));
        }

        private XElement ResetPassword(XElement req)
        {
            PortalUser admin = FindUser((long)req.Element("GLY_USERID"));
            if (admin == null || admin.RoleID != "00" || admin.Password != (string)req.Element("GLY_PASSWORD"))
            {
                return Fail(req, "04", "管理员密码错误或没有权限");
            }
            PortalUser user = FindUser((long)req.Element("USERID"));
            if (user == null)
            {
                return Fail(req, "02", "用户不存在");
            }
            user.Password = (string)req.Element("NEW_PASSWORD");
            return Ok(req);
        }

        private XElement DeleteUsers(XElement req)
        {
            long operatorID = (long)req.Element("USERID");
            if ((string)req.Element("QYH") != qyh || !IsAdmin(operatorID))
            {
                return Fail(req, "04", "没有删除用户的权限");
            }
            List<PortalUser> deleted = new List<PortalUser>();
            foreach (XElement item in req.Element("QY_YH").Elements("item"))
            {
                long id;
                PortalUser user = long.TryParse(((string)item.Element("USERID")).Trim(), out id) ? FindUser(id) : null;
                if (user == null)
                {
                    return Fail(req, "02", "用户不存在");
                }
                if (user.UserID == operatorID)
                {
                    return Fail(req, "07", "不能删除当前登录的用户");
                }
                deleted.Add(user);
            }
            foreach (PortalUser user in deleted)
            {
                users.Remove(user);
                foreach (AppRoleGroup group in appRoles.Values)
                {
                    group.UserIDs.Remove(user.UserID);
                }
            }
            return Ok(req);
        }

        #endregion

        #region helpers

        private PortalUser FindUser(long userID)
        {
            return users.FirstOrDefault(u => u.UserID == userID);
        }

        private PortalUser FindUser(string name)
        {
            return users.FirstOrDefault(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private bool IsCompanyUser(XElement req)
        {
            return FindUser((long)req.Element("USERID")) != null;
        }

        private bool IsAdmin(long userID)
        {
            PortalUser user = FindUser(userID);
            return user != null && user.RoleID == "00";
        }

        private static DateTime LastTime(XElement req)
        {
            string text = (string)req.Element("LAST_TIME");
            return string.IsNullOrWhiteSpace(text) ? DateTime.MinValue : DateTime.ParseExact(text.Trim(), TimeFormat, CultureInfo.InvariantCulture);
        }

        private DateTime NewStamp()
        {
            DateTime now = Truncate(DateTime.Now);
            lastStamp = now > lastStamp ? now : lastStamp.AddSeconds(1);
            return lastStamp;
        }

        /// <summary>
        /// AttachMsg with the list and FKSJ, the time the client asks from next time. It is never
        /// earlier than a stamp already given, and later changes get later stamps.
        /// </summary>
        private XElement Attach(XElement list)
        {
            DateTime now = Truncate(DateTime.Now);
            DateTime fksj = now > lastStamp ? now : lastStamp;
            lastStamp = fksj;
            return new XElement("AttachMsg", list, new XElement("FKSJ", fksj.ToString(TimeFormat)));
        }

        private static DateTime Truncate(DateTime t)
        {
            return new DateTime(t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second);
        }

        private static XElement Ok(XElement req, params object[] content)
        {
            return Ok((string)req.Attribute("name"), content);
        }

        private static XElement Ok(string name, params object[] content)
        {
            return new XElement("TellafenXL", new XAttribute("name", name), new XElement("RtnCode", "00"), content);
        }

        private static XElement Fail(XElement req, string code, string message)
        {
            return Fail((string)req.Attribute("name"), code, message);
        }

        private static XElement Fail(string name, string code, string message)
        {
            return new XElement("TellafenXL", new XAttribute("name", name ?? string.Empty), new XElement("RtnCode", code), new XElement("RtnMsg", message));
        }

        private static string Escape(string text)
        {
            return (text ?? string.Empty).Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("'", "&apos;").Replace("\"", "&quot;");
        }

        private static byte[] GZip(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress))
                {
                    gz.Write(data, 0, data.Length);
                }
                return ms.ToArray();
            }
        }

        #endregion
    }
}
