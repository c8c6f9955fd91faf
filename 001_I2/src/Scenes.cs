/*
 * Scene name constants for loading, main menu and credits.
 */
using UnityEngine;

public class Scenes
{
	public const string LOADING = "loading";
	public const string MAINMENU = "mainMenu";
	public const string CREDITS = "credits";
}
