// Stand-in for the title connection of the native networking library: the link a joined game
// session opens to its title server (the join answer's backend address, port, cipher and sequence
// numbers). Here it is a loopback on this machine: it counts as connected once created, outgoing
// packets the handler writes are accepted and go nowhere but a race sync point request, which the
// title server answers with the point on its clock (no other peer sends anything), and the clock
// sync runs against a server clock kept in this process. The session's users come from the web
// service (NetBridge's user lists), not from this link.
using System.Diagnostics;
using DORNEMEX.NG;
using WebAPI;

public static class TitleConnection
{
	/// <summary>Null when the join answer lacks what a connection needs (the caller reports it).</summary>
	public static ITitleConnection Create(CryptoDLL.StaticConnectionData data, PacketHandler handler)
	{
		if (data == null || data.join == null || !data.join.IsValid() || handler == null)
		{
			return null;
		}
		return new Loopback(data, handler);
	}

	/// <summary>The stand-in library writes no log, so there is nothing to hook up.</summary>
	public static void InstallCryptoLogFunc()
	{
	}

	class Loopback : ITitleConnection, ISynchronizer, ITitleConnectionClock
	{
		readonly IPacketHandler m_handler;
		readonly FrameworkNetPacket m_out = new FrameworkNetPacket();
		// The title server's clock runs from the moment the connection opened; the local clock from
		// its last Reset.
		readonly Stopwatch m_server_clock = Stopwatch.StartNew();
		readonly Stopwatch m_clock = Stopwatch.StartNew();
		uint m_cli_seq;
		bool m_sync_pending, m_synced, m_disposed;
		long m_server_minus_local;
		int m_lat2way;

		public Loopback(CryptoDLL.StaticConnectionData data, PacketHandler handler)
		{
			m_handler = handler;
			m_cli_seq = data.join.backend.isn.cli_seq;
		}

		public IWWWError FixedUpdate()
		{
			if (m_disposed)
			{
				return new TransportError("Connection closed.");
			}
			m_out.len = 0;
			if (m_handler.MakeOutgoingPacket(m_out))
			{
				++m_cli_seq;
				// The title server answers a sync point request (the phys stand-in's 'R': id, lead in
				// ms) with the point on its clock ('P': id, time as a double).
				if (m_out.len == 9 && m_out.data[0] == (byte)'R')
				{
					var answer = new FrameworkNetPacket { len = 13 };
					answer.data[0] = (byte)'P';
					System.Array.Copy(m_out.data, 1, answer.data, 1, 4);
					double point = m_server_clock.ElapsedMilliseconds + System.BitConverter.ToInt32(m_out.data, 5);
					System.BitConverter.GetBytes(point).CopyTo(answer.data, 5);
					IWWWError error = m_handler.HandleIncomingPacket(answer);
					if (error != null)
					{
						return error;
					}
				}
			}
			if (m_sync_pending)
			{
				// One request/answer exchange with the server clock, timed on the local clock.
				uint sent = ElapsedMilliseconds();
				uint server_ms = (uint)m_server_clock.ElapsedMilliseconds;
				uint answered = ElapsedMilliseconds();
				m_lat2way = (int)(answered - sent);
				m_server_minus_local = (long)server_ms - (sent + m_lat2way / 2);
				m_sync_pending = false;
				m_synced = true;
			}
			return null;
		}

		public IWWWError Update()
		{
			return m_disposed ? new TransportError("Connection closed.") : null;
		}

		public ISynchronizer Synchronizer()
		{
			return this;
		}

		public void Dispose()
		{
			m_disposed = true;
		}

		public void StartSync()
		{
			m_synced = false;
			m_sync_pending = true;
		}

		public bool IsSynced()
		{
			return m_synced;
		}

		public bool ConvertServerToLocalMS(out uint local_ms, uint server_ms)
		{
			local_ms = 0;
			long l = (long)server_ms - m_server_minus_local;
			if (!m_synced || l < 0)
			{
				return false;
			}
			local_ms = (uint)l;
			return true;
		}

		public int GetLat2Way()
		{
			return m_lat2way;
		}

		public ITitleConnectionClock Clock()
		{
			return this;
		}

		public uint ElapsedMilliseconds()
		{
			return (uint)m_clock.ElapsedMilliseconds;
		}

		public void Reset()
		{
			m_clock.Restart();
			// The server's clock keeps running, so an earlier sync no longer holds.
			m_synced = false;
		}
	}
}
