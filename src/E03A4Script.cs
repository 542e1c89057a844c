/*
 * Drives an enemy that turns toward the player, fires two projectiles per attack while the player
 * is within rangeAttack, and loses HP to triggers tagged as bullets, grenades or splashes. Start
 * derives PLDamage and, at some levels, MaxHP from PlayerScript.PlayerLevel before filling HP.
 * Every FixedUpdate then refreshes the health bar, recomputes OnRange, flips the sprite and may
 * begin an attack. Each accepted hit runs a DownHP variant, then CheckHP, then the knockback and
 * flash coroutines, while RefreshHP only stores the bar target that EnemyHPController moves
 * toward. EnemyDefeat spawns particles and drops, then credits PlayerScript's static experience
 * and score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Chasing enemy that shoots, flashes when hit and drops pickups. Attack and knockback flags belong
/// to each instance, so a hit on one enemy suppresses further hits only on that enemy.
/// </summary>
public class E03A4Script : MonoBehaviour
{
    //////////Enemy PropertyÂ´s///////////////
    public float enemySpeed = 4.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;


    /////////getcomponents variables//////
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /////////Controll vars//////////
    public float actualHP;
    private float inicialSpeed = 2f;
    public float MaxHP;
    /// <summary>
    /// Phase of the drop timer, stepped 0, 1, 2 and back to 0 by RandomizeDrop; EnemyDefeat drops
    /// an orb only while it is 2.
    /// </summary>
    private int i;

    private float speed = 100f;

    public float DropRecovery;
    public float[] RandomDrop;
    ////////actions and event vars/////
    public float playerPos;
    /// <summary>
    /// Static, so all instances write one flag and it ends up holding the facing of whichever enemy
    /// ran FixedUpdate last.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;

    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;

    public AudioSource audioSource;
    public AudioClip soundDamage;




    private Transform colPos;

    public float PLD, PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {

        // This sets a physics-wide rule between layers 9 and 10, shared by every object on those
        // layers, not just this one.
        Physics2D.IgnoreLayerCollision(9, 10, true); //Ignora colisiones con jugador//


        PLD = PlayerScript.PlayerLevel;
        // EnemyMaxHP must run before actualHP is filled, since it is what sets MaxHP from the
        // player level.
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // If no object carries the Player tag, FindGameObjectWithTag returns null and reading
        // transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // Net effect of these steps: actualHP equals MaxHP here, so the bar is shown full and its
        // target actualState becomes 1.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {

        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);


        ///////Attacking to the player
        ///

        if ((playerPos < rangeAttack) && PlayerScript.ToEvent == 0f)
        {
            // Branch order decides the result: with rangeAttack 2.5 and rangeClose 1, a player at
            // 0.5 sets OnRange true when ToEvent is 0 and false when it is not, while 2.0 during
            // an event, or exactly 2.5, leaves it unchanged.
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


        /////East face direction/////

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


        ////

        Attacking();

        // A new coroutine starts every physics step; only runs that begin while i is 0 change it,
        // so i reaches 1 after about a second, 2 after another, and returns to 0 about two seconds
        // later.
        StartCoroutine(RandomizeDrop());

        Random.Range(0, RandomDrop.Length);

    }


   
    private void Attacking()//////////////////Personalized//////////
    {


        // Attack stays true until CanAttack clears it, which is what spaces attacks out while the
        // player stays in range.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0f)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke finds the method by its name string, so renaming SpawnProjectil without this
            // string stops the second shot without a compile error.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());

        }
    
    }

    private void SpawnProjectil()
    {

        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }


    /// <summary>
    /// Timeline after an attack starts: movement is allowed again at 0.5 s, and a new attack can
    /// begin at 3.0 s, giving two shots per three seconds in range.
    /// </summary>
    IEnumerator CanAttack()
    {
        
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }


    IEnumerator RandomizeDrop()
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




    //When the iteract with player bullet//
    void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling hits are gated by EnemyKnockBack, set for 0.3 s, and spawn particles at the
        // bullet; the tags below use EnemyOnKnockBack, set for 0.1 s, and PointImpact.
        if (col.tag == "BulletGatlingun")
        {
            if (EnemyKnockBack == false)
            {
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
            if (EnemyOnKnockBack == false)
            {

                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

               


                // HP is lowered before CheckHP so the check sees the damage from this hit.
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }




        }
        if (col.tag == "BulletB")
        {
            if (EnemyOnKnockBack == false)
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
            if (EnemyOnKnockBack == false)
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
            if (EnemyOnKnockBack == false)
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
            if (EnemyOnKnockBack == false)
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
            if (EnemyOnKnockBack == false)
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
            if (EnemyOnKnockBack == false)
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
    /// Example at player level 5: PLDamage is 10.5 and MaxHP 58, so one Bullet leaves 47.5 and the
    /// bar target becomes about 0.82. Types B to E add 10, 9, 6 and 7 to PLDamage, while Grenade
    /// and Splash deal a flat 35 and 20.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP = actualHP - 35;

        RefreshHP(actualHP / MaxHP);

    } public void DownHPS()
    {
        actualHP = actualHP - 20;

        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPb()
    {
            actualHP = actualHP - (PLDamage +10);
            RefreshHP(actualHP / MaxHP);

    }

    public void DownHPc()
    {
            actualHP = actualHP - (PLDamage + 9);
            RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
            actualHP = actualHP - (PLDamage + 6);
            RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
            actualHP = actualHP - (PLDamage + 7);
            RefreshHP(actualHP / MaxHP);

    }

    /// <summary>
    /// A hit that ends HP below zero still schedules the defeat, 0.1 s later. This enemy's own
    /// knockback flags keep further hits in that gap out, so they do not schedule it again.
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
            // Play restarts the clip on this one source, so a quick second hit cuts the first
            // sound short.
            audioSource.clip = soundDamage;
            audioSource.Play();

        }
    }

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;

    }
    void EnemyHPController()////
    {

        if (EnemyHPBarr.fillAmount != actualState)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step; at 0.02 s each step moves the
            // fill by 2, more than its whole range, so the bar reaches its target at once.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }


        // Clamping happens after the damage methods stored actualHP / MaxHP, so that target can be
        // negative; Image keeps fillAmount within 0 to 1, so the bar shows empty.
        if (actualHP < 0)
        {
            actualHP = 0;
        }

    }

    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run
        // and can read this object's transforms.
        Destroy(gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // The recovery drop needs DropRecovery to be exactly 1; any other value skips it.
        if(DropRecovery == 1)
        {

            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 18;
        PlayerScript.Score = PlayerScript.Score + 20;
    }

    ///////////////Enemys Max HP by player/////////

    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;

        // At level 5 this gives (10 + 1) - 0.5 = 10.5, and the branch below sets MaxHP to (10.5 +
        // 0.5) * 3 + 25 = 58; at level 10 the values are 20.5 and 88.
        PLDamage = ((PLD * 2)+1)-0.5f;

        // Only levels 5, 10, 15, 20 and 25 set MaxHP; at any other level it keeps its inspector
        // value while PLDamage still follows the level.
        if(PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 25;

        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 25;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 25;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 25;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 25;
        }
    }

    /// <summary>
    /// Both flags rise on a hit; EnemyOnKnockBack drops after 0.1 s and EnemyKnockBack after 0.3 s
    /// in total.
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

    ////////ChangeColor done Attack of sword///////
    ///
    IEnumerator ChangeColorEnemy()
    {
        // Flash sequence: a tint with reduced blue for 0.1 s, then partly transparent for 0.1 s,
        // then plain opaque white.
        spriteRenderer.color = new Color(1, 1, 0.6666667f, 1);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }



    /////Circle colliders in scene/////
    ///
    void OnDrawGizmos()
    {

        // Draws the vision, close and attack radii in the Scene view for tuning the ranges.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);

    }

}
