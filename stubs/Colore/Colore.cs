// Stand-in for Colore, the Razer Chroma SDK wrapper: the SDK is always there with one keyboard, which
// keeps each key's colour instead of lighting it, so tests can read it back (Keyboard.Instance[key]).
using System;
using System.Collections.Generic;
using Corale.Colore.Razer.Keyboard;

namespace Corale.Colore.Core
{
	public interface IChroma
	{
		bool Initialized { get; }
		void Uninitialize();
	}

	public sealed class Chroma : IChroma
	{
		public static bool SdkAvailable { get { return true; } }
		public static IChroma Instance { get; } = new Chroma();
		public bool Initialized { get; private set; } = true;
		public void Uninitialize() { Initialized = false; }
	}

	public struct Color
	{
		public byte R { get; }
		public byte G { get; }
		public byte B { get; }

		// Channels run 0..1; RazerX scales colours by 1.5, so values are clamped.
		public Color(double red, double green, double blue)
		{
			R = ToByte(red); G = ToByte(green); B = ToByte(blue);
		}

		static byte ToByte(double v) { return (byte)Math.Round(Math.Clamp(v, 0, 1) * 255); }

		public static readonly Color Black = new Color(0, 0, 0);
		public static readonly Color Red = new Color(1, 0, 0);
		public static readonly Color Blue = new Color(0, 0, 1);
		public static readonly Color Yellow = new Color(1, 1, 0);
		public static readonly Color Orange = new Color(1, 0.65, 0);
		public static readonly Color Purple = new Color(0.5, 0, 0.5);
	}

	public interface IKeyboard
	{
		Color this[Key key] { get; }
		void SetAll(Color color);
		void SetKey(Key key, Color color);
	}

	public sealed class Keyboard : IKeyboard
	{
		public static IKeyboard Instance { get; } = new Keyboard();
		readonly Dictionary<Key, Color> colours = new Dictionary<Key, Color>();

		// A key never set reads as black (unlit).
		public Color this[Key key] { get { Color c; return colours.TryGetValue(key, out c) ? c : Color.Black; } }

		public void SetAll(Color color)
		{
			foreach (Key k in Enum.GetValues(typeof(Key))) colours[k] = color;
		}

		public void SetKey(Key key, Color color) { colours[key] = color; }
	}
}

namespace Corale.Colore.Razer.Keyboard
{
	// Only the keys RazerX names. RazerX.LoadKeyMap lays them out in declaration order, and OnGoal
	// lights the 10 columns left of D0, so D0 must come at least 7 members in.
	public enum Key { Q, W, T, P, A, S, D, F, G, H, Z, M, D0, Space, Oem7, Oem9, Oem10, Oem11, Up, Left, Down, Right }
}
