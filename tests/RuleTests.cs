/*
 * The rules that a match rests on: the map's connections and closing, inventory limits,
 * pickups, shooting, weapon types, bots' weapon stages, waves and zone damage, the end of the
 * match, sector changes and the helpers they use.
 */
using System.Linq;
using Model;
using UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RuleTests
    {
        /// <summary>
        /// The dropped flag defaults to true. The Sniper pickup in PickupFillsTheWeaponSlots is the
        /// only call that passes false.
        /// </summary>
        static Model.InventoryItem Item(Model.InventoryItem.Type type, Model.Weapon.WeaponType weapon, int value, bool dropped = true)
        {
            return new Model.InventoryItem(type, weapon, value, dropped);
        }

        [Fact]
        public void WarningsAlwaysLeaveAWayToTheFinalSector()
        {
            // The whole warn-and-close sequence is repeated on twenty new 4x4 maps, so the rule is
            // checked on more than one outcome.
            for (var match = 0; match < 20; match++)
            {
                var map = new Model.Map(4, 4);
                foreach (var count in new[] { 4, 4, 4, 3 })
                {
                    map.SetWarningForSectors(count);
                    map.CloseWarningSectors();
                    Assert.Equal(Sector.State.Open, map.FinalSector.state);
                    // After each wave, every sector still open must have a way to the final
                    // sector. Each open sector gets its own new, empty list.
                    Assert.All(map.Sectors.Where(s => s.state == Sector.State.Open), s => Assert.True(map.HaveSectorsWay(s, map.FinalSector, new System.Collections.Generic.List<Sector>())));
                }
                // The waves close 4 + 4 + 4 + 3 = 15 of the 16 sectors, so the final sector must
                // be the only one left open.
                Assert.Equal(new[] { map.FinalSector }, map.Sectors.Where(s => s.state == Sector.State.Open));
            }
        }

        [Fact]
        public void SectorsConnectAlongRowsAndTheEdgeColumns()
        {
            // Pairs that differ by one in the first coordinate are linked. Pairs that differ in
            // the second are linked here only when a 0 is involved, as in (1,0)-(1,1) and
            // (0,1)-(0,2). The pair (1,1)-(1,2) and the diagonal pair are not linked.
            Assert.True(Model.Map.AreSectorsConnected(1, 1, 2, 1));
            Assert.True(Model.Map.AreSectorsConnected(1, 0, 1, 1));
            Assert.True(Model.Map.AreSectorsConnected(0, 1, 0, 2));
            Assert.False(Model.Map.AreSectorsConnected(1, 1, 1, 2));
            Assert.False(Model.Map.AreSectorsConnected(1, 1, 2, 2));
            var map = new Model.Map(4, 4);
            // Assert.Equal compares sequences in order, so the order that ConnectedSectors returns
            // is fixed too. Sector 5 yields 4, 1, 6 and sector 4 yields 0, 5, 8.
            Assert.Equal(new[] { 4, 1, 6 }, map.ConnectedSectors(map.Sectors[5]).Select(s => s.id));
            Assert.Equal(new[] { 0, 5, 8 }, map.ConnectedSectors(map.Sectors[4]).Select(s => s.id));
            // For sector 5 and its neighbours 4, 1 and 6, the positions are 0.1, 0.5 and 0.9.
            // ChangeCandidateIsTheWayOutNearThePlayer relies on the same three neighbours.
            Assert.Equal(0.1f, map.PositionOnChangeSector(4, 5));
            Assert.Equal(0.5f, map.PositionOnChangeSector(1, 5));
            Assert.Equal(0.9f, map.PositionOnChangeSector(6, 5));
        }

        [Fact]
        public void InventoryKeepsItsLimitsAndDropsTheSurplus()
        {
            var player = Host.StartMatch(g => Host.Alone(g));
            var box = new LootBox();
            // The surplus goes to the box. Of 5 medkits the player keeps 3, and of 50 pistol
            // rounds 48, so the box receives 2 of each.
            player.inventory.PutItem(Item(Model.InventoryItem.Type.Medkit, Model.Weapon.WeaponType.Fist, 5), box.inventory);
            player.inventory.PutItem(Item(Model.InventoryItem.Type.Ammo, Model.Weapon.WeaponType.Pistol, 50), box.inventory);
            // With a null overflow target, the box stacks its own 5 medkits onto its 2, giving 7.
            // It still holds two entries, so GetItem(2) finds nothing.
            box.inventory.PutItem(Item(Model.InventoryItem.Type.Medkit, Model.Weapon.WeaponType.Fist, 5), null);

            Assert.Equal(3, player.inventory.items[0].value);
            Assert.Equal(48, player.inventory.items[1].value);
            Assert.Equal(new[] { 7, 2 }, box.inventory.items.Select(i => i.value));
            Assert.Null(box.inventory.GetItem(2));
        }

        [Fact]
        public void PickupFillsTheWeaponSlots()
        {
            var player = Host.StartMatch(g => Host.Alone(g));
            var box = new LootBox();
            // This is the same List as player.inventory.items, so the later Find sees entries
            // added by the pickups.
            var ammo = player.inventory.items;

            player.PickupItem(Item(Model.InventoryItem.Type.Weapon, Model.Weapon.WeaponType.Pistol, 12), box.inventory);
            player.PickupItem(Item(Model.InventoryItem.Type.Weapon, Model.Weapon.WeaponType.Pistol, 5), box.inventory);
            Assert.Equal(5, ammo.Find(i => i.weaponType == Model.Weapon.WeaponType.Pistol).value);
            // The Ak goes into the second slot and becomes active, which makes ActiveWeaponSlot 1.
            player.PickupItem(Item(Model.InventoryItem.Type.Weapon, Model.Weapon.WeaponType.Ak, 30), box.inventory);
            Assert.Equal(new[] { Model.Weapon.WeaponType.Pistol, Model.Weapon.WeaponType.Ak }, player.Weapons.Select(w => w.weaponType));
            Assert.Equal(1, player.ActiveWeaponSlot);

            // With both slots taken, AutoPickupItem leaves the SMG in the box.
            player.AutoPickupItem(Item(Model.InventoryItem.Type.Weapon, Model.Weapon.WeaponType.SMG, 25), box.inventory);
            Assert.Equal(Model.Weapon.WeaponType.SMG, box.inventory.items.Single().weaponType);
            // An explicit pickup replaces the active Ak with the Sniper and sends the Ak to the
            // box. The Sniper in slot 1 ends up with dropped set to true, although it was built
            // with false.
            player.PickupItem(Item(Model.InventoryItem.Type.Weapon, Model.Weapon.WeaponType.Sniper, 5, false), box.inventory);
            Assert.Equal(Model.Weapon.WeaponType.Sniper, player.Weapons[1].weaponType);
            Assert.Contains(box.inventory.items, i => i.weaponType == Model.Weapon.WeaponType.Ak);
            Assert.True(player.Weapons[1].dropped);
        }

        [Fact]
        public void PickedInventoryItemGoesFromTheBoxToThePlayer()
        {
            LootBox box = null;
            var player = Host.StartMatch(g =>
            {
                Host.Alone(g, 0.1f);
                // The match's first loot box is moved to the player's sector at 0.9, and its first
                // item is set to 2 medkits inside the setup delegate.
                box = g.lootboxes[0];
                box.sector = g.Characters.Find(c => c.isPlayer).sector;
                box.position = 0.9f;
                box.inventory.items[0] = Item(Model.InventoryItem.Type.Medkit, Model.Weapon.WeaponType.Fist, 2);
            });

            // Dispatching the first item view moves the whole stack. The box is left empty and the
            // player holds a single entry of 2.
            MessageSystem.MessageManager.Dispatch(Host.Find<View.Lootbox>().items[0]);

            Assert.Empty(box.inventory.items);
            Assert.Equal(2, player.inventory.items.Single().value);
        }

        [Fact]
        public void ShootingWaitsSpendsAmmoThenReloadsOrChangesSlot()
        {
            var player = Host.StartMatch(g => Host.Alone(g));
            // The pistol starts with 2 rounds loaded and 4 stored.
            player.Weapons[0] = Item(Model.InventoryItem.Type.Weapon, Model.Weapon.WeaponType.Pistol, 2);
            player.inventory.items.Add(Item(Model.InventoryItem.Type.Ammo, Model.Weapon.WeaponType.Pistol, 4));
            Host.Run(1);

            // Two shots in a row leave 1 round loaded, so the second shot is not fired. The Reload
            // call with rounds still loaded has not set isReloading.
            player.Reload();
            player.Shoot(Vector3.zero, Vector3.right);
            player.Shoot(Vector3.zero, Vector3.right);
            Assert.Equal(1, player.WeaponAmmoLoaded());
            Assert.False(player.isReloading);
            // After 0.6 s the next shot spends the last round, and the reload starts at once.
            Host.Run(0.6f);
            player.Shoot(Vector3.zero, Vector3.right);
            Assert.True(player.isReloading);
            // 1.6 s later the reload has moved all 4 stored rounds into the weapon, leaving 0
            // stored.
            Host.Run(1.6f);
            Assert.Equal(new[] { 4, 0 }, new[] { player.WeaponAmmoLoaded(), player.WeaponAmmoStored() });

            // With 1 round loaded and nothing stored, the shot that empties the weapon switches to
            // slot 1 instead of reloading.
            player.Weapons[0].value = 1;
            Host.Run(0.6f);
            player.Shoot(Vector3.zero, Vector3.right);
            Assert.Equal(1, player.ActiveWeaponSlot);
            Assert.False(player.isReloading);
        }

        [Fact]
        public void WeaponTypeFallsBackToFistWithoutAmmoOrLife()
        {
            var player = Host.StartMatch(g => Host.Alone(g));
            player.Weapons[0] = Item(Model.InventoryItem.Type.Weapon, Model.Weapon.WeaponType.Ak, 0);

            // The Ak has no rounds loaded or stored, so WeaponType() reports Fist.
            // WeaponType(false) still reports Ak.
            Assert.Equal(Model.Weapon.WeaponType.Fist, player.WeaponType());
            Assert.Equal(Model.Weapon.WeaponType.Ak, player.WeaponType(false));
            player.inventory.items.Add(Item(Model.InventoryItem.Type.Ammo, Model.Weapon.WeaponType.Ak, 1));
            // One stored round is enough to report Ak again.
            Assert.Equal(Model.Weapon.WeaponType.Ak, player.WeaponType());
            player.hp = 0;
            // With hp 0 the result is Fist, whatever the ammo.
            Assert.Equal(Model.Weapon.WeaponType.Fist, player.WeaponType());
        }

        [Fact]
        public void LocationWidthIsMeasuredOnlyForTheCurrentSector()
        {
            Host.Fresh();
            // With Controller.Game.Instance cleared, the width given for sector 3 is returned for
            // sector 3, while sector 1 gets 1.
            Controller.Game.Instance = null;
            Controller.Game.SetLocationWidth(52, 3);
            Assert.Equal(52, Controller.Game.LocationWidth(3));
            Assert.Equal(1, Controller.Game.LocationWidth(1));
            Host.StartMatch();
            Controller.Game.SetLocationWidth(52, 3);
            // Once a match runs, sector 1 gets 40 even after the same SetLocationWidth(52, 3)
            // call.
            Assert.Equal(40, Controller.Game.LocationWidth(1));
            // MinSec drops the fraction: 65.7 s becomes 1:05. Seconds keep two digits, so 600 s
            // gives 10:00.
            Assert.Equal("1:05", Utils.MinSec(65.7f));
            Assert.Equal("10:00", Utils.MinSec(600));
        }

        [Fact]
        public void BotWeaponStagesOfferMoreTypesOverTime()
        {
            Model.Character bot = null;
            Host.StartMatch(g =>
            {
                Host.Alone(g);
                bot = Host.Bring(g, 0.9f);
            });
            var brain = Host.Find<Controller.Bot>(b => b.character == bot);
            // The bot's stages are replaced with two types, Bat then Pistol.
            brain.WeaponStages = new[] { Model.Weapon.WeaponType.Bat, Model.Weapon.WeaponType.Pistol };

            // The time adds up across the runs. Stage 1 holds at 5.1 s and still at 29.1 s, and
            // stage 2 is reached at 30.1 s.
            Host.Run(5.1f);
            Assert.Equal(1, brain.WeaponStage);
            Assert.Equal(Model.Weapon.WeaponType.Bat, bot.Weapons[bot.ActiveWeaponSlot].weaponType);
            Host.Run(24);
            Assert.Equal(1, brain.WeaponStage);
            Host.Run(1);
            Assert.Equal(2, brain.WeaponStage);
            // Reaching the Pistol stage does not change the active weapon, which stays Bat.
            Assert.Equal(Model.Weapon.WeaponType.Bat, bot.Weapons[bot.ActiveWeaponSlot].weaponType);
        }

        [Fact]
        public void WavesWarnTheirCountThenCloseAndClosedSectorsHurt()
        {
            var player = Host.StartMatch(g => Host.Alone(g));
            var waves = Controller.Game.Instance.locationController;
            var map = Model.Game.instance.Map;
            // The waves warn 2 sectors and then 3. A third Close has no count left in the array.
            Controller.Game.Instance.sectorsToCloseByWave = new[] { 2, 3 };
            Host.Run(3);

            // The first Close only warns 2 sectors.
            waves.Close();
            Assert.Equal(2, map.Sectors.Count(s => s.state == Sector.State.Warning));
            // The second Close shuts those 2 and warns 3, leaving 16 - 2 - 3 = 11 sectors open.
            waves.Close();
            Assert.Equal(new[] { 11, 2, 3 }, new[] { Sector.State.Open, Sector.State.Closed, Sector.State.Warning }.Select(st => map.Sectors.Count(s => s.state == st)));
            // The third Close shuts the 3 warned sectors and warns none.
            waves.Close();
            Assert.Equal(0, map.Sectors.Count(s => s.state == Sector.State.Warning));

            // All sectors are reopened first, so that only the player's sector is closed when
            // Damage runs.
            map.Sectors.ForEach(s => s.state = Sector.State.Open);
            map.Sectors[player.sector].Close();
            var other = Model.Game.instance.Characters.First(c => c.sector != player.sector);
            waves.Damage();
            // Damage takes 5 hp from a character in a closed sector and none from one in an open
            // sector.
            Assert.Equal(new[] { 95, 100 }, new[] { player.hp, other.hp });
        }

        [Fact]
        public void MatchEndsWhenThePlayerDiesOrOneIsLeft()
        {
            var player = Host.StartMatch();
            var game = Model.Game.instance;
            Host.Run(3);
            var others = game.Characters.Where(c => !c.isPlayer).ToList();

            // The first bot to die gets a place equal to the character count, which is last place,
            // and play goes on.
            others[0].Suffer(100);
            Assert.Equal(Model.Game.GameState.Play, game.State);
            Assert.Equal(game.Characters.Count, others[0].place);
            // The player's death ends the match even with bots still alive.
            player.Suffer(100);
            Assert.Equal(Model.Game.GameState.Over, game.State);

            game.State = Model.Game.GameState.Play;
            // others[0] is already dead and the last bot is spared. Killing the rest therefore
            // leaves one character alive, which must end the match.
            others.Skip(1).Take(others.Count - 2).ToList().ForEach(c => c.Suffer(100));
            Assert.Equal(Model.Game.GameState.Over, game.State);
        }

        [Fact]
        public void ChangeCandidateIsTheWayOutNearThePlayer()
        {
            var player = Host.StartMatch(g => g.Characters.Find(c => c.isPlayer).sector = 5);
            var button = Host.Find<LocationChangeButton>();

            // The player is set into sector 5 in the setup delegate, so the button offers the same
            // neighbours 4, 1, 6 that ConnectedSectors returns.
            Assert.Equal(new[] { 4, 1, 6 }, button.NextSectors.Select(s => s.id));
            // Positions near the landing values 0.1, 0.5 and 0.9 pick 4, 1 and 6. A position of
            // 0.3 picks no sector.
            player.position = 0.12f;
            Assert.Equal(4, button.ChangeCandidate(player).id);
            player.position = 0.5f;
            Assert.Equal(1, button.ChangeCandidate(player).id);
            player.position = 0.9f;
            Assert.Equal(6, button.ChangeCandidate(player).id);
            player.position = 0.3f;
            Assert.Null(button.ChangeCandidate(player));
            // Removing sector 6 from NextSectors makes position 0.9 pick sector 1 instead.
            button.NextSectors.RemoveAt(2);
            player.position = 0.9f;
            Assert.Equal(1, button.ChangeCandidate(player).id);
        }

        [Fact]
        public void SectorLinksStayInsideTheMap()
        {
            var player = Host.StartMatch(g => g.Characters.Find(c => c.isPlayer).sector = 4);
            // Finds the PlayerWorldUI named "Way" plus the link type, then its LocationLink.
            // Passing true includes inactive children.
            View.LocationLink Link(View.LocationLink.Type type) { return Host.Find<PlayerWorldUI>(w => w.name == "Way" + type).GetComponentInChildren<View.LocationLink>(true); }

            // Sector 4 starts its row, so the Left link leaves the player in sector 4. Center then
            // moves the player to 0.
            Link(View.LocationLink.Type.Left).Go();
            Assert.Equal(4, player.sector);
            Link(View.LocationLink.Type.Center).Go();
            Assert.Equal(0, player.sector);
            // A 0.2 s run separates each successful change from the next Go call.
            Host.Run(0.2f);
            Link(View.LocationLink.Type.Center).Go();
            Assert.Equal(4, player.sector);
            Host.Run(0.2f);
            var link = Link(View.LocationLink.Type.Center);
            // A Concrete link goes to its own LocationId and Position, here sector 7 at 0.3.
            link.type = View.LocationLink.Type.Concrete;
            link.LocationId = 7;
            link.Position = 0.3f;
            link.Go();
            Assert.Equal(new[] { 7, 0.3f }, new[] { player.sector, player.position });
            Host.Run(0.2f);
            // Sector 7 ends its row, so the Right link leaves the player in sector 7.
            Link(View.LocationLink.Type.Right).Go();
            Assert.Equal(7, player.sector);
        }
    }
}
