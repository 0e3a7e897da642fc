/*
 * Registers host-side callbacks with the native simulation library. Each item passed to AddItem is
 * tested against every provider interface it might implement. For each match, lambdas wrapping the
 * item are stored in fields and handed to the matching PhysHostSet entry point. One item can
 * therefore fill several roles, and a later item of the same kind replaces the delegates stored
 * for that role. Destroy clears every native registration first, then abandons the value file
 * handles and drops the held items and delegates.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NHostData;

namespace DLLBridge
{
    /// <summary>
    /// Hands the host's providers to the native simulation and keeps them alive until Destroy.
    /// The simulation calls back into the record provider (laps, finishes, resets), the car data
    /// provider (setups), the PhysX provider (car bodies), the input control provider (the players' controls) and the pit tasks provider (a player's stop, and the tasks it starts from); the callback delegates are held here so they are not collected while
    /// native code has their pointers.
    /// </summary>
    public class CPhysInitializer
    {
        /// <summary>
        /// Every callback type is Cdecl so native code can call it through a plain function
        /// pointer. The parameter lists must match the native declarations exactly, since nothing
        /// checks them across the boundary.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void record_reset_f();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void record_new_lap_f(int car, int lap, float time, int pos);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void record_race_over_f(int car, int laps_down, int laps_led, float racetime, int place);
        /// <summary>
        /// The out and ref parameters in these callbacks reach native code as pointers to its own
        /// structs. GarageSetup, LFrame, Point3D and PitTasks must therefore keep layouts the
        /// native side agrees with.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void cardata_get_setup_f(out GarageSetup dst, int car);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate float track_info_real_f(string table, string key, float dflt);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void px_create_car_f(ref PhysType.LFrame f, float mass, ref CalmeNo.Point3D inertia_tensor, ref CalmeNo.Point3D model_offset, IntPtr user);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void px_create_ghost_car_f(ref PhysType.LFrame f, ref CalmeNo.Point3D model_offset);

        /// <summary>
        /// Each setter takes the delegates for one provider role, and Destroy calls every one of
        /// them with null.
        /// </summary>
        [DllImport("phys", PreserveSig=true)]
        private static extern void PhysHostSetRecordProvider(record_reset_f reset, record_new_lap_f new_lap, record_race_over_f race_over);
        [DllImport("phys", PreserveSig=true)]
        private static extern void PhysHostSetCarDataProvider(cardata_get_setup_f get_setup);
        [DllImport("phys", PreserveSig=true)]
        private static extern void PhysHostSetValueFileService(track_info_real_f track_info_real);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate float input_analog_f(int player, int control);
        [DllImport("phys", PreserveSig=true)]
        private static extern void PhysHostSetInputControlProvider(input_analog_f analog);
        [DllImport("phys", PreserveSig=true)]
        private static extern void PhysHostSetPhysXProvider(px_create_car_f create_car, px_create_ghost_car_f create_ghost_car);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void pit_tasks_get_f(out PitTasks dst, int player);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void pit_tasks_init_f(ref PitTasks p, int player);
        [DllImport("phys", PreserveSig=true)]
        private static extern void PhysHostSetPitTasksProvider(pit_tasks_init_f init, pit_tasks_get_f get);

        /// <summary>
        /// References every added item, so the providers stay reachable through this list as well
        /// as through the lambdas that capture them, until Destroy clears it.
        /// </summary>
        private readonly List<object> m_items = new List<object>();
        private record_reset_f m_reset;
        private record_new_lap_f m_new_lap;
        private record_race_over_f m_race_over;
        private cardata_get_setup_f m_get_setup;
        private track_info_real_f m_track_info_real;
        private px_create_car_f m_px_create_car;
        private px_create_ghost_car_f m_px_create_ghost_car;
        private input_analog_f m_input_analog;
        private pit_tasks_get_f m_pit_tasks_get;
        private pit_tasks_init_f m_pit_tasks_init;
        /// <summary>
        /// Created only when an item provides value file object collections. track_info_real reads
        /// through it, and Destroy abandons its handles.
        /// </summary>
        private IIntPtrValueFileService m_vf_service;

        public void AddItem(object item)
        {
            DORNEMEXDebug.Assert(item != null);
            m_items.Add(item);

            // The checks are independent, not else-if. An item that implements several of these
            // interfaces registers in each role.
            IRecordProvider rp = item as IRecordProvider;
            if (rp != null)
            {
                // The lambdas capture rp, so calls from native code go to the provider that was
                // current when this item was added.
                m_reset = () => rp.Reset();
                m_new_lap = (car, lap, time, pos) => rp.NewLap(car, lap, time, pos);
                m_race_over = (car, laps_down, laps_led, racetime, place) => rp.RaceOver(car, laps_down, laps_led, racetime, place);
                PhysHostSetRecordProvider(m_reset, m_new_lap, m_race_over);
            }

            IPhysXProvider pxp = item as IPhysXProvider;
            if (pxp != null)
            {
                // The client is set before the create callbacks are registered. This gives the
                // provider its route back into the simulation before any car can be created
                // through it.
                pxp.SetClient(new PhysXClient());
                // The simulation asks the provider for each car's rigid body as it creates the car.
                m_px_create_car = (ref PhysType.LFrame f, float mass, ref CalmeNo.Point3D inertia_tensor, ref CalmeNo.Point3D model_offset, IntPtr user) => pxp.CreateCar(f, mass, inertia_tensor, model_offset, user);
                // A ghost car is created from a frame and a model offset only, with no mass,
                // inertia tensor or user pointer.
                m_px_create_ghost_car = (ref PhysType.LFrame f, ref CalmeNo.Point3D model_offset) => pxp.CreateGhostCar(f, model_offset);
                PhysHostSetPhysXProvider(m_px_create_car, m_px_create_ghost_car);
            }

            IValueFileObjectCollectionProvider vfocp = item as IValueFileObjectCollectionProvider;
            if (vfocp != null)
            {
                m_vf_service = new CIntPtrValueFileService(vfocp);
                // track_info_real is an instance method, so this delegate reads whichever
                // m_vf_service is held at the moment native code calls it.
                m_track_info_real = track_info_real;
                PhysHostSetValueFileService(m_track_info_real);
            }

            CMGIInputControlProvider icp = item as CMGIInputControlProvider;
            if (icp != null)
            {
                // Native code passes the control as a plain int. The cast to GameAnalogControlType
                // relies on both sides numbering the controls the same way.
                m_input_analog = (player, control) => icp.GetAnalog(player, (DORNEMEX.Input.GameAnalogControlType)control);
                PhysHostSetInputControlProvider(m_input_analog);
            }

            IPitTasksProvider ptp = item as IPitTasksProvider;
            if (ptp != null)
            {
                m_pit_tasks_get = (out PitTasks dst, int player) => ptp.Get(out dst, player);
                m_pit_tasks_init = (ref PitTasks p, int player) => ptp.NotifyInit(p, player);
                // The native setter takes init before get, the reverse of the order the fields are
                // assigned in above.
                PhysHostSetPitTasksProvider(m_pit_tasks_init, m_pit_tasks_get);
            }

            ICarDataProvider cdp = item as ICarDataProvider;
            if (cdp != null)
            {
                // Setups are looked up by car number, the int the simulation passes in.
                m_get_setup = (out GarageSetup dst, int car) => cdp.GetSetupByCarNumber(out dst, car);
                PhysHostSetCarDataProvider(m_get_setup);
            }
        }

        /// <summary>
        /// A real value of a track info table (Physics, AI, skill tables) through the value file
        /// service's handles, or dflt where the table or value is missing.
        /// </summary>
        private float track_info_real(string table, string key, float dflt)
        {
            // TryTrackInfoTable turns the table name into a handle, and GetVT turns the handle
            // into a table. A null table falls through to dflt the same way a missing key does, so
            // passing 0.5 as dflt returns 0.5 in both cases.
            IntPtr h = m_vf_service.TryTrackInfoTable(table);
            IValueTable vt = m_vf_service.GetVT(h);
            if (vt == null || !vt.HasValue(key))
            {
                return dflt;
            }
            return vt.GetReal(key);
        }

        /// <summary>
        /// The simulation's side of the rigid-body exchange: Unity's contacts, triggers and poses
        /// go to it through PhysDLL.
        /// </summary>
        private class PhysXClient : IPhysXClient
        {
            void IPhysXClient.NotifyContact(IntPtr user, CalmeNo.Point3D impulse, CalmeNo.Point3D position, int surftype, IntPtr other)
            {
                // PhysDLL takes the vectors and frame by ref, so the by-value parameters are
                // passed as refs to these parameter variables.
                PhysDLL.PhysPXNotifyContact(user, ref impulse, ref position, surftype, other);
            }

            void IPhysXClient.NotifyTrigger(IntPtr user, int surftype)
            {
                PhysDLL.PhysPXNotifyTrigger(user, surftype);
            }

            void IPhysXClient.UpdatePXObject(IntPtr user, PhysType.LFrame f, CalmeNo.Point3D v, CalmeNo.Point3D av)
            {
                PhysDLL.PhysPXUpdatePXObject(user, ref f, ref v, ref av);
            }
        }

        /// <summary>
        /// Both items go through AddItem, so each registers under whatever tested interfaces it
        /// implements. The phob item is only kept in m_items unless it also implements one of those
        /// interfaces.
        /// </summary>
        public void AddPitTasksItem(IPitTasksProvider tasks, IPitPhobProvider phob)
        {
            AddItem(tasks);
            AddItem(phob);
        }

        /// <summary>
        /// Neither IPitInfoProvider nor IPitStallProvider is among the interfaces AddItem tests.
        /// These items are only kept in m_items unless they also implement a tested interface.
        /// </summary>
        public void AddPitInfoItem(IPitInfoProvider info, IPitStallProvider stalls)
        {
            AddItem(info);
            AddItem(stalls);
        }

        public void Destroy()
        {
            // Every native registration is cleared before any delegate field is released. Native
            // code is thus never left with a pointer to a delegate this object has already let go.
            PhysHostSetRecordProvider(null, null, null);
            PhysHostSetCarDataProvider(null);
            PhysHostSetValueFileService(null);
            PhysHostSetPhysXProvider(null, null);
            PhysHostSetInputControlProvider(null);
            PhysHostSetPitTasksProvider(null, null);
            if (m_vf_service != null)
            {
                // Handles handed out for track info lookups are abandoned before the service is
                // dropped. Dropping it lets a later value-file item create a fresh service.
                m_vf_service.AbandonAllHandles();
                m_vf_service = null;
            }
            // Clearing the list ends this object's references to the providers.
            m_items.Clear();
            m_reset = null;
            m_new_lap = null;
            m_race_over = null;
            m_get_setup = null;
            m_track_info_real = null;
            m_px_create_car = null;
            m_px_create_ghost_car = null;
        }
    }
}
