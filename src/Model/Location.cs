/*
 * Plain data holders for locations, links between them and spawn points, with no behaviour of
 * their own.
 */
namespace Model
{
    public class Location
    {
        public string id;
        public string sectorId;
    }

    public class LocationLink
    {
        public string locationId;
        public float position;
    }

    public class SpawnPoint
    {
        public float position;
    }
}
