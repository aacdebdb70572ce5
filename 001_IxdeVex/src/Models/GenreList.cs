/*
 * SQLite table row for a genre, with its own genre number, name and image value.
 */
using SQLite;

namespace IxdeVex
{
    public class GenreList
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int GenreId { get; set; }
        public string Name { get; set; }
        public string Img { get; set; }
    }
}
