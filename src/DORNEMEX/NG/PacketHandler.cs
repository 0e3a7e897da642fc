using System;

namespace DORNEMEX.NG
{
    /// <summary>
    /// Bridges the title connection's packet traffic and the race sync points to PhysDLL. Both
    /// roles share m_sync_point, which incoming packets fill in and sync-point completion clears.
    /// </summary>
    public class PacketHandler : IPacketHandler, ISyncPointHandler
    {
        private int m_sync_id;
        private PhysType.SyncPointPair m_sync_point;

        public PacketHandler()
        {
        }

        // Check if there's a PhysDLL and it has been started up successfully...
        private static bool physdll_is_live()
        {
            DORNEMEXGameMaster gm = DORNEMEXGameMaster.TryGlobal();
            if (gm == null)
                return false;

            // TryGlobal is checked first so GetGlobal is only reached once a game master exists.
            return DORNEMEXGameMaster.GetGlobal().HasPhysicsStarted();
        }

        /// <summary>
        /// Large sentinel values mean "not ready yet"; callers must treat them as waiting, not as a
        /// real delay. Otherwise returns the remaining local milliseconds, e.g. server time 10500
        /// converted against local 10000 gives 500.
        /// </summary>
        private uint get_ms_until_syncpoint(int sync_id, ISynchronizer s, bool is_spectator)
        {
            if (!is_spectator && sync_id != m_sync_point.sync_id)
                return 4000000; // It's an ID mismatch and it's not a spectator, so synchronization always fails...

            if (m_sync_point.sync_id < 0)
                return 3000000; // Local sync ID is still invalid...

            UInt32 server_ts;
            if (s.ConvertServerToLocalMS(out server_ts, (UInt32)m_sync_point.global_time) == false)
                return 2000000; // can't convert time yet.

            UInt32 local_ts = s.Clock().ElapsedMilliseconds();
            // Guards the unsigned subtraction: a point already passed returns 0 instead of
            // wrapping to a huge value.
            if (server_ts < local_ts)
                return 0;
            return server_ts - local_ts;
        }

        // ISyncPointHandler implementation

        void ISyncPointHandler.ResetSyncPoints()
        {
            m_sync_id = -1;
            m_sync_point = new PhysType.SyncPointPair();
        }

        void ISyncPointHandler.RequestSyncPoint(SyncPointType t)
        {
            // Race starts request an 8000 ms lead; every other sync point type requests 5000 ms.
            int default_sync_point_ms = (t == SyncPointType.RaceStart) ? 8000 : 5000;
            m_sync_id = PhysDLL.MultiRequestNewSyncPoint(default_sync_point_ms);
        }

        UInt32 ISyncPointHandler.GetMillisecondsUntilPoint(SyncPointType t, ISynchronizer s, bool is_spectator)
        {
            return get_ms_until_syncpoint(m_sync_id, s, is_spectator);
        }

        void ISyncPointHandler.NotifySyncPointComplete(SyncPointType t, bool is_spectator)
        {
            // Regardless of who is waiting at the sync point, everyone has the same sync id when this happens
            // m_sync_point will either be actually aligned with the sync_point, OR it will could be set to sp_id -- 
            // because spectator users get the last sp_id value.
            PhysDLL.MultiNotifySyncPoint(m_sync_point.sync_id);
            // Invalidated after notifying, so waiting reports not-ready until a received packet
            // fills in the next point.
            m_sync_point.sync_id = -1;
        }

        // IPacketHandler Implementation
        WebAPI.IWWWError IPacketHandler.HandleIncomingPacket(FrameworkNetPacket pk)
        {
            // A null error means the packet is dropped silently once physics is not running.
            if (!physdll_is_live())
                return null; // It's ok to drop these after we're dead...

            // The received packet may update m_sync_point through the ref argument; this is how
            // sync points arrive from the server.
            PhysType.MultiReceivePacketResult status = PhysDLL.MultiReceivePacket(pk, ref m_sync_point);
            switch (status)
            {
                    case PhysType.MultiReceivePacketResult.OK:
                        return null;
                    case PhysType.MultiReceivePacketResult.BAD_FORMAT:
                        return new WebAPI.TransportError("Incompatible client version.");
                    case PhysType.MultiReceivePacketResult.RELIABLE_PROTOCOL_FAILURE:
                        return new WebAPI.TransportError("Excessive network loss.");
                    case PhysType.MultiReceivePacketResult.TOTAL_DLL_FAILURE:
                        return new WebAPI.TransportError("Internal error.");
                    default:
                        return new WebAPI.TransportError("Unknown internal error.");
            }
        }

        bool IPacketHandler.MakeOutgoingPacket(FrameworkNetPacket pk)
        {
            if (!physdll_is_live())
                return false; // It's ok to drop these after we're dead...

            return PhysDLL.MultiSendPacket(pk);
        }
    }
}
