/*
 * Controls a single ranged enemy over its life. Start uses EnemyMaxHP to turn
 * PlayerScript.PlayerLevel into PLDamage and MaxHP, fills HP and looks up the Player-tagged
 * object. Each FixedUpdate eases the HP bar, chases the player, sets OnRange and turns the sprite
 * toward the player. Trigger hits choose a damage method by tag, and CheckHP then plays the hurt
 * sound or schedules EnemyDefeat, while OutOfKnockBack and ChangeColorEnemy run timed flags and a
 * flash. EnemyDefeat removes the object, may spawn drops based on i and DropRecovery, and adds to
 * PlayerScript's static experience and score.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that chases the player inside rangePersecution, fires projectiles when in range and loses
/// health per weapon tag. The static flags below are shared by every instance of this class, but each
/// enemy keeps its own knockback and attack state.
/// </summary>
public class E01V3OScript : MonoBehaviour
{
    /// <summary>
    /// Assigned from the Player tag lookup in Start and used at once, so Start throws when no
    /// object has that tag.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    // Enemy movement variables
    public float enemySpeed = 2.5f;
    // Enemy desing variables
    public float actualHP;
    /// <summary>
    /// Replaced by EnemyMaxHP only at player levels 5, 10, 15, 20 and 25; otherwise the Inspector
    /// value is kept.
    /// </summary>
    public float MaxHP;
    /// <summary>
    /// Counter that RandomizeDrop moves through 0, 1 and 2; the orb drops on defeat only while it
    /// is 2.
    /// </summary>
    private int i;
    /// <summary>
    /// The recovery prefab spawns on defeat only when this is exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// A distance to the player rather than a position, recomputed each FixedUpdate and checked
    /// against the range fields.
    /// </summary>
    public float playerPos;
    // Enemy movement variables
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Per-second rate for easing the HP bar in EnemyHPController, unrelated to the movement speed
    /// in enemySpeed.
    /// </summary>
    private float speed = 100f;
    /// <summary>
    /// Shared by all instances, so it reflects the last enemy to update in a step.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    /// <summary>
    /// Set for 0.1 s after a hit; while true the chase stops and every damage tag but
    /// BulletGatlingun is ignored.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// Set for 0.3 s after a hit and checked only by BulletGatlingun, which therefore lands once
    /// per window while other tags may hit again after 0.1 s.
    /// </summary>
    public bool EnemyKnockBack;
    public bool CanMove;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    public float PLD;
    /// <summary>
    /// Per-hit base damage computed from the player level in EnemyMaxHP; several bullet types add a
    /// fixed bonus.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fill fraction the HP bar is moving toward; RefreshHP writes it and EnemyHPController follows
    /// it.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    private void Start()
    {
        this.PLD = PlayerScript.PlayerLevel;
        // MaxHP must be set before actualHP copies it; if MaxHP is 0 the ratio below is 0/0,
        // giving NaN.
        this.EnemyMaxHP();
        // A global physics setting: layers 9 and 10 stop colliding everywhere in the scene.
        Physics2D.IgnoreLayerCollision(9, 10);
        this.actualHP = this.MaxHP;
        this.RefreshHP(this.actualHP / this.MaxHP);
        // Overrides any Inspector reference with this object's Rigidbody2D.
        this.rb2D = base.GetComponent<Rigidbody2D>();
        base.transform.position = new Vector2(base.transform.position.x, base.transform.position.y);
        // Each spawn resets its own flags; only the static enemyDefeated is also cleared for enemies
        // already alive.
        E01V3OScript.enemyDefeated = false;
        this.EnemyOnKnockBack = false;
        this.EnemyKnockBack = false;
        this.CanMove = true;
        this.Attack = false;
        this.player = GameObject.FindGameObjectWithTag("Player").transform;
        // After these steps the bar shows actualHP / MaxHP, which is 1 for a new enemy, and
        // actualState equals it, so nothing eases on the first step.
        this.actualState = this.EnemyHPBarr.fillAmount;
        this.EnemyHPBarr.fillAmount = Mathf.MoveTowards(this.EnemyHPBarr.fillAmount, this.actualState, Time.deltaTime * this.speed);
        this.EnemyHPBarr.fillAmount = 1f;
        this.EnemyHPBarr.fillAmount = this.actualHP / this.MaxHP;
        this.RefreshHP(this.actualHP / this.MaxHP);
    }

    private void FixedUpdate()
    {
        this.animator.SetBool("Move", true);
        this.EnemyMaxHPtext.text = this.MaxHP.ToString();
        this.EnemyHPController();
        // Places the HP canvas one unit above CanvasPos each step.
        this.CanvasE.transform.position = new Vector2(this.CanvasPos.position.x, this.CanvasPos.position.y + 1f);
        this.playerPos = Vector2.Distance(this.player.position, this.rb2D.position);
        // Enemy Movement Controller
        if (this.EnemyOnKnockBack)
        {
            // No movement speed during knockback, and the chase below is skipped too.
            this.enemySpeed = 0f;
        } else if (!this.EnemyOnKnockBack)
        {
            this.enemySpeed = 2.5f;
        }

        // Move & follow
        if (this.playerPos <= this.rangePersecution && !this.EnemyOnKnockBack && !this.Attack && PlayerScript.ToEvent == 0f)
        {
            // Chasing requires distance within rangePersecution, no knockback, Attack false and
            // PlayerScript.ToEvent at 0. Each step moves at most enemySpeed × deltaTime, e.g. 2.5
            // × 0.02 = 0.05 units, stopping on the player.
            Vector2 target = new Vector2(this.player.position.x, this.player.position.y);
            Vector2 newPos = Vector2.MoveTowards(this.rb2D.position, target, this.enemySpeed * Time.deltaTime);
            this.rb2D.MovePosition(newPos);
        }
        if (this.playerPos <= this.rangeClose) {
            this.enemySpeed = 0f;
        } else {
            this.enemySpeed = 2.5f;
        }
        // Using defaults 1 and 2.5: distance 2 and ToEvent 0 sets true; distance 3 sets false;
        // distance 0.5 with ToEvent nonzero sets false; distance 2 with ToEvent nonzero, or
        // exactly 2.5, leaves it unchanged.
        if (this.playerPos < this.rangeAttack && PlayerScript.ToEvent == 0f) {
            this.OnRange = true;
        } else if (this.playerPos > this.rangeAttack) {
            this.OnRange = false;
        } else if (this.playerPos < this.rangeClose) {
            this.OnRange = false;
        }
        // With the player on the left, scale x stays 1 and faceLeft is set; on the right, x flips
        // to -1. The canvas x scale follows the same sign; equal x leaves both alone.
        if (this.player.position.x < base.transform.position.x)
        {
            base.transform.localScale = new Vector3(1f, 1f, 1f);
            E01V3OScript.faceLeft = true;
            this.CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (this.player.position.x > base.transform.position.x)
        {
            base.transform.localScale = new Vector3(-1f, 1f, 1f);
            E01V3OScript.faceLeft = false;
            this.CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }
        // Starts another RandomizeDrop run each step; runs begun while i is not 0 finish
        // immediately.
        base.StartCoroutine(this.RandomizeDrop());
        UnityEngine.Random.Range(0, this.RandomDrop.Length);
    }

    /// <summary>
    /// One projectile spawns now and another after 0.5 s; CanAttack keeps Attack true for 3 s,
    /// halting the chase and preventing a new volley.
    /// </summary>
    private void Attacking()
    {
        if (this.OnRange && !this.Attack && PlayerScript.ToEvent == 0f)
        {
            this.Attack = true;
            this.CanMove = false;
            UnityEngine.Object.Instantiate(this.ProjectilPrefab, this.ProjectilSpawn.position, this.ProjectilSpawn.rotation);
            base.Invoke("SpawnProjectil", 0.5f);
            base.StartCoroutine(this.CanAttack());
        }
    }

    /// <summary>
    /// Called only through Invoke by name, so a rename quietly stops the second shot.
    /// </summary>
    private void SpawnProjectil()
    {
        UnityEngine.Object.Instantiate(this.ProjectilPrefab, this.ProjectilSpawn.position, this.ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove returns after 0.5 s and Attack clears 2.5 s after that, spacing volleys at least 3 s
    /// apart.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        this.CanMove = true;
        yield return new WaitForSeconds(2.5f);
        this.Attack = false;
    }

    /// <summary>
    /// A run takes i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s more,
    /// leaving i at 2 for the last 2 s of each 4 s cycle.
    /// </summary>
    private IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;
            if (i == 1)
            {
                yield return new WaitForSeconds(1f);
                i = 2;
                if (i == 2)
                {
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
    }

    /// <summary>
    /// Since a collider carries one tag, no more than one branch runs per contact; each damage
    /// branch goes particles, damage, CheckHP, knockback, flash.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && !this.EnemyKnockBack)
        {
            // Gatling particles appear at the bullet's own transform, whereas other tags use
            // PointImpact.
            this.colPos = col.transform;
            UnityEngine.Object.Instantiate(this.HitParticlesPrefab, this.colPos.position, this.colPos.rotation);
            // CheckHP has to follow the damage so it reads the lowered HP.
            this.DownHP();
            this.CheckHP();
            base.StartCoroutine(this.OutOfKnockBack());
            base.StartCoroutine(this.ChangeColorEnemy());
        }
        if (col.tag == "Bullet" && !this.EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(this.HitParticlesPrefab, this.PointImpact.position, this.PointImpact.rotation);
            this.DownHP();
            this.CheckHP();
            base.StartCoroutine(this.OutOfKnockBack());
            base.StartCoroutine(this.ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && !this.EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(this.HitParticlesPrefab, this.PointImpact.position, this.PointImpact.rotation);
            this.DownHPb();
            this.CheckHP();
            base.StartCoroutine(this.OutOfKnockBack());
            base.StartCoroutine(this.ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && !this.EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(this.HitParticlesPrefab, this.PointImpact.position, this.PointImpact.rotation);
            this.DownHPc();
            this.CheckHP();
            base.StartCoroutine(this.OutOfKnockBack());
            base.StartCoroutine(this.ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && !this.EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(this.HitParticlesPrefab, this.PointImpact.position, this.PointImpact.rotation);
            this.DownHPd();
            this.CheckHP();
            base.StartCoroutine(this.OutOfKnockBack());
            base.StartCoroutine(this.ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && !this.EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(this.HitParticlesPrefab, this.PointImpact.position, this.PointImpact.rotation);
            this.DownHPe();
            this.CheckHP();
            base.StartCoroutine(this.OutOfKnockBack());
            base.StartCoroutine(this.ChangeColorEnemy());
        }
        if (col.tag == "Grenade" && !this.EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(this.HitParticlesPrefab, this.PointImpact.position, this.PointImpact.rotation);
            this.DownHPG();
            this.CheckHP();
            base.StartCoroutine(this.OutOfKnockBack());
            base.StartCoroutine(this.ChangeColorEnemy());
        }
        if (col.tag == "Splash" && !this.EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(this.HitParticlesPrefab, this.PointImpact.position, this.PointImpact.rotation);
            this.DownHPS();
            this.CheckHP();
            base.StartCoroutine(this.OutOfKnockBack());
            base.StartCoroutine(this.ChangeColorEnemy());
        }
        if (col.tag == "Player")
        {
            _ = PlayerScript.OnHG;
        }
    }

    /// <summary>
    /// Every DownHP variant subtracts from actualHP and hands the new fraction to RefreshHP. At
    /// level 5, one Bullet takes 10.5 of 27 HP, leaving about 0.61 of the bar.
    /// </summary>
    public void DownHP()
    {
        this.actualHP -= this.PLDamage;
        this.RefreshHP(this.actualHP / this.MaxHP);
    }

    /// <summary>
    /// A fixed 28 damage regardless of level.
    /// </summary>
    public void DownHPG()
    {
        this.actualHP -= 28f;
        this.RefreshHP(this.actualHP / this.MaxHP);
    }

    public void DownHPS()
    {
        this.actualHP -= 25f;
        this.RefreshHP(this.actualHP / this.MaxHP);
    }

    /// <summary>
    /// PLDamage + 9, which at level 5 is 19.5 against 27 HP, so two hits defeat the enemy.
    /// </summary>
    public void DownHPb()
    {
        this.actualHP -= this.PLDamage + 9f;
        this.RefreshHP(this.actualHP / this.MaxHP);
    }

    public void DownHPc()
    {
        this.actualHP -= this.PLDamage + 9f;
        this.RefreshHP(this.actualHP / this.MaxHP);
    }

    public void DownHPd()
    {
        this.actualHP -= this.PLDamage + 7f;
        this.RefreshHP(this.actualHP / this.MaxHP);
    }

    public void DownHPe()
    {
        this.actualHP -= this.PLDamage + 5f;
        this.RefreshHP(this.actualHP / this.MaxHP);
    }

    /// <summary>
    /// EnemyDefeat is scheduled 0.1 s later rather than run now; the hurt sound plays only when HP
    /// remains above 0.
    /// </summary>
    public void CheckHP()
    {
        E01V3OScript.enemyDefeated = false;
        if (this.actualHP <= 0f)
        {
            base.Invoke("EnemyDefeat", 0.1f);
            return;
        }
        this.audioSource.clip = this.soundDamage;
        this.audioSource.Play();
    }

    public void RefreshHP(float healthPercentage)
    {
        this.actualState = healthPercentage;
    }

    /// <summary>
    /// In FixedUpdate, Time.deltaTime equals the fixed step, so the fill moves by step × 100 per
    /// call; at 0.02 s that is 2, which covers the whole 0 to 1 range in one step. actualHP is then
    /// kept between 0 and MaxHP.
    /// </summary>
    private void EnemyHPController()
    {
        if (this.EnemyHPBarr.fillAmount != this.actualState)
        {
            this.EnemyHPBarr.fillAmount = Mathf.MoveTowards(this.EnemyHPBarr.fillAmount, this.actualState, Time.deltaTime * this.speed);
        }
        if (this.actualHP >= this.MaxHP)
        {
            this.actualHP = this.MaxHP;
        }
        if (this.actualHP < 0f)
        {
            this.actualHP = 0f;
        }
    }

    /// <summary>
    /// Destroy is carried out at the end of the frame, so the spawn transforms below remain usable.
    /// The orb drops only while i is 2.
    /// </summary>
    public void EnemyDefeat()
    {
        UnityEngine.Object.Destroy(base.gameObject);
        UnityEngine.Object.Instantiate(this.EnemyDefeatParticlesPrefab, this.EnDefPartic.position, this.EnDefPartic.rotation);
        if (this.i == 2)
        {
            UnityEngine.Object.Instantiate(this.OrbePrefab, this.SpawnOrbe.position, this.SpawnOrbe.rotation);
        }
        if (this.DropRecovery == 1f)
        {
            UnityEngine.Object.Instantiate(this.DropRecoveryPrefab, this.SpawnDropRecovery.position, this.SpawnDropRecovery.rotation);
        }
        // Every defeat gives PlayerScript 15 experience and 10 score.
        PlayerScript.PlayerExp += 15f;
        PlayerScript.Score += 10f;
    }

    /// <summary>
    /// PLDamage = 2 × level + 0.5, so level 5 gives 10.5, and MaxHP = (10.5 + 0.5) × 2 + 5 = 27;
    /// all listed levels share this formula.
    /// </summary>
    private void EnemyMaxHP()
    {
        this.PLD = PlayerScript.PlayerLevel;
        this.PLDamage = this.PLD * 2f + 1f - 0.5f;
        if (PlayerScript.PlayerLevel == 5f)
        {
            this.MaxHP = (this.PLDamage + 0.5f) * 2f + 5f;
        }
        if (PlayerScript.PlayerLevel == 10f)
        {
            this.MaxHP = (this.PLDamage + 0.5f) * 2f + 5f;
        }
        if (PlayerScript.PlayerLevel == 15f)
        {
            this.MaxHP = (this.PLDamage + 0.5f) * 2f + 5f;
        }
        if (PlayerScript.PlayerLevel == 20f)
        {
            this.MaxHP = (this.PLDamage + 0.5f) * 2f + 5f;
        }
        if (PlayerScript.PlayerLevel == 25f)
        {
            this.MaxHP = (this.PLDamage + 0.5f) * 2f + 5f;
        }
    }

    /// <summary>
    /// Both flags go up together; EnemyOnKnockBack drops after 0.1 s and EnemyKnockBack after
    /// another 0.2 s. Separate hits start separate runs, and an older run may clear a flag a newer
    /// hit raised.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        this.EnemyOnKnockBack = true;
        this.EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        this.EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        this.EnemyKnockBack = false;
    }

    /// <summary>
    /// Flashes a tint with reduced blue for 0.1 s, then partly transparent white for 0.1 s, then
    /// sets opaque white, overwriting any prior renderer color.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {
        Color newColor = new Color(1f, 1f, 0.6666667f, 1f);
        this.spriteRenderer.color = newColor;
        yield return new WaitForSeconds(0.1f);
        Color newColor2 = new Color(1f, 1f, 1f, 0.7058824f);
        this.spriteRenderer.color = newColor2;
        yield return new WaitForSeconds(0.1f);
        Color newColor3 = new Color(1f, 1f, 1f, 1f);
        this.spriteRenderer.color = newColor3;
    }

    /// <summary>
    /// Editor-only wire circles for vision, close, attack and persecution radii; rangeShoot has no
    /// circle.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(base.transform.position, this.rangeVision);
        Gizmos.DrawWireSphere(base.transform.position, this.rangeClose);
        Gizmos.DrawWireSphere(base.transform.position, this.rangeAttack);
        Gizmos.DrawWireSphere(base.transform.position, this.rangePersecution);
    }
}
