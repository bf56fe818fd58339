// Replacement for SFML.Net 2.1 (SFML.Window) over Debian's CSFML 2.5: only the members that the game calls.
using System;
using System.Runtime.InteropServices;
using SFML.Graphics;

namespace SFML.Window {
	[Flags]
	public enum Styles {
		Titlebar = 1,
		Close = 4,
		Fullscreen = 8
	}
	
	[StructLayout(LayoutKind.Sequential)]
	public struct VideoMode {
		public uint Width, Height, BitsPerPixel;
		
		public VideoMode(uint width, uint height) {
			Width = width;
			Height = height;
			BitsPerPixel = 32;
		}
	}
	
	[StructLayout(LayoutKind.Sequential)]
	public struct Vector2f {
		public float X, Y;
		
		public Vector2f(float x, float y) {
			X = x;
			Y = y;
		}
	}
	
	[StructLayout(LayoutKind.Sequential)]
	public struct Vector2i {
		public int X, Y;
		
		public Vector2i(int x, int y) {
			X = x;
			Y = y;
		}
		
		public static Vector2i operator /(Vector2i v, int d) {
			return new Vector2i(v.X / d, v.Y / d);
		}
	}
	
	[StructLayout(LayoutKind.Sequential)]
	public struct Vector2u {
		public uint X, Y;
	}
	
	public static class Mouse {
		public static Vector2i GetPosition(RenderWindow relativeTo) {
			return sfMouse_getPositionRenderWindow(relativeTo.CPointer);
		}
		
		public static void SetPosition(Vector2i position, RenderWindow relativeTo) {
			sfMouse_setPositionRenderWindow(position, relativeTo.CPointer);
		}
		
		[DllImport(RenderWindow.Lib)] static extern Vector2i sfMouse_getPositionRenderWindow(IntPtr relativeTo);
		[DllImport(RenderWindow.Lib)] static extern void sfMouse_setPositionRenderWindow(Vector2i position, IntPtr relativeTo);
	}
	
	public static class Keyboard {
		public enum Key {
			A = 0,
			D = 3,
			S = 18,
			W = 22,
			Left = 71,
			Right = 72,
			Up = 73,
			Down = 74
		}
		
		public static bool IsKeyPressed(Key key) {
			return sfKeyboard_isKeyPressed(key) != 0;
		}
		
		[DllImport("libcsfml-window.so.2.5")] static extern int sfKeyboard_isKeyPressed(Key key);
	}
}
