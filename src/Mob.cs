/*
 * Represents an actor on the map. Move wraps Rot into [0, 2π), turns by Dir·RotSpeed, then applies
 * the run step along Rot and the strafe step perpendicular to it. Each step passes through the
 * CanMove delegate, which returns the allowed position, so CanMove must be set before Move.
 */
using System;
using SFML.Window;

namespace Alralia {
	
	
	public class Mob {
		public float X, Y, Rot, Dir, Run, Strafe;
		public MoveTest CanMove;
		public Alignment Align;
		
		public float MoveSpeed = 0.05f;
		public float RotSpeed  = (float)Math.PI/45.0f;
		
		public enum Alignment {
			Player,
			Enemy
		}
		
		public delegate Vector2f MoveTest(float x, float y, float toX, float toY);
		
		public Mob(Alignment alignment) {
			this.Align = alignment;
		}
		
		public void Move() {
			// convert rot to 0..2pi
			while (Rot < 0) Rot += AppConfig.TwoPIf;
			if (Rot >= AppConfig.TwoPIf) Rot -= AppConfig.TwoPIf;
			
			float runDist = Run * MoveSpeed;
			float strafeDist = Strafe * MoveSpeed;
			
			// The turn is applied after wrapping, so Rot can leave [0, 2π) by one step until the
			// next call.
			Rot += Dir * RotSpeed;
			float angle = Rot;
			
			Vector2f moveVec = new Vector2f((float)Math.Cos(angle) * runDist, (float)Math.Sin(angle) * runDist);
			
			// Check collisions
			Vector2f result = CanMove(X, Y, X + moveVec.X, Y + moveVec.Y);
			X = result.X;
			Y = result.Y;
			
			angle += (float)Math.PI / 2;
			moveVec = new Vector2f((float)Math.Cos(angle) * strafeDist, (float)Math.Sin(angle) * strafeDist);
			
			result = CanMove(X, Y, X + moveVec.X, Y + moveVec.Y);
			X = result.X;
			Y = result.Y;
		}
	}
}
