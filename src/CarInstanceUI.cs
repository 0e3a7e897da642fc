/*
 * Component for a displayed car that shows, hides or destroys its object and spins its tire
 * objects to random angles. It also repaints the body, matte map, spoiler color and rim through a
 * MaterialManager created on first paint. Both SetPaintjob overloads funnel into set_paintjob, and
 * OnDestroy frees the manager's materials if one was made.
 */
using System;
using DORNEMEX;
using DORNEMEX.CarManager;
using DORNEMEX.Utility;
using UnityEngine;
public class CarInstanceUI : MonoBehaviour {
    public GameObject[] m_tires = new GameObject[4];
    private MaterialManager<MeshRenderer> m_mat_manager;
    public void SetVisibility(bool vis) {
        gameObject.SetActive(vis);
    } // SetVisibility()
    
    public void DestroyMe() {
        Destroy(gameObject);
    } // DestroyMe()
    
    /// <summary>
    /// Each tire turns by a random 0 to 360 degree angle about its local x axis; every m_tires slot
    /// must hold an object.
    /// </summary>
    public void RotateTiresRandomly()
    {
        for(int idx = 0; idx < m_tires.Length; idx++)
        {
            m_tires[idx].transform.Rotate(
                new Vector3( UnityEngine.Random.value * 360f, 0, 0 )
            );
        }
    }

    void set_paintjob( Texture body, Texture matte, Color spoiler_color,
            Material rim )
    {
        if (m_mat_manager == null)
            m_mat_manager = new MaterialManager<MeshRenderer>(gameObject);

        m_mat_manager.SwapTexture("Body", body);
        m_mat_manager.SwapTexture("Body", matte, "_MatMap");
        m_mat_manager.SwapColor("Spoiler", spoiler_color, "_SpoilerColor");
        // The rim is swapped only when a material is given, so the overload's default of null
        // leaves rim materials as they were.
        if (rim != null)
            m_mat_manager.SwapMaterial("Rim_", rim);
    }

    public void SetPaintjob(ICarAppearance appearance) {
        set_paintjob(appearance.paintjob, appearance.matmap, appearance.spoilerColor, CarManager.GetRimPaintjob(appearance));
    }

    public void SetPaintjob(Texture body, Texture matte, Material rim = null) {
        // No appearance is supplied here, so the loader's default spoiler color is used.
        set_paintjob(body, matte, CarAppearanceLoader.DEFAULT_SPOILER_COLOR, rim);
    }

    void OnDestroy()
    {
        if (m_mat_manager != null)
            m_mat_manager.DestroyMaterials();
    }
} // CarInstanceUI
