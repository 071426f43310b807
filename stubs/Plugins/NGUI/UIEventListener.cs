// Stand-in for NGUI's UIEventListener, UIEventTrigger and UICamera (the NGUI UI library). No touches are read from a
// screen here: an event is sent with UICamera.Notify (or GameObject.SendMessage), which calls the object's OnClick,
// OnPress and the like; these components pass it on to the game's delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	void OnClick() { if (onClick != null) onClick(gameObject); }

	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	/// <summary>The object's listener, added when it has none.</summary>
	public static UIEventListener Get(GameObject go)
	{
		var listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onDragOver = new List<EventDelegate>();

	void OnPress(bool pressed)
	{
		EventDelegate.Execute(pressed ? onPress : onRelease);
	}

	void OnDragOver(GameObject go)
	{
		EventDelegate.Execute(onDragOver);
	}
}

public class UICamera : MonoBehaviour
{
	/// <summary>Also receives every event sent to any object.</summary>
	public static GameObject genericEventHandler;

	/// <summary>The object under the touch or mouse; set by whoever sends the events.</summary>
	public static GameObject hoveredObject;

	/// <summary>Sends the event to the object's behaviours and to the generic event handler.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
			if (genericEventHandler != null && genericEventHandler != go)
			{
				genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
