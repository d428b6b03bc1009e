/*
 * Lists every vehicle and then every trailer as buttons in a two-column grid. updateScreen
 * destroys the old buttons, instantiates the template for each entry in WbVehicleManager's lists,
 * and places a separator between the two groups. showVehicleDetails and showTrailerDetails open
 * the details screen for the chosen item. Buttons are destroyed whenever the screen is disabled or
 * the tablet closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbVehicleOverviewScreen : WbScreen
{
    public WbVehicleDetailsScreen vehicleDetailsScreen;
    
    public Transform vehicleParent;
    public WbUIVehicleVisualization vehicleVisualization;

    public Transform vehicleTrailerSeperator;

    private int rowCount = 0;
    private int columnCount = 0;

    /// <summary>
    /// Every instantiated button, kept so clearVehicleButtons can destroy them.
    /// </summary>
    private List<WbUIVehicleVisualization> vehicleButtons = new List<WbUIVehicleVisualization>();

    public override void initScreen()
    { }

    public override void enableScreen()
    {
        updateScreen();
    }

    public override void disableScreen()
    {
        clearVehicleButtons();
    }

    public override void onTabletClose()
    {
        clearVehicleButtons();
    }

    public override void updateScreen()
    {
        clearVehicleButtons();

        rowCount = 0;
        columnCount = 0;

        foreach (string vehicleID in WbVehicleManager.vehicleList.Keys)
        {
            WbUIVehicleVisualization newVehicle = Instantiate(vehicleVisualization) as WbUIVehicleVisualization;
            newVehicle.transform.parent = vehicleParent;
            newVehicle.transform.localScale = Vector3.one;
            // Cells are 350 units wide and 120 high, growing downward: the third vehicle lands at
            // (0, -120).
            newVehicle.transform.localPosition = new Vector3((columnCount * 350), rowCount * -120, 0);

            columnCount++;

            if (columnCount >= 2)
            {
                columnCount = 0;
                rowCount++;
            }

            newVehicle.gameObject.SetActive(true);

            newVehicle.initVehicle(WbVehicleManager.vehicleList[vehicleID], this);

            vehicleButtons.Add(newVehicle);
        }

        // A half-filled last row still counts, so trailers start on a fresh row.
        if (columnCount != 0)
        {
            columnCount = 0;
            rowCount++;
        }

        vehicleTrailerSeperator.gameObject.SetActive(true);
        // The separator sits half a row above the first trailer row; e.g. with three vehicles
        // rowCount is 2 and it lands at y = -180, between -120 and -240.
        vehicleTrailerSeperator.localPosition = new Vector3(vehicleTrailerSeperator.localPosition.x, (rowCount - 0.5f) * -120, 0);

        foreach (string trailerID in WbVehicleManager.trailerList.Keys)
        {
            WbUIVehicleVisualization newVehicle = Instantiate(vehicleVisualization) as WbUIVehicleVisualization;
            newVehicle.transform.parent = vehicleParent;
            newVehicle.transform.localScale = Vector3.one;
            newVehicle.transform.localPosition = new Vector3((columnCount * 350), rowCount * -120, 0);

            columnCount++;

            if (columnCount >= 2)
            {
                columnCount = 0;
                rowCount++;
            }

            newVehicle.gameObject.SetActive(true);

            newVehicle.initTrailer(WbVehicleManager.trailerList[trailerID], this);

            vehicleButtons.Add(newVehicle);
        }
    }

    /// <summary>
    /// A null vehicle only logs an error and does not open the details screen.
    /// </summary>
    public void showVehicleDetails(WbVehicle vehicle)
    {
        if (vehicle != null)
        {
            vehicleDetailsScreen.gameObject.SetActive(true);
            vehicleDetailsScreen.setVehicleData(vehicle);
        }
        else
            Debug.LogError("vehicle = null");
    }

    public void showTrailerDetails(WbTrailer trailer)
    {
        if (trailer != null)
        {
            vehicleDetailsScreen.gameObject.SetActive(true);
            vehicleDetailsScreen.setTrailerData(trailer);
        }
        else
            Debug.LogError("trailer = null");
    }

    public void clearVehicleButtons()
    {
        if (vehicleButtons != null)
        {
            foreach (WbUIVehicleVisualization vehicle in vehicleButtons)
            {
                // Destroying the instances and clearing the list keeps repeated updates from
                // stacking duplicate buttons.
                Destroy(vehicle.gameObject);
            }

            vehicleButtons.Clear();
        }
    }
}
