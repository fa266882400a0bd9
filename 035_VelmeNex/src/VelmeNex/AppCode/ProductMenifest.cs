/*
 * Holds one add-in's install manifest as read by XmlSerializer, with each public property matching
 * the XML element of the same name. Deserialize is the only way to load it, and it turns any open
 * or parse failure into null, so every caller must check for null first.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace VelmeNex.AppCode
{
    /// <summary>
    /// 应用安装清单（Pipeline\addins\...\manifest.config），由 App.SetupApp 读取后登记为已安装应用
    /// </summary>
    public class ProductMenifest
    {
        public string ProductID { get; set; }
        public string ProductTag { get; set; }
        public string ProductName { get; set; }
        public string Description { get; set; }
        public string UpdateDestDir { get; set; }
        public string CurrentVersion { get; set; }
        public DateTime DT_PublishDate { get; set; }
        public string Publisher { get; set; }

        /// <summary>
        /// 从清单文件读取；文件不存在或内容不是 ProductMenifest 时返回 null
        /// </summary>
        public static ProductMenifest Deserialize(string path)
        {
            try
            {
                // FileShare.ReadWrite lets the manifest be read even while another process has it
                // open for writing.
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    XmlSerializer formater = new XmlSerializer(typeof(ProductMenifest));
                    return formater.Deserialize(stream) as ProductMenifest;
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
