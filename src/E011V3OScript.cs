/*
 * Controls one enemy per physics step. It measures its distance to the player, moves toward the
 * player while no knockback, volley or PlayerScript.ToEvent pause blocks it, mirrors itself to
 * face the player, and fires two projectiles 0.5 s apart when OnRange is set. Trigger contacts
 * pick damage by collider tag, store the HP ratio as the bar's target, and start knockback and
 * flash coroutines, while each physics step eases the bar toward that target. Start sets max HP
 * and base damage from PlayerScript.PlayerLevel once, so later level changes do not affect an
 * existing enemy. At or below zero HP the enemy is destroyed 0.1 s later and pays out experience,
 * score and possible drops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Same behaviour as the owl enemy, but with its own statics. faceLeft and enemyDefeated are
/// shared among Calavera instances only; the other flags belong to each Calavera.
/// </summary>
public class E011V3OScript : MonoBehaviour
{
    //El player
    private Transform player;

    // componentes
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Set to MaxHP in Start and lowered by the DownHP methods. It is clamped to 0..MaxHP only in
    /// EnemyHPController, one step after damage.
    /// </summary>
    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// Drop phase cycled 0, 1, 2 by RandomizeDrop. The orb spawns on defeat only when it reads 2.
    /// </summary>
    private int i;

    // rangos personalizables 
    public float enemySpeed = 3.0f;
    public float rangeVision = 6.0f;
    public float rangeClose = 1.0f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5.0f;

    private float inicialSpeed = 2f;
    /// <summary>
    /// Per-second fill rate for the HP bar. At a 0.02 s step a MoveTowards call may shift the fill
    /// by 2, so any change finishes in a single step.
    /// </summary>
    private float speed = 100f;

    /// <summary>
    /// EnemyDefeat spawns the recovery item only when this equals exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    //variables que guardan valores
    public float playerPos;


    // para comunicacion con otros scripts
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    /// <summary>
    /// Static, so all instances of this class share it. Start and CheckHP set it to false.
    /// </summary>
    public static bool enemyDefeated;
    /// <summary>
    /// Per instance. A hit on one Calavera makes only that one stop chasing for 0.1 s
    /// and ignore non-gatling hits.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// Set for 0.3 s after each hit. A BulletGatlingun hit is ignored while it is true.
    /// </summary>
    public bool EnemyKnockBack;
    /// <summary>
    /// Cleared when a volley starts and set again 0.5 s later by CanAttack.
    /// </summary>
    public bool CanMove;

    //sectores del objeto para generacion de prefabs
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;

    // prefabs
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;

    //sonido
    public AudioSource audioSource;
    public AudioClip soundDamage;

    //Sectores
    // sector de colision  

    Transform colPos;

    /// <summary>
    /// PLD copies PlayerScript.PlayerLevel. PLDamage is the base per-hit damage computed from it.
    /// </summary>
    public float PLD;
    public float PLDamage;

    // barra de HP
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target HP ratio for the bar, written by RefreshHP and approached in EnemyHPController.
    /// </summary>
    float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    /******************************************************/

    private void Start()
    {
        PLD = PlayerScript.PlayerLevel;

        // MaxHP must be known before actualHP copies it on the next lines.
        EnemyMaxHP();


        // evitar conflicto entre BalaPlayer y lechuza
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        // Overrides any rb2D from the inspector. FixedUpdate uses it for distance and
        // MovePosition.
        rb2D = GetComponent<Rigidbody2D>();

        // Assigning a Vector2 drops z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // Shared static, so spawning any instance of this class resets it.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // seleccionando al player
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // barrar vida 
        actualState = EnemyHPBarr.fillAmount;
        // After the lines below, fill and actualState are both actualHP / MaxHP, which is 1, so
        // the bar starts full and at rest.
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Runs per physics step with Time.deltaTime equal to the fixed step. Range flags are updated
    /// before Attacking reads OnRange at the end.
    /// </summary>
    private void FixedUpdate()
    {
        // llamado de animaciones
        animator.SetBool("Move", true);

        // Vida maxima del enemigo
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        // Numeros
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1.0f);

        //control de persecucion y ataque
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // The chase below uses this speed in the same step: 0 while knocked back, otherwise 3.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3;
        }

        // At speed 3 and a 0.02 s step the enemy advances up to 0.06 units, never passing the
        // player's point. It does not move while a volley, knockback or ToEvent is active.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 TargetPos = new Vector2(player.position.x, player.position.y);
            Vector2 NewPos = Vector2.MoveTowards(rb2D.position, TargetPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(NewPos);

        }
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3;
        }

        // OnRange is left unchanged when ToEvent is nonzero and the distance is from rangeClose to
        // rangeAttack, or when the distance is exactly rangeAttack. For example, with ToEvent 0
        // and distance 2.5 it keeps its last value.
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

        // hacked face way
        if (player.position.x < transform.position.x)
        {
            // Body x scale is 1 when the player is to the left and -1 to the right, and the canvas
            // x scale takes the opposite sign. The static faceLeft reflects the last instance to
            // update.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1.0f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1.0f);
        }



        // Called after OnRange is set, so a volley may begin in the step the player enters range.
        Attacking();
        // Starts another RandomizeDrop every step; only runs that begin while i is 0 do anything.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);

    }

    /// <summary>
    /// Fires only when Attack is false, which CanAttack restores 3 s after the previous volley. The
    /// second shot is scheduled by method name 0.5 s later.
    /// </summary>
    private void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The string must match SpawnProjectil's name. Destroying the enemy cancels the
            // pending shot.
            this.Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Measured from the first shot: CanMove returns at 0.5 s and Attack clears at 3.0 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;

    }

    /// <summary>
    /// From i at 0, it waits 1 s and sets 1, waits 1 s and sets 2, waits 2 s and sets 0. Runs
    /// started while i is 0 overlap, each writing i on its own timeline.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1.0f);
            i = 1;

            if (i == 1)
            {
                yield return new WaitForSeconds(1.0f);
                i = 2;
                if (i == 2)
                {
                    yield return new WaitForSeconds(2.0f);
                    i = 0;
                }
            }
        }
    }

    /// <summary>
    /// Each collider has one tag, so only one block runs per contact. Gatling hits depend on
    /// EnemyKnockBack and place particles at the bullet. Other tags depend on EnemyOnKnockBack and
    /// place them at PointImpact.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // HP must drop before CheckHP reads it.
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
            if (PlayerScript.OnHG != 0)
            {
            }
        }
    }

    /// <summary>
    /// At level 5 (PLDamage 10.5): Bullet and gatling 10.5, BulletB and BulletD 13.5, BulletC 12.5,
    /// BulletE 16.5. Grenade 12 and Splash 9 are flat. The ratio sent to RefreshHP is unclamped.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP -= 12;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 9;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= PLDamage + 3f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 2f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 3f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 6f;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// HP at or below 0 schedules EnemyDefeat 0.1 s later. Otherwise the damage clip plays.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            this.Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    /// <summary>
    /// Stores the target only; EnemyHPController animates the bar toward it.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// Steps fill toward actualState at Time.deltaTime * speed, then clamps actualHP into 0..MaxHP.
    /// </summary>
    void EnemyHPController()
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
    /// Destruction is deferred to the end of the frame, so the spawns and rewards still run. The
    /// orb needs i to be 2 now, and each kill adds 20 experience and 36 score.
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
        PlayerScript.PlayerExp += 20;
        PlayerScript.Score += 36;
    }

    /// <summary>
    /// PLDamage = 2 * level + 0.5, and MaxHP = (PLDamage + 0.5) * factor + 50. Level 10 gives 21 *
    /// 6 + 50 = 176, and levels 5, 15, 20 and 25 give 127, 205, 173 and 152. Other levels keep the
    /// inspector MaxHP.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1.0f - 0.5f;
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 7f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 6f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 5f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2f) + 50f;
        }
    }

    /// <summary>
    /// Both flags are true for 0.1 s, then EnemyKnockBack alone for 0.2 s more. Each overlapping
    /// run clears them on its own timing.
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
    /// Tints the sprite for 0.1 s, shows it semi-transparent for 0.1 s, then restores opaque white.
    /// Since every run ends on white, overlapping flashes finish white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);

        yield return new WaitForSeconds(0.1f);

        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);


        yield return new WaitForSeconds(0.1f);

        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    // cuadro de prueba
    void OnDrawGizmos()
    {
        // Shows the four range radii as green wire circles in the Scene view.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
