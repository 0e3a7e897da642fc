/*
 * Releases a car's blend compute buffers when this object is destroyed, in the editor as well as
 * at runtime. Init hands over the car data. OnDestroy then disposes each non-null buffer across
 * every LOD and damage level, and does nothing if no data or buffer grid was given.
 */
using UnityEngine;
using DORNEMEX.CarManager;

namespace DORNEMEX 
{
    [ExecuteInEditMode]
    public class CarBlendDebugContainer : MonoBehaviour 
    {
        private CarManager.CarData m_car_data;

        public void Init(CarManager.CarData data)
        {
            m_car_data = data;
        }

        private void OnDestroy()
        {
            if(m_car_data != null && m_car_data.blend_buffers != null) 
            {
                for(int n = 0; n < (int)CarLOD.MAX; ++n) 
                {
                    for(int i = 0; i < (int)CarDamageLevel.MAX; ++i) 
                    {
                        var cb = m_car_data.blend_buffers[n, i];

                        if(cb != null) 
                        {
                            cb.Dispose();
                        }
                    }
                }
            }
        }
    }
}
