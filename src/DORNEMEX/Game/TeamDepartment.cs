/*
 * Describes one team department by its type, a chassis quality cap and a level. The constructor
 * fills in a display name and a description from fixed text chosen by the type.
 */
using DORNEMEX;
using System;
using UnityEngine;

namespace DORNEMEX.Game
{
    /// <summary>
    /// Serializable, so its public fields can be saved and shown by the engine's serializer.
    /// </summary>
    [Serializable]
    public class TeamDepartment
    {
        /// <summary>
        /// Name and description are derived from this type only in the constructor. Assigning a new
        /// type later leaves the old name and description in place.
        /// </summary>
        public GameState.TeamDepartmentType type;
        public string name;
        public string description;
        /// <summary>
        /// Stored as given by the caller. Nothing in this class checks the cap or the level against
        /// a range.
        /// </summary>
        public int chassisQualityMax;
        public int level;

        const string AERODYNAMICS_NAME = "Air";
        const string ENGINE_NAME = "Engine";
        const string SUSPENSION_NAME = "Suspension";

        const string AERODYNAMICS_DESC = "The aerodynamics department deals with the flow of air around a car while it races.  This can affect handling through the effect of downforce as well as speed through the effects of drag.";
        const string ENGINE_DESC = "The engine department is in charge of the heart of the car. It's where all the power is created. A better engine will give more power over a longer period of time.";
        const string SUSPENSION_DESC = "The suspension department is concerned with getting the most control and best handling out of the car that they can. They deal with a multitude of components, ranging from the sway bars and springs to the steering assembly and braking system.";

        public TeamDepartment(GameState.TeamDepartmentType t, int chassis_quality_max, int lvl)
        {
            type = t;
            chassisQualityMax = chassis_quality_max;
            level = lvl;
            // Both lookups need type to be set first, so the assignment order matters here.
            name = get_name(type);
            description = get_description(type);
        }

        /// <summary>
        /// Any type without its own case gets an empty string rather than an exception. The
        /// department can still be built, just with blank text.
        /// </summary>
        string get_description(GameState.TeamDepartmentType t)
        {
            switch (t)
            {
                case GameState.TeamDepartmentType.TDT_AERODYNAMICS:
                    return AERODYNAMICS_DESC;
                case GameState.TeamDepartmentType.TDT_ENGINE:
                    return ENGINE_DESC;
                case GameState.TeamDepartmentType.TDT_SUSPENSION:
                    return SUSPENSION_DESC;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// This is the same switch as the description lookup. A new department type needs a case in
        /// both, or its name and description come out empty.
        /// </summary>
        string get_name(GameState.TeamDepartmentType t)
        {
            switch (t)
            {
                case GameState.TeamDepartmentType.TDT_AERODYNAMICS:
                    return AERODYNAMICS_NAME;
                case GameState.TeamDepartmentType.TDT_ENGINE:
                    return ENGINE_NAME;
                case GameState.TeamDepartmentType.TDT_SUSPENSION:
                    return SUSPENSION_NAME;
                default:
                    return string.Empty;
            }
        }
    }
}
