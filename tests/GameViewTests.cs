using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Alralia;
using SFML.Graphics;
using SFML.Window;
using Xunit;

/// <summary>
/// Draws a 9x9 room with the player in its middle, facing east, 3.5 from the east wall, and reads
/// the frame back.
/// </summary>
[Collection("window")]
public class GameViewTests : IDisposable {
	string config = File.ReadAllText("config.ini");
	RenderWindow window = new RenderWindow(new VideoMode(800, 600), "", Styles.Close | Styles.Titlebar);
	GameView view;
	
	public GameViewTests() {
		view = new GameView(window);
		var map = new int[9, 9];
		for (int i = 0; i < 9; i++) map[0, i] = map[8, i] = map[i, 0] = map[i, 8] = 1;
		var player = new Mob(Mob.Alignment.Player) { X = 4.5f, Y = 4.5f };
		view.OnUpdateMap(map);
		view.OnUpdateMobs(player, new List<Mob> { player });
	}
	
	public void Dispose() {
		File.WriteAllText("config.ini", config);
		AppConfig.LoadConfig();
		window.Close();
	}
	
	Image Frame() {
		view.Render();
		return window.Capture();
	}
	
	// Edits config.ini, then reloads as Program's GainedFocus handlers do.
	void Configure(string key, string value) {
		File.WriteAllText("config.ini", Regex.Replace(config, key + " = \\w+", key + " = " + value));
		AppConfig.LoadConfig();
		view.Reload();
	}
	
	[Fact]
	public void WallStraightAheadIsAsTallAsItsDistanceGivesBetweenCeilingAndFloor() {
		double viewDist = window.Size.X / 2 / Math.Tan(double.Parse(AppConfig.Config["user", "fov"]) * Math.PI / 360);
		uint height = (uint)Math.Round(viewDist / 3.5);
		uint top = (uint)Math.Round((window.Size.Y - height) / 2.0);
		uint x = window.Size.X / 2 + 1;
		Color wall = new Image("assets/chex.png").GetPixel(0, 0);
		
		Image frame = Frame();
		Assert.Equal(Color.Black, frame.GetPixel(x, top - 1));
		Assert.Equal(wall, frame.GetPixel(x, top));
		Assert.Equal(wall, frame.GetPixel(x, top + height - 1));
		Assert.Equal(new Color(16, 16, 16), frame.GetPixel(x, top + height));
	}
	
	[Fact]
	public void RaysLeavingAnOpenMapLeftwardsOrUpwardsDrawNoWall() {
		var player = new Mob(Mob.Alignment.Player) { X = 4.5f, Y = 4.5f };
		view.OnUpdateMap(new int[9, 9]);
		foreach (float rot in new[] { (float)Math.PI, (float)Math.PI * 3 / 2 }) {
			player.Rot = rot;
			view.OnUpdateMobs(player, new List<Mob> { player });
			Assert.Equal(Color.Black, Frame().GetPixel(window.Size.X / 2, window.Size.Y / 2 - 1));
		}
	}
	
	[Fact]
	public void GainingFocusAppliesAnEditedConfig() {
		var wallCell = new Color(128, 128, 128);
		Assert.Equal(wallCell, Frame().GetPixel(5, 55));
		
		Configure("drawMinimap", "false");
		Assert.NotEqual(wallCell, Frame().GetPixel(5, 55));
	}
	
	[Fact]
	public void DiagTextShowsTheLoopsTimesOnlyWhenSwitchedOn() {
		var loop = new GameLoop(60) { Render = view.Render };
		Thread.Sleep(20);
		loop.Run();
		view.SetDiagTimes(loop.UpdateTime, loop.RenderTime, loop.GameTime);
		Assert.True(TextShown(Frame()));
		
		Configure("drawDiagText", "false");
		Assert.False(TextShown(Frame()));
	}
	
	static bool TextShown(Image frame) {
		for (uint y = 0; y < 40; y++)
			for (uint x = 0; x < 100; x++)
				if (!frame.GetPixel(x, y).Equals(Color.Black)) return true;
		return false;
	}
}
