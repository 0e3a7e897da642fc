/*
 * Unity component whose Init takes a value-file object collection provider and does nothing with
 * it.
 */
using UnityEngine;

public class LivePhysDataInspector : MonoBehaviour
{
    public void Init(CValueFileObjectCollectionProvider o)
    {
    }
}
