using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DORNEMEX;
using DORNEMEX.Pitboxes;
using DORNEMEX.TrackSupport;
using DORNEMEX.Types;
using UnityEngine;
using DORNEMEX.Globals;
using NHostData;
using PhysType;
using PitAnim;

/// <summary>
/// Places one pitbox per non-pace car along the pit wall and skins its banner with the driver
/// texture. Player cars also get an animation attach point, and a PitAnimController is spawned when
/// a player enters the pit stall.
/// </summary>
public class DORNEMEXPitboxController : MonoSingleton<DORNEMEXPitboxController>
{
    private const string WALL_MAT_NAME = "PIT_WALL_BANNER_PRIMARY";
    private const float OFFSET_FROM_WALL = -3.25f;

    IPitboxGraphicalObjectCreator m_goc = null;
    IPitStallProvider m_psp = null;
    DORNEMEXPitboxDrawer m_drawer = new DORNEMEXPitboxDrawer();
    GameObject[] m_anim_attach;
    Vector3[] m_pit_stalls;
    PitAnimController[] m_anim_controllers;

    const float MAX_ROTATIONAL_NOISE = 2.0f;
    const float MAX_OFFSET_NOISE = 0.25f;

    public void Init(IPitboxGraphicalObjectCreator goc, NHostData.IPitStallProvider psp)
    {
        m_goc = goc;
        m_psp = psp;
    }

    // prevent animation over top of race leader because of pile up during start
    public static bool IsPlayingTasksAnimation(int player_idx)
    {
        // This is not a player. Ideally PitAnimController instances should be on the AI too.
        if (player_idx >= Instance.m_anim_controllers.Length)
        {
            return false;
        }

        PitAnimController pac = Instance.m_anim_controllers[player_idx];
        if (pac == null)
        { return false; }
        return pac.IsPlayingTasksAnimation();
    }

    void Start()
    {
        // Outside the game project nothing is placed and the update is never registered.
        if (AppManager.AppRunModeIsGameProject() == false)
        { return; }

        // register for the race update event
        DORNEMEXRaceMessageRelayer gl_mrr = DORNEMEXRaceMessageRelayer.Instance;
        gl_mrr.e_OnUpdate += do_update;

        // initialize graphical objects
        CarList car_list = CarList.GetGlobal();
        DORNEMEXPitStalls pit_stalls_ = DORNEMEXUtil.FindObjectComponent<DORNEMEXPitStalls>("PitStalls", DORNEMEXUtil.FindObjectComponentVerbosity.WARN_ON_MISSING_OBJECTS);
        if (pit_stalls_ == null)
        {
            m_anim_attach = new GameObject[0];
            m_pit_stalls = new Vector3[0];
            m_anim_controllers = new PitAnimController[0];
            return;
        }
        ReadOnlyCollection<DORNEMEXPitStalls.PitStall> raster_pit_stall_list = pit_stalls_.GetSortedPitStallList();
        List<GameObject> anim_attach_list = new List<GameObject>();
        List<Vector3> pit_stall_list = new List<Vector3>();

        m_drawer.SetPitboxGraphicalObjectCreator(m_goc);

        for (int i = 0; i < car_list.Count(); i++)
        {
            // The pace car gets no pitbox, banner or attach point.
            if (car_list[i].car_type == CarType.PACE_CAR) { continue; }

            // jump to the correct stall for this car based on the car number
            int pit_stall = m_psp.GetStallForCar(i);
            // The stall comes from the provider by car index, not from the order of the sorted
            // list.
            DORNEMEXPitStalls.PitStall ps = raster_pit_stall_list[pit_stall];

            // initialize and set a position and rotation
            GameObject pitwall_banner_object = ps.pitwall_banner;
            if (pitwall_banner_object == null)
            {
                // Break, not continue: once a stall has no banner, no later car is placed either.
                break;
            }

            // set the intial position from the pitwall banner
            Vector3 test_pos = pitwall_banner_object.transform.position;

            // Starts half a unit to the banner's left and one unit up, so the 20 unit downward ray
            // begins above the wall.
            test_pos += pitwall_banner_object.transform.right * -0.5f;
            test_pos.y += 1.0f;

            // get a position on the pit wall hint
            Vector3 ray_dir = Vector3.down;
            Ray ray = new Ray(test_pos, ray_dir);

            RaycastHit hit;
            Physics.Raycast(ray, out hit, 20.0f);

            // flatten the final Y location
            float hack_pos_y = hit.point.y;
            test_pos = hit.point;
            test_pos += pitwall_banner_object.transform.right * -1.0f * (OFFSET_FROM_WALL - UnityEngine.Random.Range(0, MAX_OFFSET_NOISE));

            // set the direction of the pit wall
            Vector3 euler_rotation = pitwall_banner_object.transform.rotation.eulerAngles;
            euler_rotation.x = 0;
            euler_rotation.z = 0;

            // align with the normal
            euler_rotation += new Vector3(0, -90 + (UnityEngine.Random.Range(-MAX_ROTATIONAL_NOISE, MAX_ROTATIONAL_NOISE)), 0);

            // make the rotation quaternion
            Quaternion rotation = Quaternion.identity;
            rotation.eulerAngles = euler_rotation;

            // The box is tilted to the hit surface's normal, then turned by the yaw above.
            Matrix4x4 transform = up_vector_to_matrix(hit.normal, test_pos, rotation);
            m_drawer.AddPitbox(m_goc.GetPitboxGraphics(i), transform);

            // set the pitwall banner
            set_pitwall_texture(pitwall_banner_object, i);

            // create initial attach point for the animation.
            // create a child gameobject and attact it to the banner and position it correctly based on
            // attributes of the banner.
            if (DORNEMEXGameMaster.GetGlobal().IsPlayerCar(i))
            {
                // create new gameobject; place it and set name
                ITrackInfo trackinfo = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track;
                bool mirror_pitbang = trackinfo.mirrorPitBoxes;
                GameObject attach = new GameObject();
                attach.name = "PITANIM_ATTACH";

                // set the parent to the pitbanner as it inherits the movements
                // of that object
                attach.transform.SetParent(pitwall_banner_object.transform);

                // initial local position; face the proper direction
                attach.transform.localPosition = Vector3.zero;
                attach.transform.localRotation = Quaternion.identity;
                // Mirrored tracks keep the banner's orientation; otherwise the attach point is
                // turned 180 degrees.
                attach.transform.Rotate(new Vector3(0, mirror_pitbang ? 0 : -180, 0));

                // rotate to allign with the terrain
                attach.transform.rotation *= Quaternion.FromToRotation(attach.transform.up, hit.normal);

                Vector3 attach_position = attach.transform.position;
                attach_position.y = hack_pos_y;

                // move for the missing member of the pit stall
                attach_position += (mirror_pitbang ? -1.0f : 1.0f) * attach.transform.right * 3.621f;
                attach.transform.position = attach_position;
                anim_attach_list.Add(attach);
                // Both lists grow together, so an attach point and its stall share an index.
                pit_stall_list.Add(ps.position);
            }
        }

        // save out the attach points
        m_anim_attach = anim_attach_list.ToArray();
        m_pit_stalls = pit_stall_list.ToArray();
        // One slot per attach point; it stays null until that player enters the pit stall.
        m_anim_controllers = new PitAnimController[m_anim_attach.Length];
    }

    private void LateUpdate()
    {
        // The pitboxes added in Start are drawn here every frame.
        m_drawer.Draw();
    }

    protected override void OnDestroy()
    {
        m_drawer.Clear();

        if (m_anim_controllers != null)
        {
            for (int i = 0; i < m_anim_controllers.Length; i++)
            {
                if (m_anim_controllers[i] != null)
                {
                    // Terminating live controllers ends their animations before the controller
                    // goes away.
                    m_anim_controllers[i].Terminate();
                    m_anim_controllers[i] = null;
                }
            }
        }
        base.OnDestroy();
    }

    static bool is_apparently_time_to_start_pit_animation(OverlayFactory.PittingState ps)
    {
        // Only the EnteringPitStall state starts an animation.
        return ps == OverlayFactory.PittingState.EnteringPitStall;
    }

    void do_update()
    {
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
        for (int i = 0; i < m_anim_attach.Length; i++)
        {
            // stop playing animations after someone has finished with their pitstop
            if (m_anim_controllers[i] != null)
            {
                if (m_anim_controllers[i].IsFinished())
                {
                    // Releasing the finished controller frees the slot, so the next pit stop can
                    // start a new animation.
                    m_anim_controllers[i] = null;
                }
            }

            // do not double fire off animations
            if (m_anim_controllers[i] != null)
            { continue; }

            // determine when a car has entered into the pit
            int player_car_idx = gm.GetPlayerCar(i);
            LCarStats car_stats = new LCarStats();
            PhysDLL.LMPhysicsGetCarStats(car_stats, player_car_idx);
            OverlayFactory.PittingState ps =
                OverlayFactory.GetPittingState(PhysDLL.GetRaceMode(), car_stats, player_car_idx);
            bool time_to_start = is_apparently_time_to_start_pit_animation(ps);
            if (time_to_start == false)
            { continue; }

            // avoid animating in HUD support cars
            int default_vidx = Overlay.OverlayHelper.GetDefaultViewportForPlayer(i);
            int focus_car_idx = gm.GetFocusCar(default_vidx);
            // Animates only when the player's own car is the focus of their default viewport.
            if (focus_car_idx != player_car_idx)
            { continue; }

            // create the animation controller
            PitAnimController pa = new PitAnimController();
            pa.Init(i, m_anim_attach[i], m_pit_stalls[i]);
            m_anim_controllers[i] = pa;
        }
    }

    /// <summary>
    /// Builds a basis whose Y axis is up, with pos as translation, then applies rot inside it. up
    /// must not be parallel to Vector3.right, or the cross product is zero. For up (0,1,0): right
    /// (0,0,1), forward (1,0,0), so the basis is identity.
    /// </summary>
    static Matrix4x4 up_vector_to_matrix(Vector3 up, Vector3 pos, Quaternion rot)
    {
        // correctness test; we need a vector pointing up (is a positive point on the axis)
        up = up.normalized;

        // chose some arbitrary vector
        Vector3 x = Vector3.right;

        // create the vector to the right of up
        Vector3 right = Vector3.Cross(x, up).normalized;

        // create the forward facing vector using the cross product between right and up to give the remaining
        // axis in x,y,z space
        Vector3 forward = Vector3.Cross(up, right).normalized;

        // create a matrix to represent the up axis
        Matrix4x4 up_matrix = new Matrix4x4();
        up_matrix.SetColumn(0, forward);
        up_matrix.SetColumn(1, up);
        up_matrix.SetColumn(2, right);
        up_matrix.SetColumn(3, new Vector4(pos.x, pos.y, pos.z, 1));

        // create a matrix to represent the passed in quaternion
        Matrix4x4 rot_matrix = Matrix4x4.TRS(Vector3.zero, rot, Vector3.one);

        // multiply the up matrix with the rotation matrix to find the final transform
        Matrix4x4 final_transform = up_matrix * rot_matrix;
        return final_transform;
    }

    void set_pitwall_texture(GameObject wall, int car_idx)
    {
        if (wall == null)
        { return; }

        // Each call adds another TextureSwapper to the banner.
        DORNEMEX.Utility.TextureSwapper ts = wall.AddComponent<DORNEMEX.Utility.TextureSwapper>();
        ts.SetTexture(WALL_MAT_NAME, m_goc.GetDriverTexture(car_idx));
    }
}
