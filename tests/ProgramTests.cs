using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Alralia;
using Xunit;

// Tests that open a window, in this process or another, run one at a time.
[Collection("window")]
public class ProgramTests {
	[Fact]
	public void GameStartsFromConfigAndKeepsRunning() {
		var game = Process.Start(new ProcessStartInfo("dotnet", "Alralia.dll") { WorkingDirectory = AppContext.BaseDirectory });
		try {
			Thread.Sleep(4000);
			Assert.False(game.HasExited);
		} finally {
			game.Kill();
		}
	}
	
	[Fact]
	public void GameLoopWaitsForAStepAndCatchesUpAtMostMaxFrameSkipPlusOne() {
		int updates = 0, renders = 0;
		var loop = new GameLoop(60) { Update = () => updates++, Render = () => renders++ };
		loop.Run();
		Assert.Equal((0, 0), (updates, renders));
		
		Thread.Sleep(500);
		loop.Run();
		Assert.Equal((6, 1), (updates, renders));
	}
	
	[Fact]
	public void LogPrintsItsArgumentsOnOneLine() {
		var output = new StringWriter();
		var console = Console.Out;
		Console.SetOut(output);
		try {
			AppConfig.Log("pos", 3, true);
		} finally {
			Console.SetOut(console);
		}
		Assert.Equal("pos 3 True " + Environment.NewLine, output.ToString());
	}
	
	[Fact]
	public void IniReadsTrimmedValuesBySectionSkipsCommentsAndNamesMissingKeys() {
		string file = Path.GetTempFileName();
		File.WriteAllText(file, "; comment\n\n[window]\n  title  =  a game  \n# title = commented\n[user]\ntitle=2\n");
		var ini = new Ini(file);
		File.Delete(file);
		
		Assert.Equal("a game", ini["window", "title"]);
		Assert.Equal("2", ini["user", "title"]);
		var error = Assert.Throws<KeyNotFoundException>(() => ini["window", "width"]);
		Assert.Contains("width", error.Message);
		Assert.Contains("[window]", error.Message);
		Assert.Throws<KeyNotFoundException>(() => ini["render", "title"]);
	}
}
