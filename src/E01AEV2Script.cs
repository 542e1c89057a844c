/*
 * Controls one 2D enemy that follows the object tagged "Player", shoots two projectiles per attack
 * when near, takes fixed damage from each "BulletGatlingun" trigger and despawns with particles,
 * possible drops and experience once HP reaches zero. Start sizes MaxHP and per-hit damage from
 * PlayerScript.PlayerLevel. FixedUpdate then refreshes the HP canvas, moves toward the player,
 * decides OnRange, flips to face the player and tries to attack. Coroutines time the attack
 * lockout, the knockback window, the hit flash and the orb-drop counter i, and all movement and
 * attacks pause while PlayerScript.ToEvent is not 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E01AEV2Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// Overwritten in Start by EnemyMaxHP, so the default of 7 is never used in play.
    /// </summary>
    public float MaxHP = 7f;
    public float enemySpeed = 2.5f;
    public float rangeVision = 5.0f;
    public float rangeClose = 1.0f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 3.5f;
    public float actualHP;

    /// <summary>
    /// Cycled 0, 1, 2, 0 by RandomizeDrop; an orb drops only if EnemyDefeat runs while it is 2.
    /// </summary>
    int i;
    /// <summary>
    /// Only the value 1 makes EnemyDefeat spawn the recovery pickup.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;

    /// <summary>
    /// Static, so every instance writes the same flag and its value follows whichever enemy updated
    /// last.
    /// </summary>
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

    private Transform colPos;

    public float PLD;
    /// <summary>
    /// Damage subtracted per counted bullet hit.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    private float speed = 100.0f;

    public Transform CanvasPos;
    public GameObject CanvasE;
    void Start()
    {
        // This layer rule is global to the physics engine, not limited to this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x,transform.position.y);
        // Static, so any new instance resets the flag for all of them.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, (Time.deltaTime) * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // Distance in world units, despite the field's name.
        playerPos = Vector2.Distance(player.transform.position, rb2D.position);

        //DISTANCIA
        if (EnemyOnKnockBack == true) {
            enemySpeed = 0;
        } else if(!EnemyOnKnockBack) {
            enemySpeed = 2.5f;
        }
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0) {
            Vector2 target = new Vector2(player.transform.position.x, player.transform.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos); 
        }
        //-------------------------------------------------
        if (playerPos <= rangeClose) {
            enemySpeed = 0f;
        } else {
            enemySpeed = 2.5f;
        }

        //SHOOTING
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0) {
            OnRange = true;
        } else if (playerPos > rangeAttack) {
            OnRange = false;
        } else if (playerPos < rangeClose) {
            OnRange = false;
        }
        //------------------------------------------------------

        //VOLTEO
        if (player.transform.position.x < transform.position.x) {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        } else if (player.transform.position.x > transform.position.x) {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }
        //----------------------------------------------

        Attacking();
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
          
    }

    void Attacking() {
        
        // Attack stays true for 3 s through CanAttack, which both spaces volleys and stops the
        // chase during that time.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0) {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke resolves the method by its name string, so a rename silently drops the second
            // shot.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine (CanAttack());
        }
    }

    void SpawnProjectil() {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    IEnumerator CanAttack() {
        yield return new WaitForSeconds(0.5f); 
        CanMove = true;
        yield return new WaitForSeconds(2.5f); 
        Attack = false;
    }

    /// <summary>
    /// A coroutine that finds i at 0 sets it to 1 after one second, 2 after another and 0 two
    /// seconds later; the inner ifs always pass since i was just set.
    /// </summary>
    IEnumerator RandomizeDrop() {

        if(i == 0) {
        yield return new WaitForSeconds(1f); 
        i = 1;
        if (i == 1) {
            yield return new WaitForSeconds(1f);
            i = 2;
            if (i == 2) {
                yield return new WaitForSeconds(2f);
                i = 0;
            }
        }

        }
    }

    void OnTriggerEnter2D(Collider2D col) {
    // The test means EnemyKnockBack is false; each counted hit sets it for 0.3 s, so a burst of
    // bullets deals at most one hit per 0.3 s.
    if (col.tag == "BulletGatlingun" && !EnemyKnockBack==true) {  
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation); 
            //COMPROVACION VIDA
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            //=================
        } 
     }  

    /// <summary>
    /// actualHP can go below zero here; EnemyHPController clamps it on the next physics step.
    /// </summary>
    public void DownHP() {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Zero HP schedules EnemyDefeat 0.1 s later, inside the knockback window, so no second bullet
    /// reschedules it; otherwise the damage sound plays.
    /// </summary>
    public void CheckHP() {
        enemyDefeated = false;
        if (actualHP <= 0) {
            Invoke("EnemyDefeat", 0.1f);
        } else {
        audioSource.clip = soundDamage;
        audioSource.Play();
        }
    }
    public void RefreshHP(float healthPercentage)
    {
       actualState = healthPercentage;
        
    }
    /// <summary>
    /// The fill step is speed × time step, 100 × 0.02 = 2 at a 0.02 s step, so the bar snaps to
    /// actualState in one call.
    /// </summary>
    void EnemyHPController() 
    {
        if (EnemyHPBarr.fillAmount != actualState) {
       
       EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, (Time.deltaTime) * speed);

        }

        if (actualHP >= MaxHP) {
            actualHP = MaxHP;
        }
        if (actualHP < 0) {
            actualHP = 0;
        }
    }
    /// <summary>
    /// Rewards 15 LevelExp and 12 LevelPoints to static PlayerScript counters; the spawns still run
    /// because Destroy is deferred to the end of the frame.
    /// </summary>
    public void EnemyDefeat() {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation); 
        if (i == 2) {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);  
        }
        if (DropRecovery == 1) {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);  
        }
        PlayerScript.LevelExp += 15;
        PlayerScript.LevelPoints += 12;
    }

    /// <summary>
    /// Example at level 10: PLDamage 20.5 and MaxHP 21 × 9 + 1 = 190, so 10 hits defeat the enemy.
    /// Any level below 5, including 0, uses factor 15.
    /// </summary>
    private void EnemyMaxHP() {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2f + 1);
        PLDamage -= 0.5f;

        if (PlayerScript.PlayerLevel < 5) {
            MaxHP = (PLDamage + 0.5f) * 15f + 1;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel< 10 ) {
            MaxHP = (PLDamage + 0.5f) * 10f + 1;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15 ) {
            MaxHP = (PLDamage + 0.5f) * 9f + 1;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20 ) {
            MaxHP = (PLDamage + 0.5f) * 7f + 1;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25 ) {
            MaxHP = (PLDamage + 0.5f) * 5f + 1;
        }
        if (PlayerScript.PlayerLevel >= 25 ) {
            MaxHP = (PLDamage + 0.5f) * 2f + 1;
        }    
    }

    /// <summary>
    /// Chase stops for 0.1 s; new hits are refused for 0.3 s.
    /// </summary>
    IEnumerator OutOfKnockBack() {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f); 
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f); 
        EnemyKnockBack = false;
    }

    /// <summary>
    /// Flash lasts 0.2 s, shorter than the 0.3 s hit lockout, so flashes from counted hits never
    /// overlap.
    /// </summary>
    IEnumerator ChangeColorEnemy() {
        Color colorAmarillo = new Color(1, 1, (170f / 255f), 1);
        spriteRenderer.color = colorAmarillo;
        yield return new WaitForSeconds(0.1f);
        Color colorAmarillo2 = new Color(1, 1, 1, (180f / 255f));
        spriteRenderer.color = colorAmarillo2;
        yield return new WaitForSeconds(0.1f);
        Color colorAmarillo3 = new Color(1, 1, 1, 1);
        spriteRenderer.color = colorAmarillo3;
    }
        void OnDrawGizmos(){
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, rangeVision);
            Gizmos.DrawWireSphere(transform.position, rangeClose);
            Gizmos.DrawWireSphere(transform.position, rangeAttack);
            Gizmos.DrawWireSphere(transform.position, rangePersecution);
        }
}
