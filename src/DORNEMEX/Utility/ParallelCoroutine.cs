/*
 * Runs several routines at the same time and finishes once all of them have ended. Each routine is
 * started as its own coroutine through a wrapper that sets its slot in a shared list of finished
 * flags. The outer routine checks those flags once per frame.
 */
using System.Collections.Generic;
using System.Collections;
using DORNEMEX;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX.Utility {
    public class ParallelCoroutine {
        public ParallelCoroutine () {}

        private static bool all_finished ( List<bool> finished_list ) {
            for( int i = 0; i < finished_list.Count; i++ ) {
                if( finished_list[i] == false ) {
                    return false;
                }
            }

            return true;
        }

        private static IEnumerator start_sub_corotine ( IEnumerator crt, int idx, List<bool> finished_list ) {
            yield return crt;
            finished_list[idx] = true;
        }

        /// <summary>
        /// The flag list is shared by reference with every wrapper, and slot i belongs to routine
        /// i. An empty list finishes without yielding.
        /// </summary>
        public static IEnumerator StartCoroutine ( List<IEnumerator> coroutines ) {
            List<bool> finished_list = new List<bool> ( coroutines.Count );

            for( int i = 0; i < coroutines.Count; i++ ) {
                finished_list.Add( false );

                DORNEMEXCoroutine.StartCoroutine( start_sub_corotine( coroutines[i], i, finished_list ) );
            }

            while( all_finished( finished_list ) == false ) {
                yield return null;
            }
        }
    }
}
