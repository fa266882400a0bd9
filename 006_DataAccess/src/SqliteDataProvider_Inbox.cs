/*
 * Reads and writes a user's inbox messages in ZX_ZXXX and subscribed news in ZX_DY_DATA, which
 * links to users through ZX_DY_DATA_USER and gets its category names from DM_DYFL. Both kinds
 * offer two list modes. Page-number paging also returns the matching row count through an out
 * parameter. Catch-up loading returns only items whose XH is greater than the newest one the
 * caller already has. XH is the ordering key throughout, newest first, and Y/N text flags are
 * turned into booleans on read and back into "Y"/"N" on write. ExitsNews reports whether a GUID is
 * already stored, because AddNews does not check.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Entity;

namespace DataAccess
{
    public partial class SqliteDataProvider
    {

        #region Inbox

        /// <summary>
        /// 获取信息列表
        /// </summary>
        /// <returns></returns>
        public List<Infomation> GetInfoList(long userID, byte type, int currentPage, int pageSize, out long itemCount)
        {
            // The count uses the same filter as the page query below, so itemCount is the total
            // across all pages for this user and type.
            var sql = "SELECT COUNT([XH]) FROM [ZX_ZXXX] WHERE ZXLX = @Type AND USERID = @UserID";
            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@Type", DbType.String, type);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, userID);
            // COUNT comes back as a 64-bit integer, hence the unboxing cast to long.
            itemCount = (long)(database.ExecuteScalar(cmd));

            // Page numbers below 1 are treated as page 1, so 0 or -3 both return the first page.
            if (currentPage < 1)
            {
                currentPage = 1;
            }

            // This is the number of rows to skip before the page: page 3 with pageSize 20 gives
            // offset 40, which returns the 41st to 60th newest rows.
            var beginIndex = (currentPage - 1) * pageSize;

            var infoList = new List<Infomation>();

            sql = "SELECT [XH], [USERID], [ZT], [FBSJ], [FBDW], [ZWXX], [TCCK], [YDBZ], [ZXLX], [LINK], [FJLB], [LRRQ] FROM [ZX_ZXXX] WHERE ZXLX = @Type AND USERID = @UserID ORDER BY [XH] DESC LIMIT @PageSize OFFSET @Index";
            cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@Type", DbType.String, type);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, userID);
            // LIMIT and OFFSET are bound as parameters. A pageSize of 0 returns no rows, while
            // itemCount still reports the full total.
            database.AddInParameter(cmd, "@PageSize", DbType.Int32, pageSize);
            database.AddInParameter(cmd, "@Index", DbType.Int32, beginIndex);

            using (var reader = database.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    var info = new Infomation();
                    // XH, USERID, LRRQ and FBSJ are cast without null checks; a null in any of
                    // them throws InvalidCastException.
                    info.ID = (long)reader["XH"];
                    info.UserID = (long)reader["USERID"];
                    info.CreateTime = (DateTime)reader["LRRQ"];
                    info.Title = reader["ZT"].ToString();
                    info.PublishDate = (DateTime)reader["FBSJ"];

                    // Publisher, Body, Address and Attachments stay unset when their columns are
                    // null.
                    if (reader["FBDW"] != DBNull.Value)
                    {
                        info.Publisher = reader["FBDW"].ToString();
                    }

                    if (reader["ZWXX"] != DBNull.Value)
                    {
                        info.Body = reader["ZWXX"].ToString();
                    }

                    // TCCK and YDBZ are matched case-insensitively against "Y". Any other value
                    // gives false, and so does null, which reads as an empty string.
                    var isPop = reader["TCCK"].ToString().ToUpper();
                    if (isPop == "Y")
                    {
                        info.IsPop = true;
                    }
                    else
                    {
                        info.IsPop = false;
                    }

                    var isRead = reader["YDBZ"].ToString().ToUpper();
                    if (isRead == "Y")
                    {
                        info.IsRead = true;
                    }
                    else
                    {
                        info.IsRead = false;
                    }

                    // Type is taken from the argument rather than from the ZXLX column, which the
                    // query already filters on.
                    info.Type = type;

                    if (reader["LINK"] != DBNull.Value)
                    {
                        info.Address = reader["LINK"].ToString();
                    }

                    if (reader["FJLB"] != DBNull.Value)
                    {
                        info.Attachments = reader["FJLB"].ToString();
                    }

                    infoList.Add(info);
                }

                reader.Close();
            }

            return infoList;
        }

        /// <summary>
        /// 获取信息列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="type"></param>
        /// <param name="latestID"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public List<Infomation> GetInfoList(long userID, byte type, long latestID, int pageSize)
        {
            var infoList = new List<Infomation>();

            // This catch-up query returns only rows with XH above latestID, newest first, and at
            // most pageSize of them. With latestID 100, pageSize 10 and rows 101 to 130 present,
            // rows 130 down to 121 are returned and 101 to 120 are not.
            const string sql = "SELECT [XH], [USERID], [ZT], [FBSJ], [FBDW], [ZWXX], [TCCK], [YDBZ], [ZXLX], [LINK], [FJLB], [LRRQ] FROM [ZX_ZXXX] WHERE ZXLX = @Type AND USERID = @UserID AND [XH] > @LastestID ORDER BY [XH] DESC LIMIT @PageSize";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@Type", DbType.String, type);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, userID);
            database.AddInParameter(cmd, "@LastestID", DbType.Int64, latestID);
            database.AddInParameter(cmd, "@PageSize", DbType.Int32, pageSize);

            using (var reader = database.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    var info = new Infomation();
                    // Row mapping matches the paged overload field for field.
                    info.ID = (long)reader["XH"];
                    info.UserID = (long)reader["USERID"];
                    info.CreateTime = (DateTime)reader["LRRQ"];
                    info.Title = reader["ZT"].ToString();
                    info.PublishDate = (DateTime)reader["FBSJ"];

                    if (reader["FBDW"] != DBNull.Value)
                    {
                        info.Publisher = reader["FBDW"].ToString();
                    }

                    if (reader["ZWXX"] != DBNull.Value)
                    {
                        info.Body = reader["ZWXX"].ToString();
                    }

                    var isPop = reader["TCCK"].ToString().ToUpper();
                    if (isPop == "Y")
                    {
                        info.IsPop = true;
                    }
                    else
                    {
                        info.IsPop = false;
                    }

                    var isRead = reader["YDBZ"].ToString().ToUpper();
                    if (isRead == "Y")
                    {
                        info.IsRead = true;
                    }
                    else
                    {
                        info.IsRead = false;
                    }

                    info.Type = type;

                    if (reader["LINK"] != DBNull.Value)
                    {
                        info.Address = reader["LINK"].ToString();
                    }

                    if (reader["FJLB"] != DBNull.Value)
                    {
                        info.Attachments = reader["FJLB"].ToString();
                    }

                    infoList.Add(info);
                }

                reader.Close();
            }

            return infoList;
        }

        /// <summary>
        /// 获取信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Infomation GetInfo(long id)
        {
            // TCCK is not selected here, so the returned object's IsPop keeps its default value.
            const string sql = "SELECT [XH], [USERID], [ZT], [FBSJ], [FBDW], [ZWXX], [YDBZ], [ZXLX], [LINK], [FJLB], [LRRQ] FROM [ZX_ZXXX] WHERE [XH] = @ID";
            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@ID", DbType.Int64, id);
            Infomation info = null;

            using (var reader = database.ExecuteReader(cmd))
            {
                // The first matching row is mapped and the loop stops; an unknown id returns null.
                while (reader.Read())
                {
                    info = new Infomation();
                    info.ID = (long)reader["XH"];
                    info.UserID = (long)reader["USERID"];
                    info.CreateTime = (DateTime)reader["LRRQ"];
                    info.Title = reader["ZT"].ToString();
                    info.PublishDate = (DateTime)reader["FBSJ"];

                    if (reader["FBDW"] != DBNull.Value)
                    {
                        info.Publisher = reader["FBDW"].ToString();
                    }

                    if (reader["ZWXX"] != DBNull.Value)
                    {
                        info.Body = reader["ZWXX"].ToString();
                    }

                    var isRead = reader["YDBZ"].ToString().ToUpper();
                    if (isRead == "Y")
                    {
                        info.IsRead = true;
                    }
                    else
                    {
                        info.IsRead = false;
                    }

                    // Unlike the list overloads, this reads the type by parsing the ZXLX column
                    // text, so a non-numeric value or one above 255 throws here.
                    info.Type = byte.Parse(reader["ZXLX"].ToString());

                    if (reader["LINK"] != DBNull.Value)
                    {
                        info.Address = reader["LINK"].ToString();
                    }

                    if (reader["FJLB"] != DBNull.Value)
                    {
                        info.Attachments = reader["FJLB"].ToString();
                    }

                    break;
                }

                reader.Close();
            }

            return info;
        }

        /// <summary>
        /// 设置已读
        /// </summary>
        /// <param name="id"></param>
        /// <param name="read"></param>
        public void SetRead(long id, char read)
        {
            // Stores the given character as the read flag; the readers above treat only 'Y' or 'y'
            // as read.
            const string sql = "UPDATE [ZX_ZXXX] SET [YDBZ] = @Read WHERE [XH] = @ID";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@ID", DbType.Int64, id);
            database.AddInParameter(cmd, "@Read", DbType.String, read);

            database.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 添加信息
        /// </summary>
        /// <param name="info"></param>
        public void AddInfomation(Infomation info)
        {
            // New messages always start unread, with YDBZ fixed to 'N'; the LINK column is not
            // written.
            const string sql = @"INSERT INTO [ZX_ZXXX]([USERID], [ZT], [FBSJ], [FBDW], [ZWXX], [TCCK], [YDBZ], [ZXLX], [FJLB], [LRRQ])
                                 VALUES(@UserID, @Title, @PublishDate, @Publisher, @Body, @IsPop, 'N', @Type, @Attachments, @CreateDate)";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, info.UserID);
            database.AddInParameter(cmd, "@Title", DbType.String, info.Title);
            database.AddInParameter(cmd, "@PublishDate", DbType.DateTime, info.PublishDate);
            database.AddInParameter(cmd, "@Publisher", DbType.String, info.Publisher);
            database.AddInParameter(cmd, "@Body", DbType.String, info.Body);
            // IsPop is written as "Y" or "N", the same values the list readers turn back into a
            // boolean.
            var isPop = "N";
            if (info.IsPop)
            {
                isPop = "Y";
            }
            database.AddInParameter(cmd, "@IsPop", DbType.String, isPop);
            database.AddInParameter(cmd, "@Type", DbType.String, info.Type);
            database.AddInParameter(cmd, "@Attachments", DbType.String, info.Attachments);
            // CreateTime goes to LRRQ and PublishDate to FBSJ; the readers cast both without null
            // checks.
            database.AddInParameter(cmd, "@CreateDate", DbType.DateTime, info.CreateTime);

            database.ExecuteNonQuery(cmd);
        }

        #endregion

        #region Subscription

        /// <summary>
        /// 获取订阅
        /// </summary>
        /// <returns></returns>
        public List<Subscription> GetSubscription()
        {
            var list = new List<Subscription>();

            // Returns every subscription category, whether or not any user subscribes to it.
            const string sql = "SELECT [DYFL_DM], [DYFL_MC], [RSS] FROM [DM_DYFL]";
            var cmd = database.GetSqlStringCommand(sql);

            using (var reader = database.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    var subscription = new Subscription();
                    subscription.Code = reader["DYFL_DM"].ToString();
                    subscription.Title = reader["DYFL_MC"].ToString();
                    // A null RSS value becomes an empty string.
                    subscription.RSS = reader["RSS"].ToString();
                    list.Add(subscription);
                }

                reader.Close();
            }

            return list;
        }

        /// <summary>
        /// 获取订阅
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public List<Subscription> GetSubscription(long userID)
        {
            var list = new List<Subscription>();

            // Only categories joined to this user through ZX_DY_USER are returned; a user with no
            // subscriptions gets an empty list.
            const string sql = "SELECT [dy].[DYFL_DM], [dy].[DYFL_MC], [dy].[RSS] FROM [DM_DYFL] [dy] INNER JOIN [ZX_DY_USER] [zdu] ON [dy].[DYFL_DM] = [zdu].[DYFL_DM] WHERE [USERID] = @UserID";
            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, userID);

            using (var reader = database.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    var subscription = new Subscription();
                    subscription.Code = reader["DYFL_DM"].ToString();
                    subscription.Title = reader["DYFL_MC"].ToString();
                    subscription.RSS = reader["RSS"].ToString();
                    list.Add(subscription);
                }

                reader.Close();
            }

            return list;
        }

        #endregion

        #region News

        /// <summary>
        /// 获取新闻列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="itemCount"></param>
        /// <returns></returns>
        public List<News> GetNewsList(long userID, int currentPage, int pageSize, out long itemCount)
        {
            // Like the inbox count, this counts only what the page query below can return: news
            // linked to this user whose DYFL_DM has a DM_DYFL row.
            var sql = "SELECT COUNT([DATA].[XH]) FROM [ZX_DY_DATA] [DATA] INNER JOIN [DM_DYFL] [DM] ON [DATA].[DYFL_DM] = [DM].[DYFL_DM] INNER JOIN [ZX_DY_DATA_USER] [DU] ON [DATA].[XH] = [DU].[DATA_XH] WHERE [USERID] = @UserID";
            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, userID);
            itemCount = (long)(database.ExecuteScalar(cmd));

            if (currentPage < 1)
            {
                currentPage = 1;
            }

            // Uses the same offset rule as the inbox pages: page 2 with pageSize 15 skips the
            // first 15 rows.
            var beginIndex = (currentPage - 1) * pageSize;

            var newsList = new List<News>();

            // The page query has the same joins and WHERE as the count. It orders by [DATA].[XH]
            // descending, so page 1 holds the newest linked news.
            sql = "SELECT [DATA].[XH], [USERID], [DM].[DYFL_DM], [DM].[DYFL_MC], [CJRQ], [TITLE], [BODY], [FBRQ], [LINK] FROM [ZX_DY_DATA] [DATA] INNER JOIN [DM_DYFL] [DM] ON [DATA].[DYFL_DM] = [DM].[DYFL_DM] INNER JOIN [ZX_DY_DATA_USER] [DU] ON [DATA].[XH] = [DU].[DATA_XH]WHERE [USERID] = @UserID ORDER BY [DATA].[XH] DESC LIMIT @PageSize OFFSET @Index";
            cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, userID);
            database.AddInParameter(cmd, "@PageSize", DbType.Int32, pageSize);
            database.AddInParameter(cmd, "@Index", DbType.Int32, beginIndex);

            using (var reader = database.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    var news = new News();
                    // As in the inbox, XH, USERID and CJRQ are cast directly and must be non-null.
                    news.ID = (long)reader["XH"];
                    news.Code = reader["DYFL_DM"].ToString();
                    news.UserID = (long)reader["USERID"];
                    news.CreateTime = (DateTime)reader["CJRQ"];
                    news.Title = reader["TITLE"].ToString();

                    // FBRQ and BODY may be null and are copied only when present. LINK is always
                    // copied, and a null link becomes an empty string through DBNull.ToString.
                    if (reader["FBRQ"] != DBNull.Value)
                    {
                        news.PublishDate = (DateTime)reader["FBRQ"];
                    }

                    news.Link = reader["LINK"].ToString();

                    if (reader["BODY"] != DBNull.Value)
                    {
                        news.Body = reader["BODY"].ToString();
                    }

                    // Each news item gets its own Subscription object carrying only the code and
                    // category name; the RSS field is not read here.
                    var subscription = new Subscription();
                    subscription.Code = news.Code;
                    subscription.Title = reader["DYFL_MC"].ToString();
                    news.Subscription = subscription;

                    newsList.Add(news);
                }

                reader.Close();
            }

            return newsList;
        }

        /// <summary>
        /// 获取信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="latestID"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public List<News> GetNewsList(long userID, long latestID, int pageSize)
        {
            var newsList = new List<News>();

            // This catch-up variant returns at most pageSize rows with XH above latestID, newest
            // first. When more rows than that are newer, only the newest pageSize come back.
            const string sql = "SELECT [XH], [USERID], [DM].[DYFL_DM], [DM].[DYFL_MC],[CJRQ], [TITLE], [BODY], [FBRQ], [LINK] FROM [ZX_DY_DATA] [DATA] INNER JOIN [DM_DYFL] [DM] ON [DATA].[DYFL_DM] = [DM].[DYFL_DM] INNER JOIN [ZX_DY_DATA_USER] [DU] ON [DATA].[XH] = [DU].[DATA_XH]WHERE USERID = @UserID AND [XH] > @LastestID ORDER BY [XH] DESC LIMIT @PageSize";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, userID);
            database.AddInParameter(cmd, "@LastestID", DbType.Int64, latestID);
            database.AddInParameter(cmd, "@PageSize", DbType.Int32, pageSize);

            using (var reader = database.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    var news = new News();
                    news.ID = (long)reader["XH"];
                    news.Code = reader["DYFL_DM"].ToString();
                    news.UserID = (long)reader["USERID"];
                    news.CreateTime = (DateTime)reader["CJRQ"];
                    news.Title = reader["TITLE"].ToString();

                    if (reader["FBRQ"] != DBNull.Value)
                    {
                        news.PublishDate = (DateTime)reader["FBRQ"];
                    }

                    news.Link = reader["LINK"].ToString();

                    if (reader["BODY"] != DBNull.Value)
                    {
                        news.Body = reader["BODY"].ToString();
                    }

                    var subscription = new Subscription();
                    subscription.Code = news.Code;
                    subscription.Title = reader["DYFL_MC"].ToString();
                    news.Subscription = subscription;

                    newsList.Add(news);
                }

                reader.Close();
            }

            return newsList;
        }

        /// <summary>
        /// 添加信息
        /// </summary>
        /// <param name="news"></param>
        public void AddNews(News news)
        {
            // The second statement links the new item to the user. LAST_INSERT_ROWID() gives the
            // rowid assigned by the first INSERT on this connection. Selecting it from ZX_DY_DATA
            // with LIMIT 1 yields exactly one row, because the table now holds at least the new
            // one.
            const string sql = @"INSERT INTO [ZX_DY_DATA]([DYFL_DM], [GUID], [CJRQ], [TITLE], [BODY], [FBRQ], [LINK]) VALUES(@Code, @Guid, @CreateDate, @Title, @Body, @PublishDate, @Link);
                                 INSERT INTO ZX_DY_DATA_USER([DATA_XH], [USERID]) SELECT LAST_INSERT_ROWID(), @UserID FROM ZX_DY_DATA LIMIT 1;";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@Code", DbType.String, news.Code);
            // The Guid is bound as a string, and ExitsNews looks it up the same way.
            database.AddInParameter(cmd, "@Guid", DbType.String, news.Guid);
            database.AddInParameter(cmd, "@CreateDate", DbType.DateTime, news.CreateTime);
            // UserID is used only by the second statement, which creates the link row that the
            // list queries join on; without that row the item appears in no user's list.
            database.AddInParameter(cmd, "@UserID", DbType.Int64, news.UserID);
            database.AddInParameter(cmd, "@Title", DbType.String, news.Title);
            database.AddInParameter(cmd, "@Body", DbType.String, news.Body);
            database.AddInParameter(cmd, "@Link", DbType.String, news.Link);
            database.AddInParameter(cmd, "@PublishDate", DbType.DateTime, news.PublishDate);

            database.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 新闻是否存在
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public bool ExitsNews(string guid)
        {
            // A count above zero means a news item with this GUID is already stored.
            const string sql = "SELECT COUNT([XH]) FROM [ZX_DY_DATA] WHERE [GUID] = @Guid";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@Guid", DbType.String, guid);

            return (long)database.ExecuteScalar(cmd) > 0;
        }

        #endregion

    }
}
