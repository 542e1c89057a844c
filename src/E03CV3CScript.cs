/*
 * Controls a single enemy that faces the player, shoots two-shot volleys when the player comes
 * within attack range, and takes damage from tagged trigger contacts. Start reads the static
 * player level to pick MaxHP, then fills HP and primes the health bar. Each FixedUpdate eases the
 * bar, refreshes the range flag and facing, and calls Attacking. A hit goes from OnTriggerEnter2D
 * to one of the damage methods and then to CheckHP, which either plays the hurt sound or schedules
 * EnemyDefeat to spawn particles and drops and update static experience, score and enemy counters.
 * Coroutines handle the attack cooldown, hit immunity, the hit flash and the drop phase i.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E03CV3CScript : MonoBehaviour
{
    /// <summary>
    /// Found by the "Player" tag in Start and read each step, so a tagged player must be in the
    /// scene before any enemy starts.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// Here rangeAttack and rangeClose feed the range test, and rangeVision, rangeClose and
    /// rangeAttack appear as gizmo circles.
    /// </summary>
    public float enemySpeed = 4.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5.0f;

    ///Enemy HealtHPoints
    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// Cycled 0 → 1 → 2 → 0 by RandomizeDrop; EnemyDefeat spawns the orb only at 2.
    /// </summary>
    int i = 0;

    ///Enemy Drop
    public float DropRecovery;
    /// <summary>
    /// Only its Length is read here, as the exclusive upper bound for a random index; an empty
    /// array yields 0.
    /// </summary>
    public float[] RandomDrop;

    //Vectors
    public float playerPos;

    //Mechanics
    public static bool faceLeft;
    /// <summary>
    /// These flags belong to each instance, except the static enemyDefeated; one enemy's attack or
    /// knock-back state does not change the others'.
    /// </summary>
    public bool OnRange;
    public bool Attack;
    /// <summary>
    /// Static, so one flag is shared by all instances of this class.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    //GameObjects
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
    /// Keeps the Gatling bullet's transform so its particles spawn at the bullet rather than at
    /// PointImpact.
    /// </summary>
    private Transform colPos;

    //PlayerLevelDameg
    public float PLD;
    public float PLDamage;

    //Barrita
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fill fraction the bar eases toward; it is written by RefreshHP and followed by
    /// EnemyHPController.
    /// </summary>
    private float actualState;
    private float inicialSpeed = 2.0f;
    /// <summary>
    /// Fill change allowed per second. At a 0.02 s fixed step that is 2 per step, which covers the
    /// whole 0 to 1 bar, so any change lands in one step.
    /// </summary>
    private float speed = 100f;

    public Transform CanvasPos;
    public GameObject CanvasE;

    // Start is called before the first frame update
    void Start()
    {
        // Raised once per enemy and lowered again in EnemyDefeat.
        StageTimeScript.NoEnemiesOnField++;
        // This is a global physics setting, repeated by each enemy that starts.
        Physics2D.IgnoreLayerCollision(9,10, true);

        PLD = PlayerScript.PlayerLevel;
        // Has to precede actualHP = MaxHP. MaxHP must be non-zero, from here or the Inspector,
        // since the bar ratios divide by it.
        EnemyMaxHP ();

        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Going through a Vector2 resets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // Static, so starting any enemy clears it for all of them.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform; 

        //Barrita
        actualState = EnemyHPBarr.fillAmount;
        // With the target just copied from the current fill, this changes nothing.
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed );

        //Reseteo de barra segun actual vida.
        EnemyHPBarr.fillAmount = 1;
        // HP equals MaxHP here, so the fill is 1 (29/29 at level 10, for example), and the
        // matching RefreshHP target gives the controller nothing to ease.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP/MaxHP);
    }

    void FixedUpdate()
    {
        //Animator.
        animator.SetBool ("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString ();

        EnemyHPController ();

        // Places the canvas one unit above CanvasPos, with z set to 0 by the Vector2.
        CanvasE.transform.position = new Vector2 (CanvasPos.position.x, CanvasPos.position.y + 1f);

        //Player Pos.
        playerPos = Vector2.Distance(player.position,rb2D.position);

        // OnRange becomes true only through the first branch, which needs ToEvent at 0. With
        // ToEvent at 0 and a distance of 0.5, the first branch is taken, so rangeClose is tested
        // only when ToEvent is non-zero. With ToEvent non-zero and a distance of 2, nothing
        // matches and OnRange stays as it was.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0.00f) 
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

        //Posición del jugador
        if (player.position.x < transform.position.x) 
        {
            // Equal x values skip both branches, leaving scale and faceLeft unchanged.
            transform.localScale = new Vector3 (1f, 1f, 1f);
            // faceLeft is static, so it reflects whichever enemy last ran this step.
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3 (.2f, .2f, 1f);
        } 
        else if(player.position.x > transform.position.x) 
        {
            transform.localScale = new Vector3 (-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3 (-.2f, .2f, 1f);
        }

        // Called every step; the Attack flag stops a new volley until the cooldown ends.
        Attacking ();
        // A fresh coroutine starts each step. Those started while i is 0 each run the full
        // sequence and overlap within that second, while those started at 1 or 2 finish
        // immediately.
        StartCoroutine(RandomizeDrop());
        int j = Random.Range (0, RandomDrop.Length);
	}  

    void Attacking()
    {
        // The first shot fires now and a second fires 0.5 s later. Attack clears 3 s after the
        // first shot, so a player held in range draws roughly one volley every 3 s.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0.00f) 
        {
            Attack = true;
            CanMove = false;
            Instantiate (ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);            
            // The method is named by string here, so renaming SpawnProjectil drops the second shot
            // without a compile error.
            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine (CanAttack ());
        }
    }

    void SpawnProjectil()
    {
            Instantiate (ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    IEnumerator CanAttack()
    {
        // This matches the second shot's 0.5 s delay, so CanMove returns just as it fires.
        yield return new WaitForSeconds (0.5f);
        CanMove = true;
        yield return new WaitForSeconds (2.5f);
        Attack = false;
    }

    IEnumerator RandomizeDrop()
    {
        // Each nested check is true right after its assignment. A single coroutine holds i at 0
        // for 1 s, at 1 for 1 s and at 2 for 2 s, then resets it to 0.
        if (i == 0) 
        {
            yield return new WaitForSeconds (1f);
            i = 1;

            if (i == 1) 
            {
                yield return new WaitForSeconds (1f);
                i = 2;

                if (i == 2) 
                {
                    yield return new WaitForSeconds (2f);
                    i = 0;
                }
            }
        }
    }

    /// <summary>
    /// Each collider has a single tag, so at most one branch fires per contact. Gatling hits check
    /// EnemyKnockBack, which stays on for 0.3 s, while the rest check EnemyOnKnockBack, which stays
    /// on for 0.1 s. After a hit at t = 0, a BulletB at t = 0.15 s still deals damage, but a
    /// Gatling bullet does not.
    /// </summary>
    private void OnTriggerEnter2D (Collider2D col)
    {
        // DAÑOS ENEMIGO
        //Daño Bala Gatlin
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack) 
        {
            colPos = col.transform;
            Instantiate (HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP ();
            StartCoroutine (OutOfKnockBack ());
            StartCoroutine (ChangeColorEnemy ());
        }
        //Daño Bala Normal        
        if (col.tag == "Bullet" && !EnemyOnKnockBack) 
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP ();
            StartCoroutine (OutOfKnockBack ());
            StartCoroutine (ChangeColorEnemy ());
        }
        //Daño Bala B
        if (col.tag == "BulletB" && !EnemyOnKnockBack) 
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP ();
            StartCoroutine (OutOfKnockBack ());
            StartCoroutine (ChangeColorEnemy ());
        }
        //Daño Bala C
        if (col.tag == "BulletC" && !EnemyOnKnockBack) 
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc(); 
            CheckHP ();
            StartCoroutine (OutOfKnockBack ());
            StartCoroutine (ChangeColorEnemy ());
        }
        //Daño Bala D
        if (col.tag == "BulletD" && !EnemyOnKnockBack) 
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd(); 
            CheckHP ();
            StartCoroutine (OutOfKnockBack ());
            StartCoroutine (ChangeColorEnemy ());
        }
        //Daño Bala E
        if (col.tag == "BulletE" && !EnemyOnKnockBack) 
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe(); 
            CheckHP ();
            StartCoroutine (OutOfKnockBack ());
            StartCoroutine (ChangeColorEnemy ());
        }
        //Daño Grenade
        if (col.tag == "Grenade" && !EnemyOnKnockBack) 
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG(); 
            CheckHP ();
            StartCoroutine (OutOfKnockBack ());
            StartCoroutine (ChangeColorEnemy ());
        }
        //Daño Splash
        if (col.tag == "Splash" && !EnemyOnKnockBack) 
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS(); 
            CheckHP ();
            StartCoroutine (OutOfKnockBack ());
            StartCoroutine (ChangeColorEnemy ());
        }
    }

    public void DownHP ()
    {
        // HP may drop below zero, which gives a negative ratio, and EnemyHPController raises it
        // back to 0 on the next step. With MaxHP 24: one hit leaves 4 (ratio about 0.17), and a
        // second leaves −16 (ratio about −0.67).
        actualHP += -20f;
        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPG ()
    {
        actualHP += -35f;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPS ()
    {
        actualHP += -20f;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPb ()
    {
        actualHP += -20f;
        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPc ()
    {
        // With level 10's MaxHP of 29, one hit leaves exactly 0, and CheckHP treats that as a
        // defeat.
        actualHP += -29f;
        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPd ()
    {
        actualHP += -35f;
        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPe ()
    {
        // This is not less than the top MaxHP of 42, so a single hit takes a full-health enemy to
        // 0 or below at any listed level.
        actualHP += -42f;
        RefreshHP(actualHP/MaxHP);
    }

    public void CheckHP ()
    {
        // Shared static, reset by every hit on any enemy of this class.
        enemyDefeated = false;
        if (actualHP <= 0) {
            // The delayed call lets the hit particles spawn before the object is destroyed. A
            // further hit in that 0.1 s is kept out by this enemy's own knockback flags, so it
            // queues no second EnemyDefeat.
            Invoke ("EnemyDefeat", 0.1f);
        }
        else
        {
            // The hurt sound is heard only when the enemy survives the hit.
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    public void RefreshHP(float healthPercentage)
    {
        // Sets the target only; the bar catches up in the next FixedUpdate.
        actualState = healthPercentage;
    }

    private void EnemyHPController()
    {
        // MoveTowards stops exactly on the target, so once it arrives this exact check skips
        // further calls.
        if (EnemyHPBarr.fillAmount != actualState) {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // These clamps run after RefreshHP, so actualState can keep a negative ratio; Image
        // fillAmount is held within 0 to 1 on its own.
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
        // Destroy is deferred to the end of the frame, so the spawns and counters below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb appears only when the defeat falls in the phase where i is 2.
        if (i == 2) 
        {
            Instantiate (OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // Only a value of exactly 1 spawns the recovery drop.
        if (DropRecovery == 1f) 
        {
            Instantiate (DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Fixed rewards added to static totals shared by every enemy.
        PlayerScript.PlayerExp += 18f;
        PlayerScript.Score += 20f;
        // Undoes the increment made in Start.
        StageTimeScript.NoEnemiesOnField--;
    }

    void EnemyMaxHP()
    {
        // Only exact level matches set MaxHP. Any other level, such as 12, leaves the Inspector
        // value in place.
        if (PlayerScript.PlayerLevel == 5) 
        {
            MaxHP = 24f;
        }
        if (PlayerScript.PlayerLevel == 10) 
        {
            MaxHP = 29f;
        }
        if (PlayerScript.PlayerLevel == 15) 
        {
            MaxHP = 34f;
        }

        if (PlayerScript.PlayerLevel == 20) 
        {
            MaxHP = 37f;
        }

        if (PlayerScript.PlayerLevel == 25) 
        {
            MaxHP = 42f;
        }
    }

    IEnumerator OutOfKnockBack()
    {       
        // Both flags rise together. EnemyOnKnockBack falls after 0.1 s and EnemyKnockBack after
        // 0.3 s, giving the two immunity spans that OnTriggerEnter2D reads.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds (0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds (0.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {
        // Tinted, then part transparent, then opaque white, about 0.1 s apart. Overlapping hits
        // start overlapping sequences, and the last one to finish sets the colour.
        Color colorA = new Color (1f, 1f, 0.6666667f, 1f); 
        spriteRenderer.color = colorA;
        yield return new WaitForSeconds (0.1f);
        Color colorB = new Color (1f, 1f, 1f, 0.7058824f); 
        spriteRenderer.color = colorB;
        yield return new WaitForSeconds (0.1f);
        Color colorC = new Color (1f, 1f, 1f, 1f); 
        spriteRenderer.color = colorC;
    }

    //Enemy OnRange Gizmos
    void OnDrawGizmos(){
        // Drawn only when the editor renders gizmos, centred on the enemy's current position.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
