// The avatar editor's adjust panels, in the order of TopButtons' buttons.
public enum AdjustPanelType
{
    Assets,
    Modifiers,
    Colors
}
