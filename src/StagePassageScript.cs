/*
 * Runs the passage to the slime boss. While GameStatusScript.bossSlimeV2 is 0 the stage number is
 * 6 and the boss, its limit wall and the collider toward the boss battle are active. Once the flag
 * is 1 the number becomes 14 and all three are hidden. FixedUpdate reapplies this every physics
 * step and publishes the number to GameStatusScript.playerStage.
 */
using UnityEngine;

public class StagePassageScript : MonoBehaviour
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


	//ToBossBattle
	public GameObject ToBossBattleCollider;

	void Start()
	{
		TransitionScript.StartStages = 1;


		StageName.SetActive(true);
		EventStage = 0;
		EventStagefloat = EventStage;


		if (GameStatusScript.bossSlimeV2 == 1)
        {
			//ToBossBattle
			OnStage = 14;
			ToBossBattleCollider.SetActive(false);
		}
		if(GameStatusScript.bossSlimeV2 == 0)
        {
			//ToBossBattle
			OnStage = 6;
			ToBossBattleCollider.SetActive(true);
		}
		OnStagefloat = OnStage;
		GameStatusScript.playerStage = OnStagefloat;

		


		Invoke("StageNameCooldown", 3);
		Invoke("StartGameTransition", 0.1f);

		GameStatusScript.playerStage = 6;
	}

	private void FixedUpdate()
	{
		//ToBossBattle
		if (GameStatusScript.bossSlimeV2 == 1)
		{
			OnStage = 14;
			//ToBossBattle
			ToBossBattleCollider.SetActive(false);
		}
		if (GameStatusScript.bossSlimeV2 == 0)
		{
			OnStage = 6;
			//ToBossBattle
			ToBossBattleCollider.SetActive(true);
		}
		// This runs every step, so playerStage ends each step at 6 or 14, following bossSlimeV2.
		OnStagefloat = OnStage;
		GameStatusScript.playerStage = OnStagefloat;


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


		// EventStage stays 1 for the rest of the scene, because only Start sets it back to 0.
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
