/*
 * Drives an enemy that walks toward the player, turns to face them, and loses health when tagged
 * bullets hit it. Each FixedUpdate measures the distance to the player. It moves the Rigidbody2D
 * while the player is inside rangeVision and no knockback or PlayerScript.ToEvent is active, then
 * updates OnRange and flips the sprite. OnTriggerEnter2D sends each bullet tag to a DownHP variant
 * whose damage is scaled by PlayerScript.PlayerLevel, then runs CheckHP, knockback and a fade.
 * When health reaches zero, EnemyDefeat removes the enemy, may drop an orb depending on the i
 * counter kept by RandomizeDrop, and adds experience to PlayerScript.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class E01BScript : MonoBehaviour
{
    /// <summary>
    /// FixedUpdate reassigns this to 0 or 2 from the knockback state every physics step, so a value
    /// set in the Inspector only lasts until the first step.
    /// </summary>
    public float enemySpeed = 2f;
    /// <summary>
    /// FixedUpdate moves the enemy toward the player only while their distance is below this
    /// radius.
    /// </summary>
    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack= 1.5f;
    public float rangePersecution = 2.5f;
    /// <summary>
    /// Start copies this into actualHP, and the damage methods subtract from actualHP only, so this
    /// value itself never changes.
    /// </summary>
    public float MaxHP = 10f;

    /// <summary>
    /// RandomizeDrop advances this counter 0, 1, 2 and back to 0. EnemyDefeat spawns an orb only
    /// when it reads 2.
    /// </summary>
    private int i;

    /// <summary>
    /// Holds the distance from the player to this Rigidbody2D, recomputed at the start of each
    /// FixedUpdate.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// This class never looks the player up, so it has to be assigned in the Inspector; FixedUpdate
    /// reads its position every step.
    /// </summary>
    public Transform player;

    public Rigidbody2D rb2D;
    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// faceLeft and enemyDefeated are static, so every E01BScript instance shares them; one enemy
    /// being defeated changes enemyDefeated for all. The knockback and attack flags are per enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public Animator animator;
    public Collider2D colaider;
    public float actualHP;

    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;

    public Transform PointImpact;
    public GameObject HitParticlesPrefab;

    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;

    //Orbes
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;

    //SoundsEffects
    public AudioSource audioSource;
    public AudioClip soundDamage;

    void Start()
        {
            // IgnoreLayerCollision is global to the 2D physics world, so this disables contacts
            // between layers 9 and 10 for every object, not just this enemy.
            Physics2D.IgnoreLayerCollision(9, 10, true);
            actualHP = MaxHP;            
            // Replaces any Rigidbody2D assigned in the Inspector with the one on this GameObject.
            rb2D = GetComponent<Rigidbody2D>();
            transform.position = new Vector2(transform.position.x, transform.position.y);
            // Because the field is static, each enemy's Start resets it for every instance.
            enemyDefeated = false;
            EnemyOnKnockBack = false;
            Attack = false;
        }
    
    void FixedUpdate() 
        {

            //PLAYER POSITION
                playerPos = Vector2.Distance(player.position, rb2D.position);

            //KNOCKBACK
                if(EnemyOnKnockBack) //stop the enemy while in knockback
                {
                    enemySpeed = 0; // change speed when knockback, don't touch
                }
                else if(!EnemyOnKnockBack)
                {
                    enemySpeed = 2; // change speed when normal, don't touch
                }

            //ENEMY MOVEMENT
                if(playerPos < rangeVision && !EnemyOnKnockBack && PlayerScript.ToEvent == 0) 
                {
                    // The target is one unit left of the player on x. MoveTowards caps each step
                    // at enemySpeed * Time.deltaTime, e.g. 2 * 0.02 = 0.04 units at a 0.02 s fixed
                    // step.
                    Vector2 EPosition = new Vector2(player.position.x -1, player.position.y);

                    Vector2 enemyPosition = Vector2.MoveTowards(rb2D.position, EPosition, enemySpeed * Time.deltaTime);

                    // MovePosition moves the body through the physics system rather than by
                    // setting transform.position directly.
                    rb2D.MovePosition(enemyPosition);
                }

            //ATTACK LOGIC
            if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
            {
                // Trace with rangeAttack 1.5 and rangeClose 1: a distance of 1.2 sets OnRange true
                // and 2 sets it false. While ToEvent is nonzero, 0.5 sets it false, and 1.2 leaves
                // it unchanged because no branch matches.
                OnRange = true;
            }
            else if(playerPos > rangeAttack)
            {
                OnRange = false;
            }
            else if(playerPos < rangeClose)
            {
                OnRange = false;
            }

            // The x scale is 1 when the player is to the left and -1 when to the right. When both
            // x values are equal, the previous facing is kept.
            if (player.position.x < transform.position.x)
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
                faceLeft = true;
            }
            else if(player.position.x > transform.position.x)
            {
                transform.localScale = new Vector3(-1f, 1f, 1f);
                faceLeft = false;
            }

            // A new RandomizeDrop starts every physics step. Any that find i nonzero finish at
            // once, so the counter keeps cycling for as long as the enemy exists.
            StartCoroutine(RandomizeDrop());
        }
    
            IEnumerator CanAttack()
            {
                yield return new WaitForSeconds(3f);
            }
            public void ES5Projectil()
            {
            }
    //Check Enemy is Moving
            void CheckMoving()
            {
            }
    //Randomize Drop
            IEnumerator RandomizeDrop()
            {
                // Cycle timing: i becomes 1 after 1 s, 2 after another 1 s, and 0 after 2 s more.
                // Every coroutine started while i is still 0 also enters this wait, so several can
                // run the same cycle together.
                if(i == 0)
                {
                    yield return new WaitForSeconds(1);
                    i = 1;
                    if(i == 1)
                    {
                        yield return new WaitForSeconds(1);
                        i = 2;
                        if(i == 2)
                        {
                            yield return new WaitForSeconds(2);
                            i = 0;
                        }
                    }
                }
            }

    //TAKE DAMAGE
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Each bullet tag runs the same order: particles, damage, HP check, knockback, timer,
        // fade. EnemyKnocbak must run before OutOfKnockBack starts, because the coroutine only
        // waits and clears the flag if it is already set. Further bullet hits are ignored while
        // EnemyOnKnockBack is true.
        if (col.tag == "Bullet")
        {
            if(!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHP();
                CheckHP();
                EnemyKnocbak();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        // BulletB through BulletE differ from Bullet only in which damage table they call.
        if (col.tag == "BulletB")
        {
            if(!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPb();
                CheckHP();
                EnemyKnocbak();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletC")
        {
            if(!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPc();
                CheckHP();
                EnemyKnocbak();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletD")
        {
            if(!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPd();
                CheckHP();
                EnemyKnocbak();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletE")
        {
            if(!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPe();
                CheckHP();
                EnemyKnocbak();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        // Touching the player while PlayerScript.OnHG is 0 sets PlayerScript.cgType to 1; this
        // enemy's own state is left untouched.
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            PlayerScript.cgType = 1;
        }

    }
    
        //DAMAGES

        public void DownHP()
        {
            // Damage by player level: below 5 and 5 to 14 both remove 1, 15 to 19 remove 2, and 20
            // or more remove 3.
            if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
            {
                actualHP = actualHP - 1; 
            }
            else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
            {
                actualHP = actualHP - 2;
            }
            else if (PlayerScript.PlayerLevel >= 20)
            {
                actualHP = actualHP - 3;
            }
            else
            {
                actualHP = actualHP - 1;
            }
        }

        /// <summary>
        /// Uses the same level brackets as DownHP; for example, a BulletB hit at level 17 removes
        /// 3.
        /// </summary>
        public void DownHPb()
        {
            if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
            {
                actualHP = actualHP - 2; 
            }
            else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
            {
                actualHP = actualHP - 3;
            }
            else if (PlayerScript.PlayerLevel >= 20)
            {
                actualHP = actualHP - 5;
            }
            else
            {
                actualHP = actualHP - 2;
            }
        }

        /// <summary>
        /// At level 12 a BulletC hit removes 3, so a fresh enemy with the default MaxHP of 10 drops
        /// to 7.
        /// </summary>
        public void DownHPc()
        {
            if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
            {
                actualHP = actualHP - 3; 
            }
            else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
            {
                actualHP = actualHP - 5;
            }
            else if (PlayerScript.PlayerLevel >= 20)
            {
                actualHP = actualHP - 6;
            }
            else
            {
                actualHP = actualHP - 3;
            }
        }

        public void DownHPd()
        {
            if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
            {
                actualHP = actualHP - 5; 
            }
            else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
            {
                actualHP = actualHP - 7;
            }
            else if (PlayerScript.PlayerLevel >= 20)
            {
                actualHP = actualHP - 9;
            }
            else
            {
                actualHP = actualHP - 5;
            }
        }

        /// <summary>
        /// At level 20 or above this removes 14, more than the default MaxHP of 10, so a single
        /// BulletE hit defeats a fresh enemy.
        /// </summary>
        public void DownHPe()
        {
            if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
            {
                actualHP = actualHP - 9; 
            }
            else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
            {
                actualHP = actualHP - 11;
            }
            else if (PlayerScript.PlayerLevel >= 20)
            {
                actualHP = actualHP - 14;
            }
            else
            {
                actualHP = actualHP - 9;
            }
        }

        //CHECK HP
        public void CheckHP()
        {
            // The flag is shared and static; it is set back to false on every hit just before
            // EnemyKnocbak reads it.
            enemyDefeated = false;
            if (actualHP <= 0) // Defeat enemy
            {
                // Defeat is delayed 0.1 s through Invoke, which looks the method up by its name,
                // so renaming EnemyDefeat would stop it without an error. The knockback set right
                // after this call blocks bullet hits in the meantime.
                Invoke("EnemyDefeat", .1f);
            }
            else //Sound
            {
                audioSource.clip = soundDamage;
                audioSource.Play();
            }
        }

        public void EnemyDefeat()
        {
            // Destroy takes effect at the end of the frame, so the particle, orb and experience
            // steps below still run.
            Destroy(gameObject); // Deleate enemy
            Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

            // An orb drops only if the RandomizeDrop cycle happens to be at 2 when the defeat
            // fires.
            if(i == 2) //Probabilidade de cair orbes
            {
                Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
            }

            // Each defeat adds 20 to the shared PlayerScript.PlayerExp.
            PlayerScript.PlayerExp = PlayerScript.PlayerExp + 20;
        }

    //ENEMY KNOCKBACK
    private void EnemyKnocbak()
    {
        // Skipped while the static enemyDefeated is true; CheckHP resets it to false on every hit
        // before this runs.
        if(!enemyDefeated)
        {
            if(!EnemyOnKnockBack)
            {
                EnemyOnKnockBack = true;
            }
        }
    }

    IEnumerator OutOfKnockBack()
    {
        if(EnemyOnKnockBack)
        {
            // Knockback lasts 1 s. During it, FixedUpdate holds enemySpeed at 0 and skips
            // movement.
            yield return new WaitForSeconds(1);
            EnemyOnKnockBack = false;
        }
    }

    // ENEMY CHANGE COLOR WHEN BULLET HIT

    IEnumerator ChangeColorEnemy()
    {
        // The sprite stays white at reduced alpha for 2 s, then returns to full opacity. Knockback
        // ends after 1 s, so a later hit can start a second fade, and the first one to finish
        // restores opacity while the second is still waiting.
        Color enemyhiit = new Color(1f, 1f, 1f, 0.294117665f);
            spriteRenderer.color = enemyhiit;

        yield return new WaitForSeconds(2);

        Color enemyOUT = new Color(1f, 1f, 1f, 1f);
            spriteRenderer.color = enemyOUT;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Draws one green wire circle per range radius around the enemy in the Scene view.
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeShoot);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
