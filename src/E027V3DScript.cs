/*
 * Drives one enemy that walks straight at the player, fires a pair of projectiles when the player
 * comes close, and loses health according to the tag of whatever hits it. Start derives a
 * level-based damage step and maximum health. After that, FixedUpdate runs each physics step: it
 * eases the health bar, moves, picks a facing and calls Attacking. Hits arrive through
 * OnTriggerEnter2D, which lowers actualHP, lets CheckHP schedule EnemyDefeat at zero, and starts
 * the knockback and flash coroutines. The flags Attack, CanMove, EnemyOnKnockBack and
 * EnemyKnockBack are changed by coroutines and Invoke timers, not once per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

public class E027V3DScript : MonoBehaviour
{
    public float enemySpeed = 2.0f;

    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    private float inicialSpeed = 2f;
    private float speed = 100f;

    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    /// <summary>
    /// Overwritten by EnemyMaxHP only when the player level is 5, 10, 15, 20 or 25; at any other
    /// level the value set on the component stays.
    /// </summary>
    public float MaxHP;
    /// <summary>
    /// Phase counter cycled by RandomizeDrop; EnemyDefeat spawns the orb only when it equals 2.
    /// </summary>
    int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    /// <summary>
    /// Static, so every instance writes the same flag, and whichever instance ran last in a step
    /// decides its value.
    /// </summary>
    public static bool faceLeft;
    /// <summary>
    /// Per instance, so each enemy of this type keeps its own attack, movement and knockback state.
    /// </summary>
    public bool OnRange, Attack, EnemyOnKnockBack, EnemyKnockBack, CanMove;
    public static bool enemyDefeated;
    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    /// <summary>
    /// PLD holds the player level read at start; PLDamage is the damage step computed in EnemyMaxHP
    /// and reused by most of the DownHP methods.
    /// </summary>
    public float PLD, PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fill fraction for the health bar, set by RefreshHP and approached step by step in
    /// EnemyHPController.
    /// </summary>
    float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    

    void Start()
    {   
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        // Turns off collisions between layers 9 and 10 for the whole physics scene, not only for
        // this object.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);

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
        EnemyHPBarr.fillAmount = 1;
        // This sequence leaves the bar at actualHP / MaxHP, which is 1 here, so the bar starts
        // full and matches actualState.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {   
        // Move //
        animator.SetBool("Move", true);

        // Get Max HP //
        EnemyMaxHPtext.text = MaxHP.ToString();

        // Enemy HP Controller //
        EnemyHPController();

        // HP Canvas Following Enemy //
        CanvasE.transform.position = new Vector2(CanvasPos.position.x,CanvasPos.position.y + 1f);

        // Position //
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Speed is zero during the 0.1 s EnemyOnKnockBack window after a hit, otherwise 2 units
        // per second.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 2f;
        }
        // Chases straight toward the player's position while within rangePersecution. Attack
        // blocks this for the whole three-second attack cycle, so the enemy stands still while it
        // fires and cools down. Example: at 2 units per second and a 0.02 s step it moves 0.04
        // units per step.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 posInicialT = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(posInicialT);
        }
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 2f;
        }

        // OnRange turns true inside rangeAttack only when no event is running. If an event is
        // running and the player is inside rangeAttack, or the distance is exactly rangeAttack,
        // the last branch clears it only when the player is inside rangeClose; otherwise OnRange
        // keeps its previous value.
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

        // When the player goes before or behind the enemy, the enemy turns automatically //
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

        // Enemy's attack animation //
        Attacking();

        // Enemy RandomDrop //
        StartCoroutine(RandomizeDrop());
        UnityEngine.Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Each cycle fires two projectiles: one at once, and one 0.5 s later through SpawnProjectil.
    /// Each uses ProjectilSpawn's position and rotation at the moment it spawns. Attack stays true
    /// for three seconds, which limits each instance to one cycle per three seconds.
    /// </summary>
    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove returns after 0.5 s, but movement in FixedUpdate waits on Attack, which clears only
    /// after 3 s in total.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Started again in every physics step. Runs started while i is not 0 end at once. Each run
    /// started while i is 0 waits and moves i through 1 and 2 back to 0, over 1 s, 1 s and 2 s.
    /// Several runs start during that first second, so they overlap and each writes i in turn.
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

    /// <summary>
    /// The tag is a single value, so at most one block below runs per contact. Each block applies
    /// damage, checks for defeat, then starts knockback and the flash, in that order.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {

        // IF THE ENEMY IS MOVING //
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            // Cria as particulas de sangue e corpo do inimigo atingido //
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            // Diminui Barra de Vida //
            DownHP();

            // Verifica Vida //
            CheckHP();

            // Knock Back //
            StartCoroutine(OutOfKnockBack());

            // Piscar //
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            // Cria as particulas de sangue e corpo do inimigo atingido //
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Diminui Barra de Vida //
            DownHP();

            // Verifica Vida //
            CheckHP();

            // Knock Back //
            StartCoroutine(OutOfKnockBack());

            // Piscar //
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            // Cria as particulas de sangue e corpo do inimigo atingido //
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Diminui Barra de Vida //
            DownHPb();

            // Verifica Vida //
            CheckHP();

            // Knock Back //
            StartCoroutine(OutOfKnockBack());

            // Piscar //
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            // Cria as particulas de sangue e corpo do inimigo atingido //
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Diminui Barra de Vida //
            DownHPc();

            // Verifica Vida //
            CheckHP();

            // Knock Back //
            StartCoroutine(OutOfKnockBack());

            // Piscar //
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            // Cria as particulas de sangue e corpo do inimigo atingido //
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Diminui Barra de Vida //
            DownHPd();

            // Verifica Vida //
            CheckHP();

            // Knock Back //
            StartCoroutine(OutOfKnockBack());

            // Piscar //
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            // Cria as particulas de sangue e corpo do inimigo atingido //
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Diminui Barra de Vida //
            DownHPe();

            // Verifica Vida //
            CheckHP();

            // Knock Back //
            StartCoroutine(OutOfKnockBack());

            // Piscar //
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            // Cria as particulas de sangue e corpo do inimigo atingido //
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Diminui Barra de Vida //
            DownHPG();

            // Verifica Vida //
            CheckHP();

            // Knock Back //
            StartCoroutine(OutOfKnockBack());

            // Piscar //
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            // Cria as particulas de sangue e corpo do inimigo atingido //
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Diminui Barra de Vida //
            DownHPS();

            // Verifica Vida //
            CheckHP();

            // Knock Back //
            StartCoroutine(OutOfKnockBack());

            // Piscar //
            StartCoroutine(ChangeColorEnemy());
        }
    }

    // THE ENEMY TAKES DAMAGE //

    public void DownHP()
    {
        // Example at level 5: PLDamage is 10.5 and MaxHP is 72. Six Bullet hits leave 9, and the
        // seventh brings actualHP to -1.5, which triggers defeat.
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Grenade and splash damage are fixed and do not scale with the player level.
    /// </summary>
    public void DownHPG()
    {
        actualHP = actualHP - 20;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 15;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// The b, c, d and e variants add 5, 7, 2 and 5 to PLDamage; at level 5 that is 15.5, 17.5,
    /// 12.5 and 15.5.
    /// </summary>
    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage + 5);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 7);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 2);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 5);
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// enemyDefeated is static and is cleared here on every hit. At zero or below, EnemyDefeat runs
    /// 0.1 s later; the damage sound plays only for hits that leave health above zero.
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
    /// MoveTowards moves by at most speed × Time.deltaTime, which inside FixedUpdate is the fixed
    /// step. With a 0.02 s step that is 2, more than the whole 0 to 1 range, so the bar reaches its
    /// target in one step. The clamp of actualHP to [0, MaxHP] runs after damage, so the fraction
    /// already passed to RefreshHP can fall below zero.
    /// </summary>
    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        if(actualHP >= MaxHP){
            actualHP = MaxHP;
        }
        if(actualHP < 0){
            actualHP = 0f;
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the particles, drops and rewards after it
    /// still run. The orb spawns only if i is 2 at this moment, and the recovery drop only if
    /// DropRecovery equals 1.
    /// </summary>
    public void EnemyDefeat()
    {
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
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 20;
        PlayerScript.Score = PlayerScript.Score + 36;
    }

    void EnemyMaxHP(){
        PLD = PlayerScript.PlayerLevel;
        // PLDamage = 2 × level + 0.5, so level 5 gives 10.5 and level 10 gives 20.5.
        PLDamage = ((PLD*2)+1-0.5f);
        
        if(PlayerScript.PlayerLevel == 5){
            // MaxHP = 2 × (PLDamage + 0.5) + 50, which works out to 4 × level + 52: level 5 gives
            // 72 and level 25 gives 152.
            MaxHP = (((PLDamage + 0.5f)*2f)+50);
        }
        if(PlayerScript.PlayerLevel == 10){
            MaxHP = (((PLDamage + 0.5f)*2f)+50);
        }
        if(PlayerScript.PlayerLevel == 15){
            MaxHP = (((PLDamage + 0.5f)*2f)+50);
        }
        if(PlayerScript.PlayerLevel == 20){
            MaxHP = (((PLDamage + 0.5f)*2f)+50);
        }
        if(PlayerScript.PlayerLevel == 25){
            MaxHP = (((PLDamage + 0.5f)*2f)+50);
        }
    }

    /// <summary>
    /// EnemyOnKnockBack lasts 0.1 s, stopping movement and blocking every weapon tag except the
    /// gatling. EnemyKnockBack lasts 0.3 s and blocks only gatling hits.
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
    /// Flashes a yellow tint, then a translucent white, then restores plain white, holding each of
    /// the first two for 0.1 s.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>
    /// Draws the range circles in the editor, all centred on the current position.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
