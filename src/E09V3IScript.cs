/*
 * Drives a 2D enemy that chases, faces and shoots at the object tagged "Player", takes damage from
 * tagged projectiles, and spawns rewards when its health reaches zero. Start sets maximum health
 * from PlayerScript.PlayerLevel, then FixedUpdate picks a walk animation, moves toward the player,
 * sets OnRange, flips the sprite and HP canvas, and calls Attacking on each physics step.
 * OnTriggerEnter2D subtracts damage, calls CheckHP and starts the knockback and flash coroutines,
 * whose flags briefly block movement and further hits. RefreshHP only stores a target fraction,
 * which EnemyHPController moves the bar toward on each step. While PlayerScript.ToEvent is
 * nonzero, the walk animations, chasing and attacks are skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class E09V3IScript : MonoBehaviour
{
    /// <summary>
    /// Start looks this up by tag and FixedUpdate reads it on every step, so the scene must contain
    /// an object tagged "Player" before this enemy starts.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// EnemyMaxHP overwrites this only at player levels 5, 10, 15, 20 and 25; at any other level
    /// the inspector value is kept.
    /// </summary>
    public float MaxHP = 7;
    public float actualHP;
    /// <summary>
    /// Set to 0, 1 and 2 by RandomizeDrop; EnemyDefeat spawns the orb only if it is 2 at that
    /// moment.
    /// </summary>
    int i;

    /// <summary>
    /// The recovery item spawns only when this is exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;

    /// <summary>
    /// The chase in FixedUpdate uses the value that the knockback check writes just before it,
    /// which is 5 whenever the chase runs.
    /// </summary>
    public float enemySpeed = 5;
    public float rangeVision = 7;
    public float rangeClose = 2;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this enemy shares them; the other
    /// flags belong to each instance, and Start resets them.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;
    public bool Attack;

    public float rangeShoot = 1;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5;
    float inicialSpeed = 2;

    public static bool enemyDefeated;

    /// <summary>
    /// Rate for the HP bar; with the default fixed timestep of 0.02 s, one call may move the fill
    /// by up to 100 × 0.02 = 2, more than the whole 0 to 1 range, so the bar reaches its target in
    /// a single step.
    /// </summary>
    float speed = 100;

    /// <summary>
    /// Set by OutOfKnockBack: EnemyOnKnockBack is true for 0.1 s after a hit and stops chasing and
    /// non-gatling hits, and EnemyKnockBack stays true for 0.3 s and stops only gatling hits.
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
    Transform colPos;

    public float PLD;
    /// <summary>
    /// Derived in EnemyMaxHP as 2 × level + 0.5, for example 10.5 at level 5, and added to most
    /// bullet damage.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction written by RefreshHP and followed by EnemyHPController.
    /// </summary>
    float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    [SerializeField]
    Vector2 enemyPosition;



    // Start is called before the first frame update
    void Start()
    {
        // This setting is global, so it affects every object on layers 9 and 10, not only this
        // enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP is set, so that health starts at the level-adjusted maximum.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Converting through Vector2 keeps x and y and sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // The flags are reset here so that a new instance does not start out knocked back,
        // attacking or defeated.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;

        // The bar ends at actualHP / MaxHP, which is 1 here, and RefreshHP makes actualState
        // match, so EnemyHPController starts with nothing to move.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        // The x difference is checked first, and y only when the x values are equal. For example,
        // with the player at (3, 5) and the enemy at (3, 2), the point is (3, 3) and MoveUp is
        // chosen. When both coordinates are equal, the point is the enemy's own position.
        if (player.position.x < transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1, transform.position.y);
        }
        else if (player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1, transform.position.y);
        }
        else if (player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1);
        }
        else if(player.position.y > transform.position.y)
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

        // Exactly one direction flag is set true; if the point equals the enemy's position or
        // ToEvent is nonzero, the flags keep their previous values.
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
        else if(enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }  

        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 5;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            // MoveTowards never passes the target; at speed 5 and a 0.02 s step, the enemy moves
            // 0.1 units per step.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        // These writes come after this step's move, and the knockback check at the top of the next
        // step sets enemySpeed again.
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 5;
        }


        if (Attack == true)
        {
            enemySpeed = 0;
        }
        if (Attack == false)
        {
            enemySpeed = 5;
        }



        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // When ToEvent is nonzero and the player is within rangeAttack, OnRange keeps its old
        // value unless the player is also within rangeClose.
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

        // A scale of 1 faces left and -1 faces right; when the x values are equal, the facing is
        // left as it was. Because faceLeft is static, the last enemy to run this step sets it for
        // all enemies.
        if (player.position.x < transform.position.x)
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

        Attacking();
        // A new RandomizeDrop coroutine starts on every physics step.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    void Attacking()
    {
        // Attack stays true for 3 s through CanAttack, so this fires at most one pair of
        // projectiles per cycle: one now and one 0.5 s later. Invoke finds SpawnProjectil by its
        // name, so renaming that method stops the second shot.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());    
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Movement is allowed again after 0.5 s, and a new attack after 3 s in total.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Only a coroutine that starts while i is 0 does anything: it sets i to 1 after 1 s, to 2
    /// after another 1 s, and back to 0 after 2 s more. The nested checks always pass because i was
    /// just assigned. Coroutines started while i is 1 or 2 end at once.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
       if (i == 0)
        {
            yield return new WaitForSeconds(1);
            i=1;
            if(i == 1)
            {
                yield return new WaitForSeconds(1);
                i=2;
                if (i == 2)
                {
                    yield return new WaitForSeconds(2);
                    i=0;
                }
            }
        
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // The tests are separate ifs, but a collider has one tag, so each call matches at most one
        // branch. Gatling hits are gated by the longer EnemyKnockBack flag and place their
        // particles at the bullet rather than at PointImpact.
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
        // Damage example at level 5: PLDamage is 10.5 and MaxHP is 48, so a BulletB hit removes
        // 16.5, while Grenade and Splash always remove a flat 25 or 26.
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

        if(col.tag == "Grenade" && EnemyOnKnockBack == false)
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
        // Health can go below zero here, so the fraction sent to RefreshHP can be negative;
        // EnemyHPController clamps actualHP back to 0 on the next step.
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
        actualHP -= PLDamage + 6;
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


    public void CheckHP()
    {
        // This static flag is shared by all instances, so any hit on any enemy clears it.
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            // Defeat runs 0.1 s later through Invoke by name; the damage sound plays only when the
            // enemy survives the hit.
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

    void EnemyHPController()
    {
        // This also clamps actualHP to the range 0 to MaxHP after damage.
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
        // Unity delays the destruction until the end of the frame, so the spawns and rewards below
        // still run.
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

            // Rewards are fixed, 18 experience and 16 score, whatever the level.
            PlayerScript.PlayerExp += 18;
            PlayerScript.Score += 16;

    }

    void EnemyMaxHP()
    {

        PLD = PlayerScript.PlayerLevel; 
        // Example at level 10: PLDamage is 20 + 1 - 0.5 = 20.5, so MaxHP = (20.5 + 0.5) × 3 + 10 =
        // 73. At level 3, PLDamage is 6.5 and MaxHP stays at its inspector value.
        PLDamage = ((PLD * 2) + 1 - 0.5f);
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 15;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 10;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 09;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 7;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 5;
        }
    }

    /// <summary>
    /// Hits that come in quick succession each start their own copy of this coroutine, and each
    /// copy clears the flags when its own timer ends.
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

    IEnumerator ChangeColorEnemy()
    {
        // The sprite flashes with less blue for 0.1 s, then turns partly transparent for 0.1 s,
        // and ends opaque white, which replaces any tint it had before the hit.
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    void OnDrawGizmos()
    {
        // Drawn only in the editor; rangePersecution, which limits chasing, is not among the
        // circles drawn.
        Gizmos.color = Color.green;

        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }

}
