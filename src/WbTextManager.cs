/*
 * Loads every localised text from one XML file into a static table keyed by text id and then
 * language code, and returns texts in the language set by WbSystemSettings.setSystemLanguage.
 * loadTexts deserialises the file into WbTextData, whose initTextEntrys fills textEntrys, so
 * getText must not run before loadTexts. UI labels register in a list that updateLabels walks to
 * refresh each one.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class WbTextManager 
{
	
	public static string currentLanguage = "de"; // "en", "de", "us", "fr", "es", "pt", "cn", "ru", "kr"
	private const string LANGUAGE_FILENAME = "language.xml";	
	public static bool specialLanguage = false;
	public static Dictionary<string, Dictionary<string, string>> textEntrys;
	public static List<WbUILabel> uiLabels;
	
	/// <summary>
	/// Recreates both static collections, so labels registered before a reload are no longer in the
	/// list.
	/// </summary>
	public static void loadTexts()
	{
		textEntrys = new Dictionary<string, Dictionary<string, string>>();
		uiLabels = new List<WbUILabel>();
		
		StreamReader sr;
		if(WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android)
		{
		
			// On Android the file lies inside the application package and is fetched through WWW;
			// the empty loop blocks until it finishes or reports an error.
			WWW www_loader = new WWW(WbSystemSettings.getLocalisationPath()+LANGUAGE_FILENAME);
			while (!www_loader.isDone && www_loader.error == null){}; 
			sr = new StreamReader(new MemoryStream(www_loader.bytes));
		}
		else
		{
			sr = new StreamReader(WbSystemSettings.getLocalisationPath()+LANGUAGE_FILENAME);
		}
		
		XmlSerializer serializer = new XmlSerializer(typeof(WbTextData));
		WbTextData tdata = (WbTextData)serializer.Deserialize(sr);
		
		tdata.initTextEntrys();

		sr.Close();
	}
	
	/// <summary>
	/// An unknown id returns the id itself when returnId is set, otherwise "Error &lt;lang&gt;:
	/// &lt;id&gt;". A text that ends up empty returns "Missing &lt;lang&gt;: &lt;id&gt;".
	/// </summary>
	public static string getText(string textId, bool returnId = false)
	{
		if(textId == string.Empty || textId == null)
		{
			return string.Empty;
		}
		
		if(textEntrys.ContainsKey(textId))
		{
			string ret = textEntrys[textId][currentLanguage];
			ret = ret.Replace("#playerName#", WbPlayerManager.getPlayerName());
			ret = ret.Replace("\\n", "\n");
			
			
			
			if(specialLanguage)
			{
				// Strips any bracketed run of five or six characters, e.g. "Press [ff0000]OK"
				// becomes "Press OK", while "[-]" stays.
				Regex r = new Regex("\\[.{5,6}\\]");

				//Es gibt zwei Zeichen die eingefuegt werden: "\n" und "[#ff0000]".
				ret = r.Replace(ret,string.Empty);
				
			}
			
			if(ret.Equals(string.Empty))
			{
				return "Missing "+currentLanguage+": " + textId;
			}
			
			return ret;
		}
		else
		{
			if(returnId)
			{
				return textId;
			}
			else
			{
				return "Error "+currentLanguage+": " + textId;
			}
		}
		
	}
	
	
	public static bool containsText(string textId)
	{
		return textEntrys.ContainsKey(textId);
	}
	
	
	public static void addLabel(WbUILabel wbLabel)
	{
		uiLabels.Add(wbLabel);
	}
	
	public static void removeLabel(WbUILabel wbLabel)
	{
		if(uiLabels.Contains(wbLabel))
		{
			uiLabels.Remove(wbLabel);
		}
	}
	
	
	public static void updateLabels()
	{
		foreach(WbUILabel wblabel in uiLabels)
		{
			wblabel.updateText();
		}
	}
	
}

[XmlRootAttribute("text")]
public class WbTextData
{
	[XmlElementAttribute("entry")]
	public List<WbTextDataEntrys> entrys;

	/// <summary>
	/// Skips entries without a key and keeps the first of any duplicate keys. Missing language
	/// elements keep their empty default, which getText reports as Missing.
	/// </summary>
	public void initTextEntrys()
	{
		foreach(WbTextDataEntrys entry in entrys)
		{
			if(entry.key != string.Empty)
			{
				Dictionary<string, string> d = new Dictionary<string, string>();
				d.Add("en",entry.en.Trim());
				d.Add("de",entry.de.Trim());
				d.Add("us",entry.us.Trim());
				d.Add("fr",entry.fr.Trim());
				d.Add("es",entry.es.Trim());
				d.Add("pt",entry.pt.Trim());
				d.Add("cn",entry.cn.Trim());
				d.Add("ru",entry.ru.Trim());
				d.Add("kr",entry.kr.Trim());
				
				if(!WbTextManager.textEntrys.ContainsKey(entry.key))
				{
					WbTextManager.textEntrys.Add(entry.key, d);
				}
				else
				{
					Debug.LogError("Duplicate language entry: " + entry.key + " already exists!");
				}
				
			}
		}
	}
}

public class WbTextDataEntrys
{
	[XmlAttributeAttribute("key")]
	public string key = string.Empty;
	
	public string en = string.Empty;
	public string de = string.Empty;
	public string us = string.Empty; // Special for the US
	public string fr = string.Empty;
	public string es = string.Empty;
	public string pt = string.Empty;
	
	public string cn = string.Empty;
	public string ru = string.Empty;
	public string kr = string.Empty;
}
