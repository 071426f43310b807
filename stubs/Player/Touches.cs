// Stand-in for the touch screen of the Unity player: a person's touches, read as commands on standard input.
//   list               what is on screen: each open view with its buttons and inputs (numbered) and its labels
//                      (the board's tiles: a letter not yet revealed reads _; a tile a hint may pick is a button)
//   click N|NAME       touches a button (its number in the last list, its object's name or its text): pressed,
//                      released and clicked through NGUI's UICamera.Notify, as a touch is sent
//   type N|NAME TEXT   types TEXT into an input
//   drag NAME PIXELS   drags a finger on the object named (a part of an open view, as the map's touch area) from the
//                      screen's centre PIXELS up (down when negative): pressed, moved and lifted over the next frames
//   wait [SECONDS]     lets the game run before the next command (1 second when not given)
//   chat ACTION [TEXT] an action on the phone's chat screen while the game has it open (NativeChat): send TEXT (a
//                      message written and sent), more (earlier messages), clear, block (the recipient), close
//   quit               ends the game, as the end of the input does
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using MeldeVex.Client.Assets.Scripts.Components.Board;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using UnityEngine;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;

namespace Player
{
    public static class Touches
    {
        /// <summary>Something on screen: a button, an input or a label, in an open view.</summary>
        public sealed class Thing
        {
            public string View, Kind, Text;
            public GameObject Object;
        }

        /// <summary>The buttons and inputs of the last list, by number.</summary>
        private static List<GameObject> s_Numbered = new List<GameObject>();

        /// <summary>Reads commands until quit or the end of the input; each runs on the main thread at the start of a frame.</summary>
        internal static void ReadCommands()
        {
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(new[] { ' ' }, 2);
                if (words[0] == "wait")
                {
                    Thread.Sleep(TimeSpan.FromSeconds(words.Length > 1 && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var s) ? s : 1));
                    continue;
                }
                var done = new ManualResetEventSlim();
                Engine.Post(() => { try { Execute(line); } finally { done.Set(); } });
                while (!done.Wait(100)) if (Engine.QuitRequested) return;
            }
            Engine.Post(Application.Quit);
        }

        /// <summary>Runs one command (other than wait) and prints what it did.</summary>
        public static void Execute(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 3);
            if (words[0] == "") return;
            if (words[0] == "list") List();
            else if (words[0] == "quit") Application.Quit();
            else if (words[0] == "click" && words.Length > 1)
            {
                var button = Find("button", line.Trim().Substring(5).Trim());
                if (button != null) Click(button);
            }
            else if (words[0] == "type" && words.Length > 1)
            {
                var input = Find("input", words[1]);
                if (input != null) input.GetComponent<UIInput>().value = words.Length > 2 ? words[2] : "";
            }
            else if (words[0] == "drag" && words.Length > 2 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var pixels))
            {
                var part = Object.FindObjectsOfType<View>().SelectMany(v => v.GetComponentsInChildren<Transform>()).FirstOrDefault(t => t.name == words[1]);
                if (part != null) Drag(part.gameObject, pixels);
                else Console.WriteLine("no " + words[1] + " on screen");
            }
            else if (words[0] == "chat" && words.Length > 1) NativeChat.Act(words[1], words.Length > 2 ? words[2] : "");
            else Console.WriteLine("commands: list | click N|NAME | type N|NAME TEXT | drag NAME PIXELS | chat ACTION [TEXT] | wait [SECONDS] | quit");
        }

        /// <summary>
        /// Drags a finger on the object from the screen's centre, pixels up: down and pressed now, moved over the next ten
        /// frames, held still for ten (as a finger that stops before it lifts) and lifted.
        /// </summary>
        public static void Drag(GameObject target, float pixels) => new GameObject("Finger").AddComponent<Finger>().Begin(target, pixels / 10);

        private sealed class Finger : MonoBehaviour
        {
            private GameObject _target;
            private float _step;
            private int _frames;

            internal void Begin(GameObject target, float step)
            {
                _target = target;
                _step = step;
                Engine.Touches.Add(new Touch { position = new Vector2(Screen.width / 2f, Screen.height / 2f), phase = TouchPhase.Began });
                UICamera.hoveredObject = target;
                UICamera.Notify(target, "OnPress", true);
            }

            private void Update()
            {
                var touch = Engine.Touches[0];
                if (++_frames <= 20)
                {
                    if (_frames <= 10) touch.position += new Vector2(0, _step);
                    touch.phase = _frames <= 10 ? TouchPhase.Moved : TouchPhase.Stationary;
                    Engine.Touches[0] = touch;
                    return;
                }
                Engine.Touches.Clear();
                UICamera.Notify(_target, "OnPress", false);
                Destroy(gameObject);
            }
        }

        /// <summary>Touches the object as a finger would: pressed, released, clicked.</summary>
        public static void Click(GameObject target)
        {
            UICamera.hoveredObject = target;
            UICamera.Notify(target, "OnPress", true);
            UICamera.Notify(target, "OnPress", false);
            UICamera.Notify(target, "OnClick", null);
        }

        /// <summary>The buttons, inputs and labels of each open view (those of a view inside it are its own).</summary>
        public static List<Thing> OnScreen()
        {
            var things = new List<Thing>();
            foreach (var view in Object.FindObjectsOfType<View>()) Collect(view.transform, view.GetType().Name, things);
            return things;
        }

        private static void Collect(Transform parent, string view, List<Thing> things)
        {
            foreach (Transform child in parent)
            {
                var go = child.gameObject;
                if (!go.activeInHierarchy || go.GetComponent<View>() != null) continue;
                // GetComponents, not GetComponent: a blank placeholder would make the component asked for.
                var input = go.GetComponents<UIInput>().FirstOrDefault();
                if (input != null)
                {
                    things.Add(new Thing { View = view, Kind = "input", Object = go, Text = input.value });
                    continue;
                }
                if (TakesClicks(go))
                {
                    var text = go.GetComponentsInChildren<UILabel>().Select(l => l.text).FirstOrDefault(t => t != "");
                    things.Add(new Thing { View = view, Kind = "button", Object = go, Text = text ?? "" });
                    continue;
                }
                // A board tile shows its letter once revealed, a blank before; one the board lets a finger pick (a hint's
                // tile) takes touches through its OnPress, and is listed as a button.
                var tile = go.GetComponents<BoardTile>().FirstOrDefault();
                if (tile != null)
                {
                    things.Add(new Thing { View = view, Kind = tile.CanTouch ? "button" : "label", Object = go, Text = tile.IsLetterVisible ? tile.Text : "_" });
                    continue;
                }
                var label = go.GetComponents<UILabel>().FirstOrDefault();
                if (label != null && label.text != "") things.Add(new Thing { View = view, Kind = "label", Object = go, Text = label.text });
                Collect(child, view, things);
            }
        }

        /// <summary>Whether a touch's OnClick reaches a handler on the object.</summary>
        private static bool TakesClicks(GameObject go)
        {
            foreach (var behaviour in go.GetComponents<MonoBehaviour>())
            {
                if (behaviour is UIEventListener listener)
                {
                    if (listener.onClick != null) return true;
                    continue;
                }
                for (var t = behaviour.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    if (t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Any(m => m.Name == "OnClick" && m.GetParameters().Length <= 1)) return true;
            }
            return false;
        }

        private static void List()
        {
            var things = OnScreen();
            s_Numbered = things.Where(t => t.Kind != "label").Select(t => t.Object).ToList();
            var views = Object.FindObjectsOfType<View>().Select(v => v.GetType().Name).Distinct().ToList();
            if (views.Count == 0) Console.WriteLine("(no view open)");
            foreach (var view in views)
            {
                Console.WriteLine(view);
                foreach (var t in things.Where(t => t.View == view))
                {
                    var number = t.Kind == "label" ? "   " : $"[{s_Numbered.IndexOf(t.Object) + 1}]";
                    Console.WriteLine($"  {number} {t.Kind} {t.Object.name} \"{t.Text.Replace("\n", "\\n")}\"");
                }
            }
            NativeChat.List();
        }

        /// <summary>The button or input on screen named by its number in the last list, its object's name or its text.</summary>
        private static GameObject Find(string kind, string name)
        {
            GameObject found = null;
            if (int.TryParse(name, out var n))
            {
                if (n >= 1 && n <= s_Numbered.Count && s_Numbered[n - 1] != null && s_Numbered[n - 1].activeInHierarchy) found = s_Numbered[n - 1];
            }
            else
            {
                var things = OnScreen().Where(t => t.Kind == kind).ToList();
                found = (things.FirstOrDefault(t => string.Equals(t.Object.name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(t.Text, name, StringComparison.OrdinalIgnoreCase))
                         ?? things.FirstOrDefault(t => t.Text.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0))?.Object;
            }
            if (found != null && (kind == "input") != found.GetComponents<UIInput>().Any()) found = null;
            Console.WriteLine(found == null ? $"no {kind} {name} on screen" : $"{kind} {found.name}");
            return found;
        }
    }
}
