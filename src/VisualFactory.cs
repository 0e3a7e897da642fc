/*
 * Gathers the scene's overlay visual collections into a library of named packages.
 * CreateVisualLibrary adds an "empty" package first, then scans the overlay root's "Collections"
 * child, where each child is either a collection or a group whose direct children are collections.
 * Library and Package are plain lists whose + operators append in place and skip null.
 */
using System.Collections.Generic;
using UnityEngine;
using Overlay;

// VisualFactory will try to create a visual library from the existing game objects in the current active
// scene. The call to CreateVisualLibrary should provide access to all scripted overlay items in the current
// scene.

class VisualFactory
{
    /// <summary>
    /// Searches direct children only and returns the first one whose name matches, or null when
    /// none does.
    /// </summary>
    private static GameObject get_child(GameObject g, string name)
    {
        Transform transform;
        transform = g.transform;

        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject c = transform.GetChild(i).gameObject;
            if (c.name == name)
            {
                return c;
            }
        }

        return null;
    }

    private static void add_package_from_object(Library dst, GameObject o)
    {
        IVisualPackage vp;

        vp = o.GetComponent<VisualCollection>();
        // Objects without a VisualCollection add nothing.
        if (vp != null)
        {
            // We cull visuals here for UI reasons.
            if (DORNEMEX.Policy.IsMarketingBuild())
            {
                string[] valid_names =
                {
                    OverlayPolicy.GetLapPanelVisualName(PhysType.RaceMode.RM_RACE),
                    OverlayPolicy.GetLapPanelVisualName(PhysType.RaceMode.RM_QUALIFY),
                    OverlayPolicy.GetLapPanelVisualName(PhysType.RaceMode.RM_PRACTICE),
                    OverlayPolicy.GetStaticInGameOverlaysNamePerPlayer(PhysType.RaceMode.RM_RACE),
                    OverlayPolicy.GetStaticInGameOverlaysNamePerPlayer(PhysType.RaceMode.RM_QUALIFY),
                    OverlayPolicy.GetStaticInGameOverlaysNamePerPlayer(PhysType.RaceMode.RM_PRACTICE),
                    "Replay",
                    "CurrentLapPanel",
                    "LandingMenu"
                };
                // A collection whose name is in this list is replaced by an empty Package of the
                // same name, so lookups by that name still succeed but yield no visuals; every
                // other collection is added unchanged.
                if (System.Array.IndexOf(valid_names, o.name) >= 0)
                {
                    vp = new Package(o.name);
                }
            }

            dst += vp;
        }
    }

    private static void add_packages_from_scene(Library dst)
    {
        GameObject overlays = OverlayHelper.FindOverlayObject();
        DORNEMEXDebug.Assert(overlays != null);

        // If there is no "Collections" child, get_child returns null and the loop below throws.
        overlays = get_child(overlays, "Collections");

        for (int i = 0; i < overlays.transform.childCount; i++)
        {
            GameObject o;
            o = overlays.transform.GetChild(i).gameObject;

            IVisualPackage pkg = o.GetComponent<VisualCollection>();
            if (pkg != null)
            {
                add_package_from_object(dst, o);
            }
            else
            {
                // Subpackages aren't real or even supported, they're just a convenient
                // data structure to encode subgroupings.

                for (int j = 0; j < o.transform.childCount; j++)
                {
                    // Only one level of grouping is read; objects nested deeper are not scanned.
                    add_package_from_object(dst, o.transform.GetChild(j).gameObject);
                }
            }
        }
    }

    public static IVisualLibrary CreateEmptyLibrary()
    {
        return new VisualFactory.Library();
    }

    public static IVisualLibrary CreateVisualLibrary()
    {
        Library dst = new Library();

        // Added before the scene collections, so the indexer, which returns the first match,
        // resolves "empty" to this package even if a collection has the same name.
        dst += new Package("empty");

        add_packages_from_scene(dst);

        return dst;
    }


    public class Library : IVisualLibrary
    {
        List<IVisualPackage> m_list;

        public Library()
        {
            this.m_list = new List<IVisualPackage>(32);
        }

        public IVisualPackage this[string name]
        {
            get
            {
                // A linear search that returns the first package with that name, so with duplicate
                // names the later packages are unreachable here. A miss trips the assert.
                IVisualPackage pkg = this.m_list.Find((IVisualPackage v) => v.GetName() == name);

                DORNEMEXDebug.Assert(pkg != null);

                return pkg;
            }
        }

        public IEnumerator<IVisualPackage> GetEnumerator()
        {
            return ((IEnumerable<IVisualPackage>)m_list).GetEnumerator();
        }

        /// <summary>
        /// Changes and returns the same library, so dst += p appends in place; null packages are
        /// dropped.
        /// </summary>
        public static Library operator +(Library l, Overlay.IVisualPackage p)
        {
            DORNEMEXDebug.Assert(l != null);
            if (p != null)
                l.m_list.Add(p);
            return l;
        }
    }


    public class Package : IVisualPackage
    {
        private string m_name;
        private List<IVisual> m_l;

        /// <summary>
        /// True when no visual has been added yet.
        /// </summary>
        public bool IsEmpty()
        {
            return this.m_l.Count == 0;
        }

        public Package(string name)
        {
            m_name = name;
            m_l = new List<IVisual>(8);
        }

        /// <summary>
        /// Appends in place the same way as the library operator; null visuals are ignored.
        /// </summary>
        public static Package operator +(Package p, IVisual v)
        {
            DORNEMEXDebug.Assert(p != null);
            if (v != null)
                p.m_l.Add(v);
            return p;
        }


        string IVisualPackage.GetName()
        {
            return m_name;
        }

        IEnumerable<IVisual> IVisualPackage.GetVisuals()
        {
            return m_l;
        }
    }
}
