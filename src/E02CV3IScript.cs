/*
 * Every physics step, this enemy measures how far the object tagged Player is, moves toward a
 * point one unit to the player's left, flips to face it, chooses the run animation and shoots when
 * in range. Tagged projectiles entering its trigger cut health by a tag-dependent amount, then
 * start knockback and tint coroutines and either play a damage sound or schedule EnemyDefeat.
 * Damage methods only record a target fill fraction, which FixedUpdate then eases the bar toward
 * while clamping health. Start has to run first, since it sets MaxHP and PLDamage from the
 * player's level and finds the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

/// <summary>
/// Enemy that closes in on the player, fires one projectile per cooldown, flashes on hits and
/// grants drops, experience and score when its health reaches zero. Each enemy keeps its own
/// knockback and attack state; only the static faceLeft and enemyDefeated below are shared by
/// every instance of this class.
/// </summary>
public class E02CV3IScript : MonoBehaviour
{
    public float MaxHP = 175f;
    public float enemySpeed = 2.5f;
    public float rangeVision = 6f;
    /// <summary>
    /// Within this distance the enemy halts: speed is 0 and the run animation is forced off.
    /// </summary>
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    /// <summary>
    /// Below this distance OnRange becomes true, which enables Attacking.
    /// </summary>
    public float rangeAttack = 2.5f;
    public float rangePersecution = 3.5f;
    private float inicialSpeed = 2f;

    Transform player; 
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;

    /// <summary>
    /// The recovery drop spawns only when this is exactly 1; this class never assigns it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Drop phase that RandomizeDrop moves through 0, 1 and 2; the orb spawns at defeat only while
    /// it is 2.
    /// </summary>
    private int i = 0;

    public float playerPos;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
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

    /// <summary>
    /// EnemyPos is set at Start and at each shot. EnemyPosMove is the position from the end of the
    /// previous fixed step. When they differ, EnemyOnMove becomes 1 and stays 1 until the next
    /// shot.
    /// </summary>
    public Vector2 EnemyPos;
    public Vector2 EnemyPosMove;
    public float EnemyOnMove;
    public float EnemyOnMovefloat;
    Transform colPos;
    /// <summary>
    /// Bar easing rate: each step moves fillAmount by speed × step time, e.g. 100 × 0.02 = 2, more
    /// than the full 0–1 range, so the bar settles in one step.
    /// </summary>
    float speed = 100f;
    /// <summary>
    /// PLD is the player's level and PLDamage the base bullet damage; both are set in EnemyMaxHP.
    /// </summary>
    public float PLD, PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fill fraction target set by RefreshHP and approached by EnemyHPController.
    /// </summary>
    float actualState;
    
    public Transform CanvasPos;
    public GameObject CanvasE;

    // Start is called before the first frame update
    void Start()
    {    
        // Turns off collisions between layers 9 and 10 across the whole 2D physics scene, not just
        // for this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Has to come before actualHP is set, since it may change MaxHP and sets the PLDamage used
        // by the damage methods.
        EnemyMaxHP();
        // Health starts at MaxHP, the inspector value unless EnemyMaxHP rescaled it.
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning through Vector2 keeps x and y and sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false; 
        CanMove = true;
        Attack = false;

        // Requires an object tagged Player when Start runs; with none, reading transform on the
        // null result throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        EnemyPos = new Vector2(transform.position.x, transform.position.y);
        EnemyOnMove = 0;
    }

    void FixedUpdate()
    {   
        // Eases the bar and clamps health first, so damage from a trigger shows up on the
        // following step.
        EnemyHPController();
        // A distance, not a position: from the player's transform to this body's physics position.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if(EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if(!EnemyOnKnockBack)
        {
            enemySpeed = 2.5f;
        }

        // This check is the last write to enemySpeed, so the move below uses 0 within rangeClose
        // and 2.5 beyond it.
        if(playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        // SI EL JUGADOR SE ENCUENTRA EN EL RANGO DE LA VISIÓN DEL EMEMIGO
        if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove)
        {
            // EL ENEMIGO TIENE COMO OBJETIVO LA POSICIÓN DEL JUGADOR
            Vector2 target = new Vector2(player.position.x - 1f, player.position.y);

            // LA POSICION DEL ENEMIGO ES CAMBIADA POR LA DEL JUGADOR
            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            // MoveTowards stops at the target; at 2.5 units per second and a 0.02 s step, each
            // move is at most 0.05 units.
            rb2D.MovePosition(newPosition);
        }

        // Exactly rangeAttack, or anything within it while ToEvent is nonzero, falls to the last
        // branch. That branch clears OnRange only below rangeClose; otherwise OnRange keeps its
        // old value.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            //SI SE ENCUENTRA DENTRO DEL ALCANCE ATACAR
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)
        {
            OnRange = false;
            animator.SetBool("E014CMove", false);
            
        }
        //-------------------------------------------------

        // SI LA POSICIÓN DEL JUGADOR ES MENOR A LA DEL ENEMIGO
        if (player.position.x < transform.position.x)
        {
            // Player on the left gives normal scale and faceLeft true; if x positions are equal,
            // neither branch runs and facing is unchanged.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;

            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        // SI LA POSICIÓN DEL JUGADOR ES MAYOR A LA DEL ENEMIGO
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;

            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        //--------------- CORRER O NO ---------------------
        if (EnemyPosMove != EnemyPos) 
        {
            // After Start, only Attacking resets EnemyOnMove to 0.
            EnemyOnMove = 1;
        }

        // The animator writes below run in sequence and the last write wins. The flag ends false
        // within rangeClose or at rangeVision and beyond; otherwise it matches CanMove.
        if(EnemyOnMove == 1)
        {
            animator.SetBool("E014CMove", true);
        }
        else
        {
            animator.SetBool("E014CMove", false); 
        }

        if (CanMove)
        {
            animator.SetBool("E014CMove", true);  
        }
        else if (!CanMove)
        {
            animator.SetBool("E014CMove", false);
        }

        if(playerPos <= rangeClose)
        {
            animator.SetBool("E014CMove", false);
        }
        else if(playerPos >= rangeVision)
        {
            animator.SetBool("E014CMove", false);
        }

        // A coroutine is started every step; those that find i above 0 finish immediately.
        StartCoroutine(RandomizeDrop());

        Attacking();

        // End-of-step position, compared with EnemyPos on the next step.
        EnemyPosMove = new Vector2(transform.position.x, transform.position.y);
        EnemyOnMovefloat = EnemyOnMove;
    }

    /// <summary>
    /// Spawns the projectile at ProjectilSpawn's pose and stops movement. Because Attack stays set
    /// until CanAttack clears it, a player who stays in range is shot once every 3 seconds.
    /// </summary>
    void Attacking()
    {
        // SI EL JUGADOR SE ENCUENTRA EN EL RANGO DE ATAQUE Y EL ENEMIGO PUEDE ATACAR
        if (OnRange && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            EnemyOnMove = 0;
            animator.SetBool("E014CMove", false);
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        
            // Records the firing spot; leaving it later sets EnemyOnMove back to 1.
            EnemyPos = transform.position;
            StartCoroutine(CanAttack());
        }
    }

    IEnumerator CanAttack()
    {
        // Movement resumes 0.5 s after the shot; Attack clears another 2.5 s later, 3 s after the
        // shot.
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// A run that finds i at 0 waits 1 s and sets 1, waits 1 s and sets 2, then waits 2 s and sets
    /// 0. Many overlapping runs start in each zero phase, so i sits near 0 for one second, 1 for
    /// one second and 2 for two seconds, then repeats.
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
    /// A collider carries one tag, so at most one branch runs. Each branch lowers health, checks
    /// for defeat, then starts knockback and the tint.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {

        // Gatling rounds use the longer 0.3 s EnemyKnockBack gate, and their particles appear at
        // the bullet instead of at PointImpact.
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
        // Grenade and Splash deal a fixed 22 and 18, independent of the player's level.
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
    /// Health is lowered first, then the fraction goes to the bar; it can fall below 0 until
    /// EnemyHPController clamps. Example at level 10: PLDamage 20.5 and MaxHP 67, so one plain
    /// bullet leaves 46.5, about 0.69.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        float percentageConvert = actualHP / MaxHP;
        RefreshHP(percentageConvert);
    }
    public void DownHPG()
    {
        actualHP -= 22f;
        float percentageConvert = actualHP / MaxHP;
        RefreshHP(percentageConvert);
    }
    public void DownHPS()
    {
        actualHP -= 18f;
        float percentageConvert = actualHP / MaxHP;
        RefreshHP(percentageConvert);
    }
    public void DownHPb()
    {
        // Lettered bullets add a flat bonus to level damage: B +7, C +9, D +3, E +6. At level 1
        // (PLDamage 2.5) a BulletC deals 11.5.
        actualHP -= PLDamage + 7;
        float percentageConvert = actualHP / MaxHP;
        RefreshHP(percentageConvert);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 9;
        float percentageConvert = actualHP / MaxHP;
        RefreshHP(percentageConvert);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 3;
        float percentageConvert = actualHP / MaxHP;
        RefreshHP(percentageConvert);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 6;
        float percentageConvert = actualHP / MaxHP;
        RefreshHP(percentageConvert);
    }

    /// <summary>
    /// Health of 0 or less schedules EnemyDefeat 0.1 s later rather than destroying immediately;
    /// positive health plays the damage sound.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
        }
        else if (actualHP > 0)
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    
    /// <summary>
    /// Records only the target; EnemyHPController changes the bar.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Keeps health within 0..MaxHP, so actualHP can be negative between a hit and the next
        // fixed step.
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
    /// Destroy takes effect at the end of the frame, so the particles, drops and rewards below
    /// still run. Each call grants 35 experience and 40 score.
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
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 35f;
        PlayerScript.Score = PlayerScript.Score + 40f;
    }

    /// <summary>
    /// PLDamage is level × 2 + 0.5 for any level. Only levels 5, 10, 15, 20 and 25 rewrite MaxHP,
    /// to (PLDamage + 0.5) × 2 + 25, which is level × 4 + 27: 67 at level 10.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 2 + 1 - 0.5f;

        
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 25f;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 25f;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 25f;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 25f;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 25f;
        }
    }

    /// <summary>
    /// A hit opens two windows: EnemyOnKnockBack for 0.1 s blocks most bullets, and EnemyKnockBack
    /// for 0.3 s blocks gatling rounds.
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

    IEnumerator ChangeColorEnemy()
    {
        // Pale yellow (blue 170/255) for 0.1 s, then white at 180/255 alpha for 0.1 s, then opaque
        // white. The final step overrides the renderer's earlier color.
        Color newColor = new Color(255f/255, 255f/255, 170f/255, 255f/255);
        spriteRenderer.color = newColor;
        yield return new WaitForSeconds(0.1f);
        newColor = new Color(255f/255, 255f/255, 255f/255, 180f/255);
        spriteRenderer.color = newColor;
        yield return new WaitForSeconds(0.1f);
        newColor = new Color(255f/255, 255f/255, 255f/255, 255f/255);
        spriteRenderer.color = newColor;
    }

    // UTILIZA (SIEMPRE Y CUANDO EL SCRIPT TENGA ASIGNADO A UN OBJETO):
        // FORMA DE DIBUJAR LÍNEAS PARA UNA FORMA EN EL ESCENARIO PARA AYUDAR CON LA VISUALIZACIÓN 
        void OnDrawGizmos()
        {
            // Scene-view aid drawing green circles for the vision, close, attack and persecution
            // radii.
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, rangeVision);
            Gizmos.DrawWireSphere(transform.position, rangeClose);
            Gizmos.DrawWireSphere(transform.position, rangeAttack);
            Gizmos.DrawWireSphere(transform.position, rangePersecution);
        }
}
