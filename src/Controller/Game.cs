/*
 * Holds the tuning data for weapons, inventory, map and waves, owns the match model, and resolves
 * shots. Start builds the model and the player controller, and OnInit then creates the Location
 * controller that runs the waves. Static fields carry character measurements and the current
 * sector's width for callers without an instance. A Shooting message first sends a
 * SyncShooterWeaponOrigin request so a subscriber can fill in the muzzle position, then a 2D
 * raycast picks the victim.
 */
using System.Linq;
using MessageSystem;
using Model;
using UnityEngine;

namespace Controller
{
  public class Game : MessagingBehaviour
  {
    [System.Serializable]
    public class WeaponConfig
    {
      public Weapon.WeaponType Type;
      public float Distance;
      [Range(0, 100)] public int minDamage;
      [Range(0, 100)] public int maxDamage;
      [Range(0, 100)] public int critChance;
      [Range(0.05f, 3f)] public float shootDelay;
      [Range(0.05f, 3f)] public float reloadDelay;
      [Range(1, 3f)] public float critMultiplier;
      [Range(0f, 2f)] public float characterSpeedMultiplier;

      public bool hasAmmo;
      public int loadedAmmoLimit;
      public int storedAmmoLimit;

      public Sprite icon;
      public Sprite ammoIcon;

      public int Damage()
      {
        return Utils.RandomInt(minDamage, maxDamage);
      }
    }

    [System.Serializable]
    public class InventoryLimit
    {
      public InventoryItem.Type type;
      public int limit;
    }
    
    [Header("Gameplay settings")]    
    public int playersMin = 40;
    public int playersMax = 60;
    public int lootboxesCountMin = 30;
    public int lootboxesCountMax = 64;
    public float baseCharacterSpeed = 0.0015f;

    public Model.Game GameModel;
    [Header("Map settings")]    
    public int mapWidth = 4;
    public int mapHeight = 4;
    public float sectorDefaultWidth = 40;
    public Model.Sector.Type[] sectorTypes;
    public int[] sectorsToCloseByWave; 

    public float safeTime = 120;
    public float waveTime = 120;

    public int AmmoWithWeapon = 30;    
    [Header("Inventory item settings")]
    public Sprite MedKitIcon;
    public WeaponConfig[] WeaponConfigs;
    public Game.InventoryLimit[] InventoryLimits;

    [Header("Prefabs")]
    public View.Character characterPrefab;
    public View.Lootbox chestPrefab;
    public View.Lootbox lootPrefab;
    public GameObject blood;

    [Header("Working data")]
    public View.Location locationView;
    
    public Player playerController;
    public Location locationController;

    private static bool characterInfoInitialized = false;
    public static float characterTotalTall = 0;
    public static float characterHeadStart = 0;
    public static float characterWeaponOrigin = 0;
    
    public static float locationWidth = 0;
    public static int currentSector = 0;

    public static Game Instance = null;

    /// <summary>
    /// Only the first call takes effect; later calls keep the first measurements.
    /// </summary>
    public static void SetCharacterInfo(float totalTall, float headStart, float weaponOrigin)
    {
      if (characterInfoInitialized)
      {
        return;
      }
      
      characterInfoInitialized = true;
      characterTotalTall = totalTall;
      characterHeadStart = headStart;
      characterWeaponOrigin = weaponOrigin;
    }

    public static void SetLocationWidth(float width, int sector)
    {
      locationWidth = width;
      currentSector = sector;
    }

    /// <summary>
    /// Returns the measured width only for the sector last set and only when it is positive.
    /// Otherwise it returns sectorDefaultWidth, or 1 when no Game exists. For example, with current
    /// sector 3 at width 52, sector 3 gives 52 and sector 1 gives the default 40.
    /// </summary>
    public static float LocationWidth(int sector) {
      return sector == currentSector && locationWidth > 0 ? locationWidth : (Instance ? Instance.sectorDefaultWidth : 1);
    }

    /// <summary>
    /// Set in Awake so Start methods of other scene objects can already read Instance.
    /// </summary>
    void Awake()
    {
      Instance = this;
    }
    
    /// <summary>
    /// Constructing Player subscribes it to the message bus through its base constructor.
    /// </summary>
    void Start()
    {
      locationView = GetComponent<View.Location>();
      GameModel = new Model.Game(this);
      playerController = new Player();
    }

    public Model.Character Player()
    {
      return GameModel.Characters.Find(p => p.isPlayer);
    }

    /// <summary>
    /// Returns null when no config has this type; GetInventoryLimit behaves the same.
    /// </summary>
    public Game.WeaponConfig GetWeaponConfig(Weapon.WeaponType type)
    {
      return WeaponConfigs.ToList().Find(w => w.Type == type);
    }

    public Game.InventoryLimit GetInventoryLimit(InventoryItem.Type type)
    {
      return InventoryLimits.ToList().Find(l => l.type == type);
    }

    public Sector GetCurrentSector()
    {
      return GameModel.Map.Sectors.Find(s => s.id == currentSector);
    }

    /// <summary>
    /// Mutable request sent through the bus: a subscriber writes origin for shooter, and Shoot
    /// reads it back after Dispatch returns.
    /// </summary>
    public class SyncShooterWeaponOrigin
    {
      public Model.Character shooter;
      public Vector3 origin;
    }

    public enum Event
    {
      LocationChanged
    }

    public void OnInit()
    {
      locationController = new Location(this);
      UpdateView();
    }

    public void UpdateView()
    {
      if (locationView)
      {
        locationView.Init();
      }
    }

    [ContextMenu("Test")]
    public void PrintAllMaps()
    {
      GameModel.Map.PrintAllMaps();
    }

    [Subscribe]
    public void Shoot(Shooting shooting)
    {
      var shooter = shooting.shooter;

      var syncShooterWeaponOrigin = new SyncShooterWeaponOrigin();
      syncShooterWeaponOrigin.shooter = shooter;
      syncShooterWeaponOrigin.origin = Vector3.zero;

      MessageManager.Dispatch(syncShooterWeaponOrigin);
      // A zero origin means no subscriber answered, so the shot is dropped.
      if (syncShooterWeaponOrigin.origin == Vector3.zero)
      {
        return;
      }

      var from = syncShooterWeaponOrigin.origin;
      // A non-zero direction, as from pad aiming, takes priority. Otherwise the shot aims from the
      // origin to the point; for example, origin (4,2) and point (10,2) give (6,0).
      var direction = shooting.direction.magnitude > 0 ? shooting.direction : shooting.point - from;
      
      shooter.SetDirection(direction.normalized);

      // Hits are sorted nearest first and turned into HitZones with their hit stored. Colliders
      // without a HitZone and the shooter's own zones are dropped, so only the closest other
      // character takes damage, with the head flag of that zone.
      var victims = Physics2D.RaycastAll(from, direction, shooter.WeaponDistance())
        .OrderBy(h => h.distance)
        .Select(h =>
        {
          var hitZone = h.collider.GetComponent<View.HitZone>();
          if (hitZone != null)
          {
            hitZone.hit = h;
          }
          return hitZone;
        })
        .Where(h => h != null && !ReferenceEquals(h.Character, shooter))
        .ToList();

      if (victims.Count > 0)
      {
        var firstHitZone = victims[0];
        firstHitZone.Character.ReceiveDamage(shooter, firstHitZone.hit.point, firstHitZone.isHead);
      }
    }
  }
}
