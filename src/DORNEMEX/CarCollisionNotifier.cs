/*
 * Relays each OnCollisionEnter on this object to the registered listeners, along with the car
 * index and Rigidbody given to Init. Listeners are called in the order they were added. One added
 * twice is called twice, and RemoveListener removes a single occurrence.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX
{
    namespace CarManager
    {
        public class CarCollisionNotifier : MonoBehaviour 
        {
            private int m_car_idx;
            private Rigidbody m_rb;
            private List<ICarCollisionListener> m_listeners = new List<ICarCollisionListener>();

            public int GetCarIndex()
            {
                return m_car_idx;
            }

            /// <summary>
            /// Until this runs, listeners receive index 0 and a null Rigidbody.
            /// </summary>
            public void Init(int car_idx, Rigidbody rb)
            {
                m_car_idx = car_idx;
                m_rb = rb;
            }

            public void AddListener(ICarCollisionListener l)
            {
                m_listeners.Add(l);
            }

            public void RemoveListener(ICarCollisionListener l)
            {
                m_listeners.Remove(l);
            }

            private void OnCollisionEnter(Collision c)
            {
                m_listeners.ForEach(l => l.NotifyCollision(m_car_idx, m_rb, c));
            }
        }
    }
}
