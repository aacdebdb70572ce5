/*
 * SQLite table row holding one cached username and password, keyed by an auto-increment Id.
 */
using SQLite;

namespace IxdeVex
{
    public class CacheUser
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
