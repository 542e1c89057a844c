/*
 * Runs one 2D enemy that chases the player, turns and animates toward them, fires projectiles when
 * close, and takes damage from colliders by tag. On death it spawns particles and possible drops,
 * then adds experience and score to the player. Start must run first: it finds the player by tag,
 * sizes MaxHP from PlayerScript.PlayerLevel and fills the health bar. Each FixedUpdate then moves
 * the enemy, sets its flags, eases the bar and may start an attack. Trigger hits lower actualHP
 * and start short coroutines that pause the enemy and tint its sprite.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class E09V3EScript : MonoBehaviour
{
    /// <summary>
    /// Replaced in Start by EnemyMaxHP only when PlayerLevel is exactly 5, 10, 15, 20 or 25; at any
    /// other level this inspector value stays.
    /// </summary>
    public float MaxHP = 7f;
    /// <summary>
    /// Reset at the top of every FixedUpdate: 0 during knockback, 5 otherwise. Only that value
    /// reaches the chase step. The later close-range and attack assignments are overwritten by the
    /// next tick's reset before any movement reads them.
    /// </summary>
    public float enemySpeed = 5f;
    public float rangeVision = 7f;
    public float rangeClose = 2f;

    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;

    public float rangePersecution = 5f;

    private float inicialSpeed = 2f;

    private Transform player;

    public SpriteRenderer spriteRenderer;

    public Animator animator;

    public Rigidbody2D rb2D;

    public Collider2D colaider;

    public float actualHP;

    /// <summary>
    /// Step counter driven by RandomizeDrop. EnemyDefeat spawns the orb only when it is 2 at death.
    /// </summary>
    private int i;

    /// <summary>
    /// The recovery pickup spawns only when this is exactly 1.
    /// </summary>
    public float DropRecovery;

    public float[] RandomDrop;

    /// <summary>
    /// Holds the distance to the player, not a position.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this enemy reads and writes the
    /// same values; the other flags belong to each enemy, so its knockback or attack stops only it.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    /// <summary>
    /// Set by OutOfKnockBack for 0.1 s per hit. It stops chasing and blocks every bullet tag except
    /// the gatling one.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// Stays set for 0.3 s per hit and is the only gate on gatling hits, so those register at most
    /// about once per 0.3 s.
    /// </summary>
    public bool EnemyKnockBack;
    public bool CanMove;

    /// <summary>
    /// A point one unit from the enemy toward the player, used only to pick the walk animation.
    /// </summary>
    [SerializeField] private Vector2 enemyPosition;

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
    /// Damage per basic hit, from the player level: level 5 gives 5*2+1-0.5 = 10.5.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fill fraction the HP bar eases toward. RefreshHP sets it and EnemyHPController moves the
    /// bar.
    /// </summary>
    private float actualState;
    /// <summary>
    /// Bar step per second. At the default fixed step of 0.02 s it moves 2 per tick, more than the
    /// whole 0 to 1 range, so the bar lands on its target in one tick.
    /// </summary>
    private float speed = 100f;

    public Transform CanvasPos;
    public GameObject CanvasE;

    private void Start()
    {
        // A global Physics2D setting: it switches off contacts between layers 9 and 10 for every
        // object, not just this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before the next line so that HP starts at the level-based maximum.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Throws if no object is tagged Player, since the lookup result is dereferenced directly.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        //Actualitzar barres
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // Only this assignment lasts. HP is full here, so the bar starts at 1 and the target set
        // next is also 1, so nothing animates at spawn.
        EnemyHPBarr.fillAmount = actualHP/ MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        // Horizontal offset takes priority. The vertical tests run only when both x values are
        // exactly equal, and if both axes match, the point is the enemy's own position.
        if (player.position.x < transform.position.x)//PLAYER POSITION ON LEFT
        {
            enemyPosition = new Vector2(transform.position.x - 1 , transform.position.y);
        }
        else if (player.position.x > transform.position.x)//PLAYER ON RIGHT
        {
            enemyPosition = new Vector2(transform.position.x + 1, transform.position.y);
        }
        else if (player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1);
        }
        else if (player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1);
        }
        else if (player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        // Only one direction flag ends up true. If no branch matches, such as during an event
        // (ToEvent not 0), the flags keep their last values.
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 5f;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Each tick moves at most enemySpeed * deltaTime, 5 * 0.02 = 0.1 units at the default
        // step. This test does not check rangeClose.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)//persecucio
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        if (playerPos < rangeClose)//Si el jugador esta massa a prop l'enemic para
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 5f;
        }

        if (Attack)//atac
        {
            enemySpeed = 0f;
        }
        if (!Attack)
        {
            enemySpeed = 5f;
        }

        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString(); // Modifcar text vida maxima i la variable de enemigo a modificar;
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // With the defaults rangeAttack 1.5 and rangeClose 2, a player within 1.5 during an event
        // falls to the last branch, which clears OnRange. That stops new attacks during events.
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

        // Faces toward the player by mirroring the x scale. The canvas scale is mirrored as well.
        // When both x values are equal, facing is left as it was.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;

            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;

            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        Attacking();
        // A new coroutine starts every tick. Those that start while i is 0 walk it to 1 after 1 s,
        // to 2 after another 1 s, then back to 0 after 2 s; those that start at any other value
        // end at once.
        StartCoroutine(RandomizeDrop());

        UnityEngine.Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Fires one projectile now and another 0.5 s later. Attack then stays true for 3 s in all (0.5
    /// + 2.5 in CanAttack), which blocks both chasing and another volley.
    /// </summary>
    private void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke finds the method by its name string, so renaming SpawnProjectil would
            // silently stop the second shot.
            Invoke("SpawnProjectil", .5f);
            StartCoroutine(CanAttack());
        }
    }

    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    private IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1);
            i = 1;
            if (i == 1)
            {
                yield return new WaitForSeconds(1);
                i = 2;
                if (i == 2)
                {
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }

    /// <summary>
    /// Every matched tag does the same sequence: impact particles, damage, a death-or-sound check,
    /// then knockback and a tint flash. Damage comes before CheckHP so the check sees the new HP.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)//COLLIDER BULLETS
    {
        if (col.tag == "BulletGatlingun")
        {
            if (!EnemyKnockBack)
            {
                // Gatling hit particles spawn at the bullet's own transform. The other tags use
                // the fixed PointImpact.
                colPos = col.transform;
                Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "Bullet")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletB")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPb();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletC")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPc();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletD")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPd();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletE")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPe();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "Grenade")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPG();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "Splash")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPS();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
    }

    /// <summary>
    /// Example at level 5 (PLDamage 10.5): this removes 10.5, BulletB 16.5, BulletC and BulletE
    /// 19.5, BulletD 20.5. Grenade (25) and Splash (26) are fixed amounts. HP may go below zero
    /// here until EnemyHPController clamps it next tick.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 26;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP -= PLDamage+6;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= PLDamage + 10;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Death waits 0.1 s through Invoke. The damage sound plays only when the enemy survives the
    /// hit.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", .1f);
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
    /// Runs every tick. It also clamps actualHP to the range 0 to MaxHP, so a killing hit shows 0
    /// instead of a negative value.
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
    /// still run. The player gets 18 experience and 16 score per kill.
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

        PlayerScript.PlayerExp += 18;
        PlayerScript.Score += 16;
    }

    /// <summary>
    /// PLDamage is set at every level, but MaxHP only at the five listed ones. Level 5:
    /// (10.5+0.5)*3+15 = 48. Level 10: PLDamage 20.5 gives 21*3+10 = 73.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 2 + 1 - 0.5f;

        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 15f;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 10f;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 9;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 7;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 5;
        }
    }

    /// <summary>
    /// Each hit starts its own copy, so an earlier copy can clear the flags while a later hit's
    /// window is still open.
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
    /// Tints the sprite yellow for 0.1 s, then shows it white at alpha 180/255 for 0.1 s, then
    /// restores full white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color color = new Color(1f, 1f, 170f / 255f, 1f);
        spriteRenderer.color = color;
        yield return new WaitForSeconds(0.1f);
        Color color1 = new Color(1f, 1f, 1f, 180f / 255f);
        spriteRenderer.color = color1;
        yield return new WaitForSeconds(0.1f);
        Color color2 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = color2;
    }

    /// <summary>
    /// Editor-only circles for the vision, close and attack radii. They do not include
    /// rangePersecution, which is the radius that starts the chase.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }

}
