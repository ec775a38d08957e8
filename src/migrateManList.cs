/*
 * Holds one album's name and item count for a migration list; every new entry starts selected.
 */
namespace DravoTia
{
    public class migrateManList
    {
        public bool isSelected { get; set; }
        public string albumName { get; set; }
        public int albumCount { get; set; }
        public migrateManList(string name, int count)
        {
            albumName = name;
            albumCount = count;
            isSelected = true;
        }
    }
}
