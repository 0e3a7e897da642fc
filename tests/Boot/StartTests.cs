using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

/// <summary>The start job: the Player run as the README's start command, in a process of its own.</summary>
public class StartTests
{
	[Fact]
	public void Player_start_plays_the_intro_then_opens_the_title_screen_and_waits_there()
	{
		string user = Directory.CreateTempSubdirectory("game-start-user-").FullName;
		try
		{
			// Input redirected: a check's run, whose frames step as fast as they can (no one types at it).
			ProcessStartInfo psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
			psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
			psi.ArgumentList.Add("600");
			psi.Environment["USERPROFILE"] = user;
			psi.Environment.Remove("WEB_SERVICE_URL"); // as the start command: no web service set (the online tests set one)
			using Process p = Process.Start(psi);
			Task<string> output = p.StandardOutput.ReadToEndAsync(), errors = p.StandardError.ReadToEndAsync();
			Assert.True(p.WaitForExit(120000));
			string log = output.Result;
			Assert.Equal("", errors.Result);
			Assert.DoesNotContain("[Error]", log);
			Assert.DoesNotContain("[Exception]", log);
			Assert.Contains("scene loaded: UnityPlatformMoviePlayer", log);
			Assert.Contains("scene loaded: Main (Single)", log);
			Assert.Contains("scene loaded: Common_MachTitle", log);
			// No key was pressed: the title screen still waits, and nothing quit.
			Assert.DoesNotContain("Common_LoadingAssets", log);
			Assert.Contains("stopped after 600 frames" + Environment.NewLine, log);
		}
		finally { Directory.Delete(user, true); }
	}
}
