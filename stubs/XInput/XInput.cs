// Stand-in for XInputDotNetPure (XInput gamepads): SetVibration records the last vibration asked of
// each pad in LastVibration instead of driving a motor.
using System.Collections.Generic;

namespace XInputDotNetPure
{
	public enum PlayerIndex { One, Two, Three, Four }

	public static class GamePad
	{
		public static readonly Dictionary<PlayerIndex, (float Left, float Right)> LastVibration = new Dictionary<PlayerIndex, (float Left, float Right)>();

		public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
		{
			LastVibration[playerIndex] = (leftMotor, rightMotor);
		}
	}
}
