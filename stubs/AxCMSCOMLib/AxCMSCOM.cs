// Stand-in for the CA certificate ActiveX control (AxCMSCOMLib.AxCMSCOM), a USB device with its
// driver. No CA device is present here: opening the token always fails, so every CA check the
// code makes refuses as it would on a machine without the device.
using System.ComponentModel;
using System.Windows.Forms;

namespace AxCMSCOMLib
{
    public class AxCMSCOM : Control, ISupportInitialize
    {
        private const int NoDevice = -1;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>Last error code (no device).</summary>
        public int ErrorCode
        {
            get { return NoDevice; }
        }

        /// <summary>Opens the token with its PIN; fails without a device.</summary>
        public bool SetPasswd(string provider, string password, int flag)
        {
            return false;
        }

        public string GetCertEx(int certType)
        {
            return string.Empty;
        }

        public string GetCertInfo(string cert, int infoType, string option)
        {
            return string.Empty;
        }

        public void ClearPasswd()
        {
        }

        public string GetLastErrorInfo(int errCode)
        {
            return "未检测到CA设备，请插入CA证书介质";
        }
    }
}
