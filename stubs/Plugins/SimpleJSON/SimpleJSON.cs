// Stand-in for Cymetec_SimpleJSON (the SimpleJSON copy in the Cymetec platform SDK): a JSON node tree.
// JSON.Parse hands the text to MiniJSON.Json and turns its dictionaries and lists into JSONClass and JSONArray;
// ToString writes the tree back as JSON. A missing key reads as null.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Cymetec_SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.From(MiniJSON.Json.Deserialize(aJSON));
		}
	}

	public abstract class JSONNode
	{
		public virtual JSONNode this[string aKey]
		{
			get { return null; }
		}

		public virtual string Value
		{
			get { return string.Empty; }
		}

		public virtual IEnumerable<JSONNode> Childs
		{
			get { yield break; }
		}

		public JSONClass AsObject
		{
			get { return this as JSONClass; }
		}

		public int AsInt
		{
			get
			{
				int v;
				return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : (int)AsDouble;
			}
		}

		public float AsFloat
		{
			get { return (float)AsDouble; }
		}

		private double AsDouble
		{
			get
			{
				double v;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
			}
		}

		public bool AsBool
		{
			get
			{
				bool v;
				return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value);
			}
		}

		public static implicit operator JSONNode(string s)
		{
			return new JSONData(s);
		}

		public static implicit operator string(JSONNode d)
		{
			return d == null ? null : d.Value;
		}

		internal static JSONNode From(object value)
		{
			var dict = value as Dictionary<string, object>;
			if (dict != null)
			{
				var node = new JSONClass();
				foreach (var pair in dict)
				{
					node.Add(pair.Key, From(pair.Value));
				}
				return node;
			}
			var list = value as List<object>;
			if (list != null)
			{
				var node = new JSONArray();
				foreach (var item in list)
				{
					node.Add(From(item));
				}
				return node;
			}
			if (value == null) return null;
			if (value is string) return new JSONData((string)value);
			if (value is bool) return new JSONData((bool)value);
			if (value is double || value is float) return new JSONData(System.Convert.ToDouble(value));
			return new JSONData(System.Convert.ToString(value, CultureInfo.InvariantCulture), true);
		}

		internal static string Quote(string s)
		{
			var sb = new StringBuilder("\"");
			foreach (var c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') sb.AppendFormat("\\u{0:x4}", (int)c);
						else sb.Append(c);
						break;
				}
			}
			return sb.Append('"').ToString();
		}
	}

	public class JSONArray : JSONNode
	{
		private readonly List<JSONNode> m_List = new List<JSONNode>();

		public void Add(JSONNode aItem)
		{
			m_List.Add(aItem);
		}

		public override IEnumerable<JSONNode> Childs
		{
			get { return m_List; }
		}

		public override string ToString()
		{
			return "[" + string.Join(",", m_List.Select(n => n == null ? "null" : n.ToString()).ToArray()) + "]";
		}
	}

	public class JSONClass : JSONNode
	{
		private readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				// A missing key gives a true null here, so a chained read such as node["a"]["b"]
				// or node["a"].AsInt throws NullReferenceException; SimpleJSON instead returns a
				// placeholder node that only compares equal to null, reads as zero or empty, and
				// can be chained.
				return m_Dict.TryGetValue(aKey, out node) ? node : null;
			}
		}

		public IEnumerable<string> Keys
		{
			get { return m_Dict.Keys; }
		}

		public void Add(string aKey, JSONNode aItem)
		{
			m_Dict[aKey] = aItem;
		}

		public override IEnumerable<JSONNode> Childs
		{
			get { return m_Dict.Values; }
		}

		public override string ToString()
		{
			return "{" + string.Join(",", m_Dict.Select(p => Quote(p.Key) + ":" + (p.Value == null ? "null" : p.Value.ToString())).ToArray()) + "}";
		}
	}

	public class JSONData : JSONNode
	{
		private readonly string m_Data;
		private readonly bool m_Bare;

		public JSONData(string aData)
		{
			m_Data = aData;
		}

		public JSONData(double aData) : this(aData.ToString("R", CultureInfo.InvariantCulture), true)
		{
		}

		public JSONData(int aData) : this(aData.ToString(CultureInfo.InvariantCulture), true)
		{
		}

		public JSONData(bool aData) : this(aData ? "true" : "false", true)
		{
		}

		internal JSONData(string aData, bool bare)
		{
			m_Data = aData;
			m_Bare = bare;
		}

		public override string Value
		{
			get { return m_Data; }
		}

		public override string ToString()
		{
			return m_Bare ? m_Data : Quote(m_Data ?? string.Empty);
		}
	}
}
