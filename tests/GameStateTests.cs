using System;
using System.Collections.Generic;
using Alralia;
using SFML.Window;
using Xunit;

/// <summary>
/// GameState joined as Program joins it, with fakes for the mouse alone.
/// </summary>
[Collection("window")]
public class GameStateTests {
	GameState state = new GameState();
	int[,] map;
	Mob player;
	List<Mob> mobs;
	int mouse = 400;
	
	public GameStateTests() {
		state.UpdateMap = m => map = m;
		state.UpdateMobs = (p, list) => { player = p; mobs = list; };
		state.GetMouse = () => mouse;
		state.CenterMouse = () => mouse = 400;
		state.Init();
	}
	
	[Fact]
	public void InitHandsOnAWalledMapWithThePlayerAndEnemiesInOpenCells() {
		for (int x = 0; x < map.GetLength(1); x++) Assert.True(map[0, x] > 0 && map[map.GetLength(0) - 1, x] > 0);
		for (int y = 0; y < map.GetLength(0); y++) Assert.True(map[y, 0] > 0 && map[y, map.GetLength(1) - 1] > 0);
		Assert.Equal(Mob.Alignment.Player, player.Align);
		Assert.Contains(player, mobs);
		Assert.Contains(mobs, m => m.Align == Mob.Alignment.Enemy);
		Assert.All(mobs, m => Assert.Equal(0, map[(int)m.Y, (int)m.X]));
	}
	
	[Fact]
	public void MouseTurnsThePlayerOnlyWhileTheWindowHasFocus() {
		float rot = player.Rot;
		mouse += 50;
		state.Update();
		Assert.Equal(rot, player.Rot);
		Assert.Equal(450, mouse);
		
		state.OnFocus(true);
		mouse += 50;
		state.Update();
		Assert.Equal(rot + 50 * float.Parse(AppConfig.Config["user", "mouseSensitivity"]), player.Rot, 5);
		Assert.Equal(400, mouse);
	}
	
	[Fact]
	public void MobRunningIntoAWallStopsShortOfIt() {
		Mob enemy = mobs.Find(m => m.Align == Mob.Alignment.Enemy);
		enemy.Run = 1;
		for (int i = 0; i < 1000; i++) state.Update();
		float x = enemy.X, y = enemy.Y;
		state.Update();
		
		Assert.Equal((x, y), (enemy.X, enemy.Y));
		Assert.Equal(0, map[(int)y, (int)x]);
		Assert.True(map[(int)(y + Math.Sin(enemy.Rot) * enemy.MoveSpeed), (int)(x + Math.Cos(enemy.Rot) * enemy.MoveSpeed)] > 0);
	}
	
	[Fact]
	public void MobRunsAlongItsFacingStrafesToItsRightTurnsByRotSpeedAndKeepsARefusedPosition() {
		Mob.MoveTest free = (x, y, toX, toY) => new Vector2f(toX, toY);
		var runner = new Mob(Mob.Alignment.Enemy) { X = 5, Y = 5, Run = 1, Dir = 1, CanMove = free };
		runner.Move();
		Assert.Equal(runner.RotSpeed, runner.Rot, 5);
		Assert.Equal(5 + Math.Cos(runner.RotSpeed) * runner.MoveSpeed, runner.X, 5);
		Assert.Equal(5 + Math.Sin(runner.RotSpeed) * runner.MoveSpeed, runner.Y, 5);
		
		var strafer = new Mob(Mob.Alignment.Enemy) { X = 5, Y = 5, Strafe = 1, CanMove = free };
		strafer.Move();
		Assert.Equal(5, strafer.X, 5);
		Assert.Equal(5 + strafer.MoveSpeed, strafer.Y, 5);
		
		var blocked = new Mob(Mob.Alignment.Enemy) { X = 5, Y = 5, Run = 1, Strafe = 1, CanMove = (x, y, toX, toY) => new Vector2f(x, y) };
		blocked.Move();
		Assert.Equal((5f, 5f), (blocked.X, blocked.Y));
	}
}
