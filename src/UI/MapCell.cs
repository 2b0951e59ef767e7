/*
 * One cell of the map UI, showing one sector. It marks whether this is the player's sector and
 * tints its background by sector state. On the player's sector, it moves a pointer along waypoints
 * to show where the player stands. Waypoints are the cell's edge markers toward connected sectors,
 * in the order the map returns them. Clicking a cell on the full map moves the player to that
 * sector.
 */
using System;
using System.Collections.Generic;
using Controller;
using Model;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
    public class MapCell : MonoBehaviour, IPointerClickHandler
    {
        public Image bg;
        public Sprite warningBG;
        public Sprite closedBG;
        public Image current;
        public RectTransform Pointer;

        public RectTransform wayPointLeft;
        public RectTransform wayPointRight;
        public RectTransform wayPointTop;
        public RectTransform wayPointDown;

        public Sector Sector;
        public bool isMiniMap;

        public List<RectTransform> WayPoints;

        public void Setup(Sector sector, bool current, bool isMiniMap)
        {
            Sector = sector;
            this.isMiniMap = isMiniMap;
            if (this.current != null)
            {
                this.current.color = current ? Color.white : Color.clear;
            }
            SetupWayPoints(current);
        }

        public void SetupWayPoints(bool isCurrent)
        {
            // A non-current cell gets an empty list, which keeps SetSelfPosition from moving its
            // pointer.
            WayPoints = new List<RectTransform>();
            if (!isCurrent)
            {
                return;
            }
            var map = Controller.Game.Instance.GameModel.Map;
            WayPoints =  map.ConnectedSectors(Sector).Select(SectorToWayPoint).ToList();
        }

        public RectTransform SectorToWayPoint(Sector s)
        {
            // Direction is judged by x first, so a neighbour that differs in both x and y maps to
            // left or right; a smaller y maps to the top marker.
            if (s.x < Sector.x)
            {
                return wayPointLeft;
            }
            if (s.x > Sector.x)
            {
                return wayPointRight;
            }
            if (s.y < Sector.y)
            {
                return wayPointTop;
            }
            return wayPointDown;
        }

        private void Update()
        {
            if (Sector != null)
            {
                if (bg != null)
                {
                    // A sector that is neither closed nor warning gets a clear background.
                    var color = Color.clear; 
                    if (Sector.state == Sector.State.Closed)
                    {
                        color = Color.white;
                        bg.sprite = closedBG;
                    }
                    if (Sector.state == Sector.State.Warning)
                    {
                        // A warning sector pulses: its alpha swings between -0.5 and 1.5 with a
                        // period of about 1.26 seconds.
                        color = new Color(1f, 1f, 1f, 0.5f + (float)Math.Sin(Time.time * 5));
                        bg.sprite = warningBG;
                    }

                    bg.color = color;
                }

                SetSelfPosition();
            }
        }

        public void SetSelfPosition()
        {
            var user = Controller.Game.Instance.Player();
            // With fewer than two waypoints there is no segment to interpolate along.
            if (WayPoints.Count <= 1 || user == null)
            {
                return;
            }

            var pos = user.position;
            var idx = 0;
            // With three or more waypoints, the position is split into halves: 0.75 becomes
            // segment 1 at 0.5, and 0.25 becomes segment 0 at 0.5.
            if (WayPoints.Count > 2)
            {
                if (pos > 0.5f)
                {
                    idx++;
                    pos = pos*2 - 1;
                }
                else
                {
                    pos *= 2;
                }
            }

            var p0 = WayPoints[idx];
            var p1 = WayPoints[idx + 1];

            // Position 0 sits on the first waypoint and 1 on the second.
            Pointer.anchoredPosition = Vector2.Lerp(p0.anchoredPosition, p1.anchoredPosition, pos);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The minimap ignores clicks.
            if (Sector == null || isMiniMap) return;
            // The player is placed at position 0 in the target sector.
            Controller.Game.Instance.Player().ChangeSector(Sector.Id(), 0);
        }
    }
}
