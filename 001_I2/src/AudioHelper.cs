/*
 * The menu sounds, played through the AudioManager by clip name.
 */
public static class AudioHelper
{
	/// <summary>
	/// These values are clip names that AudioManager.play matches against AudioClip.name in
	/// m_aoClips; when no clip has that name, play logs a warning and returns null, so renaming a
	/// clip stops its sound without an error.
	/// </summary>
	public const string UI_MOVE = "uiMove";
	public const string UI_MOVE_WEAK = "uiMoveWeak";
	public const string UI_SELECT = "uiSelect";
	public const string UI_SELECT_STRONG = "uiSelectStrong";
	public const string UI_BACK = "uiBack";
	public const string UI_SLIDER = "uiSlider";

	/// <summary>
	/// Each wrapper uses play's defaults: volume 1 in the "sound" group, not looping and 2D.
	/// </summary>
	public static void PlayUIMove()
	{
		SceneSingleton<AudioManager>.Instance.play(UI_MOVE);
	}

	public static void PlayUIMoveWeak()
	{
		SceneSingleton<AudioManager>.Instance.play(UI_MOVE_WEAK);
	}

	public static void PlayUISelect()
	{
		SceneSingleton<AudioManager>.Instance.play(UI_SELECT);
	}

	public static void PlayUISelectStrong()
	{
		SceneSingleton<AudioManager>.Instance.play(UI_SELECT_STRONG);
	}

	public static void PlayUIBack()
	{
		SceneSingleton<AudioManager>.Instance.play(UI_BACK);
	}

	public static void PlaySlider()
	{
		SceneSingleton<AudioManager>.Instance.play(UI_SLIDER);
	}
}
