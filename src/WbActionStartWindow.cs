/*
 * Builds the start window data for a sub mission, can point a cutscene camera at the site, shows
 * the window and finishes once the player closes it. Closing raises an event that fades in a
 * loading screen; when that screen calls back, the camera stops, the listener is removed, the
 * screen is hidden and the action is marked done. The same data is stored on the mission as its
 * info data and drives the minimap icons until the sub mission ends. The window rows come from a
 * preset with fixed texts and icons, or, for preset None, from three configurable slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WbActionStartWindow : WbMissionAction
{
    /// <summary>
    /// Placed into the window data as its dialogue text.
    /// </summary>
    public string startText = string.Empty;
    /// <summary>
    /// When false, no camera is set, but the window is still shown.
    /// </summary>
    public bool showCutscene = true;
    /// <summary>
    /// Left at Vector3.zero, initAction falls back to a view built from the mission site position
    /// instead of this value.
    /// </summary>
    public Vector3 cutsceneCamPosition = Vector3.zero;
    public Vector3 cutsceneCamRotation = Vector3.zero;
    /// <summary>
    /// Chooses the row list in getStartWindowItems; None is the only preset that reads the three
    /// item slots below.
    /// </summary>
    public WbStartWindowPreset preset;
    /// <summary>
    /// When false, the data, info data and minimap icons are still set, and the action finishes
    /// without waiting for any close event.
    /// </summary>
    public bool showStartWindow = true;
    /// <summary>
    /// Slot A is used only with preset None and only when its text is not empty; slots B and C
    /// follow the same rule. Its marker type also ends up in the minimap icon list.
    /// </summary>
    public WbMapMarkerType itemAmarkerType = WbMapMarkerType.Mission;
    public string itemAitemText = string.Empty;   
    public string itemAspriteName = string.Empty;   
    public string itemAspriteNameB = string.Empty;
    public WbMapMarkerType itemBmarkerType = WbMapMarkerType.Mission;
    public string itemBitemText = string.Empty;     
    public string itemBspriteName = string.Empty;    
    public string itemBspriteNameB = string.Empty; 
    public WbMapMarkerType itemCmarkerType = WbMapMarkerType.Mission;
    public string itemCitemText = string.Empty;     
    public string itemCspriteName = string.Empty;     
    public string itemCspriteNameB = string.Empty;

    /// <summary>
    /// Set by onShowLoadingScreen, or at once when no window is shown; it is stored and restored so
    /// doAction keeps its answer across a load.
    /// </summary>
    private bool done = false;
    /// <summary>
    /// Built by createStartData, passed to the window and also kept on the mission as its info
    /// data.
    /// </summary>
    private WbMissionStartWindowData startData = null;
    /// <summary>
    /// Distinct marker types of the window rows, in the order they first appear.
    /// </summary>
    private List<WbMapMarkerType> activeMarkers = null;
    
    

    public override void initAction()
    {
        // The camera is chosen as follows: an explicit position wins; otherwise a non-zero site
        // position gets a view offset by 15 on every axis with a fixed rotation; with neither, no
        // camera is set.
        if(showCutscene)
        {
            if(cutsceneCamPosition != Vector3.zero)
            {
                // Uses the same argument order as the cutscene action, so the HUD flag is false
                // here.
                WbCameraManager.setCutsceneCamera(cutsceneCamPosition, cutsceneCamRotation,false, 60);
            }
            else if(mission.getSitePosition() != Vector3.zero)
            {
                // Example: a site at (100, 0, 50) puts the camera at (115, 15, 65) with rotation
                // (30, 220, 0).
                WbCameraManager.setCutsceneCamera(mission.getSitePosition() + new Vector3(15,15,15), new Vector3(30, 220, 0), false, 60);
            }

        }

        // Built before the window opens because the window is handed this data; the call also sets
        // the minimap icons and the mission info data.
        createStartData();

        if (showStartWindow)
        {
            WbDialogueManager.showMissionStartWindow(startData);
            // The listener stays subscribed until onShowLoadingScreen removes it, and each close
            // event it receives opens the loading screen.
            WbEventManager.subscribeEvent("startWindowEnded", onCloseStartWindowEvent);
        }
        else
        {
            // With no window there is nothing to wait for, so doAction returns true on its next
            // check.
            done = true;
        }
    }

    private void createStartData()
    {
        // A new object on every call, so a restore builds fresh data and the mission's info data
        // is replaced as well.
        startData = new WbMissionStartWindowData();
        startData.missionHeadline = mission.getMissionHeadline();
        startData.subMissionHeadline = subMission.headline;
        startData.dialogueText = startText;
        startData.missionType = mission.type;
        // Counts the sub missions that are neither NotAvailable nor NotChoosen. The current step is
        // the count reached before this sub mission, plus one. Example: if the entries are active,
        // not available, then the current one, the count is 1 before the current one, so it is step 2,
        // and the total counts the current one only if it is itself counted.
        foreach (WbSubMission currentSubMission in mission.subMissions)
        {
            if (currentSubMission == subMission)
            {
                // If this sub mission is not in the mission's list, currentMissionStep is never
                // assigned here.
                startData.currentMissionStep = startData.maxMissionStep + 1;
            }            
            if(currentSubMission.state != WbMissionState.NotAvailable && currentSubMission.state != WbMissionState.NotChoosen)
            {
                startData.maxMissionStep++;
            }
        }
        // Passes the preset field; the method parameter has the same name and the same value.
        startData.missionItems = getStartWindowItems(preset);
        activeMarkers = new List<WbMapMarkerType>();
        // Duplicates are skipped with Contains. Example: Digging gives Mission, Mission, Sandbox,
        // which becomes the list Mission, Sandbox.
        foreach (WbMissionStartWindowItemData data in startData.missionItems)
        {
            if (!activeMarkers.Contains(data.itemMarkerType))
                activeMarkers.Add(data.itemMarkerType);
        }

        // The icons follow the window rows, so they are set again whenever the data is rebuilt,
        // restores included.
        WbGUIManager.setMinimapIcons(activeMarkers);

        // Kept on the mission until onEndSubMission clears it together with the minimap icons.
        mission.missionInfoData = startData;
    }

    public override bool doAction()
    {
        // True only after the no-window path, the loading screen callback or a restore has set
        // done.
        return done;
    }

    public void onCloseStartWindowEvent(WbEventParameter parameter)
    {
        // The parameter is not used. Following the parameter order used by the loading screen
        // action, this fades in with blend in on and the indicator off. Finishing waits for
        // onShowLoadingScreen, which the screen calls back.
        WbLoadingScreen.showLoadingScreen(true, new WbLoadingScreenCallback(onShowLoadingScreen),true,false,false);
    }

    /// <summary>
    /// The data is rebuilt on restore only while this step is running, or after it has ended while
    /// its sub mission is still active, so the window data and minimap icons come back without the
    /// window opening again. A step still waiting for the window listens for its close again, which
    /// the window reopened from the mission info sends.
    /// </summary>
    public override void onRestore()
    {
        state = getParameter<WbMissionActionState>("state");
        done = getParameter<bool>("done");
        // Example: a step stored as Ended whose sub mission is no longer Active gets no rebuilt
        // data and sets no icons here.
        if(state == WbMissionActionState.Started || (state == WbMissionActionState.Ended && subMission.state == WbMissionState.Active))
        {
            createStartData();
        }
        // Started with done false means the window was shown but the loading screen had not yet
        // called back; with done true, doAction already returns true, so no listener is needed.
        if(state == WbMissionActionState.Started && !done)
        {
            WbEventManager.subscribeEvent("startWindowEnded", onCloseStartWindowEvent);
        }
    }

    public override void onStore()
    {
        // Only the state and done are kept; the window data is rebuilt from the fields on restore
        // rather than stored.
        addParameter("state", state);
        addParameter("done", done);
    }

    public override void onEndSubMission()
    {
        // Undoes what createStartData set on the mission and the minimap; the camera and the
        // listener are handled in onShowLoadingScreen instead.
        mission.missionInfoData = null;
        WbGUIManager.setMinimapIcons(null);        
    }

    public void onShowLoadingScreen()
    {
        // Called back by the loading screen opened on close. The camera stops and the listener is
        // removed before the screen is hidden, so later close events no longer reach this action.
        WbCameraManager.stopCutsceneCamera();        
        WbEventManager.unsubscribeEvent("startWindowEnded", onCloseStartWindowEvent);
        // Hides the screen with blend in off and no callback, so nothing waits on the hide; done
        // is set last.
        WbLoadingScreen.showLoadingScreen(false, null,true,false,false);        
        done = true;
    }

    private List<WbMissionStartWindowItemData> getStartWindowItems(WbStartWindowPreset preset)
    {
        // Each row holds a marker type, a text and up to two sprite names, added in the order
        // written. Every shown case adds one to three rows. Any preset value without a case
        // returns an empty list, which also leaves the minimap icon list empty.
        List<WbMissionStartWindowItemData> items = new List<WbMissionStartWindowItemData>();
        switch (preset)
        {            
            // Slots are added in the order A, B, C, each only when its text is not empty. Example:
            // with A and C filled and B empty, the result is two rows, A then C. Sprite names are
            // copied as they are, even when left empty.
            case WbStartWindowPreset.None:
                if (itemAitemText != string.Empty)
                {
                    WbMissionStartWindowItemData item = new WbMissionStartWindowItemData();
                    item.itemMarkerType = itemAmarkerType;
                    item.itemText = itemAitemText;
                    item.spriteNameActionA = itemAspriteName;
                    item.spriteNameActionB = itemAspriteNameB;
                    items.Add(item);
                }

                if (itemBitemText != string.Empty)
                {
                    WbMissionStartWindowItemData item = new WbMissionStartWindowItemData();
                    item.itemMarkerType = itemBmarkerType;
                    item.itemText = itemBitemText;
                    item.spriteNameActionA = itemBspriteName;
                    item.spriteNameActionB = itemBspriteNameB;
                    items.Add(item);
                }

                if (itemCitemText != string.Empty)
                {
                    WbMissionStartWindowItemData item = new WbMissionStartWindowItemData();
                    item.itemMarkerType = itemCmarkerType;
                    item.itemText = itemCitemText;
                    item.spriteNameActionA = itemCspriteName;
                    item.spriteNameActionB = itemCspriteNameB;
                    items.Add(item);
                }

                break;

            // Three rows: the first two use the mission marker and the third the sandbox, so the
            // minimap gets the Mission and Sandbox icons.
            case WbStartWindowPreset.Digging:
                {
                    WbMissionStartWindowItemData item01 = new WbMissionStartWindowItemData();
                    item01.itemMarkerType = WbMapMarkerType.Mission;
                    item01.itemText = "missionVehicleInstructionDigging01";
                    item01.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item01);

                    WbMissionStartWindowItemData item02 = new WbMissionStartWindowItemData();
                    item02.itemMarkerType = WbMapMarkerType.Mission;
                    item02.itemText = "missionVehicleInstructionDigging02";
                    item02.spriteNameActionA = "HudActionIcons02_ShovelOpen";
                    items.Add(item02);

                    WbMissionStartWindowItemData item03 = new WbMissionStartWindowItemData();
                    item03.itemMarkerType = WbMapMarkerType.Sandbox;
                    item03.itemText = "missionVehicleInstructionDigging03";
                    item03.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item03);
                }
                break;            

            // A sandbox row first, then two mission rows; the second and third rows each carry two
            // icons.
            case WbStartWindowPreset.ConcreteCeiling:
                {
                    WbMissionStartWindowItemData item01 = new WbMissionStartWindowItemData();
                    item01.itemMarkerType = WbMapMarkerType.Sandbox;
                    item01.itemText = "missionVehicleInstructionConcreteCeiling01";
                    item01.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item01);

                    WbMissionStartWindowItemData item02 = new WbMissionStartWindowItemData();
                    item02.itemMarkerType = WbMapMarkerType.Mission;
                    item02.itemText = "missionVehicleInstructionConcreteCeiling02";
                    item02.spriteNameActionA = "HudActionIcons02_Pedal";
                    item02.spriteNameActionB = "HudActionIcons02_MoveForward";
                    items.Add(item02);

                    WbMissionStartWindowItemData item03 = new WbMissionStartWindowItemData();
                    item03.itemMarkerType = WbMapMarkerType.Mission;
                    item03.itemText = "missionVehicleInstructionConcreteCeiling03";
                    item03.spriteNameActionA = "HudActionIcons02_Stick";
                    item03.spriteNameActionB = "HudActionIcons02_Pump";
                    items.Add(item03);
                }
                break;

            // Same markers and icons as ConcreteCeiling, with its own wall texts.
            case WbStartWindowPreset.ConcreteWall:
                {
                    WbMissionStartWindowItemData item01 = new WbMissionStartWindowItemData();
                    item01.itemMarkerType = WbMapMarkerType.Sandbox;
                    item01.itemText = "missionVehicleInstructionWallConcrete01";
                    item01.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item01);

                    WbMissionStartWindowItemData item02 = new WbMissionStartWindowItemData();
                    item02.itemMarkerType = WbMapMarkerType.Mission;
                    item02.itemText = "missionVehicleInstructionWallConcrete02";
                    item02.spriteNameActionA = "HudActionIcons02_Pedal";
                    item02.spriteNameActionB = "HudActionIcons02_MoveForward";
                    items.Add(item02);

                    WbMissionStartWindowItemData item03 = new WbMissionStartWindowItemData();
                    item03.itemMarkerType = WbMapMarkerType.Mission;
                    item03.itemText = "missionVehicleInstructionWallConcrete03";
                    item03.spriteNameActionA = "HudActionIcons02_Stick";
                    item03.spriteNameActionB = "HudActionIcons02_Pump";
                    items.Add(item03);
                }
                break;            

            // Trader first, then two mission rows, and only the last row has a second icon.
            // UnloadCargoInArea reuses the first two texts of this case.
            case WbStartWindowPreset.DeliverCargo:
                {
                    WbMissionStartWindowItemData item1 = new WbMissionStartWindowItemData();
                    item1.itemMarkerType = WbMapMarkerType.MaterialsTrader;
                    item1.itemText = "missionVehicleInstructionDeliverCargo01";
                    item1.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item1);

                    WbMissionStartWindowItemData item2 = new WbMissionStartWindowItemData();
                    item2.itemMarkerType = WbMapMarkerType.Mission;
                    item2.itemText = "missionVehicleInstructionDeliverCargo02";
                    item2.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item2);

                    WbMissionStartWindowItemData item3 = new WbMissionStartWindowItemData();
                    item3.itemMarkerType = WbMapMarkerType.Mission;
                    item3.itemText = "missionVehicleInstructionDeliverCargo03";
                    item3.spriteNameActionA = "HudActionIcons02_Pedal";
                    item3.spriteNameActionB = "HudActionIcons02_Hook";                    
                    items.Add(item3);
                }
                break;

            // Two rows: sandbox, then mission; the mission row has a single rotate icon.
            case WbStartWindowPreset.DeliverGravel:
                {
                    WbMissionStartWindowItemData item1 = new WbMissionStartWindowItemData();
                    item1.itemMarkerType = WbMapMarkerType.Sandbox;
                    item1.itemText = "missionVehicleInstructionDeliverGravel01";
                    item1.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item1);

                    WbMissionStartWindowItemData item2 = new WbMissionStartWindowItemData();
                    item2.itemMarkerType = WbMapMarkerType.Mission;
                    item2.itemText = "missionVehicleInstructionDeliverGravel02";
                    item2.spriteNameActionA = "HudActionIcons02_RotateUp";
                    items.Add(item2);
                }
                break;            

            // Two rows whose texts end in 01 and 03; SetRoofElements reuses the 03 row on its own.
            case WbStartWindowPreset.DeliverRoofElements:
                {
                    WbMissionStartWindowItemData item1 = new WbMissionStartWindowItemData();
                    item1.itemMarkerType = WbMapMarkerType.Sawmill;
                    item1.itemText = "missionVehicleInstructionDeliverRoofElements01";
                    item1.spriteNameActionA = "HudActionIcons02_Pedal";
                    item1.spriteNameActionB = "HudActionIcons02_Trailer";
                    items.Add(item1);

                    WbMissionStartWindowItemData item3 = new WbMissionStartWindowItemData();
                    item3.itemMarkerType = WbMapMarkerType.Mission;
                    item3.itemText = "missionVehicleInstructionDeliverRoofElements03";
                    item3.spriteNameActionA = "HudActionIcons02_Pedal";
                    item3.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item3);
                }
                break;

            // Same layout and icons as DeliverRoofElements, with the foundry as the first marker.
            case WbStartWindowPreset.DeliverWallElements:
                {
                    WbMissionStartWindowItemData item1 = new WbMissionStartWindowItemData();
                    item1.itemMarkerType = WbMapMarkerType.IronFoundry;
                    item1.itemText = "missionVehicleInstructionDeliverWallElements01";
                    item1.spriteNameActionA = "HudActionIcons02_Pedal";
                    item1.spriteNameActionB = "HudActionIcons02_Trailer";
                    items.Add(item1);

                    WbMissionStartWindowItemData item3 = new WbMissionStartWindowItemData();
                    item3.itemMarkerType = WbMapMarkerType.Mission;
                    item3.itemText = "missionVehicleInstructionDeliverWallElements03";
                    item3.spriteNameActionA = "HudActionIcons02_Pedal";
                    item3.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item3);
                }
                break;          

            // Homebase first, then mission, both rows with the same two icons.
            case WbStartWindowPreset.DeliverToilette:
                {
                    WbMissionStartWindowItemData item1 = new WbMissionStartWindowItemData();
                    item1.itemMarkerType = WbMapMarkerType.Homebase;
                    item1.itemText = "missionVehicleInstructionDeliverToilette01";
                    item1.spriteNameActionA = "HudActionIcons02_Pedal";
                    item1.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item1);

                    WbMissionStartWindowItemData item3 = new WbMissionStartWindowItemData();
                    item3.itemMarkerType = WbMapMarkerType.Mission;
                    item3.itemText = "missionVehicleInstructionDeliverToilette03";
                    item3.spriteNameActionA = "HudActionIcons02_Pedal";
                    item3.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item3);
                }
                break;            

            // Both rows use the mission marker, so only the Mission icon reaches the minimap; the
            // second row adds a vibrate icon.
            case WbStartWindowPreset.Rolling:
                {
                    WbMissionStartWindowItemData item01 = new WbMissionStartWindowItemData();
                    item01.itemMarkerType = WbMapMarkerType.Mission;
                    item01.itemText = "missionVehicleInstructionRolling01";
                    item01.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item01);

                    WbMissionStartWindowItemData item03 = new WbMissionStartWindowItemData();
                    item03.itemMarkerType = WbMapMarkerType.Mission;
                    item03.itemText = "missionVehicleInstructionRolling02";
                    item03.spriteNameActionA = "HudActionIcons02_Pedal";
                    item03.spriteNameActionB = "HudActionIcons02_Vibrate";
                    items.Add(item03);
                }
                break;

            // Foundry, then mission, with the same two icons on both rows.
            case WbStartWindowPreset.DeliverCompressor:
                {
                    WbMissionStartWindowItemData item01 = new WbMissionStartWindowItemData();
                    item01.itemMarkerType = WbMapMarkerType.IronFoundry;
                    item01.itemText = "missionVehicleInstructionDeliverCompressor01";
                    item01.spriteNameActionA = "HudActionIcons02_Pedal";
                    item01.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item01);

                    WbMissionStartWindowItemData item03 = new WbMissionStartWindowItemData();
                    item03.itemMarkerType = WbMapMarkerType.Mission;
                    item03.itemText = "missionVehicleInstructionDeliverCompressor03";
                    item03.spriteNameActionA = "HudActionIcons02_Pedal";
                    item03.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item03);
                }
                break;            

            // Same markers and icons as DeliverCompressor, with garage texts.
            case WbStartWindowPreset.DeliverGarage:
                {
                    WbMissionStartWindowItemData item01 = new WbMissionStartWindowItemData();
                    item01.itemMarkerType = WbMapMarkerType.IronFoundry;
                    item01.itemText = "missionVehicleInstructionDeliverGarage01";
                    item01.spriteNameActionA = "HudActionIcons02_Pedal";
                    item01.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item01);

                    WbMissionStartWindowItemData item03 = new WbMissionStartWindowItemData();
                    item03.itemMarkerType = WbMapMarkerType.Mission;
                    item03.itemText = "missionVehicleInstructionDeliverGarage02";
                    item03.spriteNameActionA = "HudActionIcons02_Pedal";
                    item03.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item03);
                }
                break;            

            // Same markers and icons as DeliverWallElements, with ceiling element texts.
            case WbStartWindowPreset.Ceiling:
                {
                    WbMissionStartWindowItemData item01 = new WbMissionStartWindowItemData();
                    item01.itemMarkerType = WbMapMarkerType.IronFoundry;
                    item01.itemText = "missionVehicleInstructionDeliverCeilingElements01";
                    item01.spriteNameActionA = "HudActionIcons02_Pedal";
                    item01.spriteNameActionB = "HudActionIcons02_Trailer";
                    items.Add(item01);

                    WbMissionStartWindowItemData item03 = new WbMissionStartWindowItemData();
                    item03.itemMarkerType = WbMapMarkerType.Mission;
                    item03.itemText = "missionVehicleInstructionDeliverCeilingElements03";
                    item03.spriteNameActionA = "HudActionIcons02_Pedal";
                    item03.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item03);
                }
                break;

            // Same markers and icons as DeliverCargo: trader, mission, mission, with a second icon
            // only on the last row.
            case WbStartWindowPreset.DeliverRoofCargo:
                {
                    WbMissionStartWindowItemData item1 = new WbMissionStartWindowItemData();
                    item1.itemMarkerType = WbMapMarkerType.MaterialsTrader;
                    item1.itemText = "missionVehicleInstructionDeliverRoofCargo01";
                    item1.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item1);

                    WbMissionStartWindowItemData item2 = new WbMissionStartWindowItemData();
                    item2.itemMarkerType = WbMapMarkerType.Mission;
                    item2.itemText = "missionVehicleInstructionDeliverRoofCargo02";
                    item2.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item2);

                    WbMissionStartWindowItemData item3 = new WbMissionStartWindowItemData();
                    item3.itemMarkerType = WbMapMarkerType.Mission;
                    item3.itemText = "missionVehicleInstructionDeliverRoofCargo03";
                    item3.spriteNameActionA = "HudActionIcons02_Pedal";
                    item3.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item3);
                }
                break;            

            // The mission row comes first and the harbour row second; the first text is shared
            // with DeliverContainerGravelPit.
            case WbStartWindowPreset.DeliverContainerHarbour:
                {
                    WbMissionStartWindowItemData item1 = new WbMissionStartWindowItemData();
                    item1.itemMarkerType = WbMapMarkerType.Mission;
                    item1.itemText = "missionVehicleInstructionDeliverContainer01";
                    item1.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item1);

                    WbMissionStartWindowItemData item3 = new WbMissionStartWindowItemData();
                    item3.itemMarkerType = WbMapMarkerType.Harbour;
                    item3.itemText = "missionVehicleInstructionDeliverContainerHarbour02";
                    item3.spriteNameActionA = "HudActionIcons02_Pedal";
                    item3.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item3);
                }
                break;

            // Same shape as DeliverContainerHarbour, with the sandbox as the second marker.
            case WbStartWindowPreset.DeliverContainerGravelPit:
                {
                    WbMissionStartWindowItemData item1 = new WbMissionStartWindowItemData();
                    item1.itemMarkerType = WbMapMarkerType.Mission;
                    item1.itemText = "missionVehicleInstructionDeliverContainer01";
                    item1.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item1);

                    WbMissionStartWindowItemData item3 = new WbMissionStartWindowItemData();
                    item3.itemMarkerType = WbMapMarkerType.Sandbox;
                    item3.itemText = "missionVehicleInstructionDeliverContainerGravelPit02";
                    item3.spriteNameActionA = "HudActionIcons02_Pedal";
                    item3.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item3);
                }
                break;

            // The first two rows of the Digging layout with their own texts; there is no sandbox
            // row, so only the Mission icon is shown.
            case WbStartWindowPreset.RemoveDigging:
                {
                    WbMissionStartWindowItemData item01 = new WbMissionStartWindowItemData();
                    item01.itemMarkerType = WbMapMarkerType.Mission;
                    item01.itemText = "missionVehicleInstructionRemoveDigging01";
                    item01.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item01);

                    WbMissionStartWindowItemData item02 = new WbMissionStartWindowItemData();
                    item02.itemMarkerType = WbMapMarkerType.Mission;
                    item02.itemText = "missionVehicleInstructionRemoveDigging02";
                    item02.spriteNameActionA = "HudActionIcons02_ShovelOpen";
                    items.Add(item02);
                }
                break;

            // Trader, then mission, one icon each; the two in-area presets further down share this
            // first row's text.
            case WbStartWindowPreset.DeliverLittleCargo:
                {
                    WbMissionStartWindowItemData item1 = new WbMissionStartWindowItemData();
                    item1.itemMarkerType = WbMapMarkerType.MaterialsTrader;
                    item1.itemText = "missionVehicleInstructionDeliverLittleCargo01";
                    item1.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item1);

                    WbMissionStartWindowItemData item2 = new WbMissionStartWindowItemData();
                    item2.itemMarkerType = WbMapMarkerType.Mission;
                    item2.itemText = "missionVehicleInstructionDeliverLittleCargo02";
                    item2.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item2);
                }
                break;           

            // One row, the same as the last row of DeliverRoofElements.
            case WbStartWindowPreset.SetRoofElements:
                {

                    WbMissionStartWindowItemData item3 = new WbMissionStartWindowItemData();
                    item3.itemMarkerType = WbMapMarkerType.Mission;
                    item3.itemText = "missionVehicleInstructionDeliverRoofElements03";
                    item3.spriteNameActionA = "HudActionIcons02_Pedal";
                    item3.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item3);
                }
                break;

            // Sandbox first, then mission, which is the reverse marker order of the other
            // container presets.
            case WbStartWindowPreset.DeliverContainerConstructionSite:
                {
                    WbMissionStartWindowItemData item1 = new WbMissionStartWindowItemData();
                    item1.itemMarkerType = WbMapMarkerType.Sandbox;
                    item1.itemText = "missionVehicleInstructionDeliverContainer02";
                    item1.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item1);

                    WbMissionStartWindowItemData item3 = new WbMissionStartWindowItemData();
                    item3.itemMarkerType = WbMapMarkerType.Mission;
                    item3.itemText = "missionVehicleInstructionDeliverContainerConstructionSite02";
                    item3.spriteNameActionA = "HudActionIcons02_Pedal";
                    item3.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item3);
                }
                break;

            // Harbour first, then mission, with the same two icons on both rows.
            case WbStartWindowPreset.DeliverWindgenerator:
                {
                    WbMissionStartWindowItemData item1 = new WbMissionStartWindowItemData();
                    item1.itemMarkerType = WbMapMarkerType.Harbour;
                    item1.itemText = "missionVehicleInstructionDeliverWindgenerator01";
                    item1.spriteNameActionA = "HudActionIcons02_Pedal";
                    item1.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item1);

                    WbMissionStartWindowItemData item3 = new WbMissionStartWindowItemData();
                    item3.itemMarkerType = WbMapMarkerType.Mission;
                    item3.itemText = "missionVehicleInstructionDeliverWindgenerator03";
                    item3.spriteNameActionA = "HudActionIcons02_Pedal";
                    item3.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item3);
                }
                break;

            // A single mission row, so the minimap shows only the Mission icon.
            case WbStartWindowPreset.DeliverWindgenerator02:
                {
                    

                    WbMissionStartWindowItemData item3 = new WbMissionStartWindowItemData();
                    item3.itemMarkerType = WbMapMarkerType.Mission;
                    item3.itemText = "missionVehicleInstructionDeliverWindgenerator04";
                    item3.spriteNameActionA = "HudActionIcons02_Pedal";
                    item3.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item3);
                }
                break;

            // Foundry with a trailer icon first, then mission with a hook icon.
            case WbStartWindowPreset.DeliverPool:
                {
                    WbMissionStartWindowItemData item1 = new WbMissionStartWindowItemData();
                    item1.itemMarkerType = WbMapMarkerType.IronFoundry;
                    item1.itemText = "missionVehicleInstructionDeliverPool01";
                    item1.spriteNameActionA = "HudActionIcons02_Pedal";
                    item1.spriteNameActionB = "HudActionIcons02_Trailer";
                    items.Add(item1);

                    WbMissionStartWindowItemData item3 = new WbMissionStartWindowItemData();
                    item3.itemMarkerType = WbMapMarkerType.Mission;
                    item3.itemText = "missionVehicleInstructionDeliverPool02";
                    item3.spriteNameActionA = "HudActionIcons02_Pedal";
                    item3.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item3);
                }
                break;

            // Same markers and icons as DeliverPool, with terrace texts.
            case WbStartWindowPreset.DeliverTerraces:
                {
                    WbMissionStartWindowItemData item1 = new WbMissionStartWindowItemData();
                    item1.itemMarkerType = WbMapMarkerType.IronFoundry;
                    item1.itemText = "missionVehicleInstructionDeliverTerraces01";
                    item1.spriteNameActionA = "HudActionIcons02_Pedal";
                    item1.spriteNameActionB = "HudActionIcons02_Trailer";
                    items.Add(item1);

                    WbMissionStartWindowItemData item3 = new WbMissionStartWindowItemData();
                    item3.itemMarkerType = WbMapMarkerType.Mission;
                    item3.itemText = "missionVehicleInstructionDeliverTerraces02";
                    item3.spriteNameActionA = "HudActionIcons02_Pedal";
                    item3.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item3);
                }
                break;

            // The first two rows match DeliverCargo; only the third row differs, using a move-down
            // icon in place of the pedal.
            case WbStartWindowPreset.UnloadCargoInArea:
                {
                    WbMissionStartWindowItemData item1 = new WbMissionStartWindowItemData();
                    item1.itemMarkerType = WbMapMarkerType.MaterialsTrader;
                    item1.itemText = "missionVehicleInstructionDeliverCargo01";
                    item1.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item1);

                    WbMissionStartWindowItemData item2 = new WbMissionStartWindowItemData();
                    item2.itemMarkerType = WbMapMarkerType.Mission;
                    item2.itemText = "missionVehicleInstructionDeliverCargo02";
                    item2.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item2);

                    WbMissionStartWindowItemData item3 = new WbMissionStartWindowItemData();
                    item3.itemMarkerType = WbMapMarkerType.Mission;
                    item3.itemText = "missionVehicleInstructionUnloadCargoInArea03";
                    item3.spriteNameActionA = "HudActionIcons02_MoveDown";
                    item3.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item3);
                }
                break;

            // Same first row as DeliverLittleCargo; only the second row's text differs.
            case WbStartWindowPreset.DeliverLittleCargoInArea:
                {
                    WbMissionStartWindowItemData item1 = new WbMissionStartWindowItemData();
                    item1.itemMarkerType = WbMapMarkerType.MaterialsTrader;
                    item1.itemText = "missionVehicleInstructionDeliverLittleCargo01";
                    item1.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item1);

                    WbMissionStartWindowItemData item2 = new WbMissionStartWindowItemData();
                    item2.itemMarkerType = WbMapMarkerType.Mission;
                    item2.itemText = "missionVehicleInstructionDeliverLittleCargoInArea02";
                    item2.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item2);
                }
                break;

            // Same first row as DeliverLittleCargo; the second row has its own text.
            case WbStartWindowPreset.DeliverLittleCargoOnConstructionArea:
                {
                    WbMissionStartWindowItemData item1 = new WbMissionStartWindowItemData();
                    item1.itemMarkerType = WbMapMarkerType.MaterialsTrader;
                    item1.itemText = "missionVehicleInstructionDeliverLittleCargo01";
                    item1.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item1);

                    WbMissionStartWindowItemData item2 = new WbMissionStartWindowItemData();
                    item2.itemMarkerType = WbMapMarkerType.Mission;
                    item2.itemText = "missionVehicleInstructionDeliverLittleCargoOnConstructionArea02";
                    item2.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item2);
                }
                break;


            // Same markers and icons as DeliverToilette, with texts ending in 06 and 04.
            case WbStartWindowPreset.DeliverToilettes:
                {
                    WbMissionStartWindowItemData item01 = new WbMissionStartWindowItemData();
                    item01.itemMarkerType = WbMapMarkerType.Homebase;
                    item01.itemText = "missionVehicleInstructionDeliverToilette06";
                    item01.spriteNameActionA = "HudActionIcons02_Pedal";
                    item01.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item01);

                    

                    WbMissionStartWindowItemData item03 = new WbMissionStartWindowItemData();
                    item03.itemMarkerType = WbMapMarkerType.Mission;
                    item03.itemText = "missionVehicleInstructionDeliverToilette04";
                    item03.spriteNameActionA = "HudActionIcons02_Pedal";
                    item03.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item03);
                }
                break;            

            // Same shape as DeliverContainerHarbour, with texts for two containers.
            case WbStartWindowPreset.DeliverTwoContainerHarbour:
                {
                    WbMissionStartWindowItemData item1 = new WbMissionStartWindowItemData();
                    item1.itemMarkerType = WbMapMarkerType.Mission;
                    item1.itemText = "missionVehicleInstructionDeliverTwoContainer01";
                    item1.spriteNameActionA = "HudActionIcons02_Pedal";
                    items.Add(item1);

                    WbMissionStartWindowItemData item3 = new WbMissionStartWindowItemData();
                    item3.itemMarkerType = WbMapMarkerType.Harbour;
                    item3.itemText = "missionVehicleInstructionDeliverTwoContainerHarbour02";
                    item3.spriteNameActionA = "HudActionIcons02_Pedal";
                    item3.spriteNameActionB = "HudActionIcons02_Hook";
                    items.Add(item3);
                }
                break;
        }
        // The list is always created at the top of this method and never null, so createStartData
        // can iterate it even when it is empty.
        return items;
    }
}
