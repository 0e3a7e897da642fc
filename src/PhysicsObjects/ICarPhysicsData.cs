using System.Collections.Generic;

namespace PhysicsObjects
{
	/// <summary>
	/// One chassis family's physics parameter set, built as value-file objects for the simulation.
	/// </summary>
	public interface ICarPhysicsData
	{
		string FriendlyName();
		Chassis MakeChassis();
		Engine MakeEngine();
		Transmission MakeTransmission();
		Axle MakeFrontAxle();
		Axle MakeRearAxle();
		Axle MakeLiteFrontAxle();
		Axle MakeLiteRearAxle();
		void AddExtraObjects(CValueFileObjectCollection dst);
		List<OnCarTVCamera> GetOnCarTVCameras();
	}
}
