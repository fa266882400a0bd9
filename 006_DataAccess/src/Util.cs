/*
 * Doubles each single quote so text fits inside a quoted SQL literal.
 */
using System;

namespace DataAccess
{
    static class Util
    {
        public static String SQLEncode(String sql)
        {
            // For example, it's becomes it''s; a null argument throws.
            return sql.Replace("'", "''");
        }
    }
}
