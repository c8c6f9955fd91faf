// Stand-in for Rewired's enums that the game names (values as in Rewired).
namespace Rewired
{
	public enum ControllerType { Keyboard = 0, Joystick = 2, Custom = 20 }

	public enum ControllerElementType { Axis = 0, Button = 1 }

	/// <summary>The side of an axis action that an element drives.</summary>
	public enum Pole { Positive = 0, Negative = 1 }

	/// <summary>The part of an axis that is read (or that an action is mapped to).</summary>
	public enum AxisRange { Full = 0, Positive = 1, Negative = 2 }

	[System.Flags]
	public enum ModifierKeyFlags { None = 0 }

	public enum InputActionType { Axis = 0, Button = 1 }
}
