/*
 * Decides when a locked mission becomes available, based on its conditionType parameter.
 * initStartCondition either starts the mission at once, checks vehicles right away, or subscribes
 * to missionFinished or newVehiclePurchased events whose handlers set a private flag.
 * checkStartCondition is then polled; when its case is met it unsubscribes, marks the mission data
 * New and returns true. ExperiencePoints needs no event and compares the player's points on each
 * poll.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

[XmlType("startCondition")]
public class WbStartConditionData {

    [XmlIgnore]
    public bool isInitalized = false;
    [XmlIgnore]
    public WbMissionData missionData;

    [XmlElement("parameter")]
    public List<WbMissionParameterData> parameter;

    [XmlIgnore]
    public WbStartConditionType conditionType;
    [XmlIgnore]
    private bool isAvailableInternal = false;

    [XmlIgnore]
    private Dictionary<string, bool> requiredVehicles = null;


    public void initStartCondition() {

        conditionType = WbMissionParameterData.getParameter<WbStartConditionType>(parameter, "conditionType");

        // StartImmediately marks the mission Available and starts it without a generated mission,
        // then enables the current vehicle if there is one.
        if (conditionType == WbStartConditionType.StartImmediately) {
            missionData.availability = WbMissionAvailability.Available;
            WbMissionGenerator.instance.startMission(missionData, null );
            if( WbVehicleManager.instance.currentVehicle != null ) {
                WbVehicleManager.instance.currentVehicle.enableVehicle();
            }
        }
        else if (conditionType == WbStartConditionType.IsMissionFinished) {
            WbEventManager.subscribeEvent("missionFinished", onMissionFinishedEvent);
        }
        else if (conditionType == WbStartConditionType.IsVehicleAvailable) {
            // If the vehicle is already unlocked, the flag is set here and no event is subscribed.
            if (WbVehicleManager.isVehicleUnlocked(WbMissionParameterData.getParameter<string>(parameter, "vehicleId"))) {
                isAvailableInternal = true;
            }
            else {
                WbEventManager.subscribeEvent("newVehiclePurchased", onVehiclePurchasedEvent);
            }
        }
        else if (conditionType == WbStartConditionType.AreVehiclesAvailable) {
            requiredVehicles = new Dictionary<string, bool>();
            // vehicleIds is a comma-separated list and each entry is trimmed, so "a, b" gives keys
            // a and b; the same id listed twice makes Dictionary.Add throw.
            string[] vehiclesString = WbMissionParameterData.getParameter<string>(parameter, "vehicleIds").Split(',');

            // This flag turns true when any listed vehicle is still locked, and the condition is
            // met at once only if it stays false; the event subscription is made in both cases.
            bool allAvailable = false;

            foreach (string vehicleId in vehiclesString) {
                if (WbVehicleManager.isVehicleUnlocked(vehicleId.Trim())) {
                    requiredVehicles.Add(vehicleId.Trim(), true);
                }
                else {
                    allAvailable = true;
                    requiredVehicles.Add(vehicleId.Trim(), false);
                }
            }

            WbEventManager.subscribeEvent("newVehiclePurchased", onMultipleVehiclesPurchasedEvent);

            if (allAvailable == false) {
                isAvailableInternal = true;
            }
        }
    }

    public bool checkStartCondition() {

        if (conditionType == WbStartConditionType.IsMissionFinished && isAvailableInternal) {
            WbEventManager.unsubscribeEvent("missionFinished", onMissionFinishedEvent);
            missionData.availability = WbMissionAvailability.New;
            return true;
        }
        else if (conditionType == WbStartConditionType.IsVehicleAvailable && isAvailableInternal) {
            WbEventManager.unsubscribeEvent("newVehiclePurchased", onVehiclePurchasedEvent);
            missionData.availability = WbMissionAvailability.New;
            return true;
        }
        else if (conditionType == WbStartConditionType.ExperiencePoints && WbPlayerManager.getPlayerPoints() >= WbMissionParameterData.getParameter<int>(parameter, "experiencePoints")) {
            missionData.availability = WbMissionAvailability.New;
            return true;
        }
        else if (conditionType == WbStartConditionType.AreVehiclesAvailable && isAvailableInternal) {
            WbEventManager.unsubscribeEvent("newVehiclePurchased", onMultipleVehiclesPurchasedEvent);

            // With all vehicles owned, this case also needs the player level to reach the
            // mission's levelRequirement; until it does, the call returns false and the
            // unsubscribe above runs again on each poll.
            if (WbPlayerManager.getPlayerLevel() >= missionData.getLevelRequirement()) {
                missionData.availability = WbMissionAvailability.New;
                return true;
            }
        }

        return false;

    }

    public void onMissionFinishedEvent(WbEventParameter parameter) {

        // Compares the finished mission's id with this condition's missionId parameter.
        if (parameter.getValue<string>("missionId") == WbMissionParameterData.getParameter<string>(this.parameter, "missionId")) {
            isAvailableInternal = true;
        }
    }

    public void onVehiclePurchasedEvent(WbEventParameter parameter) {

        if (parameter.getValue<string>("vehicleId") == WbMissionParameterData.getParameter<string>(this.parameter, "vehicleId")) {
            isAvailableInternal = true;
        }
    }

    public void onMultipleVehiclesPurchasedEvent(WbEventParameter parameter) {

        // Marks the bought vehicle as owned if it is one of the required ones, then sets the flag
        // once no entry is still false.
        if (requiredVehicles != null) {
            if (requiredVehicles.ContainsKey(parameter.getValue<string>("vehicleId"))) {
                requiredVehicles[parameter.getValue<string>("vehicleId")] = true;
            }

            bool allAvailable = false;

            foreach (bool vehicleAvailable in requiredVehicles.Values) {
                if (vehicleAvailable == false) {
                    allAvailable = true;
                }
            }

            if (!allAvailable) {
                isAvailableInternal = true;
            }
        }

    }
}
