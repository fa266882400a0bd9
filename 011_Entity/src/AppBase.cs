using System;
using System.ComponentModel;

namespace Entity
{
    /// <summary>
    /// 应用信息基类
    /// </summary>
    public class AppBase : INotifyPropertyChanged
    {
        private int installState;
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

        /// <summary>
        /// 安装状态：-1 正在安装，0 未安装或安装失败，1 已安装
        /// Set by the client while the update service installs the app; the app store list shows it.
        /// </summary>
        public int InstallState
        {
            get { return installState; }
            set
            {
                installState = value;
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs("InstallState"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
