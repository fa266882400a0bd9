/*
 * Reads code-table entries from DM_PUB for one type value and returns them as Code objects, using
 * the shared `database` helper to build a parameterized command and stream rows through a data
 * reader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Entity;

namespace DataAccess
{
    public partial class SqliteDataProvider : DBABase
    {

        public SqliteDataProvider()
        {
        }

        #region Code

        /// <summary>
        /// 取数据字典
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<Code> GetCodeListByType(string type)
        {
            var codeList = new List<Code>();

            // Returns every DM_PUB row whose LX equals the given type, in no set order; an unknown
            // type gives an empty list, not null.
            const string sql = "SELECT [DM], [MC] FROM [DM_PUB] WHERE [LX] = @LX";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@LX", DbType.String, type);

            using (var reader = database.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    var code = new Code();
                    code.ID = reader["DM"].ToString();
                    code.Name = reader["MC"].ToString();
                    codeList.Add(code);
                }

                reader.Close();
            }

            return codeList;
        }

        #endregion

    }
}
