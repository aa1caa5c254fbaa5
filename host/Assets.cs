// The start's asset loader: reads the JSON data files of 002_LorvaTor/data into the game's assets and prefabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LorvaTor.ScreenModule;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
	/// <summary>
	/// One file per asset, named after it: {"$type": "ClassName", "Field": value, ...}, fields as the engine serializes
	/// them (public or [SerializeField]; the engine's own components: their properties). A field holding an engine object
	/// takes "@Name" for another asset file, a component type name for a prefab whose root carries that component, or an
	/// inline {"$type": ...} object: in a prefab's component, a child object of it, unless the field is named ...Prefab.
	/// An object may also carry "$with": [more component type names], "$children": [inline objects under it] and "$name" (its
	/// object's name); "#Name" is the object so named (or that component of it), declared before in the file.
	/// </summary>
	public class Assets
	{
		private readonly string m_Folder;
		private readonly Dictionary<string, object> m_Loaded = new Dictionary<string, object>();
		private readonly JsonSerializer m_Serializer;
		// The object of the prefab component being filled, for inline child objects.
		private readonly Stack<GameObject> m_Owners = new Stack<GameObject>();

		public Assets(string aFolder)
		{
			m_Folder = aFolder;
			m_Serializer = new JsonSerializer { ContractResolver = new FieldResolver() };
			m_Serializer.Converters.Add(new StringEnumConverter());
			m_Serializer.Converters.Add(new ReferenceConverter(this));
		}

		public static Type FindType(string aName)
		{
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(aName, false)).FirstOrDefault(t => t != null)
				?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == aName || t.FullName == aName);
		}

		/// <summary>The asset of a data file, loaded once.</summary>
		public object Load(string aName)
		{
			object lAsset;
			if (!m_Loaded.TryGetValue(aName, out lAsset))
			{
				JObject lData = JObject.Parse(File.ReadAllText(Path.Combine(m_Folder, aName + ".json")));
				lAsset = Create(lData, aName);
				m_Loaded[aName] = lAsset;
				Populate(lAsset, lData);
			}
			return lAsset;
		}

		private object Create(JObject aData, string aName)
		{
			Type lType = FindType((string)aData["$type"]);
			if (typeof(ScriptableObject).IsAssignableFrom(lType))
			{
				ScriptableObject lAsset = ScriptableObject.CreateInstance(lType);
				lAsset.name = aName;
				return lAsset;
			}
			return typeof(Component).IsAssignableFrom(lType) ? (object)Prefab(lType) : Activator.CreateInstance(lType, true);
		}

		private void Populate(object aTarget, JObject aData)
		{
			object lTarget = aTarget is GameObject lPrefab ? Root(lPrefab, FindType((string)aData["$type"])) : aTarget;
			JObject lFields = (JObject)aData.DeepClone();
			lFields.Remove("$type");
			GameObject lObject = (lTarget as Component)?.gameObject;
			// "$with": more components on the object; "$children": inline objects under it.
			foreach (string lWith in (lFields["$with"] ?? new JArray()).Values<string>())
			{
				lObject.AddComponent(FindType(lWith));
			}
			if (lFields["$name"] != null)
			{
				lObject.name = (string)lFields["$name"];
			}
			m_Owners.Push(lObject);
			foreach (JObject lChild in (lFields["$children"] ?? new JArray()).Children<JObject>())
			{
				Reference(lChild, typeof(GameObject), "$children");
			}
			lFields.Remove("$with");
			lFields.Remove("$children");
			lFields.Remove("$name");
			using (JsonReader lReader = lFields.CreateReader())
			{
				m_Serializer.Populate(lReader, lTarget);
			}
			m_Owners.Pop();
		}

		/// <summary>
		/// A prefab whose root carries the component; a screen prefab holds its canvas and
		/// camera, as ScreenManager expects.
		/// </summary>
		public GameObject Prefab(Type aType)
		{
			GameObject lPrefab = Engine.CreatePrefab(aType.Name);
			lPrefab.AddComponent(aType);
			if (typeof(BaseScreen).IsAssignableFrom(aType))
			{
				lPrefab.AddComponent<Canvas>();
				lPrefab.AddComponent<Camera>();
			}
			return lPrefab;
		}

		private object Reference(JToken aToken, Type aType, string aField)
		{
			if (aToken.Type == JTokenType.Null)
			{
				return null;
			}
			object lAsset;
			string lName = aToken.Type == JTokenType.String ? (string)aToken : null;
			if (lName != null && lName.StartsWith("#"))
			{
				lAsset = m_Owners.SelectMany(o => o.GetComponentsInChildren<Transform>(true)).First(t => t.name == lName.Substring(1)).gameObject;
			}
			else if (lName != null && lName.StartsWith("@"))
			{
				lAsset = Load(lName.Substring(1));
			}
			else if (lName != null)
			{
				lAsset = Prefab(FindType(lName));
			}
			else
			{
				lAsset = Create((JObject)aToken, null);
				GameObject lOwner = m_Owners.Count > 0 ? m_Owners.Peek() : null;
				if (lAsset is GameObject lChild && lOwner != null && !aField.Contains("Prefab"))
				{
					lChild.transform.SetParent(lOwner.transform, false);
				}
				Populate(lAsset, (JObject)aToken);
			}
			GameObject lPrefab = lAsset as GameObject;
			if (lPrefab == null || aType == typeof(GameObject) || aType == typeof(UnityEngine.Object))
			{
				return lAsset;
			}
			return Root(lPrefab, aType);
		}

		private static Component Root(GameObject aPrefab, Type aType)
		{
			return aPrefab.GetComponentsInChildren<Component>(true).First(c => aType.IsInstanceOfType(c));
		}

		/// <summary>Fields as the engine serializes them: public or [SerializeField], never properties.</summary>
		private class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type aType)
			{
				var lMembers = new List<MemberInfo>();
				for (Type lType = aType; lType != null && lType != typeof(object); lType = lType.BaseType)
				{
					lMembers.AddRange(lType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
					if (lType.Assembly == typeof(UnityEngine.Object).Assembly)
					{
						lMembers.AddRange(lType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).Where(p => p.CanWrite));
					}
				}
				return lMembers;
			}

			protected override JsonProperty CreateProperty(MemberInfo aMember, MemberSerialization aMemberSerialization)
			{
				JsonProperty lProperty = base.CreateProperty(aMember, aMemberSerialization);
				lProperty.Writable = lProperty.Readable = true;
				return lProperty;
			}
		}

		private class ReferenceConverter : JsonConverter
		{
			private readonly Assets m_Assets;

			public ReferenceConverter(Assets aAssets) { m_Assets = aAssets; }

			// Also an abstract class's object (the engine's serialized references), given inline with its "$type".
			public override bool CanConvert(Type aType) { return typeof(UnityEngine.Object).IsAssignableFrom(aType) || aType.IsAbstract && !aType.IsInterface; }

			public override object ReadJson(JsonReader aReader, Type aType, object aExisting, JsonSerializer aSerializer)
			{
				string lField = aReader.Path.Substring(aReader.Path.LastIndexOf('.') + 1);
				return m_Assets.Reference(JToken.Load(aReader), aType, lField);
			}

			public override bool CanWrite => false;

			public override void WriteJson(JsonWriter aWriter, object aValue, JsonSerializer aSerializer) { throw new NotSupportedException(); }
		}
	}
}
