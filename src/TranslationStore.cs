/*
 * Holds the id-to-text table for one language, loaded from an XML file under
 * Resources/Translation. When the language changes or a scene loads, it writes the texts into
 * fields marked [Translateable] on every live script. Each key is built from the scene, root
 * object, child path, declaring class and field name. The store is loaded at startup through the
 * RuntimeInitializeOnLoadMethod hook.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine.Events;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

[ResourceSingleton]
public class TranslationStore : MonoSingleton<TranslationStore>
{

	public string this[string key]
	{
		get
		{
			string value;
			// A missing or null entry yields an empty string, and square brackets become angle
			// brackets, so "[b]Hi[/b]" returns "<b>Hi</b>".
			return Translations.TryGetValue(key, out value) && value != null ? value.Replace('[', '<').Replace(']', '>') : string.Empty;
		}
	}

	public Translation[] translations = new Translation[] { new Translation() { primary = true } };

	Dictionary<string, string> Translations { get; set; }

	[ShowInInspector]
	public string currentKey { get; private set; }

	public readonly UnityEvent onLanguageChanged = new UnityEvent();

	void Awake()
	{
		Translations = new Dictionary<string, string>();
		onLanguageChanged.AddListener(TranslateLiveObjects);
		SceneManager.sceneLoaded += (scene, mode) => TranslateLiveObjects();
		// Without a saved "Language" preference the first entry marked primary is used; First
		// throws if no entry is primary.
		LoadTranslation(PlayerPrefs.GetString("Language", translations.First(t => t.primary).key));
	}

	public void LoadTranslation(string langKey)
	{
		currentKey = langKey;
		Debug.Log("LOADING TRANSLATION FOR " + langKey);
		// The language key doubles as the resource name, so "en" loads Resources/Translation/en.
		TextAsset ta = Resources.Load<TextAsset>("Translation/" + langKey);
		Translations.Clear();
		Debug.Log(ta.text);
		XmlSerializer serializer = new XmlSerializer(typeof(XmlTranslation));

		using (StringWriter textWriter = new StringWriter())
		{
			serializer.Serialize(textWriter, new XmlTranslation() { fields = new[] { new XmlTranslationItem(){id="foo",value="bar"},new XmlTranslationItem(){id="foo2",value="bar2"}}});
			Debug.Log("::: " + textWriter);
		}

		using (StringReader textReader = new StringReader(ta.text))
		{
			XmlTranslation translation = serializer.Deserialize(textReader) as XmlTranslation;
			// A file without items leaves the table empty. Dictionary.Add throws on a duplicate
			// id.
			translation.fields = translation.fields ?? new XmlTranslationItem[] { };
			foreach (var item in translation.fields)
			{
				Translations.Add(item.id, item.value);
			}
        }

		// Listeners, including TranslateLiveObjects, run only after the table is filled.
		onLanguageChanged.Invoke();
	}

	public static string GetXmlString(Transform t, System.Reflection.FieldInfo field, string sceneName, string objectName)
	{
		// The root is left out of the path because the loop stops at its child. Under root
		// "Canvas" > "Menu" > "Title" with scene "Main" and field text on Label, the key is
		// "Main.Canvas.Menu.Title.Label.text". For the root itself it is "Main.Canvas.Label.text".
		if (t.parent != null)
		{
			string path = t.name;
			while (t.parent != null && t.parent.parent != null)
			{
				t = t.parent;
				path = t.name + "." + path;
			}
			return sceneName + "." + objectName + "." + path + "." + field.DeclaringType.Name + "." + field.Name;
		}
		return sceneName + "." + objectName + "." + field.DeclaringType.Name + "." + field.Name;
	}

	// Every [Translateable] field of the live scripts gets its text under the GetXmlString key;
	// array elements add their index. A field whose keys the file lacks is left as it is.
	public void TranslateLiveObjects()
	{
		// DeclaredOnly plus the walk up the base types also reaches private fields of parent
		// classes, stopping before MonoBehaviour itself.
		foreach (MonoBehaviour component in FindObjectsOfType<MonoBehaviour>())
			for (Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsDefined(typeof(TranslateableAttribute), true))
						continue;
					string key = GetXmlString(component.transform, field, component.gameObject.scene.name, component.transform.root.name);
					object value = field.GetValue(component);
					if (field.FieldType == typeof(string) && Translations.ContainsKey(key))
						field.SetValue(component, this[key]);
					else if (value is ITranslateable && HasKeysUnder(key))
						((ITranslateable)value).Translate(key);
					else if (value is ITranslateable[])
						for (int i = 0; i < ((ITranslateable[])value).Length; i++)
							if (HasKeysUnder(key + "." + i))
								((ITranslateable[])value)[i].Translate(key + "." + i);
				}
	}

	bool HasKeysUnder(string prefix)
	{
		// The trailing dot keeps prefix "a.b" from matching keys under "a.bc".
		return Translations.Keys.Any(k => k.StartsWith(prefix + "."));
	}

	[RuntimeInitializeOnLoadMethodAttribute]
	static void Init()
	{
		// Runs automatically when the game starts, so the store is loaded without any scene having
		// to reference it.
		MonoSingleton<TranslationStore>.Load();
	}
}
