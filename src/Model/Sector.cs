/*
 * One grid cell of the map, holding its coordinates, its id and a state that starts Open and is
 * later set to Warning and Closed by Map.
 */
using System;

namespace Model
{
    [Serializable]
    public class Sector
    {
        public State state;
        public int x, y;
        public int id;
        
        public Sector(int x, int y, int id)
        {
            this.x = x;
            this.y = y;
            this.id = id;
            this.state = State.Open;
        }

        public int Id()
        {
            return id;
        }

        public void Close()
        {
            state = State.Closed;
        }
        /// <summary>
        /// Map.HaveSectorsWay only walks Open sectors, so Warning sectors already block paths
        /// before they close.
        /// </summary>
        public enum State
        {
            Open,
            Warning,
            Closed
        }

        public enum Type
        {
            Lighthouse,
            Forest,
            School,
            Field,
            Village,
            Hospital,
            Church
        }
    }
}
