/*
 * Runs one enemy that shoots projectiles at a player on its left, takes damage from bullet
 * triggers and, when its health runs out, spawns effects and drops and grants experience. Start
 * sizes health and per-hit damage from the player's level through EnemyMaxHP. Each FixedUpdate
 * then measures the player distance, fires when allowed, updates the facing flag and the health
 * bar, and rerolls the drop values. A hit goes through OnTriggerEnter2D to DownHP, which lowers
 * actualHP and passes the new fraction to RefreshHP. CheckHP then either plays the damage sound or
 * schedules EnemyDefeat, which reads the counter i and the random test value to choose drops.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class E06B1V2Script : MonoBehaviour
{
    //Variables de alcance:
    private float inicialSpeed = 2;
    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    private float speed = 100;
    public SpriteRenderer spriteRenderer;
    //Variables anim:
    public Animator animator;
    //Variables 2d - colaider:
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    //Variable para seguir al player en el FixedUpdate:
    private Transform player;
    /// <summary>
    /// Cycle counter for RandomizeDrop, moving from 0 to 1 to 2 and back to 0; EnemyDefeat spawns
    /// the orb only while it is 2.
    /// </summary>
    private int i = 0;
    //Drop De Recuperación
    public float DropRecovery;
    /// <summary>
    /// Only its length is read: test is a random index into it, so with four entries the recovery
    /// drop has a 1 in 4 chance.
    /// </summary>
    public float[] RandomDrop;
    //Variables para saber donde esta el jugador:
    public float playerPos;
    /// <summary>
    /// Static, so every instance of this class writes the same flag and the last one to run
    /// FixedUpdate sets the value.
    /// </summary>
    public static bool faceLeft;
    //Variables para saber si el enemigo esta en rango para atacar:
    public bool OnRange;
    public bool Attack = false;
    //Variables para la barra de vida:
    public float actualHP;
    public float MaxHP;
    public Transform EnDefPartic, PointImpact, SpawnOrbe;
    public Transform ProjectilSpawn, SpawnDropRecovery;
    //GameObjects para Prefabs:
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;
    //Variables para saber si el enemigo fue derrotado:
    public static bool enemyDefeated;
    /// <summary>
    /// EnemyOnKnockBack blocks new hits for 0.1 s after one lands; EnemyKnockBack stays true 0.2 s
    /// longer. OutOfKnockBack sets and clears both.
    /// </summary>
    public bool EnemyOnKnockBack, EnemyKnockBack;
    //Variables para saber el sonido:
    public AudioSource audioSource;
    public AudioClip soundDamage;
    //Variables para saber donde impacta el player:
    private Transform colPos;
    public float PLD;
    /// <summary>
    /// Damage taken per bullet hit, equal to twice the player level minus 0.5; set once in
    /// EnemyMaxHP.
    /// </summary>
    public float PLDamage;
    //Variables para la barra de vida del enemigo:
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    /// <summary>
    /// Holds the last random index picked in FixedUpdate; EnemyDefeat spawns the recovery drop when
    /// it equals 1.
    /// </summary>
    public float test;

    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // EnemyMaxHP must run before actualHP is set, because it supplies MaxHP and PLDamage; the
        // bar target then starts at 1, a full fraction.
        EnemyMaxHP();
        Physics2D.IgnoreLayerCollision(9,10,true);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2 (transform.position.x,transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        // Needs an object tagged Player in the scene at start, since FixedUpdate reads its
        // position every step.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position,rb2D.position);
        // Fires only at a player on its left. Attack stays true for 2 s after each shot, so at most
        // one projectile leaves every 2 s.
        if(playerPos < rangeAttack && Attack == false && PlayerScript.ToEvent == 0 && player.position.x < transform.position.x)
        {
            Attacking();
        }

        // At equal x neither branch runs and the flag keeps its last value.
        if(player.position.x < transform.position.x)
        {
            faceLeft = true;
        }
        else if(player.position.x > transform.position.x)
        {
            faceLeft = false;
        }
        // Each fixed step starts two RandomizeDrop coroutines; copies started while i is not 0 end
        // at once.
        StartCoroutine(RandomizeDrop());
        animator.SetBool("Move",true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x,CanvasPos.position.y+1f);
        StartCoroutine(RandomizeDrop());
        // Integer Random.Range excludes its upper bound, so with n entries the index runs from 0
        // to n-1, picked anew every fixed step.
        int DropAux = Random.Range(0,RandomDrop.Length);
        test = DropAux;
    }

    void Attacking()
    {
        Attack = true;
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }

    /// <summary>
    /// A copy that finds i at 0 sets it to 1 after 1 s, to 2 after another 1 s and back to 0 after
    /// 2 s more. The nested checks pass because each follows the assignment it tests.
    /// </summary>
    IEnumerator RandomizeDrop()
    { 
        if(i == 0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;
            if(i == 1)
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

    void OnTriggerEnter2D(Collider2D col) 
    {
        // Only bullets tagged BulletGatlingun count, and only outside the 0.1 s window after the
        // last hit, so two bullets inside that window deal one hit.
        if (col.tag == "BulletGatlingun" && EnemyOnKnockBack == false)
        {
            //Particulas:
            colPos = col.transform;
            Instantiate(HitParticlesPrefab,col.transform.position,col.transform.rotation);
            //Knockback:
            DownHP();
            // CheckHP must follow DownHP because it reads the lowered actualHP.
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    public void DownHP()
    {
        // Worked case: at player level 3 each hit removes 5.5 from a MaxHP of 152, so the enemy
        // falls on the 28th hit.
        actualHP = actualHP - PLDamage;
        // The fraction is taken before EnemyHPController clamps actualHP, so on the killing hit it
        // can go below 0.
        RefreshHP(actualHP/MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;
        if(actualHP <= 0)
        {
            // Defeat runs 0.1 s later through Invoke. The damage sound plays only for hits that
            // leave health above 0.
            Invoke("EnemyDefeat",0.1f);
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
            // MoveTowards steps by Time.deltaTime*100, so any step of 0.01 s or more covers the
            // whole 0 to 1 range and the bar reaches its target in one call.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime*speed); 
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

    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // The orb needs i to be 2 at this moment, the last 2 s of a RandomizeDrop cycle.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // The two level checks exclude each other: at level 25 or above a kill gives 25 experience
        // and 29 points, below 25 it gives 18 and 15.
        if (PlayerScript.PlayerLevel >= 25f)
        {
            PlayerScript.LevelExp = PlayerScript.LevelExp + (25f);
            PlayerScript.LevelPoints = PlayerScript.LevelPoints + (29f);
        }
        if (PlayerScript.PlayerLevel < 25f)
        {
            PlayerScript.LevelExp = PlayerScript.LevelExp + (18f);
            PlayerScript.LevelPoints = PlayerScript.LevelPoints + (15f);
        }
        if(GameStatusScript.OnStage == 1)
        {
            Stage0Script.E07InStage = 1;
        }
    }

    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Simplifies to 2 × level − 0.5, so PLDamage + 0.5 below is 2 × level, and MaxHP is that
        // times a bracket factor plus 2.
        PLDamage = 0.5f + (PLD*2)-1;
        // The brackets do not overlap, so one sets MaxHP; the factor falls from 25 to 12 as the
        // level rises. Level 10 gives PLDamage 19.5 and MaxHP 20 × 18 + 2 = 362, which takes 19
        // hits.
        if(PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 25 + 2;
        }
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage + 0.5f) * 20 + 2;
        }
        if(PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = (PLDamage + 0.5f) * 18 + 2;
        }
                if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (PLDamage + 0.5f) * 15 + 2;
        }
                if(PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = (PLDamage + 0.5f) * 14 + 2;
        }
                if(PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + 0.5f) * 12 + 2;
        }
    }

    /// <summary>
    /// Two-stage timer: bullets are ignored for the first 0.1 s, and EnemyKnockBack stays on for
    /// 0.3 s in total.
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
    /// Flashes the sprite through a tint and a partly transparent white, 0.1 s each, then back to
    /// opaque white.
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
    /// Draws the three radii in the editor; of them, the logic in this class reads only
    /// rangeAttack.
    /// </summary>
    void OnDrawGizmos() 
    {
        Gizmos.color = Color.green;
        //Dibuja la línea de rango de visión:
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        //Dibuja la línea de rango cercano:
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        //Dibuja la línea de rango de ataque:
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
