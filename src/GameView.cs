/*
 * Draws a raycast first-person view of an integer grid map with SFML, with an optional top-down
 * minimap. Each frame, CastRays sends one ray per screen strip from the player. CastSingleRay
 * walks the grid to the nearest wall, turns the hit into a textured quad in strips, and adds a
 * magenta debug line. OnUpdateMap and OnUpdateMobs must supply the map and the player before
 * Render runs, because the ray walk reads both. Reload recomputes the projection from the window
 * width and the config. The minimap layers share one transform and use 10 pixels per map cell.
 */
using System;
using System.Collections.Generic;
using SFML.Window;
using SFML.Graphics;

namespace Alralia {
	
	public class GameView {
		RenderWindow window;
		Text fpsCounter;
		
		VertexArray minimapData, mobPositions, debugRays, strips;
		Vector2f[] vertCoords, texCoords;
		RenderStates stripStates;
		RectangleShape ceiling, floor;
		VertexArray mobViews;
		Texture texture;
		
		float screenWidth, stripWidth; double fov; int numRays; double fovHalf, viewDist;
		/// <summary>
		/// The map is indexed [y, x], so the width is dimension 1 and the height is dimension 0.
		/// </summary>
		int MapWidth { get { return map.GetLength(1); } }
		int MapHeight { get { return map.GetLength(0); } }
		int[,] map;
		Mob player;
		
		// Config
		float minimapScale;
		bool drawDebugRays, drawDebugMobs, drawDebugMobViews, drawMinimap, drawDiagText;
		RenderStates minimapStates;
		
		public GameView(RenderWindow window) {
			this.window = window;
			
			fpsCounter = new Text();
			fpsCounter.Font = new Font("assets/arial.ttf");
			fpsCounter.CharacterSize = 10;
			
			minimapData = new VertexArray(PrimitiveType.Quads);
			mobPositions = new VertexArray(PrimitiveType.Quads);
			mobViews = new VertexArray(PrimitiveType.Lines);
			debugRays = new VertexArray(PrimitiveType.Lines);
			texture = new Texture("assets/chex.png");
			strips = new VertexArray(PrimitiveType.Quads);
			texCoords = new Vector2f[4];
			vertCoords = new Vector2f[4];
			stripStates = new RenderStates(texture);
			
			Reload();
			
			ceiling = new RectangleShape(new Vector2f(window.Size.X, window.Size.Y / 2));
			ceiling.FillColor = Color.Black;
			
			floor = new RectangleShape(new Vector2f(window.Size.X, window.Size.Y / 2));
			floor.FillColor = new Color(16, 16, 16);
			floor.Position = new Vector2f(0, window.Size.Y / 2);
		}
		
		public void Init() {
			
		}
		
		public void Reload() {
			screenWidth = window.Size.X;
			stripWidth = float.Parse(AppConfig.Config["render", "stripWidth"]);
			fov = float.Parse(AppConfig.Config["user", "fov"]) * Math.PI / 180;
			// Ceiling gives a ray to a final partial strip; an 800-pixel width with stripWidth 3
			// gives 266.67, so 267 rays.
			numRays = (int)Math.Ceiling(screenWidth / stripWidth);
			fovHalf = fov / 2;
			// viewDist is the pixel distance from the eye to the projection plane that makes the
			// fov span the screen width; 800 pixels and a 60° fov give 400 / tan 30° ≈ 693.
			viewDist = (screenWidth / 2) / Math.Tan(fovHalf);
			minimapScale = float.Parse(AppConfig.Config["render", "minimapScale"]);
			
			drawDebugRays     = bool.Parse(AppConfig.Config["render", "drawDebugRays"]);
			drawDebugMobs     = bool.Parse(AppConfig.Config["render", "drawDebugMobs"]);
			drawDebugMobViews = bool.Parse(AppConfig.Config["render", "drawDebugMobViews"]);
			drawMinimap       = bool.Parse(AppConfig.Config["render", "drawMinimap"]);
			drawDiagText      = bool.Parse(AppConfig.Config["render", "drawDiagText"]);
			
			// Load textures
			var walls = new Image("assets/chex.png");
			// The existing texture object is updated in place, so stripStates, which was built
			// around it, keeps drawing with it.
			texture.Update(walls);
			
			Transformable transformMinimap = new Transformable();
			transformMinimap.Position = new Vector2f(0, 50);
			transformMinimap.Scale = new Vector2f(minimapScale, minimapScale);
			// The minimap sits 50 pixels below the top-left corner and is scaled by minimapScale;
			// the mob markers and debug rays use the same transform.
			minimapStates = new RenderStates(transformMinimap.Transform);
		}
		
		public void Render() {
			// CastRays refills strips and debugRays for this frame, and both are cleared after
			// Display; without the clear, quads from earlier frames would pile up.
			CastRays();
			
			window.Clear(Color.Blue);
			
			window.Draw(ceiling);
			window.Draw(floor);
			window.Draw(strips, stripStates);
			
			if (drawMinimap)      window.Draw(minimapData, minimapStates);
			if (drawDebugMobs)    window.Draw(mobPositions, minimapStates);
			if (drawDebugMobViews)window.Draw(mobViews, minimapStates);
			if (drawDebugRays)    window.Draw(debugRays, minimapStates);
			if (drawDiagText)     window.Draw(fpsCounter);
			
			window.Display();
			
			strips.Clear();
			debugRays.Clear();
		}
		
		void CastRays() {
			int stripIdx = 0;
			// The loop runs exactly numRays times, centred on zero: 5 rays give i from -2 to 2,
			// and 4 rays give -2 to 1.
			for (int i = -numRays / 2; i < -numRays / 2 + numRays; i++) {
				var strip = i * stripWidth;
				// The strips are evenly spaced on the projection plane, not in angle, so theta
				// equals atan(strip / viewDist); the centre strip, i = 0, gets theta 0.
				double rayDist = Math.Sqrt(strip * strip + viewDist * viewDist);
				double theta = Math.Asin(strip / rayDist);
				
				// Field of View
				double rayAngle = player.Rot + theta;
				
				CastSingleRay(rayAngle, stripIdx++);
			}
		}
		
		void CastSingleRay(double rayAngle, int stripIdx) {
			// In C#, % keeps the sign of the dividend, so negative angles are shifted up to bring
			// the angle into [0, 2π).
			rayAngle %= AppConfig.TwoPI;
			if (rayAngle < 0) rayAngle += AppConfig.TwoPI;
			
			bool facingRight = rayAngle > Math.PI * 3 / 2 || rayAngle < Math.PI / 2;
			bool facingDown = rayAngle < 0 || rayAngle > Math.PI;
			
			double cos = Math.Cos(rayAngle);
			double sin = Math.Sin(rayAngle);
			
			double hitDist = 0, textureX = 0;
			float hitX = 0, hitY = 0;
			
			// Run hor-hits
			double slope = sin / cos;
			// The first walk crosses vertical grid lines, stepping x by ±1 and y by the slope,
			// starting at the first line in the facing direction.
			double dirX = facingRight ? 1 : -1;
			double dirY = dirX * slope;
			double hitx = facingRight ? Math.Ceiling(player.X) : Math.Floor(player.X);
			double hity = player.Y + (hitx - player.X) * slope;
			
			// Moving left, the cell beyond grid line x is x - 1, so the walk stops at line 1.
			while (hitx >= (facingRight ? 0 : 1) && hitx < MapWidth && hity >= 0 && hity < MapHeight) {
				// The cell tested is the one just beyond the crossed line; moving left from line
				// x, that cell is x - 1.
				var wallCellX = (int)Math.Floor(hitx + (facingRight ? 0 : -1));
				var wallCellY = (int)Math.Floor(hity);
				
				if (map[wallCellY, wallCellX] > 0) {
					double deltaX = player.X - hitx;
					double deltaY = player.Y - hity;
					// The distance stays squared until the end, and zero means no wall hit yet.
					hitDist = deltaX * deltaX + deltaY * deltaY;
					hitX = (float)hitx;
					hitY = (float)hity;
					
					// textureX is the fractional position along the wall face; it is mirrored for
					// hits made while facing left.
					textureX = hity % 1;
					if (!facingRight) textureX = 1-textureX;
					
					break;
				}
				
				hitx += dirX;
				hity += dirY;
			}
			
			
			// Run vert-hits
			slope = cos / sin;
			// The second walk crosses horizontal grid lines, stepping y by ±1 and x by cos/sin;
			// when facingDown is true, y decreases.
			dirY = facingDown ? -1 : 1;
			dirX = dirY * slope;
			hity = facingDown ? Math.Floor(player.Y) : Math.Ceiling(player.Y);
			hitx = player.X + (hity - player.Y) * slope;
			
			
			while (hitx >= 0 && hitx < MapWidth && hity >= (facingDown ? 1 : 0) && hity < MapHeight) {
				var wallCellY = (int)Math.Floor(hity + (facingDown ? -1 : 0));
				var wallCellX = (int)Math.Floor(hitx);
				
				if (map[wallCellY, wallCellX] > 0) {
					double deltaX = hitx - player.X;
					double deltaY = hity - player.Y;
					double dist = (deltaX * deltaX + deltaY * deltaY);
					
					// Only replace if distance is closer than in y scanning
					if (hitDist == 0 || dist < hitDist) {
						hitDist = dist;
						hitX = (float)hitx;
						hitY = (float)hity;
						
						textureX = hitx % 1;
						if (facingDown) textureX = 1-textureX;
					}
					
					break;
				}
				
				hitx += dirX;
				hity += dirY;
			}
			
			if (hitDist != 0) { // we have a hit
				hitDist = (float)Math.Sqrt(hitDist);
				
				// fix fisheye
				hitDist = hitDist * (float)Math.Cos(player.Rot - rayAngle);
				
				// Cast a ray
				AddDebugRay(player.X, player.Y, hitX, hitY);
				// With no hit in either walk, no strip is added, so that column shows the ceiling
				// and floor. Height comes from viewDist divided by the corrected distance.
				AddStrip(stripIdx, hitDist, stripWidth, (float)textureX);
			}
		}
		
		
		public void OnUpdateMap(int[,] mapData) {
			minimapData.Clear();
			
			// The map is copied element by element, so later changes to the caller's array do not
			// reach the view.
			map = new int[mapData.GetLength(0), mapData.GetLength(1)];
			
			for (int i = 0; i < mapData.GetLength(0); i++) {
				for (int j = 0; j < mapData.GetLength(1); j++) {
					map[i, j] = mapData[i, j];
					
					// Open cells are white and walls gray, each a 10×10 quad at (x·10, y·10)
					// before the minimap transform.
					Color color = mapData[i, j] == 0 ? Color.White : new Color(128, 128, 128);
					minimapData.Append(new Vertex(new Vector2f(j * 10, i * 10), color));
					minimapData.Append(new Vertex(new Vector2f(10 + j * 10, i * 10), color));
					minimapData.Append(new Vertex(new Vector2f(10 + j * 10, 10 + i * 10), color));
					minimapData.Append(new Vertex(new Vector2f(j * 10, 10 + i * 10), color));
				}
			}
		}
		
		public void OnUpdateMobs(Mob player, List<Mob> mobs) {
			this.player = player;
			
			// The player is always stored, but markers and headings are rebuilt only while one of
			// them is drawn.
			if (!drawDebugMobs && !drawDebugMobViews) return;
			
			mobPositions.Clear();
			mobViews.Clear();
			
			
			foreach (Mob mob in mobs) {
				Color color = (mob.Align == Mob.Alignment.Player) ? Color.Green : Color.Red;
				// Each mob gets a 4×4 pixel square centred on its position: green for player
				// alignment, red for others.
				mobPositions.Append(new Vertex(new Vector2f(mob.X * 10 - 2, mob.Y * 10 - 2), color));
				mobPositions.Append(new Vertex(new Vector2f(mob.X * 10 + 2, mob.Y * 10 - 2), color));
				mobPositions.Append(new Vertex(new Vector2f(mob.X * 10 + 2, mob.Y * 10 + 2), color));
				mobPositions.Append(new Vertex(new Vector2f(mob.X * 10 - 2, mob.Y * 10 + 2), color));
				
				mobViews.Append(new Vertex(new Vector2f(mob.X * 10, mob.Y * 10), color));
				// The heading line is 10 pixels, one map cell, long in the direction of Rot.
				mobViews.Append(new Vertex(new Vector2f(mob.X * 10 + (float)Math.Cos(mob.Rot) * 10, mob.Y * 10 + (float)Math.Sin(mob.Rot) * 10), color));
			}
		}
		
		public void AddDebugRay(float x, float y, float toX, float toY) {
			if (!drawDebugRays) return;
			
			debugRays.Append(new Vertex(new Vector2f(x * 10, y * 10), Color.Magenta));
			debugRays.Append(new Vertex(new Vector2f(toX * 10, toY * 10), Color.Magenta));
		}
		
		public void AddStrip(int stripIdx, double dist, float stripWidth, float textureX) {
			// Wall height is inversely proportional to distance: with viewDist 693, a window 600
			// high and dist 3.3, height is 210 and the top is at 195.
			float height = (float)Math.Round(viewDist / dist);
			float y = (float)Math.Round((window.Size.Y - height) / 2f);
			
			// textureX goes from the 0..1 face fraction to a texel column, and the quad samples
			// stripWidth texels across the full texture height.
			textureX *= texture.Size.X;
			
			vertCoords[0] = new Vector2f(stripIdx * stripWidth, y);
			vertCoords[1] = new Vector2f(stripIdx * stripWidth + stripWidth, y);
			vertCoords[2] = new Vector2f(stripIdx * stripWidth + stripWidth, height + y);
			vertCoords[3] = new Vector2f(stripIdx * stripWidth, height + y);
			
			texCoords[0] = new Vector2f(textureX, 0);
			texCoords[1] = new Vector2f(textureX + stripWidth, 0);
			texCoords[2] = new Vector2f(textureX + stripWidth, texture.Size.Y);
			texCoords[3] = new Vector2f(textureX, texture.Size.Y);
			
			strips.Append(new Vertex(vertCoords[0], texCoords[0]));
			strips.Append(new Vertex(vertCoords[1], texCoords[1]));
			strips.Append(new Vertex(vertCoords[2], texCoords[2]));
			strips.Append(new Vertex(vertCoords[3], texCoords[3]));
		}
		
		public void SetDiagTimes(float updateTime, float renderTime, float gameTime) {
			// The framerate shown is the floor of 1000 divided by gameTime.
			fpsCounter.DisplayedString = string.Format("update: {0}\nrender: {1}\ngame: {2}\nframerate: {3}", updateTime, renderTime, gameTime, Math.Floor(1000 / gameTime));
		}
	}
}
