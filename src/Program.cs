/*
 * The entry point builds an SFML window from the window config section and wires GameState and
 * GameView together through delegates. It then dispatches events and runs the game loop until the
 * window closes. On regaining focus, the handlers run in subscription order, so AppConfig reloads
 * before state and view read from it.
 */
using System;
using SFML.Graphics;
using SFML.Window;



namespace Alralia {
	class Program {
		public static void Main(string[] args) {
			
			// Init window
			uint width, height;
			Styles style;
			
			// This first access to AppConfig runs its static constructor, which loads config.ini.
			width = uint.Parse(AppConfig.Config["window", "width" ]);
			height = uint.Parse(AppConfig.Config["window", "height"]);
			style = Styles.Close | Styles.Titlebar;
			if (bool.Parse(AppConfig.Config["window", "fullscreen"]))
				style = style | Styles.Fullscreen;
			
			var window = new RenderWindow(new VideoMode(width, height), "", style);
			
			window.Closed += (sender, e) => window.Close();
			
			// Window main loop
			var mainLoop = new GameLoop(60);
			
			
			// Init classes
			
			var state = new GameState();
			var view = new GameView(window);
			
			window.GainedFocus += (object sender, EventArgs e) => AppConfig.LoadConfig();
			window.GainedFocus += (object sender, EventArgs e) => state.LoadConfig();
			window.GainedFocus += (object sender, EventArgs e) => view.Reload();
			window.GainedFocus += (object sender, EventArgs e) => state.OnFocus(true);
			window.LostFocus   += (object sender, EventArgs e) => state.OnFocus(false);
			
			// Message passing
			state.UpdateMap  = view.OnUpdateMap;
			state.UpdateMobs = view.OnUpdateMobs;
			state.GetMouse   = () => Mouse.GetPosition(window).X;
			state.CenterMouse= () => Mouse.SetPosition(new Vector2i((int)window.Size.X, (int)window.Size.Y) / 2, window);
			
			// rebind mainLoop
			mainLoop.Update     = state.Update;
			mainLoop.Render     = view.Render;
			
			// Init
			state.Init();
			view.Init();
			
			// Hide cursor
			window.SetMouseCursorVisible(false);
			
			while(window.IsOpen()) 
			{
				window.DispatchEvents();
				mainLoop.Run();
				view.SetDiagTimes(mainLoop.UpdateTime, mainLoop.RenderTime, mainLoop.GameTime);
			}
		}
	}
}
