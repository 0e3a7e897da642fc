/*
 * Runs a routine as a tracked coroutine and captures the first value of type T that the routine
 * yields directly. Start wraps the routine in internal_routine, registers it with
 * DORNEMEXCoroutineMaster under a fresh guid, and stores the Unity Coroutine handle.
 */
using System.Collections;
using DORNEMEX;
using DORNEMEX.Utility.Coroutines;
using UnityEngine;

namespace DORNEMEX.Utility.Coroutines
{
    public class DORNEMEXCoroutine<T>
    {
        private DORNEMEXCoroutine() {
            m_coroutine = null;
            m_has_val = false;
        }

        public Coroutine theCoroutine {
            get {
                return m_coroutine;
            }
        }

        public T returnValue {
            get {
                return m_val;
            }
        }

        public bool hasReturnValue {
            get {
                return m_has_val;
            }
        }

        private void set_val( T v ) {
            m_val = v;
            m_has_val = true;
        }

        /// <summary>
        /// Steps the routine by hand. A yield of type T is stored through on_success, the tracking
        /// entry is removed, and the routine is never resumed. Any other yielded value is passed on
        /// to Unity unchanged. Only values yielded at the top level are checked; values inside
        /// nested routines are not.
        /// </summary>
        private static IEnumerator internal_routine( IEnumerator user_coroutine, System.Action on_termination, System.Action<T> on_success ) {
            while ( true ) {
                bool isDone = !user_coroutine.MoveNext();

                if( isDone == true ) {
                    if( on_termination != null ) {
                        on_termination();
                    }

                    yield break;
                }

                object yielded = user_coroutine.Current;

                if ( yielded != null && yielded is T ) {

                    on_success( (T)yielded );

                    if( on_termination != null ) {
                        on_termination();
                    }

                    yield break;
                }

                yield return yielded;
            }
        }

        /// <summary>
        /// Unity runs a new coroutine up to its first yield inside StartCoroutine, so
        /// hasReturnValue can already be true when this returns. It stays false if the routine ends
        /// without yielding a T.
        /// </summary>
        public static DORNEMEXCoroutine<T> Start( string name, IEnumerator coroutine ) {
            DORNEMEXCoroutine<T> ret = new DORNEMEXCoroutine<T>();

            DORNEMEXCoroutineGUID guid = new DORNEMEXCoroutineGUID();

            ret.m_coroutine = DORNEMEXCoroutineMaster.StartTrackedDORNEMEXCoroutine<T>(
                name,
                guid,
                internal_routine( coroutine, () => DORNEMEXCoroutineMaster.TryRemoveTrackedDORNEMEXCoroutine( guid, name ), ret.set_val )
            );

            return ret;
        }

        private T m_val;
        private bool m_has_val;
        private Coroutine m_coroutine;
    }
}
