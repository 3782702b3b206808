using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class LocalizationManager : MonoBehaviour {

	#region Enums
	public enum Language {
		English,
		Italian,
		French,
		German,
		Spanish,
		Portuguese,
		Russian,
		Turkish,
		Dutch,
		Brasilian
	}
	#endregion

	#region Structs
	public struct Quote {
		public string text;
		public string author;
		
		public Quote( string q, string a )
		{
			text = q;
			author = a;
		}
	}
	#endregion

	#region Properties
	public static LocalizationManager Instance {
		get {
			if(_instance == null)
			{
				GameObject lmGO = new GameObject("LocalizationManager");
				_instance = lmGO.AddComponent<LocalizationManager>();
			}
			
			return _instance;
		}
	}
	#endregion
	
	#region Public Methods

	#endregion
	
	#region Private Members
	static LocalizationManager _instance = null;
	
	private Dictionary<string, Dictionary<Language, string>> m_localizedTexts = new Dictionary<string, Dictionary<Language, string>>();
	private Dictionary<string, Dictionary<Language, Quote>> m_localizedQuotes = new Dictionary<string, Dictionary<Language, Quote>>();

	private Language m_systemLanguage;
	#endregion

	#region MonoBehaviour
	void Awake() {
		if(_instance != null)
		{
			Destroy(gameObject);
			return;
		}
		
		_instance = this;
		DontDestroyOnLoad(gameObject);
		
		LoadLocalizationData();
	}

	public string GetLocalizedText(string id) {
		string localized = id;
		
		if(m_localizedTexts.ContainsKey(id)) {
			localized = m_localizedTexts[id].ContainsKey(m_systemLanguage) ? m_localizedTexts[id][m_systemLanguage] : m_localizedTexts[id][Language.English];
		}
		
		return localized;
	}
	
	public void GetLocalizedQuote(string id, out string quote, out string author) {
		quote = string.Empty;
		author = string.Empty;
		
		if(m_localizedQuotes.ContainsKey(id)) {
			quote = m_localizedQuotes[id].ContainsKey(m_systemLanguage) ? m_localizedQuotes[id][m_systemLanguage].text : m_localizedQuotes[id][Language.English].text;
			author = m_localizedQuotes[id].ContainsKey(m_systemLanguage) ? m_localizedQuotes[id][m_systemLanguage].author : m_localizedQuotes[id][Language.English].author;
		}
	}
	
	public Language GetSystemLanguage() {
		string systemLanguage = "en";
		string systemCountry = "EN";
		Language language = Language.English;
		
#if UNITY_ANDROID
		AndroidJavaClass locale = new AndroidJavaClass ("java/util/Locale");
			AndroidJavaObject defaultLocale = locale.CallStatic<AndroidJavaObject>("getDefault");    
			systemCountry = defaultLocale.Call<string>("getCountry");
			systemLanguage = defaultLocale.Call<string>("getLanguage");
#endif
		
		switch(systemLanguage) {
		case "en":
			language = Language.English;
			break;
		case "it":
			language = Language.Italian;
			break;
		case "fr":
			language = Language.French;
			break;
		case "es":
			language = Language.Spanish;
			break;
		case "de":
			language = Language.German;
			break;
		case "ru":
			language = Language.Russian;
			break;
		case "pt":
			if(systemCountry.Equals("BR")) {
				language = Language.Brasilian;
			} else {
				language = Language.Portuguese;
			}
			break;
		case "tr":
			language = Language.Turkish;
			break;
		case "nl":
			language = Language.Dutch;
			break;
		default:
			language = Language.English;
			break;
		}
		
		Debug.Log("LocalizationManager::GetSystemLanguage("+systemLanguage+"_"+systemCountry+", "+language+")");
		return language;
	}
	
	private void LoadLocalizationData() {
		m_systemLanguage = GetSystemLanguage();
		
		TextAsset lLocalizedXMLFile = Resources.Load("LocalizedText", typeof(TextAsset)) as TextAsset;
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(lLocalizedXMLFile.text);
		
		XmlNodeList textList = xmlDoc.GetElementsByTagName("text");
		XmlNodeList quoteList = xmlDoc.GetElementsByTagName("quote");
		
		foreach(XmlNode lNode in textList) {
			XmlNodeList lValues = lNode.ChildNodes;
			
			Dictionary<Language, string> texts = new Dictionary<Language, string>();
			
			foreach(XmlNode lVal in lValues) {
				Language language = Language.English;
				
				switch(lVal.Name) {
				case "en-EN":
					language = Language.English;
					break;
				case "it-IT":
					language = Language.Italian;
					break;
				case "fr-FR":
					language = Language.French;
					break;
				case "es-ES":
					language = Language.Spanish;
					break;
				case "de-DE":
					language = Language.German;
					break;
				case "ru-RU":
					language = Language.Russian;
					break;
				case "pt-PT":
					language = Language.Portuguese;
					break;
				case "tr-TR":
					language = Language.Turkish;
					break;
				case "nl-NL":
					language = Language.Dutch;
					break;
				case "pt-BR":
					language = Language.Brasilian;
					break;
				default:
					language = Language.English;
					break;
				}
				
				texts.Add(language, lVal.InnerText.Replace("\\n", "\n"));
			}
			
			m_localizedTexts.Add(lNode.Attributes["id"].InnerText, texts);
		}
		
		foreach(XmlNode lNode in quoteList) {
			XmlNodeList lValues = lNode.ChildNodes;
			
			Dictionary<Language, Quote> texts = new Dictionary<Language, Quote>();
			
			foreach(XmlNode lVal in lValues) {
				Language language = Language.English;
				
				switch(lVal.Name) {
				case "en-EN":
					language = Language.English;
					break;
				case "it-IT":
					language = Language.Italian;
					break;
				case "fr-FR":
					language = Language.French;
					break;
				case "es-ES":
					language = Language.Spanish;
					break;
				case "de-DE":
					language = Language.German;
					break;
				case "ru-RU":
					language = Language.Russian;
					break;
				case "pt-PT":
					language = Language.Portuguese;
					break;
				case "tr-TR":
					language = Language.Turkish;
					break;
				case "nl-NL":
					language = Language.Dutch;
					break;
				case "pt-BR":
					language = Language.Brasilian;
					break;
				default:
					language = Language.English;
					break;
				}
				
				texts.Add(language, new Quote(lVal.InnerText.Replace("\\n", "\n"), lNode.Attributes["author"].InnerText));
			}
			
			m_localizedQuotes.Add(lNode.Attributes["id"].InnerText, texts);
		}
	}
	
	void Update() {
		if(Input.GetKeyDown(KeyCode.L)) {
			m_systemLanguage = (Language)(((int)m_systemLanguage + 1) % 10);
		}
	}
	#endregion

}
