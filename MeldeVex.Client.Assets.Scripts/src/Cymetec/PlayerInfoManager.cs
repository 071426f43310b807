using System.Collections.Generic;
using UnityEngine;
using Cymetec_SimpleJSON;
using System.Text.RegularExpressions;

namespace Cymetec {

	/// <summary>
	/// Manager of user information. This serves as the source of
	/// AGL (age, gender, location) information.
	/// </summary>
	public class PlayerInfoManager {
		private const string PLAYERINFO_LATITUDE_KEY = "SP.PlayerInfo.Latitude";
		private const string PLAYERINFO_LONGITUDE_KEY = "SP.PlayerInfo.Longitude";

		private int age = 0;
		private string birthday = string.Empty;
		private string gender = string.Empty;

        /// <summary>
        /// Location lives in PlayerPrefs, so it persists across sessions, unlike age, birthday and
        /// gender. It reads 0 when never set.
        /// </summary>
        public float Latitude {
            get { return PlayerPrefs.GetFloat(PLAYERINFO_LATITUDE_KEY, 0); }
        }

        public float Longitude {
            get { return PlayerPrefs.GetFloat(PLAYERINFO_LONGITUDE_KEY, 0); }
        }

		public void UpdateAGL(string segmentJson) {
			ParseUserSegmentJson(segmentJson);
		}

		/// <summary>
		/// Returns a fresh dictionary each call; birthday parts are 0 when the birthday is missing
		/// or unparsable.
		/// </summary>
		public Dictionary<string, object> GetAGL() {
			return new Dictionary<string, object>() {
				{ "age", age },
				{ "birthday", birthday },
				{ "gender", gender },
				{ "latitude", Latitude },
				{ "longitude", Longitude },
				{ "birthdayYear", GetBirthdayYear() },
				{ "birthdayMonth", GetBirthdayMonth() },
				{ "birthdayDay", GetBirthdayDay() }
			};
		}

		public void SetLocation(float latitude, float longitude) {
			PlayerPrefs.SetFloat(PLAYERINFO_LATITUDE_KEY, latitude);
			PlayerPrefs.SetFloat(PLAYERINFO_LONGITUDE_KEY, longitude);
		}

		public int GetBirthdayDay() {
			return GetBirthDayPart(2);
		}

		public int GetBirthdayMonth() {
			return GetBirthDayPart(1);
		}
		
		public int GetBirthdayYear() {
			return GetBirthDayPart(0);
		}

		// Order of date parts: year, month, day
		private int GetBirthDayPart(int index) {
			if(string.IsNullOrEmpty(birthday)) {
				return 0;
			}

			// Expects "year-month-day", e.g. "1991-01-20" -> 1991, 1, 20. Only the first match is
			// used, and a non-numeric part gives 0.
			string pattern = "(\\w*)-(\\w*)-(\\w*)";
			MatchCollection result = Regex.Matches(birthday, pattern);
	        foreach (Match m in result) {
				int value;
				if(int.TryParse(m.Groups[index+1].Value, out value)) {
					return value;
				}
				return 0;
	        }
			return 0;
		}

		// An example of what segment JSON looks like:
		/*
		{
			"player":
			{
				"segments":
				{
					"cymetec":
					{
						"age" : "23",
						"birthday" : "1991-01-20",
						"locale":"en_US",
						"scope":"manage_notifications,email",
						"country":"us",
						"gender":"male",
						"curdate":"Thu Apr 30 14:17:29 PDT 2015"
					}
				},
				"device": null
			}
		}
		*/
		private void ParseUserSegmentJson(string json) {
			try {
				JSONNode root = JSON.Parse(json);
				// Iterates the root's children so the "player" object is found without naming it;
				// any child with segments.cymetec is applied, a later one overriding an earlier
				// one.
				foreach(JSONNode node in root.Childs) {
					JSONNode segmentNode = node["segments"];
					if(segmentNode != null) {
						JSONNode cymetecNode = segmentNode["cymetec"];
						if(cymetecNode != null) {
							// Negative ages are ignored and the last stored age is kept. AsInt
							// yields 0 for non-numeric text, so such text sets age to 0.
							if(cymetecNode["age"] != null && cymetecNode["age"].AsInt >= 0) {
								age = cymetecNode["age"].AsInt;
							}
							if(cymetecNode["birthday"] != null) {
								birthday = cymetecNode["birthday"].Value;
							}
							if(cymetecNode["gender"] != null) {
								gender = cymetecNode["gender"].Value;
							}
						}
					}
				}
			}
			catch {
				// Do not update info if parsing fails
			}
		}
	}
}
