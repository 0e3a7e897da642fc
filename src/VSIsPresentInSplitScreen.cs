/*
 * Marker component with one public flag, traverse_children, and no behaviour of its own.
 */
using UnityEngine;

public class VSIsPresentInSplitScreen : MonoBehaviour
{
    public bool traverse_children = false;
}
