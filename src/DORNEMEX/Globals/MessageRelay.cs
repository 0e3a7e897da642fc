/*
 * Rebroadcasts Unity lifecycle callbacks (the update phases, quit, focus and destroy) as C# events
 * on a persistent singleton. Each raise is dropped until AppManager reports that initialization is
 * done, so listeners get nothing during startup. AppManager subscribes to e_OnTrueApplicationQuit
 * so that it destroys itself when this object is destroyed.
 */
using System;


using UnityEngine;

using DORNEMEX.Types;
using DORNEMEX.Debug;

namespace DORNEMEX.Globals
{
    public class MessageRelay : MonoPersistentSingleton<MessageRelay>
    {
        public event Action e_OnDestroy;
        public event Action
          e_OnTrueApplicationQuit,//anything not deleted when MessageRelay is destroyed.
            e_OnApplicationQuit,//just about time to quit this app.  Little economy of words
            e_OnCleanExit;//Right before the DORNEMEXControllerDispatcher is about to be destroyed
        public event Action e_OnSuspend;
        public event Action<bool> e_OnApplicationFocus;

        public event Action e_OnUpdate;
        public event Action e_OnFixedUpdate;
        public event Action e_OnLateUpdate;

        public MessageRelay()
        {
            ;//constructor for base app controller
        }

        static void raise_event<T>(Action<T> a, T p)
        {
            if(!AppManager.IsInited())
            {
                return;
            }

            Action<T> local = a;

            if( local != null )
            {
                local( p );
            }
        }

        static void raise_event( Action a )
        {
            if(!AppManager.IsInited())
            {
                return;
            }

            Action local = a;

            if( local != null )
            {
                local();
            }
        }
#region unity messages
        /// <summary>
        /// Order matters: e_OnDestroy listeners run before e_OnTrueApplicationQuit, and the log is
        /// closed only after both, so those listeners can still log.
        /// </summary>
        protected override void OnDestroy()
        {
            raise_event( Instance.e_OnDestroy );
            raise_event( Instance.e_OnTrueApplicationQuit );
            Log.Instance.LogEnd();

            base.OnDestroy();
        }

        public void OnApplicationQuit()
        {
            raise_event( Instance.e_OnApplicationQuit );
        }

        public void Update()
        {
            raise_event( Instance.e_OnUpdate );
        }

        public void FixedUpdate()
        {
            raise_event( Instance.e_OnFixedUpdate );
        }

        public void LateUpdate()
        {
            raise_event( Instance.e_OnLateUpdate );
        }

        /// <summary>
        /// Unlike the other raisers, this one is static, so it can be called without a MessageRelay
        /// reference; it still raises through Instance.
        /// </summary>
        public static void OnCleanExit()
        {
            raise_event( Instance.e_OnCleanExit );
        }

        /// <summary>
        /// Uses this object's own event rather than Instance's, so it matters which MessageRelay
        /// receives the call.
        /// </summary>
        public void OnSuspend()
        {
            raise_event( e_OnSuspend );
        }

        public void OnApplicationFocus( bool has_focus )
        {
            raise_event<bool>( e_OnApplicationFocus, has_focus );
        }
#endregion
  }
}
