/*
 * Drives a 2D enemy that pursues the Player-tagged object, shoots two-projectile volleys within
 * rangeAttack, takes damage from tagged projectiles and, at zero HP, is destroyed with optional
 * orb and recovery drops. Start scales MaxHP from PlayerScript.PlayerLevel before filling the HP
 * bar. Each physics tick, FixedUpdate animates the bar, moves toward the player, updates OnRange
 * and facing and then calls Attacking. Hits flow through OnTriggerEnter2D into a damage method,
 * CheckHP and the knockback and flash coroutines. faceLeft and enemyDefeated are static and so
 * shared by all instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E013V3EScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP;
    public float MaxHP;

    /// <summary>
    /// Cycled by RandomizeDrop; EnemyDefeat spawns the orb only when it is 2.
    /// </summary>
    int i;

    /// <summary>
    /// Must equal exactly 1 for EnemyDefeat to spawn the recovery drop.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    /// <summary>
    /// One static flag for all instances; each FixedUpdate overwrites it.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;
    /// <summary>
    /// Set when a volley starts and cleared 3 s later by CanAttack; while true, the chase and new
    /// volleys are blocked.
    /// </summary>
    public bool Attack;

    public float enemySpeed = 4.5f;

    public static bool enemyDefeated;
    /// <summary>
    /// Short 0.1 s knockback window: stops the chase and gates all non-Gatling hits.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// Longer 0.3 s window that gates only Gatling hits.
    /// </summary>
    public bool EnemyKnockBack;
    public bool CanMove;

    public float rangeVision = 6;
    public float rangeClose = 1;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    float inicialSpeed = 2;
    /// <summary>
    /// Maximum HP bar fill change per second used by EnemyHPController.
    /// </summary>
    float speed = 100;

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

    private Transform colPos;

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Fill fraction the HP bar is moving toward; RefreshHP sets it.
    /// </summary>
    float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // Global Physics2D setting: layers 9 and 10 stop colliding scene-wide.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        PLD = PlayerScript.PlayerLevel;
        // Fills MaxHP and PLDamage, which the next line and every damage method depend on.
        EnemyMaxHP();

        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // Throws if no object is tagged Player.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;

        RefreshHP(actualHP / MaxHP);
    }
    void FixedUpdate()
    {

        animator.SetBool("Move", true);

        // Displays MaxHP rather than current HP.
        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        CanvasE.transform.position = (new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1));
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // After this, enemySpeed is 0 during knockback and 4.5 otherwise.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 4.5f;
        }

        // Pursuit runs within rangePersecution when not in knockback, not attacking and ToEvent is
        // 0. Speed is then 4.5, so at a 0.02 s step each move is 0.09 units, and MoveTowards stops
        // at the player rather than passing it.
        if (playerPos <= rangePersecution
            && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 4.5f;
        }

        // The third branch matters when ToEvent is nonzero: OnRange is cleared only inside
        // rangeClose and otherwise stays as it was. A distance exactly equal to rangeAttack also
        // falls through to it.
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

        //Dependiendo de donde este el jugador con respecto al objeto este girara
        if (player.position.x < transform.position.x)
        {
            // A negative x scale mirrors the sprite; equal x positions leave the facing unchanged.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;

            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1, 1f);
            faceLeft = false;

            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        Attacking();
        // Started each tick; only a run that begins while i is 0 advances the cycle.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }
    void Attacking()
    {

        // The first projectile spawns immediately and the second comes from the delayed
        // SpawnProjectil. With the 3 s CanAttack, a player who stays in range receives two shots
        // every 3 s.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The call is resolved by name string at runtime.
            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());
        }
    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        // FixedUpdate's movement checks Attack, not CanMove.
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// Full cycle takes 4 s: 1 s at 0, 1 s at 1, then 2 s at 2 before resetting, which gives the
    /// orb drop its window.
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
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Only Gatling bullets check EnemyKnockBack and spawn particles at the bullet's position;
        // the others check EnemyOnKnockBack and use PointImpact.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;

            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            // Damage is applied before CheckHP so the defeat test sees the reduced HP.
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
            // Grenade and Splash damage is fixed at 40 and 30 and does not scale with PLDamage.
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

        if (col.tag == "Player")
        {
            var PHGD = PlayerScript.OnHG;
        }
    }
    /// <summary>
    /// actualHP may go negative here, and RefreshHP receives a negative fraction. EnemyHPController
    /// clamps HP to 0 on the next tick.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 40;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 30;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        // Example at level 10: PLDamage 20.5 plus 12 is 32.5, so a 108 HP enemy goes to 75.5, a
        // fraction near 0.70.
        actualHP -= (PLDamage + 12);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= (PLDamage + 10);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= (PLDamage + 9);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= (PLDamage + 7);
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // The killing hit schedules EnemyDefeat after 0.1 s instead of playing the damage
            // sound.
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
        // Time.deltaTime here equals the fixed step, so at 0.02 s the allowed step is 2, and any
        // change within 0–1 finishes in one call.
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Clamps HP into 0..MaxHP after the bar has been updated.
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
    /// Because Destroy is deferred to the end of the frame, the particles, drops and PlayerScript
    /// rewards below are still applied.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        //se crea prefabs y se mete en instantiate
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 18;
        PlayerScript.Score = PlayerScript.Score + 22;
    }

    /// <summary>
    /// PLDamage = 2×level + 0.5. MaxHP = 3×(PLDamage+0.5) plus 50, 45, 40, 35 or 30 for levels 5 to
    /// 25, so level 15 gives 30.5 and 31×3+40 = 133. Other levels leave MaxHP untouched.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = ((PLD * 2) + 1) - 0.5f;


        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 50;
        }

        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 45;
        }

        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 40;
        }

        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 35;
        }

        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 30;
        }

    }

    /// <summary>
    /// Sets both gates, clears the short one after 0.1 s and the long one 0.2 s after that.
    /// Overlapping runs from separate hits may clear each other's flags early.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.100f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.200f);
        EnemyKnockBack = false;
    }
    /// <summary>
    /// Two-step hit flash totalling 0.2 s, ending on opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color ColorHit = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = ColorHit;
        yield return new WaitForSeconds(0.100f);
        Color ColorOn = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = ColorOn;
        yield return new WaitForSeconds(0.100f);
        Color ColorOff = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = ColorOff;
    }
    private void OnDrawGizmos()
    {
        // Only rangeVision, rangeClose and rangeAttack are drawn; the chase limit rangePersecution
        // is not.
        Gizmos.color = Color.green;

        //Rango de vision del npc
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        //Rango de distancia al acercarse para preparar su ataque
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        //Rango de ataque cuando esta a la distancia necesaria el npc
        Gizmos.DrawWireSphere(transform.position, rangeAttack);

    }
}
