/*
 * Returns the ZHXX list for a QYH value straight from the SQLite provider; the class is not static
 * but holds only a static method.
 */
using System.Collections.Generic;
using Entity;
using DataAccess;
using RALNEZO.AppLib.Utility;
using PeldaLin.IEDP.BaseClasses;

namespace InternalServiceManager.Service.BAL
{
    public class ZhxxManager
    { 
        public static List<ZHXX> GetZhxxList(string qyh)
        {
            SqliteDataProvider DB = Singleton<SqliteDataProvider>.Instance;
            return DB.GetZhxxList(qyh);
        }
    }
}
