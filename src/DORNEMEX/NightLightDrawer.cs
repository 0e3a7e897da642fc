using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.TrackSupport;
using RaceCameras;

namespace DORNEMEX {
	/// <summary>
	/// Singleton MonoBehavior class that handles night track lights.
	/// This is a standalone light drawer meaning it replaces both IGetNightTrackLights interface 
	/// implementors and TreeImpostorsRendererAdapation class. The ones mentioned above are marked 
	/// for removal.
	/// There are a couple of advantages for this approach. The main one being that I can avoid the 
	/// need for light instance game object to be active at all times. The drawing process is done 
	/// by manually executing command buffer with a mesh and almost any material configured using 
	/// the values from given light.
	/// </summary>
	public class NightLightDrawer : DORNEMEX.Types.MonoSingleton<NightLightDrawer> {

		/// <summary>
		/// Class that holds data for each viewport.
		/// Originally only 2 viewports were supported. From 31.07.2014, there were requests to 
		/// include rear view mirror camera support. Since this is not a priority, the rearview 
		/// mirror camera will be faked in known way similar to other fake camera approachs.
		/// </summary>
		class NightLightViewport {

			/// <summary>
			/// Camera for this viewport.
			/// </summary>
			public Camera camera;

			/// <summary>
			/// Mesh used to draw points.
			/// 
			/// Mesh consist of 4 vertices that will be passed on to vertex shader. Normally this is 
			/// something that we can't do on most graphic libraries, but this is one of features 
			/// Unity3D supports via legacy code.
			/// </summary>
			public Mesh mesh;

			/// <summary>
			/// Material that contain shader which will execute with this viewport.
			/// </summary>
			public Material mat;

			/// <summary>
			/// Command buffer that is repositioned for each camera.
			/// </summary>
			public CommandBuffer command_buffer;

		}

		/// <summary>
		/// Shader keyword that will be enabled or disabled depending on the context.
		/// Some of the logic is handled via shader. That being said, there is only so much that 
		/// can be done by shader alone. Hence shader keywords are sometimes used to approach 
		/// different perspective.
		/// </summary>
		const string SHADER_KEYWORD="DISABLE_ALLOY_DEFERRED_NIGHT_TRACK_LIGHTS";

		/// <summary>
		/// Viewport index of the rearview mirror camera in viewports array.
		/// This is (count - 1) since viewport index need not match other variables with 
		/// the specific index. This is actually a workaround and should not be used outside this 
		/// class in first place. However, there are cases when hacking gets you advantage.
		/// </summary>
		const int FAKE_RVM_VIEWPORT_IDX = 2;

		/// <summary>
		/// The m_light_mat_asset.
		/// </summary>
		[SerializeField]
		Material m_light_mat_asset;

		/// <summary>
		/// The m_viewports.
		/// </summary>
		NightLightViewport[] m_viewports=new NightLightViewport[3];

		/// <summary>
		/// List of track lights (non-sunlight) that will be drawn. Can be empty.
		/// </summary>
		List<Light> m_lights=new List<Light>();

		/// <summary>
		/// Sunlight.
		/// </summary>
		Light m_skybox_light;

		/// <summary>
		/// Colors of m_lights that will be passed on to the shader.
		/// </summary>
		Vector4[] m_colors=new Vector4[0];

		/// <summary>
		/// Direction of m_lights that will be passed on to the shader.
		/// </summary>
		Vector4[] m_directions=new Vector4[0];

		/// <summary>
		/// The m_pblock.
		/// </summary>
		MaterialPropertyBlock m_pblock;

		/// <summary>
		/// Array of vertices in camera space for near plane. The order is as follow (x, y):
		/// { (-1, -1),(-1, 1),( 1, 1),( 1, -1) }
		/// 
		/// The array is filled when mesh is hooked up with a camera.
		/// </summary>
		Vector3[] m_frustum_corners=new Vector3[4];

		/// <summary>
		/// Culling mask for first track light of m_lights.
		/// There is little to no reason for using more than one culling mask for 
		/// track lights. Most light calculations are trivial, so this is just an optimization, 
		/// that allows to use single stencil value.
		/// </summary>
		int m_culling_mask=-1;

		/// <summary>
		/// The m_enabled.
		/// </summary>
		bool m_enabled;

		void update_light(int idx,Light light) {

			// Intensity is folded into the color before the gamma-to-linear step, so an intensity
			// of 2 doubles the value that gets converted, not the linear result.
			Vector4 color=light.color*light.intensity;

			color.x=Mathf.GammaToLinearSpace(color.x);
			color.y=Mathf.GammaToLinearSpace(color.y);
			color.z=Mathf.GammaToLinearSpace(color.z);

			m_colors[idx]=color;
			m_directions[idx]=light.transform.forward;

		}

		/// <summary>
		/// Sets the night track light objects.
		/// It is assumed that the argument contain all lights that can be displayed. It also 
		/// gets called every time when atmosphere switch is made, so it will reset each time. 
		/// Depending on the circumstances, it might be possible to stop calling observers.
		/// </summary>
		/// <param name="objs">Objects that contain lights.</param>
		public void SetNightObjects(GameObject[] objs) {

			m_lights.Clear();

			for (int i=0;i<objs.Length;i++) {

				if (objs[i]==null) {
					continue;
				}

				// Null entries are skipped. Inactive children are not collected, since
				// GetComponentsInChildren without true ignores them.
				m_lights.AddRange(objs[i].GetComponentsInChildren<Light>());

			}

			// Walks backwards so RemoveAt does not shift entries not yet visited. Non-directional
			// lights are dropped; a shadowed directional light is taken as the sun and kept out of
			// m_lights.
			for (int i=m_lights.Count-1;i>=0;i--) {

				if (m_lights[i].type!=LightType.Directional) {
					m_lights.RemoveAt(i);
				} else if (m_lights[i].shadows!=LightShadows.None) {
					m_skybox_light=m_lights[i];
					m_lights.RemoveAt(i);
				}

			}

			// An empty list keeps whatever mask was set before, starting at -1.
			if (m_lights.Count>0) {
				m_culling_mask=m_lights[0].cullingMask;
			}

			// One slot more than the light count: the last slot is reserved for the shadow-casting
			// directional light, which only the rear-view viewport reads (see the count bump in
			// do_late_update). With 3 track lights, arrays hold 4 and the sun sits at index 3.
			m_colors=new Vector4[m_lights.Count+1];
			m_directions=new Vector4[m_lights.Count+1];

			for (int i=0;i<m_lights.Count;i++) {
				update_light(i,m_lights[i]);
			}

			int last=m_colors.Length-1;

			// m_skybox_light is not reset by this method, so a sun found by an earlier call is
			// still written here when the new objects hold none.
			if (m_skybox_light!=null) {
				update_light(last,m_skybox_light);
			}

		}

		/// <summary>
		/// Awake is called when the script instance is being loaded.
		/// </summary>
		protected override void Awake() {

			base.Awake();
			// Camera hookup waits for the relayer's awake event, as RaceCameraPackage is used
			// there and not here.
			DORNEMEXRaceMessageRelayer.Instance.e_OnAwake+=do_awake;

			// Full-screen quad with corners in the same order as m_frustum_corners, so each vertex
			// lines up with the near-plane corner stored in its normal.
			Vector3[] vertices=new Vector3[4] {
				new Vector3(-1f,-1f,0.5f),
				new Vector3(-1f,1f,0.5f),
				new Vector3(1f,1f,0.5f),
				new Vector3(1f,-1f,0.5f),
			};

			int[] triangles=new int[6] {
				0,2,1,
				0,3,2,
			};

			for (int i=0;i<m_viewports.Length;i++) {

				m_viewports[i]=new NightLightViewport();

				m_viewports[i].mesh=new Mesh();
				m_viewports[i].mesh.vertices=vertices;
				m_viewports[i].mesh.SetIndices(triangles,MeshTopology.Triangles,0);
				// Each viewport gets its own material copy because blend and stencil values are
				// set per camera; sharing one would let the last camera's values win for all.
				m_viewports[i].mat=new Material(m_light_mat_asset);
				m_viewports[i].command_buffer=new CommandBuffer();
				m_viewports[i].command_buffer.name="NightTrackLights";

			}

			m_pblock=new MaterialPropertyBlock();

		}

		/// <summary>
		/// OnEnable is called when the object becomes enabled and active.
		/// </summary>
		void OnEnable() {
			enable();
		}

		/// <summary>
		/// This function is called when the behaviour becomes disabled ().
		/// </summary>
		void OnDisable() {
			disable();
		}

		/// <summary>
		/// Destroy is invoked before this object is to be destroyed.
		/// </summary>
		protected override void OnDestroy() {

			disable();

			for (int i=0;i<m_viewports.Length;i++) {
				Destroy(m_viewports[i].mesh);
				Destroy(m_viewports[i].mat);
			}

			base.OnDestroy();

		}

		void do_awake() {

			RaceCameraPackage.Instance.CameraObjectChangedEvent+=cb_camera_changed;

			// Usual drill when switching to race scene.
			for (int i=0;i<2;i++) {
				cb_camera_changed(i,null,RaceCameraPackage.Instance.GetCamera(i));
			}

		}

		void enable() {

			// Guards keep the late-update subscription and keyword change to exactly one per state
			// switch.
			if (m_enabled) {
				return;
			}

			Shader.EnableKeyword(SHADER_KEYWORD);
			DORNEMEXRaceMessageRelayer.Instance.e_OnLateUpdate+=do_late_update;

			m_enabled=true;

		}

		void disable() {

			if (!m_enabled) {
				return;
			}

			Shader.DisableKeyword(SHADER_KEYWORD);
			DORNEMEXRaceMessageRelayer.Instance.e_OnLateUpdate-=do_late_update;

			// Buffers stay attached to their cameras but emptied, so nothing draws while disabled.
			for (int i=0;i<m_viewports.Length;i++) {
				m_viewports[i].command_buffer.Clear();
			}

			m_enabled=false;

		}

		void cb_camera_changed(int vp_idx,Camera old_cam,Camera new_cam) {

			NightLightViewport viewport=m_viewports[vp_idx];

			// Also handles the default case, when camera is null.
			if (viewport.camera!=null) {
				viewport.camera.RemoveCommandBuffer(CameraEvent.BeforeLighting,viewport.command_buffer);
			}

			viewport.camera=new_cam;
			// Cleared so a new camera never runs draw commands built for the previous one; they
			// are rebuilt next late update.
			viewport.command_buffer.Clear();

			if (viewport.camera!=null) {
				viewport.camera.AddCommandBuffer(CameraEvent.BeforeLighting,viewport.command_buffer);
			}

		}

		static void get_near_frustum_corners(Vector3[] corners,Camera cam) {
			float normalized_dist=cam.nearClipPlane;
			var eye=Camera.MonoOrStereoscopicEye.Mono;
			cam.CalculateFrustumCorners(new Rect(0f,0f,1f,1f),normalized_dist,eye,corners);
		}

		void do_late_update() {

			// If rearview is not set, this will be null.
			if (m_viewports[FAKE_RVM_VIEWPORT_IDX].camera==null) {

				// Get rearview camera.
				RearViewMirror rvm=RearViewMirror.TryGlobal();

				// rearview may not be present. If it ever makes sense to hard-reference it, just 
				// replace TryGlobal with GetGlobal (at which point it must never return null).
				if (rvm!=null) {

					// Get rearview camera.
					Camera cam=rvm.GetCamera();

					// Apply it.
					cb_camera_changed(FAKE_RVM_VIEWPORT_IDX,null,cam);

				}

			}

			// Get stencil read mask.
			int read_mask=TimeOfDayToggle.GetGlobal().GetStencilReadMaskFromLightCullingMask(m_culling_mask);

			m_pblock.Clear();
			m_pblock.SetVectorArray("_LightColors",m_colors);
			m_pblock.SetVectorArray("_LightDirections",m_directions);

			for (int i=0;i<m_viewports.Length;i++) {

				NightLightViewport viewport=m_viewports[i];

				if (viewport.camera==null) {
					continue;
				}

				viewport.mat.SetFloat("_StencilRead",read_mask);

				// HDR targets get additive blending; otherwise the light multiplies the
				// destination color.
				if (viewport.camera.allowHDR) {
					viewport.mat.SetFloat("_SrcBlend",(float)BlendMode.One);
					viewport.mat.SetFloat("_DstBlend",(float)BlendMode.One);
				} else {
					viewport.mat.SetFloat("_SrcBlend",(float)BlendMode.DstColor);
					viewport.mat.SetFloat("_DstBlend",(float)BlendMode.Zero);
				}

				// Workaround for the original code. Only rear view camera will have one extra light 
				// drawn.
				int count=m_lights.Count;

				// Only the rear-view viewport includes the extra sun slot at the end of the
				// arrays.
				if (i==FAKE_RVM_VIEWPORT_IDX && m_skybox_light!=null) {
					count++;
				}

				m_pblock.SetFloat("_LightCount",(float)count);
				viewport.command_buffer.Clear();
				get_near_frustum_corners(m_frustum_corners,viewport.camera);
				// Near-plane corners are passed through the normal channel so the shader gets a
				// per-vertex view ray; uploaded without freeing so it can be rewritten next frame.
				viewport.mesh.normals=m_frustum_corners;
				viewport.mesh.UploadMeshData(false);

				// Identity matrix: the quad vertices are already in clip-space range and are not
				// transformed.
				viewport.command_buffer.DrawMesh(viewport.mesh,Matrix4x4.identity,viewport.mat,0,0,m_pblock);

			}

		}

	}

}
