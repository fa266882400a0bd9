/*
 * Looks up codes by type by handing the type string straight to the SQLite data provider and
 * returning its list unchanged.
 */
using System.Collections.Generic;
using Entity;
using DataAccess;
using RALNEZO.AppLib.Utility;
using PeldaLin.IEDP.BaseClasses;

namespace InternalServiceManager.Service.BAL
{
    public static class CodeManager
    {
        public static List<Code> GetListByType(string type)
        {
            return Singleton<SqliteDataProvider>.Instance.GetCodeListByType(type);
        }
    }
}
