/*
 * Runs stage 11, which has two boss objects. The battle limit and the scene-change collider stay
 * active until GameStatusScript.bossBV2 is 1. Each physics step the static BossOnStage chooses
 * which boss objects are active. When BossOnStage reaches 0 while ClearLevel is still 0, the stage
 * is marked cleared.
 */
using UnityEngine;

public class StageBossBV2Script : MonoBehaviour
{
	//MainStageValue
	public static float OnStage;
	public float OnStagefloat;
	public static float EventStage;
	public float EventStagefloat;




	public GameObject StageName;

	//GameObject LimitBattle
	public GameObject LimitBattle;

	//Collider
	public GameObject LimitChangeScene;

	//BossBV2State
	public GameObject BossBV2Prefab;

	//GameObject CrystalBV2
	public GameObject BossBV2UpPrefab;

	//PartControl
	public static float BossOnStage;
	/// <summary>
	/// Codes: 3 shows both bosses, 1 only BossBV2UpPrefab, 2 only BossBV2Prefab and 0 neither; any
	/// other value leaves both as they are.
	/// </summary>
	public float BossOnStagefloat;

	public static float ClearLevel;
	/// <summary>
	/// Set to 1 by the clear block in FixedUpdate so that block runs only once.
	/// </summary>
	public float ClearLevelfloat;




	void Start()
	{
		TransitionScript.StartStages = 1;

		StageName.SetActive(true);

		//Luchador MiniBoss

		if (GameStatusScript.bossBV2 == 1)
		{
			LimitBattle.SetActive(false);
			LimitChangeScene.SetActive(false);
		}
		else
		{
			// At start any bossBV2 value other than 1 takes this branch, while FixedUpdate acts
			// only on an exact 0 or 1.
			LimitBattle.SetActive(true);
			LimitChangeScene.SetActive(true);
		}



		EventStage = 0;
		EventStagefloat = EventStage;

		OnStage = 11;
		OnStagefloat = OnStage;
		GameStatusScript.playerStage = OnStagefloat;

		Invoke("StageNameCooldown", 3);
		Invoke("StartGameTransition", 0.1f);

		GameStatusScript.OnStage = 11;
	}

	void FixedUpdate()
	{
		//PartControl
		BossOnStagefloat = BossOnStage;
		ClearLevelfloat = ClearLevel;

		EventStagefloat = EventStage;
		OnStagefloat = OnStage;

		if (PlayerScript.OnHG == 1)
		{
			EventStage = 1;
			PlayerScript.ToEvent = 1;
		}


		//Collider
		//LimitChange
		if (GameStatusScript.bossBV2 == 1)
		{
			LimitBattle.SetActive(false);
			LimitChangeScene.SetActive(false);
		}
		if (GameStatusScript.bossBV2 == 0)
		{
			LimitBattle.SetActive(true);
			LimitChangeScene.SetActive(true);
		}

		//BossBV2State
		//Todos los jefes
		if (BossOnStage == 3)
		{
			BossBV2Prefab.SetActive(true);
			BossBV2UpPrefab.SetActive(true);
		}

		//Boss1
		if (BossOnStage == 1)
		{
			BossBV2Prefab.SetActive(false);
			BossBV2UpPrefab.SetActive(true);
		}

		//Boss2
		if (BossOnStage == 2)
		{
			BossBV2Prefab.SetActive(true);
			BossBV2UpPrefab.SetActive(false);
		}


		//Ningun Jefe
		if (BossOnStage == 0)
		{
			BossBV2Prefab.SetActive(false);
			BossBV2UpPrefab.SetActive(false);
		}

		//Ninguno
		if (BossOnStage == 0 && ClearLevel == 0)
		{
			// Example: BossOnStage falls from 1 to 0, so both bosses are hidden, bossBV2 becomes 1
			// (which hides the limit and the collider on the next step), the player is sent to
			// clear the level, and ClearLevel 1 stops a repeat.
			GameStatusScript.bossBV2 = 1;
			PlayerScript.ClearLevel = 1;
			PlayerScript.ToEvent = 1;
			ClearLevel = 1;
		}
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
