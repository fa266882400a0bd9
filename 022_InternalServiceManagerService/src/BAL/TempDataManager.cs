/*
 * Passes a temporary-data type straight to the shared SqliteDataProvider instance's
 * DeleteTempData, adding no checks or error handling.
 */
using RALNEZO.AppLib.Utility;
using PeldaLin.IEDP.BaseClasses;
using DataAccess;

namespace InternalServiceManager.Service.BAL
{
    public static class TempDataManager
    {
        public static void DeleteTempData(string type)
        {
            SqliteDataProvider sqliteDataProvider = Singleton<SqliteDataProvider>.Instance;
            sqliteDataProvider.DeleteTempData(type);
        }
    }
}
