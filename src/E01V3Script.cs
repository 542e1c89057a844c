/*
 * Drives one enemy. It chases the object tagged Player, flips to face it and tracks whether the
 * player is in attack range, while its HP bar canvas follows it. Eight trigger tags deal damage,
 * each through its own DownHP variant, followed by CheckHP, a knockback window and a colour flash.
 * CheckHP schedules EnemyDefeat once HP reaches zero. EnemyDefeat spawns particles and optional
 * drops and adds experience and score to static PlayerScript fields. Player level and ToEvent are
 * also read from PlayerScript, so this enemy's movement and damage depend on state shared with the
 * player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E01V3Script : MonoBehaviour
{
    Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// RandomizeDrop moves i from 0 to 1 to 2 and back; EnemyDefeat spawns the orb only while i is
    /// 2.
    /// </summary>
    int i = 0;
    public float DropRecovery;
    public float[] RandomDrop;
    public float enemySpeed = 2.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float playerPos;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;
    public float rangePersecution = 5;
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
    Transform colPos;
    public float PLD;
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    float inicialSpeed = 2f;
    /// <summary>
    /// speed times the step length is the largest change the HP bar fill may make per step, and
    /// actualState is the fill fraction it moves toward.
    /// </summary>
    float speed = 100;
    float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // EnemyMaxHP fills PLDamage and MaxHP from the player level, so it must run before
        // actualHP is set. At levels other than 5, 10, 15, 20 and 25, MaxHP keeps its Inspector
        // value.
        EnemyMaxHP();
        // This changes the global 2D collision matrix for layers 9 and 10, so it affects every
        // object, not just this enemy.
        Physics2D.IgnoreLayerCollision(9, 10);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = gameObject.GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // The field is static, so each new enemy's Start resets it for every instance of this
        // class.
        enemyDefeated = false;

        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // A Player-tagged object must exist when Start runs, because .transform is read directly
        // from the search result.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // Right after actualHP is set to MaxHP, this fraction is 1, so the bar starts full.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
        
        
    }


    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // The distance is measured from the Rigidbody position, which is the point the chase
        // moves.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;

        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 2.5f;
        }

        // Chasing needs all four conditions: the player within rangePersecution, no knockback,
        // Attack false, and ToEvent at 0. MoveTowards limits each step to enemySpeed times
        // deltaTime, so the enemy ends on the target instead of passing it.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {

            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 pos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(pos);
        }
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;

        }
        else
        {
            enemySpeed = 2.5f;
        }


        // If ToEvent is not 0 at a distance between rangeClose and rangeAttack, for example 1.8
        // with the defaults, none of the branches run and OnRange keeps its previous value.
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

        }



        // When the x positions are equal, neither branch runs and the facing is kept.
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

        // A new coroutine is started every step; any started while i is not 0 ends at once without
        // touching i.
        StartCoroutine(RandomizeDrop());
        int RandomNumber = UnityEngine.Random.Range(0, RandomDrop.Length);

        

    }

    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            // Attack is set first so that no second volley starts and the chase in FixedUpdate
            // pauses until CanAttack clears it.
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The second projectile follows 0.5 s after the first.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }


    /// <summary>
    /// CanMove returns after 0.5 s and Attack after 3 s in total, which limits volleys to one every
    /// 3 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }



    /// <summary>
    /// From 0, i stays 0 for 1 s, then 1 for 1 s, then 2 for 2 s, then returns to 0.
    /// </summary>
    IEnumerator RandomizeDrop()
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





    void OnTriggerEnter2D(Collider2D col)
    {

        // Gatling hits are gated by EnemyKnockBack, which lasts 0.3 s, and their particles spawn
        // at the bullet's own position.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // This tag and the tags below are gated only by EnemyOnKnockBack, so they are blocked for
        // 0.1 s after any hit; their particles spawn at PointImpact.
        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());



        }

        // BulletB and BulletC both add 9 to PLDamage, BulletD adds 7 and BulletE adds 5.
        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());



        }

        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());



        }

        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());



        }

        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());



        }

        // Grenade and Splash deal flat damage (28 and 25) that does not depend on the player
        // level.
        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());



        }

        if (col.tag == "Splash" && !EnemyOnKnockBack)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());



        }

        if (col.tag == "Player")
        {
            bool OnHG = PlayerScript.OnHG != 0;
        }



    }


    public void DownHP()
    {


        // At player level 5, MaxHP is 27 and each hit removes 10.5, so the third Gatling or Bullet
        // hit defeats the enemy. actualHP may fall below zero here; it is clamped to 0 on the next
        // FixedUpdate.
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPG()
    {


        // At any of the listed levels, the 28 points of a grenade exceed the level 5 MaxHP of 27,
        // so one grenade defeats the enemy there.
        actualHP = actualHP - 28;
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPS()
    {


        actualHP = actualHP - 25;
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPb()
    {


        // At level 5 this removes 19.5, so two hits defeat an enemy with 27 HP.
        actualHP = actualHP - (PLDamage + 9);
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPc()
    {


        actualHP = actualHP - (PLDamage + 9);
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPd()
    {


        // At level 5 this removes 17.5.
        actualHP = actualHP - (PLDamage + 7);
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPe()
    {


        // At level 5 this removes 15.5.
        actualHP = actualHP - (PLDamage + 5);
        RefreshHP(actualHP / MaxHP);

    }



    public void CheckHP()
    {
        enemyDefeated = false;



        if (actualHP <= 0)
        {
 
            // The 0.1 s delay lets the hit particles and flash start before the object is removed;
            // a hit that leaves HP above zero plays soundDamage instead.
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
            // At a 0.02 s step the fill may move by 2 per step, more than the 0 to 1 range, so the
            // bar effectively jumps to actualState.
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

        // Destroy takes effect at the end of the frame, so the spawns below can still read the
        // spawn transforms.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Each defeat adds 15 PlayerExp and 10 Score.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 15;
        PlayerScript.Score = PlayerScript.Score + 10;
        
    }

    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Level 10 gives PLDamage = 20 + 1 - 0.5 = 20.5.
        PLDamage = (PLD * 2) + 1 - 0.5f;

        // All five levels use the same formula; at level 10 it gives 21 * 2 + 5 = 47, and at level
        // 25 it gives 51 * 2 + 5 = 107.
        if (PlayerScript.PlayerLevel == 5)
            MaxHP = ((PLDamage + 0.5f) * 2) + 5;

        if (PlayerScript.PlayerLevel == 10)
            MaxHP = ((PLDamage + 0.5f) * 2) + 5;

        if (PlayerScript.PlayerLevel == 15)
            MaxHP = ((PLDamage + 0.5f) * 2) + 5;

        if (PlayerScript.PlayerLevel == 20)
            MaxHP = ((PLDamage + 0.5f) * 2) + 5;

        if (PlayerScript.PlayerLevel == 25)
            MaxHP = ((PLDamage + 0.5f) * 2) + 5;
    }

    IEnumerator OutOfKnockBack()
    {


        // Movement stops for 0.1 s and other bullet tags are blocked for the same time, while
        // Gatling hits stay blocked for 0.3 s.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;

    }

    IEnumerator ChangeColorEnemy()
    {
        Color White_Yellow = new Color32(255, 255, 170, 255);
        // The sprite is tinted light yellow for 0.1 s, made partly transparent (alpha 180) for 0.1
        // s, then set back to opaque white.
        spriteRenderer.color = White_Yellow;
        yield return new WaitForSeconds(0.1f);
        Color Tra_Wi = new Color32(255, 255, 255, 180);
        spriteRenderer.color = Tra_Wi;
        yield return new WaitForSeconds(0.1f);
        Color Wi_Tra = new Color32(255, 255, 255, 255);
        spriteRenderer.color = Wi_Tra;
    }

    void OnDrawGizmos()
    {



        // These circles are drawn only in the editor; rangeShoot is not drawn.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);

    }
}
