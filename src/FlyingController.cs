/*
 * A flying enemy that starts at x = 4 or -4, leaps toward `destination` on the x axis, and then
 * attacks. On arrival it loops its attack animation, flashes red and hits the player when that
 * animation completes. When its hp runs out it awards a point and splits into two pieces that fly
 * off and despawn. It then reports a KilledEnemyMsg and removes itself. `moveTime` from
 * SetMoveSpeed drives the entry jump and tilt, so only a speed set before OnInitialized affects
 * them.
 */
using Spine;
using garlavio;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class FlyingController:EnemyController
{
	public Skeleton mySkeleton;
	public GameObject animDie1;
	public GameObject animDie2;

	public override void OnInitialized ()
	{
		// The skeleton is cached so handleMoveCompleted can tween its color; the entry starts
		// untinted.
		mySkeleton = GetComponent<SkeletonAnimation> ().skeleton;
		mySkeleton.SetColor (Color.white);
		skeletonAnimation.state.SetAnimation (0, moveAnimation, true);
		// A positive destination starts the enemy on the right, turned 180 degrees on Y to face
		// left; both sides tilt to -30 on Z over the move.
		if (destination > 0) {
			transform.position = new Vector3 (4, 0, 0);
			transform.DORotate (new Vector3 (0, 180, -30), moveTime);
		} else {
			transform.position = new Vector3 (-4, 0, 0);
			transform.DORotate (new Vector3 (0, 0, -30), moveTime);
		}

		// The int overload of Random.Range gives a jump power of 1 or 2; one jump lasts moveTime
		// and then switches to the attack.
		transform.DOJump (new Vector2 (destination, 0), Random.Range (1, 3), 1, moveTime).OnComplete (handleMoveCompleted);
	}

	public override void KillEnemy ()
	{
		DispatcherEvent.Instance.Score++;
		isDead = true;
		GetComponent<BoxCollider2D> ().enabled = false;
		// The pieces share these values so they fall in step. The int ranges give a rotation of
		// 180 to 759 degrees and a jump power of 5 or 6.
		float speedAnim = Random.Range (0.7f, 0.9f);
		float rotateAnim = Random.Range (180, 760);
		float jumpPowerAnim = Random.Range (5, 7);
		float distanceExplode = Random.Range (1f, 5f);
		GameObject part1 = animDie1.Spawn (transform.parent);
		GameObject part2 = animDie2.Spawn (transform.parent);
		part1.transform.position = transform.position;
		part2.transform.position = transform.position;
		GameObject hitExplosion = HitEff.Spawn (part1.transform.parent);
		hitExplosion.transform.position = part1.transform.position;
		// Pieces fly toward the sign of destination, the second 1 to 2 units farther; for example,
		// 3 gives 3 and 4 to 5. A destination of exactly 0 starts no tween, so the pieces stay
		// put.
		if (destination > 0) {
			DieAnim (part1, speedAnim, rotateAnim, jumpPowerAnim, distanceExplode);
			DieAnim (part2, speedAnim, rotateAnim, jumpPowerAnim, distanceExplode + Random.Range (1f, 2f));
		} else if (destination < 0) {
			DieAnim (part1, speedAnim, rotateAnim, jumpPowerAnim, -distanceExplode);
			DieAnim (part2, speedAnim, rotateAnim, jumpPowerAnim, -distanceExplode - Random.Range (1f, 2f));
		}
		this.SendMessage (new KilledEnemyMsg (this));
		ForceKill ();
	}

	public override void ApplyDamage ()
	{
		// The isDead guard and the exact test for zero make KillEnemy run once, on the hit that
		// takes hp from 1 to 0.
		if (!isDead) {
			hp--;
			if (hp == 0) {
				KillEnemy ();
			}
		}
	}

	public override void DieAnim (GameObject partAnim, float timeAnim, float rotateAnim, float jumpPowerAnim, float directionAnim)
	{
		// DOJump ends at world position (directionAnim, -7); the piece despawns when the jump
		// completes, while the rotation adds rotateAnim degrees to its local Z.
		partAnim.transform.DOJump (new Vector2 (directionAnim, -7), jumpPowerAnim, 1, timeAnim).SetEase (Ease.Linear).OnComplete (() => {
			partAnim.Despawn ();
		});
		partAnim.transform.DORotate (new Vector3 (0f, 0f, rotateAnim), timeAnim, RotateMode.LocalAxisAdd);
	}

	public override void Update ()
	{
	}

	void handleMoveCompleted ()
	{
		// An enemy killed during the entry jump skips the attack.
		if (!isDead) {
			skeletonAnimation.state.SetAnimation (0, attackAnimation, true);
			// The "attack" event turns the collider off so it can no longer be damaged; the
			// Complete handler hits the player when the animation ends.
			skeletonAnimation.state.GetCurrent (0).Event += OnEventAttack;
			skeletonAnimation.state.GetCurrent (0).Complete += HitPlayer;
			// A 0.1 s tween to red run 4 times as a yoyo goes red, back, red, back, so the tint
			// ends at its start color after 0.4 s.
			DOTween.To (() => mySkeleton.GetColor (), x => mySkeleton.SetColor (x), new Color32 (255, 0, 0, 255), 0.1f).SetEase (Ease.Linear).SetLoops (4, LoopType.Yoyo);
		}
	}

	void OnEventAttack (TrackEntry trackEntry, Spine.Event e)
	{
		if (e.Data.Name == "attack") {
			GetComponent<BoxCollider2D> ().enabled = false;
		}
	}

	public override void OnDespawn ()
	{
		base.OnDespawn ();
	}

	public override void HitPlayer (TrackEntry hit)
	{
		base.HitPlayer (hit);
		this.SendMessage (new KilledEnemyMsg (this));
		gameObject.transform.DOKill ();
		gameObject.Despawn ();
	}


	/// <summary>
	/// Speed1 gives 1.8 s at 2x animation speed, Speed2 1.4 s at 2.5x and Speed3 1 s at 3x; any
	/// other value leaves both unchanged.
	/// </summary>
	public override void SetMoveSpeed (SpeedType speed)
	{
		if (speed == SpeedType.Speed1) {
			moveTime = 1.8f;
			skeletonAnimation.timeScale = 2f;
		} else if (speed == SpeedType.Speed2) {
			moveTime = 1.4f;
			skeletonAnimation.timeScale = 2.5f;
		} else if (speed == SpeedType.Speed3) {
			moveTime = 1f;
			skeletonAnimation.timeScale = 3f;
		}
	}

}
