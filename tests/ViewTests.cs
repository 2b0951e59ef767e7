/*
 * The views and helpers: cameras, the character avatar, sprite and object helpers, scripted
 * animation, the team spawn and the map print, each on objects of a scene loaded through the
 * engine stand-in.
 */
using System.IO;
using System.Linq;
using ScriptedAnimations;
using ScriptedAnimations.Adaprers;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class ViewTests
    {
        /// <summary>
        /// SetParent with false keeps the new object's local values instead of its world position.
        /// A null parent leaves it at the root.
        /// </summary>
        static T Add<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        [Fact]
        public void CamerasSizeThemselvesFromTheScreen()
        {
            Host.Load(() =>
            {
                Add<Camera>("Main").gameObject.AddComponent<PixelDensityCamera>();
                Add<Camera>("Wide").gameObject.AddComponent<ScaleWidthCamera>();
                Add<Canvas>("Canvas").gameObject.AddComponent<SetEventCamera>();
            });
            // Only one frame runs at width 2560. The width changes to 1920 after it, with no
            // further frame, so the asserts see the sizes left by that last run.
            Screen.width = 2560;
            Host.Run(0.02f);
            Screen.width = 1920;

            Assert.Equal(5.4f, Host.Find<PixelDensityCamera>().GetComponent<Camera>().orthographicSize, 4);
            Assert.Equal(1.35f, Host.Find<ScaleWidthCamera>().GetComponent<Camera>().orthographicSize, 4);
            // The canvas's worldCamera must be the camera that carries PixelDensityCamera.
            Assert.Same(Host.Find<PixelDensityCamera>().GetComponent<Camera>(), Host.Find<Canvas>().worldCamera);
        }

        [Fact]
        public void AvatarShowsTheWeaponColoursAndAnimates()
        {
            Model.Character bot = null;
            var player = Host.StartMatch(g =>
            {
                Host.Alone(g);
                bot = Host.Bring(g, 0.9f);
            });
            var view = View.Location.Instance.playerView;
            var botView = Object.FindObjectsOfType<View.Character>().First(v => v.character == bot);
            // The player's avatar is black. The bot's colour has every channel at least 0.3.
            Assert.Equal(Color.black, view.color);
            Assert.InRange(new[] { botView.color.r, botView.color.g, botView.color.b }.Min(), 0.3f, 1);

            // A pistol pickup activates only the pistol WeaponMapper. It also points the rig's
            // head solver at that mapper's HeadTarget.
            player.PickupItem(new Model.InventoryItem(Model.InventoryItem.Type.Weapon, Model.Weapon.WeaponType.Pistol, 12, true));
            var mappers = view.GetComponentsInChildren<View.Avatar.WeaponMapper>(true);
            Assert.Equal(new[] { Model.Weapon.WeaponType.Pistol }, mappers.Where(m => m.gameObject.activeSelf).Select(m => m.type));
            var rig = view.GetComponentInChildren<View.Avatar.RigMap>();
            Assert.Same(mappers.First(m => m.gameObject.activeSelf).HeadTarget, rig.TargetSolverHead.target);

            // After 3 s, turning left and taking 10 damage tint the first sprite with HurtColor
            // and flip the left-hand solver and the weapon.
            Host.Run(3);
            player.SetDirection(Vector3.left);
            player.Suffer(10);
            Assert.Equal(view.HurtColor, view.spritesToColorize[0].color);
            Assert.True(rig.TargetSolverHandLeft.isFlipped);
            Assert.True(view.GetComponentInChildren<View.Avatar.Weapon>().IsFlipped);
            // 0.6 s later the tint is back to black.
            Host.Run(0.6f);
            Assert.Equal(Color.black, view.spritesToColorize[0].color);
            player.MoveLeft();
            Assert.True(view.Animator.GetBool("Moving"));
            player.inventory.items.Add(new Model.InventoryItem(Model.InventoryItem.Type.Ammo, Model.Weapon.WeaponType.Pistol, 5));
            // Emptying the loaded rounds with 5 stored lets Reload start, which shows the reload
            // effect.
            player.Weapons[player.ActiveWeaponSlot].value = 0;
            player.Reload();
            Assert.True(view.reloadEffect.activeSelf);
            player.Suffer(100);
            Assert.True(view.Animator.GetBool("Dead"));
        }

        [Fact]
        public void SpriteAndObjectHelpers()
        {
            // ReSkinAnimation with sheet Red finds a sprite named Arm through this empty file. No
            // Leg file is written, and the directory is removed at the end.
            Directory.CreateDirectory("Resources/Characters/Red");
            File.WriteAllText("Resources/Characters/Red/Arm.png", "");
            var clip = new AudioClip();
            Host.Load(() =>
            {
                var iso = Add<SpriteRenderer>("Iso");
                iso.gameObject.AddComponent<IsometricSpriteRenderer>();
                iso.transform.position = new Vector3(0, 2.35f);
                foreach (var name in new[] { "First", "Second" })
                    Add<SpriteRenderer>("Sprite", Add<IncreaseSortingOrder>(name).transform).sortingOrder = 5;
                var skin = Add<ReSkinAnimation>("Skin");
                skin.spriteSheetName = "Red";
                Add<SpriteRenderer>("Bare", skin.transform);
                Add<SpriteRenderer>("Arm", skin.transform).sprite = new Sprite { name = "Arm" };
                Add<SpriteRenderer>("Leg", skin.transform).sprite = new Sprite { name = "Leg" };
                // The 0.5 s delay is shorter than the 0.52 s run, so Blood must be gone when the
                // asserts run.
                Add<DestroyAfterDelay>("Blood").Delay = 0.5f;
                var wave = Add<View.WaveAnimation>("Wave");
                wave.amplitude = 2;
                wave.transform.position = new Vector3(1, 1);
                Add<AnimationEventExample>("Sound").audioSource = Add<AudioSource>("Source");
                Add<TestScript>("Test");
            });
            // The sprite references are taken before the run, so the assert after it can tell a
            // replaced sprite from a kept one.
            var skinned = Host.Find<ReSkinAnimation>().GetComponentsInChildren<SpriteRenderer>().Select(r => r.sprite).ToList();
            Host.Find<AnimationEventExample>().PlayAudioClip(clip);
            // Only the non-null clip is recorded, so playedOneShots holds just that clip.
            Host.Find<AnimationEventExample>().PlayAudioClip(null);
            Host.Run(0.52f);

            Assert.Equal(-23, Host.Find<IsometricSpriteRenderer>().GetComponent<SpriteRenderer>().sortingOrder);
            var orders = Object.FindObjectsOfType<IncreaseSortingOrder>().Select(o => o.GetComponentInChildren<SpriteRenderer>().sortingOrder).OrderBy(o => o);
            // Afterwards the two orders are 1000 apart, and the lower one is still 5 modulo 1000.
            Assert.Equal(1000, orders.Last() - orders.First());
            Assert.Equal(5, orders.First() % 1000);
            var sprites = Host.Find<ReSkinAnimation>().GetComponentsInChildren<SpriteRenderer>().Select(r => r.sprite).ToList();
            // The skin object has no renderer of its own, so indexes 0, 1 and 2 are Bare, Arm and
            // Leg. Arm is replaced and Leg keeps its sprite.
            Assert.NotSame(skinned[1], sprites[1]);
            Assert.Equal("Arm", sprites[1].name);
            Assert.Same(skinned[2], sprites[2]);
            Assert.Empty(Object.FindObjectsOfType<DestroyAfterDelay>());
            // The wave oscillates around its starting y of 1 with amplitude 2.
            Assert.Equal(1 + 2 * Mathf.Sin(Time.time), Host.Find<View.WaveAnimation>().transform.position.y, 4);
            Assert.Equal(new[] { clip }, Host.Find<AudioSource>().playedOneShots);
            Assert.Equal(1, Host.Find<TestScript>().LevelOfSomething);
            // RemoveChildren must leave no SpriteRenderer under the skin object.
            Utils.RemoveChildren(Host.Find<ReSkinAnimation>().transform);
            Assert.Empty(Host.Find<ReSkinAnimation>().GetComponentsInChildren<SpriteRenderer>());
            Directory.Delete("Resources", true);
        }

        [Fact]
        public void ScriptedAnimationPlaysItsSteps()
        {
            var values = new System.Collections.Generic.List<Vector3>();
            int fired = 0, completed = 0;
            Host.Load(() =>
            {
                var animation = Add<ScriptedAnimation>("Animation");
                animation.InitialValue = 1;
                // The two steps run back to back. One moves linearly from 0 to 2 and the other
                // eases in from 2 to 4, each over 1 s.
                animation.Steps = new[]
                {
                    new ScriptedAnimation.Step { Easing = EasingFunctions.Ease.Linear, Duration = 1, Start = 0, End = 2 },
                    new ScriptedAnimation.Step { Easing = EasingFunctions.Ease.EaseInQuad, Duration = 1, Start = 2, End = 4 }
                };
                var listener = animation.gameObject.AddComponent<AnimationStepListener>();
                // TargetStep 1 means the second step, so finishing the first step fires nothing,
                // and fired stays 0 at 1.5 s.
                listener.TargetStep = 1;
                listener.OnTargetStep.AddListener(() => fired++);
                animation.OnStepComplete.AddListener(listener.OnStepComplete);
                // The adapter turns each float into a Vector3. A value of 1 gives Vector3.one.
                var adapter = animation.gameObject.AddComponent<FloatToVector3>();
                adapter.Target.AddListener(values.Add);
                animation.OnValueChange.AddListener(adapter.Set);
                animation.OnComplete.AddListener(() => completed++);
            });

            Host.Find<ScriptedAnimation>().Run();
            // At 0.5 s the linear step is halfway from 0 to 2, giving 1.
            Host.Run(0.5f);
            Assert.Equal(Vector3.one, values.Last());
            // At 1.5 s the EaseInQuad step is halfway in time, 0.5² = 0.25 of the way from 2 to 4,
            // giving 2.5.
            Host.Run(1);
            Assert.Equal(0, fired);
            Assert.InRange(values.Last().x, 2.3f, 2.6f);
            // At 2.5 s both steps are over: the listener has fired once and the last value is back
            // at one, the same as InitialValue.
            Host.Run(1);
            Assert.Equal(1, fired);
            Assert.Equal(Vector3.one, values.Last());
            Assert.Equal(1, completed);
        }

        [Fact]
        public void TeamSpawnFillsBothSidesWithFewerBotsWhenNoneFits()
        {
            Host.Load(() =>
            {
                var prefabs = new GameObject("Prefabs");
                // The templates sit under an inactive object, and FindObjectsOfType skips inactive
                // objects. Only spawned copies are therefore counted.
                prefabs.SetActive(false);
                var map = Add<StickmanStrike.Map.Map>("Map");
                map.UserPrefab = Add<Assets.Scripts.StickmanStrike.Player.User>("User", prefabs.transform).gameObject;
                map.BotPrefabs = new[] { Add<Assets.Scripts.StickmanStrike.Player.Bot>("Bot", prefabs.transform).gameObject };
                map.PositionSets = new[] { StickmanStrike.Player.Team.Left, StickmanStrike.Player.Team.Right }.Select(side =>
                {
                    var set = Add<StickmanStrike.Map.PositionSet>(side.ToString(), map.transform);
                    set.Side = side;
                    // Each side gets 3 Position transforms, so there are 6 places in all.
                    set.Positions = Enumerable.Range(0, 3).Select(i => new GameObject("Position").transform).ToArray();
                    foreach (var position in set.Positions) position.SetParent(set.transform);
                    return set;
                }).ToArray();
            });
            var teams = Host.Find<StickmanStrike.Map.Map>();

            // With 3 requested, one User and 3 Bots appear, and each Player is parented to a
            // Position.
            teams.Init(3);
            Assert.Single(Object.FindObjectsOfType<Assets.Scripts.StickmanStrike.Player.User>());
            Assert.Equal(3, Object.FindObjectsOfType<Assets.Scripts.StickmanStrike.Player.Bot>().Length);
            Assert.All(Object.FindObjectsOfType<StickmanStrike.Player.Player>(), p => Assert.Equal("Position", p.transform.parent.name));

            // The second Init adds to the first rather than replacing it. It adds one more User,
            // and the bot total, counting the first 3, ends between 4 and 8.
            teams.Init(20);
            Assert.Equal(2, Object.FindObjectsOfType<Assets.Scripts.StickmanStrike.Player.User>().Length);
            Assert.InRange(Object.FindObjectsOfType<Assets.Scripts.StickmanStrike.Player.Bot>().Length, 4, 8);
        }

        [Fact]
        public void MapPrintLogsEachSectorsConnections()
        {
            Host.StartMatch();
            var output = new StringWriter();
            var console = System.Console.Out;
            System.Console.SetOut(output);
            Controller.Game.Instance.PrintAllMaps();
            System.Console.SetOut(console);

            // PrintAllMaps writes one block per sector, each beginning with "Map: ". Splitting and
            // subtracting one counts 16 blocks for the 4x4 map.
            Assert.Equal(16, output.ToString().Split("Map: ").Length - 1);
            // The block for 1:1 is compared in full.
            Assert.Contains("Map: 1:1 \n0X00\nX0X0\n0000\n0000", output.ToString());
        }
    }
}
