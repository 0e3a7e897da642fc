/*
 * Makes one copy of the visual library for each splitscreen viewport. Each clone_packages call
 * clones the top-level visuals of the named packages, stamps each copy with the viewport index and
 * records which source visual produced which clone. Visuals nested under another visual are found
 * afterwards inside their cloned ancestor by following a route of sibling indices, then added to
 * the cloned package of the same name.
 */
using Overlay;
using System.Collections.Generic;
using UnityEngine;

public class SplitscreenCloner
{
    /// <summary>
    /// A nested visual held back for the second pass, together with the source package whose cloned
    /// counterpart must receive its copy.
    /// </summary>
    struct missing_child_info
    {
        public IVisual v;
        public IVisualPackage pkg;

        public missing_child_info(IVisual v, IVisualPackage pkg)
        {
            this.v = v;
            this.pkg = pkg;
        }
    }

    /// <summary>
    /// One viewport's cloned visual library, paired with a new overlay library that starts empty.
    /// </summary>
    public class LibraryPair
    {
        public IVisualLibrary vl;
        public OverlayFactory.Library ol;
    }

    /// <summary>
    /// Sets the index on every IVisualRequiringViewport at or below g, inactive ones included.
    /// GetComponentsInChildren already covers descendants, so the recursion reaches nested
    /// components again and passes them the same index.
    /// </summary>
    private static void find_all_visuals_requiring_viewport_and_mark(GameObject g, int viewport_idx)
    {
        IVisualRequiringViewport[] viewports = g.GetComponentsInChildren<IVisualRequiringViewport>(includeInactive: true);
        if (viewports != null && viewports.Length > 0)
        {
            for (int i = 0; i < viewports.Length; i++)
            {
                viewports[i].SetViewportIndex(viewport_idx);
            }
        }
        for (int j = 0; j < g.transform.childCount; j++)
        {
            find_all_visuals_requiring_viewport_and_mark(g.transform.GetChild(j).gameObject, viewport_idx);
        }
    }

    private static void mark_visual_for_viewport(IVisual v, int viewport_idx)
    {
        MonoBehaviour mono = (MonoBehaviour)v;
        find_all_visuals_requiring_viewport_and_mark(mono.gameObject, viewport_idx);
    }

    /// <summary>
    /// Returns the nearest ancestor that carries an IVisual, not counting the visual itself; null
    /// means the visual is top-level. The visual must be a MonoBehaviour.
    /// </summary>
    private static IVisual get_visual_parent(IVisual v)
    {
        MonoBehaviour mb = (MonoBehaviour)v;
        for (Transform p = mb.transform.parent; p != null; p = p.parent)
        {
            IVisual pv = p.gameObject.GetComponent<IVisual>();
            if (pv != null)
                return pv;
        }
        return null;
    }

    /// <summary>
    /// Returns the highest IVisual ancestor and leaves in route the sibling indices from v up to
    /// just below that ancestor, nearest first: v at index 2 under a plain object at index 0 under
    /// the top visual gives [2, 0]. Indices pushed above the last visual found are trimmed off, and
    /// with no visual ancestor it returns null with an empty route.
    /// </summary>
    private static IVisual get_topmost_visual_parent(List<int> route, IVisual v)
    {
        MonoBehaviour mb = (MonoBehaviour)v;
        Transform p = mb.transform;
        int route_len = 0;
        IVisual topmost = null;

        do
        {
            route.Add(p.GetSiblingIndex());
            p = p.parent;
            if (p == null)
            {
                route.RemoveRange(route_len, route.Count - route_len);
                return topmost;
            }

            IVisual pv = p.gameObject.GetComponent<IVisual>();
            if (pv != null)
            {
                route_len = route.Count;
                topmost = pv;
            }
        } while (true);
    }

    private static IVisualLibrary clone_packages(IVisualLibrary src_vl, IEnumerator<string> packages_to_clone, int viewport_idx, int viewport_cnt)
    {
        VisualFactory.Library dst_vl = new VisualFactory.Library();
        List<missing_child_info> pass1_children = new List<missing_child_info>();
        Dictionary<IVisual, IVisual> cloned_visuals = new Dictionary<IVisual, IVisual>();

        while (packages_to_clone.MoveNext())
        {
            string pkg_name = packages_to_clone.Current;
            IVisualPackage pkg = src_vl[pkg_name];
            VisualFactory.Package cpkg = new VisualFactory.Package(pkg_name);

            foreach (IVisual v in pkg.GetVisuals())
            {
                IVisual parent = get_visual_parent(v);
                if (parent != null)
                {
                    pass1_children.Add(new missing_child_info(v, pkg));
                    continue;
                }

                // A visual listed in several packages is cloned once per call, and every listing
                // shares that clone.
                if (!cloned_visuals.ContainsKey(v))
                {
                    cloned_visuals[v] = v.CloneForSplitscreen(viewport_idx, viewport_cnt);
                    mark_visual_for_viewport(cloned_visuals[v], viewport_idx);
                }

                cpkg += cloned_visuals[v];
            }

            dst_vl += cpkg;
        }

        List<int> child_route = new List<int>();
        for (int i = 0; i < pass1_children.Count; i++)
        {
            child_route.Clear();

            var info = pass1_children[i];
            IVisual top_parent = get_topmost_visual_parent(child_route, info.v);
            // The topmost ancestor must itself be listed in a package cloned in this call, or this
            // lookup throws.
            IVisual clone_top_parent = cloned_visuals[top_parent];

            Transform t = ((MonoBehaviour)clone_top_parent).transform;
            // Instantiate copied the subtree with the same child order, so replaying the route
            // from the top down reaches the copy; for [2, 0] that is GetChild(0), then
            // GetChild(2).
            for (int j = child_route.Count - 1; j >= 0; j--)
            {
                t = t.GetChild(child_route[j]);
            }

            IVisual clone_child = t.gameObject.GetComponent<IVisual>();
            VisualFactory.Package dst_vl_pkg = (VisualFactory.Package)dst_vl[info.pkg.GetName()];

            dst_vl_pkg += clone_child;
        }

        return dst_vl;
    }

    public static List<LibraryPair> MakeClonedLibrary(IVisualLibrary src_vl, IEnumerable<string> packages_to_clone, int viewport_cnt)
    {
        List<LibraryPair> dst = new List<LibraryPair>();
        // Each viewport needs a new enumerator, because clone_packages consumes the one it is
        // given.
        for (int i = 0; i < viewport_cnt; i++)
        {
            LibraryPair p = new LibraryPair();
            p.ol = new OverlayFactory.Library();
            p.vl = clone_packages(src_vl, packages_to_clone.GetEnumerator(), i, viewport_cnt);
            dst.Add(p);
        }
        return dst;
    }
}
