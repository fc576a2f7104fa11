using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// The player's saved values: one JSON value per [SaveableProperty] member, by key. The local
	/// file keeps every entry; SerializeToString (the progression sent to the back office) keeps
	/// the REMOTE and ALL ones.
	/// </summary>
	public class SaveData
	{
		public JObject values = new JObject();
		/// <summary>Keys whose destination is LOCAL.</summary>
		public List<string> localKeys = new List<string>();
		/// <summary>Unix time (ms) of the last change.</summary>
		public long timestamp;
		[JsonIgnore]
		public bool isDirty;

		static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
		{
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore
		});

		class Saveable
		{
			public MemberInfo member;
			public SaveablePropertyAttribute attribute;
			public Type type { get { return member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType; } }
			public object Get(object o) { return member is FieldInfo ? ((FieldInfo)member).GetValue(o) : ((PropertyInfo)member).GetValue(o); }
			public void Set(object o, object v) { if (member is FieldInfo) ((FieldInfo)member).SetValue(o, v); else ((PropertyInfo)member).SetValue(o, v); }
		}

		static Dictionary<Type, List<Saveable>> membersCache = new Dictionary<Type, List<Saveable>>();

		/// <summary>Every saveable member of the type and of its base types, private ones too.</summary>
		static List<Saveable> GetSaveables(Type type)
		{
			List<Saveable> list;
			if (membersCache.TryGetValue(type, out list)) return list;
			list = new List<Saveable>();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MemberInfo m in t.GetFields(flags).Cast<MemberInfo>().Concat(t.GetProperties(flags).Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)))
				{
					var attr = m.GetCustomAttribute<SaveablePropertyAttribute>(true);
					if (attr != null) list.Add(new Saveable { member = m, attribute = attr });
				}
			}
			membersCache[type] = list;
			return list;
		}

		static string KeyOf(object obj, Saveable s, string prefix)
		{
			if (!string.IsNullOrEmpty(s.attribute.key)) return s.attribute.key;
			return (prefix ?? obj.GetType().Name) + "." + s.member.Name;
		}

		/// <summary>
		/// Writes the object's saveable members into the save (in memory). The prefix replaces the
		/// type name in the generated keys, for objects of a shared type.
		/// </summary>
		public void SetFromObject(object obj, string prefix = null)
		{
			if (obj == null) return;
			bool changed = false;
			foreach (Saveable s in GetSaveables(obj.GetType()))
			{
				string key = KeyOf(obj, s, prefix);
				object value = s.Get(obj);
				JToken token = value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer);
				if (!JToken.DeepEquals(values[key], token))
				{
					values[key] = token;
					changed = true;
				}
				bool local = s.attribute.destination == SaveablePropertyDestination.LOCAL;
				if (local && !localKeys.Contains(key)) localKeys.Add(key);
				else if (!local) localKeys.Remove(key);
			}
			if (changed)
			{
				timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				isDirty = true;
			}
		}

		/// <summary>
		/// Reads the object's saveable members back from the save. A missing entry gives the
		/// attribute's default value, or leaves the member untouched when there is none.
		/// </summary>
		public void GetForObject(object obj, string prefix = null)
		{
			if (obj == null) return;
			foreach (Saveable s in GetSaveables(obj.GetType()))
			{
				string key = KeyOf(obj, s, prefix);
				try
				{
					JToken token;
					if (values.TryGetValue(key, out token))
					{
						s.Set(obj, token.Type == JTokenType.Null ? null : token.ToObject(s.type, serializer));
					}
					else if (s.attribute.defaultValue != null)
					{
						s.Set(obj, JToken.FromObject(s.attribute.defaultValue).ToObject(s.type, serializer));
					}
				}
				catch (Exception e)
				{
					Debug.LogError("[SaveData] couldn't read " + key + " : " + e.Message);
				}
			}
		}

		/// <summary>The value stored under key (or, failing that, under a key ending in "." + key or a nested field of that name), as text; null if absent.</summary>
		public string FindValue(string key)
		{
			JToken token;
			if (!values.TryGetValue(key, out token))
			{
				JProperty prop = values.Properties().FirstOrDefault(p => p.Name.EndsWith("." + key))
					?? values.Descendants().OfType<JProperty>().FirstOrDefault(p => p.Name == key);
				token = prop != null ? prop.Value : null;
			}
			if (token == null || token.Type == JTokenType.Null) return null;
			return token is JValue ? Convert.ToString(((JValue)token).Value, System.Globalization.CultureInfo.InvariantCulture) : token.ToString(Formatting.None);
		}

		/// <summary>The progression for the back office: every entry but the LOCAL ones.</summary>
		public string SerializeToString()
		{
			JObject online = new JObject();
			foreach (JProperty p in values.Properties())
			{
				if (!localKeys.Contains(p.Name)) online[p.Name] = p.Value.DeepClone();
			}
			return new JObject { ["timestamp"] = timestamp, ["values"] = online }.ToString(Formatting.None);
		}

		/// <summary>The whole save, for the local file.</summary>
		public string ToFileString()
		{
			return new JObject
			{
				["timestamp"] = timestamp,
				["values"] = values,
				["localKeys"] = new JArray(localKeys.ToArray())
			}.ToString(Formatting.None);
		}

		/// <summary>Reads a string written by ToFileString or SerializeToString; null if it doesn't parse.</summary>
		public static SaveData FromString(string text)
		{
			if (string.IsNullOrEmpty(text)) return null;
			try
			{
				// dates stay text until a member of type DateTime reads them
				JObject o;
				using (JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(text)) { DateParseHandling = DateParseHandling.None })
				{
					o = JObject.Load(reader);
				}
				SaveData data = new SaveData();
				data.timestamp = o.Value<long?>("timestamp") ?? 0;
				data.values = o["values"] as JObject ?? new JObject();
				JArray local = o["localKeys"] as JArray;
				if (local != null) data.localKeys = local.Select(t => (string)t).ToList();
				return data;
			}
			catch (Exception e)
			{
				Debug.LogError("[SaveData] couldn't parse save : " + e.Message);
				return null;
			}
		}

		/// <summary>Copies every entry of other over this one.</summary>
		public void Merge(SaveData other)
		{
			foreach (JProperty p in other.values.Properties())
			{
				values[p.Name] = p.Value.DeepClone();
			}
			timestamp = Math.Max(timestamp, other.timestamp);
			isDirty = true;
		}
	}
}
