/*
 * Controls a ranged enemy that fires projectiles at a nearby player and takes level-scaled damage
 * from gatling bullets. Start computes MaxHP from the player's level through EnemyMaxHP and fills
 * the bar. FixedUpdate then updates the bar, tests the attack range, starts another drop-timer
 * coroutine and redraws a random drop index on every physics step. On a counted hit, DownHP lowers
 * health and sets the bar target, and CheckHP either plays the damage sound or schedules
 * EnemyDefeat. EnemyDefeat spawns particles and possibly an orb and a recovery item, then writes
 * rewards into PlayerScript.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E07A1Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;

    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    private Transform player;
    /// <summary>
    /// Cycled through 0, 1 and 2 by RandomizeDrop; an orb is spawned on defeat only at 2.
    /// </summary>
    private int i = 0;
    public float DropRecovery;
    /// <summary>
    /// Read only for its length: test becomes a random index below it, and the recovery item needs
    /// that index to be 1, so at least two entries are required for any drop.
    /// </summary>
    public float[] RandomDrop;
    public float playerPos;
    private float inicialSpeed = 2f;
    /// <summary>
    /// These flags belong to each instance; faceLeft and enemyDefeated are static. Start resets
    /// them, so a newly spawned enemy clears only its own knockback and attack state.
    /// </summary>
    public static bool faceLeft = false;
    public bool OnRange = false;
    public bool Attack = false;

    public float MaxHP = 29f;
    public float actualHP;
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
    public static bool enemyDefeated = false;
    public bool EnemyOnKnockBack = false;
    public bool EnemyKnockBack = false;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;



    /// <summary>
    /// Written by EnemyMaxHP; PLDamage is subtracted from actualHP for every counted bullet.
    /// </summary>
    public float PLD;
    public float PLDamage;


    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Multiplied by Time.deltaTime to give the largest bar change per step.
    /// </summary>
    private float speed = 100;
    /// <summary>
    /// Fill fraction the bar moves toward; RefreshHP sets it and EnemyHPController follows it.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;
    public float test;

    void Start()
    {
        // EnemyMaxHP reads the player level into PLD again, replacing this value.
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        // Affects layers 9 and 10 globally in the physics scene, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        // actualState is overwritten from fillAmount below; the RefreshHP call at the end of Start
        // sets its final value.
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;

        EnemyKnockBack = false;
        Attack = false;

        // Requires a Player-tagged object at Start; its transform is read on every physics step.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // Of these writes, only the last two matter: fillAmount becomes actualHP / MaxHP, which
        // equals 1 right after actualHP = MaxHP.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        // Places the health canvas one unit above CanvasPos each step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // All three conditions must hold: player within rangeAttack, Attack cleared by CanAttack,
        // and PlayerScript.ToEvent at 0.
        if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }
        // Scales change only when the player is to the left; a player on the right just clears
        // faceLeft, and equal x changes nothing.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            faceLeft = false;
        }
        // Every physics step starts another RandomizeDrop; those that find i nonzero finish
        // immediately, so one cycle of the timer runs at a time.
        StartCoroutine(RandomizeDrop());
        // The int overload of Random.Range excludes the maximum, so test always holds an index of
        // RandomDrop and changes every step.
        int test2 = Random.Range(0, RandomDrop.Length);

        test = test2;
    }
    /// <summary>
    /// One projectile per attack, spawned at ProjectilSpawn; CanAttack reopens the gate after 2 s.
    /// </summary>
    void Attacking()
    {
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        GameObject Projectil = Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());

    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }
    /// <summary>
    /// From 0, i becomes 1 after 1 s, 2 after another second and 0 after 2 s more; a run that
    /// starts with i nonzero does nothing.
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
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun")
        {

            // A bullet within 0.1 s of the previous counted hit is ignored, because OutOfKnockBack
            // holds EnemyOnKnockBack true for that time.
            if (EnemyOnKnockBack == false)
            {
                colPos = col.transform;

                GameObject Blood = Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
                // This order matters: CheckHP must see the health after DownHP has subtracted the
                // damage.
                DownHP();

                CheckHP();

                StartCoroutine(OutOfKnockBack());

                StartCoroutine(ChangeColorEnemy());
            }

        }
        if (col.tag == "Player")
        {
            if (PlayerScript.OnHG != 0)
            {

            }
        }
    }
    /// <summary>
    /// actualHP may go negative here until EnemyHPController clamps it on the next step.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Zero or less schedules EnemyDefeat 0.1 s later; otherwise soundDamage plays. enemyDefeated
    /// is static, so this reset reaches all instances.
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
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    /// <summary>
    /// At a 0.02 s fixed step the allowed change is 2, larger than the full 0..1 fill range, so the
    /// bar lands on actualState in a single step. The clamp to [0, MaxHP] runs after actualState
    /// was set from the unclamped health.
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
    /// Destroy is deferred to the end of the frame, so everything below still executes. Rewards are
    /// 25 experience and 29 points from level 25, otherwise 18 and 15.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        GameObject DefeatParticls = Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // Depends on where the drop timer stands at the moment of defeat.
        if (i == 2)
        {
            GameObject Orbe = Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (test == 1)
        {
            GameObject DropRecovery = Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp += 25;
            PlayerScript.LevelPoints += 29;
        }
        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp += 18;
            PlayerScript.LevelPoints += 15;
        }
        if (GameStatusScript.OnStage == 1)
        {
            Stage0Script.E07InStage = 1;
        }
    }
    /// <summary>
    /// MaxHP = (PLDamage + 0.5) × k + 2, where PLDamage = 2 × level + 0.5 and k is 15, 9, 7, 6, 5
    /// or 3 by level band. Example: level 0 gives PLDamage 0.5 and MaxHP 1 × 15 + 2 = 17, or 34
    /// hits; level 10 gives 20.5 and 21 × 7 + 2 = 149, or 8 hits.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1f - 0.5f;

        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 15) + 2;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 9) + 2;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 7) + 2;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 6) + 2;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 5) + 2;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 2;
        }
    }
    /// <summary>
    /// Each counted hit blocks new hits for 0.1 s and keeps EnemyKnockBack set for 0.3 s in total.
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
    /// A 0.1 s yellowish tint, then 0.1 s of partly transparent white, then opaque white again;
    /// this replaces any tint set elsewhere.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color changecolor = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = changecolor;
        yield return new WaitForSeconds(0.1f);
        Color changecolor2 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = changecolor2;
        yield return new WaitForSeconds(0.1f);
        Color changecolor3 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = changecolor3;
    }
    /// <summary>
    /// Draws the three ranges in the editor only; rangeVision and rangeClose have no other reader
    /// in this class.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }

}
