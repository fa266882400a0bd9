/*
 * Holds a read-only user name and password that LogInService passes as credentials. ToString
 * returns the name, so user lists display names.
 */
using System.Diagnostics;

namespace PeldaLin.IEDP.LoginService
{
    public class User
    {
        private string username;
        private string password;

        public User(string username, string password)
        {
            Trace.Assert(!string.IsNullOrEmpty(username));

            this.username = username;
            this.password = password;
        }

        public string UserName
        {
            get { return username; }
        }
        public string PassWord
        {
            get { return password; }
        }

        public override string ToString()
        {
            return username;
        }
    }
}
