/*
 * Drives one enemy with a Rigidbody2D: it chases the player, fires two-projectile bursts when in
 * range, takes damage from tagged trigger hits and is destroyed when its HP runs out. Start sizes
 * its HP and the base hit damage from the player's level, then snaps the health bar to full.
 * FixedUpdate runs the enemy each physics step: bar animation, distance checks, chasing, facing,
 * the attack burst and the drop timer. OnTriggerEnter2D picks a DownHP variant by the collider's
 * tag, then CheckHP either plays the hurt sound or schedules EnemyDefeat. That method spawns
 * effects and drops and adds experience and score to static PlayerScript fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every static flag below is shared by all instances of this class, so one enemy's facing or
/// defeat state is seen by every other enemy of this type. Attack and knockback are per enemy.
/// </summary>
public class E011DV3Script : MonoBehaviour
{
    /// <summary>
    /// Found by the "Player" tag in Start and read every physics step for distance and facing.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float MaxHP = 7f;
    public float actualHP;
    public float enemyStandardSpeed = 2f;
    public float enemySpeed;
    public float closeSpeed;
    /// <summary>
    /// Phase counter advanced by RandomizeDrop; EnemyDefeat spawns the orb only if it is 2 at that
    /// moment.
    /// </summary>
    int i = 0;
    /// <summary>
    /// Nothing in this class assigns it; the recovery pickup spawns on defeat only when the value
    /// is exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Distance to the player, recomputed each FixedUpdate and compared against the range fields
    /// below.
    /// </summary>
    public float playerPos;

    /// <summary>
    /// FixedUpdate compares playerPos with rangeClose, rangeAttack and rangePersecution;
    /// OnDrawGizmos draws all four radii.
    /// </summary>
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 3f;
    public float rangePersecution = 6.5f;

    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    /// <summary>
    /// EnemyOnKnockBack is true only for the first 0.1 s after a hit and stops chasing and most
    /// tagged hits; EnemyKnockBack lasts 0.3 s and gates only BulletGatlingun hits.
    /// </summary>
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

    /// <summary>
    /// Both are set in EnemyMaxHP from the player's level; PLDamage is the base damage one standard
    /// bullet deals.
    /// </summary>
    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Rate per second at which the bar's fill moves toward actualState.
    /// </summary>
    private float speed = 100f;
    /// <summary>
    /// Target fill fraction (HP / MaxHP) written by RefreshHP and chased by EnemyHPController.
    /// </summary>
    float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    // Start is called before the first frame update
    private void Start()
    {
        // With the purchase the inspector speed drops by 1 (default 2 gives 1); without it the
        // speed is forced back to 2, whatever the inspector says.
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed = enemyStandardSpeed - 1;
        }
        else
        {
            enemyStandardSpeed = 2;
        }

        // This changes the global 2D physics matrix, so layers 9 and 10 stop colliding for every
        // object in the scene, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to position sets z to 0, flattening the enemy onto the 2D plane.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // If no object carries the "Player" tag, FindGameObjectWithTag returns null and this line
        // throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // actualHP equals MaxHP here, so the bar ends full and actualState matches it, and
        // EnemyHPController has nothing to animate on the first step.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = (MaxHP).ToString();
        EnemyHPController();

        // Keeps the health canvas one unit above CanvasPos every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // In the 0.1 s window after a hit, enemySpeed takes closeSpeed; the chase below is skipped
        // during that window anyway.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = enemyStandardSpeed;
        }

        // Chasing needs the player within 6.5 units, no knockback, no running attack burst and
        // PlayerScript.ToEvent at 0; at speed 2 and a 0.02 s step the enemy moves 0.04 units, and
        // MoveTowards never overshoots the player.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        if(playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        else 
        { 
            enemySpeed = enemyStandardSpeed;
        }

        // OnRange is set true below rangeAttack while ToEvent is 0 and false above it. Otherwise
        // it keeps its old value, except when the player is within rangeClose. Example: distance 2
        // with ToEvent 1 leaves it unchanged.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
            OnRange = true;
        else if (playerPos > rangeAttack)
            OnRange = false;
        else if (playerPos < rangeClose)
            OnRange = false;

        // A player at the same x counts as left. faceLeft is static, so after a step it holds the
        // value written by whichever instance ran last.
        if (player.position.x <= transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }


        // A new RandomizeDrop coroutine starts every step; it only does work when i is 0.
        Attacking();
        StartCoroutine(RandomizeDrop());
    }

    /// <summary>
    /// Fires one projectile at once and a second 0.5 s later; the Attack flag blocks new bursts and
    /// chasing until CanAttack clears it.
    /// </summary>
    private void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke finds the method by its name string, so renaming SpawnProjectil silently
            // stops the second shot.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove comes back after 0.5 s and Attack after 3 s in total, so bursts start at most once
    /// every 3 seconds.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Walks i from 0 to 1 after 1 s, to 2 after another 1 s and back to 0 after 2 s more; a run
    /// started while i is not 0 ends at once.
    /// </summary>
    private IEnumerator RandomizeDrop()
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
    /// Each tag maps to one damage method; gatling hits spawn particles at the bullet, all others
    /// at PointImpact.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Gated by the 0.3 s EnemyKnockBack flag, so gatling bullets register at most about once
        // per 0.3 s, while other tags wait only 0.1 s.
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

        // Grenade and Splash deal fixed damage that ignores the player's level.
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
    /// HP can go below 0 here; RefreshHP gets the unclamped ratio and EnemyHPController clamps
    /// actualHP on the next step.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At player level 3 MaxHP is 22, so one grenade for 26 kills outright.
    /// </summary>
    public void DownHPG()
    {
        actualHP -= 26f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 15f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// DownHPb to DownHPe add 2, 3, 5 and 6 to the base damage; at level 3 a BulletE hit deals
    /// 12.5.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= PLDamage + 2;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= PLDamage + 3;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= PLDamage + 6;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Every branch uses the same formula, giving MaxHP = 6 × level + 4 and PLDamage = 2 × level +
    /// 0.5. Level 3 gives PLDamage 6.5 and MaxHP 22. Three standard hits leave 2.5 HP at any level,
    /// so a fourth is always needed.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1 - 0.5f;

        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 1f;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10f)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 1f;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15f)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 1f;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 1f;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 1f;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 1f;
        }
    }

    /// <summary>
    /// At 0 HP or below, destruction is delayed 0.1 s; any other hit just plays the damage clip.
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
    /// With speed 100 and a 0.02 s step, the fill can move 2 units per step, more than the whole
    /// 0–1 range, so the bar reaches its target in one step.
    /// </summary>
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        if (actualHP >= MaxHP)
            actualHP = MaxHP;

        if (actualHP < 0)
            actualHP = 0;
    }
     
    /// <summary>
    /// Destroy only takes effect at the end of the frame, so the spawns and reward lines below
    /// still run and can read this object's transforms.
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

        // Each kill adds 35 experience and 22 score to static PlayerScript fields.
        PlayerScript.PlayerExp += 35;
        PlayerScript.Score += 22f;
    }

    /// <summary>
    /// Overlapping hits start overlapping runs; each one sets both flags again, and the first to
    /// finish clears them.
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
    /// Flash: yellow tint for 0.1 s, then white at about 70% alpha for 0.1 s, then opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        var changeColorYellow = new Color(1f, 1f, 170f / 255f, 1f);
        spriteRenderer.color = changeColorYellow;
        yield return new WaitForSeconds(0.1f);
        var changeColorWhite = new Color(1f, 1f, 1f, 180f / 255f);
        spriteRenderer.color = changeColorWhite;
        yield return new WaitForSeconds(0.1f);
        var defaultColor = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = defaultColor;
    }

    /// <summary>
    /// Draws the four range radii in the editor's scene view only; it has no effect on gameplay.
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
