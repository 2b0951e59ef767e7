/*
 * Handles battle screen commands that arrive as messages. These commands toggle the map, restart
 * by reloading the Battle scene, switch the loot interface, and pause. The class also watches game
 * model changes. When the state turns to Over, it hides the listed objects and shows the result
 * screen.
 */
using System;
using MessageSystem;
using Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UI
{
    public class Battle : MessagingBehaviour
    {
        public enum Event
        {
            ToggleMap,
            Restart,
            ToggleLootInterface,
            TogglePause
        }

        public GameObject Map;
        public GameObject ResultScreen;
        public GameObject PauseScreen;
        public GameObject HandButton;
        /// <summary>
        /// This field is static, so the loot setting stays as it is across the scene reload done by
        /// Restart.
        /// </summary>
        public static bool ShowLootInterface = true;
        public GameObject[] HideOnGameOver;

        private Game.GameState previousState;

        [Subscribe]
        public void OnEvent(Event e)
        {
            switch (e)
            {
                case Event.ToggleMap:
                    ToggleMap();
                    break;
                case Event.Restart:
                    SceneManager.LoadScene("Battle");
                    break;
                case Event.ToggleLootInterface:
                    ShowLootInterface = !ShowLootInterface;
                    if (HandButton != null)
                    {
                        var image = HandButton.GetComponent<Image>();
                        if (image)
                        {
                            // The hand button is drawn half-transparent while the loot interface
                            // is shown and opaque while it is hidden.
                            image.color = ShowLootInterface ? new Color(1f, 1f, 1f, 0.5f) : Color.white;
                        }
                    }
                    break;
                case Event.TogglePause:
                    if (PauseScreen != null)
                    {
                        // Pause flips between 0 and 1; any other positive scale, such as 0.5,
                        // counts as running and becomes 0.
                        Time.timeScale = Time.timeScale > 0 ? 0 : 1;
                        // The pause screen is shown whenever the scale is below 1.
                        PauseScreen.SetActive(Time.timeScale < 1);
                    }
                    break;
                default:
                    // Any event value without a case here throws.
                    throw new ArgumentOutOfRangeException("e", e, null);
            }
        }

        [Subscribe]
        public void OnGameModelChange(Game gameModel)
        {
            // previousState is only ever set to Over, so the game-over handling runs on the first
            // Over message and later ones are ignored.
            if (gameModel.State == previousState || gameModel.State != Game.GameState.Over)
            {
                return;
            }
            previousState = gameModel.State;
            foreach (var go in HideOnGameOver)
            {
                go.SetActive(false);
            }
            ResultScreen.SetActive(true);
        }

        public void ToggleMap()
        {
            if (Map != null)
            {
                Map.SetActive(!Map.activeSelf);
            }
        }
    }
}
