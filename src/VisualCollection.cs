using System;
using System.Collections.Generic;
using UnityEngine;

// VisualCollection is simply a script that holds an array of VisualComponents
// and gives them a name. The name is used to make newly instantiated VisualCollections
// overlay over a currently existing one if they have the same name.

public class VisualCollection : MonoBehaviour, Overlay.IVisualPackage
{
    [SerializeField]
    private VisualComponent[] m_elem;

    string Overlay.IVisualPackage.GetName()
    {
        return name;
    }

    IEnumerable<Overlay.IVisual> Overlay.IVisualPackage.GetVisuals()
    {
        return m_elem;
    }


    public void Cleanup()
    {
        List<VisualComponent> l = new List<VisualComponent>();

        for (int i = 0; i < m_elem.Length; i++)
        {
            if (m_elem[i] != null)
                l.Add(m_elem[i]);
        }

        l.Sort((VisualComponent a, VisualComponent b) => string.Compare(a.name, b.name));
        m_elem = l.ToArray();
    }
}
