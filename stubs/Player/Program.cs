// Stand-in for the Unity player: its part in starting the game. No scene files ship here, so each scene in the
// engine stand-in's scene table is built from what the game's code finds in it; the player loads the first scene
// and runs the frame loop. What the game logs reaches the console through the engine stand-in's Debug; the player
// adds a line for each GameManager state and each view that opens or closes, and takes a person's touches as
// commands on standard input (Touches).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using MeldeVex.Client.Assets.Scripts.Components.Keyboard;
using MeldeVex.Client.Assets.Scripts.Components.MatchMaking;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.PlayerUI;
using MeldeVex.Client.Assets.Scripts.Components.Preloader;
using MeldeVex.Client.Assets.Scripts.Components.Select;
using MeldeVex.Client.Assets.Scripts.Components.Summaries;
using MeldeVex.Client.Assets.Scripts.Components.Wheel;
using MeldeVex.Client.Assets.Scripts.Controls.Generic;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using UnityEngine.StandIn;
using UnityEngine;

namespace Player
{
    public static partial class Program
    {
        public static int Main(string[] args)
        {
            Start();
            new Thread(Touches.ReadCommands) { IsBackground = true }.Start();
            Engine.Run();
            return 0;
        }

        /// <summary>Fills the scene table, sets the watcher going and loads the first scene.</summary>
        public static void Start()
        {
            PresentDevice();
            ConfigureCymetecPlatform();
            Engine.Scenes["Preloader"] = () => new GameObject("Preloader").AddComponent<LoadStartScene>();
            Engine.Scenes["Start"] = BuildStartScene;
            Engine.Scenes["Tutorial"] = BuildStartScene;
            // The one view prefab named apart from its view: the player header's and the box-open moment's diamond
            // counters load "DiamondCounterView" for an InventoryCounterViewController, whose view it holds.
            Engine.Prefabs["Views/DiamondCounterView"] = typeof(InventoryCounterView);
            SeatRoundPlayersView();
            KeyHeaderCounters();
            DescribeMapIntroOverlay();
            DescribeMap();
            DescribeWheel();
            DescribeKeyboard();
            DescribeSelectMenu();
            DescribeStore();
            DescribeTournaments();
            DescribeSocial();
            DescribeProfile();
            DescribeCrafting();
            DescribeShow();
            DescribeBonusRound();
            // Each tutorial prompt's arrow plays its own intro, and its background takes touches.
            Engine.PrefabContents[typeof(View).Assembly.GetType("MeldeVex.Client.Assets.Scripts.Components.Rounds.Tutorial.TutorialPromptView")] = prompt =>
            {
                ((Component)Field(prompt, "_arrow")).gameObject.AddComponent<UIAnimation>();
                ((Component)Field(prompt, "_background")).gameObject.AddComponent<BoxCollider>();
            };
            Object.DontDestroyOnLoad(new GameObject("Player").AddComponent<Watcher>());
            Engine.LoadScene("Preloader");
        }

        /// <summary>
        /// The round's player panel prefab holds a slot for each seat of a round (three), where the players' frames go,
        /// and a player's frame a clip for each seat, as matchmaking and the show's summary hold a slot for each
        /// player's avatar; a blank placeholder's lists of them would be empty.
        /// </summary>
        private static void SeatRoundPlayersView()
        {
            var seats = Seat(Resources.Load<GameObject>("Views/RoundPlayersUIView").GetComponent<RoundPlayersUIView>(), "_animationParents");
            // Matchmaking and the show's summary place each player's avatar in a slot of their own.
            Engine.PrefabContents[typeof(MatchMakingView)] = view => Seat(view, "_playerSpawnContainers");
            Engine.PrefabContents[typeof(ShowSummaryView)] = view => Seat(view, "_playerResultsParents");
            // A player's frame holds an intro clip for each seat, in each way the panel shows.
            var frame = Resources.Load<GameObject>("Views/RoundPlayerFrameUIView").GetComponent<RoundPlayerFrameUIView>();
            foreach (var intros in new[] { "_playerIntros", "_playerTossUpIntros", "_playerSocialIntros" })
                typeof(RoundPlayerFrameUIView).GetField(intros, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(frame, seats.Select(seat => new AnimationClip { name = intros + seat.name }).ToList());
        }

        /// <summary>
        /// Each inventory counter prefab names the commodity it shows: the ticket counter the tickets ("Energy", the key its
        /// controller also looks up by name), the diamond counter the diamonds ("Diamonds", the key the header's controller
        /// gives its diamond counter when it animates or places it); both keys are those of the commodities manifest.
        /// </summary>
        private static void KeyHeaderCounters()
        {
            var key = typeof(InventoryCounterView).GetField("_commodityKey", BindingFlags.Instance | BindingFlags.NonPublic);
            key.SetValue(Resources.Load<GameObject>("Views/TicketCounterView").GetComponent<TicketCounterView>(), "Energy");
            key.SetValue(Resources.Load<GameObject>("Views/DiamondCounterView").GetComponent<InventoryCounterView>(), "Diamonds");
        }

        /// <summary>
        /// The world tour map's intro overlay (the map view's _introOverlayPrefab): a panel whose timeline plays one clip,
        /// clouds closing over the screen and parting again; where they cover it, the clip's event CloudCoverTrigger
        /// reaches the overlay's CloudTrigger, which ends the launch curtain beneath.
        /// </summary>
        private static void DescribeMapIntroOverlay()
        {
            var map = Resources.Load<GameObject>("Views/WorldTourMenuUIView").GetComponent<MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu.WorldTourMenuUIView>();
            var overlay = ((Transform)map.GetType().GetField("_introOverlayPrefab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(map)).gameObject;
            overlay.AddComponent<UIPanel>();
            overlay.AddComponent<MeldeVex.Client.Assets.Scripts.Components.ScreenTransitions.CloudTrigger>();
            var clouds = new AnimationClip { name = "IntroClouds", length = 1f };
            clouds.AddEvent(new UnityEngine.AnimationEvent { time = 0.5f, functionName = "CloudCoverTrigger" });
            var cloudsPlay = new MeldeVex.Client.Assets.Scripts.Utilities.TimelineAnimation.Models.AnimationEvent
            {
                StartTime = 0f,
                EventType = MeldeVex.Client.Assets.Scripts.Utilities.TimelineAnimation.Models.AnimationEventType.LegacyAnimation,
                AnimationClip = clouds
            };
            overlay.AddComponent<MeldeVex.Client.Assets.Scripts.Utilities.TimelineAnimation.Models.AnimationTimeline>().Tracks =
                new List<MeldeVex.Client.Assets.Scripts.Utilities.TimelineAnimation.Models.AnimationTrack>
                {
                    new MeldeVex.Client.Assets.Scripts.Utilities.TimelineAnimation.Models.AnimationTrack
                    {
                        TrackName = "Clouds", Owner = overlay, Animation = overlay.AddComponent<Animation>(),
                        AnimationEvents = new List<MeldeVex.Client.Assets.Scripts.Utilities.TimelineAnimation.Models.AnimationEvent> { cloudsPlay }
                    }
                };
        }

        /// <summary>Fills the view's list of seat slots with one slot for each seat of a show (three).</summary>
        private static List<Transform> Seat(Component view, string slots)
        {
            var seats = new List<Transform>();
            for (int i = 0; i < 3; i++)
            {
                var seat = new GameObject("Seat" + i).transform;
                seat.SetParent(view.transform, false);
                seats.Add(seat);
            }
            view.GetType().GetField(slots, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, seats);
            return seats;
        }

        /// <summary>
        /// The wheel view prefab holds a colour for each slice colour (blank art: white), as does the bots' turn panel;
        /// its ticker holds the WheelTicker with its renderer; the standard wheel model's base holds the body the wheel
        /// turns on.
        /// </summary>
        private static void DescribeWheel()
        {
            var view = Resources.Load<GameObject>("Views/WheelView").GetComponent<WheelView>();
            var colors = (ColorDefinitionCollection)Field(view, "_colorDefinitionCollection");
            colors.ColorDefinitions = System.Enum.GetValues(typeof(SliceColor)).Cast<SliceColor>()
                .Select(c => new ColorDefinition { ColorType = c, InnerColor = Color.white, OuterColor = Color.white }).ToList();
            // The bots' turn panel shows a money wedge in the same colours.
            var botTurn = Resources.Load<GameObject>("Views/BotTurnView").GetComponent<View>();
            botTurn.GetType().GetField("_wheelSliceColors", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(botTurn, colors);
            // Its guessed letter plays its own intro.
            ((Component)Field(botTurn, "_letterGuessedLabel")).gameObject.AddComponent<UIAnimation>();
            // The wheel model and the ticker tilt together in the models root; the ticker stands at the wheel's rim, ahead of
            // its hub, where the slice under it is the one the wheel lands on.
            var modelsRoot = (Transform)Field(view, "_wheelModelsRoot");
            ((Transform)Field(view, "_wheelModelParent")).SetParent(modelsRoot, false);
            var tickerTransform = (Transform)Field(view, "_tickerTransform");
            tickerTransform.SetParent(modelsRoot, false);
            tickerTransform.localPosition = new Vector3(0, 0, 5.47f);
            var ticker = tickerTransform.gameObject.AddComponent<WheelTicker>();
            typeof(WheelTicker).GetField("_wheelView", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ticker, view);
            var tickerRenderer = new GameObject("Ticker", typeof(MeshRenderer), typeof(MeshFilter));
            tickerRenderer.transform.SetParent(ticker.transform, false);
            tickerRenderer.GetComponent<MeshFilter>().sharedMesh = new Mesh();
            typeof(WheelTicker).GetField("_tickerRenderer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ticker, tickerRenderer.GetComponent<MeshRenderer>());
            // A slice's money label draws its text on its own renderer.
            var label = (Component)Field(Field(Field(view, "_wheelSliceFactory"), "_defaultSliceObjectPrefab"), "_moneyLabel");
            label.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            Resources.Load<WheelModelSetup>("Wheels/StandardWheel").BaseTransform.gameObject.AddComponent<Rigidbody>();
        }

        /// <summary>
        /// The select menu plays its own animation; its buttons each sit in the animation that shows them, have labels
        /// naming their actions and are touched through their colliders. Each button's animation plays its clips on its
        /// own object's Animation, and its intro clip turns its button on: the menu hides every button as it wakes, and
        /// the intros show the available ones (a curve on the button's active state, its path under the animation's
        /// object its name). The clips' names and half-second length are placeholders: no art ships.
        /// </summary>
        private static void DescribeSelectMenu()
        {
            var select = Resources.Load<GameObject>("Views/SelectView").GetComponent<SelectView>();
            select.gameObject.AddComponent<UIAnimation>();
            foreach (var action in new[] { "_solve", "_spin", "_vowel", "_pass", "_hint" })
            {
                var button = (SelectButton)Field(select, action + "Button");
                // Each button's label, on the button, names its action.
                var label = (UILabel)Field(button, "_buttonLabel");
                label.text = action == "_vowel" ? "BUY A VOWEL" : action.Substring(1).ToUpperInvariant();
                label.transform.SetParent(((Component)Field(button, "_button")).transform, false);
                var anim = (UIAnimation)Field(select, action + "Anim");
                button.transform.SetParent(anim.transform, false);
                foreach (var touch in new[] { "_button", "_disabledButton" })
                    ((Component)Field(button, touch)).gameObject.AddComponent<BoxCollider>();
                typeof(BaseAnimation).GetField("_targetAnim", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(anim, anim.GetComponent<Animation>());
                anim.Intro.length = 0.5f;
                anim.Intro.SetCurve(button.name, typeof(GameObject), "m_IsActive", new AnimationCurve(new Keyframe(0f, 1f)));
            }
        }

        /// <summary>
        /// The letter keyboard holds a key for each letter of its layout, in the layout's order, a submit key and solve and
        /// pass buttons; touches a little off the keys land in its forgiving zone.
        /// </summary>
        private static void DescribeKeyboard()
        {
            var keyboard = Resources.Load<GameObject>("Views/KeyboardView").GetComponent<KeyboardView>();
            ((Transform)Field(keyboard, "_forgivingZone")).gameObject.AddComponent<BoxCollider>();
            var key = KeyButton(Resources.Load<GameObject>("Keyboard/KeyboardLabelButton"), typeof(KeyboardLabelButton));
            var keys = (Transform)Field(keyboard, "_buttonParent");
            foreach (var letter in KeyboardModel.QwertyLayout)
                Object.Instantiate(key, keys).name = "Key " + letter;
            KeyButton(((Component)Field(keyboard, "_submitButtonWidget")).gameObject, typeof(KeyboardSpriteButton));
            // Its solve and pass buttons call the keyboard's handlers for them.
            foreach (var (widget, handler, text) in new[] { ("_solveButtonWidget", "OnSolveButtonPressed", "SOLVE"), ("_passButtonWidget", "OnPassButtonPressed", "PASS") })
            {
                var button = ((Component)Field(keyboard, widget)).gameObject;
                button.AddComponent<BoxCollider>();
                button.AddComponent<UIButton>().onClick.Add(new EventDelegate(keyboard, handler));
                new GameObject("Label", typeof(UILabel)).transform.SetParent(button.transform, false);
                button.GetComponentInChildren<UILabel>().text = text;
            }
        }

        /// <summary>A keyboard key: a button that colours its own background sprite.</summary>
        private static Component KeyButton(GameObject key, System.Type type)
        {
            var button = key.GetComponent(type) ?? key.AddComponent(type);
            var touch = key.GetComponent<UIButton>();
            touch.tweenTarget = key;
            if (key.GetComponent<UISprite>() == null) key.AddComponent<UISprite>();
            typeof(GenericUiButton<char>).GetField("_button", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(button, touch);
            return button;
        }

        private static object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        /// <summary>
        /// The game is written for an Android phone: the player presents one, with the engine's Android system string
        /// and the answers of the game's Java plugin drawn from this machine (the app's version, the model, the locale).
        /// </summary>
        private static void PresentDevice()
        {
            Device.OperatingSystem = "Android OS 9 / API-28";
            const string nativeInfo = "com.cymetec.unity.AndroidNativeInfo.";
            Device.JavaAnswers[nativeInfo + "getAppVersionName"] = Application.version;
            Device.JavaAnswers[nativeInfo + "getDeviceModel"] = SystemInfo.deviceModel;
            Device.JavaAnswers[nativeInfo + "getLocale"] = "en_US";
        }

        /// <summary>The Start and Tutorial scenes: the objects UIService finds by name, the preload container, and the app object.</summary>
        private static void BuildStartScene()
        {
            var root3D = new GameObject("_3D Root");
            new GameObject("3D Camera", typeof(Camera)).transform.SetParent(root3D.transform, false);
            // The UI camera holds the UI root: UIService puts the views under the root and finds the one a back key
            // reaches among the camera's children.
            var uiRoot = new GameObject("_UI Root", typeof(UIRoot), typeof(UIPanel));
            uiRoot.transform.SetParent(new GameObject("UI Camera", typeof(Camera)).transform, false);

            // The scene holds no preloaded objects: its list is empty.
            var preload = new GameObject("PreloadContainer").AddComponent<PreloadContainer>();
            typeof(PreloadContainer).GetField("_preloadedObjects", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(preload, new List<GameObject>());

            // BackgroundWork first: AppManager's Awake looks for it on its own object.
            var app = new GameObject("AppManager");
            app.AddComponent<BackgroundWork>();
            app.AddComponent<AppManager>();
        }

        /// <summary>GameManager's state (null before the app object has started it).</summary>
        public static string GameState => AppManager.Instance == null ? null : (string)CurrentState.GetValue(GameManager.Instance);

        private static readonly PropertyInfo CurrentState = typeof(StateManager).GetProperty("CurrentState", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>Prints each GameManager state and each view that opens or closes, once a frame.</summary>
        private class Watcher : MonoBehaviour
        {
            private string _state;
            private Dictionary<int, string> _views = new Dictionary<int, string>();

            private void LateUpdate()
            {
                var state = GameState;
                if (state != _state) System.Console.WriteLine($"== state {_state = state}");

                var views = Object.FindObjectsOfType<View>().ToDictionary(v => v.GetInstanceID(), v => v.GetType().Name);
                foreach (var v in views.Where(v => !_views.ContainsKey(v.Key))) System.Console.WriteLine($"== view {v.Value} opened");
                foreach (var v in _views.Where(v => !views.ContainsKey(v.Key))) System.Console.WriteLine($"== view {v.Value} closed");
                _views = views;
            }
        }
    }
}
