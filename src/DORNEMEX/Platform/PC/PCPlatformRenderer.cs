/*
 * Stores the settings pushed to the PC renderer and reports that it has no loader or render-event
 * callback. Loaders come back as IntPtr.Zero and count as finished at once, and the resource and
 * G-buffer calls do nothing. Cameras, camera parameters and group visibility are kept in
 * dictionaries, so repeated calls overwrite rather than accumulate.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Rendering;

namespace DORNEMEX.Platform.PC
{
	/// <summary>
	/// The PC side of the native track renderer. It keeps the limits, camera parameters, excluded
	/// layers and group visibility it is given; the track drawing itself is the native plug-in's.
	/// </summary>
	public class PCPlatformRenderer : IPlatformRenderer
	{
		private uint m_aniso_lower;
		private uint m_aniso_upper;
		private int m_light_excluded_layers;
		private readonly Dictionary<int, CameraParameters> m_camera_params = new Dictionary<int, CameraParameters>();
		private readonly Dictionary<int, bool> m_group_visibility = new Dictionary<int, bool>();
		private readonly Dictionary<Camera, int> m_cameras = new Dictionary<Camera, int>();

		IntPtr IPlatformRenderer.CreateLoader(string file_path) { return IntPtr.Zero; }
		/// <summary>
		/// Always true, so a caller polling a loader stops at the first check and then finalizes it
		/// to IntPtr.Zero.
		/// </summary>
		bool IPlatformRenderer.CheckLoaderFinished(IntPtr loader) { return true; }
		IntPtr IPlatformRenderer.FinalizeLoader(IntPtr loader) { return IntPtr.Zero; }
		void IPlatformRenderer.UnloadResources(IntPtr resources) { }
		IntPtr IPlatformRenderer.GetRenderEventCallback() { return IntPtr.Zero; }

		void IPlatformRenderer.SetAnisotropicFilteringLimits(uint lower, uint upper)
		{
			m_aniso_lower = lower;
			m_aniso_upper = upper;
		}

		/// <summary>
		/// Keyed by viewport, so a later call for the same viewport replaces the earlier
		/// parameters.
		/// </summary>
		void IPlatformRenderer.SetCameraParams(int viewport, ref CameraParameters cam_params) { m_camera_params[viewport] = cam_params; }
		void IPlatformRenderer.SetLightExcludedLayers(int layer_mask) { m_light_excluded_layers = layer_mask; }
		/// <summary>
		/// A group that was never set has no entry here rather than a stored default.
		/// </summary>
		void IPlatformRenderer.SetStaticGroupVisibility(int group_idx, bool vis) { m_group_visibility[group_idx] = vis; }
		/// <summary>
		/// A camera set up twice keeps only its latest viewport. CleanupCamera removes the entry,
		/// and removing an unknown camera does nothing.
		/// </summary>
		void IPlatformRenderer.SetupCamera(Camera cam, int viewport) { m_cameras[cam] = viewport; }
		void IPlatformRenderer.CleanupCamera(Camera cam) { m_cameras.Remove(cam); }
		bool IPlatformRenderer.RequiresRenderstateFixup() { return false; }
		void IPlatformRenderer.AttachGBufferCommands(Camera cam, CommandBuffer cmds) { }
		void IPlatformRenderer.DetachGBufferCommands(Camera cam, CommandBuffer cmds) { }
	}
}
