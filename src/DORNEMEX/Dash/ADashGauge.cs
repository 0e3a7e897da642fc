/*
 * Builds dashboard gauge readers. CreateDashGauge maps a GaugeType to an object whose GetRotation
 * turns a car value into a needle angle or a width, and whose GetValueString gives display text.
 * Each reader is a small subclass wrapping lambdas that fetch data for the car focused in a
 * viewport, looked up again on every call, so readings follow focus changes. Types with no builder
 * give null, which the callers skip. A gauge that supplies only one method falls back to the base
 * for the other: min_angle for rotation and "---" for text.
 */
using System;
using UnityEngine;
using DORNEMEX;

namespace DORNEMEX.Dash 
{
    public abstract class ADashGauge 
    {
        /// <summary>
        /// Returns null for any type not listed here.
        /// </summary>
        public static ADashGauge CreateDashGauge(GaugeType type, int viewport_idx)
        {
            switch(type)
            {
                case GaugeType.TACH: return make_tach_gauge(viewport_idx);
                case GaugeType.WATER_TEMP: return make_water_temp_gauge(viewport_idx);
                case GaugeType.OIL_TEMP: return make_oil_temp_gauge(viewport_idx);
                case GaugeType.FUEL: return make_fuel_gauge(viewport_idx);
                case GaugeType.GEAR: return make_gear_gauge(viewport_idx);
                case GaugeType.SPEED: return make_speed_gauge(viewport_idx);
                default: return null;
            }
        }

        /// <summary>
        /// Default for text-only gauges, so their needle rests at min_angle.
        /// </summary>
        public virtual float GetRotation(float min_angle, float max_angle, float min_val, float max_val)
        {
            return min_angle;
        }

        public virtual string GetValueString()
        {
            return "---";
        }

        /// <summary>
        /// Resolves the focused car for the viewport, then reads its packet from the physics
        /// provider.
        /// </summary>
        protected static PhysType.LCarPacket get_focus_car_packet(int viewport_idx)
        {
            int focus_car = DORNEMEXGameMaster.GetGlobal().GetFocusCar(viewport_idx);
            return DORNEMEXProviderManager.GetGlobal().GetPhysXProvider().GetCarPacket(focus_car);
        }

        /// <summary>
        /// Reads the focused car's component status straight from the physics library through an
        /// out parameter.
        /// </summary>
        protected static PhysType.LCarComponentStatus get_focus_car_component_status(int viewport_idx)
        {
            int focus_car = DORNEMEXGameMaster.GetGlobal().GetFocusCar(viewport_idx);
            PhysType.LCarComponentStatus ret;
            PhysDLL.LMPhysicsGetCarComponentStatus(out ret, focus_car);
            return ret;
        }

        protected ADashGauge()
        {}

        /// <summary>
        /// Rotation comes from passing f's value and both ranges to DORNEMEXMath.Map; the text
        /// stays "---".
        /// </summary>
        private class GenericRotationGauge : ADashGauge
        {
            public GenericRotationGauge(Func<float> f)
            {
                m_f = f;
            }

            public override float GetRotation(float min_angle, float max_angle, float min_val, float max_val)
            {
                return DORNEMEXMath.Map(min_val, max_val, min_angle, max_angle, m_f());
            }
            
            private Func<float> m_f;
        }

        private class GenericStringGauge : ADashGauge
        {
            public GenericStringGauge(Func<string> f)
            {
                m_f = f;
            }

            public override string GetValueString()
            {
                return m_f();
            }

            private Func<string> m_f;
        }

        /// <summary>
        /// Takes its text from f1 and its rotation from f0, so one gauge can drive both a needle
        /// and a label.
        /// </summary>
        private class GenericHybridGauge : ADashGauge
        {
            public GenericHybridGauge(Func<float> f0, Func<string> f1)
            {
                m_f0 = f0;
                m_f1 = f1;
            }

            public override string GetValueString()
            {
                return m_f1();
            }

            public override float GetRotation(float min_angle, float max_angle, float min_val, float max_val)
            {
                return DORNEMEXMath.Map(min_val, max_val, min_angle, max_angle, m_f0());
            }

            private Func<float> m_f0;
            private Func<string> m_f1;
        }

        /// <summary>
        /// The text rounds rpm up, so 4500.2 shows as 4501.
        /// </summary>
        private static ADashGauge make_tach_gauge(int viewport_idx)
        {
            Func<float> f0 = () => 
            {
                return get_focus_car_packet(viewport_idx).ui_damage_redline_adjusted_rpm;
            };

            Func<string> f1 = () =>
            {
                int v = Mathf.CeilToInt(f0());
                return v.ToString();
            };

            return new GenericHybridGauge(f0, f1);
        }

        private static ADashGauge make_water_temp_gauge(int viewport_idx)
        {
            return new GenericRotationGauge(
                () => 
                {
                    return get_focus_car_component_status(viewport_idx).oil_temp;
                }
            );
        }

        private static ADashGauge make_oil_temp_gauge(int viewport_idx)
        {
            return new GenericRotationGauge(
                () => 
                {
                    return get_focus_car_component_status(viewport_idx).oil_temp;
                }
            );
        }

        /// <summary>
        /// max_val is read once, when the gauge is built. The text shows fuel as a percentage of
        /// it, rounded up and held in 0..100 by InverseLerp, so a quarter of max_val shows 25.
        /// </summary>
        private static ADashGauge make_fuel_gauge(int viewport_idx)
        {
            Func<float> f0 = () => 
            {
                return get_focus_car_component_status(viewport_idx).fuel;
            };

            float max_val = DORNEMEXProviderManager.GetGlobal().GetDefaultChassis().fuel_capacity * 3.79f;

            Func<string> f1 = () =>
            {
                var v = Mathf.InverseLerp(0.0f, max_val, f0()) * 100.0f;
                return Mathf.CeilToInt(v).ToString();
            };

            return new GenericHybridGauge(f0, f1);
        }

        /// <summary>
        /// Negative gears show R, zero shows N, and others show their number.
        /// </summary>
        private static ADashGauge make_gear_gauge(int viewport_idx)
        {
            return new GenericStringGauge(
                () => 
                {
                    int g = get_focus_car_packet(viewport_idx).gear; 

                    if(g < 0) 
                    {
                        return "R";
                    }
                    else if(g == 0)
                    {
                        return "N";
                    }

                    return g.ToString();
                }
            );
        }

        /// <summary>
        /// Divides speed by a fixed factor, rounds it, and drops the sign, so reversing shows a
        /// positive number.
        /// </summary>
        private static ADashGauge make_speed_gauge(int viewport_idx)
        {
            return new GenericStringGauge(
                () => 
                {
                    float mph = get_focus_car_packet(viewport_idx).speed;
                    return DORNEMEXMath.Abs(Mathf.Round(mph / 0.44444445f)).ToString();
                }
            );
        }
    }
}
