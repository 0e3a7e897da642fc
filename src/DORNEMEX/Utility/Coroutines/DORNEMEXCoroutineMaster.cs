/*
 * Owns the Unity coroutines started by DORNEMEXCoroutine<T> and keeps a list of named tracking
 * entries for them. StartTrackedDORNEMEXCoroutine adds an entry and then starts the routine on the
 * persistent singleton. The wrapper's termination callback later calls
 * TryRemoveTrackedDORNEMEXCoroutine with the same guid to drop that entry.
 */
using System.Collections.Generic;
using System.Collections;
using DORNEMEX;
using DORNEMEX.Debug;
using System.Text;
using DORNEMEX.Globals;
using DORNEMEX.Types;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX.Utility.Coroutines
{
    public class DORNEMEXCoroutineGUID : RuntimeGUID {}

    /// <summary>
    /// Keeps one entry per routine started through StartTrackedDORNEMEXCoroutine, keyed by guid,
    /// until that routine ends.
    /// </summary>
    public class DORNEMEXCoroutineMaster : MonoPersistentSingleton<DORNEMEXCoroutineMaster> {

        /// <summary>
        /// Equality is decided by guid alone. The name and routine are kept for listing.
        /// </summary>
        class TrackingNode : System.IEquatable<TrackingNode> {
            public TrackingNode(string _name, DORNEMEXCoroutineGUID _guid, IEnumerator _coroutine ) {
                name = _name;
                guid = _guid;
                coroutine = _coroutine;
            }

            public bool Equals(TrackingNode other) {
                return guid == other.guid;
            }

            public string name;
            public DORNEMEXCoroutineGUID guid;
            public IEnumerator coroutine;
        }

        private List<TrackingNode> m_cort_list = new List<TrackingNode>();

        private static bool IsVerbose() {
            return false;
        }

        /// <summary>
        /// Subscribes to the relay's clean-exit event as soon as the singleton wakes.
        /// </summary>
        protected override void Awake() {
            base.Awake();

            MessageRelay.Instance.e_OnCleanExit += OnCleanExit;
        }

        public void OnCleanExit() {
        }

        /// <summary>
        /// The entry is added before StartCoroutine. This matters because a routine that finishes
        /// before its first yield calls the removal callback inside StartCoroutine, and that
        /// callback must find the entry.
        /// </summary>
        public static UnityEngine.Coroutine StartTrackedDORNEMEXCoroutine<T>( string name, DORNEMEXCoroutineGUID guid, IEnumerator internal_routine ) {
            TrackingNode node = new TrackingNode( name, guid, internal_routine );

            DORNEMEXCoroutineMaster.Instance.m_cort_list.Add( node );

            return DORNEMEXCoroutineMaster.Instance.StartCoroutine( internal_routine );
        }

        public static void TryRemoveTrackedDORNEMEXCoroutine( DORNEMEXCoroutineGUID guid, string name ) {
            // The entry is looked up by comparing guids, so the guid passed here must be the one
            // given at start.
            int index = DORNEMEXCoroutineMaster.Instance.m_cort_list.FindIndex( x => x.guid == guid );
            DORNEMEXCoroutineMaster.Instance.m_cort_list.RemoveAt(index);
        }

        public void DumpTrackedCoroutines () {
            StringBuilder sb = new StringBuilder ( "DORNEMEXCoroutineMaster: DumpTrackedCoroutines():" );
            sb.AppendLine ();

            // Each line holds a tab, the entry name, a colon and the runtime type of the stored
            // routine.
            for ( int i = 0; i < m_cort_list.Count; i++ ) {
                sb.Append( "\t" );
                sb.Append ( m_cort_list[i].name );
                sb.Append(": ");
                sb.AppendLine ( m_cort_list[i].coroutine.GetType().ToString() );
            }
        }
    }
}
