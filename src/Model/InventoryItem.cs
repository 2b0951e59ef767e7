/*
 * Describes one stack or weapon: its kind, the weapon type it relates to, and a count whose
 * meaning depends on the kind. The count is rounds loaded for a weapon, rounds stored for ammo,
 * and units for medkits. Weapon settings, icons and stack limits are looked up on
 * Controller.Game.Instance.
 */
using System;
using Controller;
using UnityEngine;

namespace Model
{
    [Serializable]
    public class InventoryItem
    {
        public enum Type
        {
            Weapon,
            Ammo,
            Medkit
        }

        public Type type;
        public Weapon.WeaponType weaponType;
        public int value;
        /// <summary>
        /// True once a weapon has already granted its bonus ammo in Character.PickupItem.
        /// </summary>
        public bool dropped;

        public InventoryItem(Type type, Weapon.WeaponType weaponType = Weapon.WeaponType.Fist, int value = 1,
            bool dropped = false)
        {
            this.type = type;
            this.weaponType = weaponType;
            this.value = value;
            this.dropped = dropped;
        }

        /// <summary>
        /// Random loot: a findable weapon with a full magazine, between 10 and 40 rounds for a
        /// weapon that uses ammo, or a single medkit.
        /// </summary>
        public InventoryItem()
        {
            type = Utils.RandomEnumValue<Type>();
            switch (type)
            {
                case Type.Weapon:
                    weaponType = Utils.RandomElement(Weapon.weaponCanBeFound);
                    value = WeaponConfig().loadedAmmoLimit;
                    dropped = false;
                    break;
                case InventoryItem.Type.Ammo:
                    value = Utils.RandomInt(10, 40);
                    weaponType = Utils.RandomElement(Weapon.weaponsWithAmmo);
                    break;
                case InventoryItem.Type.Medkit:
                    value = 1;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        
        /// <summary>
        /// Leaves the value untouched and returns false when fewer than amount remain. Otherwise it
        /// subtracts and dispatches the item.
        /// </summary>
        public bool Spend(int amount = 1)
        {
            if (value < amount)
            {
                return false;
            }

            value -= amount;
            MessageSystem.MessageManager.Dispatch(this);
            return true;
        }

        public Controller.Game.WeaponConfig WeaponConfig()
        {
            return Controller.Game.Instance.GetWeaponConfig(weaponType);
        }

        public Sprite Icon()
        {
            switch (type)
            {
                case Type.Weapon:
                    return WeaponConfig().icon;
                case Type.Ammo:
                    return WeaponConfig().ammoIcon;
                case Type.Medkit:
                    return Controller.Game.Instance.MedKitIcon;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3}", type, weaponType, value, dropped);
        }

        /// <summary>
        /// Ammo is limited per weapon type by storedAmmoLimit. Other kinds use the per-type limit
        /// from game settings.
        /// </summary>
        public int InventoryLimit()
        {
            if (type == Type.Ammo)
            {
                return WeaponConfig().storedAmmoLimit;
            }
            return Controller.Game.Instance.GetInventoryLimit(type).limit;
        }
    }
}
