/*
 * Mission manager for construction missions. It starts one mission at a time, binds it to a
 * construction site, and keeps a refreshed list of sites offered for builder missions.
 * startMission uses the site given in the mission data and marks it as a builder mission.
 * Otherwise it picks a site of the matching type, marked as not a builder mission, preferring
 * Pre-state sites and then sites without a builder mission. It also sells a builder license and
 * stores that flag with the base manager's data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WbConstructionMissionManager : WbMissionManager
{
    public const int MAX_NR_OF_BUILDER_SITES = 8;

    public const float BONUS_FACTOR_NONBUILDER_FULL = 1.5f;

    public const float BONUS_FACTOR_NONBUILDER_HALF = 1.25f;

    public const float BONUS_FACTOR_NONBUILDER_NONE = 1f;

    public const float BONUS_FACTOR_BUILDER_FULL = 3f;

    public const float BONUS_FACTOR_BUILDER_HALF = 2f;

    public const float BONUS_FACTOR_BUILDER_NONE = 1.5f;

    public int builderLicenseCost = 100000;

    private bool builderLicense;

    private List<WbConstructionSite> builderConstructionSites = new List<WbConstructionSite>();

    /// <summary>
    /// Set in Awake, so it is available only after this object has awoken.
    /// </summary>
    public static WbConstructionMissionManager instance;

    public void Awake()
    {
        WbConstructionMissionManager.instance = this;
    }

    public void init()
    {
    }

    public void startMission(WbMissionData missionData)
    {
        // A call made while a mission is running is ignored.
        if (this.currentMission == null)
        {
            this.currentMission = missionData.createMission(this, null);
            for (int i = 0; i < missionData.subMissions.Count; i++)
            {
                // Each sub-mission starts Active or NotChoosen depending on its activateSubMission flag.
                this.currentMission.subMissions[i].state = ((!missionData.subMissions[i].activateSubMission) ? WbMissionState.NotChoosen : WbMissionState.Active);
            }
            if (missionData.constructionSite == null)
            {
                this.assignConstructionSite(this.currentMission, missionData);
                if (this.currentMission.connectedSite == null)
                {
                    // No site of the required type exists, so the created mission object is
                    // destroyed and nothing starts.
                    UnityEngine.Object.Destroy(this.currentMission.gameObject);
                    this.currentMission = null;
                    return;
                }
                this.currentMission.connectedSite.setBuilderMission(false);
            }
            else
            {
                this.currentMission.connectedSite = missionData.constructionSite;
                this.currentMission.connectedSite.setBuilderMission(true);
            }
            this.currentMission.startMission();
        }
    }

    private void assignConstructionSite(WbMission mission, WbMissionData missionData)
    {
        List<WbConstructionSite> sitesOfType = new List<WbConstructionSite>(WbConstructionSite.constructionSites.Values);
        sitesOfType.RemoveAll((WbConstructionSite site) => site.type != missionData.siteType);
        List<WbConstructionSite> preSites = new List<WbConstructionSite>(sitesOfType);
        preSites.RemoveAll((WbConstructionSite site) => site.state != WbSiteState.Pre);
        if (preSites.Count > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so each drawn index is valid
            // for the list.
            mission.connectedSite = preSites[UnityEngine.Random.Range(0, preSites.Count)];
        }
        else if (sitesOfType.Count > 0)
        {
            List<WbConstructionSite> sitesWithoutBuilderMission = new List<WbConstructionSite>(sitesOfType);
            sitesWithoutBuilderMission.RemoveAll((WbConstructionSite site) => site.getBuilderMission());
            if (sitesWithoutBuilderMission.Count > 0)
            {
                mission.connectedSite = sitesWithoutBuilderMission[UnityEngine.Random.Range(0, sitesWithoutBuilderMission.Count)];
            }
            else
            {
                mission.connectedSite = sitesOfType[UnityEngine.Random.Range(0, sitesOfType.Count)];
            }
        }
        else
        {
            // With no site of this type, connectedSite stays unset and startMission drops the
            // mission.
            Debug.LogError("No Construction Site available for Mission: " + missionData.missionId);
        }
    }

    public bool isBuilderLicenseAvailable()
    {
        return this.builderLicense;
    }

    public void buyBuilderLicense()
    {
        // Buying needs at least builderLicenseCost money, 100000 by default. On success the
        // license is set, the money is deducted and the profile is saved at once; otherwise
        // nothing changes.
        if (WbPlayerManager.getPlayerMoney() >= this.builderLicenseCost)
        {
            this.builderLicense = true;
            WbAchievementManager.increaseAchievementQuantity("builderLicense");
            WbPlayerManager.addPlayerMoney(-this.builderLicenseCost, true, "builderLicense", false);
            WbProfileManager.saveProfile();
        }
    }

    public List<WbConstructionSite> getBuilderConstructionSites()
    {
        // A listed site expires once Time.time minus its startTime exceeds a random span from 60
        // to 120 seconds. The span is drawn anew for each site on each call, so a site in that age
        // range may drop on one call and stay on the next.
        this.builderConstructionSites.RemoveAll((WbConstructionSite site) => Time.time - site.startTime > UnityEngine.Random.Range(60f, 120f));
        List<WbConstructionSite> freeSites = new List<WbConstructionSite>(WbConstructionSite.constructionSites.Values);
        // Only sites not already listed are candidates, and each pick is removed from the
        // candidate lists, so the result holds no duplicates.
        freeSites.RemoveAll((WbConstructionSite site) => this.builderConstructionSites.Contains(site));
        List<WbConstructionSite> preSites = new List<WbConstructionSite>(freeSites);
        preSites.RemoveAll((WbConstructionSite site) => site.state != WbSiteState.Pre);
        // Tops up the list with at most one pick per pass, for each i from the current size
        // through MAX_NR_OF_BUILDER_SITES; for example, 3 kept sites give up to 6 passes. Pre
        // sites come first, then free sites without a builder mission, then any free site. Passes
        // add nothing once candidates run out.
        for (int i = this.builderConstructionSites.Count; i <= MAX_NR_OF_BUILDER_SITES; i++)
        {
            if (preSites.Count > 0)
            {
                WbConstructionSite chosenSite = preSites[UnityEngine.Random.Range(0, preSites.Count)];
                this.builderConstructionSites.Add(chosenSite);
                preSites.Remove(chosenSite);
                freeSites.Remove(chosenSite);
            }
            else if (freeSites.Count > 0)
            {
                List<WbConstructionSite> sitesWithoutBuilderMission = new List<WbConstructionSite>(freeSites);
                sitesWithoutBuilderMission.RemoveAll((WbConstructionSite site) => site.getBuilderMission());
                if (sitesWithoutBuilderMission.Count > 0)
                {
                    WbConstructionSite chosenSite = sitesWithoutBuilderMission[UnityEngine.Random.Range(0, sitesWithoutBuilderMission.Count)];
                    this.builderConstructionSites.Add(chosenSite);
                    freeSites.Remove(chosenSite);
                }
                else
                {
                    WbConstructionSite chosenSite = freeSites[UnityEngine.Random.Range(0, freeSites.Count)];
                    this.builderConstructionSites.Add(chosenSite);
                    freeSites.Remove(chosenSite);
                }
            }
        }
        // Returns the field itself, not a copy, so callers see later refreshes.
        return this.builderConstructionSites;
    }

    public override void onRestore()
    {
        base.onRestore();
        // Base data is restored first, then the license flag.
        this.builderLicense = this.getParameter<bool>("builderLicense");
    }

    public override void onStore()
    {
        base.onStore();
        this.addParameter("builderLicense", this.builderLicense);
    }
}
