/*
 * Keeps three kinds of local records in SQLite: a capped exception log, per-user sync timestamps
 * in XT_SJC, and customer-service contacts with their message threads. Every method builds a
 * parameterized command through the shared `database` helper and runs it directly, using
 * multi-statement SQL where two tables must change together. Sent messages go to KF_XX_FS and
 * replies to KF_XX_JS. A reply also stamps the contact's last-feedback time and starts out unread
 * until SetCSMsgRead marks the whole thread read. GetCSMessages merges both tables into one
 * time-ordered conversation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Entity;

namespace DataAccess
{
    public partial class SqliteDataProvider
    {

        #region ExceptionLog

        /// <summary>
        /// 记录异常
        /// </summary>
        /// <param name="ei"></param>
        public void LogException(ExceptionInfo ei)
        {
            // The DELETE keeps only the 500 newest rows by CREATEDATE and runs before the INSERT,
            // so the table holds at most 501 rows right after a call. With 520 rows present, the
            // 20 oldest go and one new row comes in, leaving 501.
            const string sql = @"DELETE FROM XT_EXCEPTION WHERE [GUID] NOT IN (SELECT [GUID] FROM XT_EXCEPTION ORDER BY [CREATEDATE] DESC LIMIT 500);
                                 INSERT INTO XT_EXCEPTION([GUID], [CREATEDATE], [APP], [VERSION], [MSG]) VALUES(@Guid, @CreateDate, @App, @Version, @Msg)";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@Guid", DbType.Guid, ei.Guid);
            database.AddInParameter(cmd, "@CreateDate", DbType.DateTime, ei.CreateTime);
            database.AddInParameter(cmd, "@App", DbType.String, ei.AppName);
            database.AddInParameter(cmd, "@Version", DbType.String, ei.Version);
            database.AddInParameter(cmd, "@Msg", DbType.String, ei.Message);

            database.ExecuteNonQuery(cmd);
        }

        #endregion

        #region Syncdata

        /// <summary>
        /// 获取时间戳
        /// </summary>
        /// <param name="code"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public Timestamp GetTimestamp(string code, long userID)
        {
            // Looks up the row for this user and code; only the first matching row is read, and
            // null means none exists.
            const string sql = "SELECT [SJC_DM], [SJC_MC], [USERID], [LRRQ], [TBSJ] FROM [XT_SJC] WHERE [USERID] = @UserID AND [SJC_DM] = @Code";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@Code", DbType.String, code);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, userID);
            Timestamp timestamp = null;

            using (var reader = database.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    timestamp = new Timestamp();
                    timestamp.Code = reader["SJC_DM"].ToString();
                    timestamp.Name = reader["SJC_MC"].ToString();
                    timestamp.UserID = (long)reader["USERID"];
                    // USERID, LRRQ and TBSJ are cast without null checks, so these columns must
                    // hold values of the right type.
                    timestamp.CreateTime = (System.DateTime)reader["LRRQ"];
                    timestamp.SyncTime = (System.DateTime)reader["TBSJ"];
                    break;
                }
                reader.Close();
            }

            return timestamp;
        }

        /// <summary>
        /// 插入时间戳
        /// </summary>
        /// <param name="code"></param>
        /// <param name="name"></param>
        /// <param name="userID"></param>
        /// <param name="syncTime"></param>
        /// <param name="createTime"></param>
        public void InsertTimestamp(string code, string name, long userID, System.DateTime syncTime, System.DateTime createTime)
        {
            // Adds a row without checking for an existing one. UpdateTimestamp changes nothing
            // when no row matches, so a null from GetTimestamp is what tells a caller to insert
            // rather than update.
            const string sql = "INSERT INTO [XT_SJC] ([SJC_DM], [SJC_MC], [USERID], [TBSJ], [LRRQ])  VALUES (@Code, @Name, @UserID, @SyncTime, @CreateTime)";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@Code", DbType.String, code);
            database.AddInParameter(cmd, "@Name", DbType.String, name);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, userID);
            database.AddInParameter(cmd, "@SyncTime", DbType.DateTime, syncTime);
            database.AddInParameter(cmd, "@CreateTime", DbType.DateTime, createTime);

            database.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 更新时间戳
        /// </summary>
        /// <param name="syncTime"></param>
        /// <param name="createTime"></param>
        /// <param name="userID"></param>
        /// <param name="code"></param>
        public void UpdateTimestamp(System.DateTime syncTime, System.DateTime createTime, long userID, string code)
        {
            // Rows are matched on both USERID and SJC_DM; the SJC_MC name column keeps its old
            // value.
            const string sql = "UPDATE [XT_SJC] SET [TBSJ] = @SyncTime, [LRRQ] = @CreateTime WHERE [USERID] = @UserID AND [SJC_DM] = @Code";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@SyncTime", DbType.DateTime, syncTime);
            database.AddInParameter(cmd, "@CreateTime", DbType.DateTime, createTime);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, userID);
            database.AddInParameter(cmd, "@Code", DbType.String, code);

            database.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 删除临时数据
        /// </summary>
        /// <param name="type"></param>
        public void DeleteTempData(string type)
        {
            // Clears every TEMP_UPDATEDDATA marker of the given type; with type '01' this empties
            // the set of changed users that UpdateUser records and GetUpdatedUser reads.
            const string sql = "DELETE FROM [TEMP_UPDATEDDATA] WHERE [TYPE] = @Type";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@Type", DbType.String, type);

            database.ExecuteNonQuery(cmd);
        }

        #endregion

        #region CustomService

        /// <summary>
        /// 添加客服
        /// </summary>
        /// <param name="cs"></param>
        public void AddCustomService(CustomService cs)
        {
            // Inserts without an existence check; ExistsCustomService lets a caller choose between
            // this and UpdateCustomService.
            const string sql = "INSERT INTO [KF_USER] ([KFBH], [KFMC]) VALUES (@ID, @Name)";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@ID", DbType.Int64, cs.ID);
            database.AddInParameter(cmd, "@Name", DbType.String, cs.Name);

            database.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 跟新客服
        /// </summary>
        /// <param name="cs"></param>
        public void UpdateCustomService(CustomService cs)
        {
            // Only the name changes; the last-feedback time in ZHFKSJ is kept.
            const string sql = "UPDATE [KF_USER] SET [KFMC] = @Name WHERE [KFBH] = @ID";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@ID", DbType.Int64, cs.ID);
            database.AddInParameter(cmd, "@Name", DbType.String, cs.Name);

            database.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 获取客服列表
        /// </summary>
        /// <returns></returns>
        public List<CustomService> GetCustomServices()
        {
            var csList = new List<CustomService>();

            const string sql = "SELECT [KFBH], [KFMC], [ZHFKSJ] FROM [KF_USER]";
            var cmd = database.GetSqlStringCommand(sql);

            using (var reader = database.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    var cs = new CustomService();
                    cs.ID = (long)reader["KFBH"];
                    cs.Name = reader["KFMC"].ToString();

                    // ZHFKSJ stays null until AddCSFeedbackMessage stores a first reply, and
                    // LastFeedbackTime is left unset in that case.
                    if (reader["ZHFKSJ"] != DBNull.Value)
                    {
                        cs.LastFeedbackTime = (DateTime)reader["ZHFKSJ"];
                    }

                    csList.Add(cs);
                }
                reader.Close();
            }
            return csList;
        }

        /// <summary>
        /// 判断客服是否存在
        /// </summary>
        /// <param name="csID"></param>
        /// <returns></returns>
        public bool ExistsCustomService(long csID)
        {
            const string sql = "SELECT COUNT([KFBH]) FROM [KF_USER] WHERE [KFBH] = @ID";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@ID", DbType.Int64, csID);

            // COUNT comes back as a 64-bit integer; any value above zero means the contact exists.
            return (long)database.ExecuteScalar(cmd) > 0;
        }

        /// <summary>
        /// 添加客服发送的消息
        /// </summary>
        /// <param name="msg"></param>
        public void AddCSSendMessage(CSMessage msg)
        {
            // Records a message sent by the user; unlike a reply it carries no read flag and does
            // not touch KF_USER.
            const string sql = "INSERT INTO [KF_XX_FS] ([USERID], [KFBH], [FSSJ], [ZW]) VALUES (@UserID, @CSID, @CreateTime, @Content)";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, msg.UserID);
            database.AddInParameter(cmd, "@CSID", DbType.String, msg.CSID);
            database.AddInParameter(cmd, "@CreateTime", DbType.DateTime, msg.CreateTime);
            database.AddInParameter(cmd, "@Content", DbType.String, msg.Content);

            database.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 添加客服回复的消息
        /// </summary>
        /// <param name="msg"></param>
        public void AddCSFeedbackMessage(CSMessage msg)
        {
            // Both statements run in one command. The reply is stored as unread with YDBZ 'N',
            // then the contact's ZHFKSJ is set to the reply time, which GetCustomServices reports
            // as LastFeedbackTime.
            const string sql = @"INSERT INTO [KF_XX_JS] ([USERID], [KFBH], [FKSJ], [ZW], [YDBZ]) VALUES (@UserID, @CSID, @CreateTime, @Content, 'N');
                                 UPDATE [KF_USER] SET [ZHFKSJ] = @CreateTime WHERE [KFBH] = @CSID";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, msg.UserID);
            database.AddInParameter(cmd, "@CSID", DbType.Int64, msg.CSID);
            database.AddInParameter(cmd, "@CreateTime", DbType.DateTime, msg.CreateTime);
            database.AddInParameter(cmd, "@Content", DbType.String, msg.Content);

            database.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 获取客服消息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="csID"></param>
        /// <param name="lastMsgTime"></param>
        /// <returns></returns>
        public List<CSMessage> GetCSMessages(long userID, long csID, DateTime lastMsgTime)
        {
            var list = new List<CSMessage>();

            // The inner UNION tags sent messages with TYPE 0 and the user's name from QX_USER, and
            // replies with TYPE 1 and the contact's name from KF_USER. Both halves are filtered to
            // times after @LastMsgTime, and the outer query keeps the 200 newest. UNION also drops
            // rows that are identical in every column.
            const string sql = @"SELECT
[USERID],[KFBH],[Name],[SJ],[ZW],[Type]
FROM(SELECT [FS].[USERID], [KFBH], [QU].[Name], [FSSJ] [SJ], [ZW], 0 [TYPE] FROM [KF_XX_FS] [FS] INNER JOIN [QX_USER] [QU] ON [FS].[USERID] = [QU].[USERID] WHERE [FS].[USERID] = @UserID AND [KFBH] = @CSID AND [SJ] > @LastMsgTime
Union SELECT [JS].[USERID], [JS].[KFBH], [KU].[KFMC] [Name], [FKSJ] [SJ], [ZW], 1 [TYPE] FROM [KF_XX_JS] [JS] INNER JOIN [KF_USER] [KU] ON [JS].[KFBH] = [KU].[KFBH] WHERE [JS].[USERID]=@UserID AND [JS].[KFBH] = @CSID AND [SJ] > @LastMsgTime)
ORDER BY [SJ] DESC LIMIT 200";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, userID);
            database.AddInParameter(cmd, "@CSID", DbType.Int64, csID);
            database.AddInParameter(cmd, "@LastMsgTime", DbType.DateTime, lastMsgTime);

            // The whole result is loaded into a DataTable so it can be re-sorted in memory.
            var dt = database.ExecuteDataSet(cmd).Tables[0];
            var dv = dt.DefaultView;

            // Sorting the view ascending on SJ turns the newest-200 window into oldest-first
            // order. Messages at 9:00, 9:05 and 9:10 come back from SQL as 9:10, 9:05, 9:00 and
            // leave this method as 9:00, 9:05, 9:10.
            dv.Sort = "SJ";

            foreach (DataRowView drv in dv)
            {
                var msg = new CSMessage();
                msg.UserID = (long)drv["USERID"];
                msg.CSID = (long)drv["KFBH"];
                msg.CreateTime = (DateTime)drv["SJ"];
                msg.Content = drv["ZW"].ToString();
                msg.Name = drv["Name"].ToString();
                // TYPE is a SQL integer literal read back as long, so it is unboxed as long before
                // the enum cast: 0 for a sent message, 1 for a reply.
                msg.CSMessageType = (CSMessageType)(long)drv["TYPE"];
                list.Add(msg);
            }

            return list;
        }

        /// <summary>
        /// 设置客服信息已读
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="csID"></param>
        public void SetCSMsgRead(long userID, long csID)
        {
            // Marks every reply from this contact to this user as read, not just the ones already
            // shown, so GetUnreadCSMsgCount then returns 0 for the pair.
            const string sql = "UPDATE [KF_XX_JS] SET [YDBZ] = 'Y' WHERE [USERID] = @UserID AND [KFBH] = @CSID";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, userID);
            database.AddInParameter(cmd, "@CSID", DbType.Int64, csID);

            database.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 获取客服信息未读数量
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="csID"></param>
        /// <returns></returns>
        public long GetUnreadCSMsgCount(long userID, long csID)
        {
            // Counts replies still flagged 'N'; sent messages live in KF_XX_FS and are never
            // counted.
            const string sql = "SELECT COUNT(*) FROM [KF_XX_JS] WHERE [USERID] = @UserID AND [KFBH] = @CSID AND [YDBZ] = 'N'";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, userID);
            database.AddInParameter(cmd, "@CSID", DbType.Int64, csID);

            return (long)database.ExecuteScalar(cmd);
        }

        #endregion
    }
}
