/*
 * Drives a boss that follows the player, fires a projectile when close, loses health to player
 * bullets and grants rewards when beaten. Each physics step, FixedUpdate measures the distance to
 * the player, turns the boss to face them, moves it toward a point one unit to their left, sets
 * the range flag and calls Attacking. Attacking spawns a projectile and starts CanAttack, which
 * times the pause before the boss can move and attack again. Hits go through OnTriggerEnter2D to
 * DownHP and CheckHP, and DownHP stores a health fraction that BossHPController eases the bar
 * toward. Maximum health and damage per hit both come from the player's level in BossMaxHP, and
 * the static flags can be read by class name and are shared by every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BossBonusStageV2Script : MonoBehaviour
{
    /// <summary>
    /// Found by the "Player" tag in Start, and every FixedUpdate reads it, so a tagged player must
    /// exist when the boss starts.
    /// </summary>
    private Transform player;

    /// <summary>
    /// The inspector value is replaced in Start by BossMaxHP, which always assigns it because its
    /// level bands cover every level.
    /// </summary>
    public float MaxHP = 175;
    public float enemySpeed = 2.5f;
    public float rangeVision = 5f;
    public float rangeClose = 1;
    public float rangeShoot = 1;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 3.5f;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;


    public float actualHP;

    private int i = 0;
    public float playerPos;
    /// <summary>
    /// Start resets enemyDefeated, EnemyOnKnockBack, EnemyKnockBack and Attack. It leaves faceLeft,
    /// OnRange and CanMove with whatever values the statics already hold.
    /// </summary>
    public static bool faceLeft, OnRange, Attack, enemyDefeated, EnemyOnKnockBack, EnemyKnockBack, CanMove;

    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;

    /// <summary>
    /// Only the length is read, as the upper bound for the random attack index in AttackingBossA.
    /// </summary>
    public float[] SelectAttack;
    public int RandomAttack;
    private Transform colPos;
    public float PLD;
    /// <summary>
    /// Health removed per bullet hit; BossMaxHP sets it to twice the player level plus 0.5.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    private float inicialSpeed = 2;
    private float actualState;
    /// <summary>
    /// Rate per second at which BossHPController moves the bar's fill toward its target.
    /// </summary>
    private float speed = 100;
    public Transform CanvasPos;
    public GameObject CanvasE;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    /// <summary>
    /// EnemyPos is the position saved at Start and at each attack, and EnemyPosMove is the position
    /// at the end of the previous physics step. When they differ, FixedUpdate sets EnemyOnMove to
    /// 1.
    /// </summary>
    public Vector2 EnemyPos, EnemyPosMove;
    /// <summary>
    /// Used as a 0 or 1 flag; Attacking resets it to 0, and EnemyOnMovefloat copies it each step.
    /// </summary>
    public static float EnemyOnMove;
    public float EnemyOnMovefloat;
    private void Start()
    {
        BossMaxHP();
        // These layer settings apply to the whole 2D physics world, not only to this object.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        Physics2D.IgnoreLayerCollision(9, 13, true);
        EnemyPos = new Vector2(transform.position.x, transform.position.y);
        EnemyOnMove = 0;
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        BossMaxHP();
        actualHP = MaxHP;
        // Because actualHP has just been set to MaxHP, these steps end with a full bar and a
        // target of 1.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    private void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Attacking is called again at the end of the step, and the Attack flag it sets keeps that
        // second call from firing another projectile in the same step.
        if (!Attack && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }
        EnemyMaxHPtext.text = MaxHP.ToString();
        BossHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 2);
        playerPos = Vector2.Distance(player.transform.position, rb2D.position);

        // The sprite uses x scale 1 when the player is to the left and -1 when the player is to
        // the right, and the canvas gets the same sign. When both x positions are equal, the
        // facing is left as it was.
        if (player.transform.position.x < gameObject.transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.transform.position.x > gameObject.transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }
        // Started here and again later in the step; any instance started while i is not 0 ends at
        // once.
        StartCoroutine(RandomizeDrop());
        if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove == true)
        {
            // The target is one unit left of the player at the player's height. MoveTowards never
            // overshoots it, and each step covers enemySpeed times the step length, 2.5 units per
            // second by default.
            Vector2 newPos = new Vector2(player.transform.position.x - 1, player.transform.position.y);
            Vector2 nextPos = Vector2.MoveTowards(rb2D.position, newPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(nextPos);
        }
        // The third branch is reached only when the distance is at most rangeAttack but ToEvent is
        // not 0. A distance exactly equal to rangeAttack leaves OnRange unchanged.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)
        {
            OnRange = false;
            animator.SetBool("E014CMove", false);
        }
        if (EnemyPosMove != EnemyPos)
        {
            EnemyOnMove = 1;
        }
        if (EnemyOnMove == 1)
        {
            animator.SetBool("E014CMove", true);
            
        }
        else
        {
            animator.SetBool("E014CMove", false);
            
        }
        // Later writes to E014CMove win. After these checks the parameter is true only when
        // CanMove is true and the distance lies strictly between rangeClose and rangeVision,
        // whatever the EnemyOnMove branch set above.
        if (CanMove == true)
        {
            animator.SetBool("E014CMove", true);
        }
        if (CanMove == false)
        {
            animator.SetBool("E014CMove", false);
        }
        if (playerPos <= rangeClose)
        {
            animator.SetBool("E014CMove", false);
        }
        if (playerPos >= rangeVision)
        {
            animator.SetBool("E014CMove", false);
        }
        StartCoroutine(RandomizeDrop());
        Attacking();
        // Kept for the next step's comparison with EnemyPos.
        EnemyPosMove = new Vector2(transform.position.x, transform.position.y);
        EnemyOnMovefloat = EnemyOnMove;
    }
    /// <summary>
    /// Controla los distintos ataques que derroten al jugador de forma rapida.
    /// </summary>
    private void AttackingBossA()
    {
        Attack = true;
        
        // Picks an index uniformly below SelectAttack.Length. Each branch sets an animator bool,
        // schedules the named method by Invoke after its delay, and starts CanAttack.
        int attackIndex = UnityEngine.Random.Range(0, SelectAttack.Length);
        if (attackIndex == 0)
        {
            animator.SetBool("AttackABool", true);
            Invoke("AttackA", 0.5f);
            StartCoroutine(CanAttack());


        }
        if (attackIndex == 1)
        {
            animator.SetBool("AttackB", true);
            Invoke("AttackB", 0.6f);
            StartCoroutine(CanAttack());


        }
        if (attackIndex == 2)
        {
            animator.SetBool("AttackCBool", true);
            Invoke("AttackC", 0.6f);
            StartCoroutine(CanAttack());

        }
        if (attackIndex == 3)
        {
            animator.SetBool("AttackBool", true);
            Invoke("AttackWave", 0.6f);
            StartCoroutine(CanAttack());

        }

    }
    private void AttackA() { }
    private void AttackB() { }
    private void AttackC() { }    
    /// <summary>
    /// Clears the three attack animator bools after 2 seconds and the Attack flag 1 second later, 3
    /// seconds in all.
    /// </summary>
    private IEnumerator CanAttackBossA()
    {
        yield return new WaitForSeconds(2f);
        animator.SetBool("AttackBool", false);
        animator.SetBool("AttackABool", false);
        animator.SetBool("AttackCBool", false);
        yield return new WaitForSeconds(1f);
        Attack = false;
        
    }
    /// <summary>
    /// A timer only: its waits add up to 3.0 seconds before Attack is cleared.
    /// </summary>
    private IEnumerator ProjectilA()
    {        
        yield return new WaitForSeconds(0.3f);
        yield return new WaitForSeconds(0.3f);
        yield return new WaitForSeconds(0.3f);
        yield return new WaitForSeconds(0.3f);
        yield return new WaitForSeconds(0.3f);
        yield return new WaitForSeconds(1.5f);
        Attack = false;
    }
    /// <summary>
    /// A timer only: its waits add up to 2.7 seconds before Attack is cleared.
    /// </summary>
    private IEnumerator ProjectilB()
    {        
        yield return new WaitForSeconds(0.6f);
        yield return new WaitForSeconds(0.6f);
        yield return new WaitForSeconds(1.5f);
        Attack = false;
    }
    /// <summary>
    /// Fires only when the player is in range, no attack is running and ToEvent is 0. It freezes
    /// movement, spawns one projectile at ProjectilSpawn and records the position used for the
    /// movement check.
    /// </summary>
    private void Attacking ()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {            
            Attack = true;
            CanMove = false;
            EnemyOnMove = 0;
            animator.SetBool("E014CMove", false);
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            EnemyPos = transform.position;
            StartCoroutine(CanAttack());

        }
    }
    /// <summary>
    /// Lets the boss move again 0.5 seconds after an attack and allows the next one after 3
    /// seconds. With only this path clearing Attack, that means one projectile every 3 seconds.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// Moves i to 1 after 1 second, to 2 after another second, and back to 0 after 2 more, a
    /// 4-second cycle.
    /// </summary>
    IEnumerator RandomizeDrop() 
    {
        if (i==0)
        {
            yield return new WaitForSeconds(1);
            i = 1;
            if (i == 1)
            {
                yield return new WaitForSeconds(1);
                i = 2;
                if (i == 2)
                {
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        // Hits are ignored while the 0.1-second window opened by OutOfKnockBack is active, so
        // bullets that arrive together cost health only once.
        if (col.tag == "BulletGatlingun" && !EnemyOnKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

    }
    /// <summary>
    /// At player level 3 the boss has 1737 health and takes 6.5 per hit, so 268 hits bring it to
    /// zero.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    ///Verificacion de PV 0<.
    public void CheckHP()
    {
        // CheckHP can run on each hit that lands before the delayed EnemyDefeat call; enemyDefeated
        // keeps that call from being queued more than once.
        if (actualHP <= 0)
        {          
            if (!enemyDefeated)
            {
                enemyDefeated = true;
                Invoke("EnemyDefeat", 0.1f);
            }
        }
        else
        {
            // Reached only while health is above zero, so the killing hit plays no damage sound.
            audioSource.clip = soundDamage;
            audioSource.Play();
        }

    }
    /// <summary>
    /// Only stores the target; the visible fill moves in BossHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    /// <summary>
    /// The fill moves by 100 times the step length per step, so with steps of 0.01 seconds or
    /// longer it reaches the target in one step. The method then clamps actualHP into the range 0
    /// to MaxHP.
    /// </summary>
    private void BossHPController()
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
    /// Runs through Invoke 0.1 seconds after health first reaches zero. It adds 300 experience and
    /// 2800 score and writes the stage and player static fields of other classes.
    /// </summary>
    public void EnemyDefeat()
    {
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        GameStatusScript.playerExperience = GameStatusScript.playerExperience + 300;
        GameStatusScript.playerScore = GameStatusScript.playerScore + 2800;
        GameStatusScript.bossBonusV2 = 1;
        PlayerScript.ToEvent = 1;
        PlayerScript.PlayerMoveStages = 4;
        PlayerScript.ClearLevel = 1;
        StageBonusScript.StartBattle = 2;
    }
    /// <summary>
    /// Damage per hit is 2 × level + 0.5, and MaxHP = (damage + 0.5) × multiplier + base + 2. The
    /// multipliers are 5, 10, 15, 20, 25 and 50, and the bases are 1700, 1680, 1640, 1620, 2370 and
    /// 2250, by five-level bands. For example, level 12 gives damage 24.5 and 25 × 15 + 1640 + 2 =
    /// 2017.
    /// </summary>
    private void BossMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = ((PLD * 2) + 1) - 0.5f;
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 5) + 1700 + 2;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 10) + 1680 + 2;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 15) + 1640 + 2;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 20) + 1620 + 2;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 25) + 2370 + 2;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 50) + 2250 + 2;
        }
    }
    /// <summary>
    /// EnemyOnKnockBack blocks new hits for 0.1 seconds, and EnemyKnockBack stays true 0.2 seconds
    /// longer, 0.3 seconds in all.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }
    /// <summary>
    /// Shows a tint, then partial transparency, then opaque white, 0.1 seconds apart, so the sprite
    /// always ends fully white.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {
        Color hitColor = new Color(1, 1, 0.6666667f);
        spriteRenderer.color = hitColor;

        yield return new WaitForSeconds(0.1f);

        Color semiTrans = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = semiTrans;

        yield return new WaitForSeconds(0.1f);

        Color normalColor = new Color(1, 1, 1, 1);
        spriteRenderer.color = normalColor;
    }
    /// <summary>
    /// Editor-only wire circles for the vision, close and attack ranges around the boss.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
