/*
 * Models a fighter: health, two weapon slots, an inventory, and its place given as a sector index
 * plus a 0–1 position within it. Moving, shooting, healing and reloading read weapon settings from
 * Controller.Game.Instance and end by calling Changed, which dispatches the character through
 * MessageSystem so listeners can refresh. Healing and reloading run as coroutines on
 * Controller.Game.Instance. Their handles are kept so that moving, switching weapons or firing can
 * stop them. Damage arrives through ReceiveDamage and passes through Suffer; on death the game is
 * told, and the carried items become a chest loot box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Controller;
using UnityEngine;

namespace Model
{
    [Serializable]
    public class Character : IInventoryOwner
    {
        public enum Pose
        {
            Stand,
            Kneeled,
            Lay,
            Jump,
        }

        public bool isPlayer;
        public string name;

        /// <summary>
        /// Health starts at 100. Any value of zero or below counts as dead, and healing caps it at
        /// 100.
        /// </summary>
        public int hp;

        public Inventory inventory;

        public int sector;
        public string location;
        /// <summary>
        /// Position inside the current sector, kept within 0 to 1 by MoveLeft and MoveRight.
        /// </summary>
        public float position;

        public Vector2 direction;

        /// <summary>
        /// The constructors create exactly two slots, each starting as a Fist. A weapon item's
        /// value holds the rounds loaded in it, so reloading and shooting change these items
        /// directly.
        /// </summary>
        public List<InventoryItem> Weapons;
        public int[] WeaponLoadedAmmo;
        /// <summary>
        /// Index into Weapons. ChangeActiveWeaponSlot cycles it modulo the slot count.
        /// </summary>
        public int ActiveWeaponSlot;

        public bool isHealing;
        public bool isReloading;

        /// <summary>
        /// Set by ChangeSector, and isInvulnarable measures from it.
        /// </summary>
        public float sectorChangeTime;
        public float lastDamageTime;

        public int killed; 
        /// <summary>
        /// Time of the last shot. It throttles Shoot by the weapon's shootDelay, and for one second
        /// it stops movement from turning the character.
        /// </summary>
        private float LastShoot;

        /// <summary>
        /// Running coroutine handles, null when idle. InterruptHealing and InterruptReload stop
        /// them and clear the matching flag.
        /// </summary>
        private Coroutine HealAction;
        private Coroutine ReloadAction;

        public float birthTime;
        public float deathTime;
        /// <summary>
        /// Set on death to the number of characters still alive before this one is removed, so the
        /// first of five to die gets place 5.
        /// </summary>
        public int place;

        /// <summary>
        /// Builds a fighter with 100 hp, two fist slots and its own inventory, and stamps
        /// birthTime. Game.OnInit stamps birthTime again when play starts.
        /// </summary>
        public Character(Controller.Game ctx)
        {
            hp = 100;

            Weapons = new List<InventoryItem>
            {
                new InventoryItem(InventoryItem.Type.Weapon, Weapon.WeaponType.Fist, 0),
                new InventoryItem(InventoryItem.Type.Weapon, Weapon.WeaponType.Fist, 0)
            };
            WeaponLoadedAmmo = new int[2];

            inventory = new Inventory(this);
            birthTime = Time.time;
        }

        /// <summary>
        /// Sets health and the two fist slots only. Inventory and birthTime are not assigned here.
        /// </summary>
        public Character()
        {
            hp = 100;

            Weapons = new List<InventoryItem>
            {
                new InventoryItem(InventoryItem.Type.Weapon, Weapon.WeaponType.Fist, 0),
                new InventoryItem(InventoryItem.Type.Weapon, Weapon.WeaponType.Fist, 0)
            };
            WeaponLoadedAmmo = new int[2];
        }

        public int Sector()
        {
            return sector;
        }

        public float Position()
        {
            return position;
        }

        public bool IsCharacter()
        {
            return true;
        }

        /// <summary>
        /// True for 3 seconds after the last sector change. Suffer ignores all damage during that
        /// window.
        /// </summary>
        public bool isInvulnarable() //damage from other borders
        {
            return Time.time - sectorChangeTime < 3;
        }

        /// <summary>
        /// Starts a heal only when none is running and a medkit stack with at least one left
        /// exists. The medkit is spent at the end of HealFlow, not here.
        /// </summary>
        public void Heal()
        {
            if (isHealing) return;
            InventoryItem medkit = inventory.items.Find(i => i.type == InventoryItem.Type.Medkit);

            if (medkit == null || medkit.value <= 0)
                return; //dont have medkits

            HealAction = Controller.Game.Instance.StartCoroutine(HealFlow());
            Changed();
        }

        public void Reload()
        {
            // Cancels any reload in progress first, so calling Reload again restarts the timer.
            InterruptReload();

            var weapon = Weapons[ActiveWeaponSlot];
            var config = weapon.WeaponConfig();
            if (!config.hasAmmo) return;
            var ammo = inventory.items.Find(i => i.type == InventoryItem.Type.Ammo && i.weaponType == weapon.weaponType);
            // Rounds missing from the magazine, capped by what is stored. With a limit of 30, 12
            // loaded and 10 stored, the 18 missing rounds are cut to 10.
            int valueToAdd = config.loadedAmmoLimit - weapon.value;
            if (valueToAdd > 0 && ammo != null && ammo.value > 0)
            {
                if (valueToAdd > ammo.value)
                    valueToAdd = ammo.value;
                ReloadAction = Controller.Game.Instance.StartCoroutine(ReloadFlow(config, weapon, ammo, valueToAdd));
            }
        }

        /// <summary>
        /// Marks the reload, waits reloadDelay seconds, then moves the rounds from the ammo stack
        /// into the weapon. The closing InterruptReload clears the flag and handle and dispatches
        /// Changed.
        /// </summary>
        public IEnumerator ReloadFlow(Controller.Game.WeaponConfig config, InventoryItem weapon, InventoryItem ammo, int valueToAdd)
        {
            isReloading = true;
            Changed();

            yield return new WaitForSeconds(config.reloadDelay);

            weapon.value += valueToAdd;
            ammo.value -= valueToAdd;

            InterruptReload();
        }

        /// <summary>
        /// Stops a pending heal without spending a medkit. MoveLeft and MoveRight call it, so
        /// walking cancels healing.
        /// </summary>
        public void InterruptHealing()
        {
            if (HealAction != null)
            {
                Controller.Game.Instance.StopCoroutine(HealAction);
                isHealing = false;
                HealAction = null;
                Changed();
            }
        }

        public void InterruptReload()
        {
            if (ReloadAction != null)
            {
                Controller.Game.Instance.StopCoroutine(ReloadAction);
                isReloading = false;
                ReloadAction = null;
                Changed();
            }
        }

        /// <summary>
        /// After 5 seconds this spends one medkit and adds 30 hp, capped at 100, so 85 hp becomes
        /// 100. If no medkit is left by then, only the flags are reset.
        /// </summary>
        public IEnumerator HealFlow()
        {
            if(isHealing) yield break;
            isHealing = true;
            yield return new WaitForSeconds(5);
            InventoryItem medkits = inventory.items.Find(i => i.type == InventoryItem.Type.Medkit);
            if (medkits != null && medkits.Spend())
            {
                hp = Math.Min(100, hp + 30);
            }

            isHealing = false;
            HealAction = null;
            Changed();
        }

        /// <summary>
        /// Reports the weapon the character can actually use. It returns Fist when the character is
        /// dead. With regardAmmo it also returns Fist when the active weapon needs ammo, its
        /// magazine is empty and no matching ammo is stored. With regardAmmo false it returns the
        /// active slot's type as is.
        /// </summary>
        public Weapon.WeaponType WeaponType(bool regardAmmo = true)
        {
            if (!IsAlive())
            {
                return Weapon.WeaponType.Fist;
            }
            var activeWeapon = Weapons[ActiveWeaponSlot];
            if (!regardAmmo) return activeWeapon.weaponType;
            var config = activeWeapon.WeaponConfig();
            if (!config.hasAmmo || activeWeapon.value > 0)
            {
                return activeWeapon.weaponType;
            }

            var ammo = inventory.items.Find(i =>
                i.type == InventoryItem.Type.Ammo && i.weaponType == activeWeapon.weaponType);
            return ammo != null && ammo.value > 0 ? activeWeapon.weaponType : Weapon.WeaponType.Fist;
        }

        /// <summary>
        /// Settings of the usable weapon, so damage and range fall back to fist values when the
        /// character is out of ammo.
        /// </summary>
        public Controller.Game.WeaponConfig WeaponConfig()
        {
            return Controller.Game.Instance.GetWeaponConfig(WeaponType());
        }

        public float WeaponDistance()
        {
            return Controller.Game.Instance.GetWeaponConfig(WeaponType()).Distance;
        }

        public int WeaponAmmoLoaded()
        {
            return Weapons[ActiveWeaponSlot].value;
        }

        public int WeaponAmmoStored()
        {
            var ammo = inventory.items.Find(i =>
                i.type == InventoryItem.Type.Ammo && i.weaponType == Weapons[ActiveWeaponSlot].weaponType);
            return ammo != null ? ammo.value : 0;
        }

        public bool IsAlive()
        {
            return hp > 0;
        }

        /// <summary>
        /// Declines a weapon when both slots hold non-fist weapons of another type, handing it to
        /// otherInventory when one is given. Everything else goes through PickupItem.
        /// </summary>
        public void AutoPickupItem(InventoryItem item, Inventory otherInventory = null)
        {
            if (item.type == InventoryItem.Type.Weapon && Weapons.All(s => s.weaponType != Weapon.WeaponType.Fist && s.weaponType != item.weaponType))
            {
                if(otherInventory != null)
                    otherInventory.PutItem(item, null);
                return;
            }
            PickupItem(item, otherInventory);
        }

        /// <summary>
        /// Weapons go into a slot; other items are stacked into the inventory.
        /// </summary>
        public void PickupItem(InventoryItem item, Inventory otherInventory = null)
        {
            if (item.type == InventoryItem.Type.Weapon)
            {
                var config = item.WeaponConfig();

                // Slot choice: the slot already holding this type, otherwise a fist slot,
                // otherwise the active slot stays as it is.
                if (Weapons.Exists(w=>w.weaponType == item.weaponType))
                {
                    ActiveWeaponSlot = Weapons.FindIndex(w=>w.weaponType == item.weaponType);
                }
                else if(Weapons.Exists(w=>w.weaponType == Weapon.WeaponType.Fist))
                {
                    ActiveWeaponSlot = Weapons.FindIndex(w => w.weaponType == Weapon.WeaponType.Fist);
                }
                // A different real weapon in the chosen slot is passed to otherInventory before
                // being replaced. With null it is not kept anywhere.
                if (Weapons[ActiveWeaponSlot].weaponType != item.weaponType && Weapons[ActiveWeaponSlot].weaponType != Weapon.WeaponType.Fist) 
                    inventory.DropItem(Weapons[ActiveWeaponSlot], otherInventory);
                
                // A new type takes over the slot. A duplicate of a type already held is not kept,
                // and its loaded rounds become stored ammo instead.
                if (Weapons[ActiveWeaponSlot].weaponType != item.weaponType)
                {
                    Weapons[ActiveWeaponSlot] = item;
                }
                else if (config.hasAmmo && item.value > 0)
                {
                    inventory.PutItem(
                        new InventoryItem(InventoryItem.Type.Ammo, item.weaponType, item.value), otherInventory);
                }

                // A weapon never picked up before brings between 0 and half its storedAmmoLimit in
                // stored ammo. Setting dropped stops that weapon from granting the bonus again if
                // it is dropped and picked up later.
                if (!item.dropped && config.hasAmmo)
                {
                    int ammoAmount = Utils.RandomInt(0, config.storedAmmoLimit / 2);
                    if (ammoAmount > 0)
                    {
                        inventory.PutItem(new InventoryItem(InventoryItem.Type.Ammo, item.weaponType, ammoAmount), otherInventory);
                    }

                    item.dropped = true;
                }
            }
            else
            {
                inventory.PutItem(item, otherInventory);
            }

            Changed();
        }

        public void Init()
        {
        }

        /// <summary>
        /// Speed is the game's base speed times the usable weapon's multiplier. Non-player
        /// characters move at 60% of that.
        /// </summary>
        public float MovementStep()
        {
            float step = Controller.Game.Instance.baseCharacterSpeed * Controller.Game.Instance.GetWeaponConfig(WeaponType()).characterSpeedMultiplier;
            if (!isPlayer)
            {
                step *= 0.6f;
            }

            return step;
        }

        public void MoveLeft()
        {
            InterruptHealing();
            // The step is scaled by Time.deltaTime, so this is meant to be called once per frame
            // while moving.
            position -= MovementStep() * Time.deltaTime;
            position = Math.Max(position, 0);
            // Within a second of the last shot the facing is kept, so a character can walk away
            // while still facing where it fired.
            if (Time.time - LastShoot > 1)
            {
                SetDirection(Vector3.left);
            }
            else Changed();
        }

        public void ChangeActiveWeaponSlot()
        {
            // Wraps around: with two slots, slot 1 becomes slot 0.
            ActiveWeaponSlot = (ActiveWeaponSlot + 1) % Weapons.Count;
            // Clearing the last shot time lets the newly selected weapon fire at once and frees
            // the movement facing.
            LastShoot = 0;
            InterruptReload();
            Changed();
        }

        public void MoveRight()
        {
            InterruptHealing();
            position += MovementStep() * Time.deltaTime;
            position = Math.Min(position, 1);
            if (Time.time - LastShoot > 1)
            {
                SetDirection(Vector3.right);
            }
            else Changed();
        }

        public void SetDirection(Vector3 dir)
        {
            direction = dir;
            Changed();
        }

        /// <summary>
        /// Entering a sector restarts the 3-second invulnerability and turns the character to face
        /// right.
        /// </summary>
        public void ChangeSector(int sector, float position)
        {
            this.sector = sector;
            this.position = position;
            sectorChangeTime = Time.time;
            SetDirection(Vector3.right);
        }

        /// <summary>
        /// Fires the usable weapon by dispatching a Shooting message; hits are handled by whatever
        /// receives that message.
        /// </summary>
        public void Shoot(Vector3 point, Vector3 dir)
        {
            var weapon = WeaponType();

            var weaponConfig = Controller.Game.Instance.GetWeaponConfig(weapon);
            var delay = weaponConfig.shootDelay;
            // Rate limit: with shootDelay 0.5 and a shot at 10.0 s, calls before 10.5 s do
            // nothing.
            if (LastShoot + delay > Time.time)
            {
                return;
            }

            var currentWeapon = Weapons.Find(w => w.weaponType == weapon);

            // Only the player is blocked by an empty magazine and pays a round per shot. Other
            // characters fire without spending rounds.
            if (isPlayer && weaponConfig.hasAmmo && currentWeapon.value < 1)
            {
                return;
            }

            // Firing cancels a reload that is in progress.
            InterruptReload();
            LastShoot = Time.time;
            var shootEvent = new Shooting(this, point, dir);
            MessageSystem.MessageManager.Dispatch(shootEvent);

            if (isPlayer && weaponConfig.hasAmmo)
            {
                currentWeapon.Spend();
                Changed();
            }

            // Re-reads the active slot, which can differ from the weapon just fired when
            // WeaponType fell back to Fist.
            var activeWeaponConfig = Controller.Game.Instance.GetWeaponConfig(Weapons[ActiveWeaponSlot].weaponType);
            var weaponCurrent = Weapons[ActiveWeaponSlot];
            // Once the player's magazine runs dry, this reloads if matching ammo is stored.
            // Otherwise it switches to the other slot when that slot needs no ammo or still has
            // rounds loaded.
            if (isPlayer && activeWeaponConfig.hasAmmo && weaponCurrent.value <= 0)
            {
                var ammo = inventory.items.Find(i =>
                    i.type == InventoryItem.Type.Ammo && i.weaponType == weaponCurrent.weaponType);
                if (ammo != null && ammo.value > 0)
                {
                    Reload();
                }
                else
                {
                    var otherWeaponConfig = Controller.Game.Instance.GetWeaponConfig(Weapons[(ActiveWeaponSlot+1) % Weapons.Count].weaponType);
                    if (!otherWeaponConfig.hasAmmo)
                    {
                        ChangeActiveWeaponSlot();
                    }
                    else
                    {
                        var weaponOther = Weapons[(ActiveWeaponSlot+1) % Weapons.Count];
                        if (weaponOther.value > 0)
                        {
                            ChangeActiveWeaponSlot();
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Applies raw damage and returns true only for the killing hit. Hits during
        /// invulnerability or on a dead character are ignored and return false.
        /// </summary>
        public bool Suffer(int damage)
        {
            if (isInvulnarable())
            {
                return false;
            }

            if (hp < 1)
            {
                return false;
            }

            hp -= damage;
            lastDamageTime = Time.time;
            if (hp <= 0)
            {
                deathTime = Time.time;
                // Read before OnCharacterDie removes this character from CharactersAlive.
                place = Game.instance.CharactersAlive.Count;
                Game.instance.OnCharacterDie(this);

                // The chest is created after the death is reported, so a death that ends the game
                // still leaves a chest.
                CreateChest();
                Changed();
                return true;
            }

            Changed();
            return false;
        }

        /// <summary>
        /// Moves every non-fist weapon into the inventory, then wraps that inventory in a chest at
        /// the death spot. The LootBox constructor makes the box the owner, so its stacks are no
        /// longer capped.
        /// </summary>
        public void CreateChest()
        {
            foreach (var inventoryItem in Weapons)
            {
                if (inventoryItem.weaponType != Weapon.WeaponType.Fist)
                    inventory.PutItem(inventoryItem, null);
            }


            var chest = new LootBox(inventory);

            chest.sector = sector;
            chest.position = position;
            chest.type = LootBox.Type.Chest;
            Game.instance.lootboxes.Add(chest);

            // When no view exists, the chest is only registered in the model.
            if (View.Location.Instance != null)
                View.Location.Instance.StageLootBox(chest);
        }

        /// <summary>
        /// Spawns a blood effect at the hit point even when Suffer then ignores the damage because
        /// of invulnerability.
        /// </summary>
        public void ReceiveDamage(Character shooter, Vector3 position, bool headshoot = false)
        {
            if (hp < 1)
            {
                return;
            }

            GameObject.Instantiate(Controller.Game.Instance.blood, position, Quaternion.identity);
            int damage = shooter.WeaponConfig().Damage();
            if (headshoot)
            {
                // Headshots scale damage by critMultiplier and truncate the result, so 35 at 1.5
                // gives 52.
                damage = (int) (damage * shooter.WeaponConfig().critMultiplier);
            }

            if(!Suffer(damage))
                return;
            // The shooter is credited only when this hit was the killing one.
            shooter.killed++;
            shooter.Changed();
        }

        /// <summary>
        /// Dispatches the character itself as the message, so subscribers to Character receive
        /// every state change.
        /// </summary>
        public void Changed()
        {
            MessageSystem.MessageManager.Dispatch(this);
        }
    }
}
