/*
 * Builds a cut-scene camera from the race camera package's built-in VP1 camera. clone_camera makes
 * an inactive copy with an Animator and a PostProcessingAnimationHelper, and makes any Rigidbody
 * kinematic. CloneCamera places that copy under a new inactive master object that carries a
 * CutSceneCameraOverrider. The master is the object that gets activated and its child copy is the
 * one that gets animated, which is the split the two Get accessors return.
 */
using UnityEngine;
using DORNEMEX.Types;
using RaceCameras;

namespace DORNEMEX {
	static class CutSceneCameraCloner {
		public static GameObject clone_camera(
			string owner_debug_name)
		{
			var bcp = BaseMonoSingleton<RaceCameraPackage,
				RaceCameraPackage>.Instance;

			var orig = bcp.GetBuiltinVP1Camera();
			if (orig == null) {
				return null;
			}

			var cloned = GameObject.Instantiate(orig.gameObject);
			cloned.name = string.Format("{0} (cloned for {1})",
				orig.name, owner_debug_name);

			if (cloned.GetComponent<Animator>() == null) {
				var x = cloned.AddComponent<Animator>();
				x.runtimeAnimatorController = null;
			}
			cloned.AddComponent<PostProcessingAnimationHelper>();

			if (cloned.GetComponent<Rigidbody>() != null) {
				cloned.GetComponent<Rigidbody>().isKinematic = true;
			}
			cloned.SetActive(false);

			return cloned;
		}

		public static GameObject CloneCamera(
			string owner_debug_name,
			Transform parent_xf,
			Transform target_xf)
		{
			var cam_clone = clone_camera(owner_debug_name);
			if (cam_clone == null) {
				return null;
			}

			// A clean new object that we'll keep active
			var master = new GameObject(string.Format("Master of TimelineCameraProxy.{0}",
				owner_debug_name));
			master.transform.SetParent(parent_xf, false);

			// Parent the cloned object to the outer object.
			cam_clone.transform.SetParent(master.transform, false);

			// The master is inactive before the overrider is added, so the overrider's Awake waits
			// until the master is activated.
			master.SetActive(false);

			var over = master.AddComponent<CutSceneCameraOverrider>();
			over.SetCamera(cam_clone.GetComponent<Camera>());
			over.SetTargetXf(target_xf);
			return master;
		}

		// Clone is the master of the clone INSIDE the clone.
		public static GameObject GetActivatableClone(GameObject clone)
		{
			return clone;
		}

		public static GameObject GetAnimatableClone(GameObject clone)
		{
			// Depends on the camera copy being the master's first child, which is how CloneCamera
			// builds it.
			return clone.transform.GetChild(0).gameObject;
		}
	}
} // end namespace DORNEMEX
