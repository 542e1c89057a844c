/*
 * Controls one shooting enemy per physics step. It chases a point one unit left of the player
 * while the player is within rangeVision, and shoots when within rangeAttack, with CanAttack
 * restoring movement and the shot permission on a timer. Trigger contacts subtract a damage value
 * chosen by the collider tag. The new ratio goes through RefreshHP into actualState, which
 * EnemyHPController uses to move the on-screen bar. A lethal hit leads through CheckHP to
 * EnemyDefeat, which spawns particles and drops, adds experience and score, and balances the alive
 * count raised in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Statics here such as faceLeft and enemyDefeated are shared by every instance of this class.
/// Knockback, attack and CanMove flags belong to each enemy.
/// </summary>
public class E014CV3CScript : MonoBehaviour
{
    /// <summary>
    /// Set in Start from the object tagged Player. FindGameObjectWithTag returns null when none
    /// exists, and the .transform access then throws.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    /// <summary>
    /// Rewritten each physics step (0, 1.5 or 2.5), so a value set here lasts only until
    /// FixedUpdate first runs.
    /// </summary>
    public float enemySpeed = 2.5f;
    public float standardSpeed = 2.5f;
    public float rangeVision = 5;
    public float rangeClose = 1;
    public float rangeShoot = 1;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 3.5f;
    public Rigidbody2D rb2D;

    /// <summary>
    /// Equals MaxHP at start. EnemyHPController keeps it between 0 and MaxHP.
    /// </summary>
    public float actualHP;
    public float MaxHP;
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Phase of the cycle that RandomizeDrop drives from 0 to 1 to 2 and back. The orb spawns on
    /// defeat only at phase 2.
    /// </summary>
    int i;


    /// <summary>
    /// Holds the distance to the player, refreshed every physics step.
    /// </summary>
    public float playerPos;
    private float inicialSpeed = 2f;
    public Collider2D colaider;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    /// <summary>
    /// Fill speed of the HP bar. With a 0.02 s step, MoveTowards may move 2 per call, which exceeds
    /// the full 0..1 range, so the bar snaps to its target.
    /// </summary>
    float speed = 100;


    public static bool enemyDefeated;

    /// <summary>
    /// EnemyOnKnockBack lasts 0.1 s after a hit and stops the chase. EnemyKnockBack lasts 0.3 s and
    /// is the only flag checked for gatling rounds.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    /// <summary>
    /// False for 0.5 s after each shot, then restored by CanAttack.
    /// </summary>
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
    /// EnemyPos is saved when firing, and EnemyPosMove at the end of each step. Any difference sets
    /// EnemyOnMove to 1.
    /// </summary>
    public Vector2 EnemyPos;
    public Vector2 EnemyPosMove;

    public float EnemyOnMove;
    public float EnemyOnMovefloat;



    private Transform colPos;


    public float PLD;
    public float PLDamage;

    public UnityEngine.UI.Image EnemyHPBarr;
    public UnityEngine.UI.Text EnemyMaxHPtext;
    /// <summary>
    /// Target bar fill written by RefreshHP and approached by EnemyHPController.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;


    private void Start()
    {
        

        // Paired with the decrement in EnemyDefeat.
        StageTimeScript.NoEnemiesOnField += 1;

        PLD = PlayerScript.PlayerLevel;
        // Needed before the divisions below. MaxHP is at least 52, so the initial ratio actualHP /
        // MaxHP is 1.
        EnemyMaxHP();

        // Disables contacts between layers 9 and 10 across the whole 2D physics world.
        Physics2D.IgnoreLayerCollision(9, 10);

        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        // The Vector2 converts back to a Vector3 with z equal to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        CanMove = true;
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // The MoveTowards here targets the bar's current fill and changes nothing. The bar and
        // actualState both end at 1.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);


    }
    private void FixedUpdate()
    {
        // When both flags are 1, standardSpeed drops by 1 on every physics step. The other
        // branches subtract nothing.
        if (GameStatusScript.EnemySpeedPurchased == 1 && GameStatusScript.ItemFSelected == 1)
        {
            standardSpeed -= 1f;
        }
        else if (GameStatusScript.EnemySpeedPurchased == 1 && GameStatusScript.ItemFSelected == 0)
        {
            standardSpeed -= 0f;
        }
        else if (GameStatusScript.EnemySpeedPurchased == 0)
        {
            standardSpeed -= 0f;
        }

        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        // Places the HP canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);


        playerPos = Vector2.Distance(player.position, rb2D.position);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // While EnemyOnKnockBack is true the enemy stands still. Otherwise the speed is 1.5 with
        // the purchased upgrade, or 2.5 without it.
        if (EnemyOnKnockBack) // se quiere q el enemigo se frene cuando recibe dano normal
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            if (GameStatusScript.EnemySpeedPurchased == 1)
            {
                enemySpeed = 1.5f;
            }
            else
            {
                enemySpeed = 2.5f;
            }

        }

        /****************PERSECUCIÓN*****************/

        if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove)
        {
            // The target sits one unit left of the player. With the fixed step at 0.02 s and speed
            // 1.5, each step moves the body at most 0.03 units.
            Vector2 target = new Vector2((player.position.x) - 1, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        // The chain stops at the first true branch. With defaults rangeClose 1 and rangeAttack
        // 2.5, the last branch is reached only when ToEvent is nonzero and the player is under 1
        // unit away; otherwise OnRange can keep its previous value.
        if ((playerPos < rangeAttack) && (PlayerScript.ToEvent == 0))
        {
            OnRange = true;
        }
        else if ((playerPos > rangeAttack))
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)// aqui le pongo al boss que no camine hacia el player cuando llegas a cierta distancia
        {
            OnRange = false;
            animator.SetBool("E014CMove", false);
        }

        // Scale x is 1 when the player is to the left and -1 when to the right, and the canvas
        // follows with 0.2 or -0.2. faceLeft is static and reflects the last instance that ran.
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

        if (EnemyPosMove != EnemyPos)
        {
            EnemyOnMove = 1;
        }

        // Each later SetBool replaces the earlier one. The final E014CMove is false at or inside
        // rangeClose or at or beyond rangeVision, and equals CanMove in between.
        if (EnemyOnMove == 1)
        {
            animator.SetBool("E014CMove", true);
        }
        else animator.SetBool("E014CMove", false);

        if (CanMove)
        {
            animator.SetBool("E014CMove", true);
        }

        if (!CanMove)
        {
            animator.SetBool("E014CMove", false);
        }

        if (playerPos <= rangeClose)
        {
            animator.SetBool("E014CMove", false);
        }

        if (playerPos >= rangeVision)
        {
            animator.SetBool("E014CMove", false);
        }


        EnemyHPController();

        // Started on every physics step; only runs that see i equal to 0 do anything.
        StartCoroutine(RandomizeDrop());

        Attacking();


        // Saved after moving so the next step can compare it with EnemyPos.
        EnemyPosMove = new Vector2(transform.position.x, transform.position.y);
        EnemyOnMovefloat = EnemyOnMove;
    }


    /// <summary>
    /// Shoots only when OnRange is true, no shot is pending and no event is active, then freezes
    /// movement until CanAttack releases it.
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
    /// For a shot at time t, CanMove returns at t + 0.5 s and Attack clears at t + 3 s, allowing
    /// the next shot.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;

    }

    /// <summary>
    /// From i = 0, this waits 1 s and sets 1, waits 1 s and sets 2, then waits 2 s and resets to 0.
    /// Overlapping runs mean the drop depends on the moment of defeat.
    /// </summary>
    private IEnumerator RandomizeDrop()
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
    /// Each contact matches at most one tag. Because StartCoroutine runs a coroutine to its first
    /// yield at once, both knockback flags are set before this returns, which blocks further tagged
    /// hits for 0.1 s and gatling hits for 0.3 s.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {

        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // Only gatling hits use the bullet's transform for particles.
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

        if (col.tag == "Player")
        {

            bool PlayerShield = PlayerScript.OnHG != 0;

        }
    }
    /// <summary>
    /// Fixed damage per call: 15, 20, 15, 20, 27, 29 and 34 for the methods in order. Example at
    /// MaxHP 57: a BulletD hit leaves 28, and a second leaves -1, which CheckHP treats as defeat.
    /// </summary>
    public void DownHP()
    {
        actualHP -= (15);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= (20);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= (15);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= (20);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= (27);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= (29);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= (34);
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Run right after a damage call. HP at or below 0 queues EnemyDefeat by name after 0.1 s;
    /// otherwise the damage clip plays.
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
    /// Stores the ratio only; a negative ratio after a lethal hit is kept as is.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }


    /// <summary>
    /// The bar eases toward actualState, then actualHP is clamped to 0..MaxHP without touching
    /// actualState.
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
    /// Destroy takes effect at the end of the frame, so the spawns and rewards below still run. The
    /// recovery item appears only when DropRecovery equals 1.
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

        PlayerScript.PlayerExp += 50;
        PlayerScript.Score += 80;

        StageTimeScript.NoEnemiesOnField -= 1;
    }

    /// <summary>
    /// Matches only levels 5, 10, 15, 20 and 25. Level 7, for example, gets the default of 52.
    /// </summary>
    private void EnemyMaxHP() {
        
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 52;
        }
        else if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 57;
        }
        else if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 62;
        }
        else if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 67;
        }
        else if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 72;
        }
        else MaxHP = 52;
    }

    /// <summary>
    /// Stops the enemy and blocks tagged hits for 0.1 s, then keeps gatling rounds blocked for
    /// another 0.2 s.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(0.1f);

        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(0.2f);

        EnemyKnockBack = false;
    }

    /// <summary>
    /// Yellow tint, then translucent white, then opaque white, each step 0.1 s apart. The sprite
    /// always ends plain white.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {
        Color YellowColor = new Color(1, 1, 0.6666667f, 1);
        spriteRenderer.color = YellowColor;
        yield return new WaitForSeconds(0.1f);
        Color WhiteColor = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = WhiteColor;
        yield return new WaitForSeconds(0.1f);
        Color WhiteColor2 = new Color(1, 1, 1, 1);
        spriteRenderer.color = WhiteColor2;
    }


    /// <summary>
    /// Editor-only circles showing the four range values around the enemy.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision); // Esfera de Vision
        Gizmos.DrawWireSphere(transform.position, rangeClose); // Esfera de Cerca
        Gizmos.DrawWireSphere(transform.position, rangeAttack); // Esfera de Ataque 
        Gizmos.DrawWireSphere(transform.position, rangePersecution); // Esfera de Persecución
    }
}
