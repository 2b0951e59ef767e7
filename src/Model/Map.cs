/*
 * Builds a grid of sectors and answers questions about it: which sectors touch, a random sector,
 * and the neighbour order used to place a character entering a sector. It also shrinks the
 * playable area in two steps. SetWarningForSectors marks open sectors as Warning while keeping
 * every remaining open sector connected to FinalSector. CloseWarningSectors later turns those
 * Warning sectors into Closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;
using UnityEngine;

namespace Model
{
    [Serializable]
    public class Map
    {
        public List<Sector> Sectors = new List<Sector>();
        /// <summary>
        /// Chosen at random on construction. SetWarningForSectors never cuts the remaining open
        /// sectors off from it.
        /// </summary>
        public Sector FinalSector;

        public Map(int width, int height)
        {
            //Generating
            int sectorId = 0;
            for (int y = 0; y < width; y++)
            {
                for (int x = 0; x < height; x++)
                {
                    var sector = new Sector(x, y, sectorId++);
                    Sectors.Add(sector);
                }
            }
            FinalSector = Utils.RandomElement(Sectors);
        }

        /// <summary>
        /// Sectors must be exactly one step apart. Horizontal neighbours always connect, but
        /// vertical ones connect only when either sector lies in row 0 or 3 or in column 0 or 3. So
        /// (0,1)-(0,2) connects through column 0, while (1,1)-(1,2) does not.
        /// </summary>
        public static bool AreSectorsConnected(int x1, int y1, int x2, int y2)
        {
            var sectorsConnected = Mathf.Abs(x1 - x2) + Mathf.Abs(y1 - y2) == 1;
            if (!sectorsConnected)
                return false;
            if (y1 == y2)
                return true;
            if (y1 == 0 || y1 == 3 || y2 == 0 || y2 == 3)
                return true;
            if (x1 == 0 || x1 == 3 || x2 == 0 || x2 == 3)
                return true;
            return false;
        }

        /// <summary>
        /// Returns an index into Sectors, which equals the sector id assigned in the constructor.
        /// </summary>
        public int RandomSector()
        {
            return Utils.RandomInt(0, Sectors.Count);
        }

        /// <summary>
        /// Debug output that logs the connection pattern for each cell of a 4 by 4 grid.
        /// </summary>
        public void PrintAllMaps()
        {
            for (int y = 0; y < 4; y++)
            {
                for (int x = 0; x < 4; x++)
                {
                    PrintMap(x, y);
                }

            }
        }

        public void PrintMap(int _x, int _y)
        {
            var map = string.Empty;
            for (int y = 0; y < 4; y++)
            {
                for (int x = 0; x < 4; x++)
                {
                    map += AreSectorsConnected(_x, _y, x, y) ?"X" : "0";
                }

                map += "\n";
            }
            
            Debug.Log(string.Format("Map: {0}:{1} \n{2}", _x, _y, map));

        }

        public void CloseWarningSectors()
        {
            Sectors.ForEach(delegate (Sector s)
            {
                if (s.state != Sector.State.Warning)
                    return;
                s.state = Sector.State.Closed;
            });
        }

        /// <summary>
        /// Marks up to amount open sectors as Warning. Each pass walks the shuffled open sectors
        /// and keeps the first one not yet chosen whose removal still lets every other open sector
        /// reach FinalSector; if that fails, it tries the next. A pass that finds no such sector
        /// adds nothing.
        /// </summary>
        public void SetWarningForSectors(int amount)
        {
            var openSectors = Utils.Shuffle(Sectors.Where(s => s.state == Sector.State.Open)).ToList();
            var potentiallyClosedSectors = new List<Sector>();

            for (int i = 0; i < amount; i++)
            {
                foreach (var openSector in openSectors)
                {
                    if(potentiallyClosedSectors.Contains(openSector)) continue;
                    potentiallyClosedSectors.Add(openSector);
                    var otherOpenSectors = openSectors.Where(s => !potentiallyClosedSectors.Contains(s));
                    if (otherOpenSectors.Any(s => !HaveSectorsWay(s, FinalSector, potentiallyClosedSectors)))
                    {
                        potentiallyClosedSectors.Remove(openSector);
                    }
                    else break;
                }
            }

            potentiallyClosedSectors.ForEach(delegate (Sector s)
            {
                s.state = Sector.State.Warning;
            });
        }

        /// <summary>
        /// Breadth-first search from one to another over Open sectors only, skipping the candidates
        /// in potentiallyClosedSectors, with closedSectors holding the ones already visited. It
        /// returns true as soon as the target is queued.
        /// </summary>
        public bool HaveSectorsWay(Sector one, Sector another, List<Sector> potentiallyClosedSectors)
        {
            if (one == another)
                return true;
            var closedSectors = new List<Sector>();
            var openSectors = new Queue<Sector>();
            openSectors.Enqueue(one);
            while (openSectors.Count > 0)
            {
                var sector = openSectors.Dequeue();
                Sectors.Where(s => s != sector && s.state == Sector.State.Open &&
                                   AreSectorsConnected(s.x, s.y, sector.x, sector.y)
                                   && !potentiallyClosedSectors.Contains(s)
                                   && !openSectors.Contains(s) && !closedSectors.Contains(s))
                    .ToList().ForEach(delegate (Sector s) { openSectors.Enqueue(s); });
                closedSectors.Add(sector);
                if (openSectors.Contains(another))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Neighbours are sorted by y when the sector has three neighbours including one above and
        /// one below, and by x otherwise.
        /// </summary>
        public List<Sector> ConnectedSectors(Sector sector)
        {
            var connected = Sectors.FindAll(s => AreSectorsConnected(s.x, s.y, sector.x, sector.y)).Where(s=>s != sector).ToList();
            if (connected.Count == 3 && connected.Find(s => s.y == sector.y + 1) != null && connected.Find(s => s.y == sector.y - 1) != null)
            {
                connected = connected.OrderBy(s => s.y).ToList();
            }
            else
            {
                connected = connected.OrderBy(s => s.x).ToList();
            }
            return connected;
        }

        /// <summary>
        /// Entry position in the target sector, based on where the character came from. The first
        /// neighbour in ConnectedSectors gives 0.1, the last gives 0.9, and any other gives 0.5.
        /// </summary>
        public float PositionOnChangeSector(int from, int to)
        {
            var left = 0.1f;
            var center = 0.5f;
            var right = 0.9f;
            var fromSector = Sectors[from];
            var toSector = Sectors[to];
            var connectedSectorsForToSector = ConnectedSectors(toSector);
            var index = connectedSectorsForToSector.IndexOf(fromSector);
            if (index == 0)
                return left;
            if (index == connectedSectorsForToSector.Count - 1)
                return right;
            return center;
        }
    }
}
