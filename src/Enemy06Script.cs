/*
 * Runs a ranged enemy with 18 starting HP. It fires a projectile and an animator trigger whenever
 * the Player-tagged object is within rangeAttack, endpoint included, and a two-second cooldown has
 * ended. Each physics step it mirrors its x scale toward the player. Hits from the five bullet
 * tags cost HP by player level band, then block further hits for a second and fade the sprite for
 * two. Defeat follows 0.1 s after HP reaches 0, spawns particles, may drop an orb depending on a
 * coroutine-driven counter, and adds 30 experience.
 */
using System;
using System.Collections;
using UnityEngine;

public class Enemy06Script : MonoBehaviour
{
    /// <summary>
    /// The three ranges are radii in world units. Only rangeAttack affects behaviour here; all
    /// three appear as gizmos.
    /// </summary>
    public float rangeVision = 3f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    public float MaxHP = 18f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

	/// <summary>
	/// Found by tag as the first step of Start, so a Player-tagged object must exist by then.
	/// </summary>
	private Transform player;
	/// <summary>
	/// Drop counter stepped 0, 1, 2, 0 by RandomizeDrop; an orb spawns on defeat only when it reads
	/// 2.
	/// </summary>
	private int i;
    /// <summary>
    /// Distance to the player, recomputed every physics step.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// Shared by every instance, so it holds the facing written by whichever enemy ran FixedUpdate
    /// last.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    /// <summary>
    /// True from a shot until CanAttack clears it two seconds later.
    /// </summary>
    public bool Attack;
    public float actualHP;
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject HitParticlesPrefab;
    public GameObject ProjectilPrefab;
    public Transform SpawnProjectil;
    /// <summary>
    /// Shared flag that Start and CheckHP reset to false. EnemyKnocbak sets knockback only while it
    /// is false.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public GameObject OrbePrefab;
	public Transform SpawnOrbe;
    public AudioSource audioSource;
	public AudioClip soundDamage;

	private void Start()
	{
        // A scene-wide physics setting: layers 9 and 10 stop colliding for all objects, and each
        // instance reapplies it.
        UnityEngine.Physics2D.IgnoreLayerCollision(9, 10, true);
        this.player = GameObject.FindGameObjectWithTag("Player").transform;
        this.actualHP = this.MaxHP;
        this.rb2D = base.GetComponent<Rigidbody2D>();
        // The Vector2 converts back to a Vector3 with z = 0, placing the object on z = 0 while
        // keeping x and y.
        base.transform.position = new Vector2(base.transform.position.x, base.transform.position.y);
        Enemy06Script.enemyDefeated = false;
        this.EnemyOnKnockBack = false;
        this.Attack = false;
    }

	private void FixedUpdate()
	{
        this.playerPos = Vector2.Distance(this.player.position, this.rb2D.position);
        // Inclusive comparison, unlike the strict one in Enemy06CScript. For example, with the
        // default rangeAttack of 2, a player exactly 2 units away triggers a shot.
        if (this.playerPos <= this.rangeAttack && !this.Attack && PlayerScript.ToEvent == 0f)
        {
            this.Attacking();
        }
        // Scale x 1 faces left and -1 faces right. Equal x positions leave both the scale and
        // faceLeft unchanged.
        if (this.player.position.x < base.transform.position.x)
        {
            base.transform.localScale = new Vector3(1f, 1f, 1f);
            Enemy06Script.faceLeft = true;
        }
        else if (this.player.position.x > base.transform.position.x)
        {
            base.transform.localScale = new Vector3(-1f, 1f, 1f);
            Enemy06Script.faceLeft = false;
        }
        // A new RandomizeDrop run starts every physics step. Only those starting while i is 0 do
        // anything, and they overlap.
        base.StartCoroutine(this.RandomizeDrop());
    }

	private void Attacking()
	{
        this.Attack = true;
        // The animation trigger is set in the same step as the projectile spawn, so the shot does
        // not wait for the animation.
        this.animator.SetTrigger("E06aTrigger");
        UnityEngine.Object.Instantiate(this.ProjectilPrefab, this.SpawnProjectil.position, this.SpawnProjectil.rotation);
        base.StartCoroutine(this.CanAttack());
    }

	/// <summary>
	/// Two-second cooldown, shorter than the three seconds in Enemy06CScript.
	/// </summary>
	private IEnumerator CanAttack()
	{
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
	/// Each run moves i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s
	/// more. Runs started on successive physics steps overlap, so i stays at each step for roughly
	/// as long as the staggered runs keep writing it.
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
        // After the first matching tag sets this enemy's knockback flag, the remaining tag checks in
        // this call and any hit in the next second are skipped.
        if (col.tag == "Bullet" && !this.EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(this.HitParticlesPrefab, this.PointImpact.position, this.PointImpact.rotation);
            // Level-scaled damage for plain Bullet hits. CheckHP must come after the damage so
            // that it sees the reduced HP.
            this.DownHP();
            this.CheckHP();
            // The flag must be set before OutOfKnockBack starts, because that coroutine checks it
            // synchronously on start and does nothing if it is false.
            this.EnemyKnocbak();
            base.StartCoroutine(this.OutOfKnockBack());
            // The fade lasts two seconds against a one-second knockback, so back-to-back hits can
            // run two fades at once.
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
        // Player contact, when PlayerScript.OnHG is 0, writes 7 into PlayerScript.cgType.
        if (col.tag == "Player" && PlayerScript.OnHG == 0f)
        {
            PlayerScript.cgType = 7f;
        }
    }

	/// <summary>
	/// Level bands: below 15 subtracts 1, 15 up to 20 subtracts 2, and 20 or more subtracts 3. The
	/// under-5 else branch matches the 5 to 14 band. For example, at level 3 a Bullet hit leaves 18
	/// HP at 17.
	/// </summary>
	public void DownHP()
	{
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            this.actualHP -= 1f;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            this.actualHP -= 2f;
        }
        else if (PlayerScript.PlayerLevel >= 20f)
        {
            this.actualHP -= 3f;
        }
        else
        {
            this.actualHP -= 1f;
        }
    }

	/// <summary>
	/// Same bands, subtracting 2, 3 and 5.
	/// </summary>
	public void DownHPb()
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
	/// Same bands, subtracting 3, 5 and 6.
	/// </summary>
	public void DownHPc()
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
	/// Same bands, subtracting 4, 5 and 7.
	/// </summary>
	public void DownHPd()
	{
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            this.actualHP -= 4f;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            this.actualHP -= 5f;
        }
        else if (PlayerScript.PlayerLevel >= 20f)
        {
            this.actualHP -= 7f;
        }
        else
        {
            this.actualHP -= 4f;
        }
    }

	/// <summary>
	/// Same bands, subtracting 9, 12 and 14. For example, at level 15 the first hit drops 18 HP to
	/// 6 and the next accepted hit drops it to -6, which triggers defeat.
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
	/// HP at or below 0 schedules EnemyDefeat by name 0.1 s later. Renaming EnemyDefeat would stop
	/// defeats without a compile error.
	/// </summary>
	public void CheckHP()
	{
        Enemy06Script.enemyDefeated = false;
        if (this.actualHP <= 0f)
        {
            base.Invoke("EnemyDefeat", 0.1f);
        }
    }

	/// <summary>
	/// Object.Destroy is deferred to the end of the frame, so the steps after it still run on this
	/// object.
	/// </summary>
	public void EnemyDefeat()
	{
        UnityEngine.Object.Destroy(base.gameObject);
        UnityEngine.Object.Instantiate(this.EnemyDefeatParticlesPrefab, this.EnDefPartic.position, this.EnDefPartic.rotation);
        if (this.i == 2)
        {
            UnityEngine.Object.Instantiate(this.OrbePrefab, this.SpawnOrbe.position, this.SpawnOrbe.rotation);
        }
        // Awards 30 experience, against 45 for Enemy06CScript and 35 for Enemy07AScript.
        PlayerScript.PlayerExp += 30f;
    }

	private void EnemyKnocbak()
	{
        // CheckHP resets the shared enemyDefeated just before this call, so the knockback flag is
        // always set after a bullet hit.
        if (!Enemy06Script.enemyDefeated && !this.EnemyOnKnockBack)
        {
            this.EnemyOnKnockBack = true;
        }
    }

	/// <summary>
	/// Ends this enemy's one-second window during which bullet hits are ignored.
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
        // Drops the sprite to partial opacity for two seconds. Restoring white overwrites any
        // earlier tint.
        Color color = new Color(1f, 1f, 1f, 0.29411766f);
        this.spriteRenderer.color = color;
        yield return new WaitForSeconds(2f);
        color = new Color(1f, 1f, 1f, 1f);
        this.spriteRenderer.color = color;
    }

	/// <summary>
	/// Draws the range circles in the Scene view around the current position.
	/// </summary>
	private void OnDrawGizmos()
	{
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(base.transform.position, this.rangeVision);
        Gizmos.DrawWireSphere(base.transform.position, this.rangeClose);
        Gizmos.DrawWireSphere(base.transform.position, this.rangeAttack);
    }
}
