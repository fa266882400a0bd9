/*
 * Holds process-wide invoice print settings in static fields, starting from fixed defaults.
 * InitLocation overwrites them from the row with id 1 of iedp_fp_location, queried through the
 * DataProviderService singleton. If the query returns no data set or no row, the defaults stay, so
 * values only reflect the database after InitLocation has run.
 */
using System;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;

namespace PeldaLin.IEDP.FPManagement
{
    public static  class FPSystemInfo
    {
        /// <summary>
        /// X and Y stay 0 and FKFMC_FPS stays -1 until InitLocation finds a row; -1 is neither of
        /// the two documented values.
        /// </summary>
        private static int ix = 0;
        private static int iy = 0;
        private static int fkfmc_fps = -1;//发票打印税优商品折扣税额是否分开打印(0,分开打印；1.不分开打印)
        private static string fkcmclxsz = "1";//服务器重名设置
        private static string dyqr = "1";
        private static string dyjxz = "1";

        public static string FKCMCLXSZ
        {
            get { return FPSystemInfo.fkcmclxsz; }
            set { FPSystemInfo.fkcmclxsz = value; }
        }
        public static string DYQR
        {
            get { return FPSystemInfo.dyqr; }
            set { FPSystemInfo.dyqr = value; }
        }
        public static string DYJXZ
        {
            get { return FPSystemInfo.dyjxz; }
            set { FPSystemInfo.dyjxz = value; }
        }
        /// <summary>
        /// 发票打印税优商品折扣税额是否分开打印(0,分开打印；1.不分开打印)
        /// </summary>
        public static int FKFMC_FPS
        {
            get { return FPSystemInfo.fkfmc_fps; }
            set { FPSystemInfo.fkfmc_fps = value; }
        }

        /// <summary>
        /// 信息横坐标
        /// </summary>
        public static int X
        {
            get
            {
                return FPSystemInfo.ix;
            }
            set
            {
                FPSystemInfo.ix = value;
            }
        }

        /// <summary>
        /// 信息纵坐标
        /// </summary>
        public static int Y
        {
            get
            {
                return FPSystemInfo.iy;
            }
            set
            {
                FPSystemInfo.iy = value;
            }
        }


        /// <summary>
        /// 初始化打印位置及打印设置
        /// </summary>
        public static void InitLocation()
        {
            DataProviderService ds = Singleton<DataProviderService>.Instance;
            string strSql = "select * from iedp_fp_location where id=1";
            System.Data.DataSet dsCw_kpzd = ds.QueryData(strSql);
            if (dsCw_kpzd == null || dsCw_kpzd.Tables[0].Rows.Count == 0) return;
            // Convert.ToInt16 throws on non-numeric text or values outside -32768..32767; nothing
            // here catches it, so the assignments after the failing one are skipped.
            X = Convert.ToInt16(dsCw_kpzd.Tables[0].Rows[0]["x"].ToString());
            Y = Convert.ToInt16(dsCw_kpzd.Tables[0].Rows[0]["y"].ToString());
            FKCMCLXSZ = Convert.ToString(dsCw_kpzd.Tables[0].Rows[0]["FKCMCLXSZ"].ToString());
            DYQR = dsCw_kpzd.Tables[0].Rows[0]["DYQR"].ToString();
            DYJXZ = dsCw_kpzd.Tables[0].Rows[0]["DYJXZ"].ToString();
            // A DBNull column converts to an empty string, so FKFMC_FPS keeps its current value
            // unless the column holds text.
            if (dsCw_kpzd.Tables[0].Rows[0]["FKFMC_FPS"] != null && !string.IsNullOrEmpty(dsCw_kpzd.Tables[0].Rows[0]["FKFMC_FPS"].ToString()))
            {
                FKFMC_FPS = Convert.ToInt16(dsCw_kpzd.Tables[0].Rows[0]["FKFMC_FPS"].ToString());
            }
        }
    }
}
