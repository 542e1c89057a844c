/*
 * Controls one enemy that moves toward the player, shoots a projectile once it is within attack
 * range, and takes tag-based damage from triggers until it is destroyed. Start scales max HP to
 * the player level and adds the enemy to the stage's live count. FixedUpdate runs the chase, range
 * and facing checks, chooses the animation, eases the HP bar and tries to attack. A hit takes off
 * HP and calls CheckHP, which schedules EnemyDefeat at zero; EnemyDefeat spawns particles and
 * drops, awards experience and score, and decrements the count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class E05EV3CScript: MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;

    public Collider2D colaider;

    public float actualHP;
    public float DropRecovery;
    public float[] RandomDrop;
    int i = 0;

    public float playerPos;

    /// <summary>
    /// Static, so one value is shared by every instance of this class; each enemy overwrites it
    /// every step, leaving the facing of whichever enemy ran last.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    //particulas objs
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
    public Vector2 EnemyPos, EnemyPosMove;
    public float EnemyOnMove;
    public float EnemyOnMovefloat;

    Transform colPos;
    //DMG Control

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    float actualState;

    //Pos HP

     public Transform CanvasPos;
     public GameObject CanvasE;

    //Enemy Speed
    public float enemySpeed = 2.5f;
    public float standardSpeed = 2.5f;
    
    //Enemy Range Vision
    public float rangeVision = 6f;
    //Enemy Near Vision
    public float rangeClose = 1f;
    //Enemy Range To Shoot
    public float rangeShoot = 1f;

    public float rangeAttack = 2.5f;
    public float rangePersecution = 3.5f;

    public float MaxHP = 175f;

    //Enemy MoveSpeed
    float inicialSpeed = 2;

    // State
    [Range(0, 0.5f)] float speed = 100;   

    void Start()
    {
        // Paired with the decrement in EnemyDefeat, which keeps the stage's count of enemies on
        // the field.
        StageTimeScript.NoEnemiesOnField++;
        PLD = PlayerScript.PlayerLevel;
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
        // Looked up once; FixedUpdate reads player every step, so an object tagged Player must
        // exist when this enemy starts.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        //HP BAr
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // actualHP equals MaxHP at this point, so the ratio is 1 and the bar starts full.
        EnemyHPBarr.fillAmount = (actualHP / MaxHP);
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
            standardSpeed -= 0;
        }
        else if (GameStatusScript.EnemySpeedPurchased == 0)
        {
            standardSpeed -= 0;
        }
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        playerPos = Vector2.Distance(player.position, rb2D.position);
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Knockback zeroes the speed for 0.1 seconds. Otherwise the speed is 1.5 with the
        // enemy-speed purchase, or 2.5 without it, and this replaces any inspector value every
        // step.
        if (EnemyOnKnockBack)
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

        //update que deslisa/med
        if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove)
        {
             //enemy
             Vector2 target = new Vector2(player.position.x - 1f, player.position.y);
             // Aims one unit left of the player on x. The step per call is enemySpeed times the
             // fixed step, for example 1.5 × 0.02 = 0.03 units.
             Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
             rb2D.MovePosition(newPos);
        }
        // OnRange is set true only while ToEvent is 0. With ToEvent nonzero and the distance at
        // most rangeAttack, it keeps its previous value unless the distance is below rangeClose.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {        
            OnRange = true;        
        }
        else if(playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)
        {        
            OnRange = false;
            animator.SetBool("E014CMove", false);      
        }
        // Flips the body by x scale toward the player and gives the HP canvas the opposite sign.
        // Equal x values leave the previous facing in place.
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
        // EnemyOnMove is only reset by Attacking. Each enemy has its own.
        if (EnemyPosMove != EnemyPos)
        {
            EnemyOnMove = 1;
        }
        // The last write to E014CMove wins: the CanMove checks always override this choice, and
        // the rangeClose and rangeVision checks then force false.
        if(EnemyOnMove == 1)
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
        if (playerPos <= rangeClose)
        {
            animator.SetBool("E014CMove", false);
        }
        if (playerPos >= rangeVision)
        {
            animator.SetBool("E014CMove", false);
        }
        EnemyHPController();     
        // A new RandomizeDrop run starts every physics step; runs that start while i is not 0
        // finish at once.
        StartCoroutine(RandomizeDrop());
        Attacking();
        // Saved after Attacking, so next step's comparison with EnemyPos uses this step's final
        // position.
        EnemyPosMove = new Vector2(transform.position.x, transform.position.y);
        EnemyOnMovefloat = EnemyOnMove;
    }

    /// <summary>
    /// Fires one projectile and then locks itself out through its own Attack flag.
    /// </summary>
    void Attacking()
    {
        // After a shot at t=0, CanAttack lets the enemy move again at 0.5 seconds and fire again
        // at 3.0 seconds.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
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
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    IEnumerator RandomizeDrop()
    {
        // Cycles i from 0 to 1 after one second, to 2 after two and back to 0 after four; each
        // inner check always passes because it follows its own assignment.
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
        //col hit
        private void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling rounds are blocked for 0.3 seconds after a hit through EnemyKnockBack, while the
        // other tags are blocked only for 0.1 through EnemyOnKnockBack. Gatling particles spawn at
        // the round's transform, the rest at PointImpact.
        if (col.tag =="BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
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

    //DMG System
    public void DownHP()
    {
        // The amounts per tag range from 22 for Bullet and gatling up to 52 for BulletE. At level
        // 25 (MaxHP 62), a BulletE hit leaves 10 and a following Bullet leaves -12. HP is only
        // clamped to 0 later, in EnemyHPController.
        actualHP -= 22;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 28;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= 31;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= 40;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= 47;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= 52;
        RefreshHP(actualHP / MaxHP);
    }
    public void CheckHP()
    {
        enemyDefeated = false;
        // A lethal hit schedules EnemyDefeat by name 0.1 seconds later through Invoke and skips
        // the damage sound.
        if (actualHP <= 0)
        {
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
    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // The step is the fixed delta times 100, for example 2 at 0.02 seconds, so the fill
            // reaches actualState in a single call.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        // Clamping happens here each step, not when damage is applied, so actualHP can be negative
        // until the next FixedUpdate.
        if (actualHP < 0)
        {
            actualHP = 0;            
        }
        
    }
    public void EnemyDefeat() 
    {            
        Destroy(gameObject);       
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // The orb drops only if the drop counter is at 2 when defeat runs; the recovery item drops
        // only when DropRecovery is exactly 1.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.PlayerExp += 15;
        PlayerScript.Score += 10;
        StageTimeScript.NoEnemiesOnField--;
    }
    void EnemyMaxHP()
    {
        // Exact matches only: levels 5, 10, 15, 20 and 25 give 42, 47, 52, 57 and 62, and every
        // other level gets 42.
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 42;
        }
        else if(PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 47;
        }
        else if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 52;
        }
        else if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 57;
        }
        else if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 62;
        }
        else
        {
            MaxHP = 42;
        }
    }
    /// <summary>
    /// These flags belong to each instance, so a hit freezes and shields only the enemy that was
    /// hit. An overlapping run can clear the flags early.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        // From the hit, movement and non-gatling hits pause for 0.1 seconds and gatling hits for
        // 0.3.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }
    IEnumerator ChangeColorEnemy()
    {
        // Tints the sprite yellow, makes it semi-transparent (alpha 180 of 255) after 0.1 seconds,
        // and returns it to opaque white after 0.2.
        Color Color1 = new Color(255f/255f, 255f/255f, 170f/255f, 255f/255f);
        spriteRenderer.color = Color1;
        yield return new WaitForSeconds(0.1f);
        Color Color2 = new Color(255f / 255f, 255f / 255f, 255f / 255f, 180f / 255f);
        spriteRenderer.color = Color2;
        yield return new WaitForSeconds(0.1f);
        Color Color3 = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
        spriteRenderer.color = Color3;
    }

    void OnDrawGizmos()
    {
        // Draws the vision, close, attack and pursuit radii in green in the editor; rangeShoot is
        // not drawn.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
