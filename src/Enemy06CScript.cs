/*
 * Runs a ranged enemy that shoots at the object tagged Player and takes damage from bullet
 * triggers. Each physics step it measures the distance to the player and fires a projectile prefab
 * when the player is strictly inside rangeAttack and its three-second cooldown has ended. It also
 * mirrors its sprite toward the player. A bullet hit costs HP according to the bullet tag and the
 * player's level band, blocks further hits for one second and fades the sprite for two. Defeat
 * comes 0.1 s after HP reaches 0 and adds 45 experience to PlayerScript; a counter cycled by
 * overlapping coroutines decides whether an orb also drops.
 */
using System;
using System.Collections;
using UnityEngine;

public class Enemy06CScript : MonoBehaviour
{
    /// <summary>
    /// rangeVision, rangeClose and rangeAttack are radii in world units. All three are drawn as
    /// gizmos, and rangeAttack also gates firing in FixedUpdate.
    /// </summary>
    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    /// <summary>
    /// Start copies this into actualHP, so the Inspector value at Start is the starting health.
    /// </summary>
    public float MaxHP = 25f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

	/// <summary>
	/// Start looks this up by tag and FixedUpdate reads it every step, so an object tagged Player
	/// must exist when this enemy starts or the lookup throws.
	/// </summary>
	private Transform player;
	/// <summary>
	/// RandomizeDrop steps this drop counter 0, 1, 2, 0, and EnemyDefeat spawns an orb only when it
	/// reads 2.
	/// </summary>
	private int i;
    /// <summary>
    /// Holds the distance from the player to this body, recomputed every physics step.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this class shares one value;
    /// knockback or attack cooldown on one enemy does not block the others.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    /// <summary>
    /// Cooldown flag, true for three seconds after each shot.
    /// </summary>
    public bool Attack;
    public float actualHP;
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject ProjectilPrefab;
    public Transform ProjectilSpawn;
    public GameObject HitParticlesPrefab;
    /// <summary>
    /// Start and CheckHP both write false here. EnemyKnocbak sets the knockback flag only while
    /// this is false.
    /// </summary>
    public static bool enemyDefeated;
    /// <summary>
    /// While this is true, every bullet branch in OnTriggerEnter2D is skipped. It is set on each
    /// accepted hit and cleared one second later.
    /// </summary>
    public bool EnemyOnKnockBack;
    public GameObject OrbePrefab;
	public Transform SpawnOrbe;
    public AudioSource audioSource;
	public AudioClip soundDamage;

	private void Start()
	{
        // Disables collisions between physics layers 9 and 10 for the whole scene, not only for
        // this object, and repeats for every instance that starts.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        this.actualHP = this.MaxHP;
        this.rb2D = base.GetComponent<Rigidbody2D>();
        // Assigning a Vector2 converts it to a Vector3 with z = 0, so this keeps x and y and moves
        // the object onto z = 0.
        base.transform.position = new Vector2(base.transform.position.x, base.transform.position.y);
        // Because the flag is shared, a newly started instance also clears it for instances that
        // are already alive.
        Enemy06CScript.enemyDefeated = false;
        this.EnemyOnKnockBack = false;
        this.Attack = false;
        this.player = GameObject.FindGameObjectWithTag("Player").transform;
    }

	private void FixedUpdate()
	{
        // The player's Vector3 position converts to a Vector2, so z is ignored in the distance.
        this.playerPos = Vector2.Distance(this.player.position, this.rb2D.position);
        // The comparison is strict here. For example, with the player at (3, 4) and this body at
        // (0, 0), the distance is 5, which is not below the default rangeAttack of 2, so no shot
        // is fired.
        if (this.playerPos < this.rangeAttack && !this.Attack && PlayerScript.ToEvent == 0f)
        {
            this.Attacking();
        }
        // Scale x is 1 when the player is to the left and -1 when the player is to the right. When
        // x is equal, the scale and faceLeft are left as they were.
        if (this.player.position.x < base.transform.position.x)
        {
            base.transform.localScale = new Vector3(1f, 1f, 1f);
            Enemy06CScript.faceLeft = true;
        }
        else if (this.player.position.x > base.transform.position.x)
        {
            base.transform.localScale = new Vector3(-1f, 1f, 1f);
            Enemy06CScript.faceLeft = false;
        }
        // Starts a new RandomizeDrop run every physics step. Runs that begin while i is not 0 end
        // at once, so only runs started while i is 0 advance the cycle.
        base.StartCoroutine(this.RandomizeDrop());
    }

	/// <summary>
	/// Sets this enemy's Attack flag before spawning so FixedUpdate cannot fire again until CanAttack
	/// clears it.
	/// </summary>
	private void Attacking()
	{
        this.Attack = true;
        UnityEngine.Object.Instantiate(this.ProjectilPrefab, this.ProjectilSpawn.position, this.ProjectilSpawn.rotation);
        // The cooldown is timed by a coroutine on this component, so deactivating the GameObject
        // stops it and leaves Attack true.
        base.StartCoroutine(this.CanAttack());
    }

	/// <summary>
	/// Three-second cooldown; Enemy06Script and Enemy07AScript wait two.
	/// </summary>
	private IEnumerator CanAttack()
	{
        yield return new WaitForSeconds(3f);
        this.Attack = false;
    }

	/// <summary>
	/// One run waits 1 s and sets i to 1, waits 1 s and sets i to 2, then waits 2 s and resets i to
	/// 0. Since a run starts every physics step while i is 0, many runs overlap and keep writing
	/// their own step, so the value EnemyDefeat reads depends on how long ago the cycle began.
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
        // Each tag selects a different DownHP variant, and the steps that follow are shared.
        // EnemyKnocbak sets the knockback flag, so any later tag check in this same call fails.
        if (col.tag == "Bullet" && !this.EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(this.HitParticlesPrefab, this.PointImpact.position, this.PointImpact.rotation);
            this.DownHP();
            this.CheckHP();
            // EnemyKnocbak must run before OutOfKnockBack starts. StartCoroutine runs a coroutine
            // up to its first yield at once, and OutOfKnockBack does nothing if the flag is still
            // false, which would leave hits blocked.
            this.EnemyKnocbak();
            base.StartCoroutine(this.OutOfKnockBack());
            // The two-second fade outlasts the one-second knockback window, so a hit after one
            // second starts a second fade while the first is pending. Whichever fade finishes
            // first restores full opacity.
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
        // Contact with the player while PlayerScript.OnHG is 0 writes 8 to PlayerScript.cgType;
        // the other two enemy scripts here write 7 and 9.
        if (col.tag == "Player" && PlayerScript.OnHG == 0f)
        {
            PlayerScript.cgType = 8f;
        }
    }

	/// <summary>
	/// Damage is chosen by player level band. Below 15 subtracts 2, since the under-5 else branch
	/// matches the 5 to 14 band; 15 up to 20 subtracts 3; and 20 or more subtracts 5. For example,
	/// at level 16 a Bullet hit takes 25 HP to 22.
	/// </summary>
	public void 	DownHP()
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
	/// Same bands as DownHP, subtracting 3, 5 and 6.
	/// </summary>
	public void DownHPb()
	{
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            this.actualHP -= 3f;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            this.actualHP -= 5f;
        }
        else if (PlayerScript.PlayerLevel >= 20f)
        {
            this.actualHP -= 6f;
        }
        else
        {
            this.actualHP -= 3f;
        }
    }

	/// <summary>
	/// Below 15 subtracts 7; the 15 to 19 band and the 20-and-above band both subtract 9.
	/// </summary>
	public void DownHPc()
	{
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            this.actualHP -= 7f;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            this.actualHP -= 9f;
        }
        else if (PlayerScript.PlayerLevel >= 20f)
        {
            this.actualHP -= 9f;
        }
        else
        {
            this.actualHP -= 7f;
        }
    }

	/// <summary>
	/// Same bands, subtracting 7, 9 and 10.
	/// </summary>
	public void DownHPd()
	{
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            this.actualHP -= 7f;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            this.actualHP -= 9f;
        }
        else if (PlayerScript.PlayerLevel >= 20f)
        {
            this.actualHP -= 10f;
        }
        else
        {
            this.actualHP -= 7f;
        }
    }

	/// <summary>
	/// Same bands, subtracting 9, 12 and 14. For example, at level 20 and 25 HP, the first hit
	/// leaves 11 and the second leaves -3. Because of the knockback window, the second hit can land
	/// no sooner than one second later.
	/// </summary>
	public void DownHPe()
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
            this.actualHP -= 14f;
        }
        else
        {
            this.actualHP -= 9f;
        }
    }

    /// <summary>
    /// HP of exactly 0 counts as defeated. Invoke finds EnemyDefeat by its string name, so renaming
    /// that method stops defeats without a compile error.
    /// </summary>
    public void CheckHP()
	{
        Enemy06CScript.enemyDefeated = false;
        if (this.actualHP <= 0f)
        {
            base.Invoke("EnemyDefeat", 0.1f);
        }
    }

	/// <summary>
	/// Destroy takes effect only after the current frame's update, so the particle spawn, orb check
	/// and experience award below still run.
	/// </summary>
	public void EnemyDefeat()
	{
        Destroy(base.gameObject);
        UnityEngine.Object.Instantiate(this.EnemyDefeatParticlesPrefab, this.EnDefPartic.position, this.EnDefPartic.rotation);
        if (this.i == 2)
        {
            UnityEngine.Object.Instantiate(this.OrbePrefab, this.SpawnOrbe.position, this.SpawnOrbe.rotation);
        }
        // Awards 45 experience; Enemy06Script gives 30 and Enemy07AScript 35.
        PlayerScript.PlayerExp += 45f;
    }

	private void EnemyKnocbak()
	{
        // In OnTriggerEnter2D, CheckHP has just set the shared enemyDefeated to false, so this
        // call always sets the knockback flag there.
        if (!Enemy06CScript.enemyDefeated && !this.EnemyOnKnockBack)
        {
            this.EnemyOnKnockBack = true;
        }
    }

	/// <summary>
	/// Clears this enemy's knockback flag after one second, ending the window in which hits are
	/// ignored.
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
        // Partly transparent white. Setting white also replaces any tint the sprite had before the
        // hit.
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
