/*
 * A spawned projectile grows from 0.2 to full scale in five steps while moving up toward a point
 * fixed in Start. It destroys itself after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MushromProjectilScript : MonoBehaviour
{
	public float speed = 3f;

	Vector2 Objetive;
    void Start()
    {

        transform.localScale = new Vector3(0.2f, 0.2f, 1);
		StartCoroutine(ChangeSize());

		// The target sits only 3 * speed * deltaTime above the start; with a 0.02 s frame that is
		// 3 * 3 * 0.02 = 0.18 units, so the projectile stops there long before its lifetime ends.
		Objetive = new Vector2(transform.position.x, transform.position.y + (3f * speed * Time.deltaTime));
        Destroy(gameObject, 1f);
    }
    private void FixedUpdate()
    {
		// Called in FixedUpdate, where Time.deltaTime gives the fixed timestep.
		transform.position = Vector2.MoveTowards(transform.position, Objetive, speed * Time.deltaTime);
    }
	
    /// <summary>
    /// Steps come 0.1 s apart, so full scale is reached at 0.5 s.
    /// </summary>
    IEnumerator ChangeSize()
    {
		yield return new WaitForSeconds(.1f);
        transform.localScale = new Vector3(0.3f, 0.3f, 1);
		yield return new WaitForSeconds(.1f);
		transform.localScale = new Vector3(0.5f, 0.5f, 1);
		yield return new WaitForSeconds(.1f);
		transform.localScale = new Vector3(0.6f, 0.6f, 1);
		yield return new WaitForSeconds(.1f);
		transform.localScale = new Vector3(0.9f, 0.9f, 1);
		yield return new WaitForSeconds(.1f);
		transform.localScale = new Vector3(1f, 1f, 1);
    }
}
