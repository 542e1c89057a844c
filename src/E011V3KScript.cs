/*
 * Runs one enemy on each physics step: it sizes health from the player's level, chases and turns
 * toward the player, and fires two shots when close. Trigger hits cut health by an amount chosen
 * by projectile tag. Every hit follows the order damage, CheckHP, knockback window, then sprite
 * flash. The health bar follows a stored target ratio that RefreshHP sets and EnemyHPController
 * approaches each step. After a 0.1 s delay, defeat spawns particles and possible drops and adds
 * experience and score to static PlayerScript fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that chases the player, fires two shots when near, and takes damage by projectile tag.
/// Its knockback and attack flags belong to each instance, so one enemy's knockback or attack
/// state applies to that enemy alone.
/// </summary>
public class E011V3KScript : MonoBehaviour
{
    /// <summary>
    /// Reassigned to 0 or 3 on every FixedUpdate, so an inspector value survives only until the
    /// first physics step.
    /// </summary>
    public float enemySpeed = 3f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    float inicialSpeed = 2f;
    private Transform player;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// MaxHP comes from EnemyMaxHP only at player levels 5, 10, 15, 20 and 25; otherwise the
    /// inspector value is used. EnemyHPController keeps actualHP within 0..MaxHP.
    /// </summary>
    public float actualHP, MaxHP;
    /// <summary>
    /// Counter that RandomizeDrop cycles through 0, 1 and 2; an orb drops at defeat only when it
    /// reads 2.
    /// </summary>
    int i = 0;


    /// <summary>
    /// The recovery drop spawns only when this is exactly 1; no shown code writes it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;

    /// <summary>
    /// These flags are reset in Start. Only the static enemyDefeated is shared, so spawning a new
    /// instance clears it for any instance already alive.
    /// </summary>
    public static bool faceLeft = false;
    public bool OnRange;
    public bool Attack = false;
    public static bool enemyDefeated = false;
    public bool EnemyOnKnockBack = false;
    public bool EnemyKnockBack = false;
    public bool CanMove;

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

    /// <summary>
    /// PLDamage is the basic hit damage that EnemyMaxHP computes from the player level.
    /// </summary>
    public float PLD, PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fill rate per second; each call moves the fill by at most speed × deltaTime.
    /// </summary>
    private float speed = 100f;
    /// <summary>
    /// Target fill ratio set through RefreshHP and approached by EnemyHPController.
    /// </summary>
    float actualState;


    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // Runs before actualHP is set so the starting HP is the level-based value, e.g. 127 at
        // level 5.
        EnemyMaxHP();

        // This is a global physics setting, so it applies to every object on those two layers.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        // Vector2-to-Vector3 conversion sets z to 0, so the enemy is moved onto z = 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // Static, so starting any instance clears this for all live instances.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Requires an object tagged Player; without one the .transform access throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // Together with the assignments and the RefreshHP call below, the bar starts at actualHP /
        // MaxHP, which is 1, with the target equal, so no easing happens at spawn.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = (actualHP / MaxHP);
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        // Bar easing and HP clamping run before any movement decision in this step.
        EnemyHPController();
        // Places the health canvas one unit above its anchor.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;

        }
        else if (EnemyOnKnockBack == false){

            enemySpeed = 3f;
        }

        // Movement needs range, no knockback, no attack in progress and ToEvent at 0. Example: at
        // speed 3 and a 0.02 s step the enemy moves 0.06 units per step. MoveTowards stops exactly
        // at the player's position.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 enemyVector = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, enemyVector, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        // Set after this step's move; the knockback check at the start of the next step reassigns
        // enemySpeed before it is used again.
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3f;
        }

        // The last branch runs only when the first fails and the distance is at most rangeAttack,
        // which means ToEvent is non-zero or the distance equals rangeAttack. If ToEvent is
        // non-zero and the distance lies between rangeClose and rangeAttack, OnRange is left
        // unchanged.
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

        // Mirrors the body by its x scale and gives the canvas the opposite sign; equal x changes
        // nothing. faceLeft is also static, so every instance of this class writes and reads the
        // same value.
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

        Attacking();
        // One new RandomizeDrop coroutine per physics step; their effect on i is described at
        // RandomizeDrop.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
     
    }

    /// <summary>
    /// Example: with OnRange true at t = 0, shot one fires now and shot two at 0.5 s. Attack stays
    /// true until 3 s, so at most one pair fires every 3 s. ToEvent must be 0.
    /// </summary>
    void Attacking()
    {
        if (OnRange && Attack == false  && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Called by method name, so a rename of SpawnProjectil silently drops the second shot.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Clears Attack after 3 s in total; until then FixedUpdate does not chase and Attacking does
    /// not fire.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// A coroutine started while i is 0 waits 1 s and sets 1, waits 1 s and sets 2, then waits 2 s
    /// and sets 0. One started while i is 1 or 2 finishes immediately. Because FixedUpdate starts
    /// one every step, many started during the same i = 0 period run together and each writes i on
    /// its own schedule.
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
    /// Each collider has one tag, so at most one branch runs per contact. Damage comes before
    /// CheckHP so the check sees the new HP.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {

        // Gatling hits use EnemyKnockBack, which holds for 0.3 s, and put particles at the bullet.
        // All other tags use EnemyOnKnockBack, which holds for 0.1 s, and put particles at
        // PointImpact.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

    }

    /// <summary>
    /// Level 5 example: 10.5 damage takes 127 HP to 116.5, a target ratio of about 0.917.
    /// </summary>
    public void DownHP() {
        actualHP -= PLDamage ;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Grenade and Splash subtract fixed amounts regardless of player level.
    /// </summary>
    public void DownHPG()
    {
        float Max = 12;
        actualHP -= Max;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        float Max = 9;
        actualHP -= Max;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// PLDamage plus a fixed bonus; at level 5 BulletB deals 13.5, BulletC 12.5, BulletD 13.5 and
    /// BulletE 16.5.
    /// </summary>
    public void DownHPb()
    {
        float Max = 3;
        actualHP -= PLDamage + Max;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        float Max = 2;
        actualHP -= PLDamage + Max;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        float Max = 3;
        actualHP -= PLDamage + Max;
        RefreshHP(actualHP / MaxHP);
    }


    public void DownHPe()
    {
        float Max = 6;
        actualHP -= PLDamage + Max;
        RefreshHP(actualHP / MaxHP);
    }


    /// <summary>
    /// Runs before the clamp in EnemyHPController, so negative HP still triggers defeat. Defeat is
    /// scheduled 0.1 s later; a surviving hit plays the damage clip instead.
    /// </summary>
    public void CheckHP() {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
        }
        else  {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    ////////////////////////////////////BARRA DE HP DEL ENEMIGO////////////////////////////

    public void RefreshHP(float healthPercentage)
    {
        // Stores the target only; the visible fill changes in EnemyHPController.
        actualState = healthPercentage;
    }

    private void EnemyHPController()
    {
        // At speed 100 with a 0.02 s step, one call may move the fill by 2, which covers the full
        // 0..1 range, so the bar jumps to the target in a single step.
        if (EnemyHPBarr.fillAmount != actualState) { EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed); }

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
    /// Unity destroys the object only after the current frame's updates, so the spawns and rewards
    /// below still run.
    /// </summary>
    public void EnemyDefeat() {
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
        // Experience and score are static PlayerScript fields shared by the whole game.
        PlayerScript.PlayerExp += 20f;
        PlayerScript.Score += 36f;
    }

    /// <summary>
    /// Example: level 10 gives PLDamage 20.5 and MaxHP 21 × 6 + 50 = 176. Level 25 gives 50.5 and
    /// 51 × 2 + 50 = 152.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 2.0f + 1f - 0.5f;

        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 7 + (50);
        }
        else if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 6 + (50);
        }
        else if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 5 + (50);
        }
        else if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + (50);
        }
        else if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + (50);
        }

    }

    ////////////////////////Salir del knockback que le causa la bala/////////////////////////

    IEnumerator OutOfKnockBack()
    {
        // Both flags are set before StartCoroutine returns, so the remaining checks in the same
        // trigger call already see them. Overlapping hits each run their own copy of these timers.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }
    ///////////////cambio de color cuando es impactado!/////////////

    IEnumerator ChangeColorEnemy()
    {
        // Tints the sprite yellowish for 0.1 s, then makes it partially transparent for 0.1 s,
        // then restores opaque white.
        Color colorimpact = new Color(1, 1, 0.6666667f, 1);
        spriteRenderer.color = colorimpact;
        yield return new WaitForSeconds(0.1f);
        Color colortrasparente = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = colortrasparente;
        yield return new WaitForSeconds(0.1f);
        Color color2 = new Color(1, 1, 1, 1);
        spriteRenderer.color = color2;
    }

    /// <summary>
    /// Editor-only wire circles for four of the ranges; rangeShoot is not drawn.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);

    }

  


}
