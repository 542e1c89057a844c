/*
 * Does nothing: its Start and Update are empty, so it adds no behaviour.
 */
using UnityEngine;

public class StageExtraPassageBScript : MonoBehaviour
{

	void Start()
	{

	}


	void Update()
	{
	}
}
