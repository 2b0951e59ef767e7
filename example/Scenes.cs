/*
 * The scenes of the game, built in code as the engine would load them from scene files: "Battle"
 * with the match controller, its prefabs, the camera and the HUD, and "Location_<n>" for each
 * sector with its two borders and its ways out. Missing art is a blank placeholder sprite.
 */
using System.Linq;
using Controller;
using Model;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Game = Controller.Game;

namespace Example
{
    /// <summary>
    /// Every method here runs while Engine.Load holds its build counter up, so AddComponent defers
    /// Awake and OnEnable. Fields set right after AddComponent are therefore in place before any
    /// game component wakes, which happens for each root object once the builder returns.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Must run before SceneManager.LoadScene, because Engine.Load logs an error and builds
        /// nothing for a name without a builder; registering a name again replaces its builder.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("Battle", Battle);
            // Sectors 0 to 15 become Location_0 through Location_15, all built by the same
            // Location method, so every sector has the same layout.
            for (var sector = 0; sector < 16; sector++) Engine.RegisterScene("Location_" + sector, Location);
        }

        /// <summary>
        /// With a parent, SetParent(parent, false) keeps x and y as the local position inside it.
        /// Without one, the object becomes a root of the scene being built, since Engine.Created
        /// assigns it to the target scene. z is always 0.
        /// </summary>
        static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>
        /// Each component gets a new object of its own, so its gameObject and transform are never
        /// shared with another component made here.
        /// </summary>
        static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
        {
            return Obj(name, parent, x, y).AddComponent<T>();
        }

        /// <summary>
        /// A name is all that tells these sprites apart; for example, Program reads the weapon
        /// icon's sprite name for its HUD line.
        /// </summary>
        static Sprite Blank(string name) { return new Sprite { name = name }; }

        /// <summary>
        /// Melee entries leave loaded at 0, which makes hasAmmo false with both ammo limits 0.
        /// Example: the Pistol entry passes loaded 12 and stored 48, giving hasAmmo true, an icon
        /// named Pistol and an ammo icon named PistolAmmo. critChance 10 and critMultiplier 2 are
        /// the same for every weapon.
        /// </summary>
        static Game.WeaponConfig Weapon(Model.Weapon.WeaponType type, float distance, int minDamage, int maxDamage, float shootDelay,
            float reloadDelay = 0.5f, int loaded = 0, int stored = 0, float speed = 1)
        {
            return new Game.WeaponConfig
            {
                Type = type, Distance = distance, minDamage = minDamage, maxDamage = maxDamage, critChance = 10,
                shootDelay = shootDelay, reloadDelay = reloadDelay, critMultiplier = 2, characterSpeedMultiplier = speed,
                hasAmmo = loaded > 0, loadedAmmoLimit = loaded, storedAmmoLimit = stored,
                icon = Blank(type.ToString()), ammoIcon = Blank(type + "Ammo")
            };
        }

        static void Battle()
        {
            var prefabs = Obj("Prefabs");
            // The holder is deactivated, so every template under it is inactive in hierarchy and
            // never gets Awake, Start or Update. Clone copies each object's own active flag, so a
            // template that is itself active, such as Character, yields an active copy.
            prefabs.SetActive(false);

            var game = Obj("Game");
            var controller = game.AddComponent<Game>();
            game.AddComponent<View.Location>();
            controller.baseCharacterSpeed = 0.1f;
            controller.sectorsToCloseByWave = new[] { 4, 4, 4, 3 };
            controller.waveTime = 30;
            controller.MedKitIcon = Blank("Medkit");
            // The arguments are type, range, min and max damage and shot delay, then reload delay,
            // loaded and stored ammo limits and speed multiplier. Fist and Bat keep the defaults
            // 0.5, 0, 0 and 1.
            controller.WeaponConfigs = new[]
            {
                Weapon(Model.Weapon.WeaponType.Fist, 1.5f, 10, 20, 0.5f),
                Weapon(Model.Weapon.WeaponType.Bat, 2, 20, 30, 0.7f),
                Weapon(Model.Weapon.WeaponType.Pistol, 12, 15, 25, 0.5f, 1.5f, 12, 48),
                Weapon(Model.Weapon.WeaponType.Ak, 15, 20, 30, 0.15f, 2.5f, 30, 120, 0.9f),
                Weapon(Model.Weapon.WeaponType.Sniper, 30, 60, 90, 1.5f, 3, 5, 20, 0.8f),
                Weapon(Model.Weapon.WeaponType.SMG, 10, 10, 18, 0.1f, 2, 25, 100)
            };
            controller.InventoryLimits = new[]
            {
                new Game.InventoryLimit { type = Model.InventoryItem.Type.Weapon, limit = 30 },
                new Game.InventoryLimit { type = Model.InventoryItem.Type.Ammo, limit = 200 },
                new Game.InventoryLimit { type = Model.InventoryItem.Type.Medkit, limit = 3 }
            };
            // CharacterPrefab returns the View.Character on the template root, and the controller
            // keeps that component as its prefab.
            controller.characterPrefab = CharacterPrefab(prefabs.transform);
            // A single InventoryItem template is the itemPrefab of both lootbox templates.
            var item = InventoryItemPrefab(prefabs.transform);
            controller.lootPrefab = LootboxPrefab("Loot", prefabs.transform, item);
            controller.chestPrefab = LootboxPrefab("Chest", prefabs.transform, item);
            controller.blood = Obj("Blood", prefabs.transform);
            controller.blood.AddComponent<DestroyAfterDelay>();

            var camera = Obj("Main Camera");
            camera.transform.position = new Vector3(0, 2, -10);
            camera.AddComponent<Camera>();
            camera.AddComponent<View.MainCamera>();

            // The HUD is built last and puts its MapCell template under the same inactive holder.
            Hud(prefabs.transform);
        }

        /// <summary>
        /// Stickman sits at the root's origin, so offsets under Stickman and under the root line
        /// up. The Weapon at (0.3, 1.2) under Stickman matches weaponOrigin at (0.3, 1.2) under the
        /// root.
        /// </summary>
        static View.Character CharacterPrefab(Transform prefabs)
        {
            var root = Obj("Character", prefabs);
            var view = root.AddComponent<View.Character>();
            view.Animator = root.AddComponent<Animator>();
            var bot = root.AddComponent<Bot>();
            bot.MissRadius = 2;
            bot.ShootRange = 10;
            bot.WeaponStages = new[] { Model.Weapon.WeaponType.Pistol, Model.Weapon.WeaponType.SMG, Model.Weapon.WeaponType.Ak, Model.Weapon.WeaponType.Sniper };
            view.HurtColor = Color.red;
            view.InvulnerableColor = Color.white;

            var stickman = Obj("Stickman", root.transform);
            view.Stickman = stickman.transform;
            view.spritesToColorize = new[] { Add<SpriteRenderer>("Body", stickman.transform) };
            var avatar = stickman.AddComponent<View.Avatar.Stickman>();
            avatar.WeaponsOrigin = Obj("Weapons", stickman.transform, 0, 1.2f).transform;
            var rigObject = Obj("Rig", stickman.transform);
            var rig = rigObject.AddComponent<View.Avatar.RigMap>();
            rig.TargetSolverHead = Add<SimpleCCD>("Head", rigObject.transform);
            rig.TargetSolverHandLeft = Add<SimpleCCD>("HandLeft", rigObject.transform);
            rig.TargetSolverHandRight = Add<SimpleCCD>("HandRight", rigObject.transform);
            rig.TargetSolverFootLeft = Add<SimpleCCD>("FootLeft", rigObject.transform);
            rig.TargetSolverFootRight = Add<SimpleCCD>("FootRight", rigObject.transform);
            // This creates one WeaponMapper per WeaponType value, named after it, under
            // WeaponsOrigin. Only the Fist mapper is active, so in a fresh clone it alone gets
            // Awake and OnEnable.
            foreach (Model.Weapon.WeaponType type in System.Enum.GetValues(typeof(Model.Weapon.WeaponType)))
            {
                var mapper = Add<View.Avatar.WeaponMapper>(type.ToString(), avatar.WeaponsOrigin);
                mapper.type = type;
                // Targets are local to the mapper, which sits at WeaponsOrigin (0, 1.2) in
                // Stickman space. HeadTarget therefore ends at (0.3, 1.8), LeftHandTarget at (0.4,
                // 1.2) and RightHandTarget at (0.6, 1.2) for every weapon type.
                mapper.HeadTarget = Obj("HeadTarget", mapper.transform, 0.3f, 0.6f).transform;
                mapper.LeftHandTarget = Obj("LeftHandTarget", mapper.transform, 0.4f).transform;
                mapper.RightHandTarget = Obj("RightHandTarget", mapper.transform, 0.6f).transform;
                mapper.gameObject.SetActive(type == Model.Weapon.WeaponType.Fist);
            }
            var weapon = Add<View.Avatar.Weapon>("Weapon", stickman.transform, 0.3f, 1.2f);
            weapon.Rotating = true;
            weapon.Animator = weapon.gameObject.AddComponent<Animator>();
            weapon.Sound = weapon.gameObject.AddComponent<AudioSource>();

            view.top = Obj("Top", root.transform, 0, 2).transform;
            view.headStart = Obj("HeadStart", root.transform, 0, 1.6f).transform;
            view.weaponOrigin = Obj("WeaponOrigin", root.transform, 0.3f, 1.2f).transform;
            // The body box is centred at y 0.8 with height 1.6, so it covers y 0 to 1.6 and x -0.3
            // to 0.3 around the root.
            var body = Add<View.HitZone>("BodyZone", root.transform);
            var bodyBox = body.gameObject.AddComponent<BoxCollider2D>();
            bodyBox.offset = new Vector2(0, 0.8f);
            bodyBox.size = new Vector2(0.6f, 1.6f);
            var head = Add<View.HitZone>("HeadZone", root.transform);
            head.isHead = true;
            var headBox = head.gameObject.AddComponent<BoxCollider2D>();
            headBox.offset = new Vector2(0, 1.8f);
            headBox.size = new Vector2(0.4f, 0.4f);

            // The Nick label (2.3), the heal and reload effects (2.6) and the player marker (2.8)
            // are stacked above the head's top at 2.
            view.Nick = Add<Text>("Nick", root.transform, 0, 2.3f);
            view.healEffect = Obj("Heal", root.transform, 0, 2.6f);
            var healing = view.healEffect.AddComponent<TimeProcess>();
            healing.Duration = 5;
            healing.Text = view.healEffect.AddComponent<Text>();
            // Both effects start inactive, so their components, including the healing TimeProcess,
            // do not wake in a clone until something activates them.
            view.healEffect.SetActive(false);
            view.reloadEffect = Obj("Reload", root.transform, 0, 2.6f);
            view.reloadEffect.SetActive(false);
            view.OnlyPlayerObjects.Add(Obj("PlayerMarker", root.transform, 0, 2.8f));
            return view;
        }

        static UI.InventoryItem InventoryItemPrefab(Transform prefabs)
        {
            var item = Add<UI.InventoryItem>("InventoryItem", prefabs);
            item.icon = Add<Image>("Icon", item.transform);
            item.text = Add<Text>("Text", item.transform);
            return item;
        }

        /// <summary>
        /// This is called twice with the same item template, so the Loot and Chest templates differ
        /// only by name.
        /// </summary>
        static View.Lootbox LootboxPrefab(string name, Transform prefabs, UI.InventoryItem item)
        {
            var box = Add<View.Lootbox>(name, prefabs);
            box.MainImage = Add<SpriteRenderer>("Image", box.transform);
            var worldUI = Add<PlayerWorldUI>("WorldUI", box.transform);
            worldUI.type = PlayerWorldUI.Type.LootInterface;
            worldUI.showDistance = 3;
            box.Window = Obj("Window", worldUI.transform, 0, 2);
            // Adding RectTransform swaps out the Window's plain Transform in place and keeps its
            // parent and its (0, 2) local position, so itemsPanel is the Window's own transform.
            box.itemsPanel = box.Window.AddComponent<RectTransform>();
            box.itemPrefab = item;
            return box;
        }

        static Text Label(string name, Transform parent) { return Add<Text>(name, parent); }

        /// <summary>
        /// All controls go under Controls, which UI.Battle gets as its only HideOnGameOver entry.
        /// Map, PauseScreen, Battle and ResultScreen are direct children of HUD and so fall outside
        /// that entry's subtree.
        /// </summary>
        static void Hud(Transform prefabs)
        {
            var hud = Obj("HUD");
            hud.AddComponent<Canvas>();
            hud.AddComponent<SetEventCamera>();
            var controls = Obj("Controls", hud.transform);

            var health = Add<Health>("Health", controls.transform);
            health.Bar = Add<Image>("Bar", health.transform);
            health.HP = Label("HP", health.transform);
            health.MedkitCount = Label("Medkits", health.transform);
            var weapon = Add<PlayerWeapon>("PlayerWeapon", controls.transform);
            weapon.sprite = Add<Image>("Icon", weapon.transform);
            weapon.text = Label("Ammo", weapon.transform);
            weapon.slotName = Label("Slot", weapon.transform);
            var alive = Add<AliveCharactersCount>("Alive", controls.transform);
            alive.Text = Label("Text", alive.transform);
            var killed = Add<KilledCharactersCount>("Killed", controls.transform);
            killed.Text = Label("Text", killed.transform);
            var waveTimer = Add<WaveTimer>("WaveTimer", controls.transform);
            waveTimer.Text = Label("Text", waveTimer.transform);
            waveTimer.BG = waveTimer.gameObject.AddComponent<Image>();
            var timeout = Add<StartTimeout>("StartTimeout", controls.transform);
            timeout.Text = Label("Text", timeout.transform);
            var warning = Add<ZoneWarning>("ZoneWarning", controls.transform);
            warning.Text = Label("Text", warning.transform);
            // There is one WorldSide per border type, the same Left and Right types that Location
            // gives its two borders.
            foreach (var side in new[] { LocationBorder.Type.Left, LocationBorder.Type.Right })
            {
                var worldSide = Add<WorldSide>("WorldSide" + side, controls.transform);
                worldSide.Type = side;
                worldSide.Text = worldSide.gameObject.AddComponent<Text>();
            }
            var damage = Add<PlayerEventWatcher>("SectorDamage", controls.transform);
            damage.WatchedEvent = Controller.Player.Event.SectorDamageReceived;

            // This makes one button per ActionType value, named after it; isContinious is true
            // only for Left and Right.
            foreach (var type in System.Enum.GetValues(typeof(Controller.Player.ActionType)).Cast<Controller.Player.ActionType>())
            {
                var button = Add<CharacterActionButton>(type.ToString(), controls.transform);
                button.type = type;
                button.isContinious = type == Controller.Player.ActionType.Left || type == Controller.Player.ActionType.Right;
            }
            Add<FireField>("FireField", controls.transform);
            foreach (var type in new[] { Pad.Type.Movement, Pad.Type.Direction })
            {
                var pad = Add<Pad>(type + "Pad", controls.transform);
                pad.type = type;
                // AddComponent returns the RectTransform that replaced the pad's Transform, so the
                // size is set on the pad object itself.
                pad.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            }
            var change = Add<LocationChangeButton>("LocationChange", controls.transform);
            change.Distance = 0.05f;
            change.Button = Obj("Button", change.transform);
            var loot = Add<LootUIWatcher>("LootWatcher", controls.transform);
            loot.Distance = 1.5f;

            // The MapCell template lives under the inactive holder, and both the mini-map and the
            // full map use this one template.
            var cell = Add<MapCell>("MapCell", prefabs);
            cell.gameObject.AddComponent<LayoutElement>();
            cell.bg = cell.gameObject.AddComponent<Image>();
            cell.current = Add<Image>("Current", cell.transform);
            cell.Pointer = Obj("Pointer", cell.transform).AddComponent<RectTransform>();
            cell.warningBG = Blank("Warning");
            cell.closedBG = Blank("Closed");
            // Way points sit 50 units from the cell's centre on each side.
            cell.wayPointLeft = WayPoint("Left", cell.transform, -50, 0);
            cell.wayPointRight = WayPoint("Right", cell.transform, 50, 0);
            cell.wayPointTop = WayPoint("Top", cell.transform, 0, 50);
            cell.wayPointDown = WayPoint("Down", cell.transform, 0, -50);
            var miniMap = Add<MiniMap>("MiniMap", controls.transform);
            miniMap.Content = Obj("Content", miniMap.transform).AddComponent<RectTransform>();
            // The mini-map's Map component goes under Content with isMiniMap true; the full map
            // below uses the same cell template with false.
            MapView("Cells", miniMap.Content, cell, true);

            var battle = Add<UI.Battle>("Battle", hud.transform);
            // The full map is created directly under HUD and hidden at once.
            battle.Map = MapView("Map", hud.transform, cell, false).gameObject;
            battle.Map.SetActive(false);
            battle.PauseScreen = Obj("PauseScreen", hud.transform);
            battle.PauseScreen.SetActive(false);
            battle.HideOnGameOver = new[] { controls };
            // This adds one BattleUIAction per UI.Battle.Event value, named as the value plus
            // Button, placed under Controls and so inside the HideOnGameOver subtree.
            foreach (UI.Battle.Event type in System.Enum.GetValues(typeof(UI.Battle.Event)))
                Add<BattleUIAction>(type + "Button", controls.transform).type = type;
            battle.HandButton = Obj("HandButton", controls.transform);
            battle.HandButton.AddComponent<Image>();

            // The result screen starts inactive. Program ends its frame loop once
            // FindObjectsOfType reports a ResultScreen, so activating this object is what ends the
            // run.
            var result = Add<ResultScreen>("ResultScreen", hud.transform);
            battle.ResultScreen = result.gameObject;
            result.Win = Add<Image>("Win", result.transform);
            result.Lose = Add<Image>("Lose", result.transform);
            result.Nick = Label("Nick", result.transform);
            result.Place = Label("Place", result.transform);
            result.Lifetime = Label("Lifetime", result.transform);
            result.Kills = Label("Kills", result.transform);
            result.Medal = Add<Image>("Medal", result.transform);
            // The medal sprites are in the order Gold, Silver, Bronze.
            result.Medals = new[] { Blank("Gold"), Blank("Silver"), Blank("Bronze") };
            result.gameObject.SetActive(false);
        }

        static RectTransform WayPoint(string name, Transform parent, float x, float y)
        {
            var point = Obj(name, parent).AddComponent<RectTransform>();
            point.anchoredPosition = new Vector2(x, y);
            return point;
        }

        static Map MapView(string name, Transform parent, MapCell cell, bool isMiniMap)
        {
            var map = Add<Map>(name, parent);
            map.Panel = map.gameObject.AddComponent<RectTransform>();
            map.CellPrefab = cell;
            map.isMiniMap = isMiniMap;
            return map;
        }

        /// <summary>
        /// Each sector scene is a row of root objects: a left border at x 0 facing W, a right
        /// border at x 40 facing E, and three ways out.
        /// </summary>
        static void Location()
        {
            // Only the right border's type is set; the left border keeps its field's default.
            var left = Add<LocationBorder>("Left", null);
            left.direction = LocationBorder.Direction.W;
            var right = Add<LocationBorder>("Right", null, 40);
            right.type = LocationBorder.Type.Right;
            right.direction = LocationBorder.Direction.E;
            foreach (var way in new[] { View.LocationLink.Type.Left, View.LocationLink.Type.Center, View.LocationLink.Type.Right })
            {
                // Each way sits at x = 2 + 18 times the Type's integer value, so value 1 gives 20.
                // Its PlayerWorldUI uses showDistance 3, and the LocationLink is a child at its
                // origin.
                var worldUI = Add<PlayerWorldUI>("Way" + way, null, 2 + 18 * (int)way);
                worldUI.showDistance = 3;
                Add<View.LocationLink>("Link", worldUI.transform).type = way;
            }
        }
    }
}
