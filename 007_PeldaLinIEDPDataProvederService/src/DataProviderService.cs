/*
 * Wraps one ADO.NET connection, command and data adapter for whichever provider the configured
 * DataBaseSection names (SQL Server, ODBC, OLE DB or SQLite), and runs queries, updates, stored
 * procedures and DataSet saves through them. The constructor reads the section, and SetDataAccess
 * builds the three provider objects. Every database operation except GetDataReader and GetBolbData
 * follows the same pattern: OpenConnection, reconfigure the shared dbcommand, run it, then close
 * the connection in a finally block. Because the command, adapter and transaction fields are
 * shared, whatever one call leaves on them carries over to the next call or is overwritten by it.
 * Failures mostly become a false, null or default return plus a WriteUpdateError log entry, or a
 * message box when the connection cannot be opened. The classes after the service add Format, iif,
 * year and month as scalar SQL functions for SQLite.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Collections.Generic;
using System.Data.Common;
using System.Configuration.Provider;

using System.Data.SqlClient;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Diagnostics;
using PeldaLin.IEDP.AppConfigService;
using PeldaLin.IEDP.AppSections;
using PeldaLin.IEDP.BaseClasses;
using System.Runtime.InteropServices;

namespace PeldaLin.IEDP.DataProveder.Service
{
    //数据提供者底层服务类：访问数据库
    public class DataProviderService
    {
        /// <summary>
        /// Signature of the work passed to DoQuery: FillData, or ExecuteNonQuery or ExecuteScalar
        /// bound to dbcommand, each run after the command text and type have been set.
        /// </summary>
        private delegate T Excute<T>();

        /// <summary>
        /// Configuration section in use; its DataBaseProvider selects every provider-specific
        /// branch below and its ConnectionString feeds connString. UpdateDbConnection replaces it.
        /// </summary>
        protected DataBaseSection customsec;
        /// <summary>
        /// The single connection that the operations open and close; SetDataAccess creates it and
        /// CurrentDbConnection exposes it.
        /// </summary>
        protected IDbConnection connection;
        /// <summary>
        /// Shared command reused by all query and update methods; each resets CommandText and
        /// CommandType, while Transaction and Parameters keep what an earlier call set unless the
        /// next call replaces them.
        /// </summary>
        protected IDbCommand dbcommand;
        /// <summary>
        /// Transaction started by the batch and DataSet update methods and attached to dbcommand,
        /// so statements run through that command join it.
        /// </summary>
        protected IDbTransaction transaction;
        /// <summary>
        /// Adapter whose SelectCommand is pointed at dbcommand before each fill or update.
        /// </summary>
        protected IDbDataAdapter dbadapter;
        /// <summary>
        /// Copy of customsec.ConnectionString, used when the provider connection is created.
        /// </summary>
        protected string connString;

        // User32's MessageBox through WinForms, which also shows it under Mono.
        public static bool MessageBox(IntPtr hwnd, string lpText, string lpCaption, int uType)
        {
            // Returns true only when the user closes the box with OK; hwnd and uType are ignored.
            return System.Windows.Forms.MessageBox.Show(lpText, lpCaption) == System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Records a database error in two places: it appends to log\ErrorLog.txt under the
        /// application base directory and, while the shared connection is still open, inserts a row
        /// into the DbError table. Callers invoke it from catch blocks, before their finally closes
        /// the connection, so the insert can still run. Both writes swallow their own exceptions,
        /// so a missing log folder only skips the file entry.
        /// </summary>
        protected void WriteUpdateError(string errInfo)
        {
            try
            {                
                if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\log\\ErrorLog.txt"))
                {
                    FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "\\log\\ErrorLog.txt", FileMode.Create);
                    fs.Close();
                }
                StreamWriter errlog = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + "\\log\\ErrorLog.txt", true);
                // Each entry is a dashed separator line with the local time, followed by the
                // message line.
                errlog.WriteLine("--------------------- " + DateTime.Now.ToString() + "-------------------\r\n");
                errlog.WriteLine("数据库错误：" + errInfo);
                errlog.Close();
            }
            catch (Exception)
            {
            }
            if (connection.State == ConnectionState.Open)
            {
                // Single quotes in the message are doubled so it stays inside the SQL literal; a
                // message containing it's is stored as it''s. ErrTime uses a millisecond format in
                // which FFF drops trailing zeros, and SCBZ and ModuleNA get the fixed values 'N'
                // and 'Biz'.
                dbcommand.CommandText = "insert into DbError(ErrType,ErrMessage,ErrTime,SCBZ,ModuleNA)values('DBErr','" + (errInfo ?? string.Empty).Replace("'", "''") + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.FFF") + "'" + ",'N','Biz')";
                // The caller's command type is saved and restored because the insert has to run as
                // text even when the failed command was a stored procedure; CommandText is not
                // restored and now holds the insert.
                CommandType cmdtype = dbcommand.CommandType;
                dbcommand.CommandType = CommandType.Text;
                dbcommand.Connection = connection;
                try
                {
                    dbcommand.ExecuteNonQuery();
                }
                catch { }
                dbcommand.CommandType = cmdtype;
            }
        }

        /// <summary>
        /// Copied to the command before each run; nothing in this class assigns it again, and
        /// IDbCommand documents a CommandTimeout of 0 as waiting without limit.
        /// </summary>
        protected int cmdtimeout = 0;

        /// <summary>
        /// The section is read before the try, so an exception from reading the configuration
        /// reaches the caller. A null section, or an unsupported provider inside the try, ends the
        /// whole process with exit code -1.
        /// </summary>
        public DataProviderService()
        {
            customsec = ReadDataBaseConfig();
            try
            {
                connString = customsec.ConnectionString;
                SetDataAccess();
            }
            catch (Exception)
            {
                System.Environment.Exit(-1);
            }
        }

        /// <summary>
        /// Each of the four Set...Access methods overwrites connection, command and adapter with
        /// one provider's classes; SetDataAccess then binds the new command to the new connection.
        /// </summary>
        protected void SetMsSqlAccess()
        {
            this.connection = new SqlConnection(connString);
            this.dbcommand = new SqlCommand();
            this.dbadapter = new SqlDataAdapter();
        }

        protected void SetOdbcAccess()
        {
            this.connection = new OdbcConnection(connString);
            this.dbcommand = new OdbcCommand();
            this.dbadapter = new OdbcDataAdapter();
        }

        protected void SetOleDbAccess()
        {
            this.connection = new OleDbConnection(connString);
            this.dbcommand = new OleDbCommand();
            this.dbadapter = new OleDbDataAdapter();
        }

        protected void SetSqliteDbAccess()
        {
            this.connection = new SQLiteConnection(connString);
            this.dbcommand = new SQLiteCommand();
            this.dbadapter = new SQLiteDataAdapter();
        }

        /// <summary>
        /// 更改数据库连接配置(以免程序在运行另外一个数据库后置空，导致丢失)
        /// </summary>
        /// <param name="newSection"></param>
        public bool UpdateDbConnection(DataBaseSection newSection)
        {
            // Precondition: newSection is not null.
            Trace.Assert(newSection != null);

            // The section and connection string are replaced before SetDataAccess runs, so they
            // hold the new values even when the provider objects cannot be rebuilt and false is
            // returned.
            customsec = newSection;
            connString = customsec.ConnectionString;

            try
            {
                SetDataAccess();

            }
            catch (Exception)
            {
                // Unlike the constructor, a failure here keeps the process alive: the user sees
                // the connection error box and the caller gets false.
                MessageBox(IntPtr.Zero, @"数据库连接错误！", @"提示信息", 0);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Public shortcut to UpdateDataSetWithTransaction, with the same return values and
        /// exception behaviour.
        /// </summary>
        public bool Update(DataSet ds, string tableName)
        {
            return UpdateDataSetWithTransaction(ds, tableName);
        }

        //获取当前数据库连接串
        public string GetConnectionString()
        {
            // Empty when no section has been loaded; otherwise the string taken from the current
            // section.
            if (customsec != null) return connString;
            else return string.Empty;
        }

        /*为服务提供底层访问数据库设置*/
        protected virtual void SetDataAccess()
        {
            // Any provider outside the four handled values throws, which the constructor turns
            // into process exit and UpdateDbConnection into a false return.
            switch (customsec.DataBaseProvider)
            {
                case DBDriver.MsSql:
                    SetMsSqlAccess();
                    break;
                case DBDriver.Odbc:
                    SetOdbcAccess();
                    break;
                case DBDriver.OleDb:
                    SetOleDbAccess();
                    break;
                case DBDriver.SQLite:
                    SetSqliteDbAccess();
                    break;
                default:
                    throw new Exception();
            }
            // Binding here lets methods that don't set Connection themselves run dbcommand on the
            // current connection.
            dbcommand.Connection = connection;
        }

        /// <summary>
        /// Builds a parameter object of the configured provider's own class, with the given DbType
        /// and value; an unknown provider throws.
        /// </summary>
        protected virtual DbParameter CreateDbParamter(string name, DbType dbtype, object value)
        {
            DbParameter paramter;
            switch (customsec.DataBaseProvider)
            {
                case DBDriver.MsSql:
                    paramter = new SqlParameter(name, dbtype);
                    paramter.Value = value;
                    break;
                case DBDriver.Odbc:
                    paramter = new OdbcParameter(name, dbtype);
                    paramter.Value = value;
                    break;
                case DBDriver.OleDb:
                    paramter = new OleDbParameter(name, dbtype);
                    paramter.Value = value;
                    break;
                case DBDriver.SQLite:
                    paramter = new SQLiteParameter(name, dbtype);
                    paramter.Value = value;
                    break;
                default:
                    throw new Exception();
            }
            return paramter;
        }

        /// <summary>
        /// Chooses a DbType from the value's runtime type name, then hands off to CreateDbParamter.
        /// A float such as 2.5f is sent as Decimal and a string as AnsiString. A null value fails
        /// at GetType, and any type not listed (long, decimal, DBNull and so on) throws a plain
        /// Exception.
        /// </summary>
        protected virtual DbParameter CreateParameter(string paramName, object paramValue)
        {
            Type vType = paramValue.GetType();
            DbParameter paramter;
            switch (vType.ToString())
            {
                case "System.Int32":
                    paramter = CreateDbParamter(paramName, DbType.Int32, paramValue);
                    break;
                case "System.Single":
                    paramter = CreateDbParamter(paramName, DbType.Decimal, paramValue);
                    break;
                case "System.Double":
                    paramter = CreateDbParamter(paramName, DbType.Double, paramValue);
                    break;
                case "System.DateTime":
                    paramter = CreateDbParamter(paramName, DbType.DateTime, paramValue);
                    break;
                case "System.Boolean":
                    paramter = CreateDbParamter(paramName, DbType.Boolean, paramValue);
                    break;
                case "System.Byte[]":
                    paramter = CreateDbParamter(paramName, DbType.Binary, paramValue);
                    break;
                case "System.String":
                    paramter = CreateDbParamter(paramName, DbType.AnsiString, paramValue);
                    break;
                default:
                    throw new Exception();
            }
            return paramter;
        }

        //新增方法,获取数据库配置项库
        private DataBaseSection ReadDataBaseConfig()
        {
            // The section comes from the application-wide ApplicationCfg singleton under the key
            // "DataBaseSection".
            DataBaseSection section = Singleton<ApplicationCfg>.Instance.GetCustomSection<DataBaseSection>("DataBaseSection");
            return section;
        }

        /// <summary>
        /// 获取当前数据工厂
        /// </summary>
        /// <returns></returns>
        public virtual DbProviderFactory GetDbFactory()
        {
            // Returns null both when no section is loaded and when the provider is none of the
            // four, so callers must check the result.
            if (customsec == null)
            {
                return null;
            }
            switch (customsec.DataBaseProvider)
            {
                case DBDriver.MsSql:
                    return SqlClientFactory.Instance;
                case DBDriver.Odbc:
                    return OdbcFactory.Instance;
                case DBDriver.OleDb:
                    return OleDbFactory.Instance;
                case DBDriver.SQLite:
                    return SQLiteFactory.Instance;
            }
            return null;
        }

        /// <summary>
        /// 获取DataReader，需要显示关闭
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public virtual IDataReader GetDataReader(string sql)
        {
            // Stays null when the query throws, so a null result means either a connection failure
            // or a query error.
            IDataReader reader = null;
            // The connection is opened and left open because the reader needs it; the caller
            // closes the reader and then calls CloseConnection.
            if (!OpenConnection())
            {
                MessageBox(IntPtr.Zero, @"数据库连接错误！", @"提示信息", 0);
                return null;
            }
            dbcommand.CommandText = sql;
            dbcommand.CommandType = CommandType.Text;
            try
            {
                reader = dbcommand.ExecuteReader();
            }
            catch (Exception ex)
            {
                WriteUpdateError("数据查询出错,查询语句:" + sql + "异常信息:" + ex.Message);
            }
            return reader;
        }

        //新增方法：获取大数据类型二进制数据
        public byte[] GetBolbData(string sql, int bolbfieldorder)
        {
            // Returns the bytes of one column, counted from 0, in the first result row; when the
            // connection fails it shows the error box and returns null.
            if (!OpenConnection())
            {
                MessageBox(IntPtr.Zero, @"数据库连接错误！", @"提示信息", 0);
                return null;
            }

            MemoryStream mstream = new MemoryStream();
            dbcommand.Connection = connection;
            dbcommand.CommandText = sql;
            dbcommand.CommandType = CommandType.Text;
            try
            {
                // SequentialAccess streams the row, so columns must be read in order: each column
                // before bolbfieldorder is read and discarded with GetValue before the blob column
                // is reached.
                IDataReader reader = dbcommand.ExecuteReader(CommandBehavior.SequentialAccess);
                int fieldorder = 0;
                long startposition = 0;
                long bytesread ;
                // The blob is copied in 1000-byte chunks. A 2500-byte value comes back as 1000,
                // 1000 and 500 bytes, moving startposition to 2500, and the next GetBytes returns
                // 0, which ends the loop.
                byte[] buffer = new byte[1000];
                if (reader.Read())
                {
                    while (fieldorder <= bolbfieldorder)
                    {
                        if (fieldorder == bolbfieldorder)
                        {
                            bytesread = reader.GetBytes(fieldorder, startposition, buffer, 0, 1000);
                            while (bytesread > 0)
                            {
                                mstream.Write(buffer, 0, (int)bytesread);
                                startposition += bytesread;
                                bytesread = reader.GetBytes(fieldorder, startposition, buffer, 0, 1000);
                            }
                            break;
                        }
                        reader.GetValue(fieldorder);
                        fieldorder++;
                    }
                }
                reader.Close();
            }
            catch { }

            // An empty stream is reported as null rather than an empty array; this covers a query
            // that threw, a result with no rows and a zero-length value alike.
            if (mstream.Length > 0)
            {
                return mstream.ToArray();
            }
            else return null;
        }

        //填充DataSet数据，便于实现分离原则
        private DataSet FillData()
        {
            // Fill target for the adapter; it relies on DoQuery having pointed
            // dbadapter.SelectCommand at the prepared dbcommand, so it runs only as DoQuery's
            // func.
            DataSet ds = new DataSet();
            dbadapter.Fill(ds);
            return ds;
        }
        /* 提供通用的数据库query操作接口 */
        public DataSet QueryData(string sql)
        {
            DataSet ds = new DataSet();
            // Null means the connection could not be opened or the query threw; a statement with
            // no result set still gives a DataSet with no tables.
            if (!DoQuery<DataSet>(FillData, CommandType.Text, sql, ref ds)) return null;

            return ds;
        }

        /// <summary>
        /// Returns the first table of QueryData's result; a failure and a result with no tables
        /// both give null.
        /// </summary>
        public DataTable GetTable(string sql)
        {
            DataSet ds = QueryData(sql);
            if (ds == null) return null;
            if (ds.Tables.Count > 0)
            {
                return ds.Tables[0];

            }
            return null;
        }

        /// <summary>
        /// Runs one statement on its own, without a transaction.
        /// </summary>
        public bool ExcuteCommandWithNonData(string sql)
        {
            return DoUpdate(sql);
        }

        /// <summary>
        /// Runs all the statements in one transaction, so either all of them take effect or none
        /// do.
        /// </summary>
        public bool ExcuteCommandWithNonData(string[] sqllist)
        {
            Trace.Assert(sqllist != null);
            return DoUpdate(sqllist);
        }

        /// <summary>
        /// Shared runner for single-statement queries and procedure calls: it opens the connection,
        /// prepares dbcommand and the adapter, calls func and closes the connection. rest is
        /// assigned only when func succeeds, so on failure the caller's initial value comes back,
        /// for example -1 for ExecuteProcedure and null for GetScalar.
        /// </summary>
        private bool DoQuery<T>(Excute<T> func, CommandType cmdtype, string sql, ref T rest)
        {
            bool ret = true;
            if (!OpenConnection())
            {
                MessageBox(IntPtr.Zero, @"数据库连接错误！", @"提示信息", 0);
                return false;
            }
            dbcommand.CommandText = sql;
            dbcommand.CommandType = cmdtype;
            // Set even when func is not FillData, so the adapter always points at the command
            // prepared for this call.
            dbadapter.SelectCommand = dbcommand;
            dbcommand.CommandTimeout = cmdtimeout;

            try
            {
                rest = func();
            }
            catch (Exception ex)
            {
                ret = false;
                // Logged inside the catch so that WriteUpdateError still sees an open connection
                // and can insert the DbError row.
                WriteUpdateError("数据查询出错,查询语句:" + sql + "异常信息:" + ex.Message);
            }
            finally
            {
                connection.Close();
            }

            return ret;
        }

        /// <summary>
        /// Same as DoUpdate(string), but hands the exception message back to the caller. errmsg
        /// stays empty both on success and when the connection cannot be opened, so only the return
        /// value tells those two apart.
        /// </summary>
        public bool DoUpDateWithNonTans(string sql, out string errmsg)
        {
            bool ret = true;
            errmsg = string.Empty;
            if (!OpenConnection())
            {
                MessageBox(IntPtr.Zero, @"数据库连接错误！", @"提示信息", 0);
                return false;
            }

            dbcommand.CommandText = sql;
            dbcommand.CommandType = CommandType.Text;

            dbcommand.CommandTimeout = cmdtimeout;
            try
            {
                dbcommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                errmsg = ex.Message;
                ret = false;

                WriteUpdateError("更新数据出错,更新语句:" + sql + "异常信息:" + ex.Message);
            }
            finally
            {
                connection.Close();
            }
            return ret;
        }

        /// <summary>
        /// Runs one statement without a transaction and reports success; the affected row count is
        /// discarded.
        /// </summary>
        private bool DoUpdate(string sql)
        {
            bool ret = true;
            if (!OpenConnection())
            {
                MessageBox(IntPtr.Zero, @"数据库连接错误！", @"提示信息", 0);
                return false;
            }

            dbcommand.CommandText = sql;
            dbcommand.CommandType = CommandType.Text;

            dbcommand.CommandTimeout = cmdtimeout;
            try
            {
                dbcommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                ret = false;
                WriteUpdateError("更新数据出错,更新语句:" + sql + "异常信息:" + ex.Message);
            }
            finally
            {
                connection.Close();
            }
            return ret;
        }

        /// <summary>
        /// 执行带参数的update语句
        /// </summary>
        /// <param name="sql">update语句</param>
        /// <param name="pa">参数</param>
        /// <returns></returns>
        public int DoUpdateParameter(string sql, IDbDataParameter[] pa)
        {
            // On connection failure 0 is returned, the same value as a statement that matched no
            // rows.
            int runcount = 0;
            if (!OpenConnection())
            {
                MessageBox(IntPtr.Zero, @"数据库连接错误！", @"提示信息", 0);
                return runcount;
            }

            dbcommand.CommandText = sql;
            dbcommand.CommandType = CommandType.Text;

            // Clears parameters left on the shared command by earlier calls before adding these
            // ones.
            dbcommand.Parameters.Clear();
            foreach (IDbDataParameter p in pa)
            {
                dbcommand.Parameters.Add(p);
            }
            dbcommand.CommandTimeout = cmdtimeout;
            try
            {
                // A failure is logged and gives 0, like no rows matched.
                runcount = dbcommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                WriteUpdateError("更新数据出错,更新语句:" + sql + "异常信息:" + ex.Message);
            }
            finally
            {
                connection.Close();
            }
            return runcount;
        }
        /// <summary>
        /// 执行带参数的select语句，返回dataset
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="pa">参数化参数</param>
        /// <returns></returns>
        public DataSet DoDataSet(string sql, IDbDataParameter[] pa)
        {
            // Returns a DataSet in every case. It is empty when the connection fails or the fill
            // throws, and that exception is discarded without a log entry, so an error looks the
            // same as an empty result.
            DataSet ds = new DataSet();
            if (!OpenConnection())
            {
                MessageBox(IntPtr.Zero, @"数据库连接错误！", @"提示信息", 0);
                return ds;
            }

            dbcommand.CommandText = sql;
            dbcommand.CommandType = CommandType.Text;
            dbcommand.Parameters.Clear();
            foreach (IDbDataParameter p in pa)
            {
                dbcommand.Parameters.Add(p);
            }
            dbcommand.CommandTimeout = cmdtimeout;
            dbadapter.SelectCommand = dbcommand;
            try
            {
                dbadapter.Fill(ds);
            }
            catch (Exception)
            {
            }
            finally
            {
                connection.Close();
            }
            return ds;
        }

        /* 提供通用的database update接口，添加、删除、修改 */
        private bool DoUpdate(string[] sqllist)
        {
            // Statements run in array order inside one transaction; the first failure stops the
            // loop and rolls back the ones before it. An empty array commits an empty transaction
            // and returns true.
            bool ret = true;
            if (!OpenConnection())
            {
                MessageBox(IntPtr.Zero, @"数据库连接错误！", @"提示信息", 0);
                return false;
            }

            dbcommand.CommandType = CommandType.Text;
            dbcommand.CommandTimeout = cmdtimeout;

            transaction = connection.BeginTransaction();
            dbcommand.Transaction = transaction;

            try
            {
                foreach (string sql in sqllist)
                {
                    dbcommand.CommandText = sql;
                    dbcommand.ExecuteNonQuery();
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // Rollback has its own try so that a failure there cannot replace the original
                // exception or skip the log entry.
                try
                {
                    transaction.Rollback();
                }
                catch { }
                ret = false;
                // CommandText still holds the statement that failed, so the log names it.
                WriteUpdateError("更新数据出错,更新语句:" + dbcommand.CommandText + "异常信息:" + ex.Message);
            }
            finally
            {
                connection.Close();
            }
            return ret;
        }

        /// <summary>
        /// Transactional version of DoQuery: func runs once per statement and rest ends up holding
        /// the last one's result; any failure rolls all of them back.
        /// </summary>
        private bool DoQuery<T>(Excute<T> func, CommandType cmdtype, string[] sqllist, ref T rest)
        {
            bool ret = true;
            if (!OpenConnection())
            {
                MessageBox(IntPtr.Zero, @"数据库连接错误！", @"提示信息", 0);
                return false;
            }

            dbcommand.CommandType = cmdtype;
            dbcommand.CommandTimeout = cmdtimeout;
            transaction = connection.BeginTransaction();
            dbcommand.Transaction = transaction;

            try
            {
                foreach (string sql in sqllist)
                {
                    dbcommand.CommandText = sql;
                    dbadapter.SelectCommand = dbcommand;
                    rest = func();
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                try
                {
                    transaction.Rollback();
                }
                catch { }
                ret = false;
                WriteUpdateError("数据查询出错,查询语句:" + dbcommand.CommandText + "异常信息:" + ex.Message);
            }
            finally
            {
                connection.Close();
            }
            return ret;
        }

        /// <summary>
        /// Flattens a row's values into one string for the log, each value preceded by "|". A row
        /// (7, "abc", DBNull) gives "|7|abc|", because DBNull is not null and prints as empty.
        /// </summary>
        private string geterr_row(DataRow dr)
        {
            string f_v = "";
            foreach (object o_value in dr.ItemArray)
            {
                if (o_value != null)
                    f_v = f_v + "|" + o_value.ToString();
            }
            return f_v;
        }
        /// <summary>
        /// Saves the pending changes of ds and then runs one extra statement, all in one
        /// transaction. The where 1=0 select returns no rows; it serves as the adapter's
        /// SelectCommand, from which the command builder derives the insert, update and delete
        /// statements. The extra statement runs even when ds has no changes.
        /// </summary>
        public bool ComplexExcuWithTrans(CommandType cmdtype, string sql, DataSet ds, string tablename)
        {
            if (!OpenConnection())
            {
                MessageBox(IntPtr.Zero, @"数据库连接错误！", @"提示信息", 0);
                return false;
            }
            dbcommand.CommandTimeout = cmdtimeout;
            dbcommand.CommandText = "select * from " + tablename + " where 1=0";
            dbcommand.CommandType = CommandType.Text;
            transaction = connection.BeginTransaction();
            dbcommand.Transaction = transaction;
            DbCommandBuilder cb = null;

            try
            {
                if (ds.HasChanges())
                {
                    dbadapter.SelectCommand = dbcommand;
                    DataSet dstemp = new DataSet();
                    dbadapter.Fill(dstemp);
                    // The builder attaches to dbadapter, and Update then uses the statements it
                    // generates.
                    cb = CreateCommandBuilder(customsec.DataBaseProvider, dbadapter);
                    dbadapter.Update(ds);
                }
                dbcommand.CommandText = sql;
                // The command type for the extra statement is set here; the schema fill above
                // runs as text.
                dbcommand.CommandType = cmdtype;
                // The extra statement runs inside the same transaction, so if it fails the DataSet
                // update is undone too.
                dbcommand.ExecuteNonQuery();
                transaction.Commit();
            }
            catch (DBConcurrencyException dbconex)
            {
                try
                {
                    transaction.Rollback();
                }
                catch { }
                WriteUpdateError("更新数据出错,错误值信息:" + geterr_row(dbconex.Row) + "异常信息:" + dbconex.Message);
                return false;
            }
            catch (Exception ex)
            {
                try
                {
                    transaction.Rollback();
                }
                catch { }
                WriteUpdateError("更新数据出错,更新语句:" + dbcommand.CommandText + "异常信息:" + ex.Message);
                return false;
            }
            finally
            {
                connection.Close();
            }
            return true;
        }

        /// <summary>
        /// Creates the provider's command builder bound to the adapter. The cast expects the
        /// adapter to be that provider's class, which holds for dbadapter because both come from
        /// the same Set...Access call. An unknown provider gives null.
        /// </summary>
        private DbCommandBuilder CreateCommandBuilder(DBDriver drivertype, IDataAdapter adapter)
        {
            DbCommandBuilder cb = null;
            switch (drivertype)
            {
                case DBDriver.MsSql:
                    cb = new SqlCommandBuilder((SqlDataAdapter)adapter);
                    break;
                case DBDriver.OleDb:
                    cb = new OleDbCommandBuilder((OleDbDataAdapter)adapter);
                    break;
                case DBDriver.Odbc:
                    cb = new OdbcCommandBuilder((OdbcDataAdapter)adapter);
                    break;
                case DBDriver.SQLite:
                    cb = new SQLiteCommandBuilder((SQLiteDataAdapter)adapter);
                    break;
                default:
                    break;
            }
            return cb;
        }

        /// <summary>
        /// Same choice as the overload above, but returns a builder not bound to any adapter; null
        /// for an unknown provider.
        /// </summary>
        private DbCommandBuilder CreateCommandBuilder(DBDriver drivertype)
        {
            DbCommandBuilder cb = null;
            switch (drivertype)
            {
                case DBDriver.MsSql:
                    cb = new SqlCommandBuilder();
                    break;
                case DBDriver.OleDb:
                    cb = new OleDbCommandBuilder();
                    break;
                case DBDriver.Odbc:
                    cb = new OdbcCommandBuilder();
                    break;
                case DBDriver.SQLite:
                    cb = new SQLiteCommandBuilder();
                    break;
                default:
                    break;
            }
            return cb;
        }
        /// <summary>
        /// 更新带事物处理
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="tablename"></param>
        /// <returns></returns>
        public bool UpdateDataSetWithTransaction(DataSet ds, string tablename)
        {
            // Saves the pending changes of ds in one transaction and accepts them on success. A
            // null ds, an empty table name or a DataSet with no changes commits an empty
            // transaction and returns true. Only DBConcurrencyException is caught and rolled back
            // here; any other exception leaves the method after finally closes the connection.
            if (!OpenConnection())
            {
                MessageBox(IntPtr.Zero, @"数据库连接错误！", @"提示信息", 0);
                return false;
            }
            dbcommand.CommandTimeout = cmdtimeout;
            transaction = connection.BeginTransaction();
            dbcommand.Transaction = transaction;
            DataSet dstemp = new DataSet();
            DbCommandBuilder cb = null;
            try
            {
                if (ds != null && !string.IsNullOrEmpty(tablename))
                {
                    if (ds.HasChanges())
                    {
                        dbcommand.CommandText = "select * from " + tablename + " where 1=0";
                        dbcommand.CommandType = CommandType.Text;
                        dbadapter.SelectCommand = dbcommand;
                        dbadapter.Fill(dstemp);
                        cb = CreateCommandBuilder(customsec.DataBaseProvider, dbadapter);
                        // With SetAllValues false, the generated update statements set only the
                        // columns that changed rather than every column.
                        cb.SetAllValues = false;
                        dbadapter.Update(ds);
                        // Marks all rows unchanged, so a later HasChanges check finds nothing
                        // pending.
                        ds.AcceptChanges();
                    }
                }
                transaction.Commit();
                return true;
            }
            catch (DBConcurrencyException dbconex)
            {
                try
                {
                    transaction.Rollback();
                }
                catch { }
                WriteUpdateError("更新数据出错,错误值信息:" + geterr_row(dbconex.Row) + "异常信息:" + dbconex.Message);
                return false;
            }
            finally
            {
                connection.Close();
            }
        }
        /// <summary>
        /// 带事物的数据集多数据模型提交
        /// </summary>
        /// <param name="updatecoments"></param>
        /// <param name="prarams"></param>
        /// <returns></returns>
        public bool UpdateDataComplix(List<object> updatecoments,string[] prarams)
        {
            // One transaction covers the whole list, so a failure in any item rolls back all the
            // items before it.
            if (!OpenConnection())
            {
                MessageBox(IntPtr.Zero, @"数据库连接错误！", @"提示信息", 0);
                return false;
            }
            dbcommand.CommandTimeout = cmdtimeout;
            transaction = connection.BeginTransaction();
            dbcommand.Transaction = transaction;
            DataSet dstemp = new DataSet();
            DbCommandBuilder cb = null;
            int i_params = 0;
            try
            {
                
                // Items run in list order. A string runs as SQL, an object[] runs its first entry as
                // SQL with the other entries bound in order as @p0, @p1, ..., and each DataSet takes
                // the next table name from prarams in turn. Other item types are skipped without
                // consuming a name.
                for (int i_command = 0; i_command < updatecoments.Count; i_command ++ )
                {
                    object oval = updatecoments[i_command];
                    if (oval is string)
                    {
                        dbcommand.CommandText = oval.ToString();
                        dbcommand.CommandType = System.Data.CommandType.Text;
                        dbcommand.ExecuteNonQuery();

                    }
                    else if (oval is object[])
                    {
                        object[] sqlAndValues = (object[])oval;
                        dbcommand.CommandText = sqlAndValues[0].ToString();
                        dbcommand.CommandType = CommandType.Text;
                        dbcommand.Parameters.Clear();
                        for (int i_value = 1; i_value < sqlAndValues.Length; i_value++)
                        {
                            IDbDataParameter pa = dbcommand.CreateParameter();
                            pa.ParameterName = "@p" + (i_value - 1);
                            pa.Value = sqlAndValues[i_value];
                            dbcommand.Parameters.Add(pa);
                        }
                        dbcommand.ExecuteNonQuery();
                        // Cleared after the run so the next string item does not carry these
                        // values.
                        dbcommand.Parameters.Clear();
                    }
                    else if (oval is DataSet)
                    {
                        // Each DataSet takes the next name even when it is then skipped for having
                        // no changes, which keeps names aligned with DataSet positions. If prarams
                        // runs out of names, the index exception goes through the general catch
                        // and everything is rolled back.
                        string tablename = prarams[i_params++];
                        if (oval != null && !string.IsNullOrEmpty(tablename))
                        {
                            if (((DataSet)oval).HasChanges())
                            {
                                // Same where 1=0 schema select as UpdateDataSetWithTransaction;
                                // unlike that method, this one does not call AcceptChanges
                                // afterwards.
                                dbcommand.CommandText = "select * from " + tablename + " where 1=0";
                                dbcommand.CommandType = CommandType.Text;
                                dbadapter.SelectCommand = dbcommand;
                                dbadapter.Fill(dstemp);
                                cb = CreateCommandBuilder(customsec.DataBaseProvider, dbadapter);
                                dbadapter.Update((DataSet)oval);
                            }
                        }
                    }
                }
                
                transaction.Commit();
                return true;
            }
            catch (DBConcurrencyException dbconex)
            {
                try
                {
                    transaction.Rollback();
                }
                catch { }
                WriteUpdateError("更新数据出错,错误值信息:" + geterr_row(dbconex.Row) + "异常信息:" + dbconex.Message);
                return false;
            }
            catch (Exception ex)
            {
                try
                {
                    transaction.Rollback();
                }
                catch { }
                WriteUpdateError("更新数据出错,更新语句:" + dbcommand.CommandText + "异常信息:" + ex.Message);
                return false;
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Saves several DataSets in one transaction, pairing ds[i] with tablename[i]. The loop is
        /// driven by tablename, so ds needs at least as many entries; null or unchanged entries are
        /// skipped. As in UpdateDataSetWithTransaction, only concurrency failures are caught and
        /// rolled back.
        /// </summary>
        public bool UpdateDataSetsWithTransaction(DataSet[] ds, string[] tablename)
        {
            if (!OpenConnection())
            {
                MessageBox(IntPtr.Zero, @"数据库连接错误！", @"提示信息", 0);
                return false;
            }
            dbcommand.CommandTimeout = cmdtimeout;
            transaction = connection.BeginTransaction();
            dbcommand.Transaction = transaction;
            DataSet dstemp = new DataSet();
            try
            {
                for (int i = 0; i < tablename.Length; i++)
                {
                    DbCommandBuilder cb;
                    if (ds[i] != null)
                    {
                        if (ds[i].HasChanges())
                        {
                            //备用，保存处理后修改的数据
                            dbcommand.CommandText = "select * from " + tablename[i].ToString() + " where 1=0";
                            dbcommand.CommandType = CommandType.Text;
                            dbadapter.SelectCommand = dbcommand;
                            dbadapter.Fill(dstemp);
                            cb = CreateCommandBuilder(customsec.DataBaseProvider, dbadapter);
                            dbadapter.Update(ds[i]);
                        }
                    }
                }
                transaction.Commit();
                return true;
            }
            catch (DBConcurrencyException dbconex)
            {
                try
                {
                    transaction.Rollback();
                }
                catch { }
                WriteUpdateError("更新数据出错,错误值信息:" + geterr_row(dbconex.Row) + "异常信息:" + dbconex.Message);
                return false;
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Same flow as DoQuery(string), but logs dbcommand.CommandText instead of the argument;
        /// neither one opens a transaction.
        /// </summary>
        private bool DoQueryWithoutTransaction<T>(Excute<T> func, CommandType cmdtype, string sql, ref T rest)
        {
            bool ret = true;
            if (!OpenConnection())
            {
                MessageBox(IntPtr.Zero, @"数据库连接错误！", @"提示信息", 0);
                return false;
            }
            dbcommand.CommandText = sql;
            dbcommand.CommandType = cmdtype;
            dbadapter.SelectCommand = dbcommand;
            dbcommand.CommandTimeout = cmdtimeout;
            try
            {
                rest = func();
            }
            catch (Exception ex)
            {
                WriteUpdateError("查询数据出错,查询语句:" + dbcommand.CommandText + "异常信息:" + ex.Message);
                return false;
            }
            finally
            {
                connection.Close();
            }

            return ret;
        }

        public DataSet QueryDataWithoutTranscation(string sql)
        {
            DataSet ds = new DataSet();
            // The runner's result is ignored, so a failure returns an empty DataSet here, where
            // QueryData would return null.
            DoQueryWithoutTransaction<DataSet>(FillData, CommandType.Text, sql, ref ds);
            return ds;
        }


        private void InitlizeProcedure(string proceduName, params object[] inputs)
        {
            List<string> Parames1 = new List<string>();
            List<object> Parames2 = new List<object>();

            if (inputs.Length > 0)
            {
                // A count that is not an int, or a name that is not a string, fails with
                // InvalidCastException.
                int params1count = (Int32)inputs[0];

                for (int i = 1; i <= params1count; i++)
                {
                    Parames1.Add((string)(inputs[i]));
                }

                for (int i = params1count + 1; i < inputs.Length; i++)
                {
                    Parames2.Add(inputs[i]);
                }

                if (Parames1.Count != Parames2.Count) throw new Exception();
            }

            dbcommand.Parameters.Clear();
            for (int i = 0; i < Parames1.Count; i++)
            {
                dbcommand.Parameters.Add(CreateParameter(Parames1[i], Parames2[i]));
            }
        }

        //执行返回执行结果的存储过程
        public int ExecuteProcedure(string proceduName, params object[] inputs)
        {
            int ret = -1;

            // Parameters are set before DoQuery opens the connection; DoQuery does not touch
            // Parameters, so they stay on dbcommand for the call.
            InitlizeProcedure(proceduName, inputs);
            // ret becomes the value ExecuteNonQuery returns; it stays -1 if the connection fails
            // or the call throws.
            DoQuery<int>(dbcommand.ExecuteNonQuery, CommandType.StoredProcedure, proceduName, ref ret);

            return ret;
        }

        //执行返回数据表的存储过程
        public DataSet ExecuteProcedureWithData(string proceduName, params object[] inputs)
        {
            DataSet ds = new DataSet();
            InitlizeProcedure(proceduName, inputs);
            // On failure, the empty DataSet created above is returned.
            DoQuery<DataSet>(FillData, CommandType.StoredProcedure, proceduName, ref ds);

            return ds;
        }

        /* 获取scalar值，使用 */
        public object GetScalar(string sql)
        {
            object obj = null;
            // The first column of the first row from ExecuteScalar, or null when the connection
            // fails or the query throws.
            DoQuery<object>(dbcommand.ExecuteScalar, CommandType.Text, sql, ref obj);

            return obj;
        }

        /// <summary>
        /// Closes the shared connection; needed after GetDataReader, which leaves it open.
        /// </summary>
        public void CloseConnection()
        {
            connection.Close();
        }

        public bool OpenConnection()
        {
            // Any exception from Open is swallowed. The result depends only on State, so a
            // connection that was already open still reports true and is simply reused.
            try
            {
                connection.Open();
            }
            catch { }

            return connection.State == ConnectionState.Open;
        }

        /// <summary>
        /// Builds a new, unopened connection for another section without touching this instance's
        /// connection; null for an unknown provider.
        /// </summary>
        public IDbConnection BuildConnectionWithConfig(DataBaseSection section)
        {
            IDbConnection conn = null;
            switch (section.DataBaseProvider)
            {
                case DBDriver.MsSql:
                    conn = new SqlConnection(section.ConnectionString);
                    break;
                case DBDriver.Odbc:
                    conn = new OdbcConnection(section.ConnectionString);
                    break;
                case DBDriver.OleDb:
                    conn = new OleDbConnection(section.ConnectionString);
                    break;
                case DBDriver.SQLite:
                    conn = new SQLiteConnection(section.ConnectionString);
                    break;
            }
            return conn;
        }

        /// <summary>
        /// The live shared connection, which later calls on this service keep opening and closing.
        /// </summary>
        public IDbConnection CurrentDbConnection
        {
            get { return connection; }
        }

        /// <summary>
        /// 由随客户端发布的建库脚本(IEDP.sql)创建本地SQLite数据库：数据库文件已存在时不做任何操作
        /// </summary>
        /// <param name="sqlFile">建库脚本文件</param>
        public static bool CreateDatabase(string sqlFile)
        {
            // Uses the singleton service instance, whose constructor loaded the configured
            // section, and reads the database file path from its connection string.
            DataProviderService service = Singleton<DataProviderService>.Instance;
            string dbFile = new SQLiteConnectionStringBuilder(service.GetConnectionString()).DataSource;
            // An existing file counts as an already created database, so the script is not run
            // again.
            if (File.Exists(dbFile)) return true;
            string dir = Path.GetDirectoryName(dbFile);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            // The whole script goes in as one command text through the single-statement,
            // non-transactional path; the return value is that call's success flag.
            return service.ExcuteCommandWithNonData(File.ReadAllText(sqlFile));
        }
    }

    //自定义扩展SQLITE数据库的函数
    [SQLiteFunction(Name = "Format", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class SQledpFunction1 : SQLiteFunction
    {
        /// <summary>
        /// Format(value, pattern) in SQL parses the value as a date and formats it with a .NET
        /// format string, so a 'yyyy-MM' pattern gives year and month. A value that cannot be
        /// parsed, including NULL, gives NULL.
        /// </summary>
        public override object Invoke(object[] args)
        {
            object o = null;
            try
            {
                o = DateTime.Parse(args[0].ToString()).ToString(args[1].ToString());
            }
            catch { }
            return o;
        }
    }

    /// <summary>
    /// iif(cond, a, b) returns a when cond reads as the integer 1 and b for any other integer; a
    /// condition that is not integer text makes int.Parse throw.
    /// </summary>
    [SQLiteFunction(Name = "iif", Arguments = 3, FuncType = FunctionType.Scalar)]
    public class SQledpFunction3 : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (int.Parse(args[0].ToString()) == 1) return args[1];
            else return args[2];
        }
    }

    [SQLiteFunction(Name = "year", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class SQledpFunction4 : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            // A value that TryParse cannot read leaves d at DateTime's default, so year() returns
            // 1 rather than NULL.
            DateTime d;
            DateTime.TryParse(args[0].ToString(), out d);
            return d.Year;
        }
    }

    [SQLiteFunction(Name = "month", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class SQledpFunction5 : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            // In the same way, month() returns 1 for a value that cannot be parsed.
            DateTime d;
            DateTime.TryParse(args[0].ToString(), out d);
            return d.Month;
        }
    }
}
