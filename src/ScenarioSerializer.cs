/*
 * Converts scenario child components to their data records and back by calling each component's
 * ISerializableScenarioObject Get or Set.
 */
using UnityEngine;

public class ScenarioSerializer {
    public static OutT SerializeChild<OutT, T>(Transform parent_xform) where OutT : class where T : MonoBehaviour, ISerializableScenarioObject {
        var t = DORNEMEXUtil.GetChildComponent<T>(parent_xform);

        var ss_o = t as ISerializableScenarioObject;
        // The record returned by Get must be an OutT or the cast throws.
        return (OutT)ss_o.Get();
    }

    /// <summary>
    /// Returns null, not an empty array, when there are no children; the deserializers treat null
    /// as success and create nothing.
    /// </summary>
    public static OutT[] SerializeChildren<OutT, T>(Transform parent_xform) where OutT : class where T : MonoBehaviour, ISerializableScenarioObject {
        var t_list = DORNEMEXUtil.GetChildComponents<T>(parent_xform);
        if (t_list.Count == 0) {
            return null;
        }

        var out_list = new OutT[t_list.Count];
	    for (int i = 0; i < t_list.Count; ++i) {
            var ss_o = t_list[i] as ISerializableScenarioObject;
            out_list[i] = (OutT)ss_o.Get();
        }

        return out_list;
    }

    public static bool DeserializeChild<T>(Transform parent_xform, object o) where T : MonoBehaviour, ISerializableScenarioObject {
        if (o == null) {
            return true;
        }

        // Each record gets a new GameObject carrying component T; it is parented under
        // parent_xform after Set, even when Set fails.
        var go_dsc = new GameObject("qbaz", typeof(T));
        var t_dsc  = go_dsc.GetComponent<T>();
        
        var res = t_dsc.Set(o);
        t_dsc.transform.parent = parent_xform;
        return res;
    }

    public static bool DeserializeChildren<T>(Transform parent_xform, object[] o) where T : MonoBehaviour, ISerializableScenarioObject {
        if (o == null) {
            return true;
        }

        // Stops at the first failure; children already created stay in place.
        for (int i = 0; i < o.Length; ++i) {
            if (!DeserializeChild<T>(parent_xform, o[i])) {
                return false;
            }
        }  // for i

        return true;
    }

}  // public class ScenarioSerializer
