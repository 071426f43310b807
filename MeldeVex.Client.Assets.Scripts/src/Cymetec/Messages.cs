/*
 * Builds and routes named messages between Unity and a native Android bridge. SPMessageArgs
 * collects parameter descriptors, each a name, a type tag and a default value, into one JSON
 * array. SPMessages is a single shared instance that keeps one callback per message name and sends
 * the name and serialized args to the native MessageBridge. When the native side later sends JSON
 * back, DispatchMessage turns it into a string dictionary and calls the receiver found under its
 * "_messageName" value. A name must be registered before anything is dispatched for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Cymetec
{
	public class SPMessageArgs
	{
		/// <summary>
		/// Each add call appends one descriptor object, so the array keeps the order of the calls.
		/// </summary>
		private Cymetec_SimpleJSON.JSONArray arr;
		
		public SPMessageArgs()
		{
			this.arr = new Cymetec_SimpleJSON.JSONArray();
		}
		
		public void addNumber(string name, double defaultVal)
		{
			Cymetec_SimpleJSON.JSONClass obj = new Cymetec_SimpleJSON.JSONClass();
			obj.Add("name", name);
			obj.Add("type", "number");
			obj.Add("value", new Cymetec_SimpleJSON.JSONData(defaultVal));
			arr.Add(obj);
		}
		
		/// <summary>
		/// Uses the same "number" type tag as the double overload, so the descriptor does not show
		/// whether the default was int or double.
		/// </summary>
		public void addNumber(string name, int defaultVal)
		{
			Cymetec_SimpleJSON.JSONClass obj = new Cymetec_SimpleJSON.JSONClass();
			obj.Add("name", name);
			obj.Add("type", "number");
			obj.Add("value", new Cymetec_SimpleJSON.JSONData(defaultVal));
			arr.Add(obj);
		}

		public void addString(string name, string defaultVal)
	   {
		   Cymetec_SimpleJSON.JSONClass obj = new Cymetec_SimpleJSON.JSONClass();
		   obj.Add("name", name);
		   obj.Add("type", "string");
		   obj.Add("value", new Cymetec_SimpleJSON.JSONData(defaultVal));
		   arr.Add(obj);
	   }
	   
	   public void addBool(string name, bool defaultVal)
	   {
		   Cymetec_SimpleJSON.JSONClass obj = new Cymetec_SimpleJSON.JSONClass();
		   obj.Add("name", name);
		   obj.Add("type", "bool");
		   obj.Add("value", new Cymetec_SimpleJSON.JSONData(defaultVal));	
		   arr.Add(obj);
	   }
	   
	   /// <summary>
	   /// File and action descriptors take no default, so their value is stored as an empty string.
	   /// </summary>
	   public void addFile(string name)
	   {
		   Cymetec_SimpleJSON.JSONClass obj = new Cymetec_SimpleJSON.JSONClass();
		   obj.Add("name", name);
		   obj.Add("type", "file");
		   obj.Add("value", new Cymetec_SimpleJSON.JSONData(string.Empty));	
		   arr.Add(obj);
	   }
	   
	   public void addAction(string name)
	   {
		   Cymetec_SimpleJSON.JSONClass obj = new Cymetec_SimpleJSON.JSONClass();
		   obj.Add("name", name);
		   obj.Add("type", "action");
		   obj.Add("value", new Cymetec_SimpleJSON.JSONData(string.Empty));	
		   arr.Add(obj);
	   }
	   
	   /// <summary>
	   /// The serialized array is the args string that RegisterMessage hands to the native side.
	   /// </summary>
	   override public string ToString ()
		{
		  string buffer = this.arr.ToString();
			
			return buffer;
		}
		
    }
	
	public class SPMessages
	{
		private static SPMessages instance = new SPMessages();
		/// <summary>
		/// Maps each message name to its single callback and is read by DispatchMessage.
		/// </summary>
		private Dictionary<string, SPMessageReceiver> receivers;
		
		private SPMessages ()
		{
			this.receivers = new Dictionary<string, SPMessageReceiver>();
		}

		public static SPMessages Instance 
		{
			get
			{
				return instance;
			}
		}
		
		/// <summary>
		/// The name is added locally first, and Dictionary.Add throws on a duplicate name before
		/// the native call is made. The bridge also gets the names "CymetecPlatform" and
		/// "OnMessageReceived", and its bool result is returned.
		/// </summary>
		public bool RegisterMessage(string messageName, SPMessageArgs args, SPMessageReceiver callback)
		{
			// add to receivers dict
			this.receivers.Add(messageName, callback);
			
			// register on native side
			using (var messagebridgeClass = new AndroidJavaClass("com.cymetec.messages.MessageBridge"))
		    {
		    	// register the message
				return messagebridgeClass.CallStatic<bool>("registerMessage", messageName, args.ToString(), "CymetecPlatform", "OnMessageReceived");
		    }
		}
		
		public void ExecuteMessageAction(string actionName)
		{
			// execute the action on native side
			using (var messagebridgeClass = new AndroidJavaClass("com.cymetec.messages.MessageBridge"))
		    {
		    	// execute the action
				messagebridgeClass.CallStatic("executeMessageAction", actionName);
		    }
		}
		
		public void DispatchMessage(string messageArgs)
		{
			// Any failure is caught and logged together with the raw input, so nothing reaches the
			// caller. This covers bad JSON, a missing "_messageName" key, an unregistered name, or
			// an exception thrown by the receiver.
			try {
				// parse the json
				var N = Cymetec_SimpleJSON.JSON.Parse(messageArgs);

				// convert to dictionary
				var jsonParams = new Dictionary<string, string>();
				var jsonClass = N.AsObject;
				// Each top-level value is stored through .Value as a string. For example,
				// {"_messageName":"m","x":3} becomes {"_messageName":"m","x":"3"}.
				foreach(var key in jsonClass.Keys) {
		            jsonParams.Add (key, jsonClass[key].Value);
		        }

				// parse name
				string messageName = jsonParams["_messageName"];

				// dispatch to the callback
				var receiver = receivers[messageName];
				// The receiver gets the whole dictionary, including the "_messageName" entry.
				receiver(jsonParams);

			}catch (Exception e){
				Debug.LogError ("DispatchMessage: " + e.ToString() + " messageArgs: " + messageArgs);
			}
		}
	}
}
