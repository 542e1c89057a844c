/*
 * Runs a ranged enemy whose health pool and damage per hit are both sized from
 * PlayerScript.PlayerLevel when it starts. Each physics step it measures the distance to the
 * Player-tagged object and fires when the player is close and to its left. The same step advances
 * a drop timer, rolls a random drop index and keeps the health bar in sync. BulletGatlingun
 * triggers subtract PLDamage, flash the sprite and briefly block further hits. At zero health,
 * EnemyDefeat runs 0.1 s later to spawn drops and add rewards to PlayerScript's static totals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E06C3V2Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    private Transform player;
    /// <summary>
    /// Drop timer stepped by RandomizeDrop through 0, 1 and 2; EnemyDefeat spawns the orb only
    /// while it reads 2.
    /// </summary>
    private int i;
    public float DropRecovery;
    /// <summary>
    /// Only its length matters here: FixedUpdate picks an index below it into test, and an index of
    /// 1 at defeat spawns the recovery drop.
    /// </summary>
    public float[] RandomDrop;

    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;

    private float inicialSpeed = 2f;
    private float speed = 100f;
    public float playerPos;
    /// <summary>
    /// faceLeft is static, so every instance of this class shares it; Attack and the knockback
    /// flags belong to each enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public float actualHP;
    public float MaxHP;
    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;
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
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    public float test;
    
    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        // This is a global physics setting: it stops collisions between any objects on layers 9
        // and 10, not only this enemy's.
        Physics2D.IgnoreLayerCollision(9,10, true);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2 (transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }
    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Fires only while the player is to the left.
        if(playerPos < rangeAttack && !Attack && PlayerScript.ToEvent == 0f && player.position.x < transform.position.x)
        {
            // Attacking raises Attack and CanAttack clears it 2 s later, so at most one projectile
            // leaves every 2 seconds.
            Attacking();
        }
        if(player.position.x < transform.position.x)
        {
            faceLeft = true;
        }
        else if(player.position.x > transform.position.x)
        {
            faceLeft = false;
        }
        StartCoroutine(RandomizeDrop());
        animator.SetBool("Move", true);  
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x,CanvasPos.position.y + 1f);
        StartCoroutine(RandomizeDrop());
        // The int overload of Random.Range excludes the upper bound, so a RandomDrop of length 3
        // yields 0, 1 or 2. The roll is repeated every step, and only the value at defeat counts.
        int randomValue = Random.Range (0, RandomDrop.Length);
        test = randomValue;
    }
    private void Attacking()
    {
        Attack = true;
       
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f); 
        Attack = false;
    }
    /// <summary>
    /// One pass moves i from 0 to 1 after 1 s, to 2 after 1 s more, and back to 0 after another 2
    /// s, a 4 s cycle. A call that starts while i is 1 or 2 ends at once.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if(i == 0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;
            if(i == 1)
            {
                yield return new WaitForSeconds(1f);
                i = 2;
                if(i == 2)
                {
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Hits are ignored while EnemyOnKnockBack is true, which OutOfKnockBack keeps for 0.1 s
        // after each accepted hit.
        if(col.tag == "BulletGatlingun" && !EnemyOnKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab,col.transform.position, col.transform.rotation);                
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());            
        }
        if(col.tag == "Player")
        {  
            _ = PlayerScript.OnHG;
                       
        }
    }

    /// <summary>
    /// Subtracts the level-scaled PLDamage and passes the new fraction to RefreshHP; at level 3, a
    /// full 152 HP falls to 146.5, a target fill of about 0.96.
    /// </summary>
    public void DownHP()
    {
        actualHP -=  PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// A lethal hit schedules EnemyDefeat 0.1 s later and plays no damage sound; any other hit
    /// plays soundDamage.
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
        if(EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime *speed);
        }
        if(actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if(actualHP < 0)
        {
            actualHP = 0;
        }
    }
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the particles, drops and rewards below
        // still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // The two level checks are complementary: from level 25 the reward is 25 exp and 29
        // points, below it 18 exp and 15 points.
        if(PlayerScript.PlayerLevel >= 25f)
        {
            PlayerScript.LevelExp += 25f;
            PlayerScript.LevelPoints += 29f;
        }
        if(PlayerScript.PlayerLevel < 25f)
        {
            PlayerScript.LevelExp += 18f;
            PlayerScript.LevelPoints += 15f;
        }
        if(GameStatusScript.OnStage == 1f)
        {
            Stage0Script.E07InStage = 1f;
        }
    }
    /// <summary>
    /// PLDamage works out to 2 × level − 0.5, and MaxHP to 2 × level × multiplier + 2, with the
    /// multiplier falling from 25 to 12 across the bands. Level 3 gives PLDamage 5.5 and MaxHP 152,
    /// which takes 28 hits. Level 25 gives 49.5 and 602, which takes 13 hits.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        
        PLDamage = (0.5f + (PLD * 2f)) - 1f;
        if(PlayerScript.PlayerLevel < 5f)
        {
            MaxHP = ((PLDamage + 0.5f) * 25f) + 2f;
        }
        else if(PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 10f)
        {
            MaxHP = ((PLDamage + 0.5f) * 20f) + 2f;
        }
        else if(PlayerScript.PlayerLevel >= 10f && PlayerScript.PlayerLevel < 15f)
        {
            MaxHP = ((PLDamage + 0.5f) * 18f) + 2f;
        }
        else if(PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            MaxHP = ((PLDamage + 0.5f) * 15f) + 2f;
        }
        else if(PlayerScript.PlayerLevel >= 20f && PlayerScript.PlayerLevel < 25f)
        {
            MaxHP = ((PLDamage + 0.5f) * 14f) + 2f;
        }
        else if(PlayerScript.PlayerLevel >= 25f)
        {
            MaxHP = ((PLDamage + 0.5f) * 12f) + 2f;
        }
    }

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
    /// Flashes the sprite over 0.2 s: lowered blue first, then white at about 70% alpha, then
    /// opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {

        Color newColor1 = new Color(1f, 1f, 0.6666667f);
        spriteRenderer.color = newColor1;

        yield return new WaitForSeconds(0.1f);

        Color newColor2 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = newColor2;

        yield return new WaitForSeconds(0.1f);

        Color newColor3 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = newColor3;
    }
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
