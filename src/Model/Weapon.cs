/*
 * Lists the weapon kinds and which of them appear as loot.
 */
namespace Model
{
    public class Weapon
    {
        public enum WeaponType
        {
            Fist,
            Bat,
            Pistol,
            Ak,
            Sniper,
            SMG,
        }

        public WeaponType type;
        public int ammoLoaded;
        public float lastShootTime = 0;

        /// <summary>
        /// Fist is in neither list, so random loot never yields fists. Bat can be found but has no
        /// ammo entry.
        /// </summary>
        public static WeaponType[] weaponsWithAmmo = { WeaponType.Pistol, WeaponType.Ak, WeaponType.SMG, WeaponType.Sniper };
        public static WeaponType[] weaponCanBeFound = { WeaponType.Ak, WeaponType.Bat, WeaponType.Pistol, WeaponType.Sniper, WeaponType.SMG};

        public float Distance()
        {
            return 10;
        }
    }
}
