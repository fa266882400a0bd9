using System;

namespace Entity
{
    /// <summary>
    /// 应用信息基类
    /// </summary>
    public class AppBase
    {
        public string AppID { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Version { get; set; }
        public byte[] Icon { get; set; }
        public string IconPath { get; set; }
        public DateTime PublishDate { get; set; }
        public string Publisher { get; set; }
        public byte Star { get; set; }
        public string Description { get; set; }
        public string Address { get; set; }
        public string MD5 { get; set; }
        public long Size { get; set; }
    }
}
