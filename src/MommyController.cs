/*
 * An enemy whose behavior lives in small state objects that share the controller and call
 * SwitchState on it. It first moves to x = ±2, then either goes on to attack or, on a coin flip,
 * falls and stands back up before the last leg. Each StartState sets a Spine animation on track 0
 * and hooks the next transition onto that new track entry. `isFromMid` marks that the stand-up
 * happened, which selects the alternate move and attack animations and a shorter last leg.
 * KillEnemy routes to the Died state, which flings a spawned head and despawns everything when the
 * die animation ends.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using garlavio;
using DG.Tweening;

public class MommyController : EnemyController, IDespawnHandler
{
	[SpineAnimation]
	public string fallAnimation;

	[SpineAnimation]
	public string standUpAnimation;

	[SpineAnimation]
	public string moveAnimation2;

	[SpineAnimation]
	public string attackAnimation2;

	[HideInInspector]
	public bool isFromMid = false;

	public GameObject HeadPrefab;

	[HideInInspector]
	public GameObject head;

	private IStateMommyEnemy currentStateMommy;

	/// <summary>
	/// Created once in Awake and reused; each holds a reference back to this controller.
	/// </summary>
	public MommyStateAttack stateAttack;
	public MommyStateStand stateStand;
	public MommyStateFall stateFall;
	public MommyStateMove stateMove;
	public MommyStateDied stateDied;

	public override void Awake ()
	{
		base.Awake ();
		stateAttack = new MommyStateAttack (this);
		stateDied = new MommyStateDied (this);
		stateMove = new MommyStateMove (this);
		stateFall = new MommyStateFall (this);
		stateStand = new MommyStateStand (this);
	}

	public override void OnSpawn ()
	{
		base.OnSpawn ();
		isFromMid = false;
		// OnSpawn must run before OnInitialized, which starts whatever state is current here.
		currentStateMommy = stateMove;
	}

	public void UpdateAnimMommy (string _name, bool _loop)
	{
		skeletonAnimation.state.SetAnimation (0, _name, _loop);
	}

	/// <summary>
	/// The chosen state starts at once; an unmatched value leaves the current state and restarts
	/// it.
	/// </summary>
	public void SwitchState (StateMommyEnemy _state)
	{
		switch (_state) {
		case StateMommyEnemy.Attack:
			currentStateMommy = stateAttack;
			break;
		case StateMommyEnemy.Move:
			currentStateMommy = stateMove;
			break;
		case StateMommyEnemy.Stand:
			currentStateMommy = stateStand;
			break;
		case StateMommyEnemy.Died:
			currentStateMommy = stateDied;
			break;
		case StateMommyEnemy.Fall:
			currentStateMommy = stateFall;
			break;
		default:
			break;
		}
		currentStateMommy.StartState ();
	}

	/// <summary>
	/// Unlike the other enemies' DieAnim, no despawn on completion: the head is despawned by the
	/// Died state with the body.
	/// </summary>
	public override void DieAnim (GameObject partAnim, float timeAnim, float rotateAnim, float jumpPowerAnim, float directionAnim)
	{
		partAnim.transform.DOJump (new Vector2 (directionAnim, -7), jumpPowerAnim, 1, timeAnim).SetEase (Ease.Linear);
		partAnim.transform.DORotate (new Vector3 (0f, 0f, rotateAnim), timeAnim, RotateMode.LocalAxisAdd);
	}

	public override void OnInitialized ()
	{
		base.OnInitialized ();
		currentStateMommy.StartState ();
	}

	public override void ForceKill ()
	{
		gameObject.Despawn ();
	}

	public override void KillEnemy ()
	{
		SwitchState (StateMommyEnemy.Died);
	}

	public override void Update ()
	{
	}

	public override void OnDespawn ()
	{
		base.OnDespawn ();
	}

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

public class MommyStateStand : IStateMommyEnemy
{
	private MommyController enemy;

	public MommyStateStand (MommyController _enemy)
	{
		enemy = _enemy;
	}

	public void StartState ()
	{
		enemy.UpdateAnimMommy (enemy.standUpAnimation, false);
		// Plays the stand-up once, then continues to the player with isFromMid set.
		enemy.skeletonAnimation.state.GetCurrent (0).Complete += Move;
	}

	void Move (TrackEntry obj)
	{
		enemy.isFromMid = true;
		ToMoveState ();
	}

	void ToMoveState ()
	{
		enemy.SwitchState (StateMommyEnemy.Move);
	}
}

public class MommyStateMove : IStateMommyEnemy
{
	private MommyController enemy;

	public MommyStateMove (MommyController _enemy)
	{
		enemy = _enemy;
	}

	/// <summary>
	/// With isFromMid set, the move skips the midpoint and goes straight to the final leg.
	/// </summary>
	public void StartState ()
	{
		if (enemy.isFromMid) {
			MoveMidToPlayer ();
		} else {
			MoveToMid ();
		}

		// Hooked on the move track entry, so when another animation replaces it (death, for
		// instance) the position tweens stop.
		enemy.skeletonAnimation.state.GetCurrent (0).Interrupt += InterruptMove;
	}

	void InterruptMove (TrackEntry trackEntry)
	{
		enemy.transform.DOKill ();
	}

	/// <summary>
	/// Runs the first leg to x = ±2 over 0.75 of moveTime; for moveTime 1.4 that is 1.05 s.
	/// Random.Range(0, 2) yields 0 or 1, so a fall happens half the time and only while alive.
	/// </summary>
	void MoveToMid ()
	{
		enemy.UpdateAnimMommy (enemy.moveAnimation, true);
		var position = enemy.destination > 0 ? 2 : -2;
		int fallRandom = Random.Range (0, 2);
		enemy.transform.DOMoveX (position, enemy.moveTime * 0.75f).SetEase (Ease.Linear).OnComplete (() => {
			if (fallRandom == 1 && !enemy.isDead) {
				ToFallState ();
			} else {
				MoveMidToPlayer ();
			}
		});


	}

	/// <summary>
	/// After standing up, the last leg takes 0.3 of moveTime with moveAnimation2. The direct path
	/// keeps the current move animation and takes 0.47, so it totals 1.22 of moveTime.
	/// </summary>
	void MoveMidToPlayer ()
	{
		if (enemy.isFromMid) {
			enemy.UpdateAnimMommy (enemy.moveAnimation2, true);
			enemy.transform.DOMoveX (enemy.destination, enemy.moveTime * 0.3f).SetEase (Ease.Linear).OnComplete (() => {
				ToAttack ();
			});
		} else {
			enemy.transform.DOMoveX (enemy.destination, enemy.moveTime * 0.47f).SetEase (Ease.Linear).OnComplete (() => {
				ToAttack ();
			});
		}
	}

	/// <summary>
	/// Stops any move tween before the new state starts so it cannot overrun.
	/// </summary>
	void ToAttack ()
	{
		enemy.transform.DOKill ();
		enemy.SwitchState (StateMommyEnemy.Attack);
	}

	void ToFallState ()
	{
		enemy.transform.DOKill ();
		enemy.SwitchState (StateMommyEnemy.Fall);
	}
}

public class MommyStateAttack : IStateMommyEnemy
{
	private MommyController enemy;

	public MommyStateAttack (MommyController _enemy)
	{
		enemy = _enemy;
	}

	/// <summary>
	/// The attack loops and each "attack" event in it hits the player; isFromMid picks the second
	/// attack set.
	/// </summary>
	public void StartState ()
	{
		if (!enemy.isFromMid) {
			enemy.UpdateAnimMommy (enemy.attackAnimation, true);
		} else {
			enemy.UpdateAnimMommy (enemy.attackAnimation2, true);
		}
		enemy.skeletonAnimation.state.GetCurrent (0).Event += OnEvent;
	}

	void OnEvent (TrackEntry trackEntry, Spine.Event e)
	{
		if (e.Data.Name == "attack") {
			enemy.HitPlayer (trackEntry);
		}
	}

}

public class MommyStateFall : IStateMommyEnemy
{
	private MommyController enemy;

	public MommyStateFall (MommyController _enemy)
	{
		enemy = _enemy;
	}

	/// <summary>
	/// The fall plays once and its completion hands over to Stand.
	/// </summary>
	public void StartState ()
	{
		enemy.UpdateAnimMommy (enemy.fallAnimation, false);
		enemy.skeletonAnimation.state.GetCurrent (0).Complete += Stand;
	}

	void Stand (TrackEntry trackEntry)
	{
		ToStandState ();
	}

	void ToStandState ()
	{
		enemy.SwitchState (StateMommyEnemy.Stand);
	}
}

public class MommyStateDied : IStateMommyEnemy
{
	private MommyController enemy;

	public MommyStateDied (MommyController _enemy)
	{
		enemy = _enemy;
	}

	/// <summary>
	/// The die animation's completion despawns body and head.
	/// </summary>
	public void StartState ()
	{
		enemy.UpdateAnimMommy (enemy.dieAnimation, false);
		enemy.skeletonAnimation.state.GetCurrent (0).Complete += DespawnEnemy;

		DispatcherEvent.Instance.Score++;
		// isDead keeps a pending midpoint arrival from choosing a fall, and DOKill stops the
		// current move.
		enemy.isDead = true;
		enemy.transform.DOKill ();
		enemy.GetComponent<BoxCollider2D> ().enabled = false;
		// The int ranges give a jump power of 6 or 7 and a rotation of 180 to 759 degrees.
		float speedAnim = UnityEngine.Random.Range (0.7f, 0.9f);
		float rotateAnim = UnityEngine.Random.Range (180, 760);
		float jumpPowerAnim = UnityEngine.Random.Range (6, 8);
		float distanceExplode = UnityEngine.Random.Range (2f, 5f);

		// The head is spawned under the enemy, so the local position below sits it on the body; a
		// destination of 0 leaves it there untweened.
		enemy.head = enemy.HeadPrefab.Spawn (enemy.transform);
		if (enemy.destination > 0) {
			enemy.head.transform.rotation = new Quaternion (0, 180, 0, 0);
			enemy.head.transform.localPosition = new Vector3 (-0.02f, 0.884f, 0);
			enemy.DieAnim (enemy.head, speedAnim, rotateAnim, jumpPowerAnim, distanceExplode);
		}
		if (enemy.destination < 0) {
			enemy.head.transform.localPosition = new Vector3 (-0.02f, 0.884f, 0);
			enemy.DieAnim (enemy.head, speedAnim, rotateAnim, jumpPowerAnim, -distanceExplode);
		}
		enemy.SendMessage (new KilledEnemyMsg (enemy));
	}

	void DespawnEnemy (TrackEntry trackEntry)
	{
		enemy.gameObject.Despawn ();
		enemy.head.Despawn ();
		enemy.head.transform.DOKill ();
	}
}

public enum StateMommyEnemy
{
    Move,
    Fall,
    Stand,
    Attack,
    Died
}

/// <summary>
/// Each state starts its animation and hooks its own transitions in StartState.
/// </summary>
public interface IStateMommyEnemy
{
    void StartState ();
}
