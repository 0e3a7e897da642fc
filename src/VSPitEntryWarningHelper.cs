/*
 * On Off, hides the object at once. On On, it activates the object, waits one frame, then fires
 * the animator's ShowDialog trigger.
 */
using System.Collections;

using Overlay;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class VSPitEntryWarningHelper : VisualComponent {
    public override IEnumerator StartTransition(Vis v, TransitionType tt) {
        if (v == Vis.Off) {
            gameObject.SetActive(false);
            yield break;
        }

        gameObject.SetActive(true);
        yield return null;
        Animator a = GetComponent<Animator>();
        a.SetTrigger("ShowDialog");
    }
}
