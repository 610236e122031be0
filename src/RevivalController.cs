/*
 * An enemy that walks straight to `destination` and then loops its attack, hitting the player on
 * each "attack" event. A hit that does not kill knocks it back 1.3 units and plays the die
 * animation, then a half-speed rebirth. Afterward it walks the rest of the way in a third of
 * moveTime. `checkedAttack` is false from that hit until the walk resumes, so damage in between is
 * ignored. The last hit kills it for real.
 */
using UnityEngine;
using DG.Tweening;
using Spine;
using Spine.Unity;
using garlavio;

public class RevivalController:EnemyController
{
	[SpineAnimation]
	public string bornAnimation;
	bool checkedAttack;
	public float normalSpeed;
	public float fastSpeed;
	public float veryFastSpeed;
	public override void OnInitialized ()
	{
		base.OnInitialized ();
		// Damage is accepted from the start of the walk.
		checkedAttack=true;
		transform.DOMoveX (destination, moveTime).SetEase (Ease.Linear).OnComplete (() => {
			Attack ();
		});
	}

	void Attack ()
	{
		// A kill before arrival skips the attack.
		if(!isDead)
		{
			skeletonAnimation.state.SetAnimation (0, attackAnimation, true);
			skeletonAnimation.state.GetCurrent (0).Event += OnEvent;
		}
	}

	void OnEvent (TrackEntry trackEntry, Spine.Event e)
	{
		if (e.Data.Name == "attack") {
			HitPlayer (trackEntry);
		
		}
	}

	public override void Update ()
	{
		
	}

	public override void ApplyDamage ()
	{
		// The isDead and checkedAttack guards keep it from taking damage while dead or during the
		// fake death and rebirth.
		if(!isDead&&checkedAttack)
		{
			hp--;
			transform.DOKill ();
			if (HitEff != null) {
				GameObject hitExplosion = HitEff.Spawn (transform.parent);
				hitExplosion.transform.position = transform.position;
				// The knockback moves away from the destination direction: a positive destination
				// pushes toward +x by 1.3 over 0.3 s. It happens only when a hit effect is
				// assigned.
				if(destination>0)
				{
					transform.DOMoveX (transform.position.x+1.3f, 0.3f).SetEase(Ease.Linear);
				}
				else
				{
					transform.DOMoveX (transform.position.x-1.3f, 0.3f).SetEase(Ease.Linear);
				}
			}
			if(hp==0)
			{
				KillEnemy ();
				return;
			}
			else
			{
				this.DOKill ();
				// A non-fatal hit plays the die animation as a fake death, and Born follows when
				// it completes.
				skeletonAnimation.state.SetAnimation (0, dieAnimation, false);
				skeletonAnimation.state.GetCurrent (0).Complete += Born;
				checkedAttack=false;
			}
		}
	}

	void Born(TrackEntry trackEntry)
	{
		skeletonAnimation.state.SetAnimation (0, bornAnimation, false);
		// The rebirth runs at half speed and its completion resumes the walk.
		skeletonAnimation.timeScale = 0.5f;
		skeletonAnimation.state.GetCurrent (0).Complete += Move;
	}

	void Move(TrackEntry trackEntry)
	{
		checkedAttack=true;
		// Animation speed goes back to a fixed 2, not the value set by SetMoveSpeed.
		skeletonAnimation.timeScale = 2f;
		skeletonAnimation.state.GetCurrent (0).Complete -= Move;
		skeletonAnimation.state.GetCurrent (0).Complete -= Born;
		skeletonAnimation.state.SetAnimation (0, moveAnimation, true);
		// The remaining walk takes a third of moveTime; for moveTime 1.4 that is about 0.47 s.
		transform.DOMoveX (destination, moveTime/3).SetEase (Ease.Linear).OnComplete (() => {
			Attack ();
		});
	}

	/// <summary>
	/// A real death awards the point, stops tweens, turns off the collider and despawns once the
	/// die animation ends.
	/// </summary>
	public override void KillEnemy ()
	{
		DispatcherEvent.Instance.Score++;
		isDead = true;
		this.transform.DOKill ();
		GetComponent<BoxCollider2D> ().enabled = false;
		skeletonAnimation.state.SetAnimation (0, dieAnimation, false);
		skeletonAnimation.state.GetCurrent (0).Complete += DespawnEnemy;
		this.SendMessage (new KilledEnemyMsg (this));
	}
	void DespawnEnemy(TrackEntry trackEntry)
	{
		ForceKill ();
	}

	public override void SetMoveSpeed (SpeedType speed)
	{
		// Animation speeds come from the inspector fields, while moveTime follows the same 1.8,
		// 1.4 and 1 s steps as the other enemies.
		if (speed == SpeedType.Speed1) {
			moveTime = 1.8f;
			skeletonAnimation.timeScale = normalSpeed;
		} else if (speed == SpeedType.Speed2) {
			moveTime = 1.4f;
			skeletonAnimation.timeScale = fastSpeed;
		} else if (speed == SpeedType.Speed3) {
			moveTime = 1f;
			skeletonAnimation.timeScale = veryFastSpeed;
		}
	}
}
