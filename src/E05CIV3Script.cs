/*
 * Runs one enemy that chases and shoots on the physics step. Start sets its health from the
 * player's level and fills the health bar. FixedUpdate measures the distance to the object tagged
 * "Player", moves toward it inside the pursuit radius, turns to face it and fires when in attack
 * range. A trigger hit from a tagged projectile lowers actualHP by an amount set per tag, stores
 * the new ratio for the bar, and starts short knockback and colour-flash coroutines. At zero
 * health EnemyDefeat runs 0.1 s later and adds experience and score to PlayerScript's static
 * totals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E05CIV3Script : MonoBehaviour
{
    /// <summary>
    /// Found by tag in Start. Every distance, pursuit and facing check reads it, so an object
    /// tagged "Player" must exist before this enemy starts.
    /// </summary>
    private Transform player;

    [Header("Inspectors")]
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    [Header("Configuration")]
    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// Pursuit speed in units per second. Start lowers it by one when
    /// GameStatusScript.EnemySpeedPurchased is 1, so the default 3.5 becomes 2.5.
    /// </summary>
    public float standardSpeed = 3.5f;
    public float enemySpeed;
    public float closeSpeed;
    /// <summary>
    /// Drop-cycle counter that RandomizeDrop steps through 0, 1, 2 and back to 0. EnemyDefeat drops
    /// an orb only when it reads 2.
    /// </summary>
    int i = 0;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    /// <summary>
    /// EnemyOnKnockBack stays true for 0.1 s after a hit and blocks pursuit and most hit branches.
    /// EnemyKnockBack stays true for 0.3 s and gates only the "BulletGatlingun" branch.
    /// </summary>
    public bool EnemyOnKnockBack = false;
    public bool EnemyKnockBack = false;
    public bool CanMove = true;

    [Header("Points Spanw y Particuls")]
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

    [Header("Sonido")]
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    //Damage
    public float PLD;
    public float PLDamage;

    [Header("Vida de los enemigos")]
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    // Variables
    private float inicialSpeed = 2f;
    /// <summary>
    /// Rate for the bar's MoveTowards. With the default 0.02 s physics step it allows a step of 2,
    /// wider than the whole 0 to 1 fill range, so the bar reaches actualState in a single step.
    /// </summary>
    private float speed = 100f;

    void Start()
    {
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            standardSpeed--;
        }
        else
        {
            standardSpeed -= 0;
        }

        
        // This collision setting is global, so contacts between layers 9 and 10 are turned off for
        // every object, not only for this enemy.
        Physics2D.IgnoreLayerCollision(9,10);

        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        // Building a Vector2 drops z, and converting it back to the Vector3 position sets z to 0,
        // which puts the enemy on the z = 0 plane.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // Only enemyDefeated is static, so only it is also reset for every other live instance; the
        // other flags belong to this enemy.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        //Enemy HP Bar
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// The order here matters: bar and text first, then distance, speed, pursuit, range flags and
    /// facing, and the attack check last, so Attacking sees the OnRange value from this same step.
    /// </summary>
    private void FixedUpdate(){

        animator.SetBool("Move", true);

        //Enemy HP Bar
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        //Enemy MaxHp Position
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y+1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // The pursuit branch below runs only when EnemyOnKnockBack is false, so each move uses
        // standardSpeed; a closeSpeed chosen here or further down is overwritten before the next
        // move.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = standardSpeed;
        }

        //Movement Porsecution
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 playerPosition = new Vector2(player.position.x, player.position.y);
            // MoveTowards caps the step and never overshoots. At 3.5 units per second and a 0.02 s
            // step the enemy moves 0.07 units, or less when it is already closer than that.
            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, playerPosition, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPosition);
        }

        //Logica de Distancia
        if (playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        else {
            enemySpeed = standardSpeed;
        }

        // With rangeAttack 2.5, a distance of 2 with ToEvent 0 sets OnRange and a distance of 3
        // clears it. Exactly 2.5 matches no branch, so OnRange keeps its previous value.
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
            // This branch is reached only when the distance is at most rangeAttack and the first
            // test failed, in practice when ToEvent is not 0. OnRange is then cleared under
            // rangeClose and kept between rangeClose and rangeAttack.
            OnRange = false;
        }
        //Logica de Distancia

        //Face direction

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

        //Face Direction

        //Rangos
        Attacking();
        //Rangos
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    //Ataque
    private void Attacking()
    {
        // Attack stays true until CanAttack clears it 3 s later. This fires at most once every 3
        // s, and pursuit stops for that whole time.
        if ((OnRange == true) && (Attack == false) && (PlayerScript.ToEvent == 0))
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// After a shot, CanMove returns to true at 0.5 s and Attack at 3 s. Nothing in this class
    /// reads CanMove; pursuit is gated on Attack.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);

        CanMove = true;

        yield return new WaitForSeconds(2.5f);

        Attack = false;
    }

    //Randomizador de Drops
    IEnumerator RandomizeDrop(){
        // An instance that starts while i is 0 runs the full chain: i becomes 1 after 1 s, 2 after
        // another second and 0 after 2 s more. An instance that starts while i is 1 or 2 ends at
        // once. A new instance starts every physics step, so chains begun during the same i = 0
        // second overlap.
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

    #region Colisiones del Enemigo
    //Colisiones
    void OnTriggerEnter2D(Collider2D col)
    {

        // The tags differ, so at most one branch matches a collider. This branch checks the 0.3 s
        // EnemyKnockBack window and puts particles at the bullet itself; the others check the 0.1
        // s window and use PointImpact.
        if ((col.tag == "BulletGatlingun" && !EnemyKnockBack))
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // At player level 3 (PLDamage 6.5) the hits remove: Bullet 6.5, BulletB 9.5, BulletC 8.5,
        // BulletD 9.5, BulletE 13.5, Grenade 25 and Splash 15. Against MaxHP 24 that is four
        // Bullet hits or one Grenade.
        if ((col.tag == "Bullet" && !EnemyOnKnockBack))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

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
            bool dash = PlayerScript.OnHG != 0;
        }
    }

    /// <summary>
    /// There is no lower bound here, so actualHP and the ratio given to RefreshHP can go negative.
    /// EnemyHPController clamps actualHP on the next step.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;

        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// The 25 does not depend on level: it exceeds the full 24 HP at level 3 but is only about 23 %
    /// of 108 at level 24.
    /// </summary>
    public void DownHPG()
    {
        actualHP = actualHP - 25f;

        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 15f;

        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage + 3f);

        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 2f);

        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 3f);

        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 7f);

        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// This clears the static enemyDefeated for all instances on every hit. Zero counts as dead
    /// because the test is &lt;= 0. Otherwise the damage clip replaces the source's clip and plays.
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
            //Sonido
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    //Control de Estado Enemigo
    public void RefreshHP(float healthPercentage){
        actualState = healthPercentage;
    }

    //Control de la barra de Vida
    void EnemyHPController(){
        //Enemy HP Bar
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
    //Metodo de Enemigo Derrotado
    public void EnemyDefeat(){
        // Destroy takes effect at the end of the frame, so the spawn transforms read below are
        // still valid during this call.
        Destroy(this.gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // An orb drops only if death falls while the counter is 2, which is the last 2 s of a drop
        // chain.
        if (i == 2)
        {
            
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 35f;
        PlayerScript.Score = PlayerScript.Score + 45f;
    }

    //Controller de Vida
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2 + 1) - 0.5f;

        // Every range below 25 uses the same formula, which gives MaxHP = 4 * level + 12 (level 3:
        // 7 * 2 + 10 = 24). From 25 up the factor is 1, so level 25 gives 61 while level 24 gives
        // 108. The ranges are contiguous, so one branch always sets MaxHP.
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }
        if ((PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10))
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }
        if ((PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15))
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }
        if ((PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20))
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }
        if ((PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25))
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 1) + 10;
        }
        
    }
    /// <summary>
    /// Each hit starts its own instance. An older instance can clear a flag while a newer hit's
    /// window is still running, for example EnemyKnockBack after a gatling hit followed by a Bullet
    /// hit.
    /// </summary>
    IEnumerator OutOfKnockBack(){
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(0.1f);

        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(0.2f);

        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy(){
        // The flash lowers blue for 0.1 s, then shows white at reduced alpha for 0.1 s, and ends
        // at opaque white, which replaces any tint set in the Inspector.
        Color EnemyDamaged = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = EnemyDamaged;

        yield return new WaitForSeconds(0.1f);

        Color EnemyNormal = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = EnemyNormal;

        yield return new WaitForSeconds(0.1f);

        Color EnemyAfterNormal = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = EnemyAfterNormal;
    }
    #endregion
    // Show Debug lines
    void OnDrawGizmos(){
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
