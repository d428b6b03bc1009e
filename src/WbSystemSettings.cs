/*
 * Works out at startup where the game reads its bundled data and writes its profiles, which
 * platform and form factor it runs on, which language the text system uses, and which shader
 * quality keywords are enabled. initSystemSettings drives all of it. It reads the device locale
 * and picks the language, then resets the platform record and sets the data path, which also fills
 * in the platform. It then sets the savegame path, which branches on that platform, and finally
 * the shader keywords, which read the phone and device flags. All state is static, so the path
 * getters return empty strings until initSystemSettings has run.
 */
using UnityEngine;
using System;
using System.IO;

/*
 * This class provides all basic platform informations and functions.
 */
public class WbSystemSettings
{
	public const string GAME_FOLDERNAME = "ConstructionSimulator2014";
	public const string SAVEGAME_FOLDERNAME = "Profiles";
	public const string SCREENSHOT_FOLDERNAME = "Screenshots";
	public const string MUSIC_FOLDERNAME = "Music";
	public const string LOCALISATION_FOLDERNAME = "Localisation";
	public const string MISSIONS_FOLDERNAME = "Missions";
	public const string EVENTS_FOLDERNAME = "Events";
	public const string HEROMISSIONS_FOLDERNAME = "HeroMissions";
	public const string TUTORIALS_FOLDERNAME = "Tutorials";
	public const string BUILDERMISSIONS_FOLDERNAME = "BuilderMissions";
	
	/// <summary>
	/// Base folder for bundled content, which every folder getter except getScreenshotPath builds
	/// on. It stays empty on any platform setDataPath has no branch for.
	/// </summary>
	private static string dataPath = string.Empty;
	/// <summary>
	/// Base folder for profiles, chosen by setSavegamePath from platformMain; it stays empty if no
	/// branch matches.
	/// </summary>
	private static string savegamePath = string.Empty;
	
	public static WbPlatform wbPlatform = new WbPlatform();
	public static SystemLanguage systemLanguage = SystemLanguage.German;
	/// <summary>
	/// Device locale string; the English fallback in setSystemLanguage compares it with "en-US" to
	/// choose between the "us" and "en" texts.
	/// </summary>
	public static string languageLocale = string.Empty;
	
	public static bool isDebug = false;
	
	public static void initSystemSettings()
	{
		
		//Language
		AndroidUtil au = new AndroidUtil();
		string lang = au.GetSystemLanguage();
		// Stored before setSystemLanguage runs, because its English fallback reads languageLocale.
		languageLocale = lang;
		setSystemLanguage();
		
		//Platform/Savegame/Debug
		dataPath = string.Empty;
		savegamePath = string.Empty;
		// The platform record is replaced before setDataPath fills it, so isMobile, isPhone and
		// platformDetail from an earlier call do not carry over.
		wbPlatform = new WbPlatform();
		isDebug = false;
		
		// Order matters here. setSavegamePath branches on platformMain, which only setDataPath
		// assigns, and setShaderDefines below reads isPhone and platformDetail from the same
		// record.
		setDataPath();
		setSavegamePath();	


		// Mobile platform "global" settings
		if (wbPlatform.isMobile)
		{
			//reduce the fps range to avoid overheating and battery drain.
			Application.targetFrameRate = 30;
		}

		setShaderDefines();
		
		//Warm Up the Shader abilities to create a constant loading state 
		Shader.WarmupAllShaders();
				
	}
	
	#region data path
	
	/**
	 * datapath can just be accessed via getter, but will be set only in this class 
	 */
	public static string getDataPath()
	{
		return dataPath;
	}
	
	/// <summary>
	/// Chooses the content base path for each platform and records the platform in wbPlatform. The
	/// editor and desktop players use StreamingAssets under Application.dataPath, iOS uses the Raw
	/// folder, and Android uses Application.streamingAssetsPath plus "/". An editor on neither Mac
	/// nor Windows gets a data path but no platformMain, so the error below is still logged.
	/// </summary>
	private static void setDataPath()
	{
		if(Application.isEditor)
		{
			dataPath = Application.dataPath + Path.DirectorySeparatorChar + "StreamingAssets" + Path.DirectorySeparatorChar;

			if(Application.platform == RuntimePlatform.OSXEditor)
			{
				wbPlatform.platformMain = WbPlatformMain.EditorMac;
			}
			else if(Application.platform == RuntimePlatform.WindowsEditor)
			{
				wbPlatform.platformMain = WbPlatformMain.EditorWin;
			}
		}
		else if(Application.platform == RuntimePlatform.WindowsPlayer)
		{
			dataPath = Application.dataPath + Path.DirectorySeparatorChar + "StreamingAssets" + Path.DirectorySeparatorChar;
			wbPlatform.platformMain = WbPlatformMain.PlayerWin;
		}
		else if(Application.platform == RuntimePlatform.OSXPlayer)
		{
			dataPath = Application.dataPath + Path.DirectorySeparatorChar + "StreamingAssets" + Path.DirectorySeparatorChar;
			wbPlatform.platformMain = WbPlatformMain.PlayerMac;
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			wbPlatform.platformMain = WbPlatformMain.IOS;
			wbPlatform.isMobile = true;

			// iPhone and iPod models count as phones; the iPhone 4 models report "iPhone3,x".
			string model = SystemInfo.deviceModel;
			if(model.StartsWith("iPhone") || model.StartsWith("iPod"))
			{
				wbPlatform.isPhone = true;
			}
			if(model.StartsWith("iPhone3,"))
			{
				wbPlatform.platformDetail = WbPlatformDetail.IPhone4;
			}
			dataPath = Application.dataPath + Path.DirectorySeparatorChar + "Raw" + Path.DirectorySeparatorChar;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		else if(Application.platform == RuntimePlatform.Android)		
		{
			wbPlatform.platformMain = WbPlatformMain.Android;
			wbPlatform.isMobile = true;

			//Check for 3,2 Inch Screen
			AndroidUtil au = new AndroidUtil();			
			int sizeName 					= au.getSizeName();
			// Any size value below 3 marks the device as a phone, which setShaderDefines then uses
			// in its low-end checks.
			if(sizeName < 3)
			{
				wbPlatform.isPhone = true;					
			}

			wbPlatform.platformDetail = WbPlatformDetail.Android;
			
			dataPath = Application.streamingAssetsPath + "/";
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		
		// Checked once after all branches, whenever none of them set platformMain; dataPath may
		// still have been set, as with an unrecognised editor.
		if(wbPlatform.platformMain == WbPlatformMain.Unknown)
		{
			Debug.LogError("Error while setting data path: Platform not supported");
		}
		
	}
	
	#endregion
	
	#region savegame path
	
	/**
	 * savegamepath can just be accessed via getter, but will be set only in this class 
	 * when no valid datapath was set, error loggin will be activated
	 */
	public static string getSavegamePath()
	{
		return savegamePath;
	}
	
	/// <summary>
	/// Builds the profile folder from platformMain, so setDataPath must run first. Mac uses the
	/// Personal folder directly, while Windows steps one level up with "..", e.g. Personal =
	/// &lt;home&gt;/Documents gives &lt;home&gt;/Documents/../Saved
	/// Games/ConstructionSimulator2014/Profiles/. The editor variants append Debug, keeping editor
	/// profiles apart from player ones, and mobile uses Application.persistentDataPath. Every path
	/// ends in a separator, which getScreenshotPath relies on.
	/// </summary>
	private static void setSavegamePath()
	{
		if(wbPlatform.platformMain == WbPlatformMain.PlayerMac)
		{
			savegamePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + 
				Path.DirectorySeparatorChar + "Saved Games" + Path.DirectorySeparatorChar + WbSystemSettings.GAME_FOLDERNAME + 
					Path.DirectorySeparatorChar + WbSystemSettings.SAVEGAME_FOLDERNAME + Path.DirectorySeparatorChar;
		}	
		else if(wbPlatform.platformMain == WbPlatformMain.EditorMac)
		{
			savegamePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + 
				Path.DirectorySeparatorChar + "Saved Games" + Path.DirectorySeparatorChar + WbSystemSettings.GAME_FOLDERNAME + 
					Path.DirectorySeparatorChar + WbSystemSettings.SAVEGAME_FOLDERNAME + Path.DirectorySeparatorChar + "Debug" + Path.DirectorySeparatorChar;
		}
		else if(wbPlatform.platformMain == WbPlatformMain.PlayerWin)
		{
			savegamePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar + ".." + 
				Path.DirectorySeparatorChar + "Saved Games" + Path.DirectorySeparatorChar + WbSystemSettings.GAME_FOLDERNAME + 
					Path.DirectorySeparatorChar + WbSystemSettings.SAVEGAME_FOLDERNAME + Path.DirectorySeparatorChar;
		}
		else if(wbPlatform.platformMain == WbPlatformMain.EditorWin)
		{
			savegamePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar + ".." + 
				Path.DirectorySeparatorChar + "Saved Games" + Path.DirectorySeparatorChar + WbSystemSettings.GAME_FOLDERNAME + 
					Path.DirectorySeparatorChar + WbSystemSettings.SAVEGAME_FOLDERNAME + Path.DirectorySeparatorChar + "Debug" + Path.DirectorySeparatorChar;
		}
		else if(wbPlatform.platformMain == WbPlatformMain.IOS)
		{
			//explaination see Unity help Application.persistenceDataPath
			savegamePath = Application.persistentDataPath + Path.DirectorySeparatorChar + WbSystemSettings.GAME_FOLDERNAME + Path.DirectorySeparatorChar + WbSystemSettings.SAVEGAME_FOLDERNAME + Path.DirectorySeparatorChar;
		}
		else if(wbPlatform.platformMain == WbPlatformMain.Android)
		{
		    savegamePath = Application.persistentDataPath + Path.DirectorySeparatorChar + WbSystemSettings.GAME_FOLDERNAME + Path.DirectorySeparatorChar + WbSystemSettings.SAVEGAME_FOLDERNAME + Path.DirectorySeparatorChar;
		}
		else
		{
			Debug.LogError("Error while setting savegame path: Platform not supported");
		}
		
	}
	#endregion
	
	// Supported languages are set "en", "de", "us", "fr", "es", "pt", "cn", "ru", "kr"
	public static void setSystemLanguage()
	{
		// Reset first, so only the Chinese, Russian and Korean branches leave specialLanguage set.
		WbTextManager.specialLanguage = false;
		
		// The fakeChinese flag overrides both the stored preference and the device language,
		// returning before PlayerPrefs is read.
		if(WbAdministration.instance.fakeChinese)
		{
			WbSystemSettings.systemLanguage = SystemLanguage.Chinese;
			WbTextManager.currentLanguage = "cn";
			WbTextManager.specialLanguage = true;
			return;
		}
		
		// A missing preference counts as automatic, which maps the device language; any other
		// stored value is treated as a language code.
		string l = PlayerPrefs.GetString("cs2014_language", "automatic");
		if(l.Equals("automatic"))
		{			
			if(Application.systemLanguage == SystemLanguage.German)
			{
				WbSystemSettings.systemLanguage = SystemLanguage.German;
				WbTextManager.currentLanguage = "de";
			}
			else if(Application.systemLanguage == SystemLanguage.French)
			{
				WbSystemSettings.systemLanguage = SystemLanguage.French;
				WbTextManager.currentLanguage = "fr";
			}			
			else if(Application.systemLanguage == SystemLanguage.Spanish)
			{
				WbSystemSettings.systemLanguage = SystemLanguage.Spanish;
				WbTextManager.currentLanguage = "es"; 
			}			
			else if(Application.systemLanguage == SystemLanguage.Portuguese)
			{
				WbSystemSettings.systemLanguage = SystemLanguage.Portuguese;
				WbTextManager.currentLanguage = "pt";
			}
			else if(Application.systemLanguage == SystemLanguage.Chinese)
			{
				WbSystemSettings.systemLanguage = SystemLanguage.Chinese;
				WbTextManager.currentLanguage = "cn";
				WbTextManager.specialLanguage = true;
			}
			else if(Application.systemLanguage == SystemLanguage.Russian)
			{
				WbSystemSettings.systemLanguage = SystemLanguage.Russian;
				WbTextManager.currentLanguage = "ru";
				WbTextManager.specialLanguage = true;
			}
			else if(Application.systemLanguage == SystemLanguage.Korean)
			{
				WbSystemSettings.systemLanguage = SystemLanguage.Korean;
				WbTextManager.currentLanguage = "kr";
				WbTextManager.specialLanguage = true;
			}
			else
			{
				// Every device language not listed above falls back to English, using the US texts
				// only when the locale read in initSystemSettings is exactly en-US.
				if(WbSystemSettings.languageLocale == "en-US")
				{
					WbTextManager.currentLanguage = "us"; 
				}
				else
				{
					WbTextManager.currentLanguage = "en";
				}

				WbSystemSettings.systemLanguage = SystemLanguage.English;
				
			}
		}
		else if(l.Equals("de"))
		{
			WbSystemSettings.systemLanguage = SystemLanguage.German;
			WbTextManager.currentLanguage = l;
		}
		else if(l.Equals("fr"))
		{
			WbSystemSettings.systemLanguage = SystemLanguage.French;
			WbTextManager.currentLanguage = l;
		}
		else if(l.Equals("es"))
		{
			WbSystemSettings.systemLanguage = SystemLanguage.Spanish;
			WbTextManager.currentLanguage = l;
		}
		else if(l.Equals("pt"))
		{
			WbSystemSettings.systemLanguage = SystemLanguage.Portuguese;
			WbTextManager.currentLanguage = l;
		}
		else if(l.Equals("us"))
		{
			WbSystemSettings.systemLanguage = SystemLanguage.English;
			WbTextManager.currentLanguage = l;
		}
		else if(l.Equals("cn"))
		{
			WbSystemSettings.systemLanguage = SystemLanguage.Chinese;
			WbTextManager.currentLanguage = l;
			WbTextManager.specialLanguage = true;
		}
		else if(l.Equals("ru"))
		{
			WbSystemSettings.systemLanguage = SystemLanguage.Russian;
			WbTextManager.currentLanguage = l;
			WbTextManager.specialLanguage = true;
		}
		else if(l.Equals("kr"))
		{
			WbSystemSettings.systemLanguage = SystemLanguage.Korean;
			WbTextManager.currentLanguage = l;
			WbTextManager.specialLanguage = true;
		}
		else
		{
			// A stored "en" also reaches this branch, giving English with currentLanguage "en".
			// Any other code is copied as it stands, and getText can only look up the nine codes
			// WbTextData adds.
			WbSystemSettings.systemLanguage = SystemLanguage.English;
			WbTextManager.currentLanguage = l;
		}
	
	}

	// ### Proposed file folder structure
	public static string getScreenshotPath()
	{
		// Screenshots go under the profile folder rather than dataPath, e.g.
		// .../Profiles/Screenshots/ for the Windows player.
		return getSavegamePath() + SCREENSHOT_FOLDERNAME + Path.DirectorySeparatorChar;
	}
	
	public static string getMusicPath()
	{
		// Each content getter appends one folder name and a separator to dataPath, e.g.
		// <game>_Data/StreamingAssets/ becomes <game>_Data/StreamingAssets/Music/.
		return dataPath + MUSIC_FOLDERNAME + Path.DirectorySeparatorChar;
	}
	
	public static string getLocalisationPath()
	{
		return dataPath + LOCALISATION_FOLDERNAME + Path.DirectorySeparatorChar;
	}
	
	public static string getMissionsPath()
	{
		return dataPath + MISSIONS_FOLDERNAME + Path.DirectorySeparatorChar;
	}
	
	public static string getEventsPath()
	{
		return dataPath + EVENTS_FOLDERNAME + Path.DirectorySeparatorChar;
	}

	public static string getHeroMissionsPath()
	{
		return dataPath + HEROMISSIONS_FOLDERNAME + Path.DirectorySeparatorChar;
	}
	
	public static string getTutorialsPath()
	{
		return dataPath + TUTORIALS_FOLDERNAME + Path.DirectorySeparatorChar;
	}
	
	public static string getBuilderMissionsPath()
	{
		return dataPath + BUILDERMISSIONS_FOLDERNAME + Path.DirectorySeparatorChar;
	}



	/// <summary>
	/// Starts from full quality and only lowers it, then turns each of the four switches into a
	/// pair of global shader keywords. One keyword of each pair is always enabled and the other
	/// disabled, so shaders branching on those keywords see exactly one of each.
	/// </summary>
	public static void setShaderDefines()
	{
		bool useNormal = true;
		bool useLightmap = true;
		bool useTreewind = true;
		bool useWeak = false;
		
		Shader.globalMaximumLOD = 1000;
		
		// iPhone 4 models, or the testShaderKeywords switch, drop normal maps, lightmaps and tree
		// wind, and select the weak variant.
		if (WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPhone4 || WbAdministration.instance.testShaderKeywords)
		{
			useNormal = false;
			useLightmap = false;
			useTreewind = false;
			useWeak = true;			
		}

		// Small phones keep normal maps but lose lightmaps and tree wind. An 800x480 or 480x320
		// screen qualifies, but 854x480 does not. Both limits apply to the orientation as
		// reported, so 480x800 does not qualify either.
		if (WbSystemSettings.wbPlatform.isPhone && Screen.width <= 800 && Screen.height <= 480)
		{
			useWeak = true;			
			useLightmap = false;
			useTreewind = false;					
		}
		
		// Phones reporting less than 1200 MB of memory get the same reduction whatever their
		// screen size; a 1280x720 phone with 1024 MB ends up weak with normal maps still on.
		if (WbSystemSettings.wbPlatform.isPhone && SystemInfo.systemMemorySize < 1200)
		{
			useWeak = true;			
			useLightmap = false;
			useTreewind = false;					
		}
		
		if(useNormal)
		{
			Shader.EnableKeyword("IS_NORMAL");
			Shader.DisableKeyword("NO_NORMAL");
		}
		else
		{
			Shader.EnableKeyword("NO_NORMAL");
			Shader.DisableKeyword("IS_NORMAL");
		}
		
		if(useLightmap)
		{
			Shader.EnableKeyword("IS_LIGHTMAP");
			Shader.DisableKeyword("NO_LIGHTMAP");
		}
		else
		{
			Shader.EnableKeyword("NO_LIGHTMAP");
			Shader.DisableKeyword("IS_LIGHTMAP");
		}

		if(useTreewind)
		{
			Shader.EnableKeyword("IS_TREES");
			Shader.DisableKeyword("NO_TREES");
		}
		else
		{
			Shader.EnableKeyword("NO_TREES");
			Shader.DisableKeyword("IS_TREES");
		}

		if(useWeak)
		{
			Shader.EnableKeyword("IS_WEAK");
			Shader.DisableKeyword("IS_STRONG");
		}
		else
		{
			Shader.EnableKeyword("IS_STRONG");
			Shader.DisableKeyword("IS_WEAK");
		}		
	}	
}
