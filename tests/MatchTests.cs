/*
 * What a match does, each part run from its start through the example's "Battle" scene, with
 * the handlers called as the engine's event system would call them.
 */
using System.Linq;
using Controller;
using Model;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Every test starts from Host.StartMatch, which resets the engine and message bus first, so no
    /// state carries over from one test to the next. The assembly attribute in Host.cs turns off
    /// parallel runs, because the engine, the bus and Model.Game.instance are shared statics.
    /// </summary>
    public class MatchTests
    {
        /// <summary>
        /// One default pointer event is reused for every click or press whose screen position is
        /// not checked; the fire-field press in ShootHitsTheNearestOtherCharacter builds its own
        /// event with a position.
        /// </summary>
        static readonly PointerEventData Pointer = new PointerEventData();

        /// <summary>
        /// Host.Find uses First, so this throws if the scene holds no CharacterActionButton of the
        /// requested action type.
        /// </summary>
        static CharacterActionButton Button(Controller.Player.ActionType type) { return Host.Find<CharacterActionButton>(b => b.type == type); }

        /// <summary>
        /// Builds a weapon item of the given type holding `loaded` rounds; the tests put it
        /// straight into a character's weapon slot.
        /// </summary>
        static Model.InventoryItem Gun(Model.Weapon.WeaponType type, int loaded) { return new Model.InventoryItem(Model.InventoryItem.Type.Weapon, type, loaded, true); }

        [Fact]
        public void StartBuildsTheMatchAndShowsThePlayersLocation()
        {
            // The arrange callback runs once the model is built but before any view exists, so
            // this checks that each generated lootbox holds exactly one item.
            var player = Host.StartMatch(g => Assert.All(g.lootboxes, b => Assert.Single(b.inventory.items)));
            var game = Model.Game.instance;

            Assert.Equal(Model.Game.GameState.Play, game.State);
            Assert.Equal(16, game.Map.Sectors.Count);
            Assert.Contains(game.Map.FinalSector, game.Map.Sectors);
            Assert.InRange(game.Characters.Count, 40, 60);
            Assert.Single(game.Characters, c => c.isPlayer);
            // Within each sector group, every character is compared with every other one, so any
            // pair closer than 0.05 of the location width fails the test.
            Assert.All(game.Characters.GroupBy(c => c.sector), g => Assert.All(g, a => Assert.All(g.Where(b => b != a), b => Assert.True(Mathf.Abs(a.position - b.position) >= 0.05f))));
            Assert.InRange(game.lootboxes.Count, 30, 64);
            Assert.Equal("Location_" + player.sector, View.Location.Instance.loadedLocationName);
            Assert.Equal(40, Controller.Game.LocationWidth(player.sector));
            var here = game.Characters.Where(c => c.sector == player.sector);
            // Both sides are sorted by position before the sequences are compared, so the player's
            // sector must have exactly one view per character and no view for a character from
            // another sector.
            Assert.Equal(here.OrderBy(c => c.position), Object.FindObjectsOfType<View.Character>().Select(v => v.character).OrderBy(c => c.position));
            // Only boxes in the player's sector that still hold items count here, so a view for an
            // empty box would break the equality.
            Assert.Equal(game.lootboxes.Count(b => b.sector == player.sector && b.inventory.items.Count > 0), Object.FindObjectsOfType<View.Lootbox>().Length);
            Assert.Equal("W", Host.Find<WorldSide>(w => w.Type == LocationBorder.Type.Left).Text.text);
            // The start countdown still reads "4s" here. The Right press below moves nothing
            // during a full second, which shows that input is ignored until the countdown ends.
            Assert.Equal("4s", Host.Find<StartTimeout>().Text.text);

            var start = player.position;
            Button(Controller.Player.ActionType.Right).OnPointerDown(Pointer);
            Host.Run(1);
            Assert.Equal(start, player.position);
        }

        [Fact]
        public void MoveWithButtonsAndPad()
        {
            // Alone puts the player at 0.5 and moves every other character and lootbox out of its
            // sector, so nothing blocks movement or triggers loot.
            var player = Host.StartMatch(g => Host.Alone(g));
            var view = View.Location.Instance.playerView;
            // Five seconds gets past the start countdown; the camera x is recorded so a later move
            // can be compared against it.
            Host.Run(5);
            var camera = Host.Find<View.MainCamera>().transform.position.x;

            Button(Controller.Player.ActionType.Right).OnPointerDown(Pointer);
            Host.Run(1);
            Button(Controller.Player.ActionType.Right).OnPointerUp(Pointer);
            Host.Run(0.2f);
            // Holding Right for one second moves the player from 0.5 to about 0.6. The 0.2 s after
            // release must add almost nothing, or the 0.59–0.61 window fails.
            Assert.InRange(player.position, 0.59f, 0.61f);
            Assert.Equal(1, player.direction.x);
            // The view's x is the model position times 40, the location width checked in the first
            // test. For example, 0.6 × 40 = 24.
            Assert.Equal(player.position * 40, view.transform.position.x, 3);
            Assert.True(Host.Find<View.MainCamera>().transform.position.x > camera);

            var pad = Host.Find<Pad>(p => p.type == Pad.Type.Movement).GetComponent<RectTransform>();
            // Moving the pad knob 50 units left walks the player left. At about 0.1 per second,
            // ten seconds is more than enough to cover 0.6, and the position must stop at exactly
            // 0 rather than go below it.
            pad.anchoredPosition = new Vector2(-50, 0);
            Host.Run(10);
            Assert.Equal(0, player.position);
            Assert.Equal(-1, player.direction.x);
            // A negative x scale mirrors the stickman so it faces left, matching direction.x = -1.
            Assert.Equal(-1, view.Stickman.localScale.x);
        }

        [Fact]
        public void ShootHitsTheNearestOtherCharacter()
        {
            Model.Character target = null, behind = null;
            var player = Host.StartMatch(g =>
            {
                // The player stands at 0.3, the target at 0.5 and a second character just behind
                // it at 0.55, all in one sector. Each Bring call picks a character not yet in the
                // player's sector, so `target` and `behind` are different characters.
                Host.Alone(g, 0.3f);
                target = Host.Bring(g, 0.5f);
                behind = Host.Bring(g, 0.55f);
                g.Characters.Find(c => c.isPlayer).Weapons[0] = Gun(Model.Weapon.WeaponType.Pistol, 12);
            });
            // The shot below must land 3.1 seconds after the start, so firing is allowed by then.
            Host.Run(3.1f);

            var camera = Camera.main;
            // (20, 1.2) is the middle of the 40-wide location at height 1.2. Subtracting the
            // camera position and dividing by the view height (2 × orthographicSize) gives the
            // offset in view-height units.
            var aim = (new Vector3(20, 1.2f) - camera.transform.position) / (camera.orthographicSize * 2);
            var field = Host.Find<FireField>();
            // Dividing x by the aspect ratio turns it into view-width units; adding 0.5 moves the
            // origin to the screen corner. For example, with orthographicSize 5 and aspect 2, a
            // point 2 units right of the camera gives aim.x = 0.2, then 0.1, so the press lands at
            // 0.6 of Screen.width.
            field.OnPointerDown(new PointerEventData { position = new Vector2((aim.x / camera.aspect + 0.5f) * Screen.width, (aim.y + 0.5f) * Screen.height) });
            field.OnPointerUp(Pointer);

            // The target must lose between 15 and 50 of its 100 hp. `behind` staying at 100 shows
            // the shot stops at the nearest character in its path.
            Assert.InRange(target.hp, 100 - 25 * 2, 100 - 15);
            Assert.Equal(100, behind.hp);
            Assert.Equal(11, player.WeaponAmmoLoaded());
            // Exactly one DestroyAfterDelay object exists after the single shot.
            Assert.Single(Object.FindObjectsOfType<DestroyAfterDelay>());
            Assert.True(View.Location.Instance.playerView.GetComponentInChildren<View.Avatar.Weapon>().Animator.GetBool("Shoot"));

            Host.Run(2);
            var pad = Host.Find<Pad>(p => p.type == Pad.Type.Direction).GetComponent<RectTransform>();
            // After a two-second pause, pushing the direction pad right fires again, which spends
            // one more round (11 → 10).
            pad.anchoredPosition = new Vector2(40, 0);
            Host.Run(0.1f);
            Assert.Equal(10, player.WeaponAmmoLoaded());
        }

        [Fact]
        public void DeathLeavesAChestAndCountsTheKill()
        {
            Model.Character target = null;
            var player = Host.StartMatch(g =>
            {
                Host.Alone(g, 0.3f);
                target = Host.Bring(g, 0.4f);
                // The target gets an AK with 5 rounds in slot 1, so its drop can be identified in
                // the chest later.
                target.Weapons[1] = Gun(Model.Weapon.WeaponType.Ak, 5);
                g.Characters.Find(c => c.isPlayer).Weapons[0] = Gun(Model.Weapon.WeaponType.Pistol, 12);
            });
            Host.Run(3);
            // Setting hp to 1 means the first hit kills the target.
            target.hp = 1;
            var alive = Model.Game.instance.CharactersAlive.Count;

            Host.Find<Pad>(p => p.type == Pad.Type.Direction).GetComponent<RectTransform>().anchoredPosition = new Vector2(40, 0);
            Host.Run(5.1f);

            // The dead character's place equals the number alive just before it died. For example,
            // if 50 were alive, it finishes 50th.
            Assert.Equal(alive, target.place);
            Assert.DoesNotContain(target, Model.Game.instance.CharactersAlive);
            Assert.Equal(1, player.killed);
            Assert.Equal("1", Host.Find<KilledCharactersCount>().Text.text);
            var chest = Host.Find<View.Lootbox>(l => l.lootbox.type == LootBox.Type.Chest);
            Assert.Equal(5, chest.lootbox.inventory.items.Find(i => i.weaponType == Model.Weapon.WeaponType.Ak).value);
            // The chest is dropped where the target died: 0.4 × 40 = 16.
            Assert.Equal(0.4f * 40, chest.transform.position.x, 3);
            chest.TakeAll();
            Host.Run(0.1f);
            // The chest view still exists after TakeAll, even though it is now empty; Unity's bool
            // conversion is false only for a destroyed object.
            Assert.True(chest);
            Assert.Empty(chest.lootbox.inventory.items);
            Assert.Equal(Model.Weapon.WeaponType.Ak, player.Weapons[1].weaponType);

            var sector = player.sector;
            // Leaving for the next sector and coming back rebuilds the location's views. The
            // emptied chest must still get one, so it stays in the model.
            player.ChangeSector((sector + 1) % 16, 0.5f);
            Host.Run(0.2f);
            player.ChangeSector(sector, 0.5f);
            Host.Run(0.2f);
            Assert.Contains(Object.FindObjectsOfType<View.Lootbox>(), l => l.lootbox == chest.lootbox);
        }

        [Fact]
        public void BotsArmThemselvesShootAndPatrol()
        {
            Model.Character shooter = null, walker = null;
            var player = Host.StartMatch(g =>
            {
                Host.Alone(g, 0.3f);
                // The shooter stands 0.03 from the player, while the walker starts at 0.97, near
                // the far edge, with nothing close to it.
                shooter = Host.Bring(g, 0.33f);
                walker = Host.Bring(g, 0.97f);
            });
            Host.Run(5.1f);

            var bots = Object.FindObjectsOfType<Bot>();
            // Neither bot is given a weapon in arrange, so the pistol in the shooter's active slot
            // was picked up by the bot itself.
            Assert.Equal(Model.Weapon.WeaponType.Pistol, shooter.Weapons[shooter.ActiveWeaponSlot].weaponType);
            Assert.True(bots.First(b => b.character == shooter).IsDesidedToShoot);
            Assert.True(bots.First(b => b.character == walker).IsDesidedToMove);
            // A position below the starting 0.97 shows the walker bot actually moved, not just
            // that it chose to.
            Assert.True(walker.position < 0.97f);
            Assert.True(Object.FindObjectsOfType<View.Character>().First(v => v.character == shooter).GetComponentInChildren<View.Avatar.Weapon>().Animator.GetBool("Shoot"));

            shooter.Suffer(100);
            walker.Suffer(100);
            // The items of the last chest in the model's list are snapshotted as (type, value)
            // pairs after both bots are killed; 26 seconds later they must be unchanged.
            var chest = Model.Game.instance.lootboxes.Last(b => b.type == LootBox.Type.Chest).inventory.items;
            var before = chest.Select(i => (i.weaponType, i.value)).ToList();
            Host.Run(26);
            Assert.Equal(before, chest.Select(i => (i.weaponType, i.value)));
            // The dead walker's weapon slots must read exactly Pistol, then Fist.
            Assert.Equal(new[] { Model.Weapon.WeaponType.Pistol, Model.Weapon.WeaponType.Fist }, walker.Weapons.Select(w => w.weaponType));
        }

        [Fact]
        public void HealReloadAndChangeWeapon()
        {
            var player = Host.StartMatch(g => Host.Alone(g));
            // The pistol starts empty, with 20 spare rounds and two medkits added, so healing and
            // reloading each have something to use.
            player.Weapons[0] = Gun(Model.Weapon.WeaponType.Pistol, 0);
            player.inventory.items.Add(new Model.InventoryItem(Model.InventoryItem.Type.Ammo, Model.Weapon.WeaponType.Pistol, 20));
            player.inventory.items.Add(new Model.InventoryItem(Model.InventoryItem.Type.Medkit, value: 2));
            // Five seconds passes the start countdown before any action is tried.
            Host.Run(5);
            player.hp = 50;

            // Heal, Reload and Sit are all clicked in the same frame; after 5.1 s all three have
            // finished.
            Button(Controller.Player.ActionType.Heal).OnPointerClick(Pointer);
            Button(Controller.Player.ActionType.Reload).OnPointerClick(Pointer);
            Button(Controller.Player.ActionType.Sit).OnPointerClick(Pointer);
            Host.Run(5.1f);
            // One medkit restores 30: hp goes from 50 to 80, and the medkit count drops from 2 to
            // 1.
            Assert.Equal(80, player.hp);
            Assert.Equal(1, player.inventory.items.Find(i => i.type == Model.InventoryItem.Type.Medkit).value);
            // The reload fills the magazine to 12 and takes those rounds from the 20 stored,
            // leaving 8.
            Assert.Equal(12, player.WeaponAmmoLoaded());
            Assert.Equal(8, player.WeaponAmmoStored());

            Host.Find<Health>().Heal();
            Button(Controller.Player.ActionType.Heal).OnPointerClick(Pointer);
            // Pressing Left after healing starts cancels it within 0.1 s. Hp and the medkit count
            // are the same 5.1 s later, so an interrupted heal neither heals nor uses a medkit.
            Button(Controller.Player.ActionType.Left).OnPointerDown(Pointer);
            Host.Run(0.1f);
            Assert.False(player.isHealing);
            Host.Run(5.1f);
            Assert.Equal(80, player.hp);
            Assert.Equal(1, player.inventory.items.Find(i => i.type == Model.InventoryItem.Type.Medkit).value);
            Button(Controller.Player.ActionType.ChangeWeapon).OnPointerClick(Pointer);
            // ChangeWeapon moves the active slot from 0 to 1.
            Assert.Equal(1, player.ActiveWeaponSlot);
        }

        [Fact]
        public void LootIsTakenByClickAndNearTheBox()
        {
            LootBox far = null, near = null;
            var player = Host.StartMatch(g =>
            {
                // The player is alone at 0.1. `far` is 0.8 away and `near` is 0.4 away. Each box's
                // only item is replaced with a medkit; the near one holds 5.
                Host.Alone(g, 0.1f);
                far = g.lootboxes[0];
                near = g.lootboxes[1];
                far.sector = near.sector = g.Characters.Find(c => c.isPlayer).sector;
                far.position = 0.9f;
                near.position = 0.5f;
                far.inventory.items[0] = new Model.InventoryItem(Model.InventoryItem.Type.Medkit);
                near.inventory.items[0] = new Model.InventoryItem(Model.InventoryItem.Type.Medkit, value: 5);
            });
            var watcher = Host.Find<LootUIWatcher>();
            var entered = 0;
            // Counts each time OnLootEnter is raised, to check it fires once when the player
            // reaches the near box.
            watcher.OnLootEnter.AddListener(() => entered++);

            var view = Object.FindObjectsOfType<View.Lootbox>().First(l => l.lootbox == far);
            // Clicking an item in the far box takes it from 0.8 away. The player then holds one
            // medkit. The box is now empty, so its view is destroyed, which makes the Unity bool
            // false.
            view.items[0].OnPointerClick(Pointer);
            Host.Run(0.1f);
            Assert.Equal(1, player.inventory.items.Find(i => i.type == Model.InventoryItem.Type.Medkit).value);
            Assert.False(view);

            player.position = 0.5f;
            // Setting the position on the model does not announce the move by itself; Changed is
            // called so that loot proximity is checked.
            player.Changed();
            Host.Run(0.2f);
            // Reaching the near box picks up medkits without a click, but only up to 3 in total.
            // The player goes from 1 to 3, and the box keeps 5 − 2 = 3.
            Assert.Equal(3, player.inventory.items.Find(i => i.type == Model.InventoryItem.Type.Medkit).value);
            Assert.Equal(3, near.inventory.items.Sum(i => i.value));
            Assert.Equal(1, entered);
            Assert.True(watcher.state);

            player.position = 0.1f;
            player.Changed();
            Host.Run(0.2f);
            Assert.False(watcher.state);
            // Walking back to 0.1 leaves the loot area. Only the near box's view remains, since
            // the far box's view was destroyed.
            Assert.Single(Object.FindObjectsOfType<View.Lootbox>());
        }

        [Fact]
        public void WavesCloseSectorsThatHurt()
        {
            var player = Host.StartMatch(g =>
            {
                Host.Alone(g);
                // The final sector is the player's own, so the waves will close sectors around the
                // player rather than the one it stands in.
                g.Map.FinalSector = g.Map.Sectors[g.Characters.Find(c => c.isPlayer).sector];
            });
            var map = Model.Game.instance.Map;
            var hurt = 0;
            Host.Find<PlayerEventWatcher>().OnEvent.AddListener(() => hurt++);

            Host.Run(30);
            // After 30 seconds, four sectors are in Warning, and the timer shows 0:29 in red.
            Assert.Equal(4, map.Sectors.Count(s => s.state == Sector.State.Warning));
            Assert.Equal("0:29", Host.Find<WaveTimer>().Text.text);
            Assert.Equal(Color.red, Host.Find<WaveTimer>().Text.color);
            Assert.Equal(0, Host.Find<ZoneWarning>().Text.color.a);
            Host.Run(30);
            // After 60 seconds, the four warned sectors are closed and four more are warned, so
            // each wave advances four sectors.
            Assert.Equal(4, map.Sectors.Count(s => s.state == Sector.State.Closed));
            Assert.Equal(4, map.Sectors.Count(s => s.state == Sector.State.Warning));

            // Closing the player's sector directly costs 5 hp over one second. It also raises the
            // player event and makes the zone warning text visible.
            map.Sectors[player.sector].state = Sector.State.Closed;
            var hp = player.hp;
            Host.Run(1);
            Assert.Equal(hp - 5, player.hp);
            Assert.True(hurt > 0);
            Assert.True(Host.Find<ZoneWarning>().Text.color.a > 0);
        }

        [Fact]
        public void ChangeSectorByLinkButtonAndMap()
        {
            var player = Host.StartMatch(g =>
            {
                // The sector is set before Alone runs, so Alone clears sector 5 rather than the
                // generated one.
                g.Characters.Find(c => c.isPlayer).sector = 5;
                Host.Alone(g, 0.95f);
            });
            Host.Find<View.LocationLink>(l => l.type == View.LocationLink.Type.Right).Go();
            // The right link moves the player at once, without a frame: it goes to sector 6 at
            // 0.05 and is invulnerable.
            Assert.Equal(6, player.sector);
            Assert.Equal(0.05f, player.position);
            Assert.True(player.isInvulnarable());
            Host.Run(0.2f);
            Assert.Equal("Location_6", View.Location.Instance.loadedLocationName);
            // During invulnerability, the first colorized sprite's color differs from the view's
            // own color.
            Assert.NotEqual(View.Location.Instance.playerView.color, View.Location.Instance.playerView.spritesToColorize[0].color);
            Assert.Contains(Host.Find<Map>(m => m.isMiniMap).cells, c => c.Sector.id == 6 && c.current.color == Color.white);

            player.position = 0.1f;
            player.Changed();
            Assert.True(Host.Find<LocationChangeButton>().Button.activeSelf);
            // At 0.1 the change button is active. Activating it returns the player to sector 5,
            // placed at 0.9.
            Host.Find<LocationChangeButton>().Activate();
            Host.Run(0.2f);
            Assert.Equal(5, player.sector);
            Assert.Equal(0.9f, player.position);

            Host.Find<BattleUIAction>(b => b.type == UI.Battle.Event.ToggleMap).OnPointerClick(Pointer);
            // Clicking cell 9 on the full map moves the player to sector 9. The later minimap
            // click on cell 2 must not move it, since the player ends in 9.
            Host.Find<Map>(m => !m.isMiniMap).cells[9].OnPointerClick(Pointer);
            Host.Find<Map>(m => m.isMiniMap).cells[2].OnPointerClick(Pointer);
            Host.Run(0.2f);
            Assert.Equal(9, player.sector);
            Assert.Equal("Location_9", View.Location.Instance.loadedLocationName);
        }

        [Fact]
        public void LastOneStandingWins()
        {
            var player = Host.StartMatch();
            Host.Run(3);
            // The player's sector is closed and every other character is killed three seconds in,
            // so the match ends with the player still in a damaging zone.
            Model.Game.instance.Map.Sectors[player.sector].state = Sector.State.Closed;
            foreach (var other in Model.Game.instance.Characters.Where(c => !c.isPlayer)) other.Suffer(100);
            var hp = player.hp;
            Host.Run(0.1f);

            Assert.Equal(Model.Game.GameState.Over, Model.Game.instance.State);
            Assert.False(Host.Find<UI.Battle>().HideOnGameOver[0].activeSelf);
            var result = Host.Find<ResultScreen>();
            Assert.True(result.Win.gameObject.activeSelf);
            Assert.False(result.Lose.gameObject.activeSelf);
            // The place shows as "1/N", where N is the total number of characters in the match.
            Assert.Equal("1/" + Model.Game.instance.Characters.Count, result.Place.text);
            Assert.Equal(Color.white, result.Medal.color);
            // The lifetime is three seconds plus the startup frames, which rounds down to 0:03.
            Assert.Equal("0:03", result.Lifetime.text);
            Assert.Equal("0", result.Kills.text);

            Host.Run(2);
            // Two more seconds in the closed sector leave hp unchanged, so zone damage stops once
            // the game is over.
            Assert.Equal(hp, player.hp);
        }

        [Fact]
        public void HudShowsThePlayersState()
        {
            var player = Host.StartMatch(g =>
            {
                Host.Alone(g, 0.05f);
                var box = g.lootboxes[0];
                box.sector = g.Characters.Find(c => c.isPlayer).sector;
                box.position = 0.05f;
                box.type = LootBox.Type.Chest;
                // The User object is created during arrange, so the player's view picks up the
                // nickname "Ann" when it is built.
                new GameObject("User").AddComponent<User>().Nickname = "Ann";
            });
            player.Weapons[0] = Gun(Model.Weapon.WeaponType.Pistol, 7);
            player.inventory.items.Add(new Model.InventoryItem(Model.InventoryItem.Type.Ammo, Model.Weapon.WeaponType.Pistol, 20));
            player.inventory.items.Add(new Model.InventoryItem(Model.InventoryItem.Type.Medkit, value: 2));
            player.hp = 60;
            // Healing starts one second before the HUD is read. The medkit count still shows 2 of
            // 3, and the heal effect shows 4s left.
            player.Heal();
            Host.Run(1);

            var health = Host.Find<Health>();
            Assert.Equal(0.6f, health.Bar.fillAmount);
            Assert.Equal("60", health.HP.text);
            Assert.Equal("2/3", health.MedkitCount.text);
            var weapon = Host.Find<PlayerWeapon>();
            Assert.Equal("Pistol", weapon.sprite.sprite.name);
            // The weapon text is loaded / stored: 7 in the pistol, 20 in the inventory.
            Assert.Equal("7 / 20", weapon.text.text);
            Assert.Equal("First slot", weapon.slotName.text);
            Assert.Equal(Model.Game.instance.CharactersAlive.Count.ToString(), Host.Find<AliveCharactersCount>().Text.text);
            Assert.Equal("0", Host.Find<KilledCharactersCount>().Text.text);
            // One second after the "4s" seen at start, the countdown reads "3s".
            Assert.Equal("3s", Host.Find<StartTimeout>().Text.text);
            Assert.Equal("E", Host.Find<WorldSide>(w => w.Type == LocationBorder.Type.Right).Text.text);
            var view = View.Location.Instance.playerView;
            Assert.Equal("Ann", view.Nick.text);
            Assert.Equal("4s", view.healEffect.GetComponent<TimeProcess>().Text.text);
            // At 0.05 only the left link is shown; the right link is absent.
            Assert.Contains(Object.FindObjectsOfType<View.LocationLink>(), l => l.type == View.LocationLink.Type.Left);
            Assert.DoesNotContain(Object.FindObjectsOfType<View.LocationLink>(), l => l.type == View.LocationLink.Type.Right);
            // Host.Fresh sets ShowLootInterface to true, so the chest's items are visible until
            // the toggle message below switches them off.
            Assert.Contains(Object.FindObjectsOfType<View.Lootbox>()[0].items, i => i.gameObject.activeInHierarchy);

            MessageSystem.MessageManager.Dispatch(UI.Battle.Event.ToggleLootInterface);
            Host.Run(0.1f);
            Assert.DoesNotContain(Object.FindObjectsOfType<View.Lootbox>()[0].items, i => i.gameObject.activeInHierarchy);
            Host.Run(4);
            // Four more seconds end the countdown, and its text object is hidden.
            Assert.False(Host.Find<StartTimeout>().Text.gameObject.activeSelf);
        }

        [Fact]
        public void MapAndMiniMapFollowThePlayer()
        {
            var player = Host.StartMatch(g =>
            {
                g.Characters.Find(c => c.isPlayer).sector = 5;
                // The player is in sector 5 at 0.25, with sector 0 closed and sector 1 in Warning,
                // so each kind of minimap cell can be checked.
                Host.Alone(g, 0.25f);
                g.Map.Sectors[0].state = Sector.State.Closed;
                g.Map.Sectors[1].state = Sector.State.Warning;
            });
            var cells = Host.Find<Map>(m => m.isMiniMap).cells;

            Assert.Equal(16, cells.Count);
            // Only the player's own cell is highlighted in white.
            Assert.Equal(new[] { 5 }, cells.Where(c => c.current.color == Color.white).Select(c => c.Sector.id));
            Assert.Equal(cells[0].closedBG, cells[0].bg.sprite);
            Assert.Equal(Color.white, cells[0].bg.color);
            Assert.Equal(cells[1].warningBG, cells[1].bg.sprite);
            // The player marker and the minimap content offset are checked at exact anchored
            // positions for sector 5 at 0.25.
            Assert.Equal(new Vector2(-25, 25), cells[5].Pointer.anchoredPosition);
            Assert.Equal(new Vector2(-60, 60), Host.Find<MiniMap>().Content.anchoredPosition);
        }

        [Fact]
        public void BattleButtonsToggleMapLootPauseAndRestart()
        {
            Host.StartMatch();
            var battle = Host.Find<UI.Battle>();
            // Clicks the BattleUIAction bound to the given event, as the UI would.
            void Click(UI.Battle.Event type) { Host.Find<BattleUIAction>(b => b.type == type).OnPointerClick(Pointer); }

            Click(UI.Battle.Event.ToggleMap);
            Assert.True(battle.Map.activeSelf);
            Assert.Equal(16, battle.Map.GetComponent<Map>().cells.Count);
            Click(UI.Battle.Event.ToggleLootInterface);
            Assert.False(UI.Battle.ShowLootInterface);
            Assert.Equal(Color.white, battle.HandButton.GetComponent<Image>().color);
            Click(UI.Battle.Event.TogglePause);
            var time = Time.time;
            Host.Run(1);
            // While paused, a second of frames leaves Time.time unchanged; unpausing restores a
            // time scale of 1.
            Assert.Equal(time, Time.time);
            Assert.True(battle.PauseScreen.activeSelf);
            Click(UI.Battle.Event.TogglePause);
            Assert.Equal(1, Time.timeScale);

            var game = Controller.Game.Instance;
            var errors = new System.IO.StringWriter();
            var stderr = System.Console.Error;
            // Standard error is captured during the restart, so any error written while the scene
            // reloads makes the empty-string check fail.
            System.Console.SetError(errors);
            Click(UI.Battle.Event.Restart);
            Host.Run(0.1f);
            System.Console.SetError(stderr);
            Assert.Equal("", errors.ToString());
            // The restart builds a new controller and a new match in Play state.
            Assert.NotSame(game, Controller.Game.Instance);
            Assert.Equal(Model.Game.GameState.Play, Model.Game.instance.State);

            Host.Run(5);
            Button(Controller.Player.ActionType.ChangeWeapon).OnPointerClick(Pointer);
            // After the new countdown, ChangeWeapon acts on the new match's player, so input is
            // wired to it.
            Assert.Equal(1, Controller.Game.Instance.Player().ActiveWeaponSlot);
        }
    }
}
