/*
 * Controls one ranged enemy: each physics step it measures the distance to the Player-tagged
 * object, chases a point one unit left of it inside rangeVision, turns to face it, and fires a
 * projectile inside rangeAttack before cooling down. Tagged projectile triggers subtract fixed HP,
 * open a short knockback window and flash the sprite, while the HP bar eases toward a target
 * fraction. At zero HP, defeat runs after 0.1 s, spawning particles and possible drops and
 * crediting experience and score. State is shared through static fields of StageTimeScript,
 * PlayerScript and GameStatusScript; the enemy count rises in Start and falls on defeat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E027V3AScript : MonoBehaviour
{
    /// <summary>
    /// Found by tag in Start and read by every distance, facing and movement check in FixedUpdate,
    /// so a Player-tagged object must exist when this enemy starts.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float MaxHP = 175f;
    public float enemySpeed = 2.5f;
    public float standardSpeed = 2.5f;
    public float actualHP;
    public float DropRecovery;

    public float[] RandomDrop;
    /// <summary>
    /// Drop timer that RandomizeDrop steps through 0, 1 and 2; EnemyDefeat spawns the orb only if
    /// it is 2 at that moment.
    /// </summary>
    private int i;

    /// <summary>
    /// Distance from the player to the Rigidbody2D, refreshed each fixed step and compared with the
    /// range fields below.
    /// </summary>
    public float playerPos;

    public float rangeVision = 6f;
    /// <summary>
    /// World-unit distances: the enemy chases below rangeVision and fires below rangeAttack, and
    /// its walk animation stops at or below rangeClose.
    /// </summary>
    public float rangeClose = 1f, rangeShoot = 1f, rangeAttack = 2.5f, rangePersecution = 3.5f;

    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this class shares them; the attack
    /// and knockback flags belong to each enemy and affect only that enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    /// <summary>
    /// EnemyOnKnockBack holds for 0.1 s after a hit, zeroes the speed and blocks every hit tag
    /// except BulletGatlingun; EnemyKnockBack holds for 0.3 s and blocks only BulletGatlingun.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    /// <summary>
    /// Cleared for 0.5 s after each shot; while it is false the enemy does not chase.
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
    /// EnemyPos is where the last shot was fired and EnemyPosMove is the position saved at the end
    /// of the previous step; when they differ, EnemyOnMove becomes 1.
    /// </summary>
    public Vector2 EnemyPos;
    public Vector2 EnemyPosMove;
    public float EnemyOnMove;
    public float EnemyOnMovefloat;

    private Transform colPos;

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    private float inicialSpeed = 2f;
    /// <summary>
    /// Fill change per second for the HP bar; with the default 0.02 s fixed step the allowed change
    /// per call is 2, more than the whole 0 to 1 range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;
    /// <summary>
    /// Target fill fraction written by RefreshHP and approached by EnemyHPController.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;

    public GameObject CanvasE;

    void Start()
    {
        // Paired with the decrement in EnemyDefeat.
        StageTimeScript.NoEnemiesOnField++;

        PLD = PlayerScript.PlayerLevel;
        // Replaces the 175 set on the field with a level-based value, so actualHP below starts
        // from that value.
        EnemyMaxHP();

        // A global physics setting: it turns off contacts between layers 9 and 10 for every
        // object, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);

        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        CanMove = true;

        player = GameObject.FindGameObjectWithTag("Player").transform;
        // This overwrites the 1 that RefreshHP just stored with whatever the bar currently shows;
        // the MoveTowards toward that same value changes nothing, and the RefreshHP at the end of
        // Start sets the target back to the full fraction.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;
        //voltar o HP para o original
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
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

        animator.SetBool("Move",true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2((CanvasPos).position.x, (CanvasPos.position.y + 1));

        playerPos = Vector2.Distance(player.position, rb2D.position);
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // While knocked back the speed is 0, so MoveTowards below leaves the position unchanged;
        // otherwise the purchase flag picks 1.5 or 2.5 units per second.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;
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

        if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove == true)
        {
            // The goal is one unit left of the player, whichever side the enemy is on. MoveTowards
            // advances at most enemySpeed * Time.deltaTime; at 2.5 with a 0.02 s fixed step that
            // is 0.05 units per step.
            Vector2 target = new Vector2(player.position.x - 1, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        // OnRange is set only here and read by Attacking. The third branch is reached only when
        // ToEvent is not 0 and the player is nearer than rangeClose; with the default ranges, an
        // event with the player between rangeClose and rangeAttack, or a distance exactly at
        // rangeAttack, leaves OnRange unchanged.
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

            animator.SetBool("E014CMove",false);
        }

        // The sprite's x scale flips to face the player and CanvasE's x scale takes the same sign;
        // when both x positions are equal neither changes, and the last A enemy to run this step
        // sets faceLeft for all.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        // E014CMove is written several times below and the last write wins, so it ends true only
        // when CanMove is true and playerPos lies strictly between rangeClose and rangeVision,
        // unless Attacking then sets it false for a shot.
        if(EnemyPosMove != EnemyPos)
        {
            EnemyOnMove = 1f;
        }
        if(EnemyOnMove == 1)
        {
            animator.SetBool("E014CMove",true);
        }
        else if(EnemyOnMove != 1)
        {
            animator.SetBool("E014CMove",false);
        }

        if (CanMove == true)
        {
            animator.SetBool("E014CMove",true);
        }

        if (CanMove == false)
        {
            animator.SetBool("E014CMove",false);
        }

        if (playerPos <= rangeClose)
        {
            animator.SetBool("E014CMove",false);
        }

        if (playerPos >= rangeVision)
        {
            animator.SetBool("E014CMove",false);
        }

        EnemyHPController();
        // A new RandomizeDrop coroutine starts on every fixed step; one that starts while i is not
        // 0 ends at once, and each one that starts while i is 0 runs the whole cycle, so several
        // can overlap.
        StartCoroutine(RandomizeDrop());
        // Runs after OnRange is updated above, so if no cooldown is active a shot fires in the
        // same step the player comes into range.
        Attacking();

        // Saved after Attacking so the next step compares this position with EnemyPos.
        EnemyPosMove = new Vector2(transform.position.x, transform.position.y);

        EnemyOnMovefloat = EnemyOnMove;
    }

    private void Attacking()
    {
        // Attack stays true until CanAttack finishes, so each enemy fires at most once per 3 s: it
        // stands still for 0.5 s, then chases again while the remaining 2.5 s of cooldown runs.
        if (OnRange && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;

            EnemyOnMove = 0f;

            animator.SetBool("E014CMove", false);

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

            // Recording the firing position lets FixedUpdate set EnemyOnMove back to 1 once the
            // enemy has moved away from it.
            EnemyPos = transform.position;

            StartCoroutine(CanAttack());
        }
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);

        CanMove = true;

        yield return new WaitForSeconds(2.5f);

        Attack = false;
    }

    /// <summary>
    /// Steps i from 0 to 1 after 1 s, to 2 after 1 s more, and back to 0 after a further 2 s; it
    /// waits only when it starts with i at 0.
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
    /// A collider has one tag, so at most one branch runs per contact. Each branch spawns hit
    /// particles, lowers HP, checks for defeat, then starts the knockback window and colour flash,
    /// which keep later hits of its gated tags out for that window.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Gated by EnemyKnockBack (0.3 s) instead of EnemyOnKnockBack (0.1 s), and the particles
        // spawn at the projectile's own transform instead of PointImpact.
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
    /// Damage per source: Bullet and BulletGatlingun 16, Grenade 20, Splash 15, BulletB 21, BulletC
    /// 28, BulletD 30, BulletE 35. Example at player level 10 (MaxHP 42): one Bullet leaves 26 and
    /// a target fill of 26/42, about 0.62; a second leaves 10; a third leaves -6 and CheckHP
    /// schedules defeat.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - 16;

        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP = actualHP - 20;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        //Splash
        actualHP = actualHP - 15;

        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP = actualHP - 21;

        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP = actualHP - 28;

        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP = actualHP - 30;

        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP = actualHP - 35;

        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;

        // EnemyDefeat is called by name through Invoke after 0.1 s, so the string must match the
        // method name; a hit that leaves HP above 0 plays soundDamage instead.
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
    /// Eases the bar toward actualState, then clamps actualHP to 0 to MaxHP. The killing hit stores
    /// a negative fraction before this clamp, but Image.fillAmount stays within 0 to 1, so the bar
    /// shows empty.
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

    public void EnemyDefeat()
    {
        // Destroy takes effect after the current update, so the lines below still run: particles,
        // an orb if i is 2, a recovery item if DropRecovery is 1, then 20 experience, 36 score and
        // one fewer enemy on the field.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        //Random drop Orbe
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1)
        {
            //Random drop recovery
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        //Total exp drop
        PlayerScript.PlayerExp += 20f;
        PlayerScript.Score += 36f;
        StageTimeScript.NoEnemiesOnField--;
    }

    /// <summary>
    /// Only exact levels change the value: 10 gives 42, 15 gives 47, 20 gives 52 and 25 gives 56;
    /// level 5 and any other level, such as 7 or 30, give 37.
    /// </summary>
    void EnemyMaxHP()
    {
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 37;
        }
        else if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 42;
        }
        else if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 47;
        }
        else if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 52;
        }
        else if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 56;
        }
        else
        {
            MaxHP = 37;
        }
    }

    /// <summary>
    /// Sets both flags, clears EnemyOnKnockBack after 0.1 s and clears EnemyKnockBack 0.2 s after
    /// that.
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
    /// Flashes the sprite with a reduced-blue tint for 0.1 s, then partly transparent white for 0.1
    /// s, and ends at opaque white, so each run leaves the sprite untinted.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color c = new Color(1, 1, 0.6666667f, 1);
        spriteRenderer.color = c;
        yield return new WaitForSeconds(.1f);
        Color k = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = k;
        yield return new WaitForSeconds(.1f);
        Color b = new Color(1, 1, 1, 1);
        spriteRenderer.color = b;
    }

    /// <summary>
    /// Editor-only view of the four range rings around the enemy; it has no effect on play.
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
