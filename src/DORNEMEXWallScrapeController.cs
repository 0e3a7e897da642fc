/*
 * Holds the wall skid material and width, and receives scrape points with their normals.
 */
using UnityEngine;

public class DORNEMEXWallScrapeController : MonoBehaviour {
    public Material m_skid_mat;
    [SerializeField] private float m_skid_width;

    public void NotifyWallScrape(Vector3 p, Vector3 n) {

    }
}
