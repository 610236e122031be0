/*
 * A passive enemy that slides to `destination` over a fixed time, then reports a KilledEnemyMsg
 * and removes itself; KillEnemy does nothing.
 */
using DG.Tweening;
using UnityEngine;
using garlavio;

public class ShadowController:EnemyController
{
	public override void Update ()
	{
	}

	public override void OnSpawn ()
	{
	}

	public override void OnInitialized ()
	{
		base.OnInitialized ();
		// The slide always takes 4 s, whatever moveTime is.
		transform.DOMoveX (destination, 4).SetEase (Ease.Linear).OnComplete (() => {
			this.SendMessage(new KilledEnemyMsg(this));
			ForceKill ();
		});
	}
	public override void SetMoveSpeed (SpeedType speed)
	{
		base.SetMoveSpeed (speed);
	}

	public override void KillEnemy ()
	{
		
	}
}
