/*
 * Chooses a tip text id at random from the tips whose conditions all hold for the player right
 * now. The conditions cover money, level, unlocks and what the player can afford. getTipp is
 * static and reads the instance set in Awake, and returns an empty string when no tip qualifies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WbHapeTipps : MonoBehaviour
{
	public static WbHapeTipps instance;

	public List<WbHapeTipp> tipps = new List<WbHapeTipp>();

	public void Awake()
	{
		instance = this;
	}

	public static String getTipp()
	{
		List<WbHapeTipp> availableTipps = new List<WbHapeTipp>();
		
		foreach (WbHapeTipp tipp in instance.tipps)
		{
			// A zero money or level value switches that check off. For example, minLevel 3 and
			// maxLevel 5 admits levels 3 to 5 only.
			if (tipp.money > 0 && WbPlayerManager.getPlayerMoney() < tipp.money)
				continue;

			if (tipp.minLevel > 0 && WbPlayerManager.getPlayerLevel() < tipp.minLevel)
				continue;

			if (tipp.maxLevel > 0 && WbPlayerManager.getPlayerLevel() > tipp.maxLevel)
				continue;
			
			if (tipp.builderLicense && !WbMissionGenerator.instance.isBuilderLicenseAvailable())
				continue;
			
			if (tipp.halfpipeTruckAvailable && !WbVehicleManager.isVehicleUnlocked("halfpipeTruck_IOS"))
				continue;
			
			// Passes when the player's money covers at least one locked vehicle's price. An empty
			// locked list fails.
			if (tipp.enoughtMoneyForVehicle)
			{
				bool available = false;
				foreach (KeyValuePair<String, WbVehicle> vehicle in WbVehicleManager.lockedVehicleList)
				{
					if (WbPlayerManager.getPlayerMoney() >= vehicle.Value.getVehiclePrice())
						available = true;
				}
				if (!available)
					continue;
			}
			

			
			if (tipp.enoughtMoneyForBuilderLicence && WbPlayerManager.getPlayerMoney() < WbMissionGenerator.instance.builderLicenseCost)
				continue;

			if (tipp.notEnoughtMoneyForBuilderLicence && WbPlayerManager.getPlayerMoney() >= WbMissionGenerator.instance.builderLicenseCost)
				continue;

			// The opposite test: passes only when no locked vehicle is affordable, so an empty
			// locked list passes.
			if (tipp.notEnoughtMoneyForVehicle)
			{
				bool notAvailable = true;
				foreach (KeyValuePair<String, WbVehicle> vehicle in WbVehicleManager.lockedVehicleList)
				{
					if (WbPlayerManager.getPlayerMoney() >= vehicle.Value.getVehiclePrice())
						notAvailable = false;
				}
				if (!notAvailable)
					continue;
			}

			// Passes when at least one map district's unlock cost is within the player's money.
			if (tipp.EnoughtMoneyForMapDistrict)
			{
				bool available = false;
				foreach (WbMapDistrict mapDistrict in WbMapManager.getMapDistricts())
				{
					if (WbPlayerManager.getPlayerMoney() >= mapDistrict.unlockCost)
						available = true;
				}
				if (!available)
					continue;
			}
			availableTipps.Add(tipp);
		}
		
		if (availableTipps.Count > 0)
		{
			// Random.Range with int bounds excludes the upper bound, so each qualifying tip is
			// equally likely.
			return availableTipps[UnityEngine.Random.Range(0, availableTipps.Count)].textId;
		}
		return String.Empty;
	}
}

/// <summary>
/// A zero or false field leaves its condition out of the filter in getTipp.
/// </summary>
[System.Serializable]
public class WbHapeTipp
{
	public int money;
	public int minLevel;
	public int maxLevel;
	public bool builderLicense;
	public bool halfpipeTruckAvailable;
	public bool enoughtMoneyForVehicle;
	public bool enoughtMoneyForBuilderLicence;
	public bool notEnoughtMoneyForVehicle;
	public bool notEnoughtMoneyForBuilderLicence;
	public bool EnoughtMoneyForMapDistrict;
	public String textId = String.Empty;
}
