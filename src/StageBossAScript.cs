/*
 * Runs the stage that holds boss A. Start shows or hides the boss and its battle limit from
 * GameStatusScript.bossA, and Start, Update and FixedUpdate all publish stage 9 when that flag is
 * 1 or stage 10 when it is 0. When the static BossA becomes 1, Update starts BossDefeatVoid, a
 * timed sequence that hides the boss, plays the two animations, removes the limit and then sets
 * PlayerScript.ClearLevel.
 */
using System.Collections;
using UnityEngine;

public class StageBossAScript : MonoBehaviour
{
	//MainStageValue
	public static float BossA;
	public float BossAfloat;

	public static float OnStage;
	public float OnStagefloat;
	public static float EventStage;
	public float EventStagefloat;

	//Game Object BossAPrefab
	public GameObject BossAPrefab;

	//SpawnAnimation
	public Transform SpawnBossAnimation;

	//GameObject BossAnimation
	public GameObject BossAnimationPrefab;

	//GameObject LimitBossBattle
	public GameObject LimitBossBattle;

	//GameObject LimitBattleAnimation
	public GameObject LimitBattleAnimation;

	//GameObject SpawnLimitBattleAnimation
	public Transform SpawnLimitBattleAnimation;

	//Stage Name
	public GameObject StageName;


	void Start()
	{
		// Turns off collisions between physics layers 9 and 10 in the global 2D physics settings,
		// so the effect is not tied to this object and outlasts it.
		Physics2D.IgnoreLayerCollision(9, 10, true);

		//Ocultar el jefe si se deroto
		if(GameStatusScript.bossA == 0)
        {

			//Activar la aparicion del jefe
			BossAPrefab.SetActive(true);
			//Activar la aparicion del limit para el jefe
			LimitBossBattle.SetActive(true);
		}
        else
        {
			//Desactivar la aparicion del jefe
			BossAPrefab.SetActive(false);
			//Desactivar la aparicion del limit para el jefe
			LimitBossBattle.SetActive(false);
		}

		StageName.SetActive(true);
		EventStage = 0;
		EventStagefloat = EventStage;

		// Only 0 and 1 pick a stage; any other bossA value leaves the static OnStage unchanged.
		if (GameStatusScript.bossA == 1)
        {
			OnStage = 9;
			GameStatusScript.playerStage = 9;
			GameStatusScript.OnStage = 9;
		}
		if(GameStatusScript.bossA == 0)
        {
			OnStage = 10;
			GameStatusScript.playerStage = 10;
			GameStatusScript.OnStage = 10;
		}
		OnStagefloat = OnStage;
		GameStatusScript.playerStage = OnStagefloat;

		Invoke("StageNameCooldown", 3);
		//Inicio de escena
		TransitionScript.StartStages = 1;
		Invoke("StartGameTransition", 0.1f);
	}


	void Update()
	{
		OnStagefloat = OnStage;
		BossAfloat = BossA;

		//MiniBossDefeat
		if (BossA == 1)
		{
			// BossDefeatVoid sets BossA to 2 before its first yield, and StartCoroutine runs that
			// part at once, so each change to 1 starts only one sequence.
			this.StartCoroutine(BossDefeatVoid());
		}


		if (GameStatusScript.bossA == 1)
		{
			OnStage = 9;
			GameStatusScript.playerStage = 9;
			GameStatusScript.OnStage = 9;
		}
		if (GameStatusScript.bossA == 0)
		{
			OnStage = 10;
			GameStatusScript.playerStage = 10;
			GameStatusScript.OnStage = 10;
		}
	}
	private void FixedUpdate()
	{

		EventStagefloat = EventStage;
		OnStagefloat = OnStage;

		if (PlayerScript.OnHG == 1)
		{
			EventStage = 1;
			PlayerScript.ToEvent = 1;
		}

		//Fin de nivel
		if (GameStatusScript.bossA == 1)
		{
			OnStage = 9;
			GameStatusScript.playerStage = 9;
			GameStatusScript.OnStage = 9;
		}
		if (GameStatusScript.bossA == 0)
		{
			OnStage = 10;
			GameStatusScript.playerStage = 10;
			GameStatusScript.OnStage = 10;
		}
		OnStagefloat = OnStage;
		GameStatusScript.playerStage = OnStagefloat;
	}

	/// <summary>
	/// Timeline: at 0 s the boss is hidden and the defeat animation spawns, at 0.5 s the limit
	/// animation spawns, at 0.6 s the limit is removed and at 1.8 s ClearLevel is set. Each spawn
	/// Transform is read when its step runs.
	/// </summary>
	IEnumerator BossDefeatVoid()
	{
		BossA = 2;
		BossAPrefab.SetActive(false);
		PlayerScript.ToEvent = 1;
		Instantiate(BossAnimationPrefab, SpawnBossAnimation.position, SpawnBossAnimation.rotation);
		yield return new WaitForSeconds(0.5f);
		Instantiate(LimitBattleAnimation, SpawnLimitBattleAnimation.position, SpawnLimitBattleAnimation.rotation);
		yield return new WaitForSeconds(0.1f);

		//Eliminar Limit battle
		LimitBossBattle.SetActive(false);

		yield return new WaitForSeconds(1.2f);
		PlayerScript.ClearLevel = 1;

		BossA = 2;
	}

	void StageNameCooldown()
	{
		StageName.SetActive(false);
	}


	void StartGameTransition()
	{
		TransitionScript.StartStages = 0;
	}
}
