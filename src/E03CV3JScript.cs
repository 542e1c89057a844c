/*
 * Controls a level-scaled enemy that shoots at the player. Start computes HP from
 * PlayerScript.PlayerLevel, and FixedUpdate faces the player, fires when in range, and smooths the
 * health bar toward the stored HP fraction. OnTriggerEnter2D maps each hit tag to a damage method,
 * then CheckHP plays a hurt sound or delays EnemyDefeat by 0.1 s. Coroutines open brief
 * hit-immunity windows and cycle the counter i, which decides whether an orb drops; defeat adds
 * experience and score to static PlayerScript fields.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Same behaviour as E03CV3HScript, but with its own flags, so the two types do not share
/// cooldowns or hit windows.
/// </summary>
public class E03CV3JScript : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    private Transform player;

    /// <summary>
    /// Counter cycled 0, 1, 2, 0 by RandomizeDrop; an orb spawns on defeat only while it is 2.
    /// </summary>
    int i;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    /// <summary>
    /// FixedUpdate fires once the player is at or inside this many world units.
    /// </summary>
    public float rangeAttack = 2f;
    /// <summary>
    /// Overwritten by EnemyMaxHP only at player levels 5, 10, 15, 20 and 25; otherwise the
    /// inspector value stays.
    /// </summary>
    public float MaxHP = 25;
    private float inicialSpeed = 2;

    /// <summary>
    /// A recovery item drops on defeat only when this equals 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;

    /// <summary>
    /// faceLeft and enemyDefeated are static and shared by every instance; the attack cooldown and
    /// hit window flags belong to each enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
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
    public bool EnemyOnKnockBack; //Deactivate when entering Enemy for 0.1 seconds
    public bool EnemyKnockBack;

    public AudioSource audioSource; 
    public AudioClip soundDamage; 

    private Transform colPos;

    public float PLD;
    /// <summary>
    /// Damage taken from a plain bullet, computed as 2 × level + 0.5, for example 4.5 at level 2.
    /// </summary>
    public float PLDamage;
    private float speed = 100f; //Only use for te HP bar smoth

    public Image EnemyHPBarr; //Cambie Slider por Image ya que para vel barra, se usa image el fill amount...
    public Text EnemyMaxHPtext;
    /// <summary>
    /// The fill fraction the bar is heading toward, set by RefreshHP and approached in
    /// EnemyHPController.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    private void Start()
    {
        // Affects every object on layers 9 and 10 in the scene, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        PLD = PlayerScript.PlayerLevel;
        // Runs before actualHP is assigned so the starting HP uses the scaled MaxHP.
        EnemyMaxHP();
        actualHP = MaxHP;
        // Whatever Rigidbody2D the inspector held is replaced by this object's own.
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false; 
        Attack = false;
        // Throws if no object tagged Player exists yet, since FindGameObjectWithTag then returns
        // null.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // EnemyHp Stat and Condition Change
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // The earlier writes are overwritten, so the bar opens at actualHP / MaxHP, that is 1.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
        // Nothing between the two calls changes the player level, so the values come out the same.
        EnemyMaxHP();
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        // Runs each physics step, moving the bar and clamping HP.
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Attack belongs to this enemy, so only its own cooldown stops it firing.
        if (playerPos <= rangeAttack && !Attack && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }

        // The body is flipped by x scale: 1 faces left, -1 faces right, and an equal x keeps the
        // last facing. The static faceLeft ends up holding the last enemy of this type to update.
        if (player.position.x < transform.position.x) //FaceLeft
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            // The canvas is scaled with the same x sign as the body.
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x) //FaceRight
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        // One coroutine is started per physics step; each returns at once unless i is 0.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    private void Attacking()
    {
        // Raised before firing so later steps skip attacking until CanAttack lowers it 2 seconds
        // later.
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }
    IEnumerator CanAttack() {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }

    /// <summary>
    /// A run that starts at 0 sets i to 1 after 1 s, to 2 after 2 s, and back to 0 after 4 s; each
    /// nested check is true because i was just assigned.
    /// </summary>
    IEnumerator RandomizeDrop(){
        if( i == 0) {
            yield return new WaitForSeconds(1);
            i = 1;
            if(i == 1){
                yield return new WaitForSeconds(1);
                i = 2;
                if(i == 2){
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        } 
    }

    private void OnTriggerEnter2D(Collider2D col) //When is triggered by bullet or any tag...
    {
        // Since a collider carries a single tag, at most one branch fires. The gatling branch is
        // gated by the 0.3 s flag and spawns particles at the bullet; the rest are gated by the
        // 0.1 s flag and use PointImpact. HP is reduced before CheckHP reads it.
        if (col.tag == "BulletGatlingun" && !(this.EnemyKnockBack)) 
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());           
        }
        if (col.tag == "Bullet" && !EnemyOnKnockBack) 
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());           
        }
        if (col.tag == "BulletB" && !(this.EnemyOnKnockBack)) 
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);   
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());           
        }
        if (col.tag == "BulletC" && !(this.EnemyOnKnockBack)) 
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);    
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());           
        }
        if (col.tag == "BulletD" && !(this.EnemyOnKnockBack)) 
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);    
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());           
        }
        if (col.tag == "BulletE" && !(this.EnemyOnKnockBack)) 
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);    
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());           
        }
        if (col.tag == "Grenade" && !(this.EnemyOnKnockBack)) 
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());           
        }
        if (col.tag == "Splash" && !(this.EnemyOnKnockBack)) 
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());           
        }
    }

    public void DownHP()
    {
        this.actualHP -= PLDamage; //Valor del daño recivido por municion
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        // Fixed damage that does not depend on player level, like DownHPS.
        this.actualHP -= 35; //Valor del daño recivido por municion
        RefreshHP(actualHP / MaxHP);
    }
        public void DownHPS()
    {
        this.actualHP -= 28; //Valor del daño recivido por municion
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        // At level 5, this removes 10.5 + 15 = 25.5.
        this.actualHP -= PLDamage + 15; //Valor del daño recivido por municion
        RefreshHP(actualHP / MaxHP);
    }
        public void DownHPc()
    {
        this.actualHP -= PLDamage + 12; //Valor del daño recivido por municion
        RefreshHP(actualHP / MaxHP);
    }
        public void DownHPd()
    {
        this.actualHP -= PLDamage + 7; //Valor del daño recivido por municion
        RefreshHP(actualHP / MaxHP);
    }
        public void DownHPe()
    {
        this.actualHP -= PLDamage + 9; //Valor del daño recivido por municion
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;
        // HP may go below zero here; clamping happens only in EnemyHPController.
        if (actualHP <= 0)
        {
            // EnemyDefeat is called by its name string after 0.1 s, so a rename must update this
            // string.
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }

    }
    public void RefreshHP(float healthPercentage) //Refresh Enemy health bar
    {
        // Stores the target only; the bar itself is moved in EnemyHPController.
        this.actualState = healthPercentage;
    }
        
    private void EnemyHPController() //Refresh Enemy health bar
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // Each step moves at most deltaTime × 100, which is 2 with a 0.02 s step, so the 0–1
            // bar arrives in a single step.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // Clamps actualHP into 0..MaxHP, once per physics step rather than at the moment of the
        // hit.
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
        // Destroy is deferred until the frame ends, so the drops and rewards below still happen.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // Whether the orb drops depends on where i is in its cycle at the moment of defeat.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        } 
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        } 
        
        // Adds 26 experience and 20 score to static fields on PlayerScript.
        PlayerScript.PlayerExp += 26; 
        PlayerScript.Score += 20;
    }

    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel; 
        // Level 10: 10×2+1−0.5 = 20.5, so MaxHP = (20.5+0.5)×2+25 = 67; level 15 gives 30.5 and
        // 31×2+15 = 77.
        PLDamage = PLD*2 + 1 - 0.5f;
        // Exact-level checks only; levels between these leave MaxHP untouched.
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 25;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 25;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 15;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 15;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 5;
        }
    }

    private IEnumerator OutOfKnockBack() //Permite que puedan resivir daño
     {
        // Most bullet tags are blocked for 0.1 s, and the gatling bullet for 0.3 s, by the second
        // flag.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

     private IEnumerator ChangeColorEnemy() //Hace que parpadeen transparentes
     {
        // The hit flash runs pale yellow, then white at about 70% alpha, then opaque white,
        // lasting 0.2 s.
        Color c1 = new Color(1f, 1f, 0.6666667f);
        spriteRenderer.color = c1;
        yield return new WaitForSeconds(0.1f);
        Color c2 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = c2;
        yield return new WaitForSeconds(0.1f);
        Color c3 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = c3;
    }

    void OnDrawGizmos()
    {
        // Green wire circles for vision, close and attack range, shown only in the editor.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
