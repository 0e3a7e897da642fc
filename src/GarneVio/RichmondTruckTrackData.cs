using System.Xml.Serialization;
using UnityEngine;




namespace GarneVio {
/// <summary>
/// Truck-series presets. The values are identical to the Cup and Xfinity classes; edit all three
/// together unless the series are meant to diverge.
/// </summary>
public class RichmondTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups {
  #pragma warning disable 109
  /*
<?xml version="1.0" encoding="utf-8"?>
<GarageSetup>
  <front swaybar="0.5861816" toe="0.525" height="0.0625" spoiler="0.4" />
  <rear swaybar="0" toe="0.5" height="0.0625" spoiler="1" />
  <wheel_lf spring="0.725" bump="0.5" rebound="0.5833333" camber="0.625" tire_pressure="12" />
  <wheel_rf spring="0.475" bump="0.5" rebound="0.375" camber="0.35" tire_pressure="30.5" />
  <wheel_lr spring="0.35" bump="0.375" rebound="0.5" camber="0.5" tire_pressure="12" />
  <wheel_rr spring="0.6" bump="0.375" rebound="0.5" camber="0.333333" tire_pressure="30" />
  <wheel_lock value="0.2857143" />
  <brake_bias value="0.7" />
  <gearbox_0 value="3" />
  <gearbox_1 value="2.3" />
  <gearbox_2 value="1.6" />
  <gearbox_3 value="1" />
  <gearbox_4 value="0.6" />
  <gearbox_5 value="0.2" />
  <gearbox_6 value="0.5" />
  <rear_end_ratio value="4.33" />
  <wedge value="0.5" />
  <left_weight value="0.542" />
  <nose_weight value="0.5" />
  <fuel_level value="22" />
  <trim value="0.15" />
  <trackbar_l value="3.5" />
  <trackbar_r value="5.5" />
  <tilt value="0" />
  <reserved0 value="0" />
  <reserved1 value="0" />
  <qualify_time value="0" />
</GarageSetup>
  */
  NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup() {
    // Left tyres are at 12 and right tyres at about 30. The left-side weight of 0.542 is shared by
    // all three presets in this class.
    return new NHostData.GarageSetup {
      front      = { swaybar = 0.5861816f, toe = 0.525f, height = 0.0625f, spoiler = 0.4f },
      rear       = { swaybar = 0f, toe = 0.5f, height = 0.0625f, spoiler = 1f },
      wheel_lf   = { spring = 0.725f, bump = 0.5f, rebound = 0.5833333f, camber = 0.625f, tire_pressure = 12f },
      wheel_rf   = { spring = 0.475f, bump = 0.5f, rebound = 0.375f, camber = 0.35f, tire_pressure = 30.5f },
      wheel_lr   = { spring = 0.35f, bump = 0.375f, rebound = 0.5f, camber = 0.5f, tire_pressure = 12f },
      wheel_rr   = { spring = 0.6f, bump = 0.375f, rebound = 0.5f, camber = 0.333333f, tire_pressure = 30f },
      wheel_lock = 0.2857143f,
      brake_bias = 0.7f,
      gearbox_0  = 3f,
      gearbox_1  = 2.3f,
      gearbox_2  = 1.6f,
      gearbox_3  = 1f,
      gearbox_4  = 0.6f,
      gearbox_5  = 0.2f,
      gearbox_6  = 0.5f,
      rear_end_ratio = 4.33f,
      wedge      = 0.5f,
      left_weight = 0.542f,
      nose_weight = 0.5f,
      fuel_level = 22f,
      trim = 0.15f,
      trackbar_l = 3.5f,
      trackbar_r = 5.5f,
      tilt       = 0f,
      reserved0  = 0f,
      reserved1  = 0f,
      qualify_time = 0f,
    };
  }

  /*
<?xml version="1.0" encoding="utf-8"?>
<GarageSetup>
  <front swaybar="0.4358063" toe="0.525" height="0.0625" spoiler="0.4" />
  <rear swaybar="0" toe="0.5" height="0.0625" spoiler="1" />
  <wheel_lf spring="0.725" bump="0.5" rebound="0.5833333" camber="0.625" tire_pressure="12" />
  <wheel_rf spring="0.475" bump="0.5" rebound="0.375" camber="0.35" tire_pressure="30.5" />
  <wheel_lr spring="0.55" bump="0.375" rebound="0.5" camber="0.5" tire_pressure="12" />
  <wheel_rr spring="0.65" bump="0.375" rebound="0.5" camber="0.333333" tire_pressure="30" />
  <wheel_lock value="0.2857143" />
  <brake_bias value="0.7" />
  <gearbox_0 value="3" />
  <gearbox_1 value="2.3" />
  <gearbox_2 value="1.6" />
  <gearbox_3 value="1" />
  <gearbox_4 value="0.6" />
  <gearbox_5 value="0.2" />
  <gearbox_6 value="0.5" />
  <rear_end_ratio value="4.33" />
  <wedge value="0.495" />
  <left_weight value="0.542" />
  <nose_weight value="0.495" />
  <fuel_level value="22" />
  <trim value="0.15" />
  <trackbar_l value="5" />
  <trackbar_r value="7" />
  <tilt value="0" />
  <reserved0 value="0" />
  <reserved1 value="0" />
  <qualify_time value="0" />
</GarageSetup>
  */
  NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup() {
    return new NHostData.GarageSetup {
      front 		   = { swaybar = 0.4358063f, toe = 0.525f, height = 0.0625f, spoiler = 0.4f },
      rear           = { swaybar = 0f, toe = 0.5f, height = 0.0625f, spoiler = 1f },
      wheel_lf       = { spring = 0.725f, bump = 0.5f, rebound = 0.5833333f, camber = 0.625f, tire_pressure = 12f },
      wheel_rf       = { spring = 0.475f, bump = 0.5f, rebound = 0.375f, camber = 0.35f, tire_pressure = 30.5f },
      wheel_lr       = { spring = 0.55f, bump = 0.375f, rebound = 0.5f, camber = 0.5f, tire_pressure = 12f },
      wheel_rr       = { spring = 0.65f, bump = 0.375f, rebound = 0.5f, camber = 0.333333f, tire_pressure = 30f },
      wheel_lock     =   0.2857143f,
      brake_bias     =   0.7f,
      gearbox_0      =   3f,
      gearbox_1      =   2.3f,
      gearbox_2      =   1.6f,
      gearbox_3      =   1f,
      gearbox_4      =   0.6f,
      gearbox_5      =   0.2f,
      gearbox_6      =   0.5f,
      rear_end_ratio =   4.33f,
      wedge          =   0.495f,
      left_weight    =   0.542f,
      nose_weight    =   0.495f,
      fuel_level     =   22f,
      trim           =   0.15f,
      trackbar_l     =   5f,
      trackbar_r     =   7f,
      tilt           =   0f,
      reserved0      =   0f,
      reserved1      =   0f,
      qualify_time   =   0f,
    };
  }

  /*
<?xml version="1.0" encoding="utf-8"?>
<GarageSetup>
  <front swaybar="0.316406" toe="0.525" height="0" spoiler="0.3" />
  <rear swaybar="0.0625" toe="0.5" height="0" spoiler="1" />
  <wheel_lf spring="0.75" bump="0.217949" rebound="0.24359" camber="0.615" tire_pressure="29" />
  <wheel_rf spring="0.9" bump="0.371795" rebound="0.423077" camber="0.345" tire_pressure="30" />
  <wheel_lr spring="0.325" bump="0.166667" rebound="0.192308" camber="0.7" tire_pressure="27" />
  <wheel_rr spring="0.4" bump="0.166667" rebound="0.192308" camber="0.3" tire_pressure="28" />
  <wheel_lock value="0.610865" />
  <brake_bias value="0.8" />
  <gearbox_0 value="3" />
  <gearbox_1 value="2.3" />
  <gearbox_2 value="1.6" />
  <gearbox_3 value="1" />
  <gearbox_4 value="0.6" />
  <gearbox_5 value="0.2" />
  <gearbox_6 value="0.5" />
  <rear_end_ratio value="4.22" />
  <wedge value="0.465" />
  <left_weight value="0.542" />
  <nose_weight value="0.503" />
  <fuel_level value="22" />
  <trim value="0" />
  <trackbar_l value="0" />
  <trackbar_r value="0" />
  <tilt value="1.5" />
  <reserved0 value="0" />
  <reserved1 value="0" />
  <qualify_time value="0.0000" />
</GarageSetup>
  */
  NHostData.GarageSetup ID2DCarSetups.GetAISetup() {
    return new NHostData.GarageSetup {
      front      = { swaybar = 0.316406f, toe = 0.525f, height = 0f, spoiler = 0.3f },
      rear       = { swaybar = 0.0625f, toe = 0.5f, height = 0f, spoiler = 1f },
      wheel_lf   = { spring = 0.75f, bump = 0.217949f, rebound = 0.243590f, camber = 0.615f, tire_pressure = 29f },
      wheel_rf   = { spring = 0.9f, bump = 0.371795f, rebound = 0.423077f, camber = 0.345f, tire_pressure = 30f },
      wheel_lr   = { spring = 0.325f, bump = 0.166667f, rebound = 0.192308f, camber = 0.7f, tire_pressure = 27f },
      wheel_rr   = { spring = 0.4f, bump = 0.166667f, rebound = 0.192308f, camber = 0.3f, tire_pressure = 28f },
      wheel_lock = 0.610865f,
      brake_bias = 0.8f,
      gearbox_0  = 3f,
      gearbox_1  = 2.3f,
      gearbox_2  = 1.6f,
      gearbox_3  = 1f,
      gearbox_4  = 0.6f,
      gearbox_5  = 0.2f,
      gearbox_6  = 0.5f,
      rear_end_ratio = 4.22f,
      wedge      = 0.465f,
      left_weight = 0.542f,
      nose_weight = 0.503f,
      fuel_level = 22f,
      trim       = 0f,
      trackbar_l = 0f,
      trackbar_r = 0f,
      tilt       = 1.5f,
      reserved0  = 0f,
      reserved1  = 0f,
      qualify_time = 0f,
    };
  }
}
}
