/*
 * Records exceptions in the database through the SqliteDataProvider singleton. FormatException
 * first turns an Exception into text by walking its inner-exception chain. That text is wrapped in
 * an ExceptionInfo together with the entry assembly's product name and version. The ExceptionInfo
 * overload then stamps the record and stores it.
 */
using System;
using System.Reflection;
using System.Text;
using System.Diagnostics;

using Entity;
using RALNEZO.AppLib.Utility;
using PeldaLin.IEDP.BaseClasses;
using DataAccess;

namespace InternalServiceManager.Service.BAL
{
    public static class ExceptionManager
    {
        public static void LogException(ExceptionInfo ei)
        {
            try
            {
                // Each record gets a fresh Guid and the local creation time, overwriting any
                // values the caller set. Failures while storing are swallowed.
                ei.Guid = Guid.NewGuid();
                ei.CreateTime = DateTime.Now;
                SqliteDataProvider dataprovider = Singleton<SqliteDataProvider>.Instance;
                dataprovider.LogException(ei);
            }
            catch (Exception e)
            {
            }
        }

        public static void LogException(Exception e)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                FormatException(e, sb);
                ExceptionInfo ei = new ExceptionInfo();

                var assembly = Assembly.GetEntryAssembly();
                object[] items = assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), true);
                if (items.Length > 0)
                {
                    var product = (AssemblyProductAttribute)items[0];
                    ei.AppName = product.Product;
                }
                else
                {
                    ei.AppName = string.Empty;
                }
                // The version comes from AssemblyVersionAttribute, then from
                // AssemblyFileVersionAttribute if that gave nothing, then an empty string, so
                // Version is never null when stored.
                items = assembly.GetCustomAttributes(typeof(AssemblyVersionAttribute), true);
                if (items.Length > 0)
                {
                    var version = (AssemblyVersionAttribute)items[0];
                    ei.Version = version.Version;
                }

                if (string.IsNullOrEmpty(ei.Version))
                {
                    items = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
                    if (items.Length > 0)
                    {
                        var version = (AssemblyFileVersionAttribute)items[0];
                        ei.Version = version.Version;
                    }
                }

                if (ei.Version == null)
                {
                    ei.Version = string.Empty;
                }
                ei.Message = sb.ToString();
                LogException(ei);
            }
            catch
            {
                // If any step fails, for example when there is no entry assembly, the text built
                // so far is traced with the time, with a line break before and after it.
                Trace.TraceError("（{0}）：{1}{2}{1}", DateTime.Now, Environment.NewLine, sb.ToString());
            }
        }

        /// <summary>
        /// Appends one block per exception, outer first: message, type, stack trace and a separator
        /// line. An exception with one inner exception yields two blocks, and a null exception
        /// appends nothing.
        /// </summary>
        public static void FormatException(Exception e, StringBuilder sb)
        {
            if (e == null)
            {
                return;
            }
            sb.Append("错误信息：");
            sb.AppendLine(e.Message);
            sb.Append("异常类型：");
            sb.AppendLine(e.GetType().ToString());
            sb.Append("堆栈跟踪：");
            sb.AppendLine(e.StackTrace);
            sb.AppendLine("-------------------------------------------------------------------------------------------------");
            if (e.InnerException != null)
            {
                FormatException(e.InnerException, sb);
            }
        }
    }
}
