/*
 * A menu state behavior for the end of a game: both button handlers load the main menu scene, and
 * the lifecycle overrides only call the base class.
 */
using UnityEngine;
using TMPro;

public class EndGameMenu : StateBehavior {

	// Use this for initialization
	protected override void Awake () {
		base.Awake();
	}

	public override void activate(){
		base.activate ();
	}
	public override void deactivate(){
        base.deactivate();
    }

	public override void update(){
		base.update ();

	}

    public void ContinuePressed() {

        StateMachineSingleton<LoadingManager>.Instance.LoadLevel(Scenes.MAINMENU);
    }

    public void BackToMenu() {
        StateMachineSingleton<LoadingManager>.Instance.LoadLevel(Scenes.MAINMENU);
    }

}
