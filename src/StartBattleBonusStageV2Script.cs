/*
 * Shows LimitBattleCollider when an object tagged Player enters this object's 2D trigger. It is
 * hidden at start and on every physics step once GameStatusScript.bossBonusV2 is 1.
 */
using UnityEngine;

public class StartBattleBonusStageV2Script : MonoBehaviour
{
	public GameObject LimitBattleCollider;

	void Start()
	{
		LimitBattleCollider.SetActive(false);
	}

	void FixedUpdate()
	{
		if (GameStatusScript.bossBonusV2 == 1)
		{
			LimitBattleCollider.SetActive(false);
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag("Player"))
		{
			//Presentar limit
			LimitBattleCollider.SetActive(true);
		}
	}
}
