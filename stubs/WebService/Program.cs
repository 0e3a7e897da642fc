// Stand-in for the game's online web service (user sessions, game sessions and rounds, scores,
// leaderboards, stats, tournaments, news). A plain HttpListener bound to 127.0.0.1; every answer
// is built from what clients (and the admin routes) sent it. Port: --port N or WEB_SERVICE_PORT.
using System;
using System.Threading;

namespace WebServiceStandIn
{
	static class Program
	{
		static int Main(string[] args)
		{
			int port = Server.PortSetting(args);
			using (var server = new Server(port))
			{
				server.Start();
				Console.WriteLine("web service stand-in listening on " + server.BaseUrl);
				var quit = new ManualResetEvent(false);
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
				quit.WaitOne();
			}
			return 0;
		}
	}
}
