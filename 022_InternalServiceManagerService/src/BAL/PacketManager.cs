/*
 * Builds XML request packets (each a TellafenXL root whose name attribute carries a YF-numbered
 * packet id), posts them to a configured server through HttpWebRequester and turns the XML replies
 * into local entities handed to the various manager classes. Every exchange follows one shape:
 * build the packet, trace it, call Request inside a try that turns any transport exception into a
 * logged error and a failure result, then parse the reply and go on only when RtnCode is "00". The
 * shared state is the validation dictionary: ValidateUser fills it from the login reply, and every
 * later Request sends a copy of it as HTTP headers, so login is expected to come first. The
 * incremental sync methods keep a per-user cursor through TimestampManager: they send the stored
 * SyncTime as LAST_TIME and, after saving the items, store the server's FKSJ value as the next
 * cursor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.IO.Compression;
using System.Diagnostics;
using System.Threading;
using System.Xml;
using Entity;
using ReturnValue = RALNEZO.CyriMex.HostContext.ReturnValue;

using RALNEZO.AppLib.Utility;
using InternalServiceManager.Interface;
using InternalServiceManager.Service.Utils;

namespace InternalServiceManager.Service.BAL
{
    /// <summary>
    /// Holds no per-instance data, so the trace source and the session header dictionary are shared
    /// by every caller in the process.
    /// </summary>
    public static class PacketManager
    {
        /// <summary>
        /// Every method writes sent and received packets here; in each trace format {0} is the
        /// current time, {1} is a line break used as a separator, and {2} is the packet text.
        /// </summary>
        private static TraceSource packetTrace = new TraceSource("PacketTrace");
        /// <summary>
        /// Session name/value pairs taken from the CLIENT_SESSION items of the last successful YF01
        /// reply; Request copies them into the headers of each outgoing HTTP request.
        /// </summary>
        private static Dictionary<string, string> validation = new Dictionary<string, string>();
        public static Dictionary<string, string> ValidationInfo
        {
            get
            {
                // Hands out a new dictionary, so callers can read the session values but cannot
                // add to or clear the shared one.
                return new Dictionary<string, string>(validation);
            }
        }

        /// <summary>
        /// Logs in with the given company number, account, password and status; returns null on a
        /// transport error or a non-"00" RtnCode, and otherwise a User built from the arguments
        /// plus the USERID and JS_DM from the reply, with the session headers replaced as a side
        /// effect.
        /// </summary>
        public static User ValidateUser(string qyh, string userName, string pwd, string status)
        {
            StringBuilder data = new StringBuilder();
            // Each value goes through Util.XmlEncoding before it is placed between tags, because
            // the packet is assembled as plain text rather than through an XML writer.
            data.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><TellafenXL name=\"YF01\">");
            data.AppendFormat("<QYH>{0}</QYH>", Util.XmlEncoding(qyh));
            data.AppendFormat("<YHZH>{0}</YHZH>", Util.XmlEncoding(userName));
            data.AppendFormat("<PASSWORD>{0}</PASSWORD>", Util.XmlEncoding(pwd));
            data.AppendFormat("<YHZT>{0}</YHZT>", Util.XmlEncoding(status));
            data.Append("</TellafenXL>");
            
            // Only the logged copy is masked; the packet actually sent still carries the real
            // password.
            packetTrace.TraceInformation("（{0}）报文ID：YF01{1}发送的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, HideSecrets(data.ToString()));

            string result = string.Empty;
            try
            {
                // Everything Request throws, including a missing NetParams setting, lands in the
                // catch below, so the caller sees null rather than an exception.
                result = Request(data.ToString());

                packetTrace.TraceInformation("（{0}）收到YF01的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, result);
            }
            catch (Exception ex)
            {
                packetTrace.TraceEvent(TraceEventType.Error, 1, "（{0}）接收报文YF01异常：{1}{2}{1}", DateTime.Now, Environment.NewLine, ex.Message);
                return null;
            }

            // Parsing sits outside the try, so a reply that is not well-formed XML, or one without
            // RtnCode, throws to the caller instead of returning null.
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(result);

            XmlNode node = xml.SelectSingleNode("/TellafenXL/RtnCode");

            if (node.InnerText != "00")
            {
                return null;
            }

            User user = new User();
            user.UserName = userName;
            user.Password = pwd;
            user.QYH = qyh;

            node = xml.SelectSingleNode("/TellafenXL/USER/USERID");
            // USERID must be present and numeric after trimming; " 1024 " parses to 1024, while an
            // empty value makes long.Parse throw.
            user.UserID = long.Parse(node.InnerText.Trim());

            node = xml.SelectSingleNode("/TellafenXL/USER/JS_DM");
            user.RoleID = node.InnerText;

            // The old session values are cleared only once the login reply has passed the RtnCode
            // check, so a failed login leaves the previous headers in place.
            validation.Clear();
            XmlNodeList nodes = xml.SelectNodes("/TellafenXL/CLIENT_SESSION/item");
            foreach (XmlNode n in nodes)
            {
                // Dictionary.Add throws on a repeated SESSION_NAME, which would leave only the
                // items read before it in the header set.
                validation.Add(n["SESSION_NAME"].InnerText, n["SESSION_VALUE"].InnerText);
            }

            return user;
        }

        /// <summary>
        /// Downloads news items published since the last sync for this user, saves each through
        /// InfomationManager, then advances the cursor stored under timestamp key "10".
        /// </summary>
        public static void SyncInfomation(string qyh, long userID)
        {
            // A null result means no earlier sync, which sends an empty LAST_TIME; otherwise the
            // stored SyncTime is sent in "yyyy-MM-dd HH:mm:ss" form, e.g. 2:05:09 PM on the 3rd of
            // a month becomes "…-03 14:05:09".
            Timestamp ts = TimestampManager.GetDetail("10", userID);

            StringBuilder data = new StringBuilder();
            data.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><TellafenXL name=\"YF02\">");
            data.AppendFormat("<QYH>{0}</QYH>", Util.XmlEncoding(qyh));
            data.AppendFormat("<USERID>{0}</USERID>", userID);
            if (ts == null)
            {
                data.Append("<LAST_TIME></LAST_TIME>");
            }
            else
            {
                data.AppendFormat("<LAST_TIME>{0}</LAST_TIME>", ts.SyncTime.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            data.Append("</TellafenXL>");

            packetTrace.TraceInformation("（{0}）报文ID：YF02{1}发送的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, data);

            string result = string.Empty;
            try
            {
                result = Request(data.ToString());
                packetTrace.TraceInformation("（{0}）收到YF02的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, result);
            }
            catch (Exception ex)
            {
                packetTrace.TraceEvent(TraceEventType.Error, 1, "（{0}）接收报文YF02异常：{1}{2}{1}", DateTime.Now, Environment.NewLine, ex.Message);
                return;
            }

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(result);

            XmlNode node = xml.SelectSingleNode("/TellafenXL/RtnCode");

            if (node.InnerText != "00")
            {
                return;
            }

            // Each item must carry ZT, FBSJ, FBDW, ZWXX, ZXLX, SFTC and FJLBS children; a missing
            // one makes the indexer yield null and the dereference throw, ending the loop with
            // earlier items already saved.
            XmlNodeList nodes = xml.SelectNodes("/TellafenXL/AttachMsg/ZXXX/item");
            foreach (XmlNode n in nodes)
            {
                Infomation info = new Infomation();
                info.UserID = userID;
                info.CreateTime = DateTime.Now;
                info.Title = n["ZT"].InnerText;
                // DateTime.Parse reads FBSJ using the current culture settings.
                info.PublishDate = DateTime.Parse(n["FBSJ"].InnerText);
                info.Publisher = n["FBDW"].InnerText;

                // ZWXX is Base64 text wrapping gzip data: it is decoded to bytes, inflated through
                // GZipStream into ms2, and the inflated bytes are read as UTF-8 to give the body
                // text.
                string gz = n["ZWXX"].InnerText;
                MemoryStream ms1 = new MemoryStream(Convert.FromBase64String(gz));
                MemoryStream ms2 = new MemoryStream();

                GZipStream gs = new GZipStream(ms1, CompressionMode.Decompress);
                Util.Copyto(gs, ms2);

                info.Body = Encoding.UTF8.GetString(ms2.ToArray());

                ms2.Close();
                gs.Close();
                ms1.Close();

                info.Type = byte.Parse(n["ZXLX"].InnerText);

                // Only "Y" after trimming turns the flag on: " Y " gives true, while "y", "N" or
                // an empty value give false.
                string popup = n["SFTC"].InnerText;
                if (!string.IsNullOrEmpty(popup))
                {
                    info.IsPop = popup.Trim() == "Y";
                }
                else
                {
                    info.IsPop = false;
                }
                // OuterXml keeps the FJLBS element itself, tags included, so the attachment list
                // is stored as an XML fragment for later parsing.
                info.Attachments = n["FJLBS"].OuterXml;
                InfomationManager.AddInformation(info);
            }

            // The cursor is written only after every item has been saved, so if an item throws,
            // the next call asks again from the previous LAST_TIME; FKSJ comes from the reply,
            // keeping the cursor on the server's clock.
            node = xml.SelectSingleNode("/TellafenXL/AttachMsg/FKSJ");
            if (ts == null)
            {
                TimestampManager.Insert("10", "资讯信息同步时间", userID, DateTime.Parse(node.InnerText), DateTime.Now);
            }
            else
            {
                TimestampManager.Update(DateTime.Parse(node.InnerText), DateTime.Now, userID, "10");
            }
        }

        /// <summary>
        /// Asks the server to change the password for userID; Success stays true unless the request
        /// fails (fixed message) or RtnCode is not "00" (message taken from RtnMsg).
        /// </summary>
        public static ReturnValue ChangePassword(long userID, string oldPwd, string newPwd)
        {
            ReturnValue rv = new ReturnValue();
            rv.Success = true;
            StringBuilder data = new StringBuilder();
            data.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><TellafenXL name=\"YF03\">");
            data.AppendFormat("<USERID>{0}</USERID>", userID);
            data.AppendFormat("<YMM>{0}</YMM>", Util.XmlEncoding(oldPwd));
            data.AppendFormat("<NEW_PASSWORD>{0}</NEW_PASSWORD>", Util.XmlEncoding(newPwd));
            data.Append("</TellafenXL>");

            packetTrace.TraceInformation("（{0}）报文ID：YF03{1}发送的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, HideSecrets(data.ToString()));

            string result = string.Empty;
            try
            {
                result = Request(data.ToString());

                packetTrace.TraceInformation("（{0}）收到YF03的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, result);
            }
            catch (Exception ex)
            {
                packetTrace.TraceEvent(TraceEventType.Error, 1, "（{0}）接收报文YF03异常：{1}{2}{1}", DateTime.Now, Environment.NewLine, ex.Message);
                rv.Success = false;
                rv.Message = "密码修改失败";
                return rv;
            }

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(result);

            XmlNode node = xml.SelectSingleNode("/TellafenXL/RtnCode");

            // A non-"00" reply must include RtnMsg, since its InnerText is read without a null
            // check.
            if (node.InnerText != "00")
            {
                rv.Success = false;
                rv.Message = xml.SelectSingleNode("/TellafenXL/RtnMsg").InnerText;
                return rv;
            }
            return rv;
        }

        /// <summary>
        /// Replaces the locally stored recommended apps with the TJXX list from a YF04 reply.
        /// </summary>
        public static void GetRecommendApps(long userID)
        {
            StringBuilder data = new StringBuilder();
            data.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><TellafenXL name=\"YF04\">");
            data.AppendFormat("<USERID>{0}</USERID>", userID);
            data.Append("</TellafenXL>");

            packetTrace.TraceInformation("（{0}）报文ID：YF04{1}发送的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, data);

            string result = string.Empty;
            try
            {
                result = Request(data.ToString());

                packetTrace.TraceInformation("（{0}）收到YF04的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, result);
            }
            catch (Exception ex)
            {
                packetTrace.TraceEvent(TraceEventType.Error, 1, "（{0}）接收报文YF04异常：{1}{2}{1}", DateTime.Now, Environment.NewLine, ex.Message);
                return;
            }

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(result);

            XmlNode node = xml.SelectSingleNode("/TellafenXL/RtnCode");

            // Returning here before AppManager.ClearRecommendApp keeps the previous
            // recommendations whenever the server reports failure or the request throws.
            if (node.InnerText != "00")
            {
                return;
            }

            //先清空数据表已存在的推荐信息
            AppManager.ClearRecommendApp();

            XmlNodeList nodes = xml.SelectNodes("/TellafenXL/AttachMsg/TJXX/item");
            foreach (XmlNode n in nodes)
            {
                RecommendedApp app = new RecommendedApp();
                app.AppID = n["CPH"].InnerText;
                app.DisplayName = n["CPMC"].InnerText;
                app.Version = n["BBH"].InnerText;
                app.PublishDate = DateTime.Parse(n["FBSJ"].InnerText);
                app.Publisher = n["BQSYZ"].InnerText;
                app.Description = n["SM"].InnerText;
                app.Star = byte.Parse(n["TJDJ"].InnerText);

                // TB holds a Base64, gzip-compressed icon; it is inflated the same way as the news
                // body but kept as raw bytes rather than decoded to text.
                string gz = n["TB"].InnerText;
                MemoryStream ms1 = new MemoryStream(Convert.FromBase64String(gz));
                MemoryStream ms2 = new MemoryStream();

                GZipStream gs = new GZipStream(ms1, CompressionMode.Decompress);
                Util.Copyto(gs, ms2);

                app.Icon = ms2.ToArray();

                ms2.Close();

                gs.Close();

                ms1.Close();

                AppManager.AddRecommendApp(app);
            }
        }

        /// <summary>
        /// Sends locally changed users (UserManager.GetUpdatedUser) to the server in one YF05
        /// packet; with a null or empty list no request is made at all.
        /// </summary>
        public static void UploadUsers(string qyh, long userID)
        {
            List<User> users = UserManager.GetUpdatedUser();
            if (users == null || users.Count == 0)
            {
                return;
            }

            StringBuilder data = new StringBuilder();
            data.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><TellafenXL name=\"YF05\">");
            data.AppendFormat("<QYH>{0}</QYH>", Util.XmlEncoding(qyh));
            data.AppendFormat("<USERID>{0}</USERID>", userID);
            data.Append("<QY_YH>");
            foreach (User u in users)
            {
                data.Append("<item>");
                data.AppendFormat("<USERID>{0}</USERID>", u.UserID);
                data.AppendFormat("<YHM>{0}</YHM>", Util.XmlEncoding(u.UserName));
                // The password element is always sent empty here, so this packet carries no
                // passwords even though it is logged without masking.
                data.Append("<MM></MM>");
                data.AppendFormat("<XM>{0}</XM>", Util.XmlEncoding(u.RealName));
                data.AppendFormat("<EMAIL>{0}</EMAIL>", Util.XmlEncoding(u.Email));
                data.AppendFormat("<SJHM>{0}</SJHM>", Util.XmlEncoding(u.CellPhone));
                data.AppendFormat("<JS_DM>{0}</JS_DM>", u.RoleID);
                data.Append("</item>");
            }
            data.Append("</QY_YH></TellafenXL>");

            packetTrace.TraceInformation("（{0}）报文ID：YF05{1}发送的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, data);

            string result = string.Empty;
            try
            {
                result = Request(data.ToString());

                packetTrace.TraceInformation("（{0}）收到YF05的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, result);
            }
            catch (Exception ex)
            {
                packetTrace.TraceEvent(TraceEventType.Error, 1, "（{0}）接收报文YF05异常：{1}{2}{1}", DateTime.Now, Environment.NewLine, ex.Message);
                return;
            }

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(result);

            XmlNode node = xml.SelectSingleNode("/TellafenXL/RtnCode");

            // The temp data under key "01" is deleted only on a "00" reply; a failed request or
            // any other code leaves it untouched.
            if (node.InnerText == "00")
            {
                TempDataManager.DeleteTempData("01");
            }
        }

        /// <summary>
        /// Downloads users changed since the last sync (timestamp key "00") and adds each locally
        /// with an empty password and the given company number.
        /// </summary>
        public static void DownloadUsers(string qyh, long userID)
        {
            Timestamp ts = TimestampManager.GetDetail("00", userID);

            StringBuilder str = new StringBuilder();
            str.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><TellafenXL name=\"YF06\">");
            str.AppendFormat("<QYH>{0}</QYH>", Util.XmlEncoding(qyh));
            str.AppendFormat("<USERID>{0}</USERID>", userID);
            if (ts == null)
            {
                str.Append("<LAST_TIME></LAST_TIME>");
            }
            else
            {
                str.AppendFormat("<LAST_TIME>{0}</LAST_TIME>", ts.SyncTime.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            str.Append("</TellafenXL>");

            packetTrace.TraceInformation("（{0}）报文ID：YF06{1}发送的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, str);

            string result = string.Empty;
            try
            {
                result = Request(str.ToString());

                packetTrace.TraceInformation("（{0}）收到YF06的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, result);
            }
            catch (Exception ex)
            {
                packetTrace.TraceEvent(TraceEventType.Error, 1, "（{0}）接收报文YF06异常：{1}{2}{1}", DateTime.Now, Environment.NewLine, ex.Message);
                return;
            }

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(result);

            XmlNode node = xml.SelectSingleNode("/TellafenXL/RtnCode");

            if (node.InnerText != "00")
            {
                return;
            }

            XmlNodeList nodes = xml.SelectNodes("/TellafenXL/AttachMsg/YHXX/item");
            foreach (XmlNode n in nodes)
            {
                // Every YHXX item needs USERID, YHM, XM, EMAIL, SJHM and JS_DM children; USERID
                // must parse as a long or the loop throws with earlier users already added.
                UserManager.AddUser(new User
                {
                    UserID = long.Parse(n["USERID"].InnerText),
                    CreateTime = DateTime.Now,
                    UserName = n["YHM"].InnerText,
                    Password = string.Empty,
                    RealName = n["XM"].InnerText,
                    Email = n["EMAIL"].InnerText,
                    CellPhone = n["SJHM"].InnerText,
                    RoleID = n["JS_DM"].InnerText,
                    QYH = qyh
                });
            }

            // Same cursor rule as the news sync: FKSJ from the reply is stored only after all
            // users were added.
            node = xml.SelectSingleNode("/TellafenXL/AttachMsg/FKSJ");
            if (ts == null)
            {
                TimestampManager.Insert("00", "用户信息同步时间", userID, DateTime.Parse(node.InnerText), DateTime.Now);
            }
            else
            {
                TimestampManager.Update(DateTime.Parse(node.InnerText), DateTime.Now, userID, "00");
            }
        }

        /// <summary>
        /// Downloads ZHXX account records for the company since the last sync (timestamp key "20")
        /// and saves each through QYXXManager.SaveQYZH.
        /// </summary>
        public static void DownloadQYZHXX(string qyh, long userID)
        {
            Timestamp ts = TimestampManager.GetDetail("20", userID);

            StringBuilder str = new StringBuilder();
            str.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><TellafenXL name=\"YF07\">");
            // Unlike the other sync packets, this one sends no USERID; userID is used only as the
            // owner of the local timestamp.
            str.AppendFormat("<QYH>{0}</QYH>", Util.XmlEncoding(qyh));
            if (ts == null)
            {
                str.Append("<LAST_TIME></LAST_TIME>");
            }
            else
            {
                str.AppendFormat("<LAST_TIME>{0}</LAST_TIME>", ts.SyncTime.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            str.Append("</TellafenXL>");

            packetTrace.TraceInformation("（{0}）报文ID：YF07{1}发送的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, str);

            string result = string.Empty;
            try
            {
                result = Request(str.ToString());

                packetTrace.TraceInformation("（{0}）收到YF07的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, result);
            }
            catch (Exception ex)
            {
                packetTrace.TraceEvent(TraceEventType.Error, 1, "（{0}）接收报文YF07异常：{1}{2}{1}", DateTime.Now, Environment.NewLine, ex.Message);
                return;
            }

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(result);

            XmlNode node = xml.SelectSingleNode("/TellafenXL/RtnCode");

            if (node.InnerText != "00")
            {
                return;
            }

            // The record fields are copied as text with no parsing, so only a missing child
            // element can stop the loop.
            XmlNodeList nodes = xml.SelectNodes("/TellafenXL/AttachMsg/ZHXX/item");
            foreach (XmlNode n in nodes)
            {
                QYXXManager.SaveQYZH(new Entity.QYZHXX
                {
                    YWBH_DM = n["YWBH_DM"].InnerText,
                    BM = n["BM"].InnerText,
                    MC = n["MC"].InnerText,
                    YXBZ = n["YXBZ"].InnerText,
                    QYH = qyh
                });
            }

            node = xml.SelectSingleNode("/TellafenXL/AttachMsg/FKSJ");
            if (ts == null)
            {
                TimestampManager.Insert("20", "企业账户信息同步时间", userID, DateTime.Parse(node.InnerText), DateTime.Now);
            }
            else
            {
                TimestampManager.Update(DateTime.Parse(node.InnerText), DateTime.Now, userID, "20");
            }
        }

        /// <summary>
        /// Registers a new user on the server on behalf of user cuid; on success the
        /// server-assigned id is written back into the passed User object, so the caller sees it
        /// after the call.
        /// </summary>
        public static ReturnValue AddUser(User user, long cuid)
        {
            ReturnValue rv = new ReturnValue();
            rv.Success = true;
            StringBuilder data = new StringBuilder();
            data.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><TellafenXL name=\"YF09\">");
            data.AppendFormat("<QYH>{0}</QYH>", Util.XmlEncoding(user.QYH));
            // The outer USERID is the acting user cuid, while the USERID inside QY_YH is the new
            // user's own id.
            data.AppendFormat("<USERID>{0}</USERID>", cuid);
            data.Append("<QY_YH>");
            data.AppendFormat("<USERID>{0}</USERID>", user.UserID);
            data.AppendFormat("<YHM>{0}</YHM>", Util.XmlEncoding(user.UserName));
            // This packet carries the new user's password, which is why the trace line below goes
            // through HideSecrets.
            data.AppendFormat("<MM>{0}</MM>", Util.XmlEncoding(user.Password));
            data.AppendFormat("<XM>{0}</XM>", Util.XmlEncoding(user.RealName));
            data.AppendFormat("<EMAIL>{0}</EMAIL>", Util.XmlEncoding(user.Email));
            data.AppendFormat("<SJHM>{0}</SJHM>", Util.XmlEncoding(user.CellPhone));
            data.AppendFormat("<JS_DM>{0}</JS_DM>", user.RoleID);
            data.Append("</QY_YH></TellafenXL>");

            packetTrace.TraceInformation("（{0}）报文ID：YF09{1}发送的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, HideSecrets(data.ToString()));

            string result = string.Empty;
            try
            {
                result = Request(data.ToString());

                packetTrace.TraceInformation("（{0}）收到YF09的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, result);
            }
            catch (Exception ex)
            {
                packetTrace.TraceEvent(TraceEventType.Error, 1, "（{0}）接收报文YF09异常：{1}{2}{1}", DateTime.Now, Environment.NewLine, ex.Message);
                rv.Success = false;
                rv.Message = "添加用户失败";
                return rv;
            }

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(result);

            XmlNode node = xml.SelectSingleNode("/TellafenXL/RtnCode");

            if (node.InnerText == "00")
            {
                // Overwrites whatever UserID the caller supplied; the reply must contain a numeric
                // /TellafenXL/USERID on success or long.Parse throws.
                user.UserID = long.Parse(xml.SelectSingleNode("/TellafenXL/USERID").InnerText);
            }
            else
            {
                rv.Success = false;
                rv.Message = xml.SelectSingleNode("/TellafenXL/RtnMsg").InnerText;
            }
            return rv;
        }

        /// <summary>
        /// Returns false without touching the network when no network parameters are loaded,
        /// otherwise tests the stored server and proxy.
        /// </summary>
        public static bool NetworkTest()
        {
            if (NetParamsMananger.NetParams == null)
                return false;
            return NetworkTest(NetParamsMananger.NetParams.ZTQServer, NetParamsMananger.WebProxyInfo);
        }
        /// <summary>
        /// Sends an empty YF10 packet to the given server through the given proxy and reports true
        /// only for a "00" reply; a transport error gives false, while an unparsable reply still
        /// throws.
        /// </summary>
        public static bool NetworkTest(string server, WebProxyInfo proxy)
        {
            StringBuilder data = new StringBuilder();
            data.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><TellafenXL name=\"YF10\"></TellafenXL>");

            packetTrace.TraceInformation("（{0}）报文ID：YF10{1}发送的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, data);

            string result = string.Empty;
            try
            {
                // The session headers from the last login are attached here too, even though the
                // server and proxy are supplied by the caller.
                result = Request(data.ToString(), server, proxy);

                packetTrace.TraceInformation("（{0}）收到YF10的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, result);
            }
            catch (Exception ex)
            {
                packetTrace.TraceEvent(TraceEventType.Error, 1, "（{0}）接收报文YF10异常：{1}{2}{1}", DateTime.Now, Environment.NewLine, ex.Message);
                return false;
            }

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(result);

            XmlNode node = xml.SelectSingleNode("/TellafenXL/RtnCode");

            if (node.InnerText == "00")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends one customer-service message and stores it locally through CustomServiceManager
        /// only after the server answers "00".
        /// </summary>
        public static ReturnValue SendKFMessage(CSMessage msg)
        {
            ReturnValue rv = new ReturnValue();
            rv.Success = true;
            StringBuilder data = new StringBuilder();
            data.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><TellafenXL name=\"YF11\">");
            data.AppendFormat("<USERID>{0}</USERID>", msg.UserID);
            // Only the content is XML-encoded; UserID and CSID are numeric values written
            // directly.
            data.AppendFormat("<ZWXX>{0}</ZWXX>", Util.XmlEncoding(msg.Content));
            data.AppendFormat("<KHBH>{0}</KHBH>", msg.CSID);
            data.Append("</TellafenXL>");

            packetTrace.TraceInformation("（{0}）报文ID：YF11{1}发送的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, data);

            string result = string.Empty;
            try
            {
                result = Request(data.ToString());

                packetTrace.TraceInformation("（{0}）收到YF11的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, result);
            }
            catch (Exception ex)
            {
                packetTrace.TraceEvent(TraceEventType.Error, 1, "（{0}）接收报文YF11异常：{1}{2}{1}", DateTime.Now, Environment.NewLine, ex.Message);
                rv.Success = false;
                rv.Message = "发送失败";
                return rv;
            }

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(result);

            XmlNode node = xml.SelectSingleNode("/TellafenXL/RtnCode");

            if (node.InnerText != "00")
            {
                rv.Success = false;
                rv.Message = xml.SelectSingleNode("/TellafenXL/RtnMsg").InnerText;
                return rv;
            }
            else
            {
                // FSSJ is optional: when present it replaces msg.CreateTime with the server's send
                // time, otherwise the caller's value is stored unchanged.
                node = xml.SelectSingleNode("/TellafenXL/FSSJ");
                if (node != null)
                {
                    msg.CreateTime = DateTime.Parse(node.InnerText);
                }
                CustomServiceManager.AddCSSendMessage(msg);
                return rv;
            }
        }

        /// <summary>
        /// Downloads customer-service replies since the last sync (timestamp key "30") and stores
        /// each as a feedback message for userID.
        /// </summary>
        public static void SyncKFFeedback(long userID)
        {
            Timestamp ts = TimestampManager.GetDetail("30", userID);
            StringBuilder data = new StringBuilder();
            data.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><TellafenXL name=\"YF12\">");
            data.AppendFormat("<USERID>{0}</USERID>", userID);
            if (ts == null)
            {
                data.Append("<LAST_TIME></LAST_TIME>");
            }
            else
            {
                data.AppendFormat("<LAST_TIME>{0}</LAST_TIME>", ts.SyncTime.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            data.Append("</TellafenXL>");

            packetTrace.TraceInformation("（{0}）报文ID：YF12{1}发送的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, data);

            string result = string.Empty;
            try
            {
                result = Request(data.ToString());

                packetTrace.TraceInformation("（{0}）收到YF12的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, result);
            }
            catch (Exception ex)
            {
                packetTrace.TraceEvent(TraceEventType.Error, 1, "（{0}）接收报文YF12异常：{1}{2}{1}", DateTime.Now, Environment.NewLine, ex.Message);
                return;
            }

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(result);

            XmlNode node = xml.SelectSingleNode("/TellafenXL/RtnCode");

            if (node.InnerText != "00")
            {
                return;
            }

            XmlNodeList nodes = xml.SelectNodes("/TellafenXL/AttachMsg/KFFKXX/item");
            foreach (XmlNode n in nodes)
            {
                // InnerText has already resolved one level of XML entities, and Util.XmlDecoding
                // is applied on top of that before the content is stored.
                CustomServiceManager.AddCSFeedbackMessage(new CSMessage
                {
                    UserID = userID,
                    CSID = long.Parse(n["KFBH"].InnerText),
                    CreateTime = DateTime.Parse(n["FKSJ"].InnerText),
                    Content = Util.XmlDecoding(n["ZWXX"].InnerText)
                });
            }

            // The cursor again comes from the reply's FKSJ and is stored only after all replies
            // were saved.
            node = xml.SelectSingleNode("/TellafenXL/AttachMsg/FKSJ");
            if (ts == null)
            {
                TimestampManager.Insert("30", "客服反馈信息同步时间", userID, DateTime.Parse(node.InnerText), DateTime.Now);
            }
            else
            {
                TimestampManager.Update(DateTime.Parse(node.InnerText), DateTime.Now, userID, "30");
            }
        }

        /// <summary>
        /// Fetches the full customer-service list (no LAST_TIME) and upserts each entry by its KFBH
        /// number.
        /// </summary>
        public static void SyncCustomService(string qyh, long userID)
        {
            StringBuilder data = new StringBuilder();
            data.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><TellafenXL name=\"YF13\">");
            data.AppendFormat("<QYH>{0}</QYH>", Util.XmlEncoding(qyh));
            data.AppendFormat("<USERID>{0}</USERID>", userID);
            data.Append("</TellafenXL>");

            packetTrace.TraceInformation("（{0}）报文ID：YF13{1}发送的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, data);

            string result = string.Empty;
            try
            {
                result = Request(data.ToString());

                packetTrace.TraceInformation("（{0}）收到YF13的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, result);
            }
            catch (Exception ex)
            {
                packetTrace.TraceEvent(TraceEventType.Error, 1, "（{0}）接收报文YF13异常：{1}{2}{1}", DateTime.Now, Environment.NewLine, ex.Message);
                return;
            }

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(result);

            XmlNode node = xml.SelectSingleNode("/TellafenXL/RtnCode");

            if (node.InnerText != "00")
            {
                return;
            }

            XmlNodeList nodes = xml.SelectNodes("/TellafenXL/AttachMsg/KFLBS/item");
            foreach (XmlNode n in nodes)
            {
                CustomService cs = new CustomService();
                cs.ID = long.Parse(n["KFBH"].InnerText);
                cs.Name = n["KFMC"].InnerText;

                // Existing ids are updated and new ones added; entries missing from the reply are
                // not removed locally.
                if (CustomServiceManager.ExistsCustomService(cs.ID))
                {
                    CustomServiceManager.UpdateCustomService(cs);
                }
                else
                {
                    CustomServiceManager.AddCustomService(cs);
                }
            }
        }

        /// <summary>
        /// Fetches the server address list and saves it in one ServerAddress.Save call.
        /// </summary>
        public static void SyncServerAddress(string qyh, long userID)
        {
            StringBuilder data = new StringBuilder();
            data.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><TellafenXL name=\"YF14\">");
            data.AppendFormat("<QYH>{0}</QYH>", Util.XmlEncoding(qyh));
            data.AppendFormat("<USERID>{0}</USERID>", userID);
            data.Append("</TellafenXL>");

            packetTrace.TraceInformation("（{0}）报文ID：YF14{1}发送的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, data);

            string result = string.Empty;
            try
            {
                result = Request(data.ToString());

                packetTrace.TraceInformation("（{0}）收到YF14的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, result);
            }
            catch (Exception ex)
            {
                packetTrace.TraceEvent(TraceEventType.Error, 1, "（{0}）接收报文YF14异常：{1}{2}{1}", DateTime.Now, Environment.NewLine, ex.Message);
                return;
            }

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(result);

            XmlNode node = xml.SelectSingleNode("/TellafenXL/RtnCode");

            if (node.InnerText != "00")
            {
                return;
            }

            // Items are collected first, so a non-numeric FWQ_DM makes int.Parse throw before
            // anything is saved.
            List<ServerAddress> saList = new List<ServerAddress>();

            XmlNodeList nodes = xml.SelectNodes("/TellafenXL/AttachMsg/FWQS/item");
            foreach (XmlNode n in nodes)
            {
                ServerAddress sa = new Entity.ServerAddress();
                sa.Code = int.Parse(n["FWQ_DM"].InnerText);
                sa.Name = n["FWQ_MC"].InnerText;
                sa.Address = n["FWQ_URL"].InnerText;
                saList.Add(sa);
            }
            ServerAddress.Save(saList);
        }

        /// <summary>
        /// Sends the set of users to hold role roleID in app appID; an empty userIDs list sends an
        /// empty APP_JSS element.
        /// </summary>
        public static ReturnValue UploadAppRoleUsers(string qyh, long userID, string appID, List<long> userIDs, string roleID)
        {
            ReturnValue rv = new ReturnValue();
            rv.Success = true;
            StringBuilder data = new StringBuilder();
            data.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><TellafenXL name=\"YF15\">");
            data.AppendFormat("<QYH>{0}</QYH>", Util.XmlEncoding(qyh));
            data.AppendFormat("<USERID>{0}</USERID>", userID);
            data.AppendFormat("<CPH>{0}</CPH>", Util.XmlEncoding(appID));
            // roleID is written without XmlEncoding, unlike appID and qyh.
            data.AppendFormat("<JSDM>{0}</JSDM>", roleID);
            data.Append("<APP_JSS>");
            foreach (long id in userIDs)
            {
                data.Append("<item>");
                data.AppendFormat("<USERID>{0}</USERID>", id);
                data.Append("</item>");
            }
            data.Append("</APP_JSS></TellafenXL>");

            packetTrace.TraceInformation("（{0}）报文ID：YF15{1}发送的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, data);

            string result = string.Empty;
            try
            {
                result = Request(data.ToString());

                packetTrace.TraceInformation("（{0}）收到YF15的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, result);
            }
            catch (Exception ex)
            {
                packetTrace.TraceEvent(TraceEventType.Error, 1, "（{0}）接收报文YF15异常：{1}{2}{1}", DateTime.Now, Environment.NewLine, ex.Message);
                rv.Success = false;
                // Unlike ChangePassword and AddUser, a transport failure here reports the
                // exception text instead of a fixed message.
                rv.Message = ex.Message;
                return rv;
            }

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(result);

            XmlNode node = xml.SelectSingleNode("/TellafenXL/RtnCode");

            if (node.InnerText != "00")
            {
                rv.Success = false;
                rv.Message = xml.SelectSingleNode("/TellafenXL/RtnMsg").InnerText;
                return rv;
            }
            return rv;
        }

        /// <summary>
        /// Downloads app/role/user assignments since the last sync (timestamp key "40"), groups
        /// them, and applies one AssignAppRole call per app and role pair.
        /// </summary>
        public static void DownloadAppRoleUsers(string qyh, long userID)
        {
            Timestamp ts = TimestampManager.GetDetail("40", userID);
            StringBuilder data = new StringBuilder();
            data.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><TellafenXL name=\"YF16\">");
            data.AppendFormat("<QYH>{0}</QYH>", Util.XmlEncoding(qyh));
            data.AppendFormat("<USERID>{0}</USERID>", userID);
            if (ts == null)
            {
                data.Append("<LAST_TIME></LAST_TIME>");
            }
            else
            {
                data.AppendFormat("<LAST_TIME>{0}</LAST_TIME>", ts.SyncTime.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            data.Append("</TellafenXL>");

            packetTrace.TraceInformation("（{0}）报文ID：YF16{1}发送的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, data);

            string result = string.Empty;
            try
            {
                result = Request(data.ToString());

                packetTrace.TraceInformation("（{0}）收到YF16的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, result);
            }
            catch (Exception ex)
            {
                packetTrace.TraceEvent(TraceEventType.Error, 1, "（{0}）接收报文YF16异常：{1}{2}{1}", DateTime.Now, Environment.NewLine, ex.Message);
                return;
            }

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(result);

            XmlNode node = xml.SelectSingleNode("/TellafenXL/RtnCode");

            if (node.InnerText != "00")
            {
                return;
            }

            // Maps app id to role id to user ids, so repeated rows collapse before anything is
            // written.
            Dictionary<string, Dictionary<string, List<long>>> cache = new Dictionary<string, Dictionary<string, List<long>>>();

            XmlNodeList nodes = xml.SelectNodes("/TellafenXL/AttachMsg/APP_JSS/item");
            foreach (XmlNode n in nodes)
            {
                string appid = n["CPH"].InnerText;
                string roleid = n["JSDM"].InnerText;
                long uid = long.Parse(n["USERID"].InnerText);

                Dictionary<string, List<long>> appCache = null;
                if (!cache.ContainsKey(appid))
                {
                    appCache = new Dictionary<string, List<long>>();
                    appCache.Add(roleid, new List<long> { uid });
                    cache.Add(appid, appCache);
                }
                else
                {
                    appCache = cache[appid];
                    // When a role is new, its list is created holding uid, so the Contains check
                    // just below is then true and uid is not added twice; e.g. rows
                    // (A,r1,5),(A,r1,5),(A,r2,7),(B,r1,5) give {A:{r1:[5],r2:[7]},B:{r1:[5]}}.
                    if (!appCache.ContainsKey(roleid))
                    {
                        appCache.Add(roleid, new List<long> { uid });
                    }
                    if (!appCache[roleid].Contains(uid))
                    {
                        appCache[roleid].Add(uid);
                    }
                }
            }

            // For the example above this makes three AssignAppRole calls: A/r1 with [5], A/r2 with
            // [7] and B/r1 with [5].
            foreach (KeyValuePair<string, Dictionary<string, List<long>>> appKvp in cache)
            {
                foreach (KeyValuePair<string, List<long>> roleKvp in appKvp.Value)
                {
                    UserManager.AssignAppRole(qyh, appKvp.Key, roleKvp.Value, roleKvp.Key);
                }
            }

            node = xml.SelectSingleNode("/TellafenXL/AttachMsg/FKSJ");
            if (ts == null)
            {
                TimestampManager.Insert("40", "应用角色用户信息同步时间", userID, DateTime.Parse(node.InnerText), DateTime.Now);
            }
            else
            {
                TimestampManager.Update(DateTime.Parse(node.InnerText), DateTime.Now, userID, "40");
            }
        }

        /// <summary>
        /// Asks the store for apps, sending the ids of the installed apps, and returns them as
        /// AppBase objects; any failure yields an empty list, never null.
        /// </summary>
        public static List<AppBase> GetAppFromAppStore(long userID)
        {
            List<AppBase> result = new List<AppBase>();

            StringBuilder data = new StringBuilder();
            data.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><TellafenXL name=\"YF17\">");
            data.AppendFormat("<USERID>{0}</USERID>", userID);
            data.Append("<EXISTS>");

            List<InstalledApp> installed = AppManager.GetInstalledApps();
            int i = 0;
            // The comma goes after every id but the last: for installed ids a, b, c, count is 2,
            // so commas follow i = 0 and 1, giving "a,b,c"; with no installed apps count is -1 and
            // EXISTS stays empty.
            int count = installed.Count - 1;
            foreach (InstalledApp app in installed)
            {
                data.Append(app.AppID);
                if (i < count)
                {
                    data.Append(",");
                }
                i++;
            }
            
            data.Append("</EXISTS></TellafenXL>");

            packetTrace.TraceInformation("（{0}）报文ID：YF17{1}发送的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, data);

            string temp = string.Empty;
            try
            {
                temp = Request(data.ToString());

                packetTrace.TraceInformation("（{0}）收到YF17的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, temp);
            }
            catch (Exception ex)
            {
                packetTrace.TraceEvent(TraceEventType.Error, 1, "（{0}）接收报文YF17异常：{1}{2}{1}", DateTime.Now, Environment.NewLine, ex.Message);
                // Returns the still-empty list created at the start, so callers can tell failure
                // from success only by the count.
                return result;
            }

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(temp);

            XmlNode node = xml.SelectSingleNode("/TellafenXL/RtnCode");

            if (node.InnerText != "00")
            {
                return result;
            }

            XmlNodeList nodes = xml.SelectNodes("/TellafenXL/AttachMsg/TJXX/item");
            foreach (XmlNode n in nodes)
            {
                AppBase app = new AppBase();
                app.AppID = n["CPH"].InnerText;
                // TB is stored as text here, without the Base64 and gzip decoding used for the
                // recommended-app icons.
                app.IconPath = n["TB"].InnerText;
                app.DisplayName = n["CPMC"].InnerText;
                app.Address = n["URL"].InnerText;
                app.MD5 = n["MD5"].InnerText;
                app.Publisher = n["BQSYZ"].InnerText;

                byte by = 0;
                if (byte.TryParse(n["TJDJ"].InnerText, out by))
                {
                    app.Star = by;
                }

                // WJCD is parsed as a decimal (current culture) and truncated toward zero, so
                // "1536.7" gives a Size of 1536; an unparsable value leaves Size at its default,
                // as an unparsable TJDJ does for Star.
                decimal de = 0;
                if (decimal.TryParse(n["WJCD"].InnerText, out de))
                {
                    app.Size = (long)de;
                }

                result.Add(app);
            }
            return result;
        }

        /// <summary>
        /// Resets userID's password using the administrator's id and password; results follow the
        /// same rules as ChangePassword, except that a transport failure reports the exception
        /// text.
        /// </summary>
        public static ReturnValue ResetPassword(long adminID, string adminPwd, long userID, string newPwd)
        {

            ReturnValue rv = new ReturnValue();
            rv.Success = true;
            StringBuilder data = new StringBuilder();
            data.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><TellafenXL name=\"YF23\">");
            data.AppendFormat("<GLY_USERID>{0}</GLY_USERID>", adminID);
            data.AppendFormat("<GLY_PASSWORD>{0}</GLY_PASSWORD>", Util.XmlEncoding(adminPwd));
            data.AppendFormat("<USERID>{0}</USERID>", userID);
            data.AppendFormat("<NEW_PASSWORD>{0}</NEW_PASSWORD>", Util.XmlEncoding(newPwd));
            data.Append("</TellafenXL>");

            // Both GLY_PASSWORD and NEW_PASSWORD are masked in this trace line.
            packetTrace.TraceInformation("（{0}）报文ID：YF23{1}发送的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, HideSecrets(data.ToString()));

            string result = string.Empty;
            try
            {
                result = Request(data.ToString());

                packetTrace.TraceInformation("（{0}）收到YF23的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, result);
            }
            catch (Exception ex)
            {
                packetTrace.TraceEvent(TraceEventType.Error, 1, "（{0}）接收报文YF23异常：{1}{2}{1}", DateTime.Now, Environment.NewLine, ex.Message);
                rv.Success = false;
                rv.Message = ex.Message;
                return rv;
            }

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(result);

            XmlNode node = xml.SelectSingleNode("/TellafenXL/RtnCode");

            if (node.InnerText != "00")
            {
                rv.Success = false;
                rv.Message = xml.SelectSingleNode("/TellafenXL/RtnMsg").InnerText;
                return rv;
            }
            return rv;
        }

        /// <summary>
        /// Sends a comma-separated list of user ids to be deleted on the server.
        /// </summary>
        public static ReturnValue DeleteUsers(string qyh, long userID, string deletedUsers)
        {
            ReturnValue rv = new ReturnValue();
            rv.Success = true;
            StringBuilder data = new StringBuilder();
            data.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><TellafenXL name=\"YF25\">");
            data.AppendFormat("<QYH>{0}</QYH>", Util.XmlEncoding(qyh));
            data.AppendFormat("<USERID>{0}</USERID>", userID);
            data.Append("<QY_YH>");
            // The ToArray extension turns "," into a one-character separator array; "12, 15,,  ,"
            // splits into "12", " 15" and "  ", with the empty pieces already removed.
            string[] users = deletedUsers.Split(@",".ToArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (string u in users)
            {
                if (string.IsNullOrEmpty(u.Trim()))
                {
                    continue;
                }
                // Whitespace-only pieces were skipped above, but the others are written as they
                // stand, untrimmed and without XmlEncoding, so " 15" becomes "<USERID>
                // 15</USERID>".
                data.AppendFormat("<item><USERID>{0}</USERID></item>", u);
            }
            data.Append("</QY_YH></TellafenXL>");

            packetTrace.TraceInformation("（{0}）报文ID：YF25{1}发送的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, data);

            string result = string.Empty;
            try
            {
                result = Request(data.ToString());

                packetTrace.TraceInformation("（{0}）收到YF25的报文：{1}{2}{1}", DateTime.Now, Environment.NewLine, result);
            }
            catch (Exception ex)
            {
                packetTrace.TraceEvent(TraceEventType.Error, 1, "（{0}）接收报文YF25异常：{1}{2}{1}", DateTime.Now, Environment.NewLine, ex.Message);
                rv.Success = false;
                rv.Message = ex.Message;
                return rv;
            }

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(result);

            XmlNode node = xml.SelectSingleNode("/TellafenXL/RtnCode");

            if (node.InnerText != "00")
            {
                rv.Success = false;
                rv.Message = xml.SelectSingleNode("/TellafenXL/RtnMsg").InnerText;
                return rv;
            }
            return rv;
        }

        /// <summary>
        /// Masks password fields in a packet before it is logged, e.g.
        /// "&lt;PASSWORD&gt;abc&lt;/PASSWORD&gt;" becomes
        /// "&lt;PASSWORD&gt;******&lt;/PASSWORD&gt;".
        /// </summary>
        private static string HideSecrets(string packet)
        {
            // The \1 backreference makes the closing tag match the opening name, and the leading
            // "<" in the pattern keeps "MM" from matching inside "<YMM>"; [^<]* stops at the first
            // "<", so only plain-text values are masked.
            return Regex.Replace(packet, "<(PASSWORD|YMM|NEW_PASSWORD|MM|GLY_PASSWORD)>[^<]*</\\1>", "<$1>******</$1>");
        }

        /// <summary>
        /// Uses the stored server and proxy; a null NetParams throws here and is handled by the
        /// caller's catch.
        /// </summary>
        private static string Request(string data)
        {
            return Request(data, NetParamsMananger.NetParams.ZTQServer, NetParamsMananger.WebProxyInfo);
        }

        /// <summary>
        /// Posts the UTF-8 bytes of the packet and decodes the reply bytes as UTF-8; an empty or
        /// null packet is passed on as null bytes.
        /// </summary>
        private static string Request(string data, string server, WebProxyInfo proxy)
        {
            Encoding encode = Encoding.UTF8;
            byte[] bytes = null;
            if (!string.IsNullOrEmpty(data))
                bytes = encode.GetBytes(data);
            HttpWebRequesterSetting setting = new HttpWebRequesterSetting();
            // A copy of the session dictionary is taken, so later changes made by ValidateUser do
            // not affect a request already prepared.
            setting.HttpHeaders = new Dictionary<string, string>(validation);
            // The timeout value is passed to HttpWebRequester as it stands; a timeout raises there
            // and reaches the caller's catch like any other transport error.
            setting.Timeout = 3000;
            return encode.GetString(HttpWebRequester.Request(server, bytes, proxy, setting));
        }
    }
}
