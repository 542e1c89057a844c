/*
 * Drives one ranged enemy that chases the object tagged Player inside rangePersecution and shoots
 * it inside rangeAttack. Each FixedUpdate updates the HP bar and canvas, steps toward the player
 * unless attacking or knocked back, sets OnRange, mirrors the sprite, and calls Attacking.
 * Attacking fires two projectiles 0.5 s apart and then blocks new attacks and chasing for 3 s in
 * total. Damage taken per bullet scales with the player's level through PLDamage, which EnemyMaxHP
 * computes in Start together with MaxHP. A tagged trigger hit subtracts HP, opens a knockback
 * window, flashes the sprite, and either plays a sound or schedules EnemyDefeat 0.1 s later.
 */
using System.Collections;

using System;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewBehaviourScript : MonoBehaviour
{

    [SerializeField]
    private float inicialSpeed = 2;
    /// <summary>
    /// Inspector default 7. EnemyMaxHP replaces it only at player levels 5, 10, 15, 20 and 25.
    /// </summary>
    public float MaxHP = 7;
    /// <summary>
    /// FixedUpdate sets this to 0 during knockback and to 3 otherwise, before the chase uses it.
    /// </summary>
    public float enemySpeed = 3.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5;

    private Transform player;  
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    private float speed = 100f;
    /// <summary>
    /// Drop timer stepped by RandomizeDrop through 0, 1 and 2. EnemyDefeat spawns the orb only when
    /// it is 2.
    /// </summary>
    int i;

    /// <summary>
    /// EnemyDefeat spawns the recovery drop only when this equals exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;

    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this enemy shares one value; the
    /// knockback and attack cooldown flags belong to each enemy.
    /// </summary>
    public static bool faceLeft;
    /// <summary>
    /// Set in FixedUpdate from the attack range, and left unchanged in the cases none of its
    /// branches cover.
    /// </summary>
    public bool OnRange;
    /// <summary>
    /// True from the first shot until 3 s later. It blocks both new attacks and chasing.
    /// </summary>
    public bool Attack;

    /// <summary>
    /// Can go below zero after a hit until EnemyHPController clamps it. CheckHP treats zero or less
    /// as defeat.
    /// </summary>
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

    public static bool enemyDefeated;
    /// <summary>
    /// EnemyOnKnockBack lasts 0.1 s and blocks chasing and most hit branches. EnemyKnockBack lasts
    /// 0.3 s and gates only BulletGatlingun hits.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;

    public float PLD;
    /// <summary>
    /// Base damage per hit, computed in EnemyMaxHP as 2 × player level + 0.5. Most bullet damage
    /// methods add to it.
    /// </summary>
    public float PLDamage;

    //Enemy HP Bar
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction (HP / MaxHP). RefreshHP writes it and EnemyHPController reads it.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;







    void Start()
    {

        // Disables collisions between layers 9 and 10 for the whole scene.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Must run before actualHP is set, and before any hit, because it sets both MaxHP and
        // PLDamage.
        EnemyMaxHP();
        actualHP = MaxHP;


        rb2D = GetComponent<Rigidbody2D>();
        // Going through Vector2 sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;


        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        // Net effect: the fill becomes HP / MaxHP, which is 1 here, and actualState becomes 1.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }


    void FixedUpdate()
    {
        // Move is set true here and never set false in this class, so the move animation stays on.
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();


        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);




        playerPos = Vector2.Distance(player.position, rb2D.position);


        

        
        // Knockback sets speed to 0; otherwise it is 3 when the chase below runs.
        if(EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }

        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3f;
        }





        // Chasing also stops while Attack is true, so the enemy holds still for the full 3 s
        // attack cycle.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {

            

            Vector2 targetPosition = new Vector2(player.position.x, player.position.y);
            // Each step moves at most enemySpeed * deltaTime (0.06 units at 3 and the default 0.02
            // s step) and never passes the player.
            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, targetPosition, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPosition);
        }







        if (playerPos <= rangeClose)
        {

            enemySpeed = 0;
            


        }

        else
        {
            enemySpeed = 2.5f;
        }




        //Comportamentos de ataque//
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // Within rangeAttack and outside an event, OnRange turns on.
            OnRange = true;
        

        }

        else if(playerPos > rangeAttack)
        {
            // Beyond rangeAttack, OnRange turns off.
            OnRange = false;

            
        }

        else if(playerPos < rangeClose)
        {
            // Reached only at exactly rangeAttack, or during an event inside rangeAttack. With the
            // defaults, OnRange turns off inside 1 unit but keeps its last value between 1 and
            // 2.5. Attacking still checks ToEvent, so no shot fires then.
            OnRange = false;

            
        }






        //Flip no eixo X

        if (player.position.x < transform.position.x)
        {
            // Scale x is +1 when the player is to the left and -1 when to the right, with the
            // canvas following. At equal x the last facing is kept.
            transform.localScale = new Vector3(1, 1, 1);
            // faceLeft is static, so it holds the facing of whichever instance ran this code last.
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);



        }

        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);


        }

        //Chama o método Attacking para atacar
        Attacking();
        // Starts a RandomizeDrop run every step. Runs started while i is not 0 end immediately.
        StartCoroutine("RandomizeDrop");
        UnityEngine.Random.Range(0, RandomDrop.Length);


    }


    //metodo de aratque do inimigo
    private void Attacking()
    {

        // Called on every physics step; fires only when in range, off cooldown and outside an
        // event. One projectile spawns now and SpawnProjectil adds a second one 0.5 s later.
        if(OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            
            StartCoroutine("CanAttack");
        }

    }

    /// <summary>
    /// Invoked by name. It uses ProjectilSpawn's pose when it runs, not the pose at the first shot.
    /// </summary>
    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove returns after 0.5 s and Attack clears after 3 s in total, so the fastest rate is two
    /// shots every 3 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        
        

        yield return new WaitForSeconds(2.5f);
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

            if (i == 1)
            {
                yield return new WaitForSeconds(1f);
                i = 2;
                if(i == 2)
                {
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
                
            }
        }


    }










    //INICIO DAS REFERENCIAS DE ATAQUE (DANO) SOFRIDOS PELO INIMIGO

    void OnTriggerEnter2D(Collider2D col)
    {

        // Every branch runs particles, HP loss, CheckHP, knockback and flash. Only this one uses
        // the collider's position for particles and the 0.3 s EnemyKnockBack window.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            // HP must drop before CheckHP reads it.
            DownHP();
            CheckHP();

            StartCoroutine("OutOfKnockBack");

            StartCoroutine("ChangeColorEnemy");



        }

        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);




            DownHP();

            CheckHP();


            StartCoroutine("OutOfKnockBack");

            StartCoroutine("ChangeColorEnemy");
        }

        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPb();
            CheckHP();


            StartCoroutine("OutOfKnockBack");

            StartCoroutine("ChangeColorEnemy");


        }

        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPc();
            CheckHP();


            StartCoroutine("OutOfKnockBack");

            StartCoroutine("ChangeColorEnemy");


        }

        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPd();
            CheckHP();


            StartCoroutine("OutOfKnockBack");

            StartCoroutine("ChangeColorEnemy");


        }

        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPe();
            CheckHP();


            StartCoroutine("OutOfKnockBack");

            StartCoroutine("ChangeColorEnemy");


        }

        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPG();

            CheckHP();


            StartCoroutine("OutOfKnockBack");



            StartCoroutine("ChangeColorEnemy");


        }

        if (col.tag == "Splash" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPS();

            CheckHP();


            StartCoroutine("OutOfKnockBack");



            StartCoroutine("ChangeColorEnemy");


        }



    }


    /// <summary>
    /// Bullet and BulletGatlingun deal PLDamage, and B to E add 12, 9, 7 and 5 to it. Grenades and
    /// splash deal a fixed 25 and 22 at any level. Example at level 5: PLDamage is 10.5 and MaxHP
    /// is 45, so BulletB deals 22.5 and two hits reach exactly 0, which counts as defeat.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;


        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP -= 25;


        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 22;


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
    /// Zero or negative HP schedules EnemyDefeat after 0.1 s; otherwise the damage sound restarts
    /// on audioSource.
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
    /// Only stores the target fraction; EnemyHPController moves the visible fill.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;

    }


    /// <summary>
    /// With speed 100 and the default 0.02 s step, the fill can move by 2 per call, so it reaches
    /// its target in one step. HP is clamped to the 0–MaxHP range after the bar update.
    /// </summary>
    private void EnemyHPController()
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
    /// Destroy is deferred to the end of the frame, so the spawns below still run. Defeat particles
    /// always spawn, the orb only if i is 2, and the recovery drop only if DropRecovery is 1.
    /// Experience rises by 25 and points by 30.
    /// </summary>
    public void EnemyDefeat()
    {

        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);


        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        //AddExp
        PlayerScript.LevelExp = PlayerScript.LevelExp + 25;
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 30;




    }

    /// <summary>
    /// PLDamage is set at every level, but MaxHP only at the listed levels. With PLDamage = 2L +
    /// 0.5, MaxHP is (2L + 1) × 3 plus a bonus: level 5 gives 45, 10 gives 73, 15 gives 102, 20
    /// gives 130 and 25 gives 159. At level 1, PLDamage is 2.5 and the default 7 HP takes three
    /// Bullet hits.
    /// </summary>
    void EnemyMaxHP()
    {

        
        PLD = PlayerScript.PlayerLevel;
        PLDamage = ((PLD * 2) + 1) - 0.5f;



        if (PlayerScript.PlayerLevel == 5)
        {
            

            MaxHP = ((PLDamage + 0.5f) * 3) + 12;
        }

        if (PlayerScript.PlayerLevel == 10)
        {
            
            MaxHP = ((PLDamage + 0.5f) * 3) + 10;
        }

        if (PlayerScript.PlayerLevel == 15)
        {
           
            MaxHP = ((PLDamage + 0.5f) * 3) + 9;
        }

        if (PlayerScript.PlayerLevel == 20)
        {
            
            MaxHP = ((PLDamage + 0.5f) * 3) + 7;
        }

        if (PlayerScript.PlayerLevel == 25)
        {
            
            MaxHP = ((PLDamage + 0.5f) * 3) + 6;
        }
    }


    /// <summary>
    /// Both flags turn on together, but they end at 0.1 s and 0.3 s.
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
    /// Shows a yellow tint for 0.1 s, then translucent white for 0.1 s, and ends on opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color TouchOne = new Color(1f, 1f, 0.666666686f, 1f);
        spriteRenderer.color = TouchOne;

        yield return new WaitForSeconds(0.1f);

        //whitealfa
        Color TouchTwo = new Color(1f, 1f, 1f, 0.705882370f);
        spriteRenderer.color = TouchTwo;

        yield return new WaitForSeconds(0.1f);

        //white
        Color TouchThree = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = TouchThree;
    }


    //draw para visualiar a area de visao, alcance e ataque

    private void OnDrawGizmos()
    {
        // rangePersecution, which gates chasing, is not among the drawn radii.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }



}
