/*
 * Moves one 2D enemy on each physics step. The enemy measures its distance to the object tagged
 * Player, steps toward it through the Rigidbody2D, turns to face it and fires a projectile on a
 * cooldown. Start works out MaxHP and a per-hit damage value from the player's level before
 * anything reads them. Trigger contacts choose a damage amount by tag and pass the new HP fraction
 * to RefreshHP, and FixedUpdate then eases the bar toward that fraction. A short knockback window
 * follows each counted hit. At zero HP, EnemyDefeat spawns effects and drops and adds experience
 * and score to PlayerScript's static fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Enemy that chases the player inside rangePersecution, fires a projectile when within
/// rangeAttack, and takes weapon damage scaled to the player's level. The static flags below are
/// shared by every instance of this class; the range, attack and knockback flags are per enemy.
/// </summary>
public class E012AV3Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// Found once in Start by the Player tag and read every physics step, so a scene without that
    /// tag fails in Start.
    /// </summary>
    Transform player;

    /// <summary>
    /// Reassigned at the top of every FixedUpdate from the knockback state, so an inspector value
    /// lasts only until the first physics step.
    /// </summary>
    public float enemySpeed = 3.0f;
    /// <summary>
    /// Start lowers this by one when GameStatusScript.EnemySpeedPurchased is 1, which turns the
    /// default 3 into 2, and otherwise sets it to 2.
    /// </summary>
    public float enemyStandardSpeed = 3.0f;
    public float rangeVision = 6.0f;
    public float rangeClose = 1.0f;
    public float rangeAttack = 2.0f;
    /// <summary>
    /// Chase radius: the enemy moves only while the player is within it, and the Move animation is
    /// cleared beyond it.
    /// </summary>
    public float rangePersecution = 6.5f;
    public float closeSpeed;
    /// <summary>
    /// RandomizeDrop cycles this through 0, 1 and 2, and EnemyDefeat spawns the orb only when it is
    /// 2 at that moment.
    /// </summary>
    int i;

    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    /// <summary>
    /// Static, so every instance writes the same flag, and it holds the facing of whichever enemy
    /// ran FixedUpdate last.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    //---VIDA
    public float actualHP;
    /// <summary>
    /// Start replaces this default through EnemyMaxHP, so the level formula sets the value that is
    /// used.
    /// </summary>
    public float MaxHP=40;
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
    public static bool enemyDefeated;
    /// <summary>
    /// Set for 0.1 s after a counted hit; it pauses the chase and blocks every hit tag except
    /// BulletGatlingun.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// Set for 0.3 s after a counted hit; only the BulletGatlingun branch reads it, so that weapon
    /// waits longer between counted hits.
    /// </summary>
    public bool EnemyKnockBack;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    public float PLD;
    /// <summary>
    /// Base damage per standard hit, 3 × player level + 0.5; the BulletB to BulletE tags add 1, 2,
    /// 3 and 5 to it.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    float inicialSpeed = 2.0f;
    /// <summary>
    /// Rate, in fill units per second, at which EnemyHPController moves the bar toward actualState.
    /// </summary>
    float speed = 100f;

    /// <summary>
    /// Target fill fraction (HP / MaxHP) written by RefreshHP and followed by the bar on each
    /// physics step.
    /// </summary>
    float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed = enemyStandardSpeed - 1;
        }
        else
        {
            enemyStandardSpeed = 2;
        }

        PLD = PlayerScript.PlayerLevel;
        // MaxHP must be computed here, before actualHP copies it two lines below.
        EnemyMaxHP();
        // Turns off contacts between layers 9 and 10 in the whole physics world, not just for this
        // enemy.
        Physics2D.IgnoreLayerCollision(9, 10);
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;
        //---VIDA
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // The bar starts full and the target is set to the same fraction, so EnemyHPController has
        // nothing to animate until the first hit.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Runs per physics step, so Time.deltaTime here is the fixed step, and both the chase step and
    /// the bar easing scale with it.
    /// </summary>
    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Keeps the HP canvas one unit above CanvasPos wherever the enemy moves.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack == true)
        {
            enemySpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = enemyStandardSpeed;
        }

        // Chases only inside rangePersecution, outside knockback and while ToEvent is 0. Example:
        // speed 2 and a 0.02 s step move the body 0.04 units per step, and MoveTowards never
        // overshoots the player.
        if (playerPos <= rangePersecution && (EnemyOnKnockBack == false) && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(newPos);
            animator.SetBool("Move", true);
        }

        // Move was set true at the top of the step; it is cleared here beyond the chase radius and
        // again inside rangeClose.
        if (playerPos > rangePersecution)
        {
            animator.SetBool("Move", false);
        }


        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
            animator.SetBool("Move", false);
        }
        else
        {
            enemySpeed = 3;
        }

        // Fires only when the player is within rangeAttack, no cooldown is pending and ToEvent is
        // 0.
        if (playerPos <= rangeAttack && Attack==false && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }


        // A player to the left gives x scale 1 and faceLeft true, and a player to the right gives
        // -1; the canvas x scale takes the same sign. When both x values are equal, neither branch
        // runs and the last facing stays.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        // Started on every physics step; a call made while i is not 0 ends at once, so only calls
        // started while i is 0 advance the cycle.
        StartCoroutine(RandomizeDrop());

        int index = Random.Range(0, RandomDrop.Length);
    }
    void Attacking()
    {
        // Attack is set before the 2-second CanAttack wait, which limits firing to one projectile
        // per 2 seconds for each enemy.
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }
    /// <summary>
    /// Clears Attack after 2 s, so the next FixedUpdate with the player in range fires again.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2.0f);
        Attack = false;
    }
    void CheckMoving()
    {
    }

    /// <summary>
    /// Leaves i at 0 for 1 s, at 1 for 1 s and at 2 for 2 s, then returns it to 0, so a defeat
    /// inside that last 2 s window drops the orb.
    /// </summary>
    IEnumerator RandomizeDrop()
    {

        if (i == 0)
        {
            yield return new WaitForSeconds(1.0f);
            i = 1;

            if (i == 1)
            {
                yield return new WaitForSeconds(1.0f);
                i = 2;

                if (i == 2)
                {
                    yield return new WaitForSeconds(2.0f);
                    i = 0;
                }
            }
        }

    }
    /// <summary>
    /// Only the branch that matches col.tag runs. Each branch spawns hit particles, subtracts HP,
    /// checks for defeat, then starts the knockback and flash coroutines. The Gatling branch places
    /// particles at the bullet's transform, and the others place them at PointImpact.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {

        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)//BulletGatlingun
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // Grenade and Splash remove a fixed 20 and 12 HP, whatever the player's level.
        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// Example at player level 4: PLDamage is 12.5 and MaxHP is 38, so three hits leave 0.5 HP and
    /// a fourth defeats the enemy.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 20;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 12;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// At level 4 this removes 13.5 per hit, so three hits (40.5) defeat the 38 HP enemy.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= PLDamage + 1;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 2;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 3;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Invoke delays defeat by 0.1 s and calls EnemyDefeat by its string name, so renaming that
    /// method breaks the call without a compile error. Hits the enemy survives play soundDamage
    /// instead.
    /// </summary>
    public void CheckHP()
    {

        enemyDefeated = false;

        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    /// <summary>
    /// Stores the target only; the visible bar changes later in EnemyHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;

    }
    /// <summary>
    /// With speed 100 and a 0.02 s step, the largest move is 2, more than the whole 0–1 range, so
    /// the bar reaches its target in one step. The clamps keep actualHP between 0 and MaxHP after
    /// the hit has been applied and checked.
    /// </summary>
    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the Instantiate calls after it can still
    /// read this object's spawn transforms. The orb needs i to be 2 and the recovery item needs
    /// DropRecovery to be exactly 1, and both can spawn together. Level 25 or above gives 20
    /// experience and 23 score, and below 25 gives 16 and 19.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(DropRecovery==1)
        {
            Instantiate(DropRecoveryPrefab,SpawnDropRecovery.position,SpawnDropRecovery.rotation);
        }

        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.PlayerExp += 20f;
            PlayerScript.Score += 23;
        }
        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.PlayerExp += 16f;
            PlayerScript.Score += 19;
        }
    }

    /// <summary>
    /// Every level band uses the same formula, so MaxHP = 9 × level + 2. Example: level 1 gives
    /// PLDamage 3.5 and MaxHP 11, and level 10 gives 30.5 and 92.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (((PLD * 3) + 1) - 0.5f);

        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
    }
    /// <summary>
    /// Works in two stages: after 0.1 s, normal hits and chasing resume, and after another 0.2 s,
    /// Gatling hits count again. Overlapping calls from rapid hits each clear the flags on their
    /// own schedule.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    /// <summary>
    /// Flashes for 0.2 s: a yellow tint (blue at two thirds), then white at about 70 % alpha, then
    /// opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color orange = new Color(1f, 1f, 0.66666667f, 1f);
        spriteRenderer.color = orange;
        yield return new WaitForSeconds(0.1f);

        Color vidrio = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = vidrio;
        yield return new WaitForSeconds(0.1f);

        Color white = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = white;
    }

    /// <summary>
    /// Draws the four radii in the editor only; rangeVision is read nowhere else.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
