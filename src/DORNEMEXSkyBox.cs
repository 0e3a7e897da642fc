/*
 * A component that holds a skybox material in a public field.
 */
using UnityEngine;

public class DORNEMEXSkyBox : MonoBehaviour {
  public Material SkyBoxMaterial;
}
