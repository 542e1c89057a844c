/*
 * Runs stage 3. Start raises both walls, hides BloqueoA and turns off the collider that leads to
 * the boss battle. From the first physics step each of these objects follows a GameStatusScript
 * flag, and values other than 0 and 1 leave an object as it was.
 */
using UnityEngine;

public class StageCV2Script : MonoBehaviour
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

	//WallB
	public GameObject WallB;

	//Bloqueo A
	public GameObject BloqueoA;

	public static float DisplayWallA;
	public static float DisplayWallB;
	public static float DisplayBloqueoA;
	public float DisplayWallAfloat;
	public float DisplayWallBfloat;
	public float DisplayBloqueoAfloat;


	//ToBossBattle
	public GameObject ToBossBattleCollider;

	void Start()
	{
		//ToBossBattle
		ToBossBattleCollider.SetActive(false);


		TransitionScript.StartStages = 1;

		//WallA
		WallA.SetActive(true);

		//WallB
		WallB.SetActive(true);

		//BloqueoA
		BloqueoA.SetActive(false);

		StageName.SetActive(true);


		EventStage = 0;
		EventStagefloat = EventStage;

		OnStage = 3;
		OnStagefloat = OnStage;
		GameStatusScript.playerStage = OnStagefloat;

		Invoke("StageNameCooldown", 3);
		Invoke("StartGameTransition", 0.1f);
	}

	void FixedUpdate()
	{
		DisplayWallAfloat = DisplayWallA;
		DisplayWallBfloat = DisplayWallB;
		DisplayBloqueoAfloat = DisplayBloqueoA;

		EventStagefloat = EventStage;
		OnStagefloat = OnStage;

		if (PlayerScript.OnHG == 1)
		{
			EventStage = 1;
			PlayerScript.ToEvent = 1;
		}

		//WallA
		if (GameStatusScript.StageCWallA == 1)
		{
			// The flags are inverted here: a 1 removes the wall, while for BloqueoA a 1 shows it.
			WallA.SetActive(false);
		}
		if (GameStatusScript.StageCWallA == 0)
		{
			WallA.SetActive(true);
		}

		//WallB
		if (GameStatusScript.StageCWallB == 1)
		{
			WallB.SetActive(false);
		}
		if (GameStatusScript.StageCWallB == 0)
		{
			WallB.SetActive(true);
		}

		//Bloqueo
		if (GameStatusScript.StageCBloqueoA == 1)
		{
			BloqueoA.SetActive(true);
		}
		if (GameStatusScript.StageCBloqueoA == 0)
		{
			BloqueoA.SetActive(false);
		}

		//CanReachBoss
		if (GameStatusScript.bossCV2 == 0)
        {
			// The way to the boss stays open only while bossCV2 is 0, and it closes on the step
			// after that flag becomes 1.
			ToBossBattleCollider.SetActive(true);
        }
		if (GameStatusScript.bossCV2 == 1)
        {
			ToBossBattleCollider.SetActive(false);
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
