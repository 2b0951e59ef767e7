/*
 * Loads the scene for the player's sector on top of what is already open, then creates a character
 * view for each character model in that sector and a view for each loot box there, and sends
 * LocationChanged. Init stores the static Instance and starts the first load. OnCharacterChange
 * starts a new load when the player's scene name differs from the loaded one. After loading, the
 * distance between the two LocationBorder objects is stored per sector, and modelPositionToWorld
 * uses that width to turn model positions into world x.
 */
using System;
using System.Collections;
using System.Linq;
using Controller;
using Model;
using MessageSystem;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Game = Controller.Game;

namespace View
{
    public class Location : MessagingBehaviour
    {
        public static Location Instance;

        public Sector.Type loadedLocation;

        public bool loading = false;
        public bool loaded = false;

        public string loadedLocationName;
        public Character playerView;

        /// <summary>
        /// Scales the model position by the sector's stored width; for example, position 0.5 in a
        /// sector 20 units wide gives x = 10.
        /// </summary>
        public static Vector3 modelPositionToWorld(float position, int sector)
        {
            var sectorWidth = Game.LocationWidth(sector);
            return Vector3.right * position * sectorWidth;
        }

        public void Init()
        {
            Instance = this;
            StartCoroutine(LoadLocation());
        }

        [Subscribe]
        public void OnCharacterChange(Model.Character character)
        {
            // Only player changes count, and only when the player is now in a sector whose scene
            // is not loaded; sector 3 maps to "Location_3".
            if (character.isPlayer && CurrentLocationName() != loadedLocationName)
                StartCoroutine(LoadLocation());
        }

        private string CurrentLocationName()
        {
            var characterList = Model.Game.instance.Characters;
            var player = characterList.Find(c => c.isPlayer);
            if (player != null)
                return "Location_" + player.sector;
            else
                return "Menu";
        }

        IEnumerator LoadLocation()
        {
            // A call made while a load is still running returns at once, so the scene is never
            // loaded twice in parallel.
            if (this.loading)
                yield break;
            this.loading = true;

            // The previous scene is unloaded first, so its borders are gone before the new ones
            // are counted.
            if (loaded)
                yield return SceneManager.UnloadSceneAsync(loadedLocationName);

            var allCharacters = Model.Game.instance.Characters;
            var playerCharacter = allCharacters.Find(c => c.isPlayer);
            if (playerCharacter == null)
            {
                loaded = this.loading = false;
                yield break;
            }

            // Load new scene
            string sceneName = CurrentLocationName();
            AsyncOperation loading = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            yield return loading;
            // The new scene is made active so the views created below are placed in it.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));

            // This must come after the load, because the borders it measures belong to the new
            // scene.
            SetLocationWidth(playerCharacter.sector);


            var characters = allCharacters.Where(c => c.sector == playerCharacter.sector);
            foreach (var characterModel in characters)
            {
                var character = Instantiate(Game.Instance.characterPrefab);
                character.character = characterModel;
                if (characterModel.isPlayer) playerView = character;
                character.Init();
                // Called once the view exists, so that subscribers to the model's changes can
                // update it.
                characterModel.Changed();
            }

            var lootBoxes = Model.Game.instance.lootboxes.Where(c => c.sector == playerCharacter.sector);
            foreach (var lootbox in lootBoxes)
            {
                StageLootBox(lootbox);
            }

            loaded = true;
            this.loading = false;
            loadedLocationName = sceneName;
            MessageManager.Dispatch(Game.Event.LocationChanged);
        }

        public void StageLootBox(LootBox lootbox)
        {
            // An empty Loot box gets no view, while a chest is shown even when empty.
            if (lootbox.type == LootBox.Type.Loot && lootbox.inventory.items.Count < 1)
                return;

            var characterList = Model.Game.instance.Characters;
            var player = characterList.Find(c => c.isPlayer);
            if (player == null) return;
            if (lootbox.sector != player.sector) return;

            var prefab = lootbox.type == LootBox.Type.Loot ? Game.Instance.lootPrefab : Game.Instance.chestPrefab;
            var lootboxView = Instantiate(prefab);
            lootboxView.lootbox = lootbox;
            lootboxView.Init();
        }

        private void SetLocationWidth(int sector)
        {
            LocationBorder[] borders = FindObjectsOfType<LocationBorder>();
            // The width needs exactly two borders; with any other count the stored width stays as
            // it was. Borders at x = -5 and x = 15 give a width of 20.
            if (borders.Length != 2)
            {
                print("Warning! it should be two location borders!");
                return;
            }
            Game.SetLocationWidth(Math.Abs(borders[0].transform.position.x - borders[1].transform.position.x), sector);

        }
    }
}
