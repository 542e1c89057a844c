/*
 * Runs stage 12, which has a main boss and two more boss objects, A and B. Each physics step first
 * shows the main boss and hides WallA while GameStatusScript.bossCV2 is 0, and does the reverse
 * once it is 1. The static CanSpawnBoss then overrides which of the three bosses are active. A
 * CanSpawnBoss of 0 or below marks the fight as won by setting bossCV2 to 1.
 */
using UnityEngine;

public class StageBossCV2Script : MonoBehaviour
{
	//MainStageValue
	public static float OnStage;
	public float OnStagefloat;
	public static float EventStage;
	public float EventStagefloat;





	//StageName
	public GameObject StageName;

	//WallA
	public GameObject WallA;

	//Boss
	public GameObject BossCV2;

	//BossA
	public GameObject BossCV2A;

	//BossB
	public GameObject BossCV2B;

	//CanSpawnBoss
	public static float CanSpawnBoss;
	public float CanSpawnBossfloat;




	void Start()
	{
		TransitionScript.StartStages = 1;

		//WallA
		WallA.SetActive(false);

		StageName.SetActive(true);


		EventStage = 0;
		EventStagefloat = EventStage;

		OnStage = 12;
		OnStagefloat = OnStage;
		GameStatusScript.playerStage = OnStagefloat;
		GameStatusScript.OnStage = OnStagefloat;

		Invoke("StageNameCooldown", 3);
		Invoke("StartGameTransition", 0.1f);
	}

	void FixedUpdate()
	{
		//CanSpawnBoss
		CanSpawnBossfloat = CanSpawnBoss;

		EventStagefloat = EventStage;
		OnStagefloat = OnStage;

		if (PlayerScript.OnHG == 1)
		{
			EventStage = 1;
			PlayerScript.ToEvent = 1;
		}



		//Desactivar la tipica pared
		if (GameStatusScript.bossCV2 == 1)
        {
			WallA.SetActive(true);
			BossCV2.SetActive(false);
        }
		if (GameStatusScript.bossCV2 == 0)
        {
			WallA.SetActive(false);
			BossCV2.SetActive(true);
        }

		//BossCSlimev2StateDefeat
		if (CanSpawnBoss <= 0)
		{
			// This block runs after the bossCV2 check, so WallA appears only on the next step,
			// when bossCV2 already reads 1.
			GameStatusScript.bossCV2 = 1;
			BossCV2.SetActive(false);
			BossCV2A.SetActive(false);
			BossCV2B.SetActive(false);
		}
		// Codes: 1 is the main boss only, 3 the main boss and A, 8 all three, 2 A only, 5 B only
		// and 7 A and B. Other positive values such as 4 or 6 keep whatever the bossCV2 check
		// left.
		if (CanSpawnBoss == 1)
		{
			BossCV2.SetActive(true);
			BossCV2A.SetActive(false);
			BossCV2B.SetActive(false);
		}
		if (CanSpawnBoss == 3)
		{
			BossCV2.SetActive(true);
			BossCV2A.SetActive(true);
			BossCV2B.SetActive(false);
		}

		//BossesCV2Normal
		if (CanSpawnBoss == 8)
        {
			BossCV2.SetActive(true);
			BossCV2A.SetActive(true);
			BossCV2B.SetActive(true);
		}
		if (CanSpawnBoss == 2)
        {
			BossCV2.SetActive(false);
			BossCV2A.SetActive(true);
			BossCV2B.SetActive(false);
		}
		if (CanSpawnBoss == 5)
        {
			BossCV2.SetActive(false);
			BossCV2A.SetActive(false);
			BossCV2B.SetActive(true);
		}
		if (CanSpawnBoss == 7)
        {
			BossCV2.SetActive(false);
			BossCV2A.SetActive(true);
			BossCV2B.SetActive(true);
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
