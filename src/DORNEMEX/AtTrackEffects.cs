/*
 * Adds per-frame rendering extras at the track: jumbotron screens fed with the previous
 * anti-aliased frame, screen-space hood reflections on the focus car, motion vectors for car
 * spoilers, and a global field-of-view factor for light billboards. Awake builds two per-viewport
 * records with their command buffers and starts loading materials. It also registers as a
 * restrictor on the race message relay, reporting messages allowed only once that load finishes.
 * do_start attaches the buffers to the current cameras, finds the track's TV screens and picks day
 * or night screen values. On each late update, do_update collects spoilers once physics has
 * started, rebuilds each viewport's buffers, then stores this frame's spoiler transforms for the
 * next frame.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;
using RaceCameras;
using DORNEMEX.TrackSupport;


namespace DORNEMEX
{


  public class AtTrackEffects :
    Types.MonoLazySingleton<AtTrackEffects>
    , DORNEMEX.TrackSupport.IMGIRaceMessageRelayRestrictor
  {


    /////////////////////////////////////////////////////////////////////////////
    // CONSTANTS
    /////////////////////////////////////////////////////////////////////////////


    private const string HOOD_REFLECTION_MAT_PATH = "HoodReflectionMaterial";
    /// <summary>
    /// Loaded by name through Resources in load_resources; the chosen one supplies the textures,
    /// colors and floats pushed onto every overridable screen.
    /// </summary>
    private const string TV_SCREEN_DAY_MAT_PATH = "N19_DAY_HD_Display";
    private const string TV_SCREEN_NIGHT_MAT_PATH = "N19_NIGHT_HD_Display";

    /// <summary>
    /// Matched by exact shader name: TV screens in do_start and spoiler material slots in the
    /// spoiler scan.
    /// </summary>
    private const string TV_SHADER_NAME = "Custom/TVCrossfader";
    private const string SPOILER_SHADER_NAME = "Custom/CarSpoiler";

    /// <summary>
    /// Pass index handed to CommandBuffer.DrawMesh for the hood reflection material.
    /// </summary>
    private const int HOOD_REFLECTIONS_PASS = 0;
    private const int SPOILER_MOTION_VECTOR_PASS = 0;


    /////////////////////////////////////////////////////////////////////////////
    // FIELDS
    /////////////////////////////////////////////////////////////////////////////


    [SerializeField]
    private bool m_debug_show_logos;
    private bool m_allow_messages; // hold off on message pump until Resource loading occurs


    /////////////////////////////////////////////////////////////////////////////


    private bool                              m_spoilers_initialized;

    /// <summary>
    /// Filled by load_resources and drawn with in update_hood_reflections.
    /// </summary>
    private Material                          m_hood_reflection_mat;

    private Material                          m_tv_screen_day_mat;
    private Material                          m_tv_screen_night_mat;
    /// <summary>
    /// One shared object, refilled whenever time of day changes and applied to each screen that
    /// allows overrides.
    /// </summary>
    private TVCrossfader.Overrides            m_tv_screen_overrides;


    /////////////////////////////////////////////////////////////////////////////


    private ViewportEffectData[]              m_effect_data;

    /// <summary>
    /// Filled once in do_start, one entry per TV-shader material slot found on the track.
    /// </summary>
    private List<TVCrossfader>                m_tv_screens;
    /// <summary>
    /// Filled once by update_spoiler_motion_vectors_predraw after physics starts.
    /// </summary>
    private List<CarSpoiler>                  m_car_spoilers;


    /////////////////////////////////////////////////////////////////////////////
    // INNER CLASSES
    /////////////////////////////////////////////////////////////////////////////


    private class ViewportEffectData
    {
      public Camera m_camera;
      public UnityEngine.Rendering.PostProcessing.PostProcessLayer m_cam_postprocess_layer;
      /// <summary>
      /// While true, get_prev_frame returns null, so nothing uses stale history. It starts true, is
      /// set again by ResetTemporalEffects, and is cleared at the end of update_viewport, so
      /// history is used from the next frame on.
      /// </summary>
      public bool m_reset_history = true;

      /// <summary>
      /// Camera matrices from the previous update_viewport call; the projection is stored
      /// non-jittered and turned into GPU form when read.
      /// </summary>
      public Matrix4x4 m_previous_camera_xform;
      public Matrix4x4 m_previous_camera_projection;

      /// <summary>
      /// Looked up lazily; while null, update_viewport retries the lookup every frame and hood
      /// reflections are skipped.
      /// </summary>
      public CarManager.CarInstance m_focus_car_instance;
      public Transform m_focus_car_xform;

      /// <summary>
      /// Created in Awake and attached to the viewport's camera at AfterReflections and
      /// BeforeImageEffectsOpaque by on_camera_change; both are cleared and re-recorded every
      /// frame.
      /// </summary>
      public UnityEngine.Rendering.CommandBuffer m_hood_reflections;
      public UnityEngine.Rendering.CommandBuffer m_spoiler_motion_vectors;
    }


    /////////////////////////////////////////////////////////////////////////////


    private class TVCrossfader
    {
      /// <summary>
      /// Third texture slot of the TV shader, set only when a camera feed is given.
      /// </summary>
      private static readonly int TEXTURE3_ID = Shader.PropertyToID("_MainTex3");

      /////////////////////////////////////////////////////////////////////////////


      public class Overrides
      {
        /// <summary>
        /// Paired by index with TEXTURE_ST_IDS; both loops walk TEXTURE_IDS.Length, so the two
        /// lists must stay the same length.
        /// </summary>
        private static readonly int[] TEXTURE_IDS =
        {
          Shader.PropertyToID("_MainTex")
        };

        private static readonly int[] TEXTURE_ST_IDS =
        {
          Shader.PropertyToID("_MainTex_ST")
        };

        private static readonly int[] COLOR_IDS =
        {
          Shader.PropertyToID("_Color0"),
          Shader.PropertyToID("_Color1"),
          Shader.PropertyToID("_Color2"),
          Shader.PropertyToID("_Color3"),
        };

        private static readonly int[] FLOAT_IDS =
        {
          Shader.PropertyToID("_Emissive"),
          Shader.PropertyToID("_Smoothness"),
        };

        //////////////////////////


        private Texture[] textures;
        /// <summary>
        /// Packed as (scale.x, scale.y, offset.x, offset.y), the layout the _ST properties use.
        /// </summary>
        private Vector4[] texture_scale_offsets;
        private Color[] colors;
        private float[] floats;

        /// <summary>
        /// Each array is sized to its id list, so index i always lines up with the id at i.
        /// </summary>
        public Overrides()
        {
          textures = new Texture[TEXTURE_IDS.Length];
          texture_scale_offsets = new Vector4[TEXTURE_ST_IDS.Length];
          colors = new Color[COLOR_IDS.Length];
          floats = new float[FLOAT_IDS.Length];
        }

        /// <summary>
        /// Takes a snapshot of the material's values at the time of the call; later changes to the
        /// material are picked up only when this runs again.
        /// </summary>
        public void SetFromMaterial(Material mat)
        {
          for(int i = 0; i < TEXTURE_IDS.Length; i++)
          {
            textures[i] = mat.GetTexture(TEXTURE_IDS[i]);

            Vector2 scale = mat.GetTextureScale(TEXTURE_IDS[i]);
            Vector2 offset = mat.GetTextureOffset(TEXTURE_IDS[i]);

            Vector4 st =
              new Vector4
              (
                scale.x,
                scale.y,
                offset.x,
                offset.y
              );

            texture_scale_offsets[i] = st;
          }

          for(int i = 0; i < COLOR_IDS.Length; i++)
          {
            colors[i] = mat.GetColor(COLOR_IDS[i]);
          }

          for(int i = 0; i < FLOAT_IDS.Length; i++)
          {
            floats[i] = mat.GetFloat(FLOAT_IDS[i]);
          }
        }

        /// <summary>
        /// Writes every stored value into the block, replacing any earlier value under the same id.
        /// </summary>
        public void GetIntoPropertyBlock(MaterialPropertyBlock pblock)
        {
          for(int i = 0; i < TEXTURE_IDS.Length; i++)
          {
            pblock.SetTexture(TEXTURE_IDS[i], textures[i]);
            pblock.SetVector(TEXTURE_ST_IDS[i], texture_scale_offsets[i]);
          }

          for(int i = 0; i < COLOR_IDS.Length; i++)
          {
            pblock.SetColor(COLOR_IDS[i], colors[i]);
          }

          for(int i = 0; i < FLOAT_IDS.Length; i++)
          {
            pblock.SetFloat(FLOAT_IDS[i], floats[i]);
          }
        }
      }

      /////////////////////////////////////////////////////////////////////////////


      public MeshRenderer m_renderer;
      /// <summary>
      /// Reused for every OverrideTV call; do_start seeds it from the renderer's existing block.
      /// </summary>
      public MaterialPropertyBlock m_pblock;
      /// <summary>
      /// False only when the material defines _AllowOverride with a value other than 1; such
      /// screens keep their own look and can only take the camera feed.
      /// </summary>
      public bool allow_override = true;
      
      public void OverrideTV(Texture cam_feed, Overrides overrides)
      {
        // Clearing first means the block holds only this frame's values, so a feed set last frame
        // is dropped, and the block copied from the renderer in do_start is discarded on the first
        // call.
        m_pblock.Clear();

        // only jumbotron uses the cam_feed
        // giving null will just fall back to whatever the jumbotron was using originally
        if(cam_feed != null)
        {
          m_pblock.SetTexture(TEXTURE3_ID, cam_feed);
        }

        if(allow_override)
        {
          overrides.GetIntoPropertyBlock(m_pblock);
        }

        m_renderer.SetPropertyBlock(m_pblock);
      }
    }


    /////////////////////////////////////////////////////////////////////////////


    private class CarSpoiler
    {
      public CarManager.CarBlender                            m_car_blender;
      public CarManager.CarBlender.CarPropertyBlockHandler    m_pblock_handler;

      public Mesh                                             m_mesh;
      public Transform                                        m_xform;
      public Material                                         m_material;
      /// <summary>
      /// The material's slot in sharedMaterials, used as the submesh index for the draw.
      /// </summary>
      public int                                              m_submesh_idx;
      /// <summary>
      /// World matrix from the previous frame, written by update_spoiler_motion_vectors_postdraw;
      /// it holds the default value until that first runs.
      /// </summary>
      public Matrix4x4                                        m_prev_xform;
    }


    /////////////////////////////////////////////////////////////////////////////
    // UPDATE THE FOCUS CAR VIEWPORT DATA
    /////////////////////////////////////////////////////////////////////////////


    private void update_focus_car(
      int viewport,
      int focus_car_idx
    )
    {
      // The car GameObject is found by index through the physics provider; the search below also
      // covers inactive children.
      DORNEMEXPhysXProvider phys = DORNEMEXPhysXProvider.GetGlobal();
      GameObject car_go = phys.GetCarGameObject(focus_car_idx);
      ViewportEffectData viewport_data = m_effect_data[viewport];

      CarManager.CarInstance focus_car = car_go.GetComponentInChildren<CarManager.CarInstance>(true);

      viewport_data.m_focus_car_instance = focus_car;

      // A null transform goes with a null instance, and update_hood_reflections returns early in
      // that case before reading the transform.
      if(focus_car != null)
      {
        viewport_data.m_focus_car_xform = focus_car.transform;
      }
      else
      {
        viewport_data.m_focus_car_xform = null;
      }
    }


    /////////////////////////////////////////////////////////////////////////////
    // TEMPORAL ANTIALIASING
    /////////////////////////////////////////////////////////////////////////////


    private RenderTexture get_prev_frame(int viewport)
    {
      ViewportEffectData data = m_effect_data[viewport];

      // Set after a camera change or reset, when the history belongs to a different view, so it is
      // skipped for one frame.
      if(data.m_reset_history)
      {
        return null;
      }

      // Any missing piece below also returns null. A null frame makes the jumbotron fall back to
      // its own texture and skips hood reflections.
      UnityEngine.Rendering.PostProcessing.PostProcessLayer post_process_layer = data.m_cam_postprocess_layer;
      if(post_process_layer == null)
      {
        return null;
      }

      UnityEngine.Rendering.PostProcessing.PostProcessRenderContext context = post_process_layer.GetContext();
      if(context == null)
      {
        return null;
      }
      
      if(!context.IsTemporalAntialiasingActive())
      {
        return null;
      }
      UnityEngine.Rendering.PostProcessing.TemporalAntialiasing taa = post_process_layer.temporalAntialiasing;
      return taa.GetPreviousFrame(context);
    }


    /// <summary>
    /// Also subscribed to TimeOfDayUpdateEvent; NIGHT picks the night material and any other value
    /// picks day.
    /// </summary>
    private void get_jumbotron_overrides(EventData.TimeOfDay tod)
    {
      Material override_mat = m_tv_screen_day_mat;
      if(tod == EventData.TimeOfDay.NIGHT)
      {
        override_mat = m_tv_screen_night_mat;
      }
      m_tv_screen_overrides.SetFromMaterial(override_mat);
    }


    /// <summary>
    /// Every screen gets the same feed and the same shared override values.
    /// </summary>
    private void update_jumbotron(RenderTexture prev_frame)
    {
      for(int i = 0; i < m_tv_screens.Count; i++)
      {
        m_tv_screens[i].OverrideTV(prev_frame, m_tv_screen_overrides);
      }
    }


    /////////////////////////////////////////////////////////////////////////////
    // HOOD REFLECTIONS
    /////////////////////////////////////////////////////////////////////////////


    private void update_hood_reflections(
      Camera cam,
      RenderTexture prev_frame,
      int viewport
    )
    {
      // With no previous frame nothing is recorded, and the buffer was already cleared in
      // update_viewport, so the hood shows no reflection this frame.
      if(prev_frame == null)
      {
        return;
      }

      ViewportEffectData data = m_effect_data[viewport];

      CarManager.CarInstance focus_car = data.m_focus_car_instance;
      if(focus_car == null)
      {
        return;
      }

      UnityEngine.Rendering.CommandBuffer cb = data.m_hood_reflections;

      // car properties
      CarManager.CarBlender car_blender = focus_car.GetCarBlender();

      CarManager.CarBlender.CarPropertyBlockHandler pblock_handler = 
        car_blender.GetCarPropertyBlockHandler(CarManager.CarLOD.LOD0);

      // The car's LOD0 property block is borrowed, filled for this draw, then cleared and handed
      // back to the blender.
      MaterialPropertyBlock pblock = pblock_handler.pblock;

      int hood_submesh;
      Material hood_shared_mat;
      Mesh hood_submesh_mesh = focus_car.GetHoodSubmesh(out hood_submesh, out hood_shared_mat);
      Matrix4x4 car_xform = data.m_focus_car_xform.localToWorldMatrix;

      // camera matrices
      Matrix4x4 cur_cam_xform = cam.worldToCameraMatrix;
      // The true argument gives the GPU projection for rendering into a render texture, matching
      // the previous-frame matrix below.
      Matrix4x4 cur_cam_proj = GL.GetGPUProjectionMatrix(cam.projectionMatrix, true);

      Matrix4x4 prev_cam_xform = data.m_previous_camera_xform;
      // The stored projection is the non-jittered one, so the previous-frame lookup is free of the
      // anti-aliasing jitter.
      Matrix4x4 prev_cam_proj = GL.GetGPUProjectionMatrix(data.m_previous_camera_projection, true);
      
      // pass in the prev frame's contribution
      {
        pblock.SetTexture("_MainTex", prev_frame);

        pblock.SetMatrix("_View", cur_cam_xform);
        // Projection times view, the usual order for a view-projection matrix.
        pblock.SetMatrix("_ViewProjection", cur_cam_proj * cur_cam_xform);

        // Inverse transpose of the previous world-to-camera matrix.
        pblock.SetMatrix("_PreviousWorldToCameraIT", prev_cam_xform.inverse.transpose);
        pblock.SetMatrix("_PreviousProjection", prev_cam_proj);
      }

      // set up the draw
      cb.DrawMesh(hood_submesh_mesh, car_xform, m_hood_reflection_mat,
        hood_submesh, HOOD_REFLECTIONS_PASS,
        pblock);

      // clear the pblock so we don't accidentally pollute it
      pblock.Clear();

      // tell the car blender to use the updated material
      car_blender.SetCarProperties(pblock_handler);
    }


    /////////////////////////////////////////////////////////////////////////////
    // SPOILER MOTION VECTORS
    /////////////////////////////////////////////////////////////////////////////


    private void update_spoiler_motion_vectors_predraw()
    {
      // One-time scan that waits until physics has started, then walks every car by index. The
      // flag is set even when no spoilers are found, so the scan never repeats.
      if(!m_spoilers_initialized && DORNEMEXGameMaster.GetGlobal().HasPhysicsStarted())
      {
        DORNEMEXPhysXProvider phys = DORNEMEXPhysXProvider.GetGlobal();

        int car_count = CarList.GetGlobal().Count();
        for(int car_idx = 0; car_idx < car_count; car_idx++)
        {
          GameObject car_go = phys.GetCarGameObject(car_idx);
          CarManager.CarBlender blender = car_go.GetComponentInChildren<CarManager.CarBlender>();
          if(blender == null)
          {
            continue;
          }

          // Four LOD levels are assumed, cast straight to CarLOD.
          for(int lod = 0; lod < 4; lod++)
          {
            CarManager.CarBlender.CarPropertyBlockHandler pblock_handler = 
              blender.GetCarPropertyBlockHandler((CarManager.CarLOD)lod);

            Renderer renderer = pblock_handler.renderer;

            GameObject rend_go = renderer.gameObject;
            Transform rend_xform = rend_go.transform;

            MeshFilter mesh_filter = rend_go.GetComponent<MeshFilter>();
            if(mesh_filter == null)
            {
              continue;
            }
            Mesh mesh = mesh_filter.sharedMesh;

            Material[] mats = renderer.sharedMaterials;
            for(int i = 0; i < mats.Length; i++)
            {
              // Each material slot that uses the spoiler shader becomes its own entry; empty slots
              // are skipped.
              if(mats[i] != null && mats[i].shader.name == SPOILER_SHADER_NAME)
              {
                m_car_spoilers.Add(new CarSpoiler{
                  m_car_blender = blender,
                  m_pblock_handler = pblock_handler,
                  m_mesh = mesh,
                  m_xform = rend_xform,
                  m_material = mats[i],
                  m_submesh_idx = i
                });
              }
            }
          }
        }

        m_spoilers_initialized = true;
      }
    }


    private void update_spoiler_motion_vectors_per_viewport(ViewportEffectData viewport_data)
    {
      UnityEngine.Rendering.CommandBuffer cb = viewport_data.m_spoiler_motion_vectors;
      Camera cam = viewport_data.m_camera;

      // Cleared before the motion-vector check, so the buffer stays empty for cameras that do not
      // render motion vectors.
      cb.Clear();
      if( (cam.depthTextureMode & DepthTextureMode.MotionVectors) == 0 )
      {
        return;
      }

      // Non-jittered so the spoiler's motion vectors carry no anti-aliasing jitter.
      Matrix4x4 non_jittered_cam_proj = GL.GetGPUProjectionMatrix(cam.nonJitteredProjectionMatrix, true);

      // Colour goes to the motion-vector target, with the camera target as depth.
      cb.SetRenderTarget(UnityEngine.Rendering.BuiltinRenderTextureType.MotionVectors, UnityEngine.Rendering.BuiltinRenderTextureType.CameraTarget);

      for(int i = 0; i < m_car_spoilers.Count; i++)
      {
        CarSpoiler spoiler = m_car_spoilers[i];
        Renderer spoiler_renderer = spoiler.m_pblock_handler.renderer;

        // Renderer.isVisible is true if any camera sees the renderer; hidden spoilers are skipped.
        if(!spoiler_renderer.isVisible)
        {
          continue;
        }

        CarManager.CarBlender blender = spoiler.m_car_blender;
        CarManager.CarBlender.CarPropertyBlockHandler pblock_handler = spoiler.m_pblock_handler;
        MaterialPropertyBlock pblock = pblock_handler.pblock;

        pblock.SetMatrix("_NonJitteredVP", non_jittered_cam_proj * cam.worldToCameraMatrix);
        pblock.SetMatrix("_PreviousVP", cam.previousViewProjectionMatrix); // the unity camera does tracking rather than velocity pass
        // Set by the previous frame's postdraw, so the shader sees last frame's placement.
        pblock.SetMatrix("_PreviousM", spoiler.m_prev_xform);

        Matrix4x4 spoiler_xform = spoiler.m_xform.localToWorldMatrix;
        cb.DrawMesh(spoiler.m_mesh, spoiler_xform, spoiler.m_material,
          spoiler.m_submesh_idx, SPOILER_MOTION_VECTOR_PASS,
          pblock);

        // clear the pblock so we don't accidentally pollute it
        pblock.Clear();

        // tell the car blender to use the updated material
        blender.SetCarProperties(pblock_handler);
      }
    }


    /// <summary>
    /// Runs after every viewport is drawn, so all viewports in a frame read the same previous
    /// matrix.
    /// </summary>
    private void update_spoiler_motion_vectors_postdraw()
    {
      // cache the prev xform frame by frame
      for(int i = 0; i < m_car_spoilers.Count; i++)
      {
        m_car_spoilers[i].m_prev_xform = m_car_spoilers[i].m_xform.localToWorldMatrix;
      }
    }


    /////////////////////////////////////////////////////////////////////////////
    // EVENT MAPPINGS
    /////////////////////////////////////////////////////////////////////////////


    private void update_viewport(int viewport)
    {
      DORNEMEXGameMaster game_master = DORNEMEXGameMaster.GetGlobal();
      ViewportEffectData viewport_data = m_effect_data[viewport];

      // Cleared every frame, so old reflection draws do not linger when hood reflections are off
      // or skipped.
      viewport_data.m_hood_reflections.Clear();

      if(viewport_data.m_focus_car_instance == null)
      {
        int focus_car = game_master.GetFocusCar(viewport);
        update_focus_car(viewport, focus_car);
      }

      Camera cam = viewport_data.m_camera;
      RenderTexture prev_frame = get_prev_frame(viewport);

      // jumbotron
      if(viewport == 0)
      {
        // Only viewport 0 drives the jumbotron. A null feed returns the screens to their own
        // texture while keeping the day or night overrides.
        if(ShowCameraFeedOnJumbotron())
        {
          update_jumbotron(prev_frame);
        }
        else
        {
          update_jumbotron(null);
        }
      }

      // hood reflections
      if(game_master.GetCameraProperties(viewport).UseDeluxeHoodReflections())
      {
        // Runs only for cameras whose properties ask for deluxe hood reflections.
        update_hood_reflections(cam, prev_frame, viewport);
      }

      // spoilers
      update_spoiler_motion_vectors_per_viewport(viewport_data);

      // cache prev frame cam data
      viewport_data.m_reset_history = false;
      // Stored after all drawing, so the next frame reads these as its previous camera.
      viewport_data.m_previous_camera_xform = cam.worldToCameraMatrix;
      viewport_data.m_previous_camera_projection = cam.nonJitteredProjectionMatrix;
    }


    private void on_camera_change(
      int viewport,
      Camera old_cam, Camera new_cam)
    {
      // The same two command buffers move from the old camera to the new one.
      ViewportEffectData viewport_data = m_effect_data[viewport];

      // hood reflections
      if(old_cam != null)
      {
        // Removed from the old camera before m_camera is reassigned, so no camera keeps stale
        // buffers.
        old_cam.RemoveCommandBuffer(CameraEvent.AfterReflections, viewport_data.m_hood_reflections);
        old_cam.RemoveCommandBuffer(CameraEvent.BeforeImageEffectsOpaque, viewport_data.m_spoiler_motion_vectors);
      }

      viewport_data.m_camera = new_cam;

      // temporal antialiasing
      viewport_data.m_cam_postprocess_layer = null;

      if(new_cam != null)
      {
        // May be null if the new camera has no post-process layer; get_prev_frame then returns
        // null.
        viewport_data.m_cam_postprocess_layer = new_cam.GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessLayer>();

        new_cam.AddCommandBuffer(CameraEvent.AfterReflections, viewport_data.m_hood_reflections);
        new_cam.AddCommandBuffer(CameraEvent.BeforeImageEffectsOpaque, viewport_data.m_spoiler_motion_vectors);
      }

      // The new camera's history does not match the stored matrices, so temporal data is reset.
      ResetTemporalEffects(viewport);
    }


    /// <summary>
    /// The event passes the car first and the viewport second; update_focus_car takes them in the
    /// opposite order.
    /// </summary>
    private void on_focus_car_changed(
      int focus_car,
      int viewport)
    {
      update_focus_car(viewport, focus_car);
    }


    private void do_update()
    {
      update_spoiler_motion_vectors_predraw();

      // The viewport pass is skipped when no game master exists, but spoiler init and postdraw
      // still run.
      DORNEMEXGameMaster globalGameMaster = DORNEMEXGameMaster.TryGlobal();

      if(globalGameMaster != null)
      {
        int max_viewports = globalGameMaster.GetMaxViewports();
        // m_effect_data has two entries, so this loop depends on max_viewports being at most two.
        for(int i = 0; i < max_viewports; i++)
        {
          update_viewport(i);
        }
      }

      update_spoiler_motion_vectors_postdraw();
    }


    /////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////


    private static void update_fov_factor_for_light_billboards(Camera cam)
    {
      // for static shaders
      // FOV_Factor is the length of one pixel at 1 unit away from the camera.
      // We use it in the light billboards so they remain a constant size irregardless of distance.

      float precalculated_factor = 2f * Mathf.Tan(0.008726646f*cam.fieldOfView);

      // For a fieldOfView of 60, the tangent argument is about 0.5236, the tangent about 0.5774
      // and the factor about 1.1547. Each camera overwrites the global just before it renders.
      Shader.SetGlobalFloat("_FovFactor",precalculated_factor);
    }


    private void do_start()
    {
      // Reached through the relay's e_OnStart, which this object restricts until load_resources
      // sets m_allow_messages, so the screen materials read below have had their load requests
      // finish.
      var game_master = DORNEMEXGameMaster.GetGlobal();
      game_master.FocusCarChangedEvent += on_focus_car_changed;

      RaceCameraPackage camera_package = RaceCameraPackage.Instance;
      camera_package.CameraObjectChangedEvent += on_camera_change;

      // Passing null as the old camera attaches the buffers to each starting camera and resets its
      // temporal data.
      for(int i = 0; i < 2; i++)
      {
        on_camera_change(i, null, camera_package.GetCamera(i));
      }

      // for non project builds, we need to import the assets from outside the runtime
      // we do this here because we're fairly sure it the level is loaded at this point

      if(!Globals.AppManager.AppRunModeIsGameProject())
      {
        // Outside the game project, exported objects are imported first so the TrackMain lookup
        // below can find them.
        var assetbundle_importer = new DORNEMEX.Utility.AssetBundles.AssetBundleObjectImporter();
        assetbundle_importer.FindExportedObjs();
      }

      // scan the track for renderers with the tv shader
      GameObject track_go = Utility.AssetBundles.AssetBundleObjectImporter.GetObject<GameObject>("TrackMain");
      // The search includes inactive children, so screens that are turned off at start are also
      // found.
      MeshRenderer[] renderers = track_go.GetComponentsInChildren<MeshRenderer>(true);

      foreach(MeshRenderer rend in renderers)
      {
        foreach(Material mat in rend.sharedMaterials)
        {
          if(mat == null)
              continue;
          if(mat.shader.name != TV_SHADER_NAME)
              continue;

          // -1 makes the material use its shader's queue; it is set on the shared material, so
          // every renderer using it is affected.
          mat.renderQueue = -1;

          MaterialPropertyBlock pblock = new MaterialPropertyBlock();
          // Seeds the screen's block with whatever the renderer already had.
          rend.GetPropertyBlock(pblock);

          TVCrossfader screen = new TVCrossfader();
          screen.m_renderer = rend;
          screen.m_pblock = pblock;
          // A renderer with several TV-shader materials adds one screen per material.
          screen.allow_override = (!mat.HasProperty("_AllowOverride")) || Mathf.Approximately(mat.GetFloat("_AllowOverride"), 1f);

          m_tv_screens.Add(screen);
        }
      }

      // default to flexible TV
      m_debug_show_logos = false;

      // time of day
      m_tv_screen_overrides = new TVCrossfader.Overrides();
      TimeOfDayToggle tod_toggle = TimeOfDayToggle.GetGlobal();
      // Applies the current time of day once, then follows later changes through the event.
      get_jumbotron_overrides(tod_toggle.GetCurrentTimeOfDay());
      tod_toggle.TimeOfDayUpdateEvent += get_jumbotron_overrides;
    }


    /////////////////////////////////////////////////////////////////////////////


    private System.Collections.IEnumerator load_resources()
    {
      // Loads run one after another, each awaited; a missing asset leaves its field null through
      // the as cast.
      var req = Resources.LoadAsync<Material>(HOOD_REFLECTION_MAT_PATH);
      yield return req;
      m_hood_reflection_mat = req.asset as Material;

      req = Resources.LoadAsync<Material>(TV_SCREEN_DAY_MAT_PATH);
      yield return req;
      m_tv_screen_day_mat = req.asset as Material;

      req = Resources.LoadAsync<Material>(TV_SCREEN_NIGHT_MAT_PATH);
      yield return req;
      m_tv_screen_night_mat = req.asset as Material;

      // From here MessagesAreAllowed returns true and the relay may deliver start and update
      // messages.
      m_allow_messages = true;
    }


    /////////////////////////////////////////////////////////////////////////////
    // DORNEMEX LIFECYCLE
    /////////////////////////////////////////////////////////////////////////////


    protected override void Awake()
    {
      base.Awake();

      gameObject.name = "AtTrackEffects";

      // defines a global property that we need to multiply by distance so screen size is constant
      Camera.onPreRender += update_fov_factor_for_light_billboards;

      // restrict the DORNEMEXRaceMessageRelayer message pump
      Util.Ignore(DORNEMEXRaceMessageRelayer.Instance);
      // This object's MessagesAreAllowed answer is what the relay consults for its message pump.
      DORNEMEXRaceMessageRelayer.TryAddRestrictor(this);

      // effect data 1 per viewport
      m_effect_data = new ViewportEffectData[2];

      // enumeration collections
      m_tv_screens = new List<TVCrossfader>();
      m_car_spoilers = new List<CarSpoiler>();

      // command buffers
      for(int i = 0; i < m_effect_data.Length; i++)
      {
        // One record per viewport, each with its own pair of command buffers, reused for the life
        // of this object.
        var data = new ViewportEffectData();
        m_effect_data[i] = data;

        // command buffer
        var hood_reflections_cb = new UnityEngine.Rendering.CommandBuffer
        {
          name = "Hood Reflections"
        };
        data.m_hood_reflections = hood_reflections_cb;

        // motion vectors
        var spoiler_motion_vectors_cb = new UnityEngine.Rendering.CommandBuffer
        {
          name = "Spoiler Motion Vectors"
        };
        data.m_spoiler_motion_vectors = spoiler_motion_vectors_cb;
      }

      // load
      StartCoroutine( load_resources() );

      // late update - for reflections
      DORNEMEXRaceMessageRelayer.Instance.e_OnStart += do_start;
      // do_update is hooked to the relay's late update, after cameras and cars have moved for the
      // frame.
      DORNEMEXRaceMessageRelayer.Instance.e_OnLateUpdate += do_update;
    }


    protected override void OnDestroy()
    {
      // Camera.onPreRender is static, so it is unhooked here to stop it calling into a destroyed
      // object.
      Camera.onPreRender -= update_fov_factor_for_light_billboards;
      base.OnDestroy();
    }


    /////////////////////////////////////////////////////////////////////////////
    // METHODS
    /////////////////////////////////////////////////////////////////////////////


    public bool ShowCameraFeedOnJumbotron()
    {
      // The debug flag is forced off in do_start, so normally only an active landing cutscene
      // hides the feed.
      if(m_debug_show_logos)
      {
        return false;
      }

      // if CutScene doesn't exist, show feed
      if(!CutSceneManager.isInstantiated)
      {
        return true;
      }

      // if CutScene isn't active, show feed
      if(!CutSceneManager.Instance.CutSceneIsActive())
      {
        return true;
      }

      var cutscene_overlay = Overlay.CutSceneOverlay.TryGlobal();
      return cutscene_overlay == null || cutscene_overlay.GetCutSceneType() != Overlay.CutSceneOverlay.CutSceneType.LANDING;
    }
    
    public void ResetTemporalEffects(int viewport)
    {
      ViewportEffectData data = m_effect_data[viewport];
      // The Unity object check is false both for a missing layer and for a destroyed one.
      if(data.m_cam_postprocess_layer)
      {
        data.m_cam_postprocess_layer.ResetHistory();
      }
      data.m_reset_history = true;
    }


    /// <summary>
    /// Explicit interface member used by the relay to gate messages until materials are loaded.
    /// </summary>
    bool DORNEMEX.TrackSupport.IMGIRaceMessageRelayRestrictor.MessagesAreAllowed()
    {
      return m_allow_messages;
    }


  }
}
