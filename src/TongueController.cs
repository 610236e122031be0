/*
 * An enemy that walks linearly to `destination`, then loops its attack and hits the player on each
 * "attack" event. When its hp reaches zero it awards a point and splits into two pieces. The
 * second piece starts 0.7 units higher, and the pieces are flung toward opposite sides before each
 * despawns. It then reports a KilledEnemyMsg and removes itself.
 */
using UnityEngine;
using Spine;
using garlavio;
using DG.Tweening;
using Spine.Unity;

public class TongueController:EnemyController
{
	public GameObject animDie1;
	public GameObject animDie2;

	public override void OnInitialized ()
	{
		base.OnInitialized ();
		skeletonAnimation.state.SetAnimation (0, moveAnimation, true);
		// The attack begins only after the walk completes, and its event hook is added to that new
		// track entry.
		transform.DOMoveX (destination, moveTime).SetEase (Ease.Linear).OnComplete (() => {
			skeletonAnimation.state.SetAnimation (0, attackAnimation, true);
			skeletonAnimation.state.GetCurrent (0).Event += OnEvent;
		});
	}

	public override void Update ()
	{
	}

	void OnEvent (TrackEntry trackEntry, Spine.Event e)
	{
		if (e.Data.Name == "attack") {
			HitPlayer (trackEntry);
		
		}
	}

	public override void ApplyDamage ()
	{
		// The isDead guard and the exact test for zero make KillEnemy run once.
		if (!isDead) {
			hp--;
			if (hp == 0) {
				KillEnemy ();
			}
		}
	}

	public override void KillEnemy ()
	{
		DispatcherEvent.Instance.Score++;
		isDead = true;
		GetComponent<BoxCollider2D> ().enabled = false;
		// The int ranges give a rotation of 0 to 479 degrees and a jump power of 6 or 7.
		float speedAnim = Random.Range (0.7f, 0.8f);
		float rotateAnim = Random.Range (0, 480);
		float jumpPowerAnim = Random.Range (6, 8);
		float distanceExplode = Random.Range (2f, 5f);
		GameObject part1 = animDie1.Spawn (transform.parent);
		GameObject part2 = animDie2.Spawn (transform.parent);
		part1.transform.position = transform.position;
		part2.transform.position = transform.position + new Vector3 (0, 0.7f, 0);
		GameObject hitExplosion = HitEff.Spawn (part1.transform.parent);
		hitExplosion.transform.position = part1.transform.position;
		// The pieces go to opposite sides. With a positive destination and distanceExplode 4,
		// part1 lands at x = -1 and part2 at x = 4; a negative destination mirrors this. A
		// destination of 0 starts no tween.
		if (destination > 0) {
			part1.transform.rotation = new Quaternion (0, 180, 0, 0);
			part2.transform.rotation = new Quaternion (0, 180, 0, 0);
			DieAnim (part1, speedAnim, rotateAnim, jumpPowerAnim, -distanceExplode + 3);
			// The second piece jumps 0 or 1 higher.
			DieAnim (part2, speedAnim, rotateAnim, jumpPowerAnim + Random.Range (0, 2), distanceExplode);
		} else if (destination < 0) {
			DieAnim (part1, speedAnim, rotateAnim, jumpPowerAnim, distanceExplode - 3);
			DieAnim (part2, speedAnim, rotateAnim, jumpPowerAnim + Random.Range (0, 2), -distanceExplode);
		}

		this.SendMessage (new KilledEnemyMsg (this));
		ForceKill ();
	}

	public override void DieAnim (GameObject partAnim, float timeAnim, float rotateAnim, float jumpPowerAnim, float directionAnim)
	{
		// The piece ends at world position (directionAnim, -7) and despawns when the jump
		// completes; the rotation adds to its local Z.
		partAnim.transform.DOJump (new Vector2 (directionAnim, -7), jumpPowerAnim, 1, timeAnim).SetEase (Ease.Linear).OnComplete (() => {
			partAnim.Despawn ();
		});
		partAnim.transform.DORotate (new Vector3 (0f, 0f, rotateAnim), timeAnim, RotateMode.LocalAxisAdd);
	}

	/// <summary>
	/// Speed1 gives 1.8 s at 1.4x animation speed, Speed2 1.4 s at 1.8x and Speed3 0.8 s at 2.4x;
	/// other values change nothing.
	/// </summary>
	public override void SetMoveSpeed (SpeedType speed)
	{
		if (speed == SpeedType.Speed1) {
			moveTime = 1.8f;
			skeletonAnimation.timeScale = 1.4f;
		} else if (speed == SpeedType.Speed2) {
			moveTime = 1.4f;
			skeletonAnimation.timeScale = 1.8f;
		} else if (speed == SpeedType.Speed3) {
			moveTime = 0.8f;
			skeletonAnimation.timeScale = 2.4f;
		}
	}

}
