/*
 * Follows the player's view each frame. It aims a set distance ahead in the direction the player
 * faces, keeps that target between the registered left and right borders, and eases toward it. The
 * borders are held in a static list that is filled and emptied through RegisterBorder and
 * UnregisterBorder.
 */
using System;
using MessageSystem;
using System.Collections.Generic;
using UnityEngine;


namespace View
{
    public class MainCamera : MessagingBehaviour
    {
        public static MainCamera Instance;
        public Camera viewPort;
        public float shiftToPlayersDirection = 10;
        /// <summary>
        /// The share of the remaining gap closed each frame; at 0.01 the camera moves 1% of the gap
        /// per frame, so its speed depends on the frame rate.
        /// </summary>
        public float dumping = 0.01f;
        public static readonly List<LocationBorder> Borders = new List<LocationBorder>();

        void Start()
        {
            Instance = this;
            viewPort = GetComponent<Camera>();
        }

        public static void RegisterBorder(LocationBorder border)
        {
            Borders.Add(border);
        }

        public static void UnregisterBorder(LocationBorder border)
        {
            Borders.Remove(border);
        }

        private float ViewPortWidth()
        {
            if (!viewPort) return 0;
            // The half-width of the orthographic view; size 5 with aspect 2 gives 10. It is 0
            // until Start has found the camera.
            return viewPort.orthographicSize * viewPort.aspect;
        }

        void Update()
        {
            var location = Location.Instance;
            if (location && location.playerView)
            {
                var character = location.playerView;
                var ownPosition = transform.position;
                var playerPosition = ownPosition;
                playerPosition.x = character.transform.position.x;
                // With a shift of 10, a player at x = 3 facing left gives a target of x = -7.
                // Mathf.Sign returns 1 for zero, so a zero direction counts as facing right.
                playerPosition.x += shiftToPlayersDirection * Mathf.Sign(character.direction.x);
                
                var leftBorder = Borders.Find(b => b.type == LocationBorder.Type.Left);
                var rightBorder = Borders.Find(b => b.type == LocationBorder.Type.Right);

                var width = ViewPortWidth();
                // Keeps the view edge inside the borders; with a left border at 0 and a half-width
                // of 10, the target never goes below 10.
                if (leftBorder != null) playerPosition.x = Math.Max(playerPosition.x, leftBorder.transform.position.x + width);
                if (rightBorder != null) playerPosition.x = Math.Min(playerPosition.x, rightBorder.transform.position.x - width);

                
                transform.position = Vector3.Lerp(transform.position, playerPosition, dumping);
            }
        }
    }
}
