/*
 * Answers pit-stall queries from the PitStalls scene object found in NotifyAwake, mapping each car
 * to a stall through its CarList pitstall_idx. When that object is missing, every query returns a
 * fallback: zero stalls, a location at the origin facing +x, or an identity frame.
 */
using CalmeNo;

public class DORNEMEXPitStallProvider : NHostData.IPitStallProvider
{
    public void
    NotifyAwake()
    {
        m_stall_data = DORNEMEXUtil.FindObjectComponent<DORNEMEXPitStalls>("PitStalls", DORNEMEXUtil.FindObjectComponentVerbosity.WARN_ON_MISSING_OBJECTS);
        if(m_stall_data == null)
        {
            return;
        }

        // Stall indices used below refer to the list in this sorted order.
        m_stall_data.SortStalls();
    }

    int
    NHostData.IPitStallProvider.
    GetStallCount()
    {
        var pl = get_pitstall_list();
        if (pl == null) {
            return 0;
        }

        // A trailing pace-car stall is left out of the count, so 5 stalls ending in the pace car
        // report 4; a lone stall counts even if it is the pace car.
        if (pl.Count > 1) {
            if (pl[pl.Count-1].IsPaceCar()) {
                return pl.Count - 1;
            }
        }

        return pl.Count;
    }

    void
    NHostData.IPitStallProvider.
    GetStallLocOr(out Point2D loc, out Point2D or, int stall_idx)
    {
        var pl = get_pitstall_list();
        if (pl == null) {
            loc = new Point2D(0f, 0f);
            or  = new Point2D(1f, 0f);
            return;
        }

        var pstall = pl[stall_idx];
        // Only x and z are used: the location lies on the ground plane and the orientation is the
        // normalized horizontal forward.
        loc = new Point2D(pstall.position.x, pstall.position.z);
        or  = CalmeNo.Util.Normalize(new Point2D(pstall.forward.x, pstall.forward.z));
    }

    int
    NHostData.IPitStallProvider.
    GetStallForCar(int car_num)
    {
        return get_stall_for_car(car_num);
    }

    void
    NHostData.IPitStallProvider.
    GetPitFrameForCar(out Frame dst, int car_num)
    {
        var pl = get_pitstall_list();
        if (pl == null) {
            dst = make_identity_frame();
            return;
        }

        int stall_idx = get_stall_for_car(car_num);
        var pstall = pl[stall_idx];
        // Frame axes: z is the stall's forward as stored, y is world up, and x is the normalized
        // cross product of up and forward.
        dst.origin = to_p3d(pstall.position);
        dst.rot.basis_z = to_p3d(pstall.forward);
        dst.rot.basis_y = new Point3D(0f, 1f, 0f);
        dst.rot.basis_x = CalmeNo.Util.Normalize(CalmeNo.Util.Cross(dst.rot.basis_y, dst.rot.basis_z));
    }

    private static Frame
    make_identity_frame()
    {
        Frame _tr;
        _tr = new Frame();
        _tr.origin = new CalmeNo.Point3D(0f, 0f, 0f);
        _tr.rot.basis_x = new CalmeNo.Point3D(1f, 0f, 0f);
        _tr.rot.basis_y = new CalmeNo.Point3D(0f, 1f, 0f);
        _tr.rot.basis_z = new CalmeNo.Point3D(0f, 0f, 1f);
        return _tr;
    }

    private static CalmeNo.Point3D
    to_p3d(UnityEngine.Vector3 v)
    {
        return new CalmeNo.Point3D(v.x, v.y, v.z);
    }

    private System.Collections.ObjectModel.ReadOnlyCollection<DORNEMEXPitStalls.PitStall>
    get_pitstall_list()
    {
        if (m_stall_data == null) {
            return null;
        }

        var ll = m_stall_data.GetPitStallList();
        return ll;
    }

    private int
    get_stall_for_car(int car_num)
    {
        // Car numbers index the global CarList; the stall comes from that entry's pitstall_idx.
        var c = CarList.GetGlobal()[car_num];
        return c.pitstall_idx;
    }

    //
    // M E M B E R S

    private DORNEMEXPitStalls m_stall_data;

}
