/*
 * Drives Razer Chroma keyboard lighting for up to four players through the Colore library, as a
 * single persistent Unity object. Awake builds a 6x35 grid of keys once the SDK is up, and every
 * public entry point does nothing until that has set isEnabled. Static methods paint each player's
 * control block, highlight single controls and show a goal timer. ExplodeControls starts
 * coroutines that spread coloured ripples row by row across the grid; they share the static speed
 * and explodeColor values.
 */
using System.Collections;
using UnityEngine;
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using Color = Corale.Colore.Core.Color;

public class RazerX : MonoBehaviour {
	private static RazerX instance;
	/// <summary>
	/// Filled per player slot by AssignControls and read back by ActiveControlColor and
	/// TutorialControlColor.
	/// </summary>
	private static Color[] playerColors = new Color[4];
	/// <summary>
	/// Holds the layout (0 or 1) each player uses; -1, set in Awake, means unassigned and makes the
	/// highlight methods skip that player.
	/// </summary>
	private static int[] playerKeyboards = new int[4];
	private static IKeyboard keyboard;
	private static bool isEnabled = false;
	private static Key[] keys = new Key[16];
	/// <summary>
	/// Rows by columns of physical keys built by LoadKeyMap; unused cells hold Key.Space.
	/// </summary>
	private static Key[,] keyMap = new Key[6,35];
	private static Color explodeColor;
	/// <summary>
	/// Seconds per RippleRow step; Ripple waits twice this between rows, and Explode changes it
	/// while ripples are running.
	/// </summary>
	private static float speed = 0.04f;

	void OnApplicationQuit() {
		if (isEnabled) {
			Chroma.Instance.Uninitialize();
        }
	}

	void Awake() {
		// A second copy destroys itself, so the statics are set up only once.
		if (instance) {
            Destroy(gameObject);
            return;
        }
        else {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

		if (Chroma.SdkAvailable && Chroma.Instance.Initialized) {
			Debug.Log("Chroma.Instance.Initialized");
			isEnabled = true;
			keyboard = Corale.Colore.Core.Keyboard.Instance;
			LoadKeyMap();
			playerKeyboards[0] = -1;
			playerKeyboards[1] = -1;
			playerKeyboards[2] = -1;
			playerKeyboards[3] = -1;
			keys[0] = Key.W;
			keys[1] = Key.A;
			keys[2] = Key.S;
			keys[3] = Key.D;
			keys[4] = Key.T;
			keys[5] = Key.F;
			keys[6] = Key.G;
			keys[7] = Key.H;
			keys[8] = Key.Up;
			keys[9] = Key.Down;
			keys[10] = Key.Left;
			keys[11] = Key.Right;
			keys[12] = Key.Oem7;
			keys[13] = Key.Oem9;
			keys[14] = Key.Oem10;
			keys[15] = Key.Oem11;
		}
	}

	public static void ShowMenuControls() {
		if (isEnabled) {
			SetControlColor(0, Color.Red);
			SetControlColor(1, Color.Blue);
			keyboard.SetKey(Key.G, Color.Red);
			keyboard.SetKey(Key.Oem10, Color.Blue);
		}
	}

	public static void AssignControls(int inPlayer, int inKeyboard) {
		if (isEnabled) {
			// inPlayer must be 0 to 3 or the array write throws.
			playerColors[inPlayer] = GetPlayerColor(inPlayer);
			playerKeyboards[inPlayer] = inKeyboard;
			SetControlColor(playerKeyboards[inPlayer], playerColors[inPlayer]);
		}
	}

	public static Color GetPlayerColor(int inPlayer) {
		Color color = Color.Red;
		switch(inPlayer) {
			case 0:
				color = Color.Red;
				break;
			case 1:
				color =Color.Blue;
				break;
			case 2:
				color = Color.Yellow;
				break;
			case 3:
				color = Color.Purple;
				break;
		}
		return color;
	}

	/// <summary>
	/// Instance method because StartCoroutine needs the MonoBehaviour; types other than 0 and 1 do
	/// nothing.
	/// </summary>
	public void ExplodeControls(int inType) 
	{
		if (isEnabled) 
		{
			switch(inType) 
			{
			case 0:
				StartCoroutine("Explode", Key.G);
				break;
			case 1:
				StartCoroutine("Dizzy", Key.G);
				break;
			}
		}
	}

	public static void ActiveControlColor(int inPlayer, int inKey, bool inActive) {
		if (isEnabled && playerKeyboards[inPlayer] >= 0) {
			// Channels are scaled to 0..1 and raised by half for the active look; an inactive
			// control takes a tenth of that brightened colour.
			Color color = new Color((playerColors[inPlayer].R / 255.0f) * 1.5f, (playerColors[inPlayer].G / 255.0f) * 1.5f, (playerColors[inPlayer].B / 255.0f) * 1.5f);
			if (!inActive) {
				color = new Color((color.R / 255.0f) * 0.1f, (color.G / 255.0f) * 0.1f, (color.B / 255.0f) * 0.1f);
			}
			switch (playerKeyboards[inPlayer]) 
			{
			case 0:
				// Control codes fold onto four keys: 2 and 4 share one key, as do 0 and 1; other
				// codes light nothing.
				switch (inKey) {
				case 2:
				case 4:
					keyboard.SetKey(Key.T, color);
					break;
				case 3:
					keyboard.SetKey(Key.F, color);
					break;
				case 0:
				case 1:
					keyboard.SetKey(Key.G, color);
					break;
				case 5:
					keyboard.SetKey(Key.H, color);
					break;
				}
				break;
			case 1:
				switch (inKey) {
				case 2:
				case 4:
					keyboard.SetKey(Key.Oem7, color);
					break;
				case 3:
					keyboard.SetKey(Key.Oem9, color);
					break;
				case 0:
				case 1:
					keyboard.SetKey(Key.Oem10, color);
					break;
				case 5:
					keyboard.SetKey(Key.Oem11, color);
					break;
				}
				break;
			}
		}
	}

	public static void TutorialControlColor(int inPlayer, int inTutorial) {
		if (isEnabled && playerKeyboards[inPlayer] >= 0) {
			SetControlColor(playerKeyboards[inPlayer], playerColors[inPlayer]);
			// Each case first restores the dim base block, then brightens only the listed
			// controls; any other value, including 2, blacks out the whole keyboard.
			switch (inTutorial) {
				case 0:
					ActiveControlColor(inPlayer, 0, true);
					ActiveControlColor(inPlayer, 4, true);
					ActiveControlColor(inPlayer, 3, false);
					ActiveControlColor(inPlayer, 5, false);
					break;
				case 1:
					ActiveControlColor(inPlayer, 0, true);
					ActiveControlColor(inPlayer, 3, true);
					ActiveControlColor(inPlayer, 4, false);
					ActiveControlColor(inPlayer, 5, false);
					break;
				case 3:
					ActiveControlColor(inPlayer, 0, true);
					ActiveControlColor(inPlayer, 4, true);
					ActiveControlColor(inPlayer, 5, true);
					ActiveControlColor(inPlayer, 3, true);
					break;
				case 4:
					ActiveControlColor(inPlayer, 0, true);
					ActiveControlColor(inPlayer, 4, false);
					ActiveControlColor(inPlayer, 5, false);
					ActiveControlColor(inPlayer, 3, false);
					break;
				default:
					keyboard.SetAll(Color.Black);
					break;
			}
		}
	}

	public static void SetControlColor(int inKeyboard, Color inColor) {
		if (isEnabled) {
			// Movement keys get the full colour and the four action keys a tenth of it; a layout
			// other than 0 or 1, such as -1, paints nothing.
			Color darken = new Color((inColor.R / 255.0f) * 0.1f, (inColor.G / 255.0f) * 0.1f, (inColor.B / 255.0f) * 0.1f);
			switch(inKeyboard) {
				case 0:
					keyboard.SetKey(Key.W, inColor);
					keyboard.SetKey(Key.A, inColor);
					keyboard.SetKey(Key.S, inColor);
					keyboard.SetKey(Key.D, inColor);

					keyboard.SetKey(Key.T, darken);
					keyboard.SetKey(Key.F, darken);
					keyboard.SetKey(Key.G, darken);
					keyboard.SetKey(Key.H, darken);
					break;
				case 1:
					keyboard.SetKey(Key.Up, inColor);
					keyboard.SetKey(Key.Left, inColor);
					keyboard.SetKey(Key.Down, inColor);
					keyboard.SetKey(Key.Right, inColor);

					keyboard.SetKey(Key.Oem7, darken);
					keyboard.SetKey(Key.Oem9, darken);
					keyboard.SetKey(Key.Oem10, darken);
					keyboard.SetKey(Key.Oem11, darken);
					break;
			}
		}
	}

	public static Vector2 GetIndex(Key inKey) {
		Vector2 index = Vector2.zero;
		index.x = -1;
		index.y = -1;
		// The break leaves only the column loop, so when a key appears in several rows the last
		// such row is reported.
		for (int row = 0; row < keyMap.GetLength(0); row++) {
			for (int col = 0; col < keyMap.GetLength(1); col++) {
				if (keyMap[row, col] == inKey) {
					index.x = row;
					index.y = col;
					break;
				}
			}
		}
		return index;
	}

	private void LoadKeyMap() {
		for (int row = 0; row < keyMap.GetLength(0); row++) {
			for (int col = 0; col < keyMap.GetLength(1); col++) {
				keyMap[row, col] = Key.Space;
			}
		}

		int i = 0;
		int macro = 1;
		int keyRow = 0;
		int keyCol = 3;
		// Enum.GetValues yields keys in ascending numeric order, so the grid follows the enum's
		// order: each time the next MacroN appears, filling moves to a new row.
		foreach (Key key in System.Enum.GetValues(typeof(Key))) {
			if ("Macro" + macro == key.ToString()) {
				macro++;
				keyRow++;
				// Rows 1 to 4 start at column 3 and row 5 at column 1; each row holds at most 35
				// cells or the write throws.
				if (keyRow < 5) {
					keyCol = 3;
				} else {
					keyCol = 1;
				}
			}
			keyMap[keyRow, keyCol] = key;
			keyCol++;
			// Stops after placing 123 keys.
			if (i == 122) {
				break;
			}
			i++;
		}
		keyboard.SetAll(Color.Black);
	}

	private IEnumerator Explode(Key inKey) {
		int i = 0;

		explodeColor = Color.Red;
		speed = 0.02f;
		// Two ripples 0.25 s apart from the same key; the first starts at 0.02 s per step, but
		// because speed is shared, setting it back to 0.04 also slows that first ripple's
		// remaining steps.
		for (i = 0; i < 2; i++) {
			StartCoroutine("Ripple", inKey);
			yield return new WaitForSeconds(0.25f);
			speed = 0.04f;
		}
		
		yield return new WaitForSeconds(2.0f);	

		TutorialControlColor(0, 4);
		TutorialControlColor(1, 4);
	}

	private IEnumerator Dizzy(Key inKey) {
		int i = 0;

		Key[] targetKeys = new Key[5];
		targetKeys[0] = Key.P;
		targetKeys[1] = Key.Z;
		targetKeys[2] = Key.M;
		targetKeys[3] = Key.Q;
		targetKeys[4] = Key.Q;

		explodeColor = Color.Orange;
		speed = 0.04f;
		// Ripple origins in order are the passed key, then P, Z, M and Q; the last targetKeys
		// entry is assigned after the final ripple and never used.
		for (i = 0; i < 5; i++) {
			StartCoroutine("Ripple", inKey);
			yield return new WaitForSeconds(0.7f);
			inKey = targetKeys[i];
		}
		
		yield return new WaitForSeconds(2.0f);	

		TutorialControlColor(0, 4);
		TutorialControlColor(1, 4);
	}

	private IEnumerator Ripple(Key inKey) {
		Vector2 keyIndex = GetIndex(inKey);

		StartCoroutine("RippleRow", keyIndex);
		// At i = 0 both branches hit the origin row again. For an origin in row 3 the rows start
		// as 3, 3, 3, then 4 and 2, 5 and 1, then 0.
		for (int i = 0; i < keyMap.GetLength(0); i++) {
			yield return new WaitForSeconds(speed * 2);

			if ((int)keyIndex.x + i < keyMap.GetLength(0)) {
				StartCoroutine("RippleRow", new Vector2(keyIndex.x + i, keyIndex.y));
			}

			if ((int)keyIndex.x - i >= 0) {
				StartCoroutine("RippleRow", new Vector2(keyIndex.x - i, keyIndex.y));
			}
		}

		// At speed 0.04 this clear comes after about 0.48 s, while each RippleRow runs 35 steps of
		// about 1.4 s, so rows still moving keep painting after it.
		yield return null;
		keyboard.SetAll(Color.Black);
	}

	private IEnumerator RippleRow(Vector2 inIndex) {
		int row = (int)inIndex.x;
		int col = (int)inIndex.y;
		// Trail of the last three head positions on each side; they start at column 0, so the
		// first steps also paint column 0.
		int[] prevLefts = new int[3] {0, 0, 0};
		int[] prevRights = new int[3] {0, 0, 0};

		for (int i = 0; i < keyMap.GetLength(1); i++) {
			// The head moves one column outward per step and stops at the row's edge; behind it
			// keys fade to explodeColor, then red, then black.
			int colPos = Mathf.Clamp((col - i), 0, keyMap.GetLength(1));
			keyboard.SetKey(keyMap[row, prevLefts[2]], Color.Black);
			keyboard.SetKey(keyMap[row, prevLefts[1]], Color.Red);
			keyboard.SetKey(keyMap[row, prevLefts[0]], explodeColor);
			keyboard.SetKey(keyMap[row, colPos], Color.Yellow);
			prevLefts[2] = prevLefts[1];
			prevLefts[1] = prevLefts[0];
			prevLefts[0] = colPos;

			colPos = Mathf.Clamp((col + i), 0, keyMap.GetLength(1) - 1);
			keyboard.SetKey(keyMap[row, prevRights[2]], Color.Black);
			keyboard.SetKey(keyMap[row, prevRights[1]], Color.Red);
			keyboard.SetKey(keyMap[row, prevRights[0]], explodeColor);
			keyboard.SetKey(keyMap[row, colPos], Color.Yellow);
			prevRights[2] = prevRights[1];
			prevRights[1] = prevRights[0];
			prevRights[0] = colPos;

			yield return new WaitForSeconds(speed);
		}
		
		yield return null;
	}

	public static void OnGoal(int inPlayer, float inTime) {
		if (isEnabled) {
			Color black = Color.Black;
			Color player = Color.Black;
			// A negative player leaves both colours black, which clears the timer and the top row.
			if (inPlayer >= 0) {
				player = GetPlayerColor(inPlayer);
			}
			
			// The timer occupies the ten cells just left of D0 on its row, so D0 must sit at
			// column 10 or later. With inTime 3.5, cells 0 to 3 go black and cells 4 to 9 take the
			// player colour.
			Vector2 top = GetIndex(Key.D0);
			int col = 0;
			for (col = 0; col < 10; col++) {
				if (inTime <= col) {
					keyboard.SetKey(keyMap[(int)top.x, (int)top.y + col - 10], player);
				} else {
					keyboard.SetKey(keyMap[(int)top.x, (int)top.y + col - 10], black);
				}
			}
			for (col = 0; col < keyMap.GetLength(1); col++) {
				keyboard.SetKey(keyMap[0, col], player);
			}
		}
	}
}
