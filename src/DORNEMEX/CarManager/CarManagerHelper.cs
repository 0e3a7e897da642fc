/*
 * Turns a CarModel into its display name; the three listed models map to fixed strings and any
 * other value gives an empty string.
 */
using System;
using UnityEngine;
using Overlay;
using DORNEMEX.CarManager;

namespace DORNEMEX.CarManager
{
    public static class CarManagerHelper
    {
        public static string GetCarModelDisplayName(CarModel car_model)
        {
            switch (car_model)
            {
                case CarModel.FORD:
                    return "Ford";
                case CarModel.CHEVY:
                    return "Chevrolet";
                case CarModel.TOYOTA:
                    return "Toyota";
                default:
                    return String.Empty;
            }
        }
    }
}
