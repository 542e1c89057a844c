/*
 * Runs one enemy that follows the player, fires projectiles and loses HP to weapon triggers. Start
 * adds it to StageTimeScript.NoEnemiesOnField, picks MaxHP from the player's level and fills the
 * HP bar. On each physics step FixedUpdate sets the speed, moves, flips and animates the enemy,
 * then calls Attacking, which spawns a projectile and starts the CanAttack cooldown.
 * OnTriggerEnter2D subtracts a fixed amount per tag and hands the new fraction to the bar through
 * RefreshHP and EnemyHPController. When CheckHP sees HP at or below zero, EnemyDefeat runs 0.1 s
 * later, drops items, pays experience and score, and lowers the enemy count again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Ranged enemy that chases the player inside rangeVision, shoots when within rangeAttack, and
/// takes fixed damage per weapon tag. Each live instance of this class keeps its own OnRange,
/// Attack, CanMove and knockback flags.
/// </summary>
public class E013V3CScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float MaxHP = 175f;
    public float actualHP;
    public float enemySpeed = 2.5f;
    public float standardSpeed = 2.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 3.5f;
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Drop-timer phase of 0, 1 or 2, advanced by RandomizeDrop; the orb drops on defeat only while
    /// it is 2.
    /// </summary>
    int i;
    /// <summary>
    /// Distance from the rigidbody to the player, recomputed every physics step and tested against
    /// the range fields.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// Static, so all instances of this class share one flag, left at the facing of whichever enemy
    /// updated last.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    /// <summary>
    /// Static and shared by all instances; Start and CheckHP set it to false.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    /// <summary>
    /// Cleared by Attacking and set again by CanAttack 0.5 s later; while false the enemy does not
    /// chase.
    /// </summary>
    public bool CanMove;
    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    /// <summary>
    /// EnemyPos is the position at the last shot and EnemyPosMove the position at the end of the
    /// previous step; once they differ, EnemyOnMove becomes 1 until the next shot sets it to 0.
    /// </summary>
    public Vector2 EnemyPos;
    public Vector2 EnemyPosMove;
    public float EnemyOnMove;
    public float EnemyOnMovefloat;
    private Transform colPos;
    private float inicialSpeed = 2f;
    public float PLD;
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for EnemyHPBarr, written by RefreshHP and approached by
    /// EnemyHPController.
    /// </summary>
    private float actualState;
    /// <summary>
    /// Fill change per second; with a 0.02 s physics step that is 2 per step, more than the whole 0
    /// to 1 range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;
    public Transform CanvasPos;
    public GameObject CanvasE;
    void Start()
    {
        // Counts this enemy until EnemyDefeat subtracts it again.
        StageTimeScript.NoEnemiesOnField++;
        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP is set, because it replaces the 175 default that MaxHP would
        // otherwise keep.
        EnemyMaxHP();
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
        // Replaces the target set above with the bar's starting fill; the RefreshHP call at the
        // end of Start sets it back to 1, full HP over MaxHP.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState,
        Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    void FixedUpdate()
    {
        // Only the first branch changes anything: with both flags at 1, standardSpeed drops by one
        // each physics step.
        if (GameStatusScript.EnemySpeedPurchased == 1 && GameStatusScript.ItemFSelected == 1)
        {
            standardSpeed--;
        }
        else if (GameStatusScript.EnemySpeedPurchased == 1 && GameStatusScript.ItemFSelected == 0)
        {
            standardSpeed -= 0;
        }
        else if (GameStatusScript.EnemySpeedPurchased == 0)
        {
            standardSpeed -= 0;
        }
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Keeps the HP canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        playerPos = Vector2.Distance(player.position, rb2D.position);
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Set every step, so an inspector value of enemySpeed is replaced: 0 during knockback,
        // otherwise 1.5 with the speed item purchased and 2.5 without it.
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
        if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove)
        {
            // Aims one unit left of the player. At speed 2.5 and a 0.02 s step the enemy covers
            // 0.05 units per step, and MoveTowards never overshoots the target.
            Vector2 target = new Vector2((player.position.x) - 1, player.position.y);
            Vector2 enemyPosition = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(enemyPosition);
        }
        // During an event with the player inside rangeAttack, OnRange turns false only if the
        // player is also inside rangeClose and otherwise keeps its old value; Attacking also
        // checks ToEvent, so no shot is fired either way.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if(playerPos<rangeClose)
        {
            OnRange = false;
            animator.SetBool("E014CMove", false);
        }
        // Flips the sprite by the sign of the x scale, 1 with the player to the left and -1 to the
        // right, mirroring the HP canvas too; with equal x neither branch runs and the facing
        // stays.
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
        // E014CMove is written several times per step and the last write decides it: it ends true
        // only when CanMove is true and the player is farther than rangeClose but closer than
        // rangeVision.
        if (EnemyOnMove == 1)
        {
            animator.SetBool("E014CMove", true);
        }
        else
        {
            animator.SetBool("E014CMove", false);
        }
        if (CanMove)
        {
            animator.SetBool("E014CMove", true);
        }
        if (!CanMove)
        {
            animator.SetBool("E014CMove", false);
        }
        if(playerPos<=rangeClose)
        {
            animator.SetBool("E014CMove", false);
        }
        if(playerPos>=rangeVision)
        {
            animator.SetBool("E014CMove", false);
        }
        EnemyHPController();
        // Started every step; a run ends at once unless i is 0, so only runs begun in phase 0 move
        // the drop timer forward.
        StartCoroutine(RandomizeDrop());
        Attacking();
        // Stored last so the next step can compare it with EnemyPos.
        EnemyPosMove = new Vector2(transform.position.x, transform.position.y);
        EnemyOnMovefloat = EnemyOnMove;
    }
    void Attacking()
    {
        // Attack stays true for 3 s after a shot, limiting fire to one projectile per 3 s: a shot
        // at t = 0 stops movement until 0.5 s and allows the next shot from 3.0 s if the player is
        // still within rangeAttack.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            EnemyOnMove = 0;
            animator.SetBool("E014CMove", false);
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Recorded so FixedUpdate can tell when the enemy has left its firing spot.
            EnemyPos = transform.position;
            StartCoroutine(CanAttack());
        }
    }
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// Each run waits 1 s, sets i to 1, waits 1 s, sets i to 2, waits 2 s and sets i back to 0;
    /// since a new run starts every physics step, runs begun in phase 0 overlap and each advances i
    /// on its own schedule.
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
    void OnTriggerEnter2D(Collider2D col)
    {
        // Only the gatling tag checks the longer EnemyKnockBack flag and spawns hit particles at
        // the bullet instead of PointImpact. Every branch applies damage, then CheckHP, then
        // starts the knockback and flash coroutines.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        // Damage per tag: Bullet and BulletGatlingun 23, BulletB and BulletC 25, Splash 30,
        // BulletD 34, Grenade 40, BulletE 42.
        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
       if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
       if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Splash" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }
    /// <summary>
    /// Each DownHP variant subtracts its amount and passes the new fraction to RefreshHP. Example
    /// at player level 5, MaxHP 38: one Bullet hit leaves 15 HP and a target fill of about 0.39.
    /// </summary>
    public void DownHP()
    {
        actualHP -= 23;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 40;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 30;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= 34;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= 42;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Defeat is delayed 0.1 s through Invoke with the method name as a string, so renaming
    /// EnemyDefeat needs this string changed too; the damage sound plays only on hits that leave HP
    /// above zero.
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
    /// Called twice per physics step; moves the bar toward actualState and clamps actualHP into the
    /// range 0 to MaxHP.
    /// </summary>
    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState,
            Time.deltaTime * speed);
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
    /// Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
    /// Grants 18 experience and 22 score; the orb drops only in drop-timer phase 2 and the recovery
    /// item only when DropRecovery is 1.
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
        PlayerScript.Score += 22;
        StageTimeScript.NoEnemiesOnField--;
    }
    /// <summary>
    /// Matches exact levels only: 5, 10, 15, 20 and 25 give 38, 43, 46, 51 and 56, and any other
    /// level, such as 12, falls to 38.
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
        else
        {
            MaxHP = 38;
        }
    }
    /// <summary>
    /// EnemyOnKnockBack lasts 0.1 s, stopping movement and blocking every tag but BulletGatlingun;
    /// EnemyKnockBack lasts 0.3 s and blocks only BulletGatlingun, so gatling hits land at least
    /// 0.3 s apart.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(.2f);
        EnemyKnockBack = false;
    }
    /// <summary>
    /// Flashes the sprite for 0.2 s: 0.1 s with blue lowered to 170/255, 0.1 s at 180/255 alpha,
    /// then opaque white, which replaces any other tint on the renderer.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color newColor;
        newColor = new Color(255f / 255f, 255f / 255f, 170f / 255f, 255f / 255f);
        this.spriteRenderer.color = newColor;
        yield return new WaitForSeconds(0.1f);
        Color newColor2;
        newColor2 = new Color(255f / 255f, 255f / 255f, 255f / 255f, 180f / 255f);
        this.spriteRenderer.color = newColor2;
        yield return new WaitForSeconds(0.1f);
        Color newColor1;
        newColor1 = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
        this.spriteRenderer.color = newColor1;
    }
    /// <summary>
    /// Shows the vision, close and attack radii in green in the Scene view; nothing here affects
    /// play.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
