/*
 * Component that holds an inspector note, shown as a 5 to 3000 line text area.
 */
using UnityEngine;

namespace DORNEMEX.Utility {
    public class MonoComment : MonoBehaviour {
        #pragma warning disable 414
        [TextArea( 5, 3000 )]
        public string comment;
        #pragma warning restore 414
    }
}
