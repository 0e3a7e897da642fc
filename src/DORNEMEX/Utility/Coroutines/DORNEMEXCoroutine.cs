/*
 * Supplies an empty type that fills the result-type argument of a generic tracked coroutine start,
 * plus a helper that starts an enumerator that way and hands back only its Unity Coroutine handle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using Debug = UnityEngine.Debug;

namespace DORNEMEX.Utility.Coroutines {

public class DORNEMEXCoroutineNoReturnVal {
    // This class exists solely to fill a template param
}

public static class DORNEMEXCoroutine {

    public static Coroutine StartCoroutine(IEnumerator e) {
        var cr = DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start("DORNEMEXCoroutine.StartCoroutine",e);
        return cr.theCoroutine;
    }
}

}
