/*
 * Sets up stage 14. Every physics step it shows the slime boss and its limit wall while
 * GameStatusScript.bossSlimeV2 is 0 and hides both once it is 1. It also shows the stage name for
 * three seconds and holds TransitionScript.StartStages at 1 for 0.1 s.
 */
using UnityEngine;

public class StageBossSlimeV2Script : MonoBehaviour
{
	//MainStageValue
	public static float OnStage;
	public float OnStagefloat;
	public static float EventStage;
	public float EventStagefloat;
	public static float StartBattle;
	public float StartBattlefloat;


	//StageName
	public GameObject StageName;

	//Prefab SlimeBossV2
	public GameObject BossSlimeV2Prefab;

	//WallLimitBattle
	public GameObject WallBossLimitBattle;


	void Start()
	{
		TransitionScript.StartStages = 1;

		StageName.SetActive(true);
		EventStage = 0;
		EventStagefloat = EventStage;

		OnStage = 14;
		OnStagefloat = OnStage;
		GameStatusScript.playerStage = OnStagefloat;

		Invoke("StageNameCooldown", 3);
		Invoke("StartGameTransition", 0.1f);


		GameStatusScript.playerStage = 14;
	}

	private void FixedUpdate()
	{
		//Boss2Control
		if (GameStatusScript.bossSlimeV2 == 1)
		{
			BossSlimeV2Prefab.SetActive(false);
			WallBossLimitBattle.SetActive(false);
		}

		if (GameStatusScript.bossSlimeV2 == 0)
		{
			BossSlimeV2Prefab.SetActive(true);
			WallBossLimitBattle.SetActive(true);
		}

		EventStagefloat = EventStage;
		OnStagefloat = OnStage;
		//BossstartBattle
		StartBattlefloat = StartBattle;


		// For as long as OnHG stays 1, this marks an event and sets PlayerScript.ToEvent again on
		// every step.
		if (PlayerScript.OnHG == 1)
		{
			EventStage = 1;
			PlayerScript.ToEvent = 1;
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
