// Stand-in for the game engine's (Unity's) assets and storage: Resources read from JSON files in
// the build output, JsonUtility (through Newtonsoft.Json), PlayerPrefs in a JSON file, and the
// placeholder assets (Material, Mesh, Sprite, AudioClip, AnimationClip, AnimationCurve).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string menuName;
	}

	public class ScriptableObject : Object { }

	public class Mesh : Object { }

	public class Sprite : Object { }

	public class AudioClip : Object
	{
		public float length = 0.5f;
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		private readonly Dictionary<string, Color> mColors = new Dictionary<string, Color>();

		public Material() { }

		public Material(Material source)
		{
			if (source != null)
			{
				name = source.name;
				color = source.color;
			}
		}

		public void SetColor(string propertyName, Color value) { mColors[propertyName] = value; }

		public Color GetColor(string propertyName) { Color c; return mColors.TryGetValue(propertyName, out c) ? c : color; }
	}

	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	/// <summary> Keys joined by straight lines; flat before the first key and after the last. </summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public int length { get { return keys.Length; } }

		public float Evaluate(float time)
		{
			if (keys.Length == 0) { return 0f; }
			if (time <= keys[0].time) { return keys[0].value; }
			for (int i = 1; i < keys.Length; i++)
			{
				if (time <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
				}
			}
			return keys[keys.Length - 1].value;
		}
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> mCache = new Dictionary<string, Object>();

		private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			path = path.Trim('/');
			Object asset;
			if (!mCache.TryGetValue(path, out asset))
			{
				string file = Path.Combine(Root, path + ".json");
				if (!File.Exists(file)) { return null; }
				asset = (Object)Activator.CreateInstance(type, true);
				asset.name = Path.GetFileName(path);
				mCache[path] = asset;
				JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
			}
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = path.Trim('/');
			string dir = Path.Combine(Root, folder);
			if (!Directory.Exists(dir)) { return new T[0]; }
			return Directory.GetFiles(dir, "*.json").OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Load<T>(folder + "/" + Path.GetFileNameWithoutExtension(f))).Where(a => a != null).ToArray();
		}
	}

	/// <summary> Public and [SerializeField] fields, no properties; assets are given by their resource path. </summary>
	public static class JsonUtility
	{
		private static readonly JsonSerializerSettings mSettings = new JsonSerializerSettings
		{
			ContractResolver = new FieldResolver(),
			Converters = { new AssetConverter() }
		};

		public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, mSettings); }
		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, mSettings); }
		public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, mSettings); }

		private class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> members = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) { members.Add(f); }
					}
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = true;
				property.Writable = true;
				return property;
			}
		}

		private class AssetConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				return reader.TokenType == JsonToken.String ? Resources.Load((string)reader.Value, objectType) : null;
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				writer.WriteValue(((Object)value).name);
			}
		}
	}

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				return string.IsNullOrEmpty(dir) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ring-game") : dir;
			}
		}
	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, string> mValues;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		private static Dictionary<string, string> Values
		{
			get
			{
				if (mValues == null)
				{
					mValues = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				}
				return mValues;
			}
		}

		public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Values[key] = value; }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
		}
	}
}
