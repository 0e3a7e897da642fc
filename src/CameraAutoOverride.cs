/*
 * Registers this object's Camera as the override camera for viewport 0 once the race camera
 * package exists, and can hand that override back later.
 */
using UnityEngine;
using System.Collections;

using RaceCameras;
using DORNEMEX.Types;


public class CameraAutoOverride :
  MonoBehaviour
{

// --- Fields ---

private const int VIEWPORT = 0;
private Camera  m_cam;
private bool    m_override_active;


// --- General ---

private IEnumerator Start()
{
  m_cam = GetComponent<Camera>();

  // Start runs as a coroutine, checking once per frame until the package is available.
  while(!RaceCameraPackage.isInstantiated)
  {
    yield return null;
  }

  RaceCameraPackage.Instance.BeginOverrideCamera(VIEWPORT,m_cam);
  m_override_active = true;
}

public void EndOverride()
{
  if
  (
    m_override_active &&
    RaceCameraPackage.isInstantiated
  )
  {
    RaceCameraPackage.Instance.EndOverrideCamera(VIEWPORT,m_cam);
  }
}
}
