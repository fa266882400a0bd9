/*
 * Gives static entry points for custom services and their messages, each forwarding its arguments
 * unchanged to the SQLite data provider instance and returning its result. No method adds checks,
 * caching or error handling, so whatever the provider returns or throws reaches the caller as is.
 */
using System;
using System.Collections.Generic;
using Entity;
using DataAccess;
using RALNEZO.AppLib.Utility;
using PeldaLin.IEDP.BaseClasses;

namespace InternalServiceManager.Service.BAL
{
    public static class CustomServiceManager
    {
        public static void AddCustomService(CustomService cs)
        {
            Singleton<SqliteDataProvider>.Instance.AddCustomService(cs);
        }

        public static void UpdateCustomService(CustomService cs)
        {
            Singleton<SqliteDataProvider>.Instance.UpdateCustomService(cs);
        }

        public static List<CustomService> GetCustomServices()
        {
            return Singleton<SqliteDataProvider>.Instance.GetCustomServices();
        }

        /// <summary>
        /// Asks the provider each time rather than consulting a list already fetched through
        /// GetCustomServices.
        /// </summary>
        public static bool ExistsCustomService(long csID)
        {
            return Singleton<SqliteDataProvider>.Instance.ExistsCustomService(csID);
        }

        /// <summary>
        /// Outgoing and feedback messages use separate provider calls, so the caller sets the
        /// message direction by choosing the method.
        /// </summary>
        public static void AddCSSendMessage(CSMessage msg)
        {
            Singleton<SqliteDataProvider>.Instance.AddCSSendMessage(msg);
        }

        public static void AddCSFeedbackMessage(CSMessage msg)
        {
            Singleton<SqliteDataProvider>.Instance.AddCSFeedbackMessage(msg);
        }

        public static List<CSMessage> GetCSMessages(long userID, long csID, DateTime lastMsgTime)
        {
            return Singleton<SqliteDataProvider>.Instance.GetCSMessages(userID, csID, lastMsgTime);
        }

        public static void SetCSMsgRead(long userID, long csID)
        {
            Singleton<SqliteDataProvider>.Instance.SetCSMsgRead(userID, csID);
        }

        public static long GetUnreadCSMsgCount(long userID, long csID)
        {
            return Singleton<SqliteDataProvider>.Instance.GetUnreadCSMsgCount(userID, csID);
        }
    }
}
