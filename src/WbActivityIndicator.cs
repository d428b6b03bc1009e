using UnityEngine;

public class WbActivityIndicator
{
    private static bool started = false;

    /// <summary>
    /// Activates the activityIndicator
    /// </summary>
    /// 
    /// <param name="showMessage">
    /// With texl box
    /// </param>
    public static void StartActivityIndicator (bool showMessage=false)
    {
        Handheld.StartActivityIndicator();
    }

    /// <summary>
    /// Deactivate the Activityindicator
    /// </summary>
    public static void StopActivityIndicator ()
    {
        Handheld.StopActivityIndicator();
    }

    /// <summary>
    /// Removes the message
    /// </summary>
    public static void RemoveMessage ()
    {
    }
}
