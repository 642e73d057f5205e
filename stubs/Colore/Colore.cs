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
	// The keys RazerX names, in keyboard rows as the SDK orders them: RazerX.LoadKeyMap starts a new row at each
	// MacroN key, and OnGoal lights the ten keys left of D0 (the number row) as a countdown.
	public enum Key
	{
		Escape, Macro1, D1, D2, D3, D4, D5, D6, D7, D8, D9, D0, Macro2, Q, W, T, P, Macro3, A, S, D, F, G, H, Oem7,
		Macro4, Z, M, Oem9, Oem10, Oem11, Up, Macro5, Space, Left, Down, Right
	}
}
