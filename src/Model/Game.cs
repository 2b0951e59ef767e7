/*
 * Holds one round of play: the map, every character, the alive subset and the loot boxes, all
 * reachable through the static instance. Construction replaces any previous round and runs
 * StartGame. StartGame places characters and loot at random, then calls the controller's OnInit
 * and switches the state to Play. OnCharacterDie ends the round and notifies listeners.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Model
{
    [System.Serializable]
    public class Game
    {
        public enum GameState
        {
            Init,
            Play,
            Over
        }

        /// <summary>
        /// The latest round. The constructor unsubscribes the previous round before overwriting it.
        /// </summary>
        public static Game instance;
        public Controller.Game ctx;
        public GameState State;
        public Map Map;
        public List<Character> Characters = new List<Character>();
        public List<Character> CharactersAlive = new List<Character>();
        public List<LootBox> lootboxes = new List<LootBox>();

        public Coroutine loading;

        public Game(Controller.Game ctx)
        {
            if (instance != null)
            {
                instance.Destroy();
            }

            instance = this;
            this.ctx = ctx;
            // StartGame has no yield until its last line, and Unity runs a coroutine up to its
            // first yield inside StartCoroutine. The world is therefore fully built before the
            // constructor returns.
            loading = ctx.StartCoroutine(StartGame());
        }

        public Game()
        {
        }

        void Destroy()
        {
            MessageSystem.MessageManager.UnsubscribeObject(ctx.playerController);
            lootboxes.ForEach(MessageSystem.MessageManager.UnsubscribeObject);
        }

        IEnumerator StartGame()
        {
            Map = new Map(ctx.mapWidth, ctx.mapHeight);
            int charactersCount = Utils.RandomInt(ctx.playersMin, ctx.playersMax);

            bool playerSpawned = false;
            // The first character created is the player, and every later one is
            // computer-controlled.
            for (int i = 0; i < charactersCount; i++)
            {
                var character = new Character(ctx);
                if (!playerSpawned)
                {
                    character.isPlayer = true;
                    playerSpawned = true;
                }

                bool positionIsValid = false;
                // Retries random spots until no character in the same sector stands within 0.05.
                // Positions stay between 0.03 and 0.97.
                while (!positionIsValid)
                {
                    character.sector = Map.RandomSector();
                    var charactersInSector =
                        Characters.Where(o => o.sector == character.sector);
                    character.position = Utils.RandomFloat(0.03f, 0.97f);
                    //check that no one standing near
                    if (!charactersInSector.Any(o => Mathf.Abs(o.position - character.position) < 0.05))
                        positionIsValid = true;
                }

                Characters.Add(character);
                CharactersAlive.Add(character);
            }

            int lootCount = Utils.RandomInt(ctx.lootboxesCountMin, ctx.lootboxesCountMax);

            for (int i = 0; i < lootCount; i++)
            {
                var lootBox = new LootBox();
                bool positionIsValid = false;
                // Loot boxes only keep 0.01 apart from other loot boxes; characters are not
                // checked.
                while (!positionIsValid)
                {
                    lootBox.sector = Map.RandomSector();
                    var lootboxesInSector = lootboxes.Where(o => o.sector == lootBox.sector);
                    lootBox.position = Utils.RandomFloat(0.03f, 0.97f);
                    //check that no one standing near
                    if (!lootboxesInSector.Any(o => Mathf.Abs(o.position - lootBox.position) < 0.01))
                        positionIsValid = true;
                }

                lootBox.type = LootBox.Type.Loot;
                // Each loot box holds one randomly generated item.
                lootBox.inventory.items.Add(new InventoryItem());
                lootboxes.Add(lootBox);
            }

            ctx.OnInit();
            OnInit();
            yield return null;
        }

        void OnInit()
        {
            State = GameState.Play;
            // Resets birthTime so that time alive is measured from the start of play.
            Characters.ForEach(delegate (Character c)
            {
                c.birthTime = Time.time;
            });
        }

        public void OnCharacterDie(Character character)
        {
            CharactersAlive.Remove(character);
            // The round ends when one fighter remains or when the player dies, whichever happens
            // first.
            if (CharactersAlive.Count == 1 || character.isPlayer)
            {
                State = GameState.Over;
                ctx.locationController.End();
                MessageSystem.MessageManager.Dispatch(this);
            }
        }
    }
}
