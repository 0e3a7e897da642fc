/*
 * Moves the object out and back along its starting forward direction in an endless loop, turning
 * it 180 degrees at each end. Start caches the starting pose. Each Update advances a looping clock
 * and rebuilds position and yaw from that cached pose, so nothing builds up from frame to frame.
 * Both motions come from pairs of eased ramps combined with Min.
 */
using UnityEngine;

public class BlimpFlying : MonoBehaviour
{

  [SerializeField]
  private float DISTANCE_WE_COVER = 800f;
  /// <summary>
  /// Length in seconds of each 180-degree turn, centered on the moment the object reaches either
  /// end of its run.
  /// </summary>
  private float TIME_IT_TAKES_TO_ROTATE = 10f;
    
  private Vector3 starting_pos;
  private Vector3 starting_rotation;
  private Vector3 starting_forward_vector;
  private float   time_in_anim;



  // Use this for initialization
  private void Start()
  {
    starting_pos = transform.position;
    starting_rotation = transform.eulerAngles;

    // Cached once so the yaw applied later cannot change the travel direction; the return leg runs
    // back along this same line.
    starting_forward_vector = transform.forward.normalized;

    time_in_anim = 0f;
  }

  // Update is called once per frame
  private void Update()
  {
    // The distance value doubles as the loop length in seconds: 800 gives a 400 s loop, with the
    // far end reached at 200 s.
    float total_anim_time = ( DISTANCE_WE_COVER * 0.5f );
        
    float turn_back_around_time = total_anim_time * 0.5f;

    var new_position = starting_pos;
    var new_rotation = starting_rotation;

    time_in_anim += Time.deltaTime;
    // Subtracting instead of zeroing keeps the leftover time, so the loop does not drift.
    if ( time_in_anim > total_anim_time ) { time_in_anim -= total_anim_time; }


    // ## Position ## //

    // segment 1 progress
    // segment 2 progress
    float f_segment_1_progress = interpolate( 0, DISTANCE_WE_COVER, 0, turn_back_around_time, time_in_anim );
    // Before 200 s the second ramp is still clamped at 800, so Min picks the rising first ramp.
    // After 200 s the first ramp sits at 800, so Min picks the falling second ramp, giving 0 to
    // 800 and back.
    float f_segment_2_progress = interpolate( DISTANCE_WE_COVER, 0, turn_back_around_time, total_anim_time, time_in_anim );

    new_position += starting_forward_vector * DORNEMEXMath.Min( f_segment_1_progress, f_segment_2_progress );
        
    transform.position = new_position;

    // ## Rotation ## //

    // segment 1 progress
    // segment 2 progress
    float time_for_rotation = DORNEMEXMath.Mod( time_in_anim + total_anim_time - TIME_IT_TAKES_TO_ROTATE * 0.5f, total_anim_time );
    // The clock is shifted back by half the turn time. With 10 s, the first ramp spans real time
    // 195 to 205 around the far end, and the second spans 395 to 5 across the loop wrap. Adding
    // total_anim_time keeps the shifted value from going negative.
    float f_segment_1_prog_rot = interpolate( 0, 180, turn_back_around_time - TIME_IT_TAKES_TO_ROTATE, turn_back_around_time, time_for_rotation );
    float f_segment_2_prog_rot = interpolate( 180, 0, total_anim_time - TIME_IT_TAKES_TO_ROTATE, total_anim_time, time_for_rotation );

    // Each ramp holds its end value outside its window, so Min yields 0 on the outbound leg and
    // 180 on the return.
    new_rotation.y += DORNEMEXMath.Min( f_segment_1_prog_rot, f_segment_2_prog_rot );

    transform.eulerAngles = new_rotation;

  }

  /// <summary>
  /// Maps t from start_t..end_t onto 0..1, clamps it, eases it with SmoothStep, then scales it into
  /// min..max; min may exceed max for a falling ramp. For example, 0..800 over 0..200 at t = 100
  /// gives 400.
  /// </summary>
  private float interpolate( float min, float max, float start_t, float end_t, float t )
  {
    const float	SETUP_INTERPBOUND_MIN=(0.0f);
    const float	SETUP_INTERPBOUND_MAX=(1.0f);
    return ( max - min ) * Mathf.SmoothStep( SETUP_INTERPBOUND_MIN, SETUP_INTERPBOUND_MAX, DORNEMEXMath.Bound( ( t - start_t ) / ( end_t - start_t), SETUP_INTERPBOUND_MIN, SETUP_INTERPBOUND_MAX ) ) + min;
  }


}
