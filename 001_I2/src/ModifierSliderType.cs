/// <summary>
/// Four slider kinds: move, separate, rotate and scale.
/// </summary>
public enum ModifierSliderType
{
    Move,
    Separate,
    Rotate,
    Scale
}
