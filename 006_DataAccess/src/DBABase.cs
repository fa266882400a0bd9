/*
 * Gives subclasses a SQLite database handle, built in the constructor from the DES-decrypted
 * TELLAFEN connection string in application configuration.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Configuration;
using RALNEZO.AppLib.Utility;
using System.Data.SQLite;

namespace DataAccess
{
    public class DBABase
    {
        protected Database database;

        public DBABase() {
            string connString = ConfigurationManager.ConnectionStrings["TELLAFEN"].ConnectionString;
            string decrypted = Cryptograph.DesDecrypt(connString);
            // The configured string is encrypted, so only its decrypted form is passed to the
            // SQLite provider.
            database = new GenericDatabase(decrypted, SQLiteFactory.Instance);
        }
    }
}
