/*
 * Builds the scene objects the car system asks for through ICarGraphicalObjectCreator: a car
 * shell, a bare wheel object and per-wheel data. Each is looked up by car index in the global
 * CarList. For a player car, MakeCarShell also attaches a CarInstancePlayer and creates a cockpit
 * from the car's appearance. It parents the cockpit at the car's origin, nudges it for the league,
 * then passes the uniform, the steering wheel indices and the finished cockpit to their
 * components. Non-player cars are returned exactly as CarManager created them.
 */
using DORNEMEX;
using DORNEMEX.CarManager;
using UnityEngine;

internal class CarGraphicalObjectCreator : ICarGraphicalObjectCreator {
    /// <summary>
    /// Local z offset added to the cockpit for the league handled below; negative values move it
    /// along -z.
    /// </summary>
    public const float XFINITY_COCKPIT_NUDGE_Z = -0.105f;
    /// <summary>
    /// Only the league in the case below moves the cockpit; any other league leaves the transform
    /// untouched. The offset adds to the current local z, so a cockpit at local z 0 ends at -0.105.
    /// </summary>
    static void adjust_cockpit_for_league(GameObject cockpit, LeagueType league) {
        Transform tr = cockpit.transform;
        switch(league) {
        case LeagueType.XFINITY:
            {
            Vector3 local_pos = tr.localPosition;
            local_pos.z += XFINITY_COCKPIT_NUDGE_Z;
            tr.localPosition = local_pos;
            }
            break;
        }
    } // adjust_cockpit_for_league()

    GameObject ICarGraphicalObjectCreator.MakeCarShell(int car_idx) {
        CarList cl = CarList.GetGlobal();
        CarAppearanceId car_appearance_id = cl[car_idx].passport.appearance_id;
        GameObject car_obj = CarManager.CreateSimCar(car_appearance_id, car_idx);

        CarEntry car_entry = cl[car_idx];
        // Only player cars get the player component and a cockpit; the cast to PlayerCarEntry
        // further down relies on this check.
        if(car_entry.IsPlayerCar()) {
            // it's a player car!!!

            // needed for instance player (flashing capabilities)
            CarInstancePlayer ci = car_obj.AddComponent<CarInstancePlayer>();
            ci.SetCarNumber(car_idx);

            ICarAppearance appearance =
                CarAppearanceManager.GetCarAppearance(car_appearance_id);

            // the cockpit
            GameObject cockpit_shell = CarManager.CreateCockpit(
                appearance         // color
            );

            // Local position and rotation are reset after parenting so the cockpit starts at the
            // car's origin; the league nudge is then applied relative to that zero.
            Transform cockpit_tr = cockpit_shell.transform;
            cockpit_tr.SetParent(car_obj.transform);
            cockpit_tr.localPosition = Vector3.zero;
            cockpit_tr.localRotation = Quaternion.identity;

            adjust_cockpit_for_league(cockpit_shell, appearance.league);

            // set the driver's dash uniform
            DriverDashUniform ddu =
                cockpit_shell.GetComponentInChildren<DriverDashUniform>();
            if(ddu != null) {
                ddu.SetUniform(appearance.uniform);
            }

            // control the steering wheel
            SteeringWheelController swc = DORNEMEXUtil.GetChildComponentInHierarchy<SteeringWheelController>(cockpit_shell.transform);
            if(swc != null) {
                PlayerCarEntry pce = (PlayerCarEntry)cl[car_idx];
                int player_idx = pce.player_idx;
                swc.SetCarIndex(car_idx, player_idx);
            }

            // Handed over last, once the uniform and steering wheel are set; SetCockpit also
            // searches the cockpit, inactive children included, for its NetAnimController.
            ci.SetCockpit(cockpit_shell as GameObject);

        } //  if it's a player

        return car_obj;
    } // MakeCarShell()
 
    GameObject ICarGraphicalObjectCreator.MakeCarWheel() {
        // Returns a new GameObject with only its Transform and no other components.
        return new GameObject();
    }

    /// <summary>
    /// Looks wheel data up by the car's appearance id, the same key MakeCarShell uses for the
    /// shell.
    /// </summary>
    WheelInstanceData ICarGraphicalObjectCreator.GetWheelInstanceData(int car_idx, int wheel_idx) {
        CarList cl = CarList.GetGlobal();
        WheelInstanceData wheel_data = CarManager.GetWheelInstanceDataUsingCarAppearance(cl[car_idx].passport.appearance_id, wheel_idx);

        return wheel_data;
    }
};
