/*
 * Loads the track's native render bundle and holds the resulting native resources for the scene.
 * Awake registers the singleton as a restrictor on the race message relayer and builds two small
 * shared quad meshes. The Start coroutine waits for the app to initialize, picks the bundle path,
 * and polls the renderer's loader until it finishes, and only then allows race messages.
 * ConstructRenderstateFixupObject builds child objects from those meshes for NativeCamera, and
 * OnDestroy unloads the resources and destroys the meshes.
 */
using DORNEMEX.Globals;
using DORNEMEX.TrackSupport;
using DORNEMEX.Types;
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace DORNEMEX {
    public class NativeTrackLoader : MonoSingleton<NativeTrackLoader>, IMGIRaceMessageRelayRestrictor {
        [SerializeField]
        private Material m_renderstate_fixup_material;
        private Mesh m_renderstate_fixup_mesh1;
        private Mesh m_renderstate_fixup_mesh2;
        /// <summary>
        /// Stays false until FinalizeLoader returns, and the relayer queries it through
        /// MessagesAreAllowed, so race messages wait for track resources.
        /// </summary>
        private bool m_messages_allowed;

        /// <summary>
        /// Native handle from FinalizeLoader; it remains IntPtr.Zero if the object is destroyed
        /// before loading completes.
        /// </summary>
        private IntPtr m_resources = IntPtr.Zero;

        protected override void Awake() {
            base.Awake();
            // Touching the instance makes sure the relayer singleton exists before this object
            // registers with it.
            Util.Ignore(MonoLazySingleton<DORNEMEXRaceMessageRelayer>.Instance);
            DORNEMEXRaceMessageRelayer.TryAddRestrictor(this);

            m_renderstate_fixup_mesh1 = new Mesh();
            m_renderstate_fixup_mesh2 = new Mesh();
            // A 0.2 by 0.2 quad in the XY plane with zero normals and tangents; it is the main
            // mesh of every fixup object.
            m_renderstate_fixup_mesh1.vertices = new Vector3[] { new Vector3(-0.1f, -0.1f, 0), new Vector3(-0.1f, 0.1f, 0), new Vector3(0.1f, 0.1f, 0), new Vector3(0.1f, -0.1f, 0) };
            m_renderstate_fixup_mesh1.normals = new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };
            m_renderstate_fixup_mesh1.tangents = new Vector4[] { Vector4.zero, Vector4.zero, Vector4.zero, Vector4.zero };
            // Second vertex stream with all attributes zero or clear; it is attached through
            // additionalVertexStreams, not drawn on its own.
            m_renderstate_fixup_mesh2.vertices = new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };
            m_renderstate_fixup_mesh2.colors = new Color[] { Color.clear, Color.clear, Color.clear, Color.clear };
            m_renderstate_fixup_mesh2.uv = new Vector2[] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
            m_renderstate_fixup_mesh2.uv2 = new Vector2[] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
            // Two triangles, (0,1,3) and (1,2,3), share the 1 to 3 diagonal to cover the quad.
            var tris = new int[] { 0, 1, 3, 1, 2, 3 };
            m_renderstate_fixup_mesh1.triangles = tris;
            m_renderstate_fixup_mesh2.triangles = tris;
            // Passing true frees the CPU-side copy after upload, so these meshes can't be read or
            // edited from script afterwards.
            m_renderstate_fixup_mesh1.UploadMeshData(true);
            m_renderstate_fixup_mesh2.UploadMeshData(true);
        }
        private IEnumerator Start() {
            // Resumes every frame until AppManager reports it is initialized, since the event info
            // read below comes from it.
            while (!AppManager.IsInited()) {
                yield return null;
            }
            string native_bundle_file;
            if (AppManager.AppRunModeIsGameProject()) {
                IEventInfo event_info = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
                string native_bundle_folder = Path.Combine(PlatformStreamingAssetsHelper.GetPath(PlatformStreamingAssetsHelper.Location.PlatformSpecific), "AssetBundles\\Tracks");
                // The scene name plus "_bundle.binary" is lowercased before joining; the folder
                // part keeps its case.
                string native_bundle_basefilename = event_info.track.dayAssets.sceneName + "_bundle.binary";
                native_bundle_file = Path.Combine(native_bundle_folder, native_bundle_basefilename.ToLower());
            } else {
                native_bundle_file = @"C:\temp\renderbuilder_output.binary";
            }
            var renderer = PlatformProxy.platformFeatures.GetRenderer();
            IntPtr loader = renderer.CreateLoader(native_bundle_file);
            // Polled once per frame, so loading never blocks the main thread.
            while (!renderer.CheckLoaderFinished(loader)) {
                yield return null;
            }
            m_resources = renderer.FinalizeLoader(loader);
            m_messages_allowed = true;
        }
        protected override void OnDestroy() {
            if(BaseSingleton<PlatformProxy>.isInstantiated) {
                // m_resources is passed as it stands, including IntPtr.Zero when loading never
                // finished.
                PlatformProxy.platformFeatures.GetRenderer().UnloadResources(m_resources);
            }
            // The meshes are shared by every fixup object this loader built, so those objects lose
            // their mesh once this runs.
            if (m_renderstate_fixup_mesh1 != null) {
                UnityEngine.Object.Destroy(m_renderstate_fixup_mesh1);
                m_renderstate_fixup_mesh1 = null;
            }
            if (m_renderstate_fixup_mesh2 != null) {
                UnityEngine.Object.Destroy(m_renderstate_fixup_mesh2);
                m_renderstate_fixup_mesh2 = null;
            }
            base.OnDestroy();
        }

        bool IMGIRaceMessageRelayRestrictor.MessagesAreAllowed() {
            return m_messages_allowed;
        }

        public GameObject ConstructRenderstateFixupObject() {
            // Returning null is the normal path when no fixup is needed; NativeCamera checks for
            // it.
            if (!PlatformProxy.platformFeatures.GetRenderer().RequiresRenderstateFixup()) {
                return null;
            }
            GameObject fixup = new GameObject("RenderstateFixup");
            var mesh_filter = fixup.AddComponent<MeshFilter>();
            mesh_filter.mesh = m_renderstate_fixup_mesh1;
            var mesh_renderer = fixup.AddComponent<MeshRenderer>();
            mesh_renderer.materials = new Material[] { m_renderstate_fixup_material };
            mesh_renderer.motionVectorGenerationMode = MotionVectorGenerationMode.Camera;
            // The zeroed second mesh supplies extra vertex attributes on top of the main quad.
            mesh_renderer.additionalVertexStreams = m_renderstate_fixup_mesh2;
            return fixup;
        }
    }

}
