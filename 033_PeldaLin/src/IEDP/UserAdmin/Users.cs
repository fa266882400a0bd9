/*
 * Manages user accounts in IEDP_Users and their role links in IEDP_UserRole through the
 * DataProviderService singleton: listing, lookup, creation, update, deletion, login checks and
 * password changes. Queries are built as strings, with text values passed through SqlText and
 * string IDs through SqlNumber before they are concatenated. A password is stored as an MD5 hash
 * of a lowercased random salt followed by the password, together with that salt. addUser, ChangPwd
 * and UpdateUser write that pair, and GetAuthorizationTicket recomputes the hash to check a login.
 * Writes that touch both tables are handed over as one array of statements to
 * ExcuteCommandWithNonData.
 */
using System;

using System.Collections.Generic;
using System.Data;
using System.Text;

using Microsoft.Win32;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;
using System.Security.Cryptography;

namespace PeldaLin.IEDP.UserAdmin {
	public class Users {
		#region fields

		public const string RegistryKey = @"Software\Peldalin\IEDP";

		#endregion
		#region Constructor

		public Users() { }

		#endregion

		#region public methods
		/// <summary>
		/// 获取开票点下的所有用户
		/// </summary>
		/// <returns></returns>
		public static DataSet getUsers() {
            // The point id is the first element returned by GetKPDXXFromZCB, so only users whose
            // SSKPDID matches it are listed.
            string kpdid = EnterpriseInfo.GetKPDXXFromZCB()[0];
			string sql = "SELECT ID,UserName,Description FROM IEDP_Users where SSKPDID='"+SqlText(kpdid)+"'";
			DataSet ds = Singleton<DataProviderService>.Instance.QueryData(sql); 
			return ds;
		}


		public static string GetYJMSBZ() {
			string sql = "SELECT SFLXKJ FROM IEDP_FP_HDXX";
			DataSet ds = Singleton<DataProviderService>.Instance.QueryData(sql); 
			if(ds.Tables[0].Rows.Count==0)return "";
			// Returns the first column of the first row as text, or an empty string when the table
			// has no rows.
			return ds.Tables[0].Rows[0][0].ToString();
		}

		/// <summary>
		/// 查询开票点下可以使用该系统的用户
		/// </summary>
		/// <param name="kpdid"></param>
		/// <returns></returns>
		public static DataSet getEnableUsers(string kpdid) {
			string sql = @"SELECT a.ID as ID ,a.UserName as UserName ,a.Description as Description,a.SSKPDMC as SSKPDMC,a.SSKPDID as SSKPDID,c.Description as Quanxian FROM ";  
			// The inner select keeps only users that have role 10 or 20, so a user holding both
			// roles appears once for each role.
			sql+="(select u.* ,ur.RoleID from IEDP_Users u left join IEDP_UserRole ur on u.ID = ur.UserID where ur.roleid in('10','20')) ";
			sql+=@" a left join IEDP_Roles c on a.RoleID = c.ID where";
			sql = sql + @" a.SSKPDID='"+SqlText(kpdid)+"'";

			DataSet ds = Singleton<DataProviderService>.Instance.QueryData(sql); 
			return ds;
		}

		public static bool DeleteUser(string kpdid) {
			List<string> sqllist = new List<string>();
			string sql = "delete from IEDP_Users where SSKPDID='"+SqlText(kpdid)+"' ";
			sqllist.Add(sql);

			// The IDs are read before the batch runs, so the role rows can still be found even
			// though the user delete comes first in the list.
			DataSet ds = Singleton<DataProviderService>.Instance.QueryData("select ID from IEDP_Users where SSKPDID='"+SqlText(kpdid)+"' ");
			for(int cnt_userid = 0;cnt_userid<ds.Tables[0].Rows.Count;cnt_userid++) {
				string userid = ds.Tables[0].Rows[cnt_userid]["ID"].ToString();
				sql = "delete from IEDP_UserRole where UserID='"+SqlText(userid)+"' ";
				sqllist.Add(sql);
			}
			// The result is the batch result: false if ExcuteCommandWithNonData reports failure,
			// otherwise true.
			bool blok = Singleton<DataProviderService>.Instance.ExcuteCommandWithNonData(sqllist.ToArray());
			if(!blok) {
				return false;
			}

			return true;
		}
		/// <summary>
		/// 查询ID
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static DataSet getUsers(string id) { 
			string sql = @"SELECT a.ID,a.UserName,a.Description,a.[password] from ";
			sql  = sql + @" IEDP_Users a where a.ID = "+SqlNumber(id)+" ";

			DataSet ds = Singleton<DataProviderService>.Instance.QueryData(sql); 
			return ds;
		}

		
		/// <summary>
		/// 用户名是否存在
		/// </summary>
		/// <param name="UserID"></param>
		/// <param name="account"></param>
		/// <returns></returns>
		public static bool IsHasAccount(string UserID,string account){
			string sql = @"SELECT a.ID,a.UserName,a.Description,a.[password] from ";
			// Counts other users with this name, so an edit that keeps a user's own name is not a
			// clash. If UserID is not numeric, SqlNumber yields NULL, and "ID <> NULL" matches no
			// row, so the method returns false.
			sql  = sql + @" IEDP_Users a where a.UserName = '"+SqlText(account)+"' and a.ID <> "+SqlNumber(UserID)+" ";
			DataSet ds = Singleton<DataProviderService>.Instance.QueryData(sql); 
			if(ds.Tables[0].Rows.Count == 0) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// 判断帐号是否已登录
		/// </summary>
		/// <param name="UserID"></param>
		/// <returns></returns>
		public static bool IsLogin(string UserID){
			string sql  = @"SELECT login from IEDP_Users where ID = "+SqlNumber(UserID)+" ";
			DataSet ds = Singleton<DataProviderService>.Instance.QueryData(sql); 
			if(ds.Tables[0].Rows.Count > 0) {
				// Only the exact value "Y" counts as logged in; a missing row or any other value
				// gives false.
				if(ds.Tables[0].Rows[0]["login"].ToString() == "Y") {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// 删除一个用户
		/// </summary>
		/// <param name="ID"></param>
		public static void delUser(string ID) {
			string[] sql = new string[2];
			sql[0] = "delete from IEDP_Users where ID = "+SqlNumber(ID)+" ";
			sql[1] = "delete from IEDP_UserRole where UserID =  "+SqlNumber(ID)+" ";
			Singleton<DataProviderService>.Instance.ExcuteCommandWithNonData(sql);
		}

		/// <summary>
		/// 增加一个用户
		/// </summary>
		/// <param name="UserID"></param>
		/// <param name="account"></param>
		/// <param name="username"></param>
		/// <param name="pwd"></param>
		/// <param name="salt"></param>
		/// <param name="RoleID"></param>
		/// <returns></returns>
		public static bool addUser(long UserID,string account,string username,string pwd,string salt,int RoleID) {
			string saltkey;
			// A null salt gets a fresh random one; a caller-supplied salt is used unchanged, and
			// it must be the same salt used to hash pwd.
			if(salt==null) {
				saltkey = Users.CreateSalt();	
			}else {
				saltkey = salt;
			}

			string password = Users.Encrypt(pwd,saltkey);
			string[] sql = new string[2];
			// UserID and RoleID are numeric parameters and are written into the statements without
			// quoting.
			sql[0] = "insert into IEDP_Users (ID,UserName,Description,[password],salt) values ("+UserID+",'"+SqlText(account)+"','"+SqlText(username)+"','"+SqlText(password)+"','"+SqlText(saltkey)+"')";
			sql[1] = "insert into IEDP_UserRole (userID,roleid) values ("+UserID+","+RoleID+")";
			return Singleton<DataProviderService>.Instance.ExcuteCommandWithNonData(sql);
		}

		/// <summary>
		/// 查询ID是否未被使用
		/// </summary>
		/// <param name="UserID"></param>
		/// <returns></returns>
		public static bool IsExistID(string UserID){
			string sql  = @"SELECT  ID from IEDP_Users where ID = "+SqlNumber(UserID)+" ";
			object obj = Singleton<DataProviderService>.Instance.GetScalar(sql);
			if(obj == null) {
				// Returns true when GetScalar yields null, meaning no user has this ID, so true
				// marks the ID as free to use.
				return true;
			}
			return false;
		}

		public static string GetAuthorizationTicket(string username,string password){
			string ticket = "-1";
			try {
				string sql = "select * from IEDP_Users where UserName = '"+SqlText(username)+"'";
				string salt = "",en_password = "";
				DataSet ds = Singleton<DataProviderService>.Instance.QueryData(sql);
				if(ds.Tables.Count>0) {
					if(ds.Tables[0].Rows.Count>0) {
						DataRow dr = ds.Tables[0].Rows[0];
						// The user's ID becomes the ticket and is reset to "-1" if the recomputed
						// hash differs from the stored one. Only the first row with this name is
						// checked.
						ticket = dr["ID"].ToString();
						salt = dr["salt"].ToString();
						en_password = dr["password"].ToString();
						if(en_password != Users.Encrypt(password,salt)) {
							ticket = "-1";
						}
					}
				}
			}catch {
				// Any failure while querying also yields "-1", so callers only need to compare the
				// result against "-1".
				ticket = "-1";
			}
			return ticket;
		}

		public static void ChangPwd(string ticket,string password) {
			// Each password change gets a new salt, so the same password gives a different stored
			// hash each time.
			string salt = Users.CreateSalt();
			string strpwd = Users.Encrypt(password,salt);
			// The ticket is used as the user ID, as returned by GetAuthorizationTicket.
			string sql = "update IEDP_Users set [password] = '"+SqlText(strpwd)+"',salt = '"+SqlText(salt)+"' where ID = "+SqlNumber(ticket)+" ";
			Singleton<DataProviderService>.Instance.ExcuteCommandWithNonData(sql);
		}

		/// <summary>
		/// 修改用户
		/// </summary>
		/// <param name="ID"></param>
		/// <param name="Account"></param>
		/// <param name="Username"></param>
		/// <param name="password"></param>
		/// <param name="RoleID"></param>
		/// <returns></returns>
		public static bool UpdateUser(string ID,string Account,string Username,string password,int RoleID) {
            #region 修改密码与原密码一致时，不改变盐值
            string pwd = "";//原密码
            string salt = "";//原盐值
            try
            {
                string sqlSlect = "select [password],Salt from IEDP_Users where ID = " + SqlNumber(ID) + " ";
                DataSet ds = Singleton<DataProviderService>.Instance.QueryData(sqlSlect);
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        DataRow dr = ds.Tables[0].Rows[0];
                        pwd = dr["password"].ToString();
                        salt = dr["Salt"].ToString();
                    }
                }
            }
            catch {}

            string strpwd = "";
            string strsalt = "";
            // A caller that passes back the stored hash unchanged keeps the hash and salt as they
            // are. Any other value is treated as a new plain password and hashed with a new salt.
            // If the row is missing or the read fails, pwd stays empty.
            if (pwd == password)
            {
                strpwd = password;
                strsalt = salt;
            }
            else
            {
                strsalt = Users.CreateSalt();
                strpwd = Users.Encrypt(password, strsalt);
            }
            #endregion

            string[] sql = new string[2];
            sql[0] = "update IEDP_Users set UserName = '" + SqlText(Account) + "',Description = '" + SqlText(Username) + "',[Password] = '" + SqlText(strpwd) + "',Salt = '" + SqlText(strsalt) + "' where ID = " + SqlNumber(ID) + " ";
			// Updates the user's existing role rows; the role update does not insert a row for a
			// user who has none.
			sql[1] = "update IEDP_UserRole set roleid ="+RoleID+" where userID = "+SqlNumber(ID)+" ";
            return Singleton<DataProviderService>.Instance.ExcuteCommandWithNonData(sql);
		}
		#endregion

		#region 加密
		public static string CreateSalt() {
			// Eight random bytes encode to a 12-character Base64 string that ends in one '=' pad
			// character.
			byte[] bytes = new Byte[8];
			RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
			rng.GetBytes(bytes);
			return Convert.ToBase64String(bytes);
		}

		public static string Encrypt(string cleanString,string salt) {
			//盐值加密; 盐值+明码
			string encoding = "unicode";
			System.Text.Encoding encod = System.Text.Encoding.GetEncoding(encoding);
			byte[] clearBytes,hashedBytes;
			// The salt is lowercased and trimmed and the password trimmed before they are joined.
			// The text is encoded as UTF-16 ("unicode"), so the same text must go through these
			// exact steps to match a stored hash.
			clearBytes = encod.GetBytes(salt.ToLower().Trim()+ cleanString.Trim());
			hashedBytes = ((System.Security.Cryptography.HashAlgorithm)System.Security.Cryptography.CryptoConfig.CreateFromName("MD5")).ComputeHash(clearBytes);
			// Gives uppercase hex pairs joined by hyphens, for example "0F-A3-…", 47 characters
			// for the 16-byte MD5 hash. This is the form stored in the password column.
			return BitConverter.ToString(hashedBytes);
		}
		#endregion

		#region SQL
		private static string SqlText(string value) {
			if(value == null) {
				return "";
			}
			// Doubles each single quote, so O'Brien becomes O''Brien inside the quoted SQL
			// literal. A null value becomes an empty string.
			return value.Replace("'","''");
		}

		private static string SqlNumber(string value) {
			long number;
			// Trims the value and re-renders the parsed number, so " 007 " becomes "7". A null or
			// non-numeric value becomes the SQL keyword NULL, and "= NULL" matches no row.
			if(value != null && long.TryParse(value.Trim(),out number)) {
				return number.ToString();
			}
			return "NULL";
		}
		#endregion
	}
}
