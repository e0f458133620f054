/*
 * Supplies a SQLite connection for a database name, defaulting to dealerapp.
 */
using FenviLix.Models.HybrisDataModels;
using SQLite;

namespace FenviLix
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection(string dbName = "dealerapp");
    }
}
