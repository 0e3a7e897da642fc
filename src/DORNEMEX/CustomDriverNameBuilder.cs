using System.Collections;
using DORNEMEX.CarManager;
using DORNEMEX.GameState;
using DORNEMEX.Utility;
using DORNEMEX.Types;
using TMPro;
using UnityEngine;

namespace DORNEMEX {
  /// <summary>
  /// This class serves as a helper for creating custom driver names on the player's
  /// car. It does this through the use of a render texture and a texture created at runtime
  ///
  /// Once created, the car name prefabs are parented onto the car xform.
  /// the text mesh is rendered into a render texture, then into a staging texture.
  /// we then compress the staging texture and move it into the final texture, used
  /// by a material on the name plane
  /// </summary>
  public class CustomDriverNameBuilder : MonoSingleton<CustomDriverNameBuilder> {
    private const string NAME_OBJECT_NAME = "CustomDriverNamePanel";

    [Header("List prefabs in order: Ford, Chevy, Toyota")]
    [SerializeField] private GameObject[] m_cup_prefabs;
    [SerializeField] private GameObject[] m_xfinity_prefabs;
    [SerializeField] private GameObject[] m_truck_prefabs;
    [SerializeField] private RenderTexture m_target_rt;
    [SerializeField] private Camera m_camera;
    [SerializeField] private TextMeshPro m_text_mesh;

    private int m_car_layer;
    private string m_name = null;
    private Texture2D m_name_texture = null;

    /// <summary>
    /// Get layers and setup a few bits
    /// </summary>
    protected override void Awake() {
      base.Awake();

      m_car_layer = LayerMask.NameToLayer("CarGfxPrefab");
      // Disabled so Unity never renders it by itself. It only draws when render_into_tex2d calls
      // Render.
      m_camera.enabled = false; // we manually render the camera to avoid poluting the global active renter target
      m_camera.depthTextureMode = DepthTextureMode.None; // turn off expensive texture that wont be used

      // texture to be used as a mask, in future sessions
      m_name_texture = new Texture2D(
        m_target_rt.width, m_target_rt.height,
        TextureFormat.DXT1,
        true, // generate mip maps
        true); // linear color space

      // Kept inactive until a name update needs the text mesh drawn.
      gameObject.SetActive(false); // hide
    }

    /// <summary>
    /// clean up texture
    /// </summary>
    protected override void OnDestroy() {
      if (m_name_texture != null) {
        Destroy(m_name_texture);
        m_name_texture = null;
      }
      base.OnDestroy();
    }

    /// <summary>
    /// This function bypasses the renderer and directly renders a camera into a texture2d
    /// bypassing the use of grabPass at a much reduced cost
    /// </summary>
    /// <param name="cam"></param>
    /// <param name="tex"></param>
    private static void render_into_tex2d(Camera cam, Texture2D tex) {
      // ReadPixels reads from RenderTexture.active, so the camera's target is made active and the
      // previous target is restored afterwards. The texture must be at least the render texture's
      // size.
      RenderTexture last_rt = RenderTexture.active;
      RenderTexture cam_rt = cam.targetTexture;

      RenderTexture.active = cam_rt;
      cam.Render(); // render scene into target texture
      tex.ReadPixels(new Rect(0, 0, cam_rt.width, cam_rt.height), 0, 0); // view rendered to target texture
      tex.Apply();
      RenderTexture.active = last_rt;
    }

    /// <summary>
    /// This function is a coroutine and spreads the rendering over several frames
    ///
    /// The system works as follow:
    /// 1. grab the driver's name from the persona list (for career) or from the player name
    /// 2. update the text mesh
    /// 3. render the camera into a texture to view the latest mesh update
    /// 4. compress the staging texture
    /// 5. move the compressed texture, so only 1 GPU texture exists
    /// 6. delocate the staging texture and the renderTexture
    /// </summary>
    /// <returns></returns>
    public IEnumerator MaybeUpdateDriverName() {
      // 1 and 2.
      {
        string name;
        if (GSProxy.gameState.GetCareerProgress() != null) {
          var player_list = GSProxy.gameState.GetGameDataProvider().personaList;
          var persona = player_list.GetById(PersonaId.CAREER_PERSONA_ID);
          name = persona.lastName;
        } else {
          name = GSProxy.GetPlayerName(0);
        }

        // m_name starts as null, so the first call always renders. Later calls exit early when the
        // name has not changed.
        if (m_name != null) {
          // do we really need an update?
          if (m_name == name) {
            yield break;
          }
        }
        m_name = name;

        // set active so we render it for just 1 frame
        gameObject.SetActive(true);
        // The render texture is created only for this update and released in step 6.
        m_target_rt.Create();

        // update the text and make sure the component earns a chance to regenerate the mesh
        m_text_mesh.text = name;
        // TextMeshPro rebuilds its mesh on the next frame. Rendering before that would capture the
        // old text.
        yield return null; // wait 1 frame
      }

      // RGB24 with mips and linear, matching m_name_texture, so that Compress turns it into DXT1
      // that CopyTexture will accept.
      Texture2D staging = new Texture2D(
        m_target_rt.width, m_target_rt.height,
        TextureFormat.RGB24,
        true,
        true);

      // 3.
      render_into_tex2d(m_camera, staging);

      // yield for a frame
      yield return null;

      // 4.
      staging.Compress(true); // highQuality

      // yield for a frame
      yield return null;

      // 5.
      Graphics.CopyTexture(staging, m_name_texture);

      // yield for a frame
      yield return null;

      // 6.
      Destroy(staging);

      // yield for a frame
      yield return null;
      m_target_rt.Release();

      // yield for a frame
      yield return null;
      gameObject.SetActive(false); // hide this
      // yield for a frame
      yield return null;
    }

    /// <summary>
    /// This function creates/filters the wrapper prefab and parents it to the car's xform
    /// </summary>
    /// <param name="car_xform"></param>
    /// <param name="league"> if the league is a dirt league, then we return null. Use coroutines to set the names</param>
    /// <param name="model"></param>
    public GameObject CreateAndPositionCustomCarName(Transform car_xform, LeagueType league, CarModel model) {
      GameObject[] prefab_array = null;

      switch (league) {
        case LeagueType.CUP: {
          prefab_array = m_cup_prefabs;
          break;
        }
        case LeagueType.XFINITY: {
          prefab_array = m_xfinity_prefabs;
          break;
        }
        case LeagueType.TRUCK: {
          prefab_array = m_truck_prefabs;
          break;
        }
        case LeagueType.DIRT: {
          return null;
        }
        default: {
          return null;
        }
      }

      // The model value is used directly as an index, so the prefab arrays must follow the
      // CarModel order given in the header.
      var prefab = prefab_array[(int)model];
      GameObject name_instance = Instantiate(prefab);
      // GetExistingCustomCarName finds the panel by this exact name.
      name_instance.name = NAME_OBJECT_NAME; // used for searching
      name_instance.layer = m_car_layer;
      var meshrenderer = name_instance.GetComponent<MeshRenderer>();
      meshrenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

      var texture_swapper = name_instance.AddComponent<TextureSwapper>();
      // All panels share m_name_texture rather than a copy, so it must outlive them. OnDestroy
      // destroys it.
      texture_swapper.SetTexture("Custom_DriverName_Decal", m_name_texture);

      // attach to the car's xform.
      var name_xform = name_instance.transform;
      // worldPositionStays=false keeps the prefab's local offset relative to the car.
      name_xform.SetParent(car_xform, false);

      return name_instance;
    }

    /// <summary>
    /// used to check for an existing child of the car xform that is the panel
    /// name object. This is used to avoid deleting and recreating it.
    /// </summary>
    /// <param name="car_xform"></param>
    /// <returns></returns>
    public static GameObject GetExistingCustomCarName(Transform car_xform) {
      // Transform.Find without a path only searches direct children of car_xform.
      var name_instance = car_xform.Find(NAME_OBJECT_NAME);
      if (name_instance != null) {
        return name_instance.gameObject;
      }
      return null;
    }
  }
}
