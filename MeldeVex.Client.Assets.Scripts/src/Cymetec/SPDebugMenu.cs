using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Cymetec
{
	/// <summary>
	/// Hidden debug overlay built at runtime on this object's Canvas; it stays hidden until four
	/// fingers touch the screen or the D key is held.
	/// </summary>
	public class SPDebugMenu : MonoBehaviour
	{
		private const string BTN_CLOSE = "CloseBtn";
		private const string BTN_UNITY_CRASH = "UnityCrash";
		private const string BTN_NATIVE_CRASH = "NativeCrash";
		private const string BTN_LOCAL_NOTIF = "LocalNotif";
		private Canvas canvas;
		private int yPosition = 10;
		
		private IEnumerator checkInputTriggerRoutine()
		{
			// Polls until the menu exists; the close button clears canvas and starts a new poll,
			// so only one menu is built at a time.
			while (canvas == null)
			{
				// Input is sampled only once every five seconds, so the gesture has to be held
				// when a check happens.
				if (Input.touchCount == 4 || Input.GetKey(KeyCode.D))
				{
					// This call passes a new enumerator rather than the running one, so it stops
					// nothing; the loop ends because CreateUI sets canvas.
					StopCoroutine(checkInputTriggerRoutine());
					CreateUI();
				}
				else
				{
					yield return new WaitForSeconds(5f);
				}
			}
			yield break;
		}

		private void Start()
		{
			// place element in the right layer
			gameObject.layer = LayerMask.NameToLayer("UI");
			
			// begin listening for 4 finger touch to be triggered.
			StartCoroutine(checkInputTriggerRoutine());
		}
		
		private void CreateUI()
		{
			// get the canvas reference
			canvas = gameObject.GetComponent<Canvas>();
			// Overlay mode draws the menu above every camera, whatever the scene setup.
			canvas.renderMode = RenderMode.ScreenSpaceOverlay;
			
			// create top panel
			GameObject panel = CreatePanel();
			
			// add heading text
			AddText("HeadingText", "Cymetec SDK Debug Menu", panel, true);
			
			// add version text
			AddText("VersionText", "Version: 2.8.3", panel);
			
			// add device token
			AddText("DeviceTokenText", "Device token: " + CymetecPlatform.Instance.DeviceToken, panel);
			
			// add exit button
			RectTransform btnClose = AddButton(BTN_CLOSE, "X", panel, 50, 50, new Color32(0x00, 0x44, 0x11, 0xFF), 30);
			// Pins the close button to the top-right corner, inset 5 units from the top and from
			// the right, at 50 by 50.
			btnClose.anchorMax = new Vector2(1f, 1f);
			btnClose.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 5f, 50f);
			btnClose.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 5f, 50f);
			
			// add unity exception btn
			RectTransform btnUnityCrash = AddButton(BTN_UNITY_CRASH, "Force C# Exception", panel, 200, 50, new Color32(0x3f, 0x24, 0x00, 0xFF));
			btnUnityCrash.anchorMin = new Vector2(0f, 1f);
			// yPosition has been moved past the three text rows by this point (10 + 3 × 30 = 100),
			// so all buttons share one row below the text.
			btnUnityCrash.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, yPosition, 50f);
			// Left insets step by 210 (10, 220, 430), which is a 200-wide button plus a 10 gap.
			btnUnityCrash.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 10f, 200f);
			
			// add native exeption btn
			RectTransform btnNativeCrash = AddButton(BTN_NATIVE_CRASH, "Force Native Crash", panel, 200, 50, new Color32(0x44, 0x00, 0x00, 0xFF));
			btnNativeCrash.anchorMin = new Vector2(0f, 1f);
			btnNativeCrash.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, yPosition, 50f);
			btnNativeCrash.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 220f, 200f);
			
			// add local notification btn
			RectTransform btn2 = AddButton(BTN_LOCAL_NOTIF, "Schedule Local notif", panel, 200, 50, new Color32(0x0a, 0x0a, 0x3c, 0xff));
			btn2.anchorMin = new Vector2(0f, 1f);
			btn2.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, yPosition, 50f);
			btn2.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 430f, 200f);
		}

		private GameObject CreatePanel()
		{
			// create empty gameobject with components
			GameObject panel = new GameObject("Panel", new Type[] { typeof(RectTransform), typeof(Image) });
			
			// attach to canvas transform
			panel.transform.SetParent(transform);
			
			// put panel in the correct layer
			panel.layer = LayerMask.NameToLayer("UI");
			
			// apply transparancy
			Image image = panel.GetComponent<Image>();
			// Black at 90% opacity keeps the white text readable over the game.
			image.color = new Color(0f, 0f, 0f, 0.9f);
			
			// set the anchors to top left
			RectTransform rectTransform = panel.GetComponent<RectTransform>();
			rectTransform.anchorMin = new Vector2(0f, 1f);
			rectTransform.anchorMax = new Vector2(1f, 1f);
			// These offsets are set again by the SetInsetAndSizeFromParentEdge call below, which
			// fixes the panel at 160 tall against the top edge.
			rectTransform.offsetMin = new Vector2(0f, 1f);
			rectTransform.offsetMax = new Vector2(1f, 1f);
			rectTransform.pivot = new Vector2(1f, 1f);
			
			// set the size of the panel
			rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0f, 160f);
			
			// return the panel
			return panel;
		}
		
		/// <summary>
		/// Adds one white text row at the current yPosition and moves yPosition down by 30 (25 of
		/// height plus 5 of gap), so the order of calls decides the order of rows.
		/// </summary>
		private void AddText(string gameObjectName, string textValue, GameObject parent, bool bolded = false)
		{
			// create empty gameobject to host text
			GameObject text = new GameObject(gameObjectName, new Type[] { typeof(RectTransform), typeof(Text) });
			
			// set parent
			text.transform.SetParent(parent.transform);
			
			// put text in the correct layer
			text.layer = LayerMask.NameToLayer("UI");
			
			// set the text value
			Text txtComponent = text.GetComponent<Text>();
			txtComponent.text = textValue;
			txtComponent.fontSize = 20;
			txtComponent.font = Font.CreateDynamicFontFromOSFont("Ariel", 20);
			txtComponent.color = Color.white;
			if (bolded)
			{
				txtComponent.fontStyle = FontStyle.Bold;
			}

			// get rect transform
			RectTransform rectTransform = text.GetComponent<RectTransform>();

			// set the anchors to top left
			rectTransform.anchorMin = new Vector2(0f, 1f);
			rectTransform.anchorMax = new Vector2(1f, 1f);
			rectTransform.offsetMin = new Vector2(0f, 1f);
			rectTransform.offsetMax = new Vector2(1f, 1f);
			
			// set the size of the text part
			rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, yPosition, 25f);
			// The width is the screen width in pixels, so a long line can run past the panel's
			// right side.
			rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 10f, Screen.width);
			
			yPosition += 30;
		}
		
		private RectTransform AddButton(string gameObjectName, string btnLabel, GameObject parent, int btnWidth, int btnHeight, Color32 backgroundColor, int fontSize = 16)
		{
			// create empty gameobject to host button
			GameObject button = new GameObject(gameObjectName, new Type[] { typeof(RectTransform), typeof(Button), typeof(Image) });
			
			// set parent
			button.transform.SetParent(parent.transform);
			
			// put button in the correct layer
			button.layer = LayerMask.NameToLayer("UI");
			
			// set button callback
			Button btn = button.GetComponent<Button>();
			// Only the button's name goes to the handler, so each name must match one of the BTN_
			// constants there.
			btn.onClick.AddListener(() => { OnBtnTrigger(gameObjectName); });
			
			// swap the button style to color tint
			btn.transition = Selectable.Transition.ColorTint;
			
			// change the pressed color to be slightly faded
			var colors = btn.colors;
			// btn.colors gives a copy, so the edited copy has to be assigned back before it takes
			// effect.
			Color pressedColor = btn.colors.pressedColor;
			pressedColor.a = 0.6f;
			colors.pressedColor = pressedColor;
			btn.colors = colors;
			
			// create the text object
			GameObject text = new GameObject("Text", new Type[] { typeof(RectTransform), typeof(Text) });

			// set parent
			text.transform.SetParent(button.transform);

			// put the text in the correct layer
			text.layer = LayerMask.NameToLayer("UI");

			// set the text value
			Text txtComponent = button.GetComponentInChildren<Text>();
			// The label is created just above, so GetComponentInChildren finds it as the button's
			// only child Text.
			txtComponent.font = Font.CreateDynamicFontFromOSFont("Ariel", 20);
			txtComponent.fontSize = fontSize;
			txtComponent.alignment = TextAnchor.MiddleCenter;
			txtComponent.text = btnLabel;
			txtComponent.color = Color.white;

			// get text rect transform
			RectTransform txtTransform = txtComponent.GetComponent<RectTransform>();
			
			// set the anchors to top left
			txtTransform.anchorMin = new Vector2(0f, 1f);
			txtTransform.anchorMax = new Vector2(1f, 1f);
			txtTransform.offsetMin = new Vector2(0f, 1f);
			txtTransform.offsetMax = new Vector2(1f, 1f);

			// set the size of the text part
			txtTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0f, btnHeight);
			txtTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0f, btnWidth);
			
			// apply transparancy
			Image image = button.GetComponent<Image>();
			// This image is also the target graphic, so the colour tint transitions act on this
			// background colour.
			image.color = backgroundColor;
			
			// assoicate image with the button for button states
			btn.targetGraphic = image;
			
			// return transform
			return button.GetComponent<RectTransform>();
		}

		/// <summary>
		/// Runs the action for the button whose name was captured by AddButton.
		/// </summary>
		private void OnBtnTrigger(string btnName)
		{
			switch (btnName)
			{
				case BTN_CLOSE:
					// Destroying the children takes effect at frame end; resetting canvas and
					// yPosition lets the next gesture build a fresh menu starting at row 10.
					foreach(Transform ch in this.transform) 
					{
            			GameObject.Destroy(ch.gameObject);
        			}
					canvas = null;
					yPosition = 10;
					StartCoroutine(checkInputTriggerRoutine());
					break;
				case BTN_UNITY_CRASH:
					string crash = null;
					// Calling a method on a null string throws a NullReferenceException, which
					// raises a managed exception on purpose.
					crash = crash.ToLower();//force a crash
					break;
				case BTN_NATIVE_CRASH:
					ErrorReporterManager.CauseAndroidOutOfRangeException();
					break;
				case BTN_LOCAL_NOTIF:
					// Schedules a test notification, passing 5 as its delay value.
					CymetecPlatform.Instance.ScheduleLocalPushNotification("Local notif from Cymetec Debug Menu", 5);
					break;
			}
		}
	}
}
