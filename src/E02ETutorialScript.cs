/*
 * Runs a ranged enemy that shoots the player when close and tracks its health on a floating bar.
 * Physics steps update the bar, face the player and fire when the player is within rangeAttack.
 * Trigger hits from BulletGatlingun objects subtract PLDamage and retarget the bar through
 * RefreshHP. EnemyDefeat handles death and rewards. The stage value E02EInStage is set to 0 when
 * this enemy starts and to 1 when it is defeated, so it works as a single flag rather than a
 * count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



public class E02ETutorialScript : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    public Animator animator;

    public Rigidbody2D rb2D;

    public Collider2D colaider;

    private Transform player;

    /// <summary>
    /// Phase counter cycled 0 → 1 → 2 → 0 by RandomizeDrop; an orb drops only if defeat happens
    /// while it is 2.
    /// </summary>
    private int i;

    public float rangeVision = 6f;

    public float rangeClose = 1f;

    public float rangeAttack = 2f;

    public float DropRecovery;

    public float[] RandomDrop;

    public float playerPos;

    /// <summary>
    /// Static and shared by every instance; the last enemy to update decides its value.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;

    public bool Attack;

    public float actualHP;

    public float MaxHP;

    private float speed = 100f;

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

    private Transform colPos;

    public float PLD;

    public float PLDamage;

    public Image EnemyHPBarr;

    public Text EnemyMaxHPtext;

    /// <summary>
    /// Bar target as a fraction of MaxHP, written by RefreshHP and approached by EnemyHPController.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;

    public GameObject CanvasE;

    /// <summary>
    /// Index drawn again each physics step; only a value of 1 at defeat produces the recovery drop.
    /// </summary>
    public float test;

    private void Start()
    {
        // EnemyMaxHP reads PLD, so this assignment has to come first.
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        // Reset to 0 here and set to 1 in EnemyDefeat; a second instance would overwrite the same
        // value rather than add to it.
        Stage0Script.E02EInStage = 0f;
        Physics2D.IgnoreLayerCollision(9, 10, ignore: true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Writing a Vector2 into position drops z to 0.
        base.transform.position = new Vector2(base.transform.position.x, base.transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        // Start stops here with an exception if no object carries the Player tag.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // Health is full at this point, so the bar is set to 1 and the target matches it.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", value: true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Firing needs the player within rangeAttack, this enemy's Attack cooldown clear, and
        // PlayerScript.ToEvent equal to 0.
        if (playerPos <= rangeAttack && !Attack && PlayerScript.ToEvent == 0f)
        {
            Attacking();
        }

        // Equal x positions leave the current facing unchanged.
        if (player.position.x < base.transform.position.x)
        {
            base.transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            // The canvas x scale changes sign along with the body's.
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > base.transform.position.x)
        {
            base.transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        // A coroutine is started every physics step; any that find i at 0 run the full timed
        // cycle, so more than one may be stepping i.
        StartCoroutine(RandomizeDrop());
        // The int overload of Random.Range never returns its upper bound, so a RandomDrop array
        // with fewer than two entries never yields 1.
        test = UnityEngine.Random.Range(0, RandomDrop.Length);
    }

    private void Attacking()
    {
        // Attack stays true for two seconds through CanAttack, which spaces shots at least that
        // far apart.
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        UnityEngine.Object.Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }

    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }

    private IEnumerator RandomizeDrop()
    {
        // Waits one second at 0, one at 1 and two at 2 before setting i back to 0.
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

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Hits are ignored while EnemyOnKnockBack is up, which OutOfKnockBack holds for 0.1 s
        // after each counted hit.
        if (col.tag == "BulletGatlingun" && !EnemyOnKnockBack)
        {
            colPos = col.transform;
            UnityEngine.Object.Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
            // Health drops first so CheckHP judges the new value.
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0f)
        {
            // EnemyDefeat is found by name through Invoke and runs 0.1 s later; the damage sound
            // is skipped on the killing hit.
            Invoke("EnemyDefeat", 0.1f);
            return;
        }

        audioSource.clip = soundDamage;
        audioSource.Play();
    }

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // Time.deltaTime * 100 is at least the full 0–1 fill range for a physics step of 0.01
            // s or more, so the bar reaches its target in one step.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }

        if (actualHP < 0f)
        {
            actualHP = 0f;
        }
    }

    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so everything after it still runs.
        UnityEngine.Object.Destroy(base.gameObject);
        UnityEngine.Object.Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            UnityEngine.Object.Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (test == 1f)
        {
            UnityEngine.Object.Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // A level of 25 or above takes the higher award.
        if (PlayerScript.PlayerLevel >= 25f)
        {
            PlayerScript.LevelExp += 25f;
            PlayerScript.LevelPoints += 29f;
        }

        if (PlayerScript.PlayerLevel < 25f)
        {
            PlayerScript.LevelExp += 18f;
            PlayerScript.LevelPoints += 15f;
        }

        // Marks this enemy as defeated for the stage.
        Stage0Script.E02EInStage = 1f;
    }

    private void EnemyMaxHP()
    {
        // Example: player level 12 gives 12 × 2 + 1 − 0.5 = 24.5 damage per hit, so the 32 HP
        // enemy falls on the second hit at −17.
        PLDamage = PLD * 2f + 1f - 0.5f;
        MaxHP = 32f;
    }

    private IEnumerator OutOfKnockBack()
    {
        // The hit gate EnemyOnKnockBack reopens after 0.1 s; EnemyKnockBack stays up 0.2 s longer.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    private IEnumerator ChangeColorEnemy()
    {
        // Yellow tint, then partial transparency, then full white, 0.1 s apart.
        Color color = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = color;
        yield return new WaitForSeconds(0.1f);
        Color color2 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = color2;
        yield return new WaitForSeconds(0.1f);
        Color color3 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = color3;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(base.transform.position, rangeVision);
        Gizmos.DrawWireSphere(base.transform.position, rangeClose);
        Gizmos.DrawWireSphere(base.transform.position, rangeAttack);
    }
}
