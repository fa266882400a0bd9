// Stand-in for the remote TELLAFEN portal server (the ZTQServer of NetConf.cfg): answers the YF
// messages of 022 PacketManager over HTTP on 127.0.0.1, and on GET the app store's packages for
// 036 to download. State comes from portal-data.xml beside
// the exe and lives in memory. Start: mono PortalServer.exe [port] [data file] (port 18090 by
// default). Console commands: "notice <1|2> <title>|<html body>" publishes an announcement (1)
// or notice (2); "reply <USERID> <KFBH> <text>" answers a user as an agent; "messages" lists what
// users sent; "quit" stops.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace PortalServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 18090;
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "portal-data.xml");

            PortalState state = new PortalState(dataFile);
            HttpListener listener = Start(state, port);
            Console.WriteLine("Portal server on http://127.0.0.1:{0}/ for company {1}", port, state.CompanyID);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "quit")
                {
                    break;
                }
                Console.WriteLine(Command(state, line));
            }
            if (line == null)
            {
                // No console (started in the background): serve until killed.
                Thread.Sleep(Timeout.Infinite);
            }
            listener.Close();
            return 0;
        }

        /// <summary>
        /// Listens on http://127.0.0.1:port/ and answers each POSTed packet on a pool thread.
        /// </summary>
        public static HttpListener Start(PortalState state, int port)
        {
            HttpListener listener = new HttpListener();
            state.ServerUrl = string.Format("http://127.0.0.1:{0}/", port);
            listener.Prefixes.Add(state.ServerUrl);
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        break;
                    }
                    ThreadPool.QueueUserWorkItem(_ => Answer(state, context));
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return listener;
        }

        private static void Answer(PortalState state, HttpListenerContext context)
        {
            try
            {
                string request;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    request = reader.ReadToEnd();
                }
                bool get = context.Request.HttpMethod == "GET";
                byte[] reply = get ? state.Package(context.Request.Url.AbsolutePath) : Encoding.UTF8.GetBytes(state.Handle(request));
                context.Response.ContentType = get ? "application/zip" : "text/xml; charset=utf-8";
                context.Response.ContentLength64 = reply.Length;
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                context.Response.Abort();
            }
        }

        private static string Command(PortalState state, string line)
        {
            string[] parts = line.Split(new[] { ' ' }, 2);
            try
            {
                switch (parts[0])
                {
                    case "notice":
                        string[] notice = parts[1].Split(new[] { ' ' }, 2);
                        string[] text = notice[1].Split(new[] { '|' }, 2);
                        state.PublishNotice(byte.Parse(notice[0]), text[0], "门户服务器", text.Length > 1 ? text[1] : text[0], false);
                        return "published";
                    case "reply":
                        string[] reply = parts[1].Split(new[] { ' ' }, 3);
                        return state.Reply(long.Parse(reply[0]), long.Parse(reply[1]), reply[2]) ? "sent" : "no such user or agent";
                    case "messages":
                        return string.Join(Environment.NewLine, state.ReceivedMessages());
                    default:
                        return "commands: notice <1|2> <title>|<body>, reply <USERID> <KFBH> <text>, messages, quit";
                }
            }
            catch (Exception)
            {
                return "bad command: " + line;
            }
        }
    }
}
