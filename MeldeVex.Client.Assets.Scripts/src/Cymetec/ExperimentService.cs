namespace Cymetec
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using LeanplumSDK;
	using UnityEngine;

	/// <summary>
	/// Experiment Service.
	/// 
	/// Provides access to experiment params that have been defined in our backend
	/// and given specific values for the current user.
	/// 
	/// Integration:
	///	  - Create a gameobject named ExperimentService
	///   - Attach this script to the new gameobject
	///   - Call the following method on the ExperimentService gameobject:
	/// 
	/// 	GameObject go = GameObject.Find("ExperimentService");
	/// 	ExperimentService es = go.GetComponent&lt;ExperimentService&gt;();
	/// 	es.Init(config, isProd);
	/// 
	/// Sample code:
	/// 
	///		// Note: The type's default value is returned if the variable isn't found. 
	///		string name = es.GetVariableValue&lt;string&gt; ("text_fontname");
	///		
	///		int textSize = es.GetVariableValue&lt;int&gt;("text_size");
	///	   
	///		bool centered = es.GetVariableValue&lt;bool&gt; ("text_centered");
	///		
	/// Call this to pick up any variable changes that have been made on Leanplum:
	/// 
	/// 	es.ForceContentUpdate();
	/// </summary>
	public class ExperimentService : MonoBehaviour
	{
		const string UserIdPrefsKey = "SP.ExperimentService.UserId";

		/// <summary>
		/// Array of experiment variable data.
 		/// </summary>
		public ExperimentVariable[] experimentVariables = null;

		/// <summary>
        /// Occurs when the promo has just shown to the user. Don't raise this event from Unity
		/// </summary>
		public event Action OnPromoShown;		

		/// <summary>
		/// Occurs when the experiment variables have been loaded. Don't raise this event from Unity
		/// </summary>
		public event Action OnVariablesLoaded;

		/// <summary>
		/// Occurs when the assets have been downloaded from Leanplum. Don't raise this event from Unity
		/// </summary>
		public event Action OnContentDownloaded;

		/// <summary>
		/// The user attributes retriever. This will be invoked on Init with dictionary and a callback.
		/// Set your delegate and it will be invoked to look up user attributes. You must pass a dictionary
		/// and callback and the service will call the callback once you've populated the dictionary, at which
		/// point the service will retrieve user attributes and call whatever other initialization it needs to do.
		/// </summary>
		/// <value>The user attributes retriever.</value>
		public Action<Dictionary<string, object>, Action> UserAttributesRetriever { get; set; }

		/// <summary>
		/// The user attributes persister. Invoked when there are changes to the user attributes that should be persisted
		/// by whatever means you desire.
		/// </summary>
		/// <value>The user attributes persister.</value>
		public Action<Dictionary<string, object>> UserAttributesPersister { get; set; }

		// Track whether the component is enabled -- value set by Init()
		private bool isActive = false;

		// Leanplum creds
		private CymetecPlatformConfig config = null;

		// Boolean determines if the variables are loaded
		private bool areVariablesLoaded = false;

		// Boolean determines if the assets have been downloaded from Leanplum
		private bool isContentDownloaded = false;

		// Whether we're under prod config
		private bool isProd = false;

		// Titan token
		private string titanToken = null;

		// User id
		private string userId = null;

		// Dictionary to hold the values obtained
		private Dictionary<string, ExperimentVariable> variables = new Dictionary<string, ExperimentVariable>();

		// User attributes we hold onto so far
		private Dictionary<string, object> userAttributes = new Dictionary<string, object>();

		// Starting variables
		private bool isStarted = false;

		// Leanplum running
		private bool isLeanplumRunning = false;

		// Pending events
		private List<PendingEvent> pendingEvents = new List<PendingEvent>();

		// Pending purchase events
		private List<PendingPurchaseEvent> pendingPurchaseEvents = new List<PendingPurchaseEvent>();

		// "has" flags for retrieving and pending start
		private bool hasRetrievedUserAttributes = false;
		private bool hasPendingUserAttributes = false;

		//
		// Public methods
		//

		/// <summary>
		/// Init the specified config and leanplum environment.
		/// </summary>
		/// <param name="config">Config.</param>
		/// <param name="isProd">If set to <c>true</c> is prod.</param>
		public void Init(CymetecPlatformConfig config, bool isProd)
		{
			// Stored before the key check so Begin can read it later, even when the service stays
			// inactive.
			this.config = config;

			// Load userId from prefs
			if (PlayerPrefs.HasKey(UserIdPrefsKey))
			{
				// A user id saved by an earlier SetProfileUserId is reused, so Begin can start on
				// a later launch as soon as the titan token arrives.
				userId = PlayerPrefs.GetString(UserIdPrefsKey);
			}

			// Only set up if all of the leanplum key information is present
			if (!string.IsNullOrEmpty(config.LeanplumAppId) &&
			    !string.IsNullOrEmpty(config.LeanplumDevKey) &&
			    !string.IsNullOrEmpty(config.LeanplumProdKey) &&
			    !string.IsNullOrEmpty(config.LeanplumGcmSenderId))
			{
				// Mark ourselves as active
				isActive = true;

				// Set prod flag
				this.isProd = isProd;

				// Setup Leanplum object
				if (Application.isEditor)
				{
					// Inside the editor the native SDK is used, and no GCM sender id is set; every
					// other platform gets the Android SDK.
					LeanplumFactory.SDK = new LeanplumNative();
				}
				else 
				{
					LeanplumFactory.SDK = new LeanplumAndroid();

					// Set the gcm sender id from config
					Leanplum.SetGcmSenderId(config.LeanplumGcmSenderId);
				}
					
				// Create our dictionary of experiment variables
				if (experimentVariables != null)
				{
					// Entries with an empty name are skipped. A duplicate name replaces the
					// earlier entry in the dictionary, but both entries are still initialized.
					foreach( ExperimentVariable ex in experimentVariables )
					{
						if (!string.IsNullOrEmpty(ex.varName))
						{
							// The entry is stored first, so a parse failure in Initialize still
							// leaves the variable findable.
							variables[ex.varName] = ex;
							if (ex.type == ExperimentVariable.VariableType.String)
							{
								variables[ex.varName].Initialize<string>();
							}
							else if (ex.type == ExperimentVariable.VariableType.Bool)
							{
								variables[ex.varName].Initialize<bool>();
							}
							else if (ex.type == ExperimentVariable.VariableType.Int)
							{
								variables[ex.varName].Initialize<int>();
							}
							else if (ex.type == ExperimentVariable.VariableType.Float)
							{
								variables[ex.varName].Initialize<float>();
							}
							else if (ex.type == ExperimentVariable.VariableType.Dictionary)
							{
								variables[ex.varName].Initialize<Dictionary<string, object>>();
							}
							else if (ex.type == ExperimentVariable.VariableType.List)
							{
								variables[ex.varName].Initialize<List<object>>();
							}
						}
					}
				}
			}
			
			SPBenchmarker.Instance.MarkMilestone("ExperimentService.Init complete");
		}

		//
		// Access methods
		//

		/// <summary>
		/// Gets a variable's value by name
		/// </summary>
		/// <returns>The variable value.</returns>
		/// <param name="name">Name.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public T GetVariableValue<T>(string name)
		{
			T defVal = default(T);

			ExperimentVariable var = null;

			// An unknown name logs a warning and returns default(T): for example 0 for int, false
			// for bool and null for string.
			if (!variables.TryGetValue(name, out var))
			{
				Debug.LogWarning("Attempt to get variable [" + name + "] that wasn't defined with ExperimentService");
			}
			else
			{
				return var.GetValue<T>();
			}


			return defVal;
		}

		//
		// Private methods
		//

		/// <summary>
		/// Begin leanplum communication
		/// </summary>
		private void Begin()
		{
			// The first call only hands userAttributes to the retriever and returns. The
			// retriever's callback calls Begin again, and the flag stops that second call from
			// asking again.
			if (UserAttributesRetriever != null && !hasRetrievedUserAttributes)
			{
				hasRetrievedUserAttributes = true;

				UserAttributesRetriever(userAttributes, ()=>
				{
					// If the callback runs synchronously, Begin re-enters before the outer call
					// has returned.
					Begin();
				});


				return;
			}

			// Exit if service isn't ready for us to start -- it will re-invoke in that case
			if (!isActive || titanToken == null || userId == null)
				return;
			
			// Setup socket utils for leanplum
			SocketUtilsFactory.Utils = new SocketUtils();
			
			// Set apk build no as app version
			Leanplum.SetAppVersion(NativeInfo.GetAppVersion(false));
			
			// Set dev mode or prod mode
			if (!isProd)
			{
				Leanplum.SetAppIdForDevelopmentMode(config.LeanplumAppId, config.LeanplumDevKey);
			}
			else
			{
				Leanplum.SetAppIdForProductionMode(config.LeanplumAppId, config.LeanplumProdKey);
			}
			
			// Setup Leanplum wait callback
			DontDestroyOnLoad(LeanplumUnityHelper.Instance.gameObject);

			// Setup callbacks for content downloads
			Leanplum.VariablesChanged += delegate()
			{
				areVariablesLoaded = true;

                if (OnVariablesLoaded != null)
				    OnVariablesLoaded();
			};
			Leanplum.VariablesChangedAndNoDownloadsPending += delegate()
			{
				isContentDownloaded = true;

                if (OnContentDownloaded != null)
				    OnContentDownloaded ();
			};
			
			// Setup device id from titan id
			Leanplum.SetDeviceId(titanToken);
			
			// Set version properties
			SetProfileCustom("GameVersionName", NativeInfo.GetAppVersion(false));
			SetProfileCustom("GameVersionNumber", NativeInfo.GetAppBuildNumber(false));
			
			// Start the leanplum transaction
			Leanplum.Start(userId, userAttributes, OnLeanplumStarted);

			// isStarted means Start has been requested. The IsStarted property reports
			// isLeanplumRunning instead, which becomes true only in the start callback.
			isStarted = true;
		}

		/// <summary>
		/// Add a string variable to the ExperimentService
		/// </summary>
		/// <param name="varName">Variable name.</param>
		/// <param name="varValue">Variable value.</param>
		public void AddVariable(string varName, string varValue)
		{
			ExperimentVariable ex = new ExperimentVariable();

			// Setup with the constructor-style call
			ex.SetValue(varName, varValue);

			// Kick off our dictionary and any internal assignment
			ex.Initialize<string>();

			// Add to our dictionary
			variables[varName] = ex;
		}

		/// <summary>
		/// Add a boolean variable to the ExperimentService.
		/// </summary>
		/// <param name="varName">Variable name.</param>
		/// <param name="varValue">Variable value.</param>
		public void AddVariable(string varName, bool varValue)
		{
			ExperimentVariable ex = new ExperimentVariable();
			
			// Setup with the constructor-style call
			ex.SetValue(varName, varValue);

			// Kick off our dictionary and any internal assignment
			ex.Initialize<bool>();
			
			// Add to our dictionary
			variables[varName] = ex;
		}

		/// <summary>
		/// Add an integer variable to the ExperimentService
		/// </summary>
		/// <param name="varName">Variable name.</param>
		/// <param name="varValue">Variable value.</param>
		public void AddVariable(string varName, int varValue)
		{
			ExperimentVariable ex = new ExperimentVariable();
			
			// Setup with the constructor-style call
			ex.SetValue(varName, varValue);

			// Kick off our dictionary and any internal assignment
			ex.Initialize<int>();
			
			// Add to our dictionary
			variables[varName] = ex;
		}

		/// <summary>
		/// Add a float variable to the ExperimentService.
		/// </summary>
		/// <param name="varName">Variable name.</param>
		/// <param name="varValue">Variable value.</param>
		public void AddVariable(string varName, float varValue)
		{
			ExperimentVariable ex = new ExperimentVariable();
			
			// Setup with the constructor-style call
			ex.SetValue(varName, varValue);
			
			// Kick off our dictionary and any internal assignment
			ex.Initialize<float>();
			
			// Add to our dictionary
			variables[varName] = ex;
		}

		/// <summary>
		///Add a List variable to the ExperimentService.
		/// </summary>
		/// <param name="varName">Variable name.</param>
		/// <param name="list">Variable list value.</param>
		public void AddVariable(string varName, List<object> list)
		{
			ExperimentVariable ex = new ExperimentVariable();
			
			// Setup with the constructor-style call
			ex.SetValue(varName, list);
			
			// Kick off our dictionary and any internal assignment
			ex.Initialize<List<object>>();
			
			// Add to our dictionary
			variables[varName] = ex;
		}

		/// <summary>
		/// Add a Dictionary variable to the ExperimentService.
		/// </summary>
		/// <param name="varName">Variable name.</param>
		/// <param name="dictionary">Variable dictionary value.</param>
		public void AddVariable(string varName, Dictionary<string, object> dictionary)
		{
			ExperimentVariable ex = new ExperimentVariable();
			
			// Setup with the constructor-style call
			ex.SetValue(varName, dictionary);
			
			// Kick off our dictionary and any internal assignment
			ex.Initialize<Dictionary<string, object>>();
			
			// Add to our dictionary
			variables[varName] = ex;
		}

		/// <summary>
		/// Gets a value indicating whether the variables are loaded.
		/// </summary>
		/// <value><c>true</c> if variables are loaded; otherwise, <c>false</c>.</value>
		public bool AreVariablesLoaded
		{
			get { return areVariablesLoaded; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is started.
		/// </summary>
		/// <value><c>true</c> if this instance is started; otherwise, <c>false</c>.</value>
		public bool IsStarted
		{
			// This is true only after OnLeanplumStarted has run, not merely after Begin has called
			// Start.
			get { return isLeanplumRunning; }
		}

		/// <summary>
		/// Gets a value indicating whether the content is fully downloaded.
		/// </summary>
		/// <value><c>true</c> if this instance is content downloaded; otherwise, <c>false</c>.</value>
		public bool IsContentDownloaded
		{
			get { return isContentDownloaded; }
		}

		//////////////////////
		// Section of Public Event Tracking Methods
		//////////////////////

		/// <summary>
		/// Tracks the fte flow.
		/// </summary>
		/// <param name="step">Step number in the fte flow.</param>
		/// <param name="fteComplete">If set to <c>true</c> fte complete bool.</param>
		/// <param name="skipped">If set to <c>true</c> skipped.</param>
		/// <param name="duration">Duration in the fte flow.</param>
		public void TrackFteFlow(int step, bool fteComplete, bool skipped, int duration) 
		{
			// Only step and complete are sent; skipped and duration are dropped.
			TrackCustomEvent("fte_flow", new Dictionary<string, object>() { { "step", step }, { "complete", fteComplete } });
		}

		/// <summary>
		/// Tracks player login via a service and it's type.
		/// </summary>
		/// <param name="loginType">Login type.</param>
		public void TrackLogin(string loginType)
		{
			TrackCustomEvent("login", new Dictionary<string, object>() { { "login_type", loginType } });
		}

		/// <summary>
		/// Tracks payments to shop items.
		/// </summary>
		/// <param name="success">If set to <c>true</c> success.</param>
		/// <param name="error">Error.</param>
		/// <param name="amountLocal">Amount local.</param>
		/// <param name="amountUsCents">Amount us cents.</param>
		/// <param name="localCurrencyName">Local currency name.</param>
		/// <param name="special">Special.</param>
		/// <param name="specialId">Special identifier.</param>
		/// <param name="storeSku">Store sku.</param>
		/// <param name="gameSku">Game sku.</param>
		/// <param name="paymentId">Payment identifier.</param>
		/// <param name="context">Context.</param>
		public void TrackPayment(bool success, string error, int amountLocal, int amountUsCents, string localCurrencyName, string special, string specialId, string storeSku, string gameSku, string paymentId, string context)
		{
			// Unlike custom events, a purchase made before Begin has called Start is dropped
			// instead of queued.
			if (!isActive || !isStarted) 
			{
				return;
			}

			// Cents are converted to dollars rounded to two places, for example 1999 becomes
			// 19.99.
			double dollars = Math.Round(amountUsCents/100.0, 2);

			if (isLeanplumRunning)
			{
				Leanplum.Track("Purchase", dollars, storeSku);
			}
			else
			{
				pendingPurchaseEvents.Add(new PendingPurchaseEvent {
					AmountUsDollars = dollars,
					StoreSku = storeSku
				});
			}
		}

		/// <summary>
		/// Tracks the player leveling up
		/// </summary>
		/// <param name="level">Level the player moved to.</param>
		public void TrackLevelUp(string level)
		{
			TrackCustomEvent("level_up", new Dictionary<string, object>() { { "level", level } });
		}

		/// <summary>
		/// Tracks registration of the player, their registration type.
		/// </summary>
		/// <param name="email">Email.</param>
		/// <param name="registrationType">Registration type.</param>
		/// <param name="error">Error.</param>
		/// <param name="isNew">If set to <c>true</c> is new.</param>
		public void TrackRegistration(string email, string registrationType, string error, bool isNew)
		{
			TrackCustomEvent("registration", new Dictionary<string, object>() { { "email", email }, { "type", registrationType } });
		}

		/// <summary>
		/// Tracks viral events including sending arbitrary nameable invitations
		/// </summary>
		/// <param name="viralType">Viral type.</param>
		/// <param name="extras">Extras.</param>
		public void TrackViral(string viralType, params object[] extras)
		{
			TrackCustomEvent("viral", CombineArgs(new Dictionary<string, object>() { { "type", viralType } }, extras));
		}

		/// <summary>
		/// Private helper method to combine event-specific arguments to a dictionary of data.
		/// </summary>
		/// <returns>The combined arguments.</returns>
		/// <param name="data">Data.</param>
		/// <param name="extras">Extras.</param>
		private Dictionary<string, object> CombineArgs(Dictionary<string, object> data, object[] extras) 
		{
			// Extras are read as key/value pairs. An odd count makes extras[i + 1] go out of range
			// on the last key. A null key throws when ToString is called on it.
			if (extras != null && extras.Length > 0) 
			{
				for (int i = 0; i < extras.Length; i += 2) 
				{
					// A later pair with the same key overwrites the earlier one, including the
					// "type" entry.
					data[extras[i].ToString()] = extras[i + 1];
				}
			}
			return data;
		}

		/// <summary>
		/// Tracks promotional campaign view events.
		/// </summary>
		/// <param name="action">Action.</param>
		/// <param name="type">Type.</param>
		/// <param name="promoId">Promo identifier.</param>
		public void TrackPromo(string action, string type, string promoId)
		{
			TrackCustomEvent("promo", new Dictionary<string, object>() { { "action", action }, { "type", type }, { "promo_id", promoId } });
		}

		/// <summary>
		/// Track if the player has achieved goals.
		/// </summary>
		/// <param name="achievementId">Achievement identifier.</param>
		/// <param name="name">Name.</param>
		/// <param name="achievementSystem">Achievement system.</param>
		public void TrackAchievement(string achievementId, string name, string achievementSystem)
		{
			TrackCustomEvent("achievement", new Dictionary<string, object>() { { "achievement_id", achievementId }, { "name", name }, { "achievement_system", achievementSystem } });
		}

		/// <summary>
		/// Tracks custom events.
		/// </summary>
		/// <param name="eventName">Event name.</param>
		/// <param name="extras">Extras.</param>
		public void TrackCustomEvent(string eventName, Dictionary<string, object> extras)
		{
			if (!isActive)
				return;

			if (isLeanplumRunning)
			{
				// Events queued earlier are replayed through this same method once running, so
				// they keep their original order.
				Leanplum.Track(eventName, extras);
			}
			else
			{
				pendingEvents.Add(new PendingEvent {
					Name = eventName,
					Args = extras
				});
			}

		}


		/// <summary>
		/// Tracks connect--experiment events related to login, profile, etc.
		/// </summary>
		/// <param name="connection">Connection type.</param>
		/// <param name="firstName">First name.</param>
		/// <param name="lastName">Last name.</param>
		/// <param name="gender">Gender.</param>
		/// <param name="birthYear">Birth year.</param>
		/// <param name="birthMonth">Birth month.</param>
		/// <param name="birthDay">Birth day.</param>
		/// <param name="id">Identifier.</param>
		/// <param name="email">Email.</param>
		public void TrackConnect(string connection, string firstName, string lastName, CymetecPlatformEnums.Gender gender, int birthYear, int birthMonth, int birthDay, string id, string email)
		{
			
			TrackCustomEvent("connect", new Dictionary<string, object>() { {"connection",connection},
				{"id", id},{"first_name",firstName },{"last_name",lastName},{ "gender",GetGenderValue(gender) },{"email",email} });

		}

		private void SetUserAttribute(string name, object val)
		{
			if (!isActive)
			{
				return;
			}

			// The value is always kept locally so it can be sent in one batch with Start or in
			// OnLeanplumStarted.
			userAttributes[name] = val;

			if (UserAttributesPersister != null)
			{
				// The whole dictionary is passed to the persister on every change, not just the
				// changed key.
				UserAttributesPersister(userAttributes);
			}

			if (isLeanplumRunning)
			{
				Leanplum.SetUserAttributes(new Dictionary<string, object>() { { name, val } });
			}
			else
			{
				hasPendingUserAttributes = true;
			}
		}

		/// <summary>
		/// Sets the profile custom.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="val">Value.</param>
		public void SetProfileCustom(string name, object val)
		{
			SetUserAttribute(name, val);
		}

		/// <summary>
		/// Sets the player's profile age.
		/// </summary>
		/// <param name="age">Age.</param>
		public void SetProfileAge(int age)
		{
			SetUserAttribute ("age", age);
		}        

		/// <summary>
		/// Sets the profile gender.
		/// </summary>
		/// <param name="gender">Gender.</param>
		public void SetProfileGender(CymetecPlatformEnums.Gender gender)
		{
			SetUserAttribute("gender", GetGenderValue(gender));
		}
			

		/// <summary>
		/// Gets the gender value for uses of gender value
		/// </summary>
		/// <returns>The gender value.</returns>
		/// <param name="gender">Gender.</param>
		private string GetGenderValue(CymetecPlatformEnums.Gender gender)
		{
			// Any value not matched below, including Male, maps to "M".
			string genderVal = "M";

			if (gender == CymetecPlatformEnums.Gender.Female)
			{
				genderVal = "F";
			}
			else if ( gender == CymetecPlatformEnums.Gender.Other)
			{
				genderVal = "O";
			}
			else if ( gender == CymetecPlatformEnums.Gender.Unknown)
			{
				genderVal = "U";
			}

			return genderVal;
		}

		/// <summary>
		/// Sets the leanplum user identifier.
		/// </summary>
		/// <param name="userId">User identifier.</param>
		public void SetProfileUserId(string userId)
		{
			if (!isActive)
				return;

			if (string.IsNullOrEmpty(userId))
				return;

			// Note current user id and save it in prefs
			this.userId = userId;
			// The id is saved so Init can restore it on the next launch.
			PlayerPrefs.SetString(UserIdPrefsKey, userId);

			if (!isStarted) 
			{
				Begin ();
			} 
			else 
			{
				// After Start, only the user id is updated and Begin is not run again.
				Leanplum.SetUserId (userId);
			}
		}

		/// <summary>
		/// Sets the titan token.
		/// </summary>
		/// <param name="titanToken">Titan token.</param>
		public void SetTitanToken(string titanToken)
		{
			if (!string.IsNullOrEmpty(titanToken))
			{
				// The attribute is recorded even when inactive or already started;
				// SetUserAttribute returns early itself when inactive.
				SetUserAttribute("titan_token", titanToken);
			}

			// Once started, a new token does not change the device id set in Begin.
			if (!isActive || string.IsNullOrEmpty(titanToken) || isStarted)
			{
				return;
			}

			this.titanToken = titanToken;

			// Begin via explicit call here
			Begin();
		}

		/// <summary>
		/// Forces the content update.
		/// </summary>
		public void ForceContentUpdate()
		{
			if (!isActive || !isStarted)
				return;
			
			Leanplum.ForceContentUpdate();
		}

		//
		// Private methods
		//

		/// <summary>
		/// Called once Leanplum has started; flushes pending events and attributes.
		/// </summary>
		/// <param name="success">Whether the start succeeded.</param>
		private void OnLeanplumStarted(bool success)
		{
			// This runs whether or not the start succeeded. Queued events are then sent directly,
			// because TrackCustomEvent now sees Leanplum as running.
			isLeanplumRunning = true;

			foreach (var evt in pendingEvents)
			{
				TrackCustomEvent(evt.Name, evt.Args);
			}

			pendingEvents.Clear();

			foreach (var purchase in pendingPurchaseEvents)
			{
				Leanplum.Track ("Purchase", purchase.AmountUsDollars, purchase.StoreSku);
			}

			pendingPurchaseEvents.Clear();

			if (hasPendingUserAttributes)
			{
				// The full attribute set is sent again, not only the keys that changed.
				Leanplum.SetUserAttributes(userAttributes);
				hasPendingUserAttributes = false;
			}

		}
	}

	internal class PendingEvent
	{
		internal string Name { get; set; }
		internal Dictionary<string,object> Args { get; set; }
	}

	internal class PendingPurchaseEvent
	{
		internal double AmountUsDollars { get; set; }

		internal string StoreSku { get; set; }
	}

	/// <summary>
	/// HOW to add custom variables to Leanplum:
	///     
	///    Example:  Adding a boolean variable -- start with a GameObject containing our ExperimentService:
	/// 	
	/// 	GameObject go = GameObject.Find("ExperimentService");
	/// 	ExperimentService service = go.GetComponent&lt;ExperimentService&gt;();
	/// 	service.AddVariable("someVarName", someBoolValue);
	/// 	
	/// 	Then within your code that uses the var just do the following:
	/// 		
	/// 	bool var = service.GetVariableValue&lt;bool&gt;("someVarName");
	/// </summary>
	[Serializable]
	public class ExperimentVariable
	{
		// The type of variable to work with -- use this to create variables in the editor
		public enum VariableType
		{
			String,
			Bool,
			Int,
			Float,
			Dictionary,
			List
		}

		// Make it settable from the editor
		public string varName;

		// Make it settable from the editor
		public string varValue;

		// The type of thing this variable will hold 
		public VariableType type;
		 
		private Dictionary<string, object> dictVal = new Dictionary<string, object> ();
		private List<object> listVal = new List<object>();

		public ExperimentVariable ()
		{
		}

		/// <summary>
		/// Call this to setup your LeanplumSDK interactions for this variable.
		/// 
		/// For the T type param pass string, bool, int, float, List or Dictionary.
		/// 
		/// This is called from the ExperimentService so if you're using the editor
		/// and the ExperimentService to set variables don't use this. It's used 
		/// from the service's AddVariable methods.
		/// </summary>
		public void Initialize<T>()
		{
			Type t = typeof(T);

			if (t == typeof(string)) 
			{
				Var<string> stringVar = Var.Define(varName, varValue);
				stringVar.ValueChanged += delegate() 
				{
					// The server value is mirrored back into varValue because GetValue converts
					// from that string.
					varValue = stringVar.Value.ToString ();
				};
			} 
			else if (t == typeof(bool)) 
			{
				// varValue must parse as the target type, for example "True" or "12". Otherwise
				// Parse throws here.
				var boolVar = Var.Define(varName, bool.Parse(varValue));
				boolVar.ValueChanged += delegate() 
				{
					varValue = boolVar.Value.ToString ();
				};
			} 
			else if (t == typeof(int)) 
			{
				var intVar = Var.Define(varName, int.Parse(varValue));
				intVar.ValueChanged += delegate() 
				{
					varValue = intVar.Value.ToString ();
				};	
			} 
			else if (t == typeof(float)) 
			{
				var floatVar = Var.Define(varName, float.Parse(varValue));
				floatVar.ValueChanged += delegate() 
				{
					varValue = floatVar.Value.ToString ();
				};				
			}
			else if (t == typeof(List<object>)) 
			{
				var listVar = Var.Define(varName, listVal);
				listVar.ValueChanged += delegate() 
				{
					listVal = listVar.Value;
				};				
			}
			else if (t == typeof(Dictionary<string, object>)) 
			{
				// Dictionary variables are registered through the recursive helper so nested
				// dictionaries become dotted names.
				TrackInnerDictionaryValues(dictVal, varName);
			} 
			else 
			{
				SPLogger.LogError ("Unsupported Leanplum ExperimentVariable Type");
			}
		}

		private void TrackInnerDictionaryValues(Dictionary<string, object> dictionary, string variableName)
		{
			// If no value is a nested dictionary, the whole map is defined as one variable. A null
			// value would throw when GetType is called on it.
			if (dictionary.All (kvp => kvp.Value.GetType () != typeof(Dictionary<string, object>))) {
				var dictVar = Var.Define (variableName, dictionary);
				dictVar.ValueChanged += delegate () {
					// The contents are copied into the tracked dictionary object, so dictVal and
					// any parent dictionary holding it see the new values.
					var newValue = dictVar.Value;
					if (!ReferenceEquals(newValue, dictionary))
					{
						dictionary.Clear();
						foreach (var entry in newValue)
						{
							dictionary[entry.Key] = entry.Value;
						}
					}
				};
			} else {
				// The loop iterates over a copy because entries in dictionary are replaced inside
				// it.
				var dictionaryCopy = new Dictionary<string, object> (dictionary);
				foreach (var kvp in dictionaryCopy) {
					// Nesting is flattened into dotted names, for example "cfg" containing "ui"
					// becomes "cfg.ui".
					var innerKey = variableName + "." + kvp.Key;
					var outerKey = kvp.Key;
					if (kvp.Value is Dictionary<string, object>) {
						var innerValue = new Dictionary<string, object>((Dictionary<string, object>)kvp.Value);
						TrackInnerDictionaryValues (innerValue, innerKey);
						dictionary[outerKey] = innerValue;
					} else {
						SPLogger.LogError ("Leanplum doesn't support a nested dictionary next to a primitive in the same parent dictionary.");
					}
				}
			}
		}

		/// <summary>
		/// Sets a string value for when you're instantiating an ExperimentVariable using "new"
		/// </summary>
		/// <param name="variableName">Variable name.</param>
		/// <param name="stringValue">String value.</param>
		public void SetValue(string variableName, string stringValue)
		{
			this.varName = variableName;
			this.varValue = stringValue;
			this.type = VariableType.String;
		}

		/// <summary>
		/// Sets a boolean value for when you're instantiating an ExperimentVariable using "new"
		/// </summary>
		/// <param name="variableName">Variable name.</param>
		/// <param name="boolValue">If set to <c>true</c> bool value.</param>
		public void SetValue(string variableName, bool boolValue)
		{
			this.varName = variableName;
			this.varValue = boolValue.ToString();
			this.type = VariableType.Bool;
		}

		/// <summary>
		/// Sets an integer value for when you're instantiating an ExperimentVariable using "new"
		/// </summary>
		/// <param name="variableName">Variable name.</param>
		/// <param name="intValue">Int value.</param>
		public void SetValue(string variableName, int intValue)
		{
			this.varName = variableName;
			this.varValue = intValue.ToString();
			this.type = VariableType.Int;
		}

		/// <summary>
		/// Sets a float value for when you're instantiating an ExperimentVariable using "new"
		/// </summary>
		/// <param name="variableName">Variable name.</param>
		/// <param name="floatValue">Float value.</param>
		public void SetValue(string variableName, float floatValue)
		{
			this.varName = variableName;
			this.varValue = floatValue.ToString();
			this.type = VariableType.Float;
		}

		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="variableName">Variable name.</param>
		/// <param name="dictionaryValue">Dictionary value.</param>
		public void SetValue(string variableName, Dictionary<string, object> dictionaryValue)
		{
			this.varName = variableName;
			this.dictVal = dictionaryValue;
			this.type = VariableType.Dictionary;
		}

		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="variableName">Variable name.</param>
		/// <param name="listValue">List value.</param>
		public void SetValue(string variableName, List<object> listValue)
		{
			this.varName = variableName;
			this.listVal = listValue;
			this.type = VariableType.List;
		}

		/// <summary>
		/// Gets the value of the variable (used in writing code against the variables)
		/// </summary>
		/// <returns>The value.</returns>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public T GetValue<T>()
		{
			var converter = TypeDescriptor.GetConverter(typeof(T));

			if( converter != null )
			{
				try
				{
					Type t = typeof(T);
					if (t == typeof (List<object>))
					{
						// List and dictionary values bypass the string converter and are returned
						// as the stored objects.
						return (T)System.Convert.ChangeType(listVal, typeof(T));
					}
					else if (t == typeof (Dictionary<string, object>))
					{
						return (T)System.Convert.ChangeType(dictVal, typeof(T));
					}

					// Scalar values are parsed from varValue each time they are read, so they
					// reflect the last ValueChanged update.
					return ( T )converter.ConvertFromString( varValue );
				}
				catch
				{
					// Any conversion error is logged and default(T) is returned instead of
					// throwing.
					SPLogger.LogError("ExperimentVariable value conversion failed");
				}
			}

			return default( T );
		}
	}
}
