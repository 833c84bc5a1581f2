/*
 * Plays the intro launch: Action starts a coroutine that throws the vehicle forward at 30% of its
 * top speed with a jump, holds the start camera through a short bullet-time beat, then shows the
 * HUD and any unseen start and steering tutorials before switching this object off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StartGameScene : MonoBehaviour {
	public ParticleSystem doorExplosion;

	public void Action(Vehicle vhc)
	{
		StartCoroutine(DoAction(vhc));
	}
	
	IEnumerator DoAction(Vehicle vhc)
	{
		if(CGame.Instance.player.IsBloodEnabled)
			doorExplosion.Play();

		vhc.vPhysics.currentSpeed = vhc.vParams.maxSpeed * 0.3f;
		vhc.vPhysics.Jump(15);

		CameraLogic.Instance.SetStartGameMode(true);
		yield return new WaitForSeconds(0.55f);
		yield return StartCoroutine(Util.BulletTime(0.1f,0.05f));
		CameraLogic.Instance.SetStartGameMode(false);
		CameraLogic.Instance.ShakeImpulse(0.02f);	
		CGame.menuLayer.SetHUDStartGame();

		if(!CGame.Instance.player.IngameTutorialStart)
			CGame.popupLayer.ShowTutorialGUI(Tutorial.eIngameID.start,Localization.Localize("TUTORIAL_1_title"), Localization.Localize("TUTORIAL_1_desc"));

		yield return new WaitForSeconds(2f);

		if(!CGame.Instance.player.IngameTutorialSteering)
			CGame.popupLayer.ShowTutorialGUI(Tutorial.eIngameID.steering,Localization.Localize("TUTORIAL_5_title"), Localization.Localize("TUTORIAL_5_desc"));
		
		// Runs last because deactivating the object stops its coroutines.
		gameObject.SetActive(false);		
	}
}
