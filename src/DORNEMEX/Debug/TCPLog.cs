/*
 * Sends formatted log lines to a remote host over TCP, optionally wrapped in TLS. The constructor
 * starts an asynchronous connect. connect_cb and authenticate_cb then move m_conn_state from
 * Connecting through Authenticating to ReadyToWrite, or to NotConnected on any failure. Until
 * writing is possible, send_log queues newline-terminated lines in m_queued_logs, and a later
 * flush sends the whole queue in one write. No code path leaves NotConnected, so from then on
 * every line is dropped. The callbacks run on threads other than the logging callers and share the
 * state and queue with them.
 */
using System;
using UnityEngine;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Net;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace DORNEMEX.Debug {
	public class TCPLog : ILogHandler {
		enum ConnectionState {
			Connecting,
			Connected,
			Authenticating,
			ReadyToWrite,
			NotConnected,
		}

		public enum TLS{
			Enabled,
			None,
		}

		/// <summary>
		/// The server certificate is accepted only when the platform's chain and name checks report
		/// no policy error.
		/// </summary>
		static bool validate_certificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
			return sslPolicyErrors == SslPolicyErrors.None;
		}


		// If our internal string builder gets bigger than this, then we're likely having
		// trouble with network writes (aka: unable to authenticate). When this happens
		// we'll just start skipping log messages to be safe.
		const int MAX_BUFFER_LENGTH = 4*1024;

		private TLS m_tls;
		private TcpClient m_cli;
		private ILogFormatter m_fmt;
		private Stream m_write_stream;
		private StringBuilder m_queued_logs;
		private ConnectionState m_conn_state;
		private string m_authenticate_hostname;

		public TCPLog(string address, int port, TLS tls, ILogFormatter fmt) {
			this.m_queued_logs = new StringBuilder();
			this.m_authenticate_hostname = address;
			this.m_fmt = fmt;
			this.m_tls = tls;
			this.m_write_stream = null;
			this.m_conn_state = ConnectionState.Connecting;
			try {
				// Binding to IPAddress.Any with port 0 lets the OS choose the local address and
				// port. A synchronous failure here leaves the sink NotConnected for its whole
				// life.
				this.m_cli = new TcpClient(new IPEndPoint(IPAddress.Any, 0));
				this.m_cli.BeginConnect(address, port, new AsyncCallback(connect_cb), this);
			} catch(Exception) {
				this.m_conn_state = ConnectionState.NotConnected;
			}
		}

		void flush() {
			// Only the ReadyToWrite state writes; in any other state lines stay queued. The buffer
			// is cleared even when write_network fails, so those lines are not resent.
			if (this.m_conn_state == ConnectionState.ReadyToWrite && this.m_queued_logs != null) {
				this.write_network(this.m_queued_logs.ToString());
				this.m_queued_logs.Length = 0;
			}
		}

		void connect_cb(IAsyncResult r) {
			try {
				m_cli.EndConnect(r);
				this.m_conn_state = this.m_cli.Connected ? ConnectionState.Connected : ConnectionState.NotConnected;
			} catch(Exception) {
				this.m_conn_state = ConnectionState.NotConnected;
			}

			if (this.m_conn_state == ConnectionState.Connected) {
				if(this.m_tls == TLS.Enabled)
				{
					this.m_conn_state = ConnectionState.Authenticating;
					// The host name given to the constructor is the name checked against the
					// certificate, and validate_certificate decides whether it is accepted.
					var stream = new SslStream(this.m_cli.GetStream(), false, validate_certificate);
					stream.BeginAuthenticateAsClient(this.m_authenticate_hostname, new AsyncCallback(authenticate_cb), stream);
				}
				else
				{
					this.m_conn_state = ConnectionState.ReadyToWrite;
					this.m_write_stream = this.m_cli.GetStream();
					// Lines queued while connecting are sent here, because no further send may
					// come.
					this.flush(); // dump the buffer
				}
			}
		}

		void authenticate_cb(IAsyncResult r) {
			var ssl_stream = r.AsyncState as SslStream;
			try {
				ssl_stream.EndAuthenticateAsClient(r);
			} catch(Exception) {
				this.m_conn_state = ConnectionState.NotConnected;
				return;
			}
			// This path does not flush, so lines queued during the handshake go out with the next
			// send_log call.
			if (ssl_stream.IsAuthenticated) {
				this.m_conn_state = ConnectionState.ReadyToWrite;
				this.m_write_stream = ssl_stream;
			} else {
				this.m_conn_state = ConnectionState.NotConnected;
			}
		}

		/// <summary>
		/// Bytes are written with no length framing; the receiver can separate entries only by the
		/// newline that send_log appends. Any write exception marks the sink NotConnected.
		/// </summary>
		void write_network(string s) {
			var bytes = System.Text.Encoding.UTF8.GetBytes(s);
			if(bytes != null && bytes.Length > 0) {
				try {
					m_write_stream.Write(bytes, 0, bytes.Length);
				} catch(Exception) {
					this.m_conn_state = ConnectionState.NotConnected;
				}
			}
		}

		void send_log(string s) {
			if (this.m_conn_state == ConnectionState.NotConnected) {
				// if we're unable to communicate with the backend, all of our log messages are taken over
				// by whatever unity entity is sinking logs.
				return;
			}

			// We could get into a situation where we're never able to connect and all of our queued logs
			// are just building up in here. If we do end up with a large internal string builder, just skip the
			// queued log messages because the system is somehow messed up.
			if (this.m_queued_logs.Length < MAX_BUFFER_LENGTH) {
				this.m_queued_logs.AppendFormat("{0}\n", s);
			}
			this.flush();
		}

		void ILogHandler.LogStructured(LogLevel l, string message, LogFields fields) {
			send_log(m_fmt.FormatStructured(l, message, fields));
		}

		void ILogHandler.Log(LogLevel l, UnityEngine.Object context, string fmt, params object[] args) {
			send_log(m_fmt.Format(l, context, fmt, args));
		}

		/// <summary>
		/// Closing the client also closes its network stream; a later write then throws, and
		/// write_network switches the sink to NotConnected.
		/// </summary>
		void ILogHandler.Close() {
			if(this.m_cli != null)
				this.m_cli.Close();
		}
	}
}
