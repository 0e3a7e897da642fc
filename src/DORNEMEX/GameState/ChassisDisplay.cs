/*
 * Copies a chassis's type, name, stats and repair flag into a display object. Given a second,
 * adjusted chassis, it also records how far that copy differs on each stat.
 */
using DORNEMEX.Game;
using UnityEngine;


namespace DORNEMEX.GameState
{
	public class ChassisDisplay
	{
		public ChassisDisplay(){}

		public ChassisDisplay(TeamChassis chassis)
		{
			init(chassis);
		}

		public ChassisDisplay(TeamChassis chassis, TeamChassis adjusted_chassis)
		{
			init(chassis);
			// Each bonus is the adjusted value minus the base value, so it is negative when the
			// adjusted value is lower. For example, base aero 60 and adjusted 72 give a bonus of
			// 12. The one-argument constructor leaves all three bonuses at zero.
			aerodynamicsBonus = adjusted_chassis.aerodynamics - chassis.aerodynamics;
			engineBonus = adjusted_chassis.engine - chassis.engine;
			suspensionBonus = adjusted_chassis.suspension - chassis.suspension;
		}

		private void init(TeamChassis chassis)
		{
			this.type = chassis.type;
			this.engine = chassis.engine;
			this.aerodynamics = chassis.aerodynamics;
			this.suspension = chassis.suspension;
			this.name = chassis.name;
			needsRepairs = chassis.needsRepairs;
		}

		public TeamChassisType type;
		public string name;
		public int engine;
		public int aerodynamics;
		public int suspension;
		/// <summary>
		/// Neither constructor sets the image, so callers must assign it.
		/// </summary>
		public Sprite chassisImage;
		public int engineBonus;
		public int aerodynamicsBonus;
		public int suspensionBonus;
		public bool needsRepairs;
	}
}
