/*
 * Describes the database settings section, each property an attribute read through the base
 * indexer. ConnectionString alone transforms its value: the setter stores it encrypted through
 * ConfigEntrypt, and the getter decrypts it and, for Access and SQLite, rewrites the data-file
 * segments to paths beside the program, so text written and text read back differ.
 */
using System;
using System.Configuration;
using PeldaLin.IEDP.BaseClasses;
using System.IO;
using System.Windows.Forms; 

namespace PeldaLin.IEDP.AppSections
{
    public enum DBDriver
    {
        MsSql,
        Odbc,
        OleDb,
        SQLite
    }

    //数据库类型
    public enum DataBaseType
    {
        /// <summary>
        /// SQLite takes the next value, 2, after the explicit 1 of SQLServer.
        /// </summary>
        Access = 0,
        SQLServer = 1,
        SQLite
    }

    public sealed class DataBaseSection : ConfigurationSection
    {
        [ConfigurationProperty("DataBaseAutoBackPath")]
        public string DataBaseAutoBackPath
        {
            get
            {
                return (string)this["DataBaseAutoBackPath"];
            }

            set
            {
                this["DataBaseAutoBackPath"] = value;
            }
        }

        //数据库驱动
        [ConfigurationProperty("DBDriver")]
        public DBDriver DataBaseProvider
        {
            // The value lives under the attribute name DBDriver, not the property name
            // DataBaseProvider, so the config file must use DBDriver.
            get
            {
                return (DBDriver)this["DBDriver"];
            }

            set
            {
                this["DBDriver"] = value;
            }
        }

        //数据库类型
        [ConfigurationProperty("DataBaseType")]
        public DataBaseType DataBaseType
        {
            get
            {
                return (DataBaseType)this["DataBaseType"];
            }

            set
            {
                this["DataBaseType"] = value;
            }
        }

        //数据库别名
        [ConfigurationProperty("Database")]
        public string Database
        {
            get
            {
                return (string)this["Database"];
            }
            set
            {
                this["Database"] = value;
            }
        }

        [ConfigurationProperty("ConnectionString")]
        public string ConnectionString
        {
            get 
            {
                string s = (string)this["ConnectionString"];
                s = ConfigEntrypt.DecryptString(s);

                // Access strings are split on semicolons and need at least six segments: segment 1
                // becomes the IEDP.DB file in the Data folder one level above the startup folder,
                // and segment 5 the system database beside the program; fewer segments throw
                // IndexOutOfRangeException.
                if (DataBaseType == DataBaseType.Access)
                {
                    string[] lt = s.Split(new char[] { ';' });
                    //指定相对路径连接数据库文件
                    lt[1] = "Data Source=" + Application.StartupPath + @"\..\Data\IEDP.DB";
                    lt[5] = "Jet OLEDB:System database=" + Application.StartupPath + @"\Security.dll";

                    s = "";
                    // Every segment gets a trailing semicolon, so a string already ending in one,
                    // which Split turned into an empty last segment, ends in two.
                    for (int i = 0; i < lt.Length; i++)
                    {
                        s += lt[i] + ";";
                    }
                }
                else if (DataBaseType == DataBaseType.SQLite)
                {
                    string[] lt = s.Split(new char[] { ';' });
                    //指定相对路径连接数据库文件
                    lt[0] = @"Data Source=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Data\IDP.DB");

                    s = "";
                    for (int i = 0; i < lt.Length; i++)
                    {
                        s += lt[i] + ";";
                    }
                }
               // SQLServer values come back decrypted but otherwise unchanged.
               return s;
            }

            set 
            {
                this["ConnectionString"] = ConfigEntrypt.EncryptString(value);
            }
        }
    }
}
