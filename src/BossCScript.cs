/*
 * Runs a boss that attacks in four random patterns and takes damage from player bullets. Start
 * adds one to StageBossCV2Script.CanSpawnBoss and sets health from the player's level, and
 * EnemyDefeat subtracts one again. Each physics step updates the health bar and canvas position
 * and keeps the RandomizeDrop timer running. When no attack is running and i is 1, the step calls
 * Attacking, which picks a pattern; the coroutines it starts clear the static Attack flag that
 * gates the next choice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BossCScript : MonoBehaviour
{
    public float rangeVision = 5f;
    public float rangeClose = 2;
    public float rangeAttack = 2;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public BoxCollider2D Colaider;
    public Transform player, EnDefPartic, ProjectilLeftSpawn, ProjectilRightSpawn, ProjectilBSpawn, SpawnDrop;
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, ProjectilLeftPrefab, ProjectilRightPrefab, ProjectilBPrefab, BossDropPrefab;
    private int i = 0;
    public float playerPos;
    /// <summary>
    /// Static, so every BossCScript instance shares one Attack flag and one set of defeat and
    /// knockback flags, and each instance's Start resets them.
    /// </summary>
    public static bool Attack;
    public float actualHP, MaxHP;
    public static bool enemyDefeated, EnemyOnKnockBack, EnemyKnockBack;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    /// <summary>
    /// Only the lengths are read, as bounds for random indices.
    /// </summary>
    public float[] SelectAttack, timeHide;
    public int RandomAttack, randomHide;
    private Transform colPos;
    public float PLD;
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float inicialSpeed = 2;
    private float actualState;
    private float speed = 100;
    public Transform CanvasPos;
    public GameObject CanvasE;
    private void Start()
    {
        // Raised here and lowered in EnemyDefeat, so it counts bosses that have started and not
        // yet been defeated.
        StageBossCV2Script.CanSpawnBoss = StageBossCV2Script.CanSpawnBoss + 1;

        // These layer settings apply to the whole 2D physics world, not only to this boss.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        Physics2D.IgnoreLayerCollision(9, 13, true);
        BossMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        randomHide = 0;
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
        // i is set only by RandomizeDrop, and an attack can begin only in steps where it equals 1.
        if (!Attack && PlayerScript.ToEvent == 0 && i == 1)
        {
            Attacking();
        }
        EnemyMaxHPtext.text = MaxHP.ToString();
        BossHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 2);


        StartCoroutine(RandomizeDrop());
        RandomizeHide();
    }
    /// <summary>
    /// Index 0 fires six alternating single shots, index 1 fires three paired volleys, index 2
    /// spawns one ProjectilBPrefab, and index 3 hides the boss.
    /// </summary>
    private void Attacking()
    {
        Attack = true;
        int attackIndex = UnityEngine.Random.Range(0, SelectAttack.Length);
        if (attackIndex == 0)
        {
            // Both coroutines clear Attack: CanAttack after 1.5 seconds and ProjectilA after 3.0
            // seconds.
            StartCoroutine(CanAttack());
            StartCoroutine(ProjectilA());


        }
        if (attackIndex == 1)
        {
            StartCoroutine(CanAttack());
            StartCoroutine(ProjectilB());


        }
        if (attackIndex == 2)
        {
            Instantiate(ProjectilBPrefab, ProjectilBSpawn.position, ProjectilBSpawn.rotation);
            StartCoroutine(CanAttack());

        }
        if (attackIndex == 3)
        {
            // This branch starts no CanAttack, so Attack stays set until BossCHide clears it 6.1
            // seconds later.
            StartCoroutine(BossCHide());

        }
    }
    private void RandomizeHide()
    {
        int timeHideIndex = UnityEngine.Random.Range(0, timeHide.Length);

    }
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(1.5f);       
        Attack = false;
    }
    /// <summary>
    /// The collider is off from 0.8 to 4.6 seconds and the sprite from 0.8 to 3.8 seconds, so no
    /// bullet can register for 3.8 seconds.
    /// </summary>
    private IEnumerator BossCHide()
    {
        animator.SetBool("Hide", true);
        yield return new WaitForSeconds(0.8f);
        Colaider.enabled = false;
        spriteRenderer.enabled = false;
        yield return new WaitForSeconds(3f);
        spriteRenderer.enabled = true;
        animator.SetBool("UnHide", true);
        yield return new WaitForSeconds(0.8f);        
        animator.SetBool("UnHide", false);
        animator.SetBool("Hide", false);
        Colaider.enabled = true;
        yield return new WaitForSeconds(1.5f);
        Attack = false;
    }
    /// <summary>
    /// Six single shots alternate between the left and right spawns 0.3 seconds apart, the last at
    /// 1.5 seconds.
    /// </summary>
    private IEnumerator ProjectilA()
    {
        Instantiate(ProjectilLeftPrefab, ProjectilLeftSpawn.position, ProjectilLeftSpawn.rotation);
        yield return new WaitForSeconds(0.3f);
        Instantiate(ProjectilRightPrefab, ProjectilRightSpawn.position, ProjectilRightSpawn.rotation);
        yield return new WaitForSeconds(0.3f);
        Instantiate(ProjectilLeftPrefab, ProjectilLeftSpawn.position, ProjectilLeftSpawn.rotation);
        yield return new WaitForSeconds(0.3f);
        Instantiate(ProjectilRightPrefab, ProjectilRightSpawn.position, ProjectilRightSpawn.rotation);
        yield return new WaitForSeconds(0.3f);
        Instantiate(ProjectilLeftPrefab, ProjectilLeftSpawn.position, ProjectilLeftSpawn.rotation);
        yield return new WaitForSeconds(0.3f);
        Instantiate(ProjectilRightPrefab, ProjectilRightSpawn.position, ProjectilRightSpawn.rotation);
        yield return new WaitForSeconds(1.5f);
        Attack = false;
    }
    /// <summary>
    /// Three volleys of one left and one right shot, 0.6 seconds apart, make six shots; Attack
    /// clears 2.7 seconds in.
    /// </summary>
    private IEnumerator ProjectilB()
    {
        Instantiate(ProjectilLeftPrefab, ProjectilLeftSpawn.position, ProjectilLeftSpawn.rotation);
        Instantiate(ProjectilRightPrefab, ProjectilRightSpawn.position, ProjectilRightSpawn.rotation);
        yield return new WaitForSeconds(0.6f);
        Instantiate(ProjectilLeftPrefab, ProjectilLeftSpawn.position, ProjectilLeftSpawn.rotation);
        Instantiate(ProjectilRightPrefab, ProjectilRightSpawn.position, ProjectilRightSpawn.rotation);
        yield return new WaitForSeconds(0.6f);
        Instantiate(ProjectilLeftPrefab, ProjectilLeftSpawn.position, ProjectilLeftSpawn.rotation);
        Instantiate(ProjectilRightPrefab, ProjectilRightSpawn.position, ProjectilRightSpawn.rotation);
        yield return new WaitForSeconds(1.5f);
        Attack = false;
    }
    /// <summary>
    /// Moves i to 1 after 1 second, to 2 after another second, and back to 0 after 2 more. An
    /// instance started while i is not 0 ends at once.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0)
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
        // Hits are ignored while EnemyOnKnockBack is set, for 0.1 seconds after each landed hit.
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
    /// At player level 3 the boss has 838 health and takes 6.5 per hit, so 129 hits bring it to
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
        // A killing hit queues EnemyDefeat once, 0.1 seconds later, and plays no sound; a hit that
        // leaves health above zero plays the damage clip.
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
            audioSource.clip = soundDamage;
            audioSource.Play();
        }


    }
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    /// <summary>
    /// The fill moves by 100 times the step length per step toward actualState, then actualHP is
    /// clamped to the range 0 to MaxHP.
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
    /// Adds 300 to PlayerScript.LevelExp and 1700 to LevelPoints, and lowers the counter that Start
    /// raised.
    /// </summary>
    public void EnemyDefeat()
    {
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        PlayerScript.LevelExp = PlayerScript.LevelExp + 300;
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 1700;
        StageBossCV2Script.CanSpawnBoss = StageBossCV2Script.CanSpawnBoss - 1;
    }
    /// <summary>
    /// Damage per hit is 2 × level + 0.5, and MaxHP = (damage + 0.5) × multiplier + base + 3. The
    /// multipliers are 5, 10, 15, 20, 25 and 50, and the bases are 800, 740, 680, 620, 840 and 750.
    /// For example, level 20 gives damage 40.5 and 41 × 25 + 843 = 1868.
    /// </summary>
    private void BossMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = ((PLD * 2) + 1) - 0.5f;
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 5) + 800 + 3;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 10) + 740 + 3;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 15) + 680 + 3;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 20) + 620 + 3;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 25) + 840 + 3;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 50) + 750 + 3;
        }
    }
    /// <summary>
    /// Gives 0.1 seconds of hit immunity, then keeps EnemyKnockBack alone set for 0.2 seconds more.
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
    /// Shows a tint, then partial transparency, then opaque white, 0.1 seconds apart.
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
    /// Editor-only wire circles for the vision, close and attack ranges.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
