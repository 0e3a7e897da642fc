/*
 * Drives Unity-side car objects from an external physics library reached through PhysDLL. Cars
 * come from CreateCar (full body, sounds, collision volumes) or CreateGhostCar (kinematic body, no
 * PxObject) and live in m_rco, asserted to match the index from m_created_car_count. Each fixed
 * update steps the library, hands queued collisions and triggers to the client, steps Unity
 * physics and closes the tick; each frame update copies fresh car packets and drives poses, sounds
 * and wheel effects from them. Order matters: constructor, NotifyAwake, InitCollisionData before
 * any CreateCar, then Enable before the update entry points do anything.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using CalmeNo;

using NHostData;


public class DORNEMEXPhysXProvider : IPhysXProvider
{
    /// <summary>
    /// Contact data held until the next fixed update hands it to the client's NotifyContact; user
    /// lets RemovePendingNotificationsForRigidbody find it.
    /// </summary>
    public struct CachedContactNotification
    {
        public System.IntPtr user;
        public CalmeNo.Point3D impulse;
        public CalmeNo.Point3D position;
        public int surface_type;
        public System.IntPtr other;
    }

    public struct CachedTriggerNotification
    {
        public System.IntPtr user;
        public int surface_type;
    }

    /// <summary>
    /// Must run before CreateCar, which asserts the collision setup exists and uses it to add
    /// collision volumes to each car.
    /// </summary>
    public void
    InitCollisionData(PhysicsObjects.Chassis c)
    {
        m_colldata = new CarCollisionSetupData(c);
    }

    public void
    Destroy()
    {
        m_pause.Destroy();
        m_replay.Destroy();

        if (m_colldata != null) {
            m_colldata.Destroy();
            m_colldata = null;
        }

        // Clearing the static instance makes later GetGlobal calls fail their assert.
        g_global = null;
    }
    
    public
    DORNEMEXPhysXProvider()
    {
        m_pause  = new DORNEMEXPauseController();
        m_replay = new DORNEMEXReplayController();

        // The newest instance becomes the one GetGlobal returns.
        g_global = this;
    }

    void
    IPhysXProvider.
    SetClient(IPhysXClient c)
    {
        m_pxclient = c;
    }
    
    /// <summary>
    /// Builds the per-car folder under the runtime root; car 3 with no persona becomes "Car03
    /// &lt;car_type&gt; #X". The root exists only after NotifyAwake.
    /// </summary>
    GameObject
    create_car_folder(int car_idx)
    {
        string root_name;
        var cl = CarList.GetGlobal();
        var entry = cl[car_idx];
        var persona = entry.persona;

        string carNumber = persona == null ? "X" : persona.carNumber.ToString();
        root_name = string.Format("Car{0:00} {1} #{2}", car_idx, entry.car_type, carNumber);

        var carfolder     = new GameObject(root_name);
        carfolder.transform.parent = m_root_runtime_tree.transform;

        return carfolder;
    }

    public
    void
    PreEnable()
    {
        m_skid_override = UnityEngine.Object.FindObjectOfType<DORNEMEXTireSkidOverride>();
    }
    void
    IPhysXProvider.
    CreateGhostCar(PhysType.LFrame f, CalmeNo.Point3D model_offset)
    {
        // Ghost cars share the index counter with CreateCar, so both kinds take consecutive slots
        // in m_rco.
        var racecar_idx = m_created_car_count;
        m_created_car_count++;

        var carfolder = create_car_folder(racecar_idx);
        var carobject = new GameObject("car");
        carobject.transform.parent = carfolder.transform;

        RuntimeCarObjects n = new RuntimeCarObjects();
        n.root_gameobject = carobject;
        n.xf = carobject.transform;

        // The wheelarray MUST live somewhere in the car's folder, so
        // get rid of it when the car goes away.
        n.wa        = new WheelArray(carfolder.transform, racecar_idx, m_cargoc, m_skid_override);

        Rigidbody n_rb = carobject.AddComponent<Rigidbody>();
        // Kinematic and collision-free, this body is placed each frame by
        // maybe_enslave_cars_to_carpacket_locations, which handles every car without a PxObject.
        n_rb.isKinematic = true;
        n_rb.detectCollisions = false;
        n.rb = n_rb;

        var gfxroot = new GameObject("gfx-root");
        gfxroot.transform.parent = carobject.transform;
        gfxroot.transform.localPosition = model_offset.Convert();
        gfxroot.transform.localRotation = Quaternion.identity;

        // n.px intentionally left null

        var shell = m_cargoc.MakeCarShell(racecar_idx);
        shell.transform.parent = gfxroot.transform;
        shell.transform.localPosition = Vector3.zero;
        shell.transform.localRotation = Quaternion.identity;

        int new_race_car_idx = m_rco.Count;
        // Keeps m_rco indexed by car index: the new entry must land at position racecar_idx.
        DORNEMEXDebug.Assert(new_race_car_idx == racecar_idx);
        m_rco.Add(n);
    }

    NHostData.IPhysXObject
    IPhysXProvider.
    CreateCar(PhysType.LFrame f,
              float mass,
              CalmeNo.Point3D inertia_tensor,
              CalmeNo.Point3D model_offset,
              System.IntPtr user)
    {
        var racecar_idx = m_created_car_count;
        m_created_car_count++;

        var carfolder = create_car_folder(racecar_idx);
        var prefab_wh = DORNEMEXPhysicsPrefabWarehouse.GetGlobal();
        // The prefab's components supply the sound, smoke and wall-scrape controllers fetched
        // below; tire sound and wall scrape are null-checked, the others are used directly.
        var racecar_shell = prefab_wh.InstantiateCarRigidBody();
        racecar_shell.name = "phys";
        racecar_shell.transform.parent = carfolder.transform;

        RuntimeCarObjects n = new RuntimeCarObjects();
        n.root_gameobject = racecar_shell;

        n.esc = racecar_shell.gameObject.GetComponent<DORNEMEXEngineSoundController>();

        n.tsc = racecar_shell.gameObject.GetComponent<DORNEMEXTireSoundController>();
        n.tmsc= racecar_shell.gameObject.GetComponent<DORNEMEXTransmissionSoundController>();
        n.msc = racecar_shell.gameObject.GetComponent<DORNEMEXMiscSoundController>();
        n.smoke_controller = racecar_shell.gameObject.GetComponent<DORNEMEXEngineSmokeController>();
        n.wsc = racecar_shell.gameObject.GetComponent<DORNEMEXWallScrapeClient>();
        if (n.wsc != null) {
            n.wsc.SetCarIdx(racecar_idx);
        }
        // N.B.: This _must_ be created here, so it gets destroyed when the car does.
        n.wa = new WheelArray(carfolder.transform, racecar_idx, m_cargoc, m_skid_override);

        n.esc.Init(racecar_idx);
        if (n.tsc != null) {
            // Tire sound takes wheel transforms 0 to 3 from the wheel array, so the array has to
            // be built first.
            n.tsc.Init(racecar_idx,
                         n.wa.GetWheelTransform(0),
                         n.wa.GetWheelTransform(1),
                         n.wa.GetWheelTransform(2),
                         n.wa.GetWheelTransform(3));
        }
        n.tmsc.Init(racecar_idx);
        n.msc.Init(racecar_idx);

        Rigidbody n_rb = racecar_shell.GetComponent<Rigidbody>();
        n_rb.mass = mass;

        n_rb.centerOfMass = UnityEngine.Vector3.zero;
        n_rb.inertiaTensor = inertia_tensor.Convert();
        // Rigidbody pose and transform both get the start frame, so the body and its transform
        // agree before the first simulation step.
        n_rb.position = f.pos.Convert();
        n_rb.rotation = f.q.Convert();

        racecar_shell.transform.position = f.pos.Convert();
        racecar_shell.transform.rotation = f.q.Convert();

        n.rb = n_rb;
        n.xf = racecar_shell.transform;

        // The PxObject ties this body to the library's user pointer and to this provider; its
        // presence is what HasPX and HasSoundControllers test.
        PxObject n_px = racecar_shell.AddComponent<PxObject>();
        n_px.SetUser(user);
        n_px.SetPX(this);
        n.px = n_px;

        var n_colnotify  = racecar_shell.AddComponent<DORNEMEX.CarManager.CarCollisionNotifier>();
        n_colnotify.Init(racecar_idx, n_rb);

        if (DORNEMEX.Policy.IsEditor()) {
            var aid = racecar_shell.AddComponent<MGIAIDiagnostic>();
            aid.Initialize(racecar_idx);
        }

        DORNEMEXDebug.Assert(m_colldata != null);

        m_colldata.AddCollisionVolumes(racecar_shell,
                                       n_px,
                                       n.wsc);

        var body_shell = m_cargoc.MakeCarShell(racecar_idx);
        body_shell.transform.parent = racecar_shell.transform;
        body_shell.transform.localRotation = Quaternion.identity;

        n_px.SetGFX(body_shell);

        // Cache the wheel compression handler.
        n.wheel_compr_handler =
            n.xf.GetComponentInChildren<IWheelCompressionHandler>();

        n_px.SetModelOffset(model_offset);

        int new_race_car_idx = m_rco.Count;
        DORNEMEXDebug.Assert(new_race_car_idx == racecar_idx);
        m_rco.Add(n);

        return n_px;
    }

    /// <summary>
    /// All four wheel packets are applied every frame. Tire smoke, dirt, grass and engine smoke are
    /// added only when not paused and the car has a PxObject. Skids further need the smoke
    /// controller and the replay controller's permission.
    /// </summary>
    private void
    update_single_whatever(WheelArray wa, PhysType.LCarPacket cp, int i)
    {
        wa.UpdateWheelPacket(0, ref cp.wheel_lf, cp.alpha);
        wa.UpdateWheelPacket(1, ref cp.wheel_rf, cp.alpha);
        wa.UpdateWheelPacket(2, ref cp.wheel_lr, cp.alpha);
        wa.UpdateWheelPacket(3, ref cp.wheel_rr, cp.alpha);

        // Bit 64 of status_flags is passed to GenerateSkid; mask 3 below switches engine smoke.
        bool tirestatus = ((cp.status_flags & 64) != 0);

        Transform xf = m_rco[i].xf;

        if (!m_pause.IsPaused()) {
            var vel = cp.velocity.Convert();

            if (m_rco[i].HasPX()) {
                Rigidbody rb = m_rco[i].px.GetRigidBody();

                Vector3 up_dir = xf.up;
                Vector3 xf_normal_dir = xf.forward;
                var throttle = cp.throttle;

                if (m_tiresmoke != null) {
                    wa.GenerateSmoke(m_tiresmoke, throttle, rb, up_dir, xf_normal_dir, i);

                    if (m_replay.SkidsAllowed()) {
                        wa.GenerateSkid(up_dir, tirestatus);
                    }
                }

                if (m_grassthrower != null) {
                    wa.GenerateDirt(m_grassthrower, throttle, rb);
                    wa.GenerateGrass(m_grassthrower, up_dir, xf, vel);
                }

                bool smoking = (cp.status_flags & 3) != 0;
                m_rco[i].smoke_controller.NotifyUpdate(smoking);
            }
        }

        var wcompr = m_rco[i].wheel_compr_handler;
        // The compression sent to the handler is the larger of the two front wheels, indices 0 and
        // 1.
        if (DORNEMEX.CarManager.CarInstance.IsCompressionFixupEnabledAtAll() &&
            wcompr != null) {
            var fl = wa.GetWheelCompression(0, xf);
            var fr = wa.GetWheelCompression(1, xf);
            var wheel_compr = DORNEMEXMath.Max(fl, fr);
            wcompr.UpdateWheelCompression(wheel_compr);
        }
    }

    private void
    update_wheel_positions_and_efx()
    {
        for (int racecar_idx = 0;
                 racecar_idx < m_rco.Count;
                 racecar_idx++) {
            var n = m_rco[racecar_idx];
            if (n.wa != null) {
                update_single_whatever(n.wa, n.cp, racecar_idx);
            }
        }
    }

    /// <summary>
    /// On a race-mode restart, contacts and triggers queued before it are dropped, and wheels are
    /// refreshed from the current packets.
    /// </summary>
    private void
    notify_restart_new_race_mode(PhysType.RaceMode rm)
    {
        m_contact_q.Clear();
        m_trigger_q.Clear();

        update_wheel_positions_and_efx();
    }

    /// <summary>
    /// Delivers every queued contact, then every trigger, in queue order, empties both queues and
    /// tells the library the callbacks are complete.
    /// </summary>
    private void
    do_phys_collision_callbacks()
    {
        for (int i = 0; i < m_contact_q.Count; i++) {
            m_pxclient.
            NotifyContact(m_contact_q[i].user,
                          m_contact_q[i].impulse,
                          m_contact_q[i].position,
                          m_contact_q[i].surface_type,
                          m_contact_q[i].other);
        }

        m_contact_q.Clear();

        for (int i = 0; i < m_trigger_q.Count; i++) {
            m_pxclient.NotifyTrigger(m_trigger_q[i].user, m_trigger_q[i].surface_type);
        }

        m_trigger_q.Clear();

        PhysDLL.PhysTaskNotifyCollisionCallbacksAreComplete();
    }

    private void
    update_px_object_state()
    {
        // Pushes each PxObject's state to the client even while paused; completion is reported to
        // the library only when not paused.
        for (int i = 0; i < m_rco.Count; i++) {
            if (m_rco[i].HasPX()) {
                m_rco[i].px.UpdatePXObject(m_pxclient);
            }
        }

        if (!m_pause.IsPaused()) {
            PhysDLL.PhysTaskNotifyPhysicsUpdateIsComplete();
        }
    }

    private void
    flush_collision_events()
    {
        do_phys_collision_callbacks();

        PhysDLL.PhysTaskPXSectionB();
    }

    private void
    grab_car_packets()
    {
        for (int i = 0; i < m_rco.Count; i++) {
            // The library fills each entry's packet by car index; any registered listeners then
            // receive it, once per frame update.
            PhysDLL.LMPhysicsGetCarPacket(m_rco[i].cp, i);

            if (m_rco[i].new_packet_notify_event != null) {
                m_rco[i].new_packet_notify_event(m_rco[i].cp);
            }
        }
    }

    private void
    update_sounds()
    {
        // Grab car_idx and am_in data for direction efx updates
        bool multiplayerviewports = m_gm.GetCurrentViewportCount() > 1;

        int car_idx;
        bool am_in;
        bool am_in_visible;

        // Using viewport 0 for cases where we only have one viewport.
        if(!multiplayerviewports)
        {
            CamTypeProperties cameraProperties = m_gm.GetCameraProperties(0);
            car_idx = m_gm.GetFocusCar(0);
            am_in = cameraProperties.IsInCarCameraForSound();
            am_in_visible = cameraProperties.IsFocusCarCockpitVisible();
        }
        else
        {
            car_idx = -1;
            am_in = false;
            am_in_visible = false;
        }


        for (int i = 0; i < m_rco.Count; i++) {
            // Only cars built by CreateCar have sound controllers, so ghost cars are skipped.
            if (!m_rco[i].HasSoundControllers()) {
                continue;
            }

            var cp = m_rco[i].cp;
            bool focused = (i == car_idx);
            bool focused_and_visible = focused && am_in_visible;

            // Bit 8 of status_flags feeds manual_shift and bit 4 off_course.
            bool manual_shift = (cp.status_flags & 8) != 0;
            bool off_course = (cp.status_flags & 4) != 0;

            m_rco[i].esc.UpdateState(focused, am_in, manual_shift, focused_and_visible, cp);
            if (m_rco[i].tsc != null) {
                m_rco[i].tsc.UpdateState(focused, am_in, cp);
            }
            m_rco[i].tmsc.UpdateState(focused, cp);
            m_rco[i].msc.UpdateState(focused, am_in, off_course, i, cp);
        }
    }

    private void
    maybe_enslave_cars_to_carpacket_locations()
    {
        // During replay playback every car follows its packet; otherwise only cars without a
        // PxObject do.
        bool io = m_replay.IsPlaybackMode();

        for (int i = 0; i < m_rco.Count; i++) {
            if (io || !m_rco[i].HasPX()) {
                var gfx       = m_rco[i].root_gameobject.transform;
                var rl        = m_rco[i].cp.rigidbody_f;

                var n = gfx;

                n.rotation = rl.q.Convert();
                n.position = rl.pos.Convert();
                m_rco[i].rb.velocity = m_rco[i].cp.velocity.Convert();
            }
        }

        // Applies the moved transforms to Unity's physics scene now rather than at the next
        // simulation step.
        Physics.SyncTransforms();
    }

    private void
    override_particles()
    {
        // Overrides need the skid override found in PreEnable; controllers not yet made by Enable
        // are skipped.
        if (m_skid_override != null) {
            if (m_tiresmoke != null) {
                m_tiresmoke.SetParticleOverrides(m_skid_override);
            }

            if (m_grassthrower != null) {
                m_grassthrower.SetParticleOverrides(m_skid_override);
            }
        }
    }

    public void
    Enable()
    {
        // The effect controllers are parented under the runtime root, so NotifyAwake must have
        // run. Until m_enabled is set here, NotifyUpdate and NotifyFixedUpdate return at once.
        DORNEMEXPhysicsPrefabWarehouse wh = DORNEMEXPhysicsPrefabWarehouse.GetGlobal();
        m_tiresmoke     = wh.InstantiateTireSmokeController(m_root_runtime_tree.transform);
        m_grassthrower  = wh.InstantiateGrassThrowerController(m_root_runtime_tree.transform);

        override_particles();

        m_enabled = true;
    }
    public void
    OverrideParticles()
    {
        override_particles();
    }
    
    public GameObject
    GetCarGameObject(int car_idx)
    {
        return m_rco[car_idx].root_gameobject;
    }

    public Transform
    GetCarTransform(int car_idx)
    {
        return m_rco[car_idx].xf;
    }

    public Rigidbody
    GetRigidBody(int car_idx)
    {
        DORNEMEXDebug.Assert(m_rco[car_idx].rb != null);
        return m_rco[car_idx].rb;
    }

    public PhysType.LCarPacket
    GetCarPacket(int car_idx)
    {
        return m_rco[car_idx].cp;
    }

    public int
    GetCarPlace(int car_idx)
    {
        return m_rco[car_idx].cp.place;
    }

    public float
    GetWheelAV(int car_idx, int wheel_idx)
    {
        return m_rco[car_idx].wa.GetWheelAV(wheel_idx);
    }

    public float
    GetCrowdPleasingFactor(int car_idx)
    {
        return m_rco[car_idx].wa.GetCrowdPleasingFactor();
    }

    public bool
    IsCarOperatingControls(int car_idx)
    {
        var cp = m_rco[car_idx].cp;
        // Controls count as operated with throttle of at least 0.5 or steering magnitude above
        // 0.2.
        return cp.throttle >= 0.5f || DORNEMEXMath.Abs(cp.steering) > 0.2f;
    }

    public bool
    AreSkidsAllowed()
    {
        return m_replay.SkidsAllowed();
    }

    public bool
    IsCarEngaged(int car_idx)
    {
        // Any one condition is enough; an idle, slow car on lap 0 or 1 is reported as not engaged
        // only in RM_RACE.
        var cp = m_rco[car_idx].cp;
        if (cp.throttle >= 0.5f) {
            return true;
        }

        if (DORNEMEXMath.Abs(cp.speed) >= 2.2222223f) {
            return true;
        }

        if (cp.cur_lap >= 2) {
            return true;
        }

        if (PhysDLL.GetRaceMode() != PhysType.RaceMode.RM_RACE) {
            return true;
        }

        return false;
    }

    public bool
    ShouldPlayerDisconnectForDrivingBackwards(int car_idx)
    {
        var p = m_rco[car_idx].cp;
        // Reads bit 16 of the car's status flags.
        return (p.status_flags & 16) != 0;
    }

    public GameObject
    GetRootRuntimeTree()
    {
        DORNEMEXDebug.Assert(m_root_runtime_tree != null);
        return m_root_runtime_tree;
    }

    public void
    RemovePendingNotificationsForRigidbody(System.IntPtr user)
    {
        // Dropping the entries for this user means the next flush never passes them to the client.
        m_contact_q.RemoveAll((CachedContactNotification o) => {
            return o.user == user;
        } );

        m_trigger_q.RemoveAll((CachedTriggerNotification o) => {
            return o.user == user;
        } );
    }

    public void
    QueueCollision(CachedContactNotification c)
    {
        // The queue never grows past the capacity set in NotifyAwake (128); further notifications
        // before the next flush are dropped.
        if (m_contact_q.Count >= m_contact_q.Capacity) {
            return;
        }

        m_contact_q.Add(c);
    }

    public void
    QueueTrigger(CachedTriggerNotification c)
    {
        if (m_trigger_q.Count >= m_trigger_q.Capacity) {
            return;
        }

        m_trigger_q.Add(c);
    }


    public void
    NotifyAwake(DORNEMEXGameMaster gm, ICarGraphicalObjectCreator cargoc)
    {
        m_gm                = gm;
        m_cargoc            = cargoc;

        m_created_car_count = 0;
        // Initial capacities: 64 cars, 128 contacts, 128 triggers; the two notification queues
        // treat theirs as a hard limit.
        m_rco               = new List<RuntimeCarObjects>(64);
        m_contact_q         = new List<CachedContactNotification>(128);
        m_trigger_q         = new List<CachedTriggerNotification>(128);

        m_root_runtime_tree           = new GameObject("PxRuntime");

        GameObject gg = GameObject.Find("TrackSupport");
        // Without a TrackSupport object the runtime root stays at the scene's top level.
        if (gg)
        {
            m_root_runtime_tree.transform.SetParent(gg.transform);
        }

        m_gm.RestartNewRaceModeEvent += notify_restart_new_race_mode;

        m_replay.NotifyAwake();
    }

    void
    finish_dornemex_physics_tick()
    {
        // Live mode only: PxObject state goes back to the client after Unity's step, and unless
        // paused the library ends the tick and its record count goes to the replay controller.
        if (!m_replay.IsPlaybackMode()) {
            update_px_object_state();

            if (!m_pause.IsPaused()) {
                int num_records = PhysDLL.PhysTaskPXSectionA_EndTick();
                m_replay.NotifyFixedUpdate(num_records);
            }
        }
    }

    private void
    do_fixed_update()
    {
        // The library update and the pause check run on every fixed step, even during playback or
        // pause.
        PhysDLL.LMPhysicsUpdate();

        m_pause.UpdatePauseStatus();

        if (!m_replay.IsPlaybackMode()) {
            if (!m_pause.IsPaused()) {
                // Live and unpaused: section A opens and queued collisions are delivered before
                // Unity simulates.
                PhysDLL.PhysTaskPXSectionA_BeginTick();

                flush_collision_events();
            }
        } else {
            // Playback reads replay records and repeats while the replay controller reports a
            // highlight shuttle, so one fixed step can consume several.
            do {
                int num_records = PhysDLL.PhysTaskPXUpdateReplay();
                m_replay.NotifyFixedUpdate(num_records);
            } while (m_replay.DidHighlightShuttle());
        }

        // Unity physics advances by one fixed step only when not paused.
        if (!m_pause.IsPaused()) {
            Physics.SyncTransforms();
            Physics.Simulate(UnityEngine.Time.fixedDeltaTime);
        }

        finish_dornemex_physics_tick();
    }

    private void
    do_update()
    {
        // Only grab one copy per tick
        grab_car_packets();

        maybe_enslave_cars_to_carpacket_locations();

        if (!m_pause.IsPaused()) {
            update_sounds();
        }

        if (m_replay.IsPlaybackMode()) { // must be before wheel positions
            m_replay.NotifyUpdate();
        }

        update_wheel_positions_and_efx();
    }

    public void
    NotifyFixedUpdate()
    {
        // Before Enable, both entry points do nothing.
        if (!m_enabled) {
            return;
        }

        do_fixed_update();
    }

    public void
    NotifyUpdate()
    {
        if (!m_enabled) {
            return;
        }

        do_update();
    }

    public void
    AddNewCarPacketNotification(int idx, NewCarPacketNotification_f f)
    {
        // The car must already exist; the listener is called from grab_car_packets with each new
        // packet.
        DORNEMEXDebug.Assert(idx < m_rco.Count);
        m_rco[idx].new_packet_notify_event += f;
    }

    public static DORNEMEXPhysXProvider
    GetGlobal()
    {
        DORNEMEXDebug.Assert(g_global != null);
        return g_global;
    }

    //
    // M E M B E R S

    private class RuntimeCarObjects
    {
        /// <summary>
        /// Each car entry starts with its own packet object and no components; the two Create
        /// methods fill in what they need.
        /// </summary>
        public RuntimeCarObjects()
        {
            cp              = new PhysType.LCarPacket();
            px              = null;
            wa              = null;
            esc             = null;
            smoke_controller = null;
            tsc             = null;
            tmsc            = null;
            msc             = null;
            rb              = null;
            xf              = null;
            wheel_compr_handler = null;
        }

        public bool
        HasPX()
        {
            return px != null;
        }

        /// <summary>
        /// Tests px like HasPX: CreateCar sets px and fetches the sound controllers together, while
        /// CreateGhostCar sets neither.
        /// </summary>
        public bool
        HasSoundControllers()
        {
            return px != null;
        }

        public PhysType.LCarPacket              cp;
        public GameObject                       root_gameobject;
        public PxObject                         px;
        public WheelArray                       wa;
        public DORNEMEXEngineSoundController         esc;
        public DORNEMEXEngineSmokeController         smoke_controller;
        public DORNEMEXTireSoundController           tsc;
        public DORNEMEXTransmissionSoundController   tmsc;
        public DORNEMEXMiscSoundController           msc;
        public DORNEMEXWallScrapeClient              wsc;
        public Rigidbody                        rb;
        public Transform                        xf;
        public NewCarPacketNotification_f       new_packet_notify_event;
        public IWheelCompressionHandler         wheel_compr_handler;

    }

    private static bool
    ShouldAddPlayerCarPhysicsDash()
    {
        return false;
    }

    private DORNEMEXPauseController              m_pause;
    private DORNEMEXReplayController             m_replay;

    public delegate void NewCarPacketNotification_f(PhysType.LCarPacket p);
    private int                             m_created_car_count;
    private IPhysXClient                    m_pxclient;
    private bool                            m_enabled;
    private GameObject                      m_root_runtime_tree;
    private DORNEMEXGameMaster                   m_gm;
    /// <summary>
    /// Per-car objects, indexed by car index in creation order.
    /// </summary>
    private List<RuntimeCarObjects>         m_rco;

    private ICarGraphicalObjectCreator      m_cargoc;
    private DORNEMEXTireSmokeController          m_tiresmoke;
    private DORNEMEXGrassThrowerController       m_grassthrower;
    private DORNEMEXTireSkidOverride             m_skid_override;
    private CarCollisionSetupData           m_colldata;
    /// <summary>
    /// Filled by QueueCollision and QueueTrigger and emptied in do_phys_collision_callbacks or on a
    /// race-mode restart.
    /// </summary>
    private List<CachedContactNotification> m_contact_q;
    private List<CachedTriggerNotification> m_trigger_q;

    private static DORNEMEXPhysXProvider         g_global;
}
