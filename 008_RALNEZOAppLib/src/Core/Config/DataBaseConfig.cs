/*
 * Two enumerations: the database driver kinds and the database product types.
 */
namespace RALNEZO.AppLib.Core.Config
{
    public enum DBDriver
    {
        MsSql,

        Odbc,

        OleDb,

        SQLite
    }

    public enum DataBaseType
    {
        Access,

        SQLServer,

        SQLite
    }
}
