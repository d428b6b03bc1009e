using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Every method here is empty and GetAgentVersion returns 0, so calls through this class have no
/// effect.
/// </summary>
public class FlurryUnityIntegration
{

    //   @brief StartSession Initiales an analytics session with Flurry Analytics

    //   * @param API_KEY The Android or IOS Api Key
    //   * @param errorLogEnabled Enables or disables error logging
    //   * @param eventLoggingEnabled Enables or disables event logging
    public void StartSession(string API_KEY, bool errorLogEnabled = true, bool eventLoggingEnabled = true)
    {

    }

    //   @brief End session informs Flurry that this session can be ended
    //
    public void EndSession()
    {

    }

    //   @brief GetAgentVersion retrives the Flurry agent version
    //
    //   * @return int why indicates the Flurry Agent Manager Version is the Native code
    public int GetAgentVersion()
    {

        return 0;
    }

    //   @brief logEvent Reports a generic event with no parameters
    //
    //   * @param eventId The event identifier
    public void LogEvent(string eventId, bool timed = false)
    {

    }

    //   @brief logEvent reports a generic event with parameters
    //
    //   * @param eventId The event identifier
    //   * @param parameters A dictionary of parameter name value pairs passed along with the event
    public void LogEvent(string eventId, Dictionary<string, string> parameters, bool timed = false)
    {

    }

    //   @brief endTimedEvent ends a timed event
    //
    //   * @param eventId The event identifier
    public void EndTimedEvent(string eventId)
    {

    }

    //   @brief logTimedEventwithparameters ends a timed event given a parameter dictionary
    //
    //   * @param eventId The event identifier
    //   * @param parameters A dictionary of parameter name value pairs passed along with the event
    public void EndTimedEventWihParameters(string eventId, Dictionary<string, string> parameters)
    {

    }

}

/// <summary>
/// Persistent analytics wrapper. All reporting is skipped until init succeeds with a real key.
/// </summary>
public class WbFlurryManager : MonoBehaviour
{
    private static FlurryAgent wbFlurry;

    public string flurryApiKey = "API_KEY";

    public static WbFlurryManager instance;

    #region< s > 
    #endregion

    #region< l_f > 

    private void Awake()
    {
        DontDestroyOnLoad(this);

        instance = this;
    }

    public void init()
    {
        // "API_KEY" is the unset placeholder. With it, no agent is created and every report is
        // dropped.
        if (this.flurryApiKey != "API_KEY")
        {
            wbFlurry = new FlurryAgent();

            wbFlurry.onStartSession(this.flurryApiKey);
        }
        else
        {
            Debug.Log("FlurryManager: Api Key not set");
        }
    }

    private void OnApplicationQuit(){
        if (wbFlurry != null)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            // WbMissionGenerator.instance must exist here, since it is read without a null check.
            if (WbMissionGenerator.instance.currentMission != null)
            {
                parameters.Add("currentMission", WbMissionGenerator.instance.currentMission.restorableObjectId);
            }

            parameters.Add("sessionTime", WbPlayerManager.getSessionTime().ToString());

            // Any other reachability state, including no connection, adds no networkReachability
            // entry.
            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                parameters.Add("networkReachability", "LocalCarrier");
            }
            else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                parameters.Add("networkReachability", "WLAN");
            }

            WbFlurryManager.reportEvent("applicationQuit", parameters);
            wbFlurry.onEndSession();
        }
    }

    /// <summary>
    /// Going to the background is reported with the same event id as quitting and ends the session;
    /// coming back starts a new session.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (wbFlurry != null){
            if (pauseStatus)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();

                if (WbMissionGenerator.instance.currentMission != null)
                {
                    parameters.Add("currentMission", WbMissionGenerator.instance.currentMission.restorableObjectId);
                }

                parameters.Add("sessionTime", WbPlayerManager.getSessionTime().ToString());

                if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                {
                    parameters.Add("networkReachability", "LocalCarrier");
                }
                else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    parameters.Add("networkReachability", "WLAN");
                }

                WbFlurryManager.reportEvent("applicationQuit", parameters);
                wbFlurry.onEndSession();
            }
            else
            {
                wbFlurry.onStartSession(this.flurryApiKey);
            }

        }
    }

    #endregion

    #region< met > 

    /// <summary>
    /// The timed flag is accepted but not passed on to logEvent.
    /// </summary>
    public static void reportEvent(string eventId, Dictionary<string, string> parameters = null, bool timed = false)
    {

        if (wbFlurry != null)
        {
            if (parameters != null)
            {
                wbFlurry.logEvent(eventId, parameters);
            }
            else
            {
                wbFlurry.logEvent(eventId);
            }
        }

    }

    public static void endTimedEvent(string eventId, Dictionary<string, string> parameters = null)
    {


    }

    /// <summary>
    /// An empty name skips that pair. A repeated name throws, because Dictionary.Add rejects
    /// duplicate keys.
    /// </summary>
    public static Dictionary<string, string> createParameters(string param1, string value1, string param2 = "", string value2 = "", string param3 = "", string value3 = "", string param4 = "", string value4 = "")
    {

        Dictionary<string, string> parameters = new Dictionary<string, string>();

        parameters.Add(param1, value1);

        if (param2 != string.Empty)
        {
            parameters.Add(param2, value2);
        }

        if (param3 != string.Empty)
        {
            parameters.Add(param3, value3);
        }

        if (param4 != string.Empty)
        {
            parameters.Add(param4, value4);
        }

        return parameters;

    }
    #endregion
}
