/*
 * Drives a ranged enemy that counts itself on the field, chases, pauses to shoot and tracks a
 * health bar. Start adds one to StageTimeScript.NoEnemiesOnField, and EnemyDefeat subtracts it.
 * Each physics step, inside rangeVision it moves toward a point one unit left of the player while
 * CanMove is set. Within rangeAttack it sets OnRange, which Attacking reads on the same step to
 * shoot. A shot freezes movement for 0.5 s and re-arms after 3 s in total. Hits do fixed damage
 * per weapon tag, and MaxHP comes from a table keyed on exact player levels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E013V3AScript : MonoBehaviour
{
    /// <summary>
    /// Always replaced in Start by the EnemyMaxHP table, so 175 is never used as health.
    /// </summary>
    public float MaxHP = 175f;
    public float enemySpeed = 2.5f;
    /// <summary>
    /// Decremented once per physics step while EnemySpeedPurchased and ItemFSelected are both 1.
    /// enemySpeed itself is never read from this field.
    /// </summary>
    public float standardSpeed = 2.5f;
    public float rangeVision = 6.0f;
    public float rangeClose = 1.0f;
    public float rangeShoot = 1.0f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 3.5f;

    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    private float inicialSpeed = 2.0F;

    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP;
    public float DropRecovery;
    public float[] RandomDrop;

    /// <summary>
    /// Drop phase cycled by RandomizeDrop. An orb drops only if death comes while it is 2.
    /// </summary>
    private int i = 0;

    private float speed = 100f;
    public float playerPos;

    /// <summary>
    /// Static and shared by all instances of this class. The last instance to run FixedUpdate sets
    /// it.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack = false;

    public static bool enemyDefeated;

    public bool EnemyOnKnockBack;

    public bool EnemyKnockBack;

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
    /// EnemyPos is stamped where the last shot was fired. EnemyPosMove is stamped at the end of
    /// every step. While they differ, EnemyOnMove is set to 1.
    /// </summary>
    public Vector2 EnemyPos;
    public Vector2 EnemyPosMove;
    public float EnemyOnMove;
    public float EnemyOnMovefloat;
    /// <summary>
    /// Set true in Start, cleared by an attack and set true again by CanAttack.
    /// </summary>
    public bool CanMove;
    private Transform colPos;
    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    private void Start()
    {
        // Matched by the decrement in EnemyDefeat. An enemy destroyed by other means never gives
        // its count back.
        StageTimeScript.NoEnemiesOnField += 1;

        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        //ignorar colisiones entre Layer 9 y Layer 10
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // MaxHP has just been set by EnemyMaxHP, so health starts full against the level table
        // value.
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        CanMove = true;

        // A Player-tagged object must exist at Start, or .transform on the null result throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        //barra
        actualState = EnemyHPBarr.fillAmount;

        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        // A ratio of 1 at spawn equals the target RefreshHP stored, so the bar starts full.
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);

        


    }


    /// <summary>
    /// One step does the following in order: health bar and canvas, distance, speed, chase, range
    /// flag, facing, walk animation, then the attack attempt.
    /// </summary>
    private void FixedUpdate()
    {
        // The second and third branches subtract zero, so only the first changes anything.
        if (GameStatusScript.EnemySpeedPurchased == 1f && GameStatusScript.ItemFSelected == 1f)
        {
            standardSpeed--;
        }
        else if (GameStatusScript.EnemySpeedPurchased == 1f && GameStatusScript.ItemFSelected == 0f)
        {
            standardSpeed -= 0f;
        }
        else if(GameStatusScript.EnemySpeedPurchased == 0f)
        {
            standardSpeed -= 0f;
        }
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        playerPos = Vector2.Distance(player.position, rb2D.position);
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Speed is 0 during the 0.1 s knockback window. Otherwise it is 1.5 when
        // EnemySpeedPurchased is 1 and 2.5 when it is not.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            if (GameStatusScript.EnemySpeedPurchased == 1f)
            {
                enemySpeed = 1.5f;
            }
            else { enemySpeed = 2.5f; }
            
        }

        //Persecucion
        if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove == true)
        {
            // The chase targets one unit to the player's left rather than the player itself. It
            // stops while CanMove is false during an attack pause.
            Vector2 PlayerPos = new Vector2(player.position.x - 1f, player.position.y);
            Vector2 Movimiento = Vector2.MoveTowards(rb2D.position, PlayerPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(Movimiento);
            if (CanMove == true)
            {
            }


        }

        //Estar en rango de ataque y Atacar
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // OnRange is read later this same step by Attacking.
            OnRange = true;
        }

        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }

        //Parar cuando se acerca al Player
        else if (playerPos < rangeClose)
        {
            // Trace: this branch runs only when the first test failed and the distance is not
            // above rangeAttack. That means ToEvent is non-zero or the distance equals
            // rangeAttack. With defaults 1 and 2.5 it needs ToEvent set and a distance below 1.
            OnRange = false;
            animator.SetBool("E014CMove", false);
        }

        //sentido de rotacion
        if (player.position.x < transform.position.x)
        {
            // Scale x of 1 faces left and -1 faces right, and the canvas x sign follows. Equal x
            // positions keep the last facing.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2F, 0.2F, 1f);

        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2F, 0.2F, 1f);

        }

        //caminando
        if(EnemyPosMove != EnemyPos)
        {
            // Set back to 0 only in Attacking.
            EnemyOnMove = 1; 
        }
        
        if (EnemyOnMove == 1)
        {
            animator.SetBool("E014CMove", true);
        }
        else { animator.SetBool("E014CMove", false); }

        // One of these two checks always runs, so the EnemyOnMove result above is always
        // overwritten. The walk bool ends up as CanMove, then turned off by the two distance
        // checks below.
        if(CanMove == true)
        {
            animator.SetBool("E014CMove", true);
            

        }
        if (CanMove == false)
        {
            animator.SetBool("E014CMove", false);
        }

        //parar caminar al estar cerca
        if (playerPos <= rangeClose)
        {
            // The net walk animation is on only when CanMove is set and rangeClose < distance <
            // rangeVision.
            animator.SetBool("E014CMove", false);
        }
        if (playerPos >= rangeVision)
        {
            animator.SetBool("E014CMove", false);
        }

        //metodo de barra
        EnemyHPController();

        //codigo drop y ataque
        StartCoroutine(RandomizeDrop());
        // Called every step; Attacking filters on OnRange, Attack and ToEvent itself. The call
        // comes after the chase, so a shot made this step does not stop this step's move.
        Attacking();

        // Stamped after the attack, so the next step compares this position with EnemyPos.
        EnemyPosMove = new Vector2(transform.position.x, transform.position.y);
        EnemyOnMovefloat = (EnemyOnMove);
            
    }

    /// <summary>
    /// A shot sets Attack and clears CanMove and the walk state. It then spawns one projectile and
    /// records EnemyPos before starting the cooldown.
    /// </summary>
    private void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;

            EnemyOnMove = 0;
            animator.SetBool("E014CMove", false);
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            EnemyPos = transform.position;

            StartCoroutine(CanAttack());

        }




    }

    /// <summary>
    /// Movement returns after 0.5 s. Attack clears 2.5 s later, so shots are at least 3 s apart.
    /// </summary>
    IEnumerator CanAttack()
    {

        
        
        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);

        Attack = false;


    }

    /// <summary>
    /// Started every step, but only a call made while i is 0 does anything. It holds i at 0 for 1
    /// s, 1 for 1 s and 2 for 2 s.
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
    /// Each branch applies its damage, then CheckHP, knockback and the flash. Gatling hits are
    /// gated by the 0.3 s EnemyKnockBack window and spawn particles at the bullet. The rest are
    /// gated by the 0.1 s window and spawn at PointImpact.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        //BULLET GATLINGUN
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //BULLET A
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }



        //Bullet B
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //Bullet C
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //Bullet D
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //Bullet E
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //Grenade
        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        //Splash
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
            if (PlayerScript.OnHG != 0)
            {
            }
        }
    }
    /// <summary>
    /// Damage here is fixed, not level-scaled: Bullet and Gatling 23, B and C 25, D 34, E 42,
    /// Grenade 40, Splash 30. Example at level 20: MaxHP is 51, so two basic hits leave 5 and a
    /// third defeats.
    /// </summary>
    public void DownHP()
    {
        actualHP -= 23f;
        RefreshHP(actualHP / MaxHP);


    }

    public void DownHPG()
    {
        actualHP -= 40f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 30f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP -= 25f;
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPc()
    {
        actualHP -= 25f;
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPd()
    {
        actualHP -= 34f;
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPe()
    {
        actualHP -= 42f;
        RefreshHP(actualHP / MaxHP);

    }

    /// <summary>
    /// Zero or below schedules EnemyDefeat after 0.1 s. Otherwise the damage clip plays.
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
    /// Called twice per FixedUpdate, so the bar may move twice per step. actualHP is then clamped
    /// into [0, MaxHP].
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
    /// Destroy takes effect at the end of the frame, so the particles, drops and rewards below
    /// still happen.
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


        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 18f;
        PlayerScript.Score += 22;
        // Releases the slot this enemy claimed in Start.
        StageTimeScript.NoEnemiesOnField -= 1;

    }

    /// <summary>
    /// Only exact levels 5, 10, 15, 20 and 25 change the value. Any other level, such as 7 or 30,
    /// gets 38. At 38 HP two basic hits (46) are enough to defeat it.
    /// </summary>
    void EnemyMaxHP()
    {


        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 38;
        }
        else if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 43;
        }
        else if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 46;
        }
        else if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 51;
        }
        else if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 56;
        }
        else { MaxHP = 38; }

    }


    /// <summary>
    /// The movement and normal-hit gate stays on for 0.1 s. The Gatling gate stays on for 0.3 s.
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
    /// A yellow tint for 0.1 s, then white at alpha 180 for 0.1 s, then opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color32 HitC = new Color32(255, 255, 170, 255);
        spriteRenderer.color = HitC;
        yield return new WaitForSeconds(0.1f);
        Color32 InvulC = new Color32(255, 255, 255, 180);

        spriteRenderer.color = InvulC;
        yield return new WaitForSeconds(0.1f);

        Color32 NormC = new Color32(255, 255, 255, 255);

        spriteRenderer.color = NormC;

    }

    /// <summary>
    /// Draws only the vision, close and attack circles in the editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
