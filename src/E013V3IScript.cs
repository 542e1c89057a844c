/*
 * Controls one ranged enemy in a 2D Unity scene: each physics step it measures the player's
 * distance, chases inside rangePersecution, sets OnRange, faces the player and fires a
 * two-projectile burst when ready. Start computes health from the player's level; trigger hits
 * from the player's projectile tags reduce it, and each hit starts a knockback window and a colour
 * flash. The HP bar follows a stored target fraction that damage methods set through RefreshHP and
 * EnemyHPController approaches each step. At zero health the enemy removes itself after 0.1 s,
 * spawns effects and drops, and adds to PlayerScript's experience and score.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E013V3IScript : MonoBehaviour
{
    //AI Enemigo
        public float enemySpeed = 4.5f;
        public float rangeVision = 6f;

        public float rangeClose = 1f;

        public float rangeShoot = 1.5f;

        /// <summary>
        /// Below this distance, with PlayerScript.ToEvent at 0, OnRange turns true and Attacking
        /// may fire.
        /// </summary>
        public float rangeAttack = 2.5f;

        /// <summary>
        /// The chase only runs while playerPos is at most this distance.
        /// </summary>
        public float rangePersecution = 5f;
    
        /// <summary>
        /// Found once in Start by the "Player" tag; all distance and facing checks use it.
        /// </summary>
        Transform player;

    //sprite
        public SpriteRenderer spriteRenderer;

    
    //ANIMATOR
        public Animator animator;

    
    //FISICAS
        public Rigidbody2D rb2D;
        public Collider2D colaider;

    //Stats
        public float actualHP;
        public float MaxHP;

        /// <summary>
        /// Drop phase counter stepped through 0, 1 and 2 by RandomizeDrop; the orb drops on defeat
        /// only while it is 2.
        /// </summary>
        int i;

        /// <summary>
        /// The recovery item drops on defeat only when this equals exactly 1.
        /// </summary>
        public float DropRecovery;
        public float[] RandomDrop;

    //Variables
        private float inicialSpeed = 2f;

        /// <summary>
        /// HP bar rate: per step the fill may move speed times the step time, so 100 at a 0.02 s
        /// step allows 2, more than the full 0..1 range, and the bar lands on its target in one
        /// step.
        /// </summary>
        private float speed = 100f;

        public float playerPos;

        /// <summary>
        /// faceLeft and enemyDefeated are static and shared by all instances; other flags belong to
        /// each enemy, so one enemy's knockback or attack state does not affect the others.
        /// </summary>
        public static bool faceLeft;

        public bool OnRange;

        public bool Attack;

        public static bool enemyDefeated;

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

    //HP Controler
        public float PLD;
        /// <summary>
        /// Basic hit damage and base of MaxHP, both derived in EnemyMaxHP from the player level.
        /// </summary>
        public float PLDamage;

        public Image EnemyHPBarr;

        public Text EnemyMaxHPtext;

        /// <summary>
        /// Target fill fraction for the HP bar; RefreshHP writes it and EnemyHPController moves the
        /// bar toward it.
        /// </summary>
        private float actualState;


    //Ajustar canvas
        public Transform CanvasPos;
        public GameObject CanvasE;

    // Start is called before the first frame update
    void Start()
    {
        // Disables collisions between physics layers 9 and 10 globally, for every object on those
        // layers.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        PLD = PlayerScript.PlayerLevel;

        // Has to precede the actualHP assignment because it sets MaxHP; at levels other than 5,
        // 10, 15, 20 or 25 MaxHP stays at its Inspector value.
        EnemyMaxHP();
        
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        // Going through a Vector2 discards z, so the enemy keeps x and y and moves to z = 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // The static flag is shared, so any enemy's Start clears it for every enemy.
        enemyDefeated = false;

        EnemyOnKnockBack = false;

        EnemyKnockBack = false;

        CanMove = true;

        Attack = false;

        // Start throws if nothing tagged Player exists yet, because the result is used
        // immediately.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        //HP bar magic
        actualState = EnemyHPBarr.fillAmount; 
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount,actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP/MaxHP;

        RefreshHP(actualHP/MaxHP);
        //Fin Magic
    }

    // Called every physics step
    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        // Keeps actualHP within 0..MaxHP and eases the bar toward actualState.
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Speed is 0 during knockback, which OutOfKnockBack holds for 0.1 s after each hit.
        if(EnemyOnKnockBack)
        {
                enemySpeed = 0f;
        }

        else if(!EnemyOnKnockBack)
        {
                enemySpeed = 4.5f;
        }

        // Chases only outside knockback, with no attack cooldown and ToEvent at 0. Example: 4.5
        // units per second over a 0.02 s step moves the enemy 0.09 units toward the player.
        if(playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0f)
        {
            Vector2 target = new Vector2(player.position.x, player.position. y);

            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(newPos);
        }

        if(playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }

        else
        {
            enemySpeed = 4.5f;
        }

        // OnRange is left as it was when the distance equals rangeAttack, or when an event is
        // active and the distance lies between rangeClose and rangeAttack. Example: distance 2.0
        // with ToEvent non-zero fails all three tests, so nothing is written.
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0f)
        {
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

        // Faces the player by mirroring the x scale: 1 with faceLeft true when the player is to
        // the left, -1 when to the right, and the canvas x scale follows the same sign. Equal x
        // changes nothing.
        if(player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale  = new Vector3(0.2f, 0.2f, 1f);
        }

        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale  = new Vector3(-0.2f, 0.2f, 1f);
        }

        // Follows the OnRange update, so the attack uses this step's distance.
        Attacking();

        // A drop-phase coroutine starts every step; only one begun while i is 0 moves the phase
        // on, and the rest end immediately.
        StartCoroutine(RandomizeDrop());

        Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Fires one projectile now and a second after 0.5 s when the player is in range, no cooldown
    /// runs and no event is active. CanAttack then keeps Attack true for 3 s, blocking both another
    /// burst and the chase.
    /// </summary>
    void Attacking()
    {
        if(OnRange && !Attack && PlayerScript.ToEvent == 0f)
        {
            Attack = true;

            CanMove = false;

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

            // Invoke looks the method up by its name string, so renaming SpawnProjectil drops the
            // second shot without a compile error.
            Invoke("SpawnProjectil", 0.5f);
            
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    

    /// <summary>
    /// Cooldown: CanMove returns after 0.5 s and Attack clears after 3 s in total, so bursts are at
    /// least 3 s apart.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);

        CanMove = true;

        yield return new WaitForSeconds(2.5f);

        Attack = false;
    }

    /// <summary>
    /// Steps i from 0 to 1 after 1 s, to 2 after 1 s more, then back to 0 after another 2 s. If i
    /// is not 0 at start it ends at once, and each inner check always passes once reached.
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

    /// <summary>
    /// The tag picks the damage method, and every hit then runs CheckHP, knockback and a colour
    /// flash. BulletGatlingun is gated by EnemyKnockBack (0.3 s after a hit) and spawns particles
    /// at the bullet; the other tags are gated by EnemyOnKnockBack (0.1 s) and spawn them at
    /// PointImpact.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;

            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            DownHP();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHP();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());
        }
        
        if(col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPb();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPc();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPd();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPe();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());
        }

        // Grenade and Splash use fixed damage, 40 and 30, independent of the player level.
        if(col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPG();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Splash" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPS();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Player")
        {
            bool onHG = PlayerScript.OnHG != 0;
        }
    }

    /// <summary>
    /// Takes PLDamage off and passes the new fraction to RefreshHP; a negative actualHP is clamped
    /// on the next EnemyHPController call.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;

        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPG()
    {
        actualHP = actualHP - 40f;

        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 30f;

        RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// Example at player level 5: PLDamage is 10.5, so this hit removes 22.5.
    /// </summary>
    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage + 12f);

        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 10f);

        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 9f);

        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 7f);

        RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// At zero or below, defeat is scheduled 0.1 s later by name through Invoke; otherwise the hurt
    /// clip is loaded into the source and played.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;

        if(actualHP <= 0f)
        {
            Invoke("EnemyDefeat", 0.1f);
        }

        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    //HP BAR
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    private void EnemyHPController()
    {
        if(EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount,actualState, Time.deltaTime * speed);
        }

        if(actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }

        if(actualHP < 0f)
        {
            actualHP = 0f;
        }
    }
    //Fin HP Bar

    public void EnemyDefeat()
    {
        // Destroy is applied at the end of the frame, so the spawns below still read this object's
        // transforms.
        Destroy(gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb drops only if the phase counter is 2 when defeat runs.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if(DropRecovery == 1f)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Rewards are added directly to PlayerScript's static counters: 18 to PlayerExp and 22 to
        // Score.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 18f;

        PlayerScript.Score = PlayerScript.Score + 22f;
    }

    /// <summary>
    /// PLDamage = level * 2 + 0.5, and MaxHP = (PLDamage + 0.5) * 3 + 30 at every listed level.
    /// Example: level 5 gives PLDamage 10.5 and MaxHP 11 * 3 + 30 = 63; level 25 gives 50.5 and
    /// 153. Levels are compared exactly, so any other level leaves MaxHP unchanged.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;

        PLDamage = PLD*2f +1f - 0.5f;

        if(PlayerScript.PlayerLevel == 5f)
        {
            MaxHP = ((PLDamage + 0.5f)*3f)+30f;
        }

        if(PlayerScript.PlayerLevel == 10f)
        {
            MaxHP = ((PLDamage + 0.5f)*3f)+30f;
        }

        if(PlayerScript.PlayerLevel == 15f)
        {
            MaxHP = ((PLDamage + 0.5f)*3f)+30f;
        }

        if(PlayerScript.PlayerLevel == 20f)
        {
            MaxHP = ((PLDamage + 0.5f)*3f)+30f;
        }

        if(PlayerScript.PlayerLevel == 25f)
        {
            MaxHP = ((PLDamage + 0.5f)*3f)+30f;
        }
    }

    /// <summary>
    /// Sets both flags, then clears EnemyOnKnockBack after 0.1 s and EnemyKnockBack after 0.3 s in
    /// total; the first pauses the chase and gates most hits, and the second gates only Gatling
    /// bullets.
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
    /// Flash: a yellow tint (blue at 170/255) for 0.1 s, then white at 180/255 alpha for 0.1 s,
    /// then opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color newColor2 = new Color(1f, 1f, (170/255f), 1f);
        spriteRenderer.color = newColor2;

        yield return new WaitForSeconds(0.1f);

        Color newColor1 = new Color(1f, 1f, 1f, (180/255f));
        spriteRenderer.color = newColor1;

        yield return new WaitForSeconds(0.1f);

        Color newColor3 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = newColor3;
    }

    /// <summary>
    /// Scene-view circles for rangeVision, rangeClose and rangeAttack; the chase range is not
    /// drawn.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        Gizmos.DrawWireSphere(transform.position, rangeVision);

        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
