using UnityEngine;


// Load in a physical camera from physics prefab warehouse.
// Once added, clean it up by naming it correctly and setting
// its parent.
public class LoadPhysCam : MonoBehaviour
{
    // Specify which camera package we will create inside the editor.
    [SerializeField]
    RaceCameras.RaceCameraPackage m_theCameraPackage;

    /// <summary>
    /// Both load paths use this, so the package gets the same fixed name whichever way it was
    /// created. A null parent leaves the package where it was created.
    /// </summary>
    static void cleanup_cam_package (RaceCameras.RaceCameraPackage pkg, Transform parent)
    {
        // Get rid off the '(Clone)' from instantiate.
        pkg.name = "RaceCameraPackage";

        // Set parent for race camera package, not the camera controller.
        if (parent != null)
            pkg.transform.SetParent (parent);
    }

    // Exposed as static to do load with both script and UI handler.
    public static void DoLoadPhysCam(Transform parent)
    {
        // Load the physical camera.
        RaceCameras.RaceCameraPackage pkg = DORNEMEXPhysicsPrefabWarehouse.GetGlobal ().InstantiateRaceCameraPackage ();

        // Clean up the naming and parent.
        cleanup_cam_package (pkg, parent);
    }

    // Script driven load from level.
    public void LoadPhysCamToScene ()
    {
        // Instantiates the prefab.
        RaceCameras.RaceCameraPackage pkg = Instantiate (m_theCameraPackage) as RaceCameras.RaceCameraPackage;

        // Clean up the name and parent.
        cleanup_cam_package (pkg, transform);
    }
};
