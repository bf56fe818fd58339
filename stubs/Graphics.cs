// Replacement for SFML.Net 2.1 (SFML.Graphics) over Debian's CSFML 2.5: only the members that the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using SFML.Window;

namespace SFML.Graphics {
	public class RenderWindow {
		internal const string Lib = "libcsfml-graphics.so.2.5";
		internal IntPtr CPointer;
		
		public event EventHandler Closed, LostFocus, GainedFocus;
		
		public RenderWindow(VideoMode mode, string title, Styles style) {
			CPointer = sfRenderWindow_create(mode, title, style, IntPtr.Zero);
		}
		
		public Vector2u Size { get { return sfRenderWindow_getSize(CPointer); } }
		
		public bool IsOpen() {
			return sfRenderWindow_isOpen(CPointer) != 0;
		}
		
		public void Close() {
			sfRenderWindow_close(CPointer);
		}
		
		/// <summary>
		/// Polls all pending events. The first int of CSFML's 24-byte sfEvent is its type:
		/// 0 closed, 2 lost focus, 3 gained focus.
		/// </summary>
		public void DispatchEvents() {
			var e = new int[6];
			while (sfRenderWindow_pollEvent(CPointer, e) != 0) {
				EventHandler[] handlers = { Closed, null, LostFocus, GainedFocus };
				if (e[0] < handlers.Length && handlers[e[0]] != null) handlers[e[0]](this, EventArgs.Empty);
			}
		}
		
		public void SetMouseCursorVisible(bool show) {
			sfRenderWindow_setMouseCursorVisible(CPointer, show ? 1 : 0);
		}
		
		public void Clear(Color color) {
			sfRenderWindow_clear(CPointer, color);
		}
		
		public void Draw(RectangleShape shape) {
			sfRenderWindow_drawRectangleShape(CPointer, shape.CPointer, IntPtr.Zero);
		}
		
		public void Draw(Text text) {
			sfRenderWindow_drawText(CPointer, text.CPointer, IntPtr.Zero);
		}
		
		public void Draw(VertexArray vertices, RenderStates states) {
			sfRenderWindow_drawPrimitives(CPointer, vertices.Vertices.ToArray(), (UIntPtr)vertices.Vertices.Count, vertices.Type, ref states);
		}
		
		public void Display() {
			sfRenderWindow_display(CPointer);
		}
		
		/// <summary>
		/// Copies what the window shows into an image.
		/// </summary>
		public Image Capture() {
			return new Image(sfRenderWindow_capture(CPointer));
		}
		
		[DllImport(Lib)] static extern IntPtr sfRenderWindow_create(VideoMode mode, string title, Styles style, IntPtr settings);
		[DllImport(Lib)] static extern Vector2u sfRenderWindow_getSize(IntPtr window);
		[DllImport(Lib)] static extern int sfRenderWindow_isOpen(IntPtr window);
		[DllImport(Lib)] static extern void sfRenderWindow_close(IntPtr window);
		[DllImport(Lib)] static extern int sfRenderWindow_pollEvent(IntPtr window, [Out] int[] e);
		[DllImport(Lib)] static extern void sfRenderWindow_setMouseCursorVisible(IntPtr window, int show);
		[DllImport(Lib)] static extern void sfRenderWindow_clear(IntPtr window, Color color);
		[DllImport(Lib)] static extern void sfRenderWindow_drawRectangleShape(IntPtr window, IntPtr shape, IntPtr states);
		[DllImport(Lib)] static extern void sfRenderWindow_drawText(IntPtr window, IntPtr text, IntPtr states);
		[DllImport(Lib)] static extern void sfRenderWindow_drawPrimitives(IntPtr window, Vertex[] vertices, UIntPtr count, PrimitiveType type, ref RenderStates states);
		[DllImport(Lib)] static extern void sfRenderWindow_display(IntPtr window);
		[DllImport(Lib)] static extern IntPtr sfRenderWindow_capture(IntPtr window);
		
		internal static IntPtr Loaded(IntPtr cPointer, string filename) {
			if (cPointer == IntPtr.Zero) throw new IOException("CSFML failed to load " + filename);
			return cPointer;
		}
	}
	
	[StructLayout(LayoutKind.Sequential)]
	public struct Color {
		public byte R, G, B, A;
		
		public static readonly Color Black   = new Color(0, 0, 0);
		public static readonly Color White   = new Color(255, 255, 255);
		public static readonly Color Red     = new Color(255, 0, 0);
		public static readonly Color Green   = new Color(0, 255, 0);
		public static readonly Color Blue    = new Color(0, 0, 255);
		public static readonly Color Magenta = new Color(255, 0, 255);
		
		public Color(byte r, byte g, byte b) {
			R = r;
			G = g;
			B = b;
			A = 255;
		}
	}
	
	public enum PrimitiveType {
		Lines = 1,
		Quads = 6
	}
	
	[StructLayout(LayoutKind.Sequential)]
	public struct Vertex {
		public Vector2f Position;
		public Color Color;
		public Vector2f TexCoords;
		
		public Vertex(Vector2f position, Color color) {
			Position = position;
			Color = color;
			TexCoords = new Vector2f(0, 0);
		}
		
		public Vertex(Vector2f position, Vector2f texCoords) {
			Position = position;
			Color = Color.White;
			TexCoords = texCoords;
		}
	}
	
	public class VertexArray {
		internal List<Vertex> Vertices = new List<Vertex>();
		internal PrimitiveType Type;
		
		public VertexArray(PrimitiveType type) {
			Type = type;
		}
		
		public void Append(Vertex vertex) {
			Vertices.Add(vertex);
		}
		
		public void Clear() {
			Vertices.Clear();
		}
	}
	
	/// <summary>
	/// Laid out as CSFML's sfRenderStates, with alpha blending and no shader.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RenderStates {
		int colorSrcFactor, colorDstFactor, colorEquation, alphaSrcFactor, alphaDstFactor, alphaEquation;
		Transform transform;
		IntPtr texture, shader;
		
		public RenderStates(Texture texture) : this(new Transformable().Transform, texture.CPointer) { }
		
		public RenderStates(Transform transform) : this(transform, IntPtr.Zero) { }
		
		RenderStates(Transform transform, IntPtr texture) {
			colorSrcFactor = 6;
			colorDstFactor = 7;
			colorEquation = 0;
			alphaSrcFactor = 1;
			alphaDstFactor = 7;
			alphaEquation = 0;
			this.transform = transform;
			this.texture = texture;
			shader = IntPtr.Zero;
		}
	}
	
	[StructLayout(LayoutKind.Sequential)]
	public unsafe struct Transform {
		fixed float matrix[9];
	}
	
	public class Transformable {
		IntPtr CPointer = sfTransformable_create();
		
		public Vector2f Position { set { sfTransformable_setPosition(CPointer, value); } }
		public Vector2f Scale { set { sfTransformable_setScale(CPointer, value); } }
		public Transform Transform { get { return sfTransformable_getTransform(CPointer); } }
		
		[DllImport(RenderWindow.Lib)] static extern IntPtr sfTransformable_create();
		[DllImport(RenderWindow.Lib)] static extern void sfTransformable_setPosition(IntPtr transformable, Vector2f position);
		[DllImport(RenderWindow.Lib)] static extern void sfTransformable_setScale(IntPtr transformable, Vector2f scale);
		[DllImport(RenderWindow.Lib)] static extern Transform sfTransformable_getTransform(IntPtr transformable);
	}
	
	public class Texture {
		internal IntPtr CPointer;
		
		public Texture(string filename) {
			CPointer = RenderWindow.Loaded(sfTexture_createFromFile(filename, IntPtr.Zero), filename);
		}
		
		public Vector2u Size { get { return sfTexture_getSize(CPointer); } }
		
		public void Update(Image image) {
			sfTexture_updateFromImage(CPointer, image.CPointer, 0, 0);
		}
		
		[DllImport(RenderWindow.Lib)] static extern IntPtr sfTexture_createFromFile(string filename, IntPtr area);
		[DllImport(RenderWindow.Lib)] static extern Vector2u sfTexture_getSize(IntPtr texture);
		[DllImport(RenderWindow.Lib)] static extern void sfTexture_updateFromImage(IntPtr texture, IntPtr image, uint x, uint y);
	}
	
	public class Image {
		internal IntPtr CPointer;
		
		public Image(string filename) {
			CPointer = RenderWindow.Loaded(sfImage_createFromFile(filename), filename);
		}
		
		internal Image(IntPtr cPointer) {
			CPointer = cPointer;
		}
		
		public Color GetPixel(uint x, uint y) {
			return sfImage_getPixel(CPointer, x, y);
		}
		
		[DllImport(RenderWindow.Lib)] static extern IntPtr sfImage_createFromFile(string filename);
		[DllImport(RenderWindow.Lib)] static extern Color sfImage_getPixel(IntPtr image, uint x, uint y);
	}
	
	public class Font {
		internal IntPtr CPointer;
		
		public Font(string filename) {
			CPointer = RenderWindow.Loaded(sfFont_createFromFile(filename), filename);
		}
		
		[DllImport(RenderWindow.Lib)] static extern IntPtr sfFont_createFromFile(string filename);
	}
	
	public class Text {
		internal IntPtr CPointer = sfText_create();
		
		public Font Font { set { sfText_setFont(CPointer, value.CPointer); } }
		public uint CharacterSize { set { sfText_setCharacterSize(CPointer, value); } }
		// UTF-32 with a terminating zero, as sfText_setUnicodeString takes it.
		public string DisplayedString { set { sfText_setUnicodeString(CPointer, Encoding.UTF32.GetBytes(value + "\0")); } }
		
		[DllImport(RenderWindow.Lib)] static extern IntPtr sfText_create();
		[DllImport(RenderWindow.Lib)] static extern void sfText_setFont(IntPtr text, IntPtr font);
		[DllImport(RenderWindow.Lib)] static extern void sfText_setCharacterSize(IntPtr text, uint size);
		[DllImport(RenderWindow.Lib)] static extern void sfText_setUnicodeString(IntPtr text, byte[] value);
	}
	
	public class RectangleShape {
		internal IntPtr CPointer = sfRectangleShape_create();
		
		public RectangleShape(Vector2f size) {
			sfRectangleShape_setSize(CPointer, size);
		}
		
		public Color FillColor { set { sfRectangleShape_setFillColor(CPointer, value); } }
		public Vector2f Position { set { sfRectangleShape_setPosition(CPointer, value); } }
		
		[DllImport(RenderWindow.Lib)] static extern IntPtr sfRectangleShape_create();
		[DllImport(RenderWindow.Lib)] static extern void sfRectangleShape_setSize(IntPtr shape, Vector2f size);
		[DllImport(RenderWindow.Lib)] static extern void sfRectangleShape_setFillColor(IntPtr shape, Color color);
		[DllImport(RenderWindow.Lib)] static extern void sfRectangleShape_setPosition(IntPtr shape, Vector2f position);
	}
}
