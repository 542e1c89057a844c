/*
 * Drives an enemy that steps left each physics tick, faces the player and takes damage from
 * gatling bullets, with health and per-hit damage fixed from the player's level in Start. A hit
 * runs OnTriggerEnter2D, DownHP and CheckHP in that order. At 0 HP, EnemyDefeat runs 0.1 s later
 * to spawn drops, add experience and points to PlayerScript and destroy the object. actualState
 * links RefreshHP to the bar easing, i links RandomizeDrop to the orb drop, and the static
 * faceLeft and enemyDefeated are shared by all instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class E016EScript : MonoBehaviour
{

    public float MaxHP = 10;
    public float enemySpeed = 3.5f;

    private Transform player;

    public float rangeVision = 9;
    public float rangeClose = 1;
    public float rangeShoot = 2;
    public float rangeAttack = 6;
    public float rangePersecution = 3.5f;

    private float inicialSpeed = 2f;

    public SpriteRenderer spriteRenderer;
    public Animator animator;

    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP;
    /// <summary>
    /// Multiplied by the fixed step, e.g. 0.02 × 100 = 2 per tick, this lets the bar cover its
    /// whole range in a single tick.
    /// </summary>
    private float speed = 100f;

    private int i;
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;

    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    void Start()
    {

        // This is a global physics setting for layers 9 and 10, repeated by each spawned enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1.0f;

        // actualHP equals MaxHP here, so the bar starts full, and RefreshHP gets the same ratio,
        // so nothing animates on the first tick.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP); 

        // The object is removed after 25 seconds without going through EnemyDefeat, so no drops or
        // reward.
        Destroy(gameObject, 25);

    }
    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 5f;
        }

        // This step runs only outside knockback and while ToEvent is 0. It moves toward a point 1
        // unit left, so at speed 5 and a 0.02 s step the enemy moves 0.1 units per tick.
        if (EnemyOnKnockBack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(rb2D.position.x - 1, rb2D.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(newPos);

            animator.SetBool("Move", true);
        }

        float speedV = playerPos;

        // This is set after the step; the next tick's knockback check overwrites enemySpeed before
        // moving.
        if (speedV < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 5f;
        }

        // The enemy flips by the sign of its x scale. If the player's x equals its own, the facing
        // is left unchanged.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        // A run started while i is not 0 exits immediately.
        StartCoroutine (RandomizeDrop ());

        int ChangeRecovery = UnityEngine.Random.Range(0, RandomDrop.Length);
    }

    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
        }
    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    IEnumerator RandomizeDrop()
    {
        // Moves i through 1 and 2 back to 0 with waits of 1, 1 and 2 seconds.
        if(i == 0)
        {
            yield return new WaitForSeconds (1);
            i = 1;
            if(i == 1)
            {
                yield return new WaitForSeconds (1);
                i = 2;
                if(i == 2)
                {
                    yield return new WaitForSeconds (2);
                    i = 0;
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Only BulletGatlingun hits outside the 0.3 s lock count. HP is lowered before CheckHP
        // reads it.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
			Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // This call is bound by name string, so renaming EnemyDefeat fails silently. The 0.3 s
            // hit lock prevents a second queued defeat. Non-lethal hits play the damage sound
            // instead.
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
        // Each tick the bar eases toward the stored target. The clamps below keep actualHP in
        // 0..MaxHP but leave the stored target as it was.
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

    public void EnemyDefeat()
    {
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb drops only when i is 2 at defeat, and the recovery item only when DropRecovery
        // is 1.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Level 25 and above grants 20 experience and 15 points; any lower level grants 15 and 12.
        if(PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp += 20;
            PlayerScript.LevelPoints += 15;
        }

        if(PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp += 15;
            PlayerScript.LevelPoints += 12;
        }

        Destroy(gameObject);
    }

    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Per-hit damage is 2 × level − 0.5, e.g. level 5 gives 9.5, and it is fixed at spawn.
        PLDamage = 0.5f + (PLD * 2) - 1;

        // Only one bracket matches. Level 3 gives damage 5.5 and MaxHP (5.5 + 0.5) × 9 + 1 = 55,
        // which takes 10 hits. Level 20 gives (39.5 + 0.5) × 3 + 1 = 121, which takes 4 hits.
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 9) + 1;
        }

        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 7) + 1;
        }

        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 6) + 1;
        }

        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 5) + 1;
        }

        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 1;
        }

        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 1;
        }
    }

	public Transform EnDefPartic;
	public Transform PointImpact;
	public Transform SpawnOrbe;
    public Transform SpawnDropRecovery;
	public GameObject EnemyDefeatParticlesPrefab;
	public GameObject HitParticlesPrefab;
	public GameObject OrbePrefab;
    public GameObject DropRecoveryPrefab;

	public AudioSource audioSource;
	public AudioClip soundDamage;

	private Transform colPos;

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    IEnumerator OutOfKnockBack()
    {
        // The enemy stands still for 0.1 s and ignores hits for 0.3 s.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {
        Color START = new Color(1f, 1f, 0.6666667f, 1f);
        Color STOP = new Color(1f, 1f, 1f, 0.7058824f);
        Color END = new Color(1f, 1f, 1f, 1f);

        // The flash lasts 0.2 s, shorter than the 0.3 s gap between accepted hits.
        spriteRenderer.color = START;

        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = STOP;

        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = END;
    }


    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
