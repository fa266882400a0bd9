/*
 * Reads and changes roles in iedp_roles and their user links in IEDP_UserRole by sending built SQL
 * strings to the shared DataProviderService singleton. Queries return a DataSet, while changes go
 * through ExcuteCommandWithNonData. Every string parameter passes through SqlText, and SqlValue
 * adds the surrounding quotes.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;


namespace PeldaLin.IEDP.UserAdmin
{
	public class Roles
	{
		public Roles()
		{
			
		}
		/// <summary>
		/// 获取未分配的角色列表
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static DataSet getRoles(string id)
		{
			// The subquery collects this user's linked roles and the outer query keeps the rest,
			// so an id with no links returns every role.
			string strSQL = "select ID,RoleName,description from iedp_roles where ID not in (select a.ID from iedp_roles a left join " ;
			strSQL = strSQL + " IEDP_UserRole b on b.roleid = a.ID " ;
			strSQL = strSQL + " where b.userID = " + SqlValue(id) + ")";

			DataSet dsOrg = Singleton<DataProviderService>.Instance.QueryData(strSQL);
			return dsOrg;
		}

        public static DataSet getRoles()
        {
            // Only ids 10 and 20 are listed, regardless of any user.
            string strSQL = "select ID,RoleName,description from iedp_roles where id in ('10','20')";

            DataSet dsOrg = Singleton<DataProviderService>.Instance.QueryData(strSQL);
            return dsOrg;
        }

        public static DataSet getBJRoles()
        {
            string strSQL = "select ID,RoleName,description from iedp_roles where id=20";

            DataSet dsOrg = Singleton<DataProviderService>.Instance.QueryData(strSQL);
            return dsOrg;
        }

		/// <summary>
		/// 获取已分配的角色列表
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static DataSet getAssignRoles(string id)
		{
            string strSQL = "select a.ID,a.RoleName,a.description from iedp_roles a left join " ;
			strSQL = strSQL + " IEDP_UserRole b on a.ID = b.roleid " ;
			// Filtering on b.userID keeps only roles linked to this user, one row per link.
			strSQL = strSQL + " where b.userID = " + SqlValue(id) + " ";

			DataSet dsOrg = Singleton<DataProviderService>.Instance.QueryData(strSQL);
			return dsOrg;
		}
		/// <summary>
		/// 分配角色
		/// </summary>
		/// <param name="userid"></param>
		/// <param name="roleid"></param>
		public static void assignRoles(string userid,string roleid)
		{
			// Nothing here checks whether the pair already exists.
			string strSQL = "insert into IEDP_UserRole (userID,roleid) values (" + SqlValue(userid) + "," + SqlValue(roleid) + ")" ;

			Singleton<DataProviderService>.Instance.ExcuteCommandWithNonData(strSQL);
		}
		/// <summary>
		/// 删除已分配的角色列表
		/// </summary>
		/// <param name="userid"></param>
		/// <param name="roleid"></param>
		public static void delUserRoles(string userid,string roleid)
		{
			// Both conditions must match, so only this one link goes and the role row stays.
			string strSQL = "delete from IEDP_UserRole where (userID = " + SqlValue(userid) + " and roleid = " + SqlValue(roleid) + ")";

			Singleton<DataProviderService>.Instance.ExcuteCommandWithNonData(strSQL);
		}
		/// <summary>
		/// 添加角色
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="text"></param>
		public static void addRoles(string Name,string text)
		{
			// SqlText is used here instead of SqlValue because the quotes are already written
			// around each value.
			string strSQL = "insert into IEDP_Roles (RoleName,Description) values ('" + SqlText(Name) + "','" + SqlText(text) + "')" ;

			Singleton<DataProviderService>.Instance.ExcuteCommandWithNonData(strSQL);
		}
		/// <summary>
		/// 删除角色,并删除IEDP_UserRole表中该角色的所有记录
		/// 同时删除该角色的模块权限
		/// </summary>
		/// <param name="id"></param>
		public static void delRoles(string id)
		{
			// The statements run in array order: the role row, then its user links, then its
			// module rights.
			string[] strSQL= new string[3];
            strSQL[0] = "delete from iedp_roles where (ID = " + SqlValue(id) + ")";
            strSQL[1] = "delete from IEDP_UserRole where (roleid = " + SqlValue(id) + ")";
            strSQL[2] = "delete from IEDP_RoleModule where (roleid = " + SqlValue(id) + ")";

			Singleton<DataProviderService>.Instance.ExcuteCommandWithNonData(strSQL);
		}
		/// <summary>
		/// 修改角色
		/// </summary>
		/// <param name="name"></param>
		/// <param name="oldname"></param>
		/// <param name="text"></param>
		public static void UpdateRole(string name,string oldname,string text)
		{
			// The row is matched by its old RoleName, not by ID, so every role with that name
			// changes; passing name equal to oldname changes only Description.
			string strSQL = "update IEDP_Roles set IEDP_Roles.RoleName = '" + SqlText(name) + "',IEDP_Roles.Description = '" + SqlText(text) + "' " ;
			strSQL = strSQL + " where IEDP_Roles.RoleName = '" + SqlText(oldname) + "'";

			Singleton<DataProviderService>.Instance.ExcuteCommandWithNonData(strSQL);
		}

		private static string SqlValue(string value)
		{
			return "'" + SqlText(value) + "'";
		}

		private static string SqlText(string value)
		{
			// Null becomes an empty string and each quote is doubled, so it's becomes it''s and
			// stays inside one SQL literal.
			return value == null ? string.Empty : value.Replace("'", "''");
		}
	}
}
