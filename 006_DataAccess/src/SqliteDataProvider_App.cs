/*
 * Stores and reads app records in SQLite tables: installed apps in XT_APP and a list of
 * recommended apps in TEMP_TJAPP. Each method builds a parameterized SQL command with the shared
 * `database` helper, then runs it as a non-query, a scalar or a reader. An installed app is added
 * once, is refreshed only by a newer update, and is removed together with its role and user links.
 * The recommended list is replaced as a whole: ClearRecommendApp empties the table,
 * AddRecommendApp is called per item, and GetRecommendApps reads the items back with their icon
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Entity;

namespace DataAccess
{
    public partial class SqliteDataProvider
    {

        #region App

        /// <summary>
        /// 添加应用
        /// </summary>
        /// <param name="app"></param>
        public void AddInstallApp(InstalledApp app)
        {
            // Writes one XT_APP row keyed by CPH; the record's UpdateTime goes into GXSJ, which
            // later gates UpdateInstallApp.
            const string sql = @"INSERT INTO [XT_APP] ([CPH], [CPNBMC], [CPMC], [BBH], [FBRQ], [FBR], [TJDJ], [AZLJ], [AZSJ], [SM], [GXSJ])
                                 VALUES (@AppID, @Name, @DisplayName, @Version, @PublishDate, @Publisher, @Star, @InstallPath, @InstallTime, @Description, @UpdateTime)";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@AppID", DbType.String, app.AppID);
            database.AddInParameter(cmd, "@Name", DbType.String, app.Name);
            database.AddInParameter(cmd, "@DisplayName", DbType.String, app.DisplayName);
            database.AddInParameter(cmd, "@Version", DbType.String, app.Version);
            database.AddInParameter(cmd, "@Icon", DbType.Binary, app.Icon);
            database.AddInParameter(cmd, "@PublishDate", DbType.DateTime, app.PublishDate);
            database.AddInParameter(cmd, "@Publisher", DbType.String, app.Publisher);
            database.AddInParameter(cmd, "@Star", DbType.Int16, app.Star);
            database.AddInParameter(cmd, "@InstallPath", DbType.String, app.InstallPath);
            database.AddInParameter(cmd, "@InstallTime", DbType.DateTime, app.InstallTime);
            database.AddInParameter(cmd, "@Description", DbType.String, app.Description);
            database.AddInParameter(cmd, "@UpdateTime", DbType.DateTime, app.UpdateTime);

            database.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 跟新应用
        /// </summary>
        /// <param name="app"></param>
        public void UpdateInstallApp(InstalledApp app)
        {
            // The GXSJ < @UpdateTime condition applies the update only when the incoming
            // UpdateTime is strictly newer than the stored one. With a stored 10:00, an incoming
            // 10:00 changes nothing and an incoming 10:05 overwrites. Publish date, star rating
            // and install time are not touched here.
            const string sql = "UPDATE [XT_APP] SET [CPNBMC] = @Name, [CPMC] = @DisplayName, [BBH] = @Version, [FBR] = @Publisher, [AZLJ] = @InstallPath, [SM] = @Description, [GXSJ] = @UpdateTime WHERE [CPH] = @AppID AND [GXSJ] < @UpdateTime";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@AppID", DbType.String, app.AppID);
            database.AddInParameter(cmd, "@Name", DbType.String, app.Name);
            database.AddInParameter(cmd, "@DisplayName", DbType.String, app.DisplayName);
            database.AddInParameter(cmd, "@Version", DbType.String, app.Version);
            database.AddInParameter(cmd, "@Publisher", DbType.String, app.Publisher);
            database.AddInParameter(cmd, "@InstallPath", DbType.String, app.InstallPath);
            database.AddInParameter(cmd, "@Description", DbType.String, app.Description);
            database.AddInParameter(cmd, "@UpdateTime", DbType.DateTime, app.UpdateTime);

            database.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 判断应用是否存在
        /// </summary>
        /// <param name="appID"></param>
        /// <returns></returns>
        public bool ExistsInstallApp(string appID)
        {
            const string sql = "SELECT COUNT([CPH]) FROM [XT_APP] WHERE [CPH] = @AppID";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@AppID", DbType.String, appID);

            // SQLite returns COUNT as a 64-bit integer, so the boxed result is unboxed as long;
            // any count above zero means the CPH is present.
            return (long)database.ExecuteScalar(cmd) > 0;
        }

        /// <summary>
        /// 删除应用
        /// </summary>
        /// <param name="appID"></param>
        public void DeleteApp(string appID)
        {
            // Link rows in QX_APP_ROLE, QX_APP_USER and XT_APP_ROLES are removed before the XT_APP
            // row itself; all four statements run in one command with the same @AppID.
            const string sql = @"DELETE FROM QX_APP_ROLE WHERE [CPH] = @AppID;
                                 DELETE FROM QX_APP_USER WHERE [CPH] = @AppID;
                                 DELETE FROM XT_APP_ROLES WHERE [CPH] = @AppID;
                                 DELETE FROM XT_APP WHERE [CPH] = @AppID;";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@AppID", DbType.String, appID);
            database.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 获取已安装应用
        /// </summary>
        /// <returns></returns>
        public List<InstalledApp> GetInstalledApps()
        {
            var appList = new List<InstalledApp>();

            // Every installed app is returned, in no set order; the icon column is not selected,
            // so each app gets the same fixed IconPath instead.
            const string sql = "SELECT [CPH], [CPNBMC], [CPMC], [BBH], [FBRQ], [FBR], [TJDJ], [AZSJ], [AZLJ], [SM], [GXSJ] FROM [XT_APP]";
            var cmd = database.GetSqlStringCommand(sql);
            using (var reader = database.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    var app = new InstalledApp();
                    app.AppID = reader["CPH"].ToString();
                    app.Name = reader["CPNBMC"].ToString();
                    app.DisplayName = reader["CPMC"].ToString();
                    app.Version = reader["BBH"].ToString();
                    app.IconPath = "kong.png";

                    // FBRQ, FBR and SM may be null and are copied only when present; TJDJ, AZSJ
                    // and GXSJ are cast directly and must hold values of the right type.
                    if (reader["FBRQ"] != DBNull.Value)
                    {
                        app.PublishDate = (DateTime)reader["FBRQ"];
                    }

                    if (reader["FBR"] != DBNull.Value)
                    {
                        app.Publisher = reader["FBR"].ToString();
                    }

                    // The rating must come back boxed as int before it is narrowed to byte,
                    // because unboxing it as any other type throws InvalidCastException. The
                    // narrowing keeps only the low 8 bits, so 300 would become 44.
                    app.Star = (byte)((int)reader["TJDJ"]);
                    app.InstallPath = reader["AZLJ"].ToString();
                    app.InstallTime = (DateTime)reader["AZSJ"];

                    if (reader["SM"] != DBNull.Value)
                    {
                        app.Description = reader["SM"].ToString();
                    }

                    app.UpdateTime = (DateTime)reader["GXSJ"];

                    appList.Add(app);
                }

                reader.Close();
            }

            return appList;
        }

        /// <summary>
        /// 添加推荐应用
        /// </summary>
        /// <param name="app"></param>
        public void AddRecommendApp(RecommendedApp app)
        {
            // Stores one recommended app, including its icon bytes in TB; this table holds no
            // install path or install time.
            const string sql = @"INSERT INTO [TEMP_TJAPP] ([CPH], [CPMC], [BBH], [TB], [FBRQ], [FBR], [TJDJ], [SM])
                                 VALUES (@AppID, @DisplayName, @Version, @Icon, @PublishDate, @Publisher, @Star, @Description)";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@AppID", DbType.String, app.AppID);
            database.AddInParameter(cmd, "@DisplayName", DbType.String, app.DisplayName);
            database.AddInParameter(cmd, "@Version", DbType.String, app.Version);
            database.AddInParameter(cmd, "@Icon", DbType.Binary, app.Icon);
            database.AddInParameter(cmd, "@PublishDate", DbType.DateTime, app.PublishDate);
            database.AddInParameter(cmd, "@Publisher", DbType.String, app.Publisher);
            database.AddInParameter(cmd, "@Star", DbType.Int16, app.Star);
            database.AddInParameter(cmd, "@Description", DbType.String, app.Description);

            database.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 清除推荐应用
        /// </summary>
        public void ClearRecommendApp()
        {
            // Empties the whole recommended list, so the next round of AddRecommendApp calls
            // rebuilds it from scratch.
            const string sql = "DELETE FROM [TEMP_TJAPP]";
            var cmd = database.GetSqlStringCommand(sql);
            database.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 获取推荐应用
        /// </summary>
        /// <returns></returns>
        public List<RecommendedApp> GetRecommendApps()
        {
            var appList = new List<RecommendedApp>();

            // Returns all TEMP_TJAPP rows in no set order; an empty table gives an empty list.
            const string sql = "SELECT [CPH], [CPMC], [BBH], [TB], [FBRQ], [FBR], [TJDJ], [SM] FROM [TEMP_TJAPP]";

            var cmd = database.GetSqlStringCommand(sql);
            using (var reader = database.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    var app = new RecommendedApp();
                    app.AppID = reader["CPH"].ToString();
                    app.DisplayName = reader["CPMC"].ToString();
                    app.Version = reader["BBH"].ToString();

                    // TB is optional: a null column leaves Icon unset, otherwise the stored blob
                    // is returned as a byte array.
                    if (reader["TB"] != DBNull.Value)
                    {
                        app.Icon = (byte[])reader["TB"];
                    }

                    if (reader["FBRQ"] != DBNull.Value)
                    {
                        app.PublishDate = (DateTime)reader["FBRQ"];
                    }

                    if (reader["FBR"] != DBNull.Value)
                    {
                        app.Publisher = reader["FBR"].ToString();
                    }

                    // As with installed apps, TJDJ has to come back as a boxed int.
                    app.Star = (byte)((int)reader["TJDJ"]);

                    if (reader["SM"] != DBNull.Value)
                    {
                        app.Description = reader["SM"].ToString();
                    }

                    appList.Add(app);
                }

                reader.Close();
            }

            return appList;
        }

        #endregion
    }
}
