/*
 * Drives one ranged enemy on each physics step. It chases the object tagged Player within the
 * chase range and sets the Move animation off when too close or too far. It faces the player and
 * fires a single projectile with an animator trigger whenever in range and off cooldown. Hits from
 * tagged projectiles go through the same HP, knockback, flash and defeat steps as E012A4V2Script,
 * and Start derives MaxHP and base damage from the static player level. Defeat spawns effects, may
 * drop an orb or a recovery item, and credits experience and points to static PlayerScript fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E012A5Script : MonoBehaviour
{

    private Transform player;

    public SpriteRenderer spriteRenderer;
    public Animator animator;

    public Rigidbody2D rb2D;

    public Collider2D colaider;

    public float enemySpeed = 3;
    public float rangeVision = 6;
    public float rangeClose = 1;
    public float rangeAttack = 2;
    public float rangePersecution = 6.5f;
    public float playerPos;

    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    /// <summary>
    /// Default of 40; EnemyMaxHP overrides it only at player level 5, 10, 15, 20 or 25.
    /// </summary>
    public float MaxHP = 40;
    public float actualHP;
    float inicialSpeed = 2;

    /// <summary>
    /// Counter that RandomizeDrop steps through 0, 1, 2 and back to 0; an orb drops on defeat only
    /// while it is 2.
    /// </summary>
    private int i;
    /// <summary>
    /// The recovery item drops only when this is exactly 1; this class never writes it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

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
    /// After a hit, EnemyOnKnockBack lasts 0.1 s and EnemyKnockBack 0.3 s. Gatling hits test the
    /// longer flag and all other hits test the shorter one.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public AudioSource audioSource;

    public AudioClip soundDamage;

    Transform colPos;

    /// <summary>
    /// Rate for the HP bar's MoveTowards, multiplied by the frame time. At any step of 0.01 s or
    /// more the bar reaches its target in one call.
    /// </summary>
    float speed = 100;

    //damage
    public float PLD;
    public float PLDamage;
    //Enemy HP bar
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Fill ratio the HP bar moves toward, set by RefreshHP.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;

    public GameObject CanvasE;

    void Start()
    {
        // Sets MaxHP from the player level, so it must come before actualHP is copied from MaxHP.
        EnemyMaxHP();
        // Global Physics2D setting: collisions between layers 9 and 10 are off for every object.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to the position sets z to 0.
        transform.position = new Vector2(transform.position.x,transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;

        // Requires an object tagged Player at Start; otherwise the .transform access throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // This last assignment is the one that stays, and it equals 1 because actualHP was just
        // set to MaxHP.
        EnemyHPBarr.fillAmount = actualHP/MaxHP;

        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move",true);
        
        EnemyMaxHPtext.text = $"{MaxHP}";

        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        
        // Distance used by every range test below.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // The chase reads the speed set here: 0 during the 0.1 s knockback, otherwise 3.
        if(EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3;
        }

        // Attack does not stop chasing here, so the enemy keeps closing in between shots.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);

            animator.SetBool("Move", true);
        }

        // The SetBool at the top of the step is overridden here. Move ends false beyond the chase
        // range or inside rangeClose, and true otherwise.
        if (playerPos > rangePersecution)
        {
            animator.SetBool("Move", false);
        }

        // The speed set here is replaced at the top of the next step before the chase reads it.
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;

            animator.SetBool("Move", false);
        }
        else
        {
            enemySpeed = 3;
        }

        // Attacking sets Attack at once, so the next step sees the cooldown. Example with
        // rangeAttack 2: at 1.8 units with Attack clear, a shot fires, and the next shot can
        // follow 2 s later.
        if(playerPos <= rangeAttack && !Attack && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }

        // The sign of the body's x scale follows the player's side and the HP canvas gets the same
        // sign. Equal x positions keep the last facing.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;

            CanvasE.transform.localScale = new Vector3(0.2f,0.2f, 1f);
        }
        else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;

            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        // Started on every physics step. A call that finds i nonzero ends at once, and several
        // calls begun while i is 0 can run at the same time.
        StartCoroutine(RandomizeDrop());
        var val = Random.Range(0, RandomDrop.Length);
    }
    
    /// <summary>
    /// Fires one projectile and sets the animator trigger. This method does not check Attack
    /// itself, so the caller must.
    /// </summary>
    void Attacking()
    {
        Attack = true;
        animator.SetTrigger("E07ATrigger");

        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());

    }

    /// <summary>
    /// Attack clears 2 s after the shot.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;

    }
    /// <summary>
    /// Moves i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s more.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;
            if(i == 1)
            {
                yield return new WaitForSeconds(1f);
                i = 2;
                if(i == 2)
                {
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }
    /// <summary>
    /// A collider has one tag, so at most one branch runs per contact. A hit spawns particles,
    /// subtracts HP, checks for defeat, then starts knockback and the flash, and hits during the
    /// relevant knockback flag are ignored.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun")
        {
            // Gatling particles appear at the bullet, and the 0.3 s flag limits these hits to
            // about one every 0.3 s.
            colPos = col.transform;
            if(EnemyKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
            
        }

        if (col.tag == "Bullet")
        {
            if(EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }

        }

        if (col.tag == "BulletB")
        {
            if(EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPb();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }

        }

        if (col.tag == "BulletC")
        {
            
            if(EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPc();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());

            }

        }

        if (col.tag == "BulletD")
        {
            if(EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPd();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletE")
        {
            if(EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPe();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }

        }

        if (col.tag == "Grenade")
        {
            if(EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPG();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }

        }

        if (col.tag == "Splash")
        {
            if(EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPS();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }

        }
    }
    /// <summary>
    /// A basic hit subtracts PLDamage. Grenade and Splash subtract 25 and 22, and BulletB to
    /// BulletE add 12, 9, 7 or 5 to PLDamage, so at player level 15 a BulletC hit takes 39.5.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;

        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 25f;

        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 22f;

        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= PLDamage + 12;

        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 9;

        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 7;

        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 5;

        RefreshHP(actualHP / MaxHP);

    }
 
    /// <summary>
    /// At 0 HP or less, EnemyDefeat is invoked by name 0.1 s later; otherwise the hurt sound plays.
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
    /// The target ratio is computed before this clamp, so it can go negative; Image keeps
    /// fillAmount between 0 and 1.
    /// </summary>
    void EnemyHPController()
    {
        if(EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        if(actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }

        if(actualHP < 0)
        {
            actualHP = 0;
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the effects, drops and rewards below still
    /// happen.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.LevelExp += 25;
        PlayerScript.LevelPoints += 30;

    }

    /// <summary>
    /// PLDamage is 2 × level + 0.5. Level 15 gives 30.5 and MaxHP 31 × 3 + 9 = 102; level 20 gives
    /// 40.5 and MaxHP 41 × 3 + 7 = 130. Other levels keep the default MaxHP.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1 - 0.5f ;
        
        if(PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f)*3) + 12 ;
        }
        if(PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f)*3) + 10 ;
        }
        if(PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f)*3) + 9 ;
        }
        if(PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f)*3) + 7 ;
        }
        if(PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f)*3) + 6 ;
        }
    }
    /// <summary>
    /// The shorter flag gates chasing and most hits, and the longer one gates gatling hits.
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
    /// Tints the sprite, makes it partly transparent, then restores opaque white, 0.1 s apart.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color Y;
        Y = new Color(1, 1, 0.6666667f, 1f);
        spriteRenderer.color = Y; 

        yield return new WaitForSeconds(0.1f);

        Color B;
        B = new Color(1, 1, 1f, 0.7058824f);
        spriteRenderer.color = B; 

        yield return new WaitForSeconds(0.1f);

        Color O;
        O = new Color(1, 1, 1f, 1f);
        spriteRenderer.color = O; 

    }


    /// <summary>
    /// Editor circles for the vision, close and attack ranges; the chase range is not drawn.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
