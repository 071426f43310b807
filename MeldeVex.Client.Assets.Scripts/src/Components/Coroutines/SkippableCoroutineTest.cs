/*
 * Runs a scripted skippable coroutine and shows its progress on screen. Each step writes a line
 * with the frame count and time into a text buffer, which OnGUI draws. The script covers plain
 * waits, nested skippable coroutines, a web download, a wait on a callback that a GUI button
 * fires, and a joiner over two coroutines running side by side. The "skip" button calls Skip on
 * the top-level handle stored in Start. The "Button!" button invokes the callback that
 * WaitForButtonPress captured.
 */
using System;
using System.Collections;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.Coroutines
{
    public class SkippableCoroutineTest : MonoBehaviour
    {
        #region Properties
        /// <summary>
        /// Null until Start runs, which is why OnGUI checks it before calling Skip.
        /// </summary>
        private SkippableCoroutine SkippableCoroutine { get; set; }
        /// <summary>
        /// Set by WaitForButtonPress and cleared after the GUI button invokes it, so each stored
        /// callback fires at most once.
        /// </summary>
        private Action ButtonPressed { get; set; }
        #endregion

        #region Private Variables
        /// <summary>
        /// Grows with every Log call and is never trimmed.
        /// </summary>
        private string _buffer = string.Empty;
        #endregion

        #region Unity Methods
        private void Start()
        {
            SkippableCoroutine = this.StartSkippableCoroutine(Co_Skippable());
        }
        #endregion

        #region Custom Methods
        private IEnumerator Co_Skippable()
        {
            yield return new WaitForSeconds(3f); // 0-3
            Log("0");
            yield return 0f;
            Log("1");
            yield return 0f;
            Log("2");
            yield return new WaitForSeconds(0f);
            Log("3");
            yield return new WaitForSeconds(0f);
            Log("4");
            yield return new WaitForSeconds(1f); // 3-4
            Log("5");

            // Co_SkippableInner runs as its own skippable coroutine and its handle is yielded; "6"
            // is logged only once this yield resumes.
            yield return this.StartSkippableCoroutine(Co_SkippableInner());
            Log("6");
            yield return new WaitForSeconds(2f);
            Log("7");
            yield return new WaitForSeconds(3f);
            Log("8");
            yield return new WaitForSeconds(3f);

            // The joiner's MoveNext stays true until both children report Finished. Joined2 has
            // six one-second waits against Joined1's four, so "9" follows the B branch's last
            // wait.
            yield return new SkippableCoroutineJoiner(
                    this.StartSkippableCoroutine(Co_SkippableJoined1()),
                    this.StartSkippableCoroutine(Co_SkippableJoined2())
                );
            Log("9");
        }

        private IEnumerator Co_SkippableInner()
        {
            yield return new WaitForSeconds(1f); // 0-1
            Log("5.0");
            yield return null;
            Log("5.1");
            yield return null;
            Log("5.2");
            yield return new WaitForSeconds(1f); // 1-2

            Log("Downloading...");
            var www = new WWW("https://content.example/locations-16/MeldeVex/Smartphone/GoogleCheckout/3.12.0/High/2-content.zip");
            // The log on the next line reports isDone, error and bytesDownloaded as they stand
            // when the yield resumes.
            yield return www;
            Log(string.Format("download done: {0}, error: {1}, data len: {2}", www.isDone, www.error, www.bytesDownloaded));
            Log("5.3");


            yield return this.StartSkippableCoroutine(Co_SkippableInnerSquared());

            yield return new WaitForSeconds(1f);
            Log("5.4");
            yield return new WaitForSeconds(1f);
            Log("5.5");
        }

        private IEnumerator Co_SkippableInnerSquared()
        {
            yield return new WaitForSeconds(1f); Log("5.3.0");
            yield return null; Log("5.3.1");
            yield return null; Log("5.3.2");
            yield return new WaitForSeconds(1f); Log("5.3.3");

            yield return new WaitForSeconds(1f);
            Log("Button press");
            // WaitForButtonPress only stores the callback it is handed; the "Button!" handler in
            // OnGUI is what calls it.
            yield return CoEx.YieldForCallback(this, WaitForButtonPress);


            Log("5.3.4");
            yield return new WaitForSeconds(1f); Log("5.3.5");
        }

        private IEnumerator Co_SkippableJoined1()
        {
            Log("8.1(A)");
            yield return new WaitForSeconds(1f);
            Log("8.2(A)");
            yield return new WaitForSeconds(1f);
            Log("8.3(A)");
            yield return new WaitForSeconds(1f);
            Log("8.4(A)");
            yield return new WaitForSeconds(1f);
        }

        private IEnumerator Co_SkippableJoined2()
        {
            Log("8.1(B)");
            yield return new WaitForSeconds(1f);
            Log("8.2(B)");
            yield return new WaitForSeconds(1f);
            Log("8.3(B)");
            yield return new WaitForSeconds(1f);
            Log("8.4(B)");
            yield return new WaitForSeconds(1f);
            Log("8.5(B)");
            yield return new WaitForSeconds(1f);
            Log("8.6(B)");
            yield return new WaitForSeconds(1f);
        }

        private void Log(string message)
        {
            // Each entry reads like "5.0 (120, 4.02s)": the message, then Time.frameCount, then
            // Time.time.
            _buffer += string.Format("{0} ({1}, {2}s)\n", message, Time.frameCount, Time.time);
        }

        private void WaitForButtonPress(Action buttonPressCallback)
        {
            ButtonPressed = buttonPressCallback;
        }
        #endregion

        #region GUI Methods
        private void OnGUI()
        {
            // The skip button fills the left half of a 30-pixel strip at the top; "Button!" fills
            // the right half.
            if (GUI.Button(new Rect(0, 0, Screen.width / 2, 30), "skip"))
            {
                if (SkippableCoroutine != null)
                {
                    SkippableCoroutine.Skip();
                }
            }

            if (GUI.Button(new Rect(Screen.width / 2, 0, Screen.width / 2, 30), "Button!"))
            {
                CoEx.SafeCall(ButtonPressed);
                // Clearing after the call makes later presses do nothing until WaitForButtonPress
                // stores a new callback.
                ButtonPressed = null;
            }

            // Drawn from y = 30, just below the two buttons.
            GUI.TextArea(new Rect(0, 30, Screen.width, Screen.height), _buffer);
        }
        #endregion
    }
}
