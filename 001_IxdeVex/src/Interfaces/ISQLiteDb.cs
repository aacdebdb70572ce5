/*
 * Contract that hands callers an SQLiteAsyncConnection without exposing how or where that
 * connection is created.
 */
using SQLite;

namespace IxdeVex
{
    public interface ISQLiteDb
    {
        SQLiteAsyncConnection GetConnection();
    }
}
