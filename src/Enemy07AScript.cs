/*
 * Runs a ranged enemy with 18 starting HP that fires a projectile and an animator trigger when the
 * player is within rangeAttack, endpoint included, and a two-second cooldown has passed. Unlike
 * the two Enemy06 scripts, it does not look up the player and does not mirror its transform; it
 * only records the shared faceLeft flag. Bullet hits subtract HP by tag and player level band,
 * then block hits for one second and fade the sprite for two. Defeat after 0.1 s spawns particles,
 * may drop an orb depending on a coroutine-driven counter, and adds 35 experience.
 */
using System;
using System.Collections;
using UnityEngine;

public class Enemy07AScript : MonoBehaviour
{
    /// <summary>
    /// Radii in world units. rangeVision defaults to 6 here, the widest of the three enemy scripts,
    /// but only rangeAttack gates behaviour.
    /// </summary>
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    public float MaxHP = 18f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
	/// <summary>
	/// Public and never assigned in this class, so it must be set in the Inspector before the first
	/// FixedUpdate reads it.
	/// </summary>
	public Transform player;
	/// <summary>
	/// Drop counter cycled 0, 1, 2, 0 by RandomizeDrop; EnemyDefeat drops an orb only when it reads
	/// 2.
	/// </summary>
	private int i;
    /// <summary>
    /// Distance from the player to this body, refreshed each physics step.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// Static, so one value is shared by every instance and holds whichever instance wrote it last.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public float actualHP;
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject HitParticlesPrefab;
    public GameObject ProjectilPrefab;
    public Transform SpawnProjectil;
    /// <summary>
    /// Shared flag reset to false by Start and CheckHP; EnemyKnocbak checks it before setting
    /// knockback.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public GameObject OrbePrefab;
	public Transform SpawnOrbe;
    public AudioSource audioSource;
	public AudioClip soundDamage;

	private void Start()
	{
        // Applies scene-wide: layers 9 and 10 stop colliding for all objects on them.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        this.actualHP = this.MaxHP;
        this.rb2D = base.GetComponent<Rigidbody2D>();
        // The Vector2 assignment sets z to 0 while keeping x and y.
        base.transform.position = new Vector2(base.transform.position.x, base.transform.position.y);
        Enemy07AScript.enemyDefeated = false;
        this.EnemyOnKnockBack = false;
        this.Attack = false;
    }

	private void FixedUpdate()
	{
        this.playerPos = Vector2.Distance(this.player.position, this.rb2D.position);
        // Inclusive check. For example, with the player 2 units away and the default rangeAttack
        // of 2, a shot fires if no cooldown is running and PlayerScript.ToEvent is 0.
        if (this.playerPos <= this.rangeAttack && !this.Attack && PlayerScript.ToEvent == 0f)
        {
            this.Attacking();
        }
        // Only the shared faceLeft flag changes here; the transform scale is left as it is.
        if (this.player.position.x < base.transform.position.x)
        {
            Enemy07AScript.faceLeft = true;
        }
        else if (this.player.position.x > base.transform.position.x)
        {
            Enemy07AScript.faceLeft = false;
        }
        // A new RandomizeDrop run starts every physics step, but only runs that begin while i is 0
        // advance the counter.
        base.StartCoroutine(this.RandomizeDrop());
    }

	private void Attacking()
	{
        this.Attack = true;
        // The trigger fires in the same step as the projectile spawn.
        this.animator.SetTrigger("E07ATrigger");
        UnityEngine.Object.Instantiate(this.ProjectilPrefab, this.SpawnProjectil.position, this.SpawnProjectil.rotation);
        base.StartCoroutine(this.CanAttack());
    }

	private IEnumerator CanAttack()
	{
        // Two-second cooldown before Attack clears and FixedUpdate may fire again.
        yield return new WaitForSeconds(2f);
        this.Attack = false;
    }

	private void CheckMoving()
	{
        if (this.i != 0 && this.i != 1)
        {
            int dropStep = this.i;
        }
    }

	/// <summary>
	/// Advances i to 1 after 1 s, to 2 after a further 1 s, and back to 0 after 2 s more.
	/// Overlapping runs started on successive steps keep rewriting i on their own schedule.
	/// </summary>
	private IEnumerator RandomizeDrop()
	{
        if (this.i == 0)
        {
            yield return new WaitForSeconds(1f);
            this.i = 1;
            if (this.i == 1)
            {
                yield return new WaitForSeconds(1f);
                this.i = 2;
                if (this.i == 2)
                {
                    yield return new WaitForSeconds(2f);
                    this.i = 0;
                }
            }
        }
    }

	private void OnTriggerEnter2D(Collider2D col)
	{
        // Each bullet tag picks a different DownHP variant. Once EnemyKnocbak sets the flag, the
        // remaining tag checks in this call are skipped.
        if (col.tag == "Bullet" && !this.EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(this.HitParticlesPrefab, this.PointImpact.position, this.PointImpact.rotation);
            this.DownHP();
            this.CheckHP();
            // Must precede OutOfKnockBack, which tests the flag when it starts and does nothing if
            // the flag is false.
            this.EnemyKnocbak();
            base.StartCoroutine(this.OutOfKnockBack());
            // The two-second fade can overlap a later hit's fade, since hits reopen after one
            // second.
            base.StartCoroutine(this.ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && !this.EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(this.HitParticlesPrefab, this.PointImpact.position, this.PointImpact.rotation);
            this.DownHPb();
            this.CheckHP();
            this.EnemyKnocbak();
            base.StartCoroutine(this.OutOfKnockBack());
            base.StartCoroutine(this.ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && !this.EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(this.HitParticlesPrefab, this.PointImpact.position, this.PointImpact.rotation);
            this.DownHPc();
            this.CheckHP();
            this.EnemyKnocbak();
            base.StartCoroutine(this.OutOfKnockBack());
            base.StartCoroutine(this.ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && !this.EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(this.HitParticlesPrefab, this.PointImpact.position, this.PointImpact.rotation);
            this.DownHPd();
            this.CheckHP();
            this.EnemyKnocbak();
            base.StartCoroutine(this.OutOfKnockBack());
            base.StartCoroutine(this.ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && !this.EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(this.HitParticlesPrefab, this.PointImpact.position, this.PointImpact.rotation);
            this.DownHPe();
            this.CheckHP();
            this.EnemyKnocbak();
            base.StartCoroutine(this.OutOfKnockBack());
            base.StartCoroutine(this.ChangeColorEnemy());
        }
        // Player contact while PlayerScript.OnHG is 0 writes 9 to PlayerScript.cgType.
        if (col.tag == "Player" && PlayerScript.OnHG == 0f)
        {
            PlayerScript.cgType = 9f;
        }
    }

	/// <summary>
	/// Below 15 subtracts 2, since the under-5 else branch matches 5 to 14; 15 up to 20 subtracts
	/// 3; 20 or more subtracts 5.
	/// </summary>
	public void DownHP()
	{
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            this.actualHP -= 2f;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            this.actualHP -= 3f;
        }
        else if (PlayerScript.PlayerLevel >= 20f)
        {
            this.actualHP -= 5f;
        }
        else
        {
            this.actualHP -= 2f;
        }
    }

	/// <summary>
	/// Same bands, subtracting 6, 9 and 12.
	/// </summary>
	public void DownHPb()
	{
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            this.actualHP -= 6f;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            this.actualHP -= 9f;
        }
        else if (PlayerScript.PlayerLevel >= 20f)
        {
            this.actualHP -= 12f;
        }
        else
        {
            this.actualHP -= 6f;
        }
    }

	/// <summary>
	/// Same bands, subtracting 5, 7 and 10.
	/// </summary>
	public void DownHPc()
	{
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            this.actualHP -= 5f;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            this.actualHP -= 7f;
        }
        else if (PlayerScript.PlayerLevel >= 20f)
        {
            this.actualHP -= 10f;
        }
        else
        {
            this.actualHP -= 5f;
        }
    }

	/// <summary>
	/// Same bands, subtracting 9, 12 and 15.
	/// </summary>
	public void DownHPd()
	{
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            this.actualHP -= 9f;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            this.actualHP -= 12f;
        }
        else if (PlayerScript.PlayerLevel >= 20f)
        {
            this.actualHP -= 15f;
        }
        else
        {
            this.actualHP -= 9f;
        }
    }

	/// <summary>
	/// Same bands, subtracting 12, 14 and 16. For example, at level 20 the first hit takes 18 HP to
	/// 2 and the next accepted hit to -14, which schedules defeat.
	/// </summary>
	public void DownHPe()
	{
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            this.actualHP -= 12f;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            this.actualHP -= 14f;
        }
        else if (PlayerScript.PlayerLevel >= 20f)
        {
            this.actualHP -= 16f;
        }
        else
        {
            this.actualHP -= 12f;
        }
    }

	/// <summary>
	/// HP at or below 0 schedules EnemyDefeat by its string name after 0.1 s, so that method's name
	/// must not change.
	/// </summary>
	public void CheckHP()
	{
        Enemy07AScript.enemyDefeated = false;
        if (this.actualHP <= 0f)
        {
            base.Invoke("EnemyDefeat", 0.1f);
        }
    }

	/// <summary>
	/// Destroy is deferred to the end of the frame, so the spawns and experience award below still
	/// run.
	/// </summary>
	public void EnemyDefeat()
	{
        UnityEngine.Object.Destroy(base.gameObject);
        UnityEngine.Object.Instantiate(this.EnemyDefeatParticlesPrefab, this.EnDefPartic.position, this.EnDefPartic.rotation);
        if (this.i == 2)
        {
            UnityEngine.Object.Instantiate(this.OrbePrefab, this.SpawnOrbe.position, this.SpawnOrbe.rotation);
        }
        // Awards 35 experience.
        PlayerScript.PlayerExp += 35f;
    }

	private void EnemyKnocbak()
	{
        // Because CheckHP has just cleared enemyDefeated, this always sets the knockback flag
        // after a bullet hit.
        if (!Enemy07AScript.enemyDefeated && !this.EnemyOnKnockBack)
        {
            this.EnemyOnKnockBack = true;
        }
    }

	/// <summary>
	/// The flag clears after one second, reopening the enemy to hits.
	/// </summary>
	private IEnumerator OutOfKnockBack()
	{
        if (this.EnemyOnKnockBack)
        {
            yield return new WaitForSeconds(1f);
            this.EnemyOnKnockBack = false;
        }
    }

	private IEnumerator ChangeColorEnemy()
	{
        // Partial opacity for two seconds, after which plain opaque white replaces any previous
        // tint.
        Color color = new Color(1f, 1f, 1f, 0.29411766f);
        this.spriteRenderer.color = color;
        yield return new WaitForSeconds(2f);
        color = new Color(1f, 1f, 1f, 1f);
        this.spriteRenderer.color = color;
    }

	/// <summary>
	/// Draws the three range circles around this object in the Scene view.
	/// </summary>
	private void OnDrawGizmos()
	{
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(base.transform.position, this.rangeVision);
        Gizmos.DrawWireSphere(base.transform.position, this.rangeClose);
        Gizmos.DrawWireSphere(base.transform.position, this.rangeAttack);
    }
}
