/*
 * Supplies per-track racing data: three classes return fixed garage setups for Kentucky in the
 * Cup, Truck and Xfinity leagues, and Las_Vegas tunes AI and physics objects and hands out league-
 * and skill-specific data for its track. Every setup method builds a new GarageSetup from literal
 * values and returns it, so no state is shared between calls or classes. Las_Vegas works by
 * mutating the AI or Physics object passed in. It first applies shared speedway presets, then its
 * own track values, then overrides keyed on the LeagueType argument. Its lookup methods return
 * null for any league or skill value they do not list.
 */
using UnityEngine;
using DORNEMEX;
using NHostData;

namespace GarneVio
{
    /// <summary>
    /// Implements ID2DCarSetups explicitly, so its three setup methods are reachable only through
    /// an ID2DCarSetups reference, not through a KentuckyCupTrackData variable. The class holds no
    /// fields, so repeated calls always yield equal values.
    /// </summary>
    public class KentuckyCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        public KentuckyCupTrackData() { }
		/// <summary>
		/// Builds the player's baseline setup. It differs from the Truck and Xfinity default setups
		/// only in rear_end_ratio, which is 3.6 here and 3.5 there.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar=0.5861816f;
			gs.front.toe=0.5f;
			gs.front.height=0.0625f;
			gs.front.spoiler=0.35f;
			gs.rear.swaybar=0.0f;
			gs.rear.toe=0.5f;
			gs.rear.height=0.0625f;
			gs.rear.spoiler=1.0f;
			gs.wheel_lf.spring=0.625f;
			gs.wheel_lf.bump=0.5f;
			gs.wheel_lf.rebound=0.375f;
			gs.wheel_lf.camber=0.605f;
			gs.wheel_lf.tire_pressure=21.75f;
			gs.wheel_rf.spring=0.5f;
			gs.wheel_rf.bump=0.5f;
			gs.wheel_rf.rebound=0.375f;
			gs.wheel_rf.camber=0.385f;
			gs.wheel_rf.tire_pressure=50.0f;
			gs.wheel_lr.spring=0.4f;
			gs.wheel_lr.bump=0.375f;
			gs.wheel_lr.rebound=0.5f;
			gs.wheel_lr.camber=0.633333f;
			gs.wheel_lr.tire_pressure=22.0f;
			gs.wheel_rr.spring=0.65f;
			gs.wheel_rr.bump=0.375f;
			gs.wheel_rr.rebound=0.5f;
			gs.wheel_rr.camber=0.3f;
			gs.wheel_rr.tire_pressure=49.0f;
			gs.wheel_lock=0.285714f;
			gs.brake_bias=0.68f;
			gs.gearbox_0=3.0f;
			gs.gearbox_1=2.0f;
			gs.gearbox_2=1.4f;
			gs.gearbox_3=1.0f;
			gs.gearbox_4=0.6f;
			gs.gearbox_5=0.2f;
			gs.gearbox_6=0.5f;
			// This value is carried into GetAdvancedSetup as well. It is the only field in which
			// the Cup default and advanced setups differ from the other two leagues.
			gs.rear_end_ratio=3.6f;
			gs.wedge=0.5f;
			gs.left_weight=0.542f;
			gs.nose_weight=0.5f;
			gs.fuel_level=22.0f;
			gs.trim=0.2f;
			gs.trackbar_l=5.0f;
			gs.trackbar_r=5.0f;
			gs.tilt=0.0f;
			gs.reserved0=0.0f;
			gs.reserved1=0.0f;
			gs.qualify_time=0.0f;
			return gs;
		}
		/// <summary>
		/// Matches GetDefaultSetup except for these fields: right-front spring 0.5→0.4125,
		/// left-rear spring 0.4→0.45, right-rear spring 0.65→0.7, nose_weight 0.5→0.485, and both
		/// trackbars 5→6. A change meant for both human setups must be made in both methods.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar=0.5861816f;
			gs.front.toe=0.5f;
			gs.front.height=0.0625f;
			gs.front.spoiler=0.35f;
			gs.rear.swaybar=0.0f;
			gs.rear.toe=0.5f;
			gs.rear.height=0.0625f;
			gs.rear.spoiler=1.0f;
			gs.wheel_lf.spring=0.625f;
			gs.wheel_lf.bump=0.5f;
			gs.wheel_lf.rebound=0.375f;
			gs.wheel_lf.camber=0.605f;
			gs.wheel_lf.tire_pressure=21.75f;
			gs.wheel_rf.spring=0.4125f;
			gs.wheel_rf.bump=0.5f;
			gs.wheel_rf.rebound=0.375f;
			gs.wheel_rf.camber=0.385f;
			gs.wheel_rf.tire_pressure=50.0f;
			gs.wheel_lr.spring=0.45f;
			gs.wheel_lr.bump=0.375f;
			gs.wheel_lr.rebound=0.5f;
			gs.wheel_lr.camber=0.633333f;
			gs.wheel_lr.tire_pressure=22.0f;
			gs.wheel_rr.spring=0.7f;
			gs.wheel_rr.bump=0.375f;
			gs.wheel_rr.rebound=0.5f;
			gs.wheel_rr.camber=0.3f;
			gs.wheel_rr.tire_pressure=49.0f;
			gs.wheel_lock=0.285714f;
			gs.brake_bias=0.68f;
			gs.gearbox_0=3.0f;
			gs.gearbox_1=2.0f;
			gs.gearbox_2=1.4f;
			gs.gearbox_3=1.0f;
			gs.gearbox_4=0.6f;
			gs.gearbox_5=0.2f;
			gs.gearbox_6=0.5f;
			gs.rear_end_ratio=3.6f;
			gs.wedge=0.5f;
			gs.left_weight=0.542f;
			gs.nose_weight=0.485f;
			gs.fuel_level=22.0f;
			gs.trim=0.2f;
			gs.trackbar_l=6.0f;
			gs.trackbar_r=6.0f;
			gs.tilt=0.0f;
			gs.reserved0=0.0f;
			gs.reserved1=0.0f;
			gs.qualify_time=0.0f;
			return gs;
		}
		/// <summary>
		/// Builds the setup used for AI cars, which departs from the human setups in many fields.
		/// For example, both ride heights are 0, the right-side tire pressures are 30.25 and 29.75
		/// rather than 50 and 49, brake_bias is 0.82 rather than 0.68, and the trackbars are 0.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAISetup()
		{
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar=0.586182f;
			gs.front.toe=0.5125f;
			gs.front.height=0.0f;
			gs.front.spoiler=0.45f;
			gs.rear.swaybar=0.091506f;
			gs.rear.toe=0.5f;
			gs.rear.height=0.0f;
			gs.rear.spoiler=1.0f;
			gs.wheel_lf.spring=0.575f;
			gs.wheel_lf.bump=0.320513f;
			gs.wheel_lf.rebound=0.346154f;
			gs.wheel_lf.camber=0.65f;
			gs.wheel_lf.tire_pressure=25.25f;
			gs.wheel_rf.spring=0.9f;
			gs.wheel_rf.bump=0.410256f;
			gs.wheel_rf.rebound=0.448718f;
			gs.wheel_rf.camber=0.34f;
			gs.wheel_rf.tire_pressure=30.25f;
			gs.wheel_lr.spring=0.525f;
			gs.wheel_lr.bump=0.179487f;
			gs.wheel_lr.rebound=0.205128f;
			gs.wheel_lr.camber=0.633333f;
			gs.wheel_lr.tire_pressure=26.25f;
			gs.wheel_rr.spring=0.7f;
			gs.wheel_rr.bump=0.179487f;
			gs.wheel_rr.rebound=0.217949f;
			gs.wheel_rr.camber=0.3f;
			gs.wheel_rr.tire_pressure=29.75f;
			gs.wheel_lock=0.610865f;
			gs.brake_bias=0.82f;
			gs.gearbox_0=3.0f;
			gs.gearbox_1=2.0f;
			gs.gearbox_2=1.4f;
			gs.gearbox_3=1.0f;
			gs.gearbox_4=0.6f;
			gs.gearbox_5=0.2f;
			gs.gearbox_6=0.5f;
			// The AI final drive is 3.45 here and in the Truck AI setup. The Xfinity AI setup uses
			// 3.5.
			gs.rear_end_ratio=3.45f;
			gs.wedge=0.475f;
			gs.left_weight=0.542f;
			gs.nose_weight=0.507f;
			gs.fuel_level=22.0f;
			gs.trim=0.125f;
			gs.trackbar_l=0.0f;
			gs.trackbar_r=0.0f;
			// This is the only setup in the file with a non-zero tilt. The Truck and Xfinity AI
			// setups are otherwise identical to this one in every field except rear_end_ratio, and
			// they set tilt to 0.
			gs.tilt=1.5f;
			gs.reserved0=0.0f;
			gs.reserved1=0.0f;
			gs.qualify_time=0.0f;
			return gs;
		}

	}


    /// <summary>
    /// Same explicit ID2DCarSetups pattern as the Cup class. Its default and advanced setups equal
    /// the Cup ones except for rear_end_ratio 3.5. Its AI setup equals the Cup AI setup except for
    /// tilt 0.
    /// </summary>
    public class KentuckyTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        public KentuckyTruckTrackData() { }
		/// <summary>
		/// Field-for-field identical to the Xfinity default setup. The same two-method edit rule
		/// applies here as for the Cup class.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar=0.5861816f;
			gs.front.toe=0.5f;
			gs.front.height=0.0625f;
			gs.front.spoiler=0.35f;
			gs.rear.swaybar=0.0f;
			gs.rear.toe=0.5f;
			gs.rear.height=0.0625f;
			gs.rear.spoiler=1.0f;
			gs.wheel_lf.spring=0.625f;
			gs.wheel_lf.bump=0.5f;
			gs.wheel_lf.rebound=0.375f;
			gs.wheel_lf.camber=0.605f;
			gs.wheel_lf.tire_pressure=21.75f;
			gs.wheel_rf.spring=0.5f;
			gs.wheel_rf.bump=0.5f;
			gs.wheel_rf.rebound=0.375f;
			gs.wheel_rf.camber=0.385f;
			gs.wheel_rf.tire_pressure=50.0f;
			gs.wheel_lr.spring=0.4f;
			gs.wheel_lr.bump=0.375f;
			gs.wheel_lr.rebound=0.5f;
			gs.wheel_lr.camber=0.633333f;
			gs.wheel_lr.tire_pressure=22.0f;
			gs.wheel_rr.spring=0.65f;
			gs.wheel_rr.bump=0.375f;
			gs.wheel_rr.rebound=0.5f;
			gs.wheel_rr.camber=0.3f;
			gs.wheel_rr.tire_pressure=49.0f;
			gs.wheel_lock=0.285714f;
			gs.brake_bias=0.68f;
			gs.gearbox_0=3.0f;
			gs.gearbox_1=2.0f;
			gs.gearbox_2=1.4f;
			gs.gearbox_3=1.0f;
			gs.gearbox_4=0.6f;
			gs.gearbox_5=0.2f;
			gs.gearbox_6=0.5f;
			gs.rear_end_ratio=3.5f;
			gs.wedge=0.5f;
			gs.left_weight=0.542f;
			gs.nose_weight=0.5f;
			gs.fuel_level=22.0f;
			gs.trim=0.2f;
			gs.trackbar_l=5.0f;
			gs.trackbar_r=5.0f;
			gs.tilt=0.0f;
			gs.reserved0=0.0f;
			gs.reserved1=0.0f;
			gs.qualify_time=0.0f;
			return gs;
		}
		/// <summary>
		/// Applies the same five differences from GetDefaultSetup as the Cup advanced setup: the
		/// three spring changes, nose_weight 0.485, and trackbars 6.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar=0.5861816f;
			gs.front.toe=0.5f;
			gs.front.height=0.0625f;
			gs.front.spoiler=0.35f;
			gs.rear.swaybar=0.0f;
			gs.rear.toe=0.5f;
			gs.rear.height=0.0625f;
			gs.rear.spoiler=1.0f;
			gs.wheel_lf.spring=0.625f;
			gs.wheel_lf.bump=0.5f;
			gs.wheel_lf.rebound=0.375f;
			gs.wheel_lf.camber=0.605f;
			gs.wheel_lf.tire_pressure=21.75f;
			gs.wheel_rf.spring=0.4125f;
			gs.wheel_rf.bump=0.5f;
			gs.wheel_rf.rebound=0.375f;
			gs.wheel_rf.camber=0.385f;
			gs.wheel_rf.tire_pressure=50.0f;
			gs.wheel_lr.spring=0.45f;
			gs.wheel_lr.bump=0.375f;
			gs.wheel_lr.rebound=0.5f;
			gs.wheel_lr.camber=0.633333f;
			gs.wheel_lr.tire_pressure=22.0f;
			gs.wheel_rr.spring=0.7f;
			gs.wheel_rr.bump=0.375f;
			gs.wheel_rr.rebound=0.5f;
			gs.wheel_rr.camber=0.3f;
			gs.wheel_rr.tire_pressure=49.0f;
			gs.wheel_lock=0.285714f;
			gs.brake_bias=0.68f;
			gs.gearbox_0=3.0f;
			gs.gearbox_1=2.0f;
			gs.gearbox_2=1.4f;
			gs.gearbox_3=1.0f;
			gs.gearbox_4=0.6f;
			gs.gearbox_5=0.2f;
			gs.gearbox_6=0.5f;
			gs.rear_end_ratio=3.5f;
			gs.wedge=0.5f;
			gs.left_weight=0.542f;
			gs.nose_weight=0.485f;
			gs.fuel_level=22.0f;
			gs.trim=0.2f;
			gs.trackbar_l=6.0f;
			gs.trackbar_r=6.0f;
			gs.tilt=0.0f;
			gs.reserved0=0.0f;
			gs.reserved1=0.0f;
			gs.qualify_time=0.0f;
			return gs;
		}
		/// <summary>
		/// Differs from the Xfinity AI setup only in rear_end_ratio (3.45 here, 3.5 there).
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAISetup()
		{
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar=0.586182f;
			gs.front.toe=0.5125f;
			gs.front.height=0.0f;
			gs.front.spoiler=0.45f;
			gs.rear.swaybar=0.091506f;
			gs.rear.toe=0.5f;
			gs.rear.height=0.0f;
			gs.rear.spoiler=1.0f;
			gs.wheel_lf.spring=0.575f;
			gs.wheel_lf.bump=0.320513f;
			gs.wheel_lf.rebound=0.346154f;
			gs.wheel_lf.camber=0.65f;
			gs.wheel_lf.tire_pressure=25.25f;
			gs.wheel_rf.spring=0.9f;
			gs.wheel_rf.bump=0.410256f;
			gs.wheel_rf.rebound=0.448718f;
			gs.wheel_rf.camber=0.34f;
			gs.wheel_rf.tire_pressure=30.25f;
			gs.wheel_lr.spring=0.525f;
			gs.wheel_lr.bump=0.179487f;
			gs.wheel_lr.rebound=0.205128f;
			gs.wheel_lr.camber=0.633333f;
			gs.wheel_lr.tire_pressure=26.25f;
			gs.wheel_rr.spring=0.7f;
			gs.wheel_rr.bump=0.179487f;
			gs.wheel_rr.rebound=0.217949f;
			gs.wheel_rr.camber=0.3f;
			gs.wheel_rr.tire_pressure=29.75f;
			gs.wheel_lock=0.610865f;
			gs.brake_bias=0.82f;
			gs.gearbox_0=3.0f;
			gs.gearbox_1=2.0f;
			gs.gearbox_2=1.4f;
			gs.gearbox_3=1.0f;
			gs.gearbox_4=0.6f;
			gs.gearbox_5=0.2f;
			gs.gearbox_6=0.5f;
			gs.rear_end_ratio=3.45f;
			gs.wedge=0.475f;
			gs.left_weight=0.542f;
			gs.nose_weight=0.507f;
			gs.fuel_level=22.0f;
			gs.trim=0.125f;
			gs.trackbar_l=0.0f;
			gs.trackbar_r=0.0f;
			gs.tilt=0.0f;
			gs.reserved0=0.0f;
			gs.reserved1=0.0f;
			gs.qualify_time=0.0f;
			return gs;
		}

	}

	/// <summary>
	/// Same explicit ID2DCarSetups pattern. Its default and advanced setups are identical to the
	/// Truck ones field by field, so a change meant for both leagues must be made twice.
	/// </summary>
	public class KentuckyXfinityTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		public KentuckyXfinityTrackData() { }
		NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar=0.5861816f;
			gs.front.toe=0.5f;
			gs.front.height=0.0625f;
			gs.front.spoiler=0.35f;
			gs.rear.swaybar=0.0f;
			gs.rear.toe=0.5f;
			gs.rear.height=0.0625f;
			gs.rear.spoiler=1.0f;
			gs.wheel_lf.spring=0.625f;
			gs.wheel_lf.bump=0.5f;
			gs.wheel_lf.rebound=0.375f;
			gs.wheel_lf.camber=0.605f;
			gs.wheel_lf.tire_pressure=21.75f;
			gs.wheel_rf.spring=0.5f;
			gs.wheel_rf.bump=0.5f;
			gs.wheel_rf.rebound=0.375f;
			gs.wheel_rf.camber=0.385f;
			gs.wheel_rf.tire_pressure=50.0f;
			gs.wheel_lr.spring=0.4f;
			gs.wheel_lr.bump=0.375f;
			gs.wheel_lr.rebound=0.5f;
			gs.wheel_lr.camber=0.633333f;
			gs.wheel_lr.tire_pressure=22.0f;
			gs.wheel_rr.spring=0.65f;
			gs.wheel_rr.bump=0.375f;
			gs.wheel_rr.rebound=0.5f;
			gs.wheel_rr.camber=0.3f;
			gs.wheel_rr.tire_pressure=49.0f;
			gs.wheel_lock=0.285714f;
			gs.brake_bias=0.68f;
			gs.gearbox_0=3.0f;
			gs.gearbox_1=2.0f;
			gs.gearbox_2=1.4f;
			gs.gearbox_3=1.0f;
			gs.gearbox_4=0.6f;
			gs.gearbox_5=0.2f;
			gs.gearbox_6=0.5f;
			gs.rear_end_ratio=3.5f;
			gs.wedge=0.5f;
			gs.left_weight=0.542f;
			gs.nose_weight=0.5f;
			gs.fuel_level=22.0f;
			gs.trim=0.2f;
			gs.trackbar_l=5.0f;
			gs.trackbar_r=5.0f;
			gs.tilt=0.0f;
			gs.reserved0=0.0f;
			gs.reserved1=0.0f;
			gs.qualify_time=0.0f;
			return gs;
		}
		/// <summary>
		/// Same five differences from GetDefaultSetup as the other two advanced setups.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar=0.5861816f;
			gs.front.toe=0.5f;
			gs.front.height=0.0625f;
			gs.front.spoiler=0.35f;
			gs.rear.swaybar=0.0f;
			gs.rear.toe=0.5f;
			gs.rear.height=0.0625f;
			gs.rear.spoiler=1.0f;
			gs.wheel_lf.spring=0.625f;
			gs.wheel_lf.bump=0.5f;
			gs.wheel_lf.rebound=0.375f;
			gs.wheel_lf.camber=0.605f;
			gs.wheel_lf.tire_pressure=21.75f;
			gs.wheel_rf.spring=0.4125f;
			gs.wheel_rf.bump=0.5f;
			gs.wheel_rf.rebound=0.375f;
			gs.wheel_rf.camber=0.385f;
			gs.wheel_rf.tire_pressure=50.0f;
			gs.wheel_lr.spring=0.45f;
			gs.wheel_lr.bump=0.375f;
			gs.wheel_lr.rebound=0.5f;
			gs.wheel_lr.camber=0.633333f;
			gs.wheel_lr.tire_pressure=22.0f;
			gs.wheel_rr.spring=0.7f;
			gs.wheel_rr.bump=0.375f;
			gs.wheel_rr.rebound=0.5f;
			gs.wheel_rr.camber=0.3f;
			gs.wheel_rr.tire_pressure=49.0f;
			gs.wheel_lock=0.285714f;
			gs.brake_bias=0.68f;
			gs.gearbox_0=3.0f;
			gs.gearbox_1=2.0f;
			gs.gearbox_2=1.4f;
			gs.gearbox_3=1.0f;
			gs.gearbox_4=0.6f;
			gs.gearbox_5=0.2f;
			gs.gearbox_6=0.5f;
			gs.rear_end_ratio=3.5f;
			gs.wedge=0.5f;
			gs.left_weight=0.542f;
			gs.nose_weight=0.485f;
			gs.fuel_level=22.0f;
			gs.trim=0.2f;
			gs.trackbar_l=6.0f;
			gs.trackbar_r=6.0f;
			gs.tilt=0.0f;
			gs.reserved0=0.0f;
			gs.reserved1=0.0f;
			gs.qualify_time=0.0f;
			return gs;
		}
		/// <summary>
		/// Equal to the Truck AI setup except for this rear_end_ratio, so Xfinity is the only
		/// league whose AI and human setups share a final drive of 3.5.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAISetup()
		{
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar=0.586182f;
			gs.front.toe=0.5125f;
			gs.front.height=0.0f;
			gs.front.spoiler=0.45f;
			gs.rear.swaybar=0.091506f;
			gs.rear.toe=0.5f;
			gs.rear.height=0.0f;
			gs.rear.spoiler=1.0f;
			gs.wheel_lf.spring=0.575f;
			gs.wheel_lf.bump=0.320513f;
			gs.wheel_lf.rebound=0.346154f;
			gs.wheel_lf.camber=0.65f;
			gs.wheel_lf.tire_pressure=25.25f;
			gs.wheel_rf.spring=0.9f;
			gs.wheel_rf.bump=0.410256f;
			gs.wheel_rf.rebound=0.448718f;
			gs.wheel_rf.camber=0.34f;
			gs.wheel_rf.tire_pressure=30.25f;
			gs.wheel_lr.spring=0.525f;
			gs.wheel_lr.bump=0.179487f;
			gs.wheel_lr.rebound=0.205128f;
			gs.wheel_lr.camber=0.633333f;
			gs.wheel_lr.tire_pressure=26.25f;
			gs.wheel_rr.spring=0.7f;
			gs.wheel_rr.bump=0.179487f;
			gs.wheel_rr.rebound=0.217949f;
			gs.wheel_rr.camber=0.3f;
			gs.wheel_rr.tire_pressure=29.75f;
			gs.wheel_lock=0.610865f;
			gs.brake_bias=0.82f;
			gs.gearbox_0=3.0f;
			gs.gearbox_1=2.0f;
			gs.gearbox_2=1.4f;
			gs.gearbox_3=1.0f;
			gs.gearbox_4=0.6f;
			gs.gearbox_5=0.2f;
			gs.gearbox_6=0.5f;
			// The Cup and Truck AI setups use 3.45 at this point.
			gs.rear_end_ratio=3.5f;
			gs.wedge=0.475f;
			gs.left_weight=0.542f;
			gs.nose_weight=0.507f;
			gs.fuel_level=22.0f;
			gs.trim=0.125f;
			gs.trackbar_l=0.0f;
			gs.trackbar_r=0.0f;
			gs.tilt=0.0f;
			gs.reserved0=0.0f;
			gs.reserved1=0.0f;
			gs.qualify_time=0.0f;
			return gs;
		}

	}

    // ==============================================================
    // Las Vegas
    // ==============================================================

    internal class Las_Vegas : ID2DConvertedTrackData
    {
        /// <summary>
        /// Carries no fields. Each of its four explicit ID2DConvertedTrackData methods works only
        /// from its arguments and literals, so one instance can serve any league.
        /// </summary>
        public Las_Vegas() { }
        /// <summary>
        /// Mutates the given AI object in place and returns nothing. The caller must pass a
        /// non-null dst, which is dereferenced on the first line.
        /// </summary>
        void ID2DConvertedTrackData.TweakAI(AI dst, LeagueType lt)
        {
            // The shared speedway preset runs first so that, for any fields it also touches, the
            // track-specific assignments below overwrite it. Moving it later would undo those
            // values.
            dst.SetAI_SharedParams_Speedway();

            // Also runs before the direct assignments, so any overlap is settled in favour of the
            // values set below.
            dst.SetAI_TireLifeSpeedFalloff(31.4f, 31.8f);

            dst.fastlane_caution = 0.7f;
            dst.fuel_per_lap = 1.349472f;
            dst.nearcar_speedf_at_min_curvature = 0.8f;
            dst.tirewear_25_lap = 64f;
            dst.tirewear_25_speed = 0.935f;
            dst.pit_speed = 45f;
            dst.pitentry_max_speed_mph = 100f;
            dst.pitexit_max_speed_mph = 135f;
            dst.pitfork_edge_time = 4f;
            dst.pitfork_max_time = 9f;
            dst.pit_offset1 = 1.48f;
            dst.pitlane_cnt1 = 2f;
            dst.force_lane1_entry = -1e+06f;
            dst.pit_lane2_max_nlon = 1e+06f;
            dst.highline_enabled = true;
            dst.highline_decide_on_back_straight = true;
            dst.highline_inhibited_after_greenflag_t = 15f;
            dst.highline_wall_margin = 1.8288f;

            // Only TRUCK changes anything here. CUP and XFINITY keep the fuel_per_lap of 1.349472
            // set above, and any other LeagueType value falls through with no change.
            switch (lt)
            {
                case LeagueType.CUP:
                    break;
                case LeagueType.XFINITY:
                    break;
                case LeagueType.TRUCK:
                    // The Truck value replaces the 1.349472 assigned earlier, so this switch must
                    // stay after that line.
                    dst.fuel_per_lap = 1.725177f;
                    break;
            }

            // Runs last, after every league branch, so it applies to all league types.
            dst.AddExtraInfieldCrashAvoidanceLanes();
        }

        /// <summary>
        /// Mutates the given Physics object. Each supported league gets its own blackbox recorded
        /// and desired figures. For example, Cup records 65.38 laps per fuel but asks for 60, and
        /// Truck records 56.82 but asks for 48. A league other than these three leaves the blackbox
        /// fields as they were.
        /// </summary>
        void ID2DConvertedTrackData.TweakPhysics(Physics dst, LeagueType lt)
        {
            if (lt == LeagueType.TRUCK)
            {
                dst.blackbox_recorded_laps_per_fuel = 56.82036f;
                dst.blackbox_recorded_laps_per_set_of_tires = 145.6803f;
                dst.blackbox_desired_laps_per_fuel = 48f;
                dst.blackbox_desired_laps_per_set_of_tires = 56f;
            }

            if (lt == LeagueType.XFINITY)
            {
                dst.blackbox_recorded_laps_per_fuel = 70.33806f;
                dst.blackbox_recorded_laps_per_set_of_tires = 159.8425f;
                dst.blackbox_desired_laps_per_fuel = 54f;
                dst.blackbox_desired_laps_per_set_of_tires = 63f;
            }

            if (lt == LeagueType.CUP)
            {
                dst.blackbox_recorded_laps_per_fuel = 65.38243f;
                dst.blackbox_recorded_laps_per_set_of_tires = 124.5614f;
                dst.blackbox_desired_laps_per_fuel = 60f;
                dst.blackbox_desired_laps_per_set_of_tires = 70f;
            }

            // These four presets run after the blackbox block and before the direct assignments
            // below. For any field a preset shares with those assignments, the later literal wins.
            dst.SetAidsAndCompounds_Speedway();
            dst.SetCamberPenalty_Speedway_Banked();
            dst.SetTireWearCurve_InvertSmallDrop();
            dst.SetPlayerGripFalloff_StdGrip_StdDrag();

            // The left and right values are asymmetric on purpose for this banked-speedway setup:
            // camber 1.6 vs -2.2, and normal tire pressures 19.8 vs 46.8 below.
            dst.lcamber = 1.6f;
            dst.rcamber = -2.2f;
            dst.heat_lf = 0.9f;
            dst.heat_rf = 0.5f;
            dst.heat_lr = 1f;
            dst.heat_rr = 0.9f;
            dst.wear_factor = 0.8f;
            dst.normal_tire_pressure_l = 19.8f;
            dst.normal_tire_pressure_r = 46.8f;
            dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
            dst.spotter_time_to_beat = 33.5f;
            dst.sim_lite_fuel_factor = 1.15f;
            dst.sim_lite_grip = 1.15f;
            dst.sim_lite_lateral_grip = 1.15f;
            // Overrides the 1.15 just set, so Truck ends with 1.076596 while Cup and Xfinity keep
            // 1.15. This line must stay after the generic assignment.
            if (lt == LeagueType.TRUCK)
            { dst.sim_lite_fuel_factor = 1.076596f; }

            // Only CUP receives the restrictor package with ducts. Xfinity and Truck branches
            // leave the restrictor state to whatever the earlier presets set.
            switch (lt)
            {
                case LeagueType.CUP:
                    dst.SetRestrictorPackage_Speedway_WithDucts();
                    break;
                case LeagueType.XFINITY:
                    break;
                case LeagueType.TRUCK:
                    break;
            }

            // The arcade tuning is applied after every league branch, so all league types share
            // these three values.
            dst.arcade_on_throttle = 0.2f;
            dst.arcade_oversteer_bias = -0.3f;
            dst.arcade_power = 1.1f;
        }

        /// <summary>
        /// Maps a league to a newly created league-specific data object on each call. The caller
        /// receives a fresh instance every time and must handle null.
        /// </summary>
        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(LeagueType lt)
        {
            switch (lt)
            {
                case LeagueType.CUP:
                    return new Las_VegasCupTrackData();
                case LeagueType.XFINITY:
                    return new Las_VegasXfinityTrackData();
                case LeagueType.TRUCK:
                    return new Las_VegasTruckTrackData();
            }
            // Reached for any LeagueType other than CUP, XFINITY or TRUCK.
            return null;
        }

        /// <summary>
        /// Chooses a SkillTable by difficulty. The league is passed straight through to the
        /// factory, and the skill level picks the numeric arguments.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, LeagueType lt)
        {
            switch (s)
            {
                case Skill.Easy:
                    // The first two arguments rise with difficulty: 0.83/0.93 for Easy, 0.88/0.96
                    // for Medium, and 0.94/1.0 for Hard. The third argument falls from 33.907 to
                    // 32.964 to 31.708. Every level uses WITH_DUCTS and no difficulty modifier.
                    return SkillTable.MakeMinMaxWithSRO_2019Rules(0.83f, 0.93f, 33.906998f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.NONE, lt);
                case Skill.Medium:
                    return SkillTable.MakeMinMaxWithSRO_2019Rules(0.88f, 0.96f, 32.964f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.NONE, lt);
                case Skill.Hard:
                    return SkillTable.MakeMinMaxWithSRO_2019Rules(0.94f, 1f, 31.708f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.NONE, lt);
            }
            // Returned for any Skill value other than Easy, Medium or Hard, so callers must check
            // for null.
            return null;
        }
    }

}
