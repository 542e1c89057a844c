/*
 * Runs the bonus stage scene. Start shows the stage name for three seconds, holds
 * TransitionScript.StartStages at 1 for a tenth of a second and hides the E016 spawn controller.
 * Every physics step FixedUpdate sets the stage number from GameStatusScript.bossBonusV2 (15 when
 * it is 1, 13 when it is 0) and publishes it to GameStatusScript.playerStage. The same step
 * switches the boss, the battle limit, the E016 controller and the minimap objects from static
 * flags. Each static field has a public instance copy that is refreshed every step so its value
 * shows in the Inspector.
 */
using UnityEngine;

public class StageBonusScript : MonoBehaviour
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

	//BossBattleController
	public GameObject BossBattleController;

	//KeysBGBonusStage
	public GameObject keysBGBonusStage;

	//MiniMap
	public GameObject MiniMapZoneA;
	public GameObject MiniMapZoneB;
	public GameObject MiniMapZoneC;
	public GameObject MiniMapWallA;
	public GameObject MiniMapWallB;
	public GameObject MiniMapWallC;

	//Boss14v2 Prefab
	public GameObject Boss14V2Prefab;

	//LimitBattle
	public GameObject BossLimitBattle;

	//CanSpawn E016
	public static float CanSpawnE016;
	public float CanSpawnE016float;

	//Colliders
	public GameObject ColliderSpawnE016Controller;


	void Start()
	{
		TransitionScript.StartStages = 1;

		//E016
		ColliderSpawnE016Controller.SetActive(false);

		StageName.SetActive(true);
		EventStage = 0;
		EventStagefloat = EventStage;

		// Only 0 and 1 pick a stage; any other bossBonusV2 value leaves the static OnStage as it
		// was, which can be a value kept from an earlier scene.
		if (GameStatusScript.bossBonusV2 == 1)
		{
			OnStage = 15;
		}
		if (GameStatusScript.bossBonusV2 == 0)
		{
			OnStage = 13;
		}
		OnStagefloat = OnStage;
		GameStatusScript.playerStage = OnStagefloat;

		// Invoke finds these methods by their name string, so renaming StageNameCooldown or
		// StartGameTransition stops these calls without a compile error.
		Invoke("StageNameCooldown", 3);
		Invoke("StartGameTransition", 0.1f);


		GameStatusScript.playerStage = 5;

		//E016
		CanSpawnE016 = 0;
	}


	private void FixedUpdate()
	{

		if (GameStatusScript.bossBonusV2 == 1)
		{
			OnStage = 15;
			GameStatusScript.playerStage = OnStagefloat;
		}
		if (GameStatusScript.bossBonusV2 == 0)
		{
			OnStage = 13;
			GameStatusScript.playerStage = OnStagefloat;
		}

		OnStagefloat = OnStage;
		GameStatusScript.playerStage = OnStagefloat;

		//E016
		if (CanSpawnE016 == 1)
		{
			// Only an exact 1 shows the controller and only 0 hides it; any other value leaves it
			// in its current state.
			ColliderSpawnE016Controller.SetActive(true);
		}
		if (CanSpawnE016 == 0)
		{
			ColliderSpawnE016Controller.SetActive(false);
		}

		//BossBonusV2
		if (GameStatusScript.bossBonusV2 == 1)
		{
			//Boss14v2Prefab
			Boss14V2Prefab.SetActive(false);

			//Limit Battle
			BossLimitBattle.SetActive(false);
		}
		// With bossBonusV2 at 0 only the boss is shown here; BossLimitBattle is left to the
		// StartBattle check below, which shows it at 1 and hides it at 2.
		if (GameStatusScript.bossBonusV2 == 0)
		{
			//Boss14v2Prefab
			Boss14V2Prefab.SetActive(true);
		}

		//StartBattle
		if (StartBattle == 1)
		{
			BossLimitBattle.SetActive(true);
		}
		if (StartBattle == 2)
		{
			BossLimitBattle.SetActive(false);
		}

		//MiniMap Buttons
		MiniMapZoneController();

		EventStagefloat = EventStage;
		OnStagefloat = OnStage;
		//BossstartBattle
		StartBattlefloat = StartBattle;


		// EventStage stays 1 after this, because only Start sets it back to 0.
		if (PlayerScript.OnHG == 1)
		{
			EventStage = 1;
			PlayerScript.ToEvent = 1;
		}

		CanSpawnE016float = CanSpawnE016;
	}

	/// <summary>
	/// Zones are shown when their flag is 1, but walls work the other way round: a wall flag of 1
	/// hides the wall. Every check has an else, so any value other than 1 acts like 0.
	/// </summary>
	void MiniMapZoneController()
	{
		if (GameStatusScript.MiniMapZoneA == 1)
		{
			MiniMapZoneA.SetActive(true);
		}
		else
		{
			MiniMapZoneA.SetActive(false);
		}


		if (GameStatusScript.MiniMapZoneB == 1)
		{
			MiniMapZoneB.SetActive(true);
		}
		else
		{
			MiniMapZoneB.SetActive(false);
		}


		if (GameStatusScript.MiniMapZoneC == 1)
		{
			MiniMapZoneC.SetActive(true);
		}
		else
		{
			MiniMapZoneC.SetActive(false);
		}

		//Walls
		if (GameStatusScript.MiniMapWallA == 1)
		{
			MiniMapWallA.SetActive(false);
		}
		else
		{
			MiniMapWallA.SetActive(true);
		}
		if (GameStatusScript.MiniMapWallB == 1)
		{
			MiniMapWallB.SetActive(false);
		}
		else
		{
			MiniMapWallB.SetActive(true);
		}
		if (GameStatusScript.MiniMapWallC == 1)
		{
			MiniMapWallC.SetActive(false);
		}
		else
		{
			MiniMapWallC.SetActive(true);
		}
	}

	void StageNameCooldown()
	{
		StageName.SetActive(false);
	}


	/// <summary>
	/// Runs 0.1 s after Start, so StartStages reads 1 only during that short window.
	/// </summary>
	void StartGameTransition()
	{
		TransitionScript.StartStages = 0;
	}
}
