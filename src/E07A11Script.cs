/*
 * Runs an enemy whose health scales with the player's level, fires a projectile when the player
 * comes near, loses health to tagged projectiles, and hands out experience, score and pickups when
 * defeated. Start computes damage and maximum health from PlayerScript.PlayerLevel before it fills
 * the health, so those steps must stay in that order. Each physics step, FixedUpdate eases the HP
 * bar, moves its canvas, checks attack range and which side the player is on, and keeps the
 * drop-phase coroutine going. OnTriggerEnter2D sends each hit through a DownHP variant, then
 * CheckHP, then the knockback and flash coroutines.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E07A11Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;

    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Found by the "Player" tag in Start and read on every physics step; if no object carries that
    /// tag, Start throws when it reads .transform.
    /// </summary>
    Transform player;

    /// <summary>
    /// Phase of the drop cycle set by RandomizeDrop: 0, then 1 after one second, 2 after another
    /// second, and back to 0 after two more. EnemyDefeat spawns an orb only while it is 2.
    /// </summary>
    int i = 0;

    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;

    public float MaxHP = 29f;

    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;

    /// <summary>
    /// faceLeft is static and shared across all instances; the other flags belong to each enemy, so
    /// one enemy attacking or being knocked back changes only its own gate.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    private float inicialSpeed = 2f;
    /// <summary>
    /// Rate for easing the HP bar. Multiplied by the fixed step (0.02 s by default), it gives a
    /// step of 2, which is larger than the bar's whole 0 to 1 range, so the bar reaches its target
    /// within one step.
    /// </summary>
    private float speed = 100f;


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

    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    Transform colPos;

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fill ratio that RefreshHP writes and EnemyHPController moves the bar toward; it drops
    /// below 0 when a hit takes away more than the remaining HP.
    /// </summary>
    float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    public float test;
    private void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // This must run before actualHP is assigned, so the enemy starts at the level-scaled
        // maximum rather than the inspector's 29.
        EnemyMaxHP();
        // This changes the global collision matrix for layers 9 and 10, which affects every object
        // on those layers and not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // The bar is set straight to the current ratio, which is 1 at spawn, so it does not
        // animate up from the prefab's stored value.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    private void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Keeps the health canvas one unit above CanvasPos on every physics step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // Distance is measured from the Rigidbody2D position, not the transform, and is compared
        // with rangeAttack just below.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Fires only while the player is within rangeAttack (2 units by default) and
        // PlayerScript.ToEvent is 0.
        if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }
        // When both x positions are equal, neither branch runs and faceLeft keeps its last value.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            faceLeft = false;
        }

        StartCoroutine(RandomizeDrop());

        int randomIndex = Random.Range(0, RandomDrop.Length);
        test = (randomIndex);
    }

    void Attacking()
    {
        // Attack is set first and cleared by CanAttack two seconds later, so the enemy fires at
        // most one projectile every two seconds.
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2);
        Attack = false;
    }

    /// <summary>
    /// Waits between phases instead of looping, so one run takes i from 0 through 1 and 2 back to 0
    /// over four seconds; a run that starts while i is not 0 ends immediately.
    /// </summary>
    IEnumerator RandomizeDrop()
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
    /// Each collider has one tag, so at most one branch runs per contact. The Gatling branch is
    /// gated by EnemyKnockBack (0.3 s) and spawns particles at the bullet; the other branches are
    /// gated by EnemyOnKnockBack (0.1 s) and spawn at PointImpact.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "Bullet" && EnemyOnKnockBack == false)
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
    }
    public void DownHP()
    {
        // Subtracts the level-based PLDamage. At level 3 that is 6.5, so a 29 HP enemy survives
        // four hits (29 - 26 = 3) and falls on the fifth.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        // Grenade and Splash damage are fixed and ignore the player's level; two grenades (40)
        // beat a level 3 enemy's 29 HP.
        actualHP -= 20f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 18f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        // The lettered bullets add a flat bonus to PLDamage. At level 3, BulletB deals 13.5, so
        // three hits defeat 29 HP.
        actualHP -= PLDamage + 7f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 9f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 5f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 6f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// PLDamage = level * 2 + 0.5 and MaxHP = (PLDamage + 0.5) * 2 + 15, and every level band uses
    /// the same formula. Level 3 gives 6.5 and 29; level 10 gives 20.5 and 57.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;

        PLDamage = (PLD * 2) + 1 - 0.5f;

        if(PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }

        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15f;
        }

        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15f;
        }

        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15f;
        }

        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15f;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15f;
        }
    }

    /// <summary>
    /// Defeat is delayed by 0.1 s through Invoke, and the damage sound plays only on hits that do
    /// not kill.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if(actualHP <= 0)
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

    private void EnemyHPController()
    {
        // MoveTowards never overshoots its target, so the bar stops exactly on actualState.
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Clamping runs after RefreshHP has already stored the unclamped ratio, so it only changes
        // the HP that later hits subtract from.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0f;
        }
    }
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the particles, drops and rewards below
        // still run.
        Destroy(gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // The orb drops only if the defeat falls in the two-second window while RandomizeDrop
        // holds i at 2.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // DropRecovery is compared exactly with 1, so any other inspector value gives no recovery
        // drop.
        if(DropRecovery == 1f)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        
        // Each defeat adds 15 experience and 12 score through PlayerScript's static fields.
        PlayerScript.PlayerExp += 15;
        PlayerScript.Score += 12;
    }

    /// <summary>
    /// EnemyOnKnockBack clears after 0.1 s and EnemyKnockBack after 0.3 s in total, which sets how
    /// soon each kind of hit can land again.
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
    /// Flashes a pale yellow tint for 0.1 s, then white at about 70% alpha for 0.1 s, then goes
    /// back to opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color color = new Color(255f / 255f, 255f / 255f, 170f / 255f, 255f / 255f);
        spriteRenderer.color = color;
        yield return new WaitForSeconds(0.1f);
        Color color2 = new Color(255f / 255f, 255f / 255f, 255f / 255f, 180f / 255f);
        spriteRenderer.color = color2;
        yield return new WaitForSeconds(0.1f);
        Color color3 = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
        spriteRenderer.color = color3;
    }
    /// <summary>
    /// Draws the three ranges as green wire circles around the enemy in the editor's Scene view.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }

}
