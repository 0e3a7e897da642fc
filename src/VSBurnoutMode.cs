/*
 * Defines a component whose per-frame Update has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;
using Overlay;

public class VSBurnoutMode : MonoBehaviour
{
    // ######################## MonoBehaviour ########################
    void Update()
    {
        
    }
}
