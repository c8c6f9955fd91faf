/// <summary>
/// Receives three parameterless callbacks, for assets, modifiers and colors presses.
/// </summary>
public interface ITopButtonReceiver
{
    void OnAssetsPressed();
    void OnModifiersPressed();
    void OnColorsPressed();
}
