/*
 * Manages save profiles as files in the savegame directory, one XML file per profile: plain in
 * debug builds and encrypted through WbCryptoProvider otherwise. loadProfiles must run first,
 * because it builds the path-to-profile map and the three-slot array that the other methods index.
 * Loading a slot makes that profile current and fires profileLoaded. Restorable objects register
 * with the current profile, and saving gathers their state into it before the file is written.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;

/* Holds all profiles. Handles the profiles at runtime. */
public class WbProfileManager
{
	/// <summary>
	/// Keyed by full file path. getFilename finds a profile's path by searching this map for the
	/// same object reference.
	/// </summary>
	private static Dictionary<String, WbProfile> profiles;
	private static WbProfile currentProfile = null;
	//Holds the first 3 profiles (and null if less than 3 profiles are existent)
	private static WbProfile[] profileSlots;
	
    /// <summary>
    /// Returns null when no profile is current, so objects that register early get no parameters.
    /// </summary>
    public static List<WbRestorableXmlParameter> registerRestorableObject(WbRestorableObject obj)
    {
        if (currentProfile != null)
            return currentProfile.registerRestorableObject(obj);

        return null;
    }

    public static void removeRestorableObject(string id)
    {

        if (currentProfile != null)
            currentProfile.removeRestorableObject(id);


    }

	public static void loadProfileData(int profileSlot)
	{
		// The slot must be 0 to 2; a larger index throws before the null check is reached.
		if(profileSlots[profileSlot] == null)
		{
			Debug.LogError("Profile not found!");
			return;
		}

		currentProfile = profileSlots[profileSlot];

		WbEventParameter wep = new WbEventParameter();
		wep.addParameter("profile", currentProfile);
		WbEventManager.fireEvent("profileLoaded", wep);
	}
	
	public static List<WbProfile> getProfiles()
	{
		// Returns a copy, so callers can change the list without touching the map.
		return new List<WbProfile>(profiles.Values);
	}
	
	public static WbProfile getProfile(int profileSlot)
	{
		return profileSlots[profileSlot];
	}
	
	public static void setProfile(int profileSlot, WbProfile profile)
	{
		profileSlots[profileSlot] = profile;
	}
	
	public static WbProfile createProfile(int profileSlot, String profileName)
	{
		WbProfile newProfile = new WbProfile();

		newProfile.profileSlot = profileSlot;

		// The stored name is a leading '#' followed by each character's numeric code and a '#':
		// "AB" becomes "#65#66#".
		string s = "#";
		foreach (char c in profileName.ToCharArray())
		{
            s += (int)c + "#";
		}

		newProfile.profileName = s;
		// The new profile gets a fresh file path, and saveProfile writes it immediately.
		// profileSlots is not updated here; setProfile does that.
		profiles.Add(generateFilename(), newProfile);
		
		saveProfile(newProfile);
		
		return newProfile;
	}
	
	public static void loadProfiles()
	{
        profiles = new Dictionary<string, WbProfile>();
		currentProfile = null;
		profileSlots = new WbProfile[3];

		try
		{
			if(!Directory.Exists(WbSystemSettings.getSavegamePath()))
				Directory.CreateDirectory(WbSystemSettings.getSavegamePath());
		}
		catch(Exception e)
		{
			Debug.Log("Error while create profile directory: " + e.Message);
		}

		try
		{
			DirectoryInfo dir = new DirectoryInfo(WbSystemSettings.getSavegamePath());
			FileInfo[] files = dir.GetFiles("*.xml");
			
			// When two files share a slot, the later file wins. An exception on any file, such as
			// unreadable XML in a debug build or a slot outside 0 to 2, ends the loop for the
			// remaining files and is only logged.
			foreach(FileInfo file in files)
			{
                //For testing have unencrypted files (xml files)
                 if( WbSystemSettings.isDebug )
                {
                    StreamReader textReader = new StreamReader(file.FullName);
                    XmlSerializer reader = new XmlSerializer(typeof(WbProfile));
                    WbProfile profile = (WbProfile)reader.Deserialize(textReader);

                    profiles.Add(file.FullName, profile);
                    textReader.Close();
                    profileSlots[profile.profileSlot] = profile;
                }
                else
                {
                    // A null result means the file is skipped.
                    WbProfile profile = WbCryptoProvider.safeDecryptAndDeserialize<WbProfile>(file.FullName);

                    if (profile != null)
                    {
                        profiles.Add(file.FullName, profile);
                        profileSlots[profile.profileSlot] = profile;
                    }
                }
            }
		}
		catch(Exception e)
		{
			Debug.Log("Error while loading profiles: " + e.Message);
		}
	}
	
	public static void saveProfile()
	{
		if(currentProfile != null)
			saveProfile(currentProfile);
        
        // Progress is reported to the platform service even when no profile is current.
        if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android)
        {
            WbAchievementManager.reportProgressToGPGS();
        }
        else if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.IOS)
        {
            WbAchievementManager.reportProgressToGameCenter();
        }
	}

	private static void saveProfile(WbProfile profile)
	{
		// Before the game starts there is no live state to gather, so the profile is written as it
		// was loaded.
		if(WbAdministration.gameStarted && currentProfile != null)
			currentProfile.storeData();

		if(WbSystemSettings.isDebug) //For testing have unencrypted files (xml files)
		{
			XmlSerializer writer = new XmlSerializer(typeof(WbProfile)); 
			TextWriter outStream = new StreamWriter(getFilename(profile));
			writer.Serialize(outStream, profile);
			outStream.Close();
		}
		else
		{
			WbCryptoProvider.safeEncryptAndSerialize<WbProfile>(getFilename(profile),profile);
		}
	}
	
	public static WbProfile getCurrentProfile()
	{
		return currentProfile;
	}
	
	public static void deleteProfile(int profileSlot)
	{
		if(profileSlot >= 0 && profileSlot < profileSlots.Length)
		{
			deleteProfile(profileSlots[profileSlot]);
		}
		else
		{
			Debug.LogError("Unable to delete profile in slot "+profileSlot+"! Invalid slot number...");
		}
	}
	
	public static void deleteProfile(WbProfile profile)
	{
		if(profile != null && profiles.ContainsValue(profile))
		{	
			try
			{
				// A failed delete is only logged, and the profile is still removed from memory.
				if(File.Exists(getFilename(profile)))
					File.Delete(getFilename(profile));
			}
			catch(Exception e)
			{
				Debug.Log("Error while deleting profile: " + e.Message);
			}

			// Every slot holding this profile is cleared, not only the first, and it is no longer
			// the current profile, which saveProfile would write.
			if(currentProfile == profile)
				currentProfile = null;
			for(int i=0; i<profileSlots.Length; i++)
			{
				if(profileSlots[i] == profile)
					profileSlots[i] = null;
			}

			// getFilename can still find the entry here because removal from the map is the last
			// step.
			profiles.Remove(getFilename(profile));
		}
	}
	
	private static string generateFilename()
	{
        // Every build uses ".xml", the pattern loadProfiles scans.
        return WbSystemSettings.getSavegamePath() + Guid.NewGuid() + ".xml";
	}

	private static string getFilename(WbProfile profile)
	{
		foreach(KeyValuePair<String, WbProfile> entry in profiles)
		{
			if(entry.Value == profile)
				return entry.Key;
		}
		
		Debug.LogError("Couldn't find filename!");
		return null;
	}
}
