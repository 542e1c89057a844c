/*
 * Controls a level-scaled enemy that moves steadily toward negative x, shows an eased HP bar on a
 * canvas above it and takes damage from gatling bullets. Start sets the per-hit damage and max HP
 * from the player's level and fills the bar. Each physics step the enemy walks, clamps and draws
 * its HP, and flips toward the player. A hit subtracts damage, then either plays a sound or
 * schedules EnemyDefeat 0.1 s later, while coroutines handle knockback and a colour flash. Defeat
 * spawns particles and chance drops, rewards the player and destroys the enemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E016GScript : MonoBehaviour
{
    Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    //ENEMY HP------------
    public float actualHP;
    public float MaxHP = 10f;

    /// <summary>
    /// Drop-cycle phase advanced by RandomizeDrop; EnemyDefeat drops an orb only when it is 2.
    /// </summary>
    int i;
    public float DropRecovery;
    /// <summary>
    /// Only its length matters, as the exclusive upper bound of the recovery roll.
    /// </summary>
    public float[] RandomDrop;

    public float enemySpeed = 3.5f;

    public float rangeVision = 9f;
    //FACELEFT------------
    public float playerPos;
    /// <summary>
    /// Static flags are shared by every instance of this class, so one enemy's spawn resets them
    /// for all; the range, attack and knockback flags belong to each enemy.
    /// </summary>
    public static bool faceLeft;
    public float rangeClose = 1f;
    public float rangeShoot = 2f;

    public bool OnRange;

    public bool Attack;
    public float rangeAttack = 6f;
    public float rangePersecution = 3.5f;

    public static bool enemyDefeated;


    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    //Particles
    public Transform EnDefPartic;
    public Transform PointImpact;

    public Transform SpawnOrbe;
    public Transform SpawnDropRecovery;

    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject DropRecoveryPrefab;



    //AUDIO CONTROL
    public AudioSource audioSource;
    public AudioClip soundDamage;

    Transform colPos;

    //Detecting player level
    public float PLD;
    public float PLDamage;

    //FOR HP BAR
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    float inicialSpeed = 2f;
    /// <summary>
    /// Easing rate of the HP bar in fill units per second.
    /// </summary>
    float speed = 100f;
    /// <summary>
    /// Fill fraction the bar is moving toward, written by RefreshHP.
    /// </summary>
    float actualState;

    //HP CANVAS
    public Transform CanvasPos;
    public GameObject CanvasE;


    void Start()
    {
        // Applies to the whole scene's 2D physics, not to this enemy alone, and is set again by
        // each new enemy.
        Physics2D.IgnoreLayerCollision(9, 10); // Ignorando a camada da hitbox de Perigo da camada de colisão do inimigo
        // Computes MaxHP and PLDamage, so it has to come before actualHP is filled.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Going through Vector2 drops the z coordinate to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        Attack = false;

        //FOR HP BAR
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // actualHP equals MaxHP at this point, so the bar starts at 1 and the target set below
        // matches it.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);

        // Lifetime cap of 25 seconds, applied even to enemies never hit.
        Destroy(gameObject, 25);
    }

    private void FixedUpdate()
    {

        animator.SetBool("Move", true);

        //PARA CONTROLE DE HP-----------------------------          
        EnemyMaxHPtext.text = MaxHP.ToString();
        // Eases the bar and keeps actualHP within 0..MaxHP before the enemy moves.
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        //------------------------------------------------

        //Encontra distância entre o inimigo e o jogador
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Zero speed for the 0.1 s knockback, 5 at all other times.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }

        if (EnemyOnKnockBack == false)
        {
            enemySpeed = 5;
        }

        if (EnemyOnKnockBack == false && PlayerScript.ToEvent == 0)
        {
            // The goal is always one unit to the left, so the path ignores the player's position;
            // MoveTowards limits the step to enemySpeed times the step time.
            Vector2 target = new Vector2(rb2D.position.x - 1, rb2D.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
            animator.SetBool("Move", true);
        }


        //Aproximação do jogador na área de agro
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 5;
        }

        //Lógica para virar de acordo a posição do player
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);

        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            // The canvas x scale always follows the body's sign, at 0.2 size.
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        // Started anew every step, but a run only advances the cycle if i is 0 when it begins.
        StartCoroutine(RandomizeDrop());

        // Random.Range with ints never returns the upper bound: for 4 elements the roll is 0..3,
        // and only a 1 gives a recovery drop.
        DropRecovery = Random.Range(0, RandomDrop.Length);
    }


    void Attacking()
    {
        // Needs the enemy in range, no attack already running and PlayerScript.ToEvent at 0.
        // CanMove stays cleared until CanAttack restores it.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
        }
    }

    IEnumerator CanAttack()
    {
        // CanMove is restored after 0.5 s, and Attack clears at 3 s.
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    IEnumerator RandomizeDrop()
    {
        // A full run sets i to 1 at 1 s and to 2 at 2 s, then back to 0 at 4 s, so i is 2 for half
        // of each cycle.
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


    private void OnTriggerEnter2D(Collider2D col)
    {
        //HIT BULLET
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation); //efeito de partícula
            // Damage comes first so that CheckHP judges the lowered HP.
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }


    public void DownHP()
    {
        // At player level 3, PLDamage is 5.5 and MaxHP is 6 × 9 + 1 = 55, so ten hits leave 0 HP
        // and defeat follows.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }


    public void CheckHP()
    {
        // Static, so any enemy's hit resets it for all instances.
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // The 0.1 s delay ends inside the 0.3 s lockout, so no second defeat can be scheduled
            // before the enemy is destroyed.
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

    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // The step limit is deltaTime × 100, which is 2 at a 0.02 s fixed step, so one step
            // closes any gap in the 0..1 fill.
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

    public void EnemyDefeat()
    {
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // Uses whatever phase i holds when the delayed defeat runs.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }


        //GIVE EXPERIENCE AND LEVEL POINTS TO PLAYER*********
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp = PlayerScript.LevelExp + 20;
            PlayerScript.LevelPoints = PlayerScript.LevelPoints + 15;
        }

        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp = PlayerScript.LevelExp + 15;
            PlayerScript.LevelPoints = PlayerScript.LevelPoints + 12;
        }
        Destroy(gameObject);
    }


    //Escutando o player level  
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Equals 2 × level − 0.5, so each MaxHP line below works out to 2 × level × k + 1.
        PLDamage = 0.5f + PLD * 2f - 1f;

        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 9 + 1;
        }

        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage + 0.5f) * 7 + 1;
        }

        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = (PLDamage + 0.5f) * 6 + 1;
        }

        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (PLDamage + 0.5f) * 5 + 1;
        }

        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            // At level 20, PLDamage is 39.5 and MaxHP is 40 × 3 + 1 = 121, which takes 4 hits.
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }

        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 1;
        }
    }

    //DELAY DO KNOCKBACK
    IEnumerator OutOfKnockBack()
    {
        // Blocks movement for 0.1 s and further hits for 0.3 s in total.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    //MUDAR COR DO INIMIGO AO SER ATINGIDO
    IEnumerator ChangeColorEnemy()
    {
        // A lowered blue channel for 0.1 s, then partial alpha for 0.1 s, then plain white to
        // clear the tint.
        Color red = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = red;
        yield return new WaitForSeconds(0.1f);
        Color blue = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = blue;
        yield return new WaitForSeconds(0.1f);
        Color gray = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = gray;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Editor gizmos for the vision, close, attack and persecution ranges.
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
