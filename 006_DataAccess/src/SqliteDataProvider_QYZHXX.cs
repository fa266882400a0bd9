/*
 * Keeps the enterprise record in QX_QY and that enterprise's accounts in DJ_QY_ZHXX. Both save
 * methods work as upserts: they count matching rows first, then insert when there are none and
 * update otherwise. Account lists also carry a display name taken from DM_PUB entries of type
 * '02'.
 */
using System;
using System.Collections.Generic;
using Entity;
using System.Data;

namespace DataAccess
{
    public partial class SqliteDataProvider
    {

        /// <summary>
        /// 获取企业信息
        /// </summary>
        /// <returns></returns>
        public QYXX GetQYXX()
        {
            QYXX qyxx = null;

            // Only the first row is read; an empty table returns null.
            const string sql = "SELECT QYH,QYMC,AQM FROM QX_QY LIMIT 1";
            var cmd = database.GetSqlStringCommand(sql);
            using (var reader = database.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    qyxx = new QYXX();
                    // Trim removes surrounding whitespace from each value, and a null column
                    // becomes an empty string before trimming.
                    qyxx.QYH = reader["QYH"].ToString().Trim();
                    qyxx.QYMC = reader["QYMC"].ToString().Trim();
                    qyxx.AQM = reader["AQM"].ToString().Trim();
                    break;
                }
                reader.Close();
            }

            return qyxx;
        }

        /// <summary>
        /// save qyxx
        /// </summary>
        /// <param name="qyxx"></param>
        public bool SaveQyxx(QYXX qyxx)
        {
            var sql = "SELECT COUNT(*) FROM QX_QY";
            var cmd = database.GetSqlStringCommand(sql);
            // The count is read through ToString and int.Parse, so it works whatever integer type
            // the scalar comes back as.
            var count = int.Parse(database.ExecuteScalar(cmd).ToString());

            if (count == 0)
            {
                sql = "INSERT INTO QX_QY (QYH,QYMC,AQM) VALUES (@QYH, @QYMC, @AQM)";
                cmd = database.GetSqlStringCommand(sql);
                database.AddInParameter(cmd, "@QYH", DbType.String, qyxx.QYH);
                database.AddInParameter(cmd, "@QYMC", DbType.String, qyxx.QYMC);
                database.AddInParameter(cmd, "@AQM", DbType.String, qyxx.AQM);
                var rows = database.ExecuteNonQuery(cmd);
                // The affected-row count decides the result, so one inserted row gives true.
                return rows > 0;
            }
            else
            {
                // The update has no WHERE clause and rewrites every row in QX_QY. Because this
                // method inserts only into an empty table, saves through it never add a second
                // row. It returns true when at least one row changed.
                sql = "UPDATE QX_QY SET QYH=@QYH, QYMC=@QYMC, AQM=@AQM";
                cmd = database.GetSqlStringCommand(sql);
                database.AddInParameter(cmd, "@QYH", DbType.String, qyxx.QYH);
                database.AddInParameter(cmd, "@QYMC", DbType.String, qyxx.QYMC);
                database.AddInParameter(cmd, "@AQM", DbType.String, qyxx.AQM);
                var rows = database.ExecuteNonQuery(cmd);
                return rows > 0;
            }
        }

        /// <summary>
        /// 获取账户列表
        /// </summary>
        /// <param name="qyh"></param>
        /// <returns></returns>
        public List<ZHXX> GetZhxxList(string qyh)
        {
            var zhxxList = new List<ZHXX>();

            // Accounts are kept only when their QYH exists in QX_QY and their YWBH_DM has a DM_PUB
            // entry with LX '02'; others are left out. DMMC is that entry's name.
            const string sql = @"SELECT [ZH].[QYH], [ZH].[YWBH_DM], [ZH].[BM], [ZH].[MC], [DM].[MC] [DMMC]
                                 FROM [DJ_QY_ZHXX] [ZH] INNER JOIN [QX_QY] [QY] ON [ZH].[QYH] = [QY].[QYH] INNER JOIN [DM_PUB] [DM] ON [ZH].[YWBH_DM] = [DM].[DM] WHERE [DM].[LX]='02' AND [ZH].[QYH] = @qyh";
            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@qyh", DbType.String, qyh);

            using (var reader = database.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    var zhxx = new ZHXX();
                    zhxx.QYH = reader["QYH"].ToString();
                    zhxx.YWBH_DM = reader["YWBH_DM"].ToString();
                    zhxx.BM = reader["BM"].ToString();
                    zhxx.MC = reader["MC"].ToString();

                    // The nested Code pairs the account's business code with its DM_PUB name, the
                    // same shape GetCodeListByType returns.
                    var code = new Code();
                    code.ID = zhxx.YWBH_DM;
                    code.Name = reader["DMMC"].ToString();
                    zhxx.Code = code;

                    zhxxList.Add(zhxx);
                }

                reader.Close();
            }

            return zhxxList;
        }

        /// <summary>
        /// save qyzh
        /// </summary>
        /// <param name="qyzhxx"></param>
        public void SaveQYZH(QYZHXX qyzhxx)
        {
            // The upsert key is the pair QYH and YWBH_DM: a match updates BM, MC and YXBZ,
            // otherwise a new row is inserted. Unlike SaveQyxx, nothing is returned.
            var sql = "SELECT COUNT(*) FROM DJ_QY_ZHXX WHERE QYH = @qyh AND YWBH_DM = @ywdm";
            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@qyh", DbType.String, qyzhxx.QYH);
            database.AddInParameter(cmd, "@ywdm", DbType.String, qyzhxx.YWBH_DM);
            var count = (long)(database.ExecuteScalar(cmd));

            if (count == 0)
            {
                sql = "INSERT INTO DJ_QY_ZHXX (QYH, YWBH_DM, BM, MC, YXBZ) VALUES (@qyh, @ywdm, @bm, @mc, @yxbz)";
                cmd = database.GetSqlStringCommand(sql);
                database.AddInParameter(cmd, "@qyh", DbType.String, qyzhxx.QYH);
                database.AddInParameter(cmd, "@ywdm", DbType.String, qyzhxx.YWBH_DM);
                database.AddInParameter(cmd, "@bm", DbType.String, qyzhxx.BM);
                database.AddInParameter(cmd, "@mc", DbType.String, qyzhxx.MC);
                database.AddInParameter(cmd, "@yxbz", DbType.String, qyzhxx.YXBZ);
                database.ExecuteNonQuery(cmd);
            }
            else
            {
                sql = "UPDATE DJ_QY_ZHXX SET BM = @bm, MC = @mc, YXBZ = @yxbz WHERE QYH = @qyh AND YWBH_DM = @ywdm";
                cmd = database.GetSqlStringCommand(sql);
                database.AddInParameter(cmd, "@qyh", DbType.String, qyzhxx.QYH);
                database.AddInParameter(cmd, "@ywdm", DbType.String, qyzhxx.YWBH_DM);
                database.AddInParameter(cmd, "@bm", DbType.String, qyzhxx.BM);
                database.AddInParameter(cmd, "@mc", DbType.String, qyzhxx.MC);
                database.AddInParameter(cmd, "@yxbz", DbType.String, qyzhxx.YXBZ);
                database.ExecuteNonQuery(cmd);
            }
        }

    }
}
