/*
 * The menu side: nickname, scene loading, ads, dialogs, version, time scale and the kill
 * switch, each on an object of a scene loaded through the engine stand-in.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using ADS;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test builds its objects in a fresh "Test" scene through Host.Load; some also register a
    /// second scene to switch to.
    /// </summary>
    public class MenuTests
    {
        static readonly PointerEventData Pointer = new PointerEventData();

        /// <summary>
        /// The ads manager's current interstitial sits in a private instance field, read and
        /// replaced by reflection.
        /// </summary>
        static readonly FieldInfo Interstitial = typeof(GoogleAdsManager).GetField("interstitial", BindingFlags.NonPublic | BindingFlags.Instance);

        static GoogleMobileAds.Api.InterstitialAd Ad()
        {
            return (GoogleMobileAds.Api.InterstitialAd)Interstitial.GetValue(GoogleAdsManager.Instance);
        }

        [Fact]
        public void NicknameIsSavedAndLoadedAndItsUserKept()
        {
            // Deleting the saved prefs file means the first load below sees no nickname and falls
            // back to the default.
            File.Delete("PlayerPrefs.json");
            string loaded = null;
            // The Test scene holds a User whose nickname is stored under the same key the menu's
            // PlayerPrefsValue reads.
            Host.Load(() => new GameObject("User").AddComponent<User>().NicknameKey = "Nickname");
            Engine.RegisterScene("Menu", () =>
            {
                var value = new GameObject("Nickname").AddComponent<PlayerPrefsValue>();
                value.Key = "Nickname";
                value.Default = "Player";
                value.OnLoad.AddListener(v => loaded = v);
            });
            SceneManager.LoadScene("Menu");
            Host.Run(0.04f);
            Assert.Equal("Player", loaded);

            // After SetName, reloading Menu reads "Ann", and User.Instance is still alive, so the
            // user survives scene loads.
            User.Instance.SetName("Ann");
            SceneManager.LoadScene("Menu");
            Host.Run(0.04f);
            Assert.Equal("Ann", loaded);
            Assert.True(User.Instance);
            Assert.Equal("Ann", User.Instance.Nickname);
        }

        [Fact]
        public void LoadSceneClickLoadsAfterTheInterstitial()
        {
            Host.Load(() =>
            {
                new GameObject("Ads").AddComponent<GoogleAdsManager>();
                var play = new GameObject("Play").AddComponent<LoadScene>();
                play.Name = "Next";
                play.showAds = true;
                var locked = new GameObject("Locked").AddComponent<LoadScene>();
                locked.Name = "Next";
                locked.ignorePointer = true;
            });
            Engine.RegisterScene("Next", () => new GameObject("Marker"));
            Host.Run(0.02f);

            // The locked button ignores the pointer, so the active scene stays "Test".
            Host.Find<LoadScene>(l => l.ignorePointer).OnPointerClick(Pointer);
            Host.Run(0.02f);
            Assert.Equal("Test", SceneManager.GetActiveScene().name);
            var shown = Ad();
            Host.Find<LoadScene>(l => l.showAds).OnPointerClick(Pointer);
            Host.Run(0.02f);
            Assert.Equal("Next", SceneManager.GetActiveScene().name);
            // After the click, the scene is "Next", and the ad that was loaded before it is no
            // longer loaded, so it was shown. The ads manager survives the scene change.
            Assert.False(shown.IsLoaded());
            Assert.True(GoogleAdsManager.Instance);
        }

        [Fact]
        public void InterstitialRunsTheCallbackOnceWhetherShownOrNot()
        {
            Host.Load(() =>
            {
                new GameObject("Ads").AddComponent<GoogleAdsManager>();
                new GameObject("Later").AddComponent<UI.ShowInterstitial>().delay = 1;
            });
            // Before the one-second delay, an ad is loaded. After it, that ad has been shown and a
            // new one is loaded.
            Host.Run(0.5f);
            var first = Ad();
            Assert.True(first.IsLoaded());
            Host.Run(0.6f);
            Assert.False(first.IsLoaded());
            var second = Ad();
            Assert.True(second.IsLoaded());

            var calls = 0;
            // With a loaded ad, the callback runs once, and the ad is used up.
            GoogleAdsManager.Instance.ShowInterstitial(() => calls++);
            Assert.Equal(1, calls);
            Assert.False(second.IsLoaded());
            // An ad that never loaded replaces the current one; the callback must still run
            // exactly once.
            Interstitial.SetValue(GoogleAdsManager.Instance, new GoogleMobileAds.Api.InterstitialAd("Not loaded"));
            GoogleAdsManager.Instance.ShowInterstitial(() => calls++);
            Assert.Equal(2, calls);
        }

        [Fact]
        public void DialogOpensWithItsTextAndRunsSubmitOrCancel()
        {
            int submitted = 0, cancelled = 0;
            Host.Load(() =>
            {
                var prefabs = new GameObject("Prefabs");
                // The dialog is kept under an inactive parent, so only copies placed under the
                // action's Parent are active.
                prefabs.SetActive(false);
                var dialog = new GameObject("Dialog").AddComponent<Dialog>();
                dialog.transform.SetParent(prefabs.transform);
                dialog.Text = dialog.gameObject.AddComponent<Text>();
                var action = new GameObject("Quit").AddComponent<ActionWithDialog>();
                action.Dialog = dialog;
                action.Parent = new GameObject("Canvas").AddComponent<RectTransform>();
                action.Text = "Quit?";
                action.OnSubmit.AddListener(() => submitted++);
                action.OnCancel.AddListener(() => cancelled++);
            });
            var quit = Host.Find<ActionWithDialog>();

            quit.OnPointerClick(Pointer);
            var open = quit.Parent.GetChild(0).GetComponent<Dialog>();
            Assert.Equal("Quit?", open.Text.text);
            open.Submit();
            Host.Run(0.02f);
            // Submit removes the dialog from Parent by the next frame; Cancel does the same, and
            // each listener runs once.
            Assert.Equal(0, quit.Parent.childCount);
            quit.OnPointerClick(Pointer);
            quit.Parent.GetChild(0).GetComponent<Dialog>().Cancel();
            Host.Run(0.02f);
            Assert.Equal(new[] { 1, 1, 0 }, new[] { submitted, cancelled, quit.Parent.childCount });
        }

        [Fact]
        public void VersionAndTimeScale()
        {
            Host.Load(() =>
            {
                new GameObject("Version").AddComponent<Version>().gameObject.AddComponent<Text>();
                new GameObject("Time").AddComponent<SetTimescale>();
            });
            Host.Run(0.02f);
            // The only Text in the scene is the version label: "Beta v." plus the application
            // version.
            Assert.Equal("Beta v." + Application.version, Host.Find<Text>().text);
            Assert.NotEmpty(Application.version);

            var timescale = Host.Find<SetTimescale>();
            // Toggle switches the time scale between 0 and 1; Set applies any value.
            timescale.Toggle();
            Assert.Equal(0, Time.timeScale);
            timescale.Toggle();
            Assert.Equal(1, Time.timeScale);
            timescale.Set(0.5f);
            Assert.Equal(0.5f, Time.timeScale);
        }

        [Fact]
        public void KillSwitchQuitsOnlyWhenThePageSaysKill()
        {
            // Binding port 0 lets the OS pick a free port; the listener is stopped so the HTTP
            // server can take that port.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var server = new HttpListener();
            server.Prefixes.Add($"http://127.0.0.1:{port}/");
            server.Start();
            var served = 0;
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var context = server.GetContext();
                        // Only the path "/kill" answers "kill them"; every other path gets
                        // "alive". Each reply increments `served`.
                        context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/kill" ? "kill them" : "alive"));
                        context.Response.Close();
                        Interlocked.Increment(ref served);
                    }
                }
                catch (HttpListenerException) {}
            }) { IsBackground = true }.Start();

            bool Play(string path)
            {
                Host.Load(() => new GameObject("Pile").AddComponent<Pile>().url = $"http://127.0.0.1:{port}{path}");
                var before = served;
                // Frames run until quit is requested, 100 frames after the first reply is counted,
                // or 5000 frames at most; the 2 ms sleep gives the server thread time to reply.
                for (int frame = 0, after = 0; frame < 5000 && after < 100 && !Engine.QuitRequested; frame++, after += served == before ? 0 : 1)
                {
                    Engine.Frame(0.02f);
                    Thread.Sleep(2);
                }
                return Engine.QuitRequested;
            }

            Assert.False(Play("/alive"));
            // The "/alive" page must not quit; the "/kill" page must.
            Assert.True(Play("/kill"));
            server.Stop();
        }
    }
}
