/*
 * A serializable record holding a vehicle's name, technical name, info text, image names, price
 * and delivery costs, read by vehicles and trailers through their getters.
 */
using UnityEngine;
using System;

[Serializable] 
public class WbVehicleData
{
    public string vehicleName = "vehicleName";
    public string vehicleNameTech = "vehicleNameTech";
    public string vehicleInfo = "vehicleInfo";
    public string vehicleRenderingSmall = "spriteName";
    public string vehicleRenderingBig = "textureName";
    public int vehiclePrice = 100000;
    public int vehicleDeliveryCosts = 1000;
}
