/*
 * Drives a character model in the character editor. The Set methods store the head, body,
 * accessory objects and material manager, and SetEditInstanceManager stores the instance manager
 * and caches the Animator and its trigger hashes. UpdateCharacter bundles those references with a
 * CharacterState and hands them to the instance manager. Head turns are delayed: TurnHeadSide and
 * TurnHeadFront arm a countdown that Update runs down, and when it expires every trigger is reset
 * before the new one is set. SetEditInstanceManager has to run before UpdateCharacter,
 * IntroAnimation or any head turn, because they use what it stores.
 */
using System.Collections.Generic;
using DORNEMEX.Utility;
using UnityEngine;

namespace DORNEMEX.CharacterManager {
  public class CharacterEditInstance : MonoBehaviour, ICharacterEditInstance {
    // ICharacterEditInstance interface
    void ICharacterEditInstance.Hide() {
      gameObject.SetActive( false );
    }
    void ICharacterEditInstance.Show() {
      gameObject.SetActive( true );
    }

    void ICharacterEditInstance.UpdateCharacter( CharacterState character_state ) {
      // Fields are passed as they stand, so any Set method not yet called leaves its field null in
      // the params.
      UpdateCharacterParams update_params = new UpdateCharacterParams();

      update_params.characterState = character_state;
      update_params.materialManager = m_material_manager;
      update_params.head = m_head;
      update_params.hair = m_hair;
      update_params.body = m_body;
      update_params.hat = m_hat;
      update_params.glasses = m_glasses;
      update_params.eyelid_shadows = m_eyelid_shadows;
      update_params.animator = m_animator;

      m_character_instance_manager.UpdateCharacter(update_params);
    }

    // components setup
    public void SetMaterialManager( MaterialManager<SkinnedMeshRenderer> material_manager ) {
      m_material_manager = material_manager;
    }
    public void SetHead( GameObject head ) {
      m_head = head;
    }
    public void SetHair( GameObject[] hair ) {
      m_hair = hair;
    }
    public void SetBody( GameObject body ) {
      m_body = body;
    }
    public void SetHat( GameObject[] hat ) {
      m_hat = hat;
    }
    public void SetGlasses( GameObject[] glasses ) {
      m_glasses = glasses;
    }
    public void SetEyelidShadows( GameObject[] eyelid_shadows ) {
      m_eyelid_shadows = eyelid_shadows;
    }

    // setup for CharacterEditManager
    public void SetEditInstanceManager( ICharacterInstanceManager character_instance_manager ) {
      m_character_instance_manager = character_instance_manager;
      // Expects an Animator on this same GameObject, because the loop below reads its parameters
      // straight away.
      m_animator = gameObject.GetComponent<Animator>();

      // Clearing first keeps a repeated call from adding duplicate hashes. Only Trigger parameters
      // are kept, so clear_cam_animator_triggers resets exactly those.
      m_animator_triggers.Clear();
      for ( int i = 0; i < m_animator.parameterCount; i++ ) {
        if ( m_animator.parameters[i].type == AnimatorControllerParameterType.Trigger ) {
          m_animator_triggers.Add( m_animator.parameters[i].nameHash );
        }
      }
      // Drops any head turn still pending from an earlier setup.
      m_delay_turn_side = 0.0f;
      m_delay_turn_front = 0.0f;
    }

    public int GetHatCount() {
      return m_hat.Length;
    }
    public int GetGlassesCount() {
      return m_glasses.Length;
    }
    /// <summary>
    /// Unlike hats and glasses, the lens count comes from CharacterManager's option table, not from
    /// an array on this instance.
    /// </summary>
    public int GetLensesCount() {
      return CharacterManager.GetOptionCount( MatMainAndSubCategory.MSC_LENSES_STYLE );
    }

    ////////////////////////////////////////////////////////////////////////

    private GameObject[] m_hair;
    private GameObject[] m_hat;
    private GameObject[] m_eyelid_shadows;
    private GameObject m_head;
    private GameObject m_body;
    private GameObject[] m_glasses;
    private MaterialManager<SkinnedMeshRenderer> m_material_manager;
    private ICharacterInstanceManager m_character_instance_manager;

    const int HEAD_TURN_LAYER = 0;
    const float TURN_HEAD_DELAY = 0.2f;
    const string TRIGGER_TURN_HEAD_SIDE = "HeadTurn_L";
    const string TRIGGER_TURN_HEAD_FRONT = "HeadTurn_R";

    private Animator m_animator;
    private bool m_head_is_forward = true;
    private float m_delay_turn_side;
    private float m_delay_turn_front;
    private List<int> m_animator_triggers = new List<int>();

    /// <summary>
    /// Arming one countdown zeroes the other, so only the latest request fires. For example,
    /// TurnHeadSide followed by TurnHeadFront within 0.2 s leaves only the front turn.
    /// </summary>
    void ICharacterEditInstance.TurnHeadSide() {
      m_delay_turn_side = TURN_HEAD_DELAY;
      m_delay_turn_front = 0.0f;
    }
    void ICharacterEditInstance.TurnHeadFront() {
      m_delay_turn_side = 0.0f;
      m_delay_turn_front = TURN_HEAD_DELAY;
    }
    void ICharacterEditInstance.IntroAnimation() {
      // Animator.Play takes a normalized time as its third argument, so the clip starts a fifth of
      // the way in, not 0.2 seconds in.
      m_animator.Play( "CharacterCreator_HeadTurnR", HEAD_TURN_LAYER, TURN_HEAD_DELAY );
    }

    bool ICharacterEditInstance.isHeadForward() { return m_head_is_forward; }

    /// <summary>
    /// Any trigger that was set but not yet consumed is cleared, so it can't fire after the new
    /// one.
    /// </summary>
    void clear_cam_animator_triggers() {
      if ( m_animator != null ) {
        for ( int i = 0; i < m_animator_triggers.Count; i++ ) {
          m_animator.ResetTrigger( m_animator_triggers[i] );
        }
      }
    }

    void turn_immediate( string trigger_name, bool head_is_forward ) {
      clear_cam_animator_triggers();
      // The flag records the requested pose as soon as the trigger is set, before the animation
      // has played.
      m_head_is_forward = head_is_forward;
      m_animator.SetTrigger( trigger_name );
    }

    GameObject ICharacterEditInstance.GetGameObject() { return gameObject; }

    void OnDestroy() {
      m_material_manager.DestroyMaterials();
      Resources.UnloadUnusedAssets();
    }

    void Update() {
      // At 60 fps each frame takes about 0.0167 s off, so a 0.2 s delay fires around the twelfth
      // frame. On expiry both countdowns are zeroed.
      if ( m_delay_turn_side > 0.0f ) {
        m_delay_turn_side -= Time.deltaTime;
        if ( m_delay_turn_side <= 0.0f ) {
          m_delay_turn_side = 0.0f;
          m_delay_turn_front = 0.0f;
          turn_immediate( TRIGGER_TURN_HEAD_SIDE, false );
        }
      }
      if ( m_delay_turn_front > 0.0f ) {
        m_delay_turn_front -= Time.deltaTime;
        if ( m_delay_turn_front <= 0.0f ) {
          m_delay_turn_side = 0.0f;
          m_delay_turn_front = 0.0f;
          turn_immediate( TRIGGER_TURN_HEAD_FRONT, true );
        }
      }
    }
  }
}
