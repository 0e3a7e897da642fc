// Online play through the game's own web layer (BrowseServiceAPI, NewsfeedManager)
// against the web service stand-in, which each run starts on a free local port.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using DORNEMEX;
using DORNEMEX.NG;
using WebAPI;
using Xunit;

namespace Tests.Platform
{
	public sealed class WebServiceFixture : IDisposable
	{
		public readonly WebServiceStandIn.Server Server;

		public WebServiceFixture()
		{
			Server = BootedGame.StartWebService();
			Environment.SetEnvironmentVariable("WEB_SERVICE_URL", Server.BaseUrl);
			// The error queue NetBridge reports to, as NetGameModel makes it.
			new DORNEMEX.GameState.NetErrorQueue();
			Online.Run(PlatformProxy.UserBegin());
		}

		public void Admin(string route, string json)
		{
			using (var c = new HttpClient())
				c.PostAsync(Server.BaseUrl + "admin/" + route, new StringContent(json, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
		}

		public void Dispose() { Server.Dispose(); }
	}

	[Collection("Game")]
	public class Online : IClassFixture<WebServiceFixture>
	{
		readonly WebServiceFixture m_ws;
		public Online(WebServiceFixture ws) { m_ws = ws; }

		/// <summary>Steps a coroutine (and the coroutines it yields) until it ends.</summary>
		internal static void Run(IEnumerator e)
		{
			DateTime deadline = DateTime.UtcNow.AddSeconds(30);
			var stack = new Stack<IEnumerator>();
			stack.Push(e);
			while (stack.Count > 0)
			{
				Assert.True(DateTime.UtcNow < deadline, "coroutine timed out");
				IEnumerator top = stack.Peek();
				if (!top.MoveNext()) { stack.Pop(); continue; }
				if (top.Current is IEnumerator inner) stack.Push(inner);
				else Thread.Sleep(1);
			}
		}

		/// <summary>Steps engine frames until the condition holds, giving requests wall time to answer.</summary>
		static bool frames_until(Func<bool> condition)
		{
			DateTime deadline = DateTime.UtcNow.AddSeconds(30);
			while (!condition() && DateTime.UtcNow < deadline)
			{
				UnityEngine.StandIn.Engine.Step();
				Thread.Sleep(1);
			}
			return condition();
		}

		[Fact]
		public void NewsFeed_FetchedCachedThenReadFromCache()
		{
			m_ws.Admin("news", "{\"Id\":7,\"Title\":\"Season opens\",\"Text\":\"First race this weekend.\"}");
			string cache = Path.Combine(PlatformProxy.platformFeatures.GetTemporaryStorage().GetSubdir("newsfeed"), "cache.dat");
			File.Delete(cache);
			var online = new NewsfeedManager(new BrowseServiceAPI(NGUtil.GetBaseURL(), null));
			Assert.True(frames_until(() => !online.IsUpdating() && online.Items().Count > 0));
			Assert.Equal("Season opens", online.Items().Single(n => n.Id == 7).Title);
			Assert.True(File.Exists(cache));
			// With the service unreachable the items come from the cache alone.
			var offline = new NewsfeedManager(new BrowseServiceAPI("http://127.0.0.1:1/", null));
			Assert.True(frames_until(() => !offline.IsUpdating() && offline.Items().Count > 0));
			Assert.Equal("First race this weekend.", offline.Items().Single(n => n.Id == 7).Text);
			offline.Destroy();
			File.Delete(cache);
		}

		/// <summary>The game's sign-in (the request its platform auth makes, sent through its web layer): the service user it gets.</summary>
		internal static string SignIn()
		{
			IEnumerator<IWWWResult> request = PlatAuth.Create().MakeUserCreateRequest();
			request.MoveNext();
			IEnumerator<IWWWResult> login = new WebapiBridge(NGUtil.GetBaseURL()).Login((WebAPI.Request.UserSessionCreateRequest)request.Current.Data());
			while (login.MoveNext() && login.Current == null) Thread.Sleep(1);
			return ((WebAPI.InternalResponse.UserSessionCreateResponse)login.Current.Data()).session_id;
		}

		[Fact]
		public void SignIn_SecondProgramStartOnThisMachine_IsTheSameServiceUser()
		{
			// Another start of the program on this machine, a process of its own (the StartupHook below, run before its
			// host's Main), signs in the same user first; this start's sign-in is that service user again.
			var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
			psi.ArgumentList.Add(typeof(Online).Assembly.Location);
			psi.Environment["DOTNET_STARTUP_HOOKS"] = typeof(Online).Assembly.Location;
			using Process p = Process.Start(psi);
			System.Threading.Tasks.Task<string> second = p.StandardOutput.ReadToEndAsync();
			Assert.True(p.WaitForExit(30000));
			Assert.Equal(second.Result, SignIn());
		}
	}
}

/// <summary>The other program start of the sign-in test (DOTNET_STARTUP_HOOKS): the game's sign-in, its service user written out, then the process ends.</summary>
internal static class StartupHook
{
	public static void Initialize()
	{
		new PlatformProxy();
		PlatformProxy.platformUserFeatures.UpdateUserInfo();
		Console.Write(Tests.Platform.Online.SignIn());
		Environment.Exit(0);
	}
}
