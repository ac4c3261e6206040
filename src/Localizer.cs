/*
 * Loads localized strings from XML into one lazily created static instance, keyed by language tag
 * and then by string key, and expands ${token} placeholders against the selected language. Every
 * public static member first calls InitializeInstance, which builds the instance and runs Refresh:
 * LoadStrings reads every source, then SelectLanguage picks a table and expands tokens inside it.
 * Specialize and Refresh rebuild all tables from scratch, so values added through RegisterString
 * are lost on the next refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

public class Localizer {
	Localizer() {
		currentSpecs = new Dictionary<string, string>();
		currentLanguage = "en";
	}
	string currentLanguage = "en";
	public static bool UseMetric {
		get {
			InitializeInstance();
			// True for any selected language other than "en".
			return instance.currentLanguage != "en";
		}
	}
	public static Dictionary<string, string> Strings {
		get {
			InitializeInstance();
			return instance.currentStrings;
		}
	}
	Dictionary<string, Dictionary<string, string>> strings;
	Dictionary<string, string> currentStrings;
	Dictionary<string, string> currentSpecs;
	/// <summary>
	/// Captures the text between "${" and the next "}" as token, so "${Menu/Start}" yields the
	/// token "Menu/Start".
	/// </summary>
	Regex substitutionRegex = new Regex(@"\$\{(?<token>[^\}]*)\}");
	MatchEvaluator substitutionEvaluator = new MatchEvaluator(SubstitutionEvaluator);

	void LoadStrings() {
		strings = new Dictionary<string, Dictionary<string, string>>();
		Object[] stringData = Resources.LoadAll("Strings", typeof(TextAsset));
		foreach (Object item in stringData) {
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			TextAsset xml = (TextAsset)item;
			xmlDoc.LoadXml(xml.text);
			LoadLanguageFromXml(xmlDoc);
		}
		// Embedded resources load after the Resources assets, so an embedded item replaces one
		// with the same language and key.
		LoadEmbeddedLanguages();
	}

	void Refresh() {
		LoadStrings();
		SelectLanguage(currentLanguage);
	}

	void translateStrings() {
		// Entries are copied out first because assigning into a dictionary while enumerating it
		// throws InvalidOperationException.
		List<KeyValuePair<string, string>> keys = new List<KeyValuePair<string, string>>();
		foreach (var item in currentStrings) {
			keys.Add(item);
		}
		foreach (var item in keys) {
			currentStrings[item.Key] = translate(item.Value);
		}
	}
	public void LoadLanguageFromXml(XmlDocument doc) {
		XmlNode stringsNode = doc["strings"];
		string tag = stringsNode.Attributes["lang"].Value;
		if (!strings.ContainsKey(tag))
			strings[tag] = new Dictionary<string, string>();
		Dictionary<string, string> language = strings[tag];
		foreach (XmlNode item in stringsNode.ChildNodes) {
			if (item.Name == "item") {
				//conditions
				bool addIt = true;
				for (int i = 0; i < item.Attributes.Count; i++) {
					XmlAttribute att = item.Attributes[i];
					if (att.Name.StartsWith("spec-")) {
						// An item with spec-platform="pc" is kept only when Specialize has set
						// "platform" to "pc". A missing or different spec skips the item.
						if (!currentSpecs.ContainsKey(att.Name.Substring("spec-".Length)) || currentSpecs[att.Name.Substring("spec-".Length)] != att.Value) {
							addIt = false;
						}
					}
				}
				if (addIt) {
					string name = item.Attributes["key"].Value;
					string val = item.InnerText;
					language[name] = val;
				}
			}
		}
	}

	public void LoadEmbeddedLanguages() {
		Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
		foreach (var assembly in assemblies) {
			string[] names = assembly.GetManifestResourceNames();
			foreach (var manName in names) {
				if (manName.EndsWith(".xml")) {
					using StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(manName));
					XmlDocument doc = new XmlDocument();
					doc.XmlResolver = null;
					doc.Load(reader);
					if (doc["strings"] != null) {
						LoadLanguageFromXml(doc);
					}
				}
			}
		}
	}
	/// <summary>
	/// The language must already have a table, because an unknown lang makes the indexer throw
	/// KeyNotFoundException.
	/// </summary>
	void Register(string lang, string key, string value) {
		strings[lang][key] = value;
	}
	public static void RegisterString(string lang, string key, string value) {
		InitializeInstance();
		instance.Register(lang, key, value);
	}
	private static void InitializeInstance() {
		if (instance == null) {
			instance = new Localizer();
			instance.Refresh();
		}
	}
	public static void SelectLanguage(string tag) {
		InitializeInstance();
		if (instance.strings.ContainsKey(tag)) {
			instance.currentStrings = instance.strings[tag];
			instance.currentLanguage = tag;
		} else if (instance.strings.ContainsKey("en")) {
			instance.currentStrings = instance.strings["en"];
			instance.currentLanguage = "en";
		} else {
			instance.currentStrings = new Dictionary<string, string>();
			instance.currentLanguage = string.Empty;
		}
		// Expansion writes into the shared table itself, so the expanded values replace the loaded
		// ones until the next Refresh.
		instance.translateStrings();
	}

	public static bool HasString(string token) {
		InitializeInstance();
		return instance.currentStrings.ContainsKey(token);
	}
	static string translate(string input) {
		return instance.substitutionRegex.Replace(input, instance.substitutionEvaluator);
	}

	public static string Translate(string input) {
		InitializeInstance();
		return translate(input);
	}

	static string SubstitutionEvaluator(Match m) {
		string result;
		// On Android and iOS, a key with "/mobile" appended takes priority over the plain key.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			if (instance.currentStrings.TryGetValue(m.Groups["token"].Value + "/mobile", out result))
				return result;
		}
		if (instance.currentStrings.TryGetValue(m.Groups["token"].Value, out result))
			return result;
		// Unknown tokens are left as written, so "${Missing}" comes back unchanged.
		return m.Value;
	}

	static Localizer instance;

	public static void Specialize(string specName, string value) {
		InitializeInstance();
		instance.currentSpecs[specName] = value;
		// A full reload is needed because spec filtering happens only while the XML items are
		// read.
		instance.Refresh();
	}
}
