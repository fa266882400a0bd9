/*
 * Reads IEDP_KPAddress rows through the shared DataProviderService singleton. It can return either
 * the enabled rows of the current enterprise, or the enabled rows joined to one user's SSKPDID, in
 * each case as a DataSet built from concatenated SQL text.
 */
using System;
using System.Data;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.UserAdmin
{
	public class KPD
	{
		public KPD()
		{
			
		}
		/// <summary>
		/// 获取可分配的开票点列表
		/// </summary>
		/// <returns></returns>
		public static DataSet getKPD()
		{
			string strSQL = "select ID,KPDID,KPDMC,SJKPDID,JBDM from IEDP_KPAddress where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH.ToString() + "' and QYBZ=1 order by JBDM";

			DataSet ds = Singleton<DataProviderService>.Instance.QueryData(strSQL);
			return ds;
		}
		/// <summary>
		/// 获取已分配的开票点列表
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static DataSet getAssignKPD(string id)
		{
            string strSQL = "select a.KPDID,a.KPDMC,a.SJKPDID,a.JBDM from IEDP_KPAddress a left join " ;
			strSQL = strSQL + " IEDP_Users b on a.KPDID = b.SSKPDID " ;
			// Filtering on b.ID drops rows with no matching user, so this left join behaves like
			// an inner join.
			strSQL = strSQL + " where b.ID = " + SqlValue(id) + " ";
			strSQL = strSQL + " and a.QYBZ=1";

			DataSet ds = Singleton<DataProviderService>.Instance.QueryData(strSQL);
			return ds;
		}

		private static string SqlValue(string value)
		{
			// A null value becomes '' and each quote is doubled, so ab'c yields 'ab''c'.
			return "'" + (value == null ? string.Empty : value.Replace("'", "''")) + "'";
		}
	}
}
