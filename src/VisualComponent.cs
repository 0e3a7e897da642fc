/*
 * Basic overlay visual. Its transition switches the object on or off at once, and it can copy
 * itself for splitscreen, squeezing the copy's vertical anchors into one half of the screen.
 */
using System.Collections;
using UnityEngine;
using Overlay;

public class VisualComponent : MonoBehaviour, IVisual
{
    string IVisual.GetName()
    {
        // Unity's null check also catches a destroyed object, which then reports null as its name.
        return this == null ? null : name;
    }

    public virtual IEnumerator StartTransition(Vis v, TransitionType tt)
    {
        bool on = v == Vis.On;
        gameObject.SetActive(on);
        yield break;
    }

    static Vector2 set_y(Vector2 v, float new_y)
    {
        v.y = new_y;
        return v;
    }

    public virtual IVisual CloneForSplitscreen(int viewport_idx, int viewport_cnt)
    {
        GameObject go = Instantiate(gameObject, transform.parent);
        // The copy is placed right after the original, under the same parent.
        go.transform.SetSiblingIndex(transform.GetSiblingIndex() + 1);
        if (viewport_cnt == 1)
        {
            return go.GetComponent<IVisual>();
        }

        // Viewport 0 gets the upper half (anchor y 0.5 to 1) and every other index the lower half
        // (0 to 0.5); only y is remapped, and the object must have a RectTransform.
        Vector2 min_max = viewport_idx == 0 ? new Vector2(0.5f, 1f) : new Vector2(0.0f, 0.5f);
        RectTransform tr = (RectTransform)go.transform;
        tr.anchorMax = set_y(tr.anchorMax, DORNEMEXMath.Map(0, 1, min_max.x, min_max.y, tr.anchorMax.y));
        tr.anchorMin = set_y(tr.anchorMin, DORNEMEXMath.Map(0, 1, min_max.x, min_max.y, tr.anchorMin.y));
        return go.GetComponent<IVisual>();
    }
}
