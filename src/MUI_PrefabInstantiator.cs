using UnityEngine;

/// <summary>
///  This is used to instantiate an object that needs to take on this object's parent, position and rotation.
/// </summary>
[ExecuteInEditMode]
public class MUI_PrefabInstantiator : MonoBehaviour
{
    public GameObject itemToInstantiate;

    private GameObject instantiatedObj;

	private void Awake()
	{
		UpdateData();
	}

	void Update ()
    {
		
    }

    /// <summary>
    /// Creates one instance per component. The hide flags keep it out of the saved scene and the
    /// build, so it is made again on each Awake rather than piling up.
    /// </summary>
    private void UpdateData()
    {
		// Make the object not be saved.
		HideFlags hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;

		bool existsInEditor = true;

		if (existsInEditor && itemToInstantiate != null && instantiatedObj == null)
        {
			instantiatedObj = GameObject.Instantiate(itemToInstantiate, transform.position, transform.rotation);
            // SetParent keeps the world pose by default; scale is reset to one afterwards.
            instantiatedObj.transform.SetParent(transform);
            instantiatedObj.transform.localScale = Vector3.one;
			instantiatedObj.hideFlags = hideFlags;
		}
    }

    public GameObject GetInstObj()
    {
        return instantiatedObj;
    }
}
