/*
 * Reads, inserts and updates sync timestamps, keyed by a code and a user ID, by forwarding each
 * call to the SqliteDataProvider singleton.
 */
using RALNEZO.AppLib.Utility;
using PeldaLin.IEDP.BaseClasses;
using System;


namespace InternalServiceManager.Service.BAL
{
    public static class TimestampManager
    {
        public static Entity.Timestamp GetDetail(string code, long userID)
        {
            DataAccess.SqliteDataProvider dataprovider = Singleton<DataAccess.SqliteDataProvider>.Instance;
            return dataprovider.GetTimestamp(code, userID);
        }

        public static void Insert(string code, string name, long userID, DateTime syncTime, DateTime createTime)
        {
            DataAccess.SqliteDataProvider dataprovider = Singleton<DataAccess.SqliteDataProvider>.Instance;
            dataprovider.InsertTimestamp(code, name, userID, syncTime, createTime);
        }

        /// <summary>
        /// Update takes the times first and the code last, the reverse of Insert, and passes them
        /// to the provider in that same order.
        /// </summary>
        public static void Update(DateTime syncTime, DateTime createTime, long userID, string code)
        {
            DataAccess.SqliteDataProvider dataprovider = Singleton<DataAccess.SqliteDataProvider>.Instance;
            dataprovider.UpdateTimestamp(syncTime, createTime, userID, code);
        }
    }
}
