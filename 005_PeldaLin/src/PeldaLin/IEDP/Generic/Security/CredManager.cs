/*
 * Declares certificate status and validity-period types, plus certificate lookups keyed by an
 * enterprise id. Each parameterless lookup reads the current id from
 * GlobalInfo.EnterpriseInfo.CurrentNSRSBH and passes it to the overload that takes an id. Its
 * result therefore follows whatever that global value holds at call time. GetCertStatus turns a
 * pair of date strings into a CertState, a message and a count of remaining days.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace PeldaLin.IEDP.Generic.Security
{
    public static class CredManager
    {
        /// <summary>
        /// 企业证书状态
        /// </summary>
        public enum CertState
        {
            ///<summary>
            ///无
            ///</summary>
            None = 0,
            ///<summary>
            ///吊销
            ///</summary>
            Cancel,
            ///<summary>
            ///正常
            ///</summary>
            Normal,
            ///<summary>
            ///警告
            ///</summary>
            Waring,
            ///<summary>
            ///已过期
            ///</summary>
            Expired,
        }
        /// <summary>
        /// 证书有效日期
        /// </summary>
        public struct CertLife
        {
            public DateTime NotBefore;//证书有效起始日期
            public DateTime NotAfter;//证书有效结束日期
        }
 

        /// <summary>
        /// 从网络版助手获得证书
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static X509Certificate GetLnCertficate(String id)
        {
            return null;
        }
        /// <summary>
        /// 从网络版助手读取当前登陆企业的证书
        /// </summary>
        /// <returns></returns>
        public static X509Certificate GetLnCertficate()
        {
            // The id is read again on every call rather than cached, so the next call picks up any
            // change to CurrentNSRSBH.
            string id = PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRSBH;
                return GetLnCertficate(id);
        }
        /// <summary>
        /// 从网络版助手读取某个企业的证书失效日期
        /// </summary>
        /// <returns></returns>
        public static DateTime[] GetLnCertLifeTime(String id)
        {
            return null;
        }
        /// <summary>
        /// 从网络版助手读取当前登陆企业的证书失效日期
        /// </summary>
        /// <returns></returns>
        public static DateTime[] GetLnCertLifeTime()
        {
            string id = PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRSBH;
            return GetLnCertLifeTime(id);
        }        
        /// <summary>
        /// 在网络版助手状态下，key是否连接
        /// </summary>
        /// <returns></returns>
        public static bool IsKeyConnected()
        {
            return false;
        }
        /// <summary>
        /// 根据数字证书的有效期状态
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="days"></param>
        /// <returns></returns>
        private static CertState GetCertStatus(string dt1, string dt2, out string msg, out int days)
        {
            // Only the warning branch sets days; the Expired and Normal outcomes leave it at 0.
            // DateTime.Parse uses the current culture and throws FormatException for text it
            // cannot read, so dt1 and dt2 must be parseable date strings.
            days = 0;
            DateTime nowDate = DateTime.Now;
            DateTime beginDate = DateTime.Parse(dt1);
            DateTime endDate = DateTime.Parse(dt2);
            TimeSpan daysForCertStart = nowDate - beginDate;
            double cdays = daysForCertStart.TotalDays;
            daysForCertStart = endDate - nowDate;
            double cdays1 = daysForCertStart.TotalDays;
            // A negative elapsed time means the start date is still ahead. A certificate that is
            // not yet valid is therefore reported as Expired, the same as one past its end date.
            if (cdays < 0 || cdays1 < 0)
            {
                msg = "已超期";
                return CertState.Expired;
            }
            else if (cdays1 > 0 && cdays1 < 30) //30天 提醒
            {
                // Convert.ToInt16 rounds to the nearest whole number, with halves going to even.
                // An end date 10.6 days away gives 11, and 10.4 gives 10. A remaining span of
                // exactly 0 skips this branch and is reported as Normal.
                days = System.Convert.ToInt16(cdays1);
                msg = "即将过期";
                return CertState.Waring;
            }
            else
            {
                msg = "有效";
                return CertState.Normal;
            }
        }
    }

     
}
