/*
 * Drives one ranged enemy through Unity's physics loop. Start sizes its health from the player's
 * level and resolves its references. Each FixedUpdate then refreshes the health bar, chases the
 * player within rangePersecution, turns to face them and calls Attacking to fire when in range.
 * Trigger hits pick a damage amount from the collider's tag, then CheckHP either plays the hurt
 * sound or schedules EnemyDefeat, which spawns particles and optional drops. Timed coroutines
 * clear the attack and knockback flags, so their waits set the enemy's rhythm. The static fields
 * faceLeft and enemyDefeated are shared by every instance of this class, and the last writer wins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that chases the player, fires a three-shot spread in range, and on death grants 20
/// experience and 36 score. Each instance keeps its own knockback and attack cooldown flags.
/// </summary>
public class E021IV3Script : MonoBehaviour
{
        /// <summary>
        /// Inspector default. EnemyMaxHP overwrites it only for the player levels it lists, so at
        /// any other level this value stands.
        /// </summary>
        public float MaxHP = 7f;
        public float enemyStandardSpeed = 1.5f;
        public float rangeVision = 6f;
        public float rangeClose = 1f;
        public float rangeAttack = 3f;
        public float rangePersecution = 6.5f;

        float inicialSpeed = 2;

        private Transform player;
        public SpriteRenderer spriteRenderer;
        public Animator animator;
        public Rigidbody2D rb2D;
        public Collider2D colaider;
        public float actualHP;
        public float enemySpeed;
        /// <summary>
        /// Speed assigned while in knockback or within rangeClose. The chase step itself only runs
        /// outside knockback.
        /// </summary>
        public float closeSpeed;
        /// <summary>
        /// Phase counter moved by RandomizeDrop from 0 to 1 to 2 and back to 0. An orb drops only
        /// if it reads 2 when EnemyDefeat runs.
        /// </summary>
        int i;
        /// <summary>
        /// A recovery item spawns on defeat only when this equals exactly 1.
        /// </summary>
        public float DropRecovery;
        public float[] RandomDrop;
        public float playerPos;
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
        public Transform ProjectilSpawnA;
        public Transform ProjectilSpawnB;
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
        /// Per-hit damage of a plain bullet, derived from the player level in EnemyMaxHP.
        /// </summary>
        public float PLDamage;
        /// <summary>
        /// Rate for the health bar's MoveTowards, in fill units per second.
        /// </summary>
        float speed = 100f;

        public Image EnemyHPBarr;
        public Text EnemyMaxHPtext;
        /// <summary>
        /// Target fill fraction that the bar eases toward on each physics step.
        /// </summary>
        float actualState;

        public Transform CanvasPos;

        public GameObject CanvasE;
    private void Start()
    {
        // With the purchase, the default speed drops from 1.5 to 0.5 units per second. Each
        // instance applies this once, when it spawns.
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed -= 1f;
        }
        else
        {
            enemyStandardSpeed -= 0;
        }
        // This is a global physics setting: it turns off collisions between layers 9 and 10 for
        // every object, not only for this enemy.
        Physics2D.IgnoreLayerCollision(9, 10);


        PLD = PlayerScript.PlayerLevel;
        // MaxHP must be computed before actualHP copies it on the next line.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // The result is dereferenced at once, so an object tagged Player must exist when this
        // enemy starts.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        // Both the fill and the target end at actualHP / MaxHP, which is 1 here, so no easing
        // shows on spawn.
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = (actualHP / MaxHP);
        RefreshHP(actualHP / MaxHP);
    }
        private void FixedUpdate()
        {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        // Eases the bar and clamps actualHP into 0..MaxHP before the rest of this step reads it.
        EnemyHPController();
        CanvasE.transform.position = new Vector2 (CanvasPos.position.x, CanvasPos.position.y +1);

        // Every range check below uses this distance. With the defaults, the enemy chases inside
        // 6.5, shoots inside 3 and counts as close inside 1.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if(EnemyOnKnockBack)
        {
            enemySpeed = closeSpeed;
            
        }
        else if(!EnemyOnKnockBack)
        {
            enemySpeed = enemyStandardSpeed;
            
        }

        // Chasing stops during knockback, during the whole 3 s attack cooldown, and while
        // PlayerScript.ToEvent is nonzero.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
            {
                Vector2 target = new Vector2(player.position.x, player.position.y);
                // Time.deltaTime inside FixedUpdate is the fixed step, so at the default 0.02 s
                // and a speed of 1.5 the enemy moves 0.03 units per step.
                Vector2 newPosition = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
                rb2D.MovePosition(newPosition); // mueve a la posicion especifica
                
            }
            if (playerPos <= rangeClose)
            {
            enemySpeed = closeSpeed;
            }
            else
            {
            enemySpeed = enemyStandardSpeed;
            }
            // At exactly rangeAttack, or inside it during an event but outside rangeClose, no
            // branch matches and OnRange keeps its last value.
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

        // An equal x counts as left. The body flips by mirroring its x scale, and the canvas x
        // scale takes the matching sign.
        if (player.position.x <= transform.position.x) //face to left
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x) //face to right
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }
        // Called every step. Attacking does nothing until OnRange is set and the previous cooldown
        // has cleared Attack.
        Attacking();
        // Started on every physics step. RandomizeDrop returns at once unless i is 0.
        StartCoroutine(RandomizeDrop());
    }
        /// <summary>
        /// Fires the first shot at once and sets Attack. Attack blocks both re-entry and chasing
        /// until CanAttack clears it three seconds later.
        /// </summary>
        private void Attacking()
        {
            if (OnRange && Attack == false && PlayerScript.ToEvent == 0)
            {
                Attack = true;
                CanMove = false;
            
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke finds the method by its name, so renaming SpawnProjectil silently stops the
            // two side shots, which follow 0.5 s after the first.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
            }
        }
        private void SpawnProjectil()//spawn del proyectil
        {
            Instantiate(ProjectilPrefab, ProjectilSpawnA.position, ProjectilSpawnA.rotation);
            Instantiate(ProjectilPrefab, ProjectilSpawnB.position, ProjectilSpawnB.rotation);
        }

        /// <summary>
        /// CanMove returns after 0.5 s and Attack clears after 3 s in total, which allows at most
        /// one volley every 3 s.
        /// </summary>
        IEnumerator CanAttack()
        {
            yield return new WaitForSeconds(.5f);
            CanMove = true;
            yield return new WaitForSeconds(2.5f);
            Attack = false;
        }
        /// <summary>
        /// A call that finds i at 0 waits 1 s and sets 1, waits 1 s and sets 2, then waits 2 s and
        /// resets it to 0.
        /// </summary>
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
        void OnTriggerEnter2D(Collider2D col)
        {
        // Gatling rounds are gated by EnemyKnockBack, which stays set for 0.3 s. Every other tag
        // checks EnemyOnKnockBack, which is set for only 0.1 s.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            // Gatling hit particles appear where the round is. The other tags use the fixed
            // PointImpact.
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // Each branch applies damage, checks for death, then starts the knockback and flash
            // coroutines. Damage must come before CheckHP.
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
        /// <summary>
        /// Damage goes straight into actualHP and may push it below 0. EnemyHPController clamps it
        /// on the next physics step, after RefreshHP has already taken the unclamped ratio.
        /// </summary>
        public void DownHP()
        {

            actualHP -= PLDamage;
            RefreshHP(actualHP / MaxHP);         

        }
        public void DownHPG()
        {

            // Grenade damage is flat and ignores the player level. At level 3 (MaxHP 15), one
            // grenade leaves 0 HP.
            actualHP -= 15;
            RefreshHP(actualHP / MaxHP);

        }
        public void DownHPS()
        {

            actualHP -= 12;
            RefreshHP(actualHP / MaxHP);

        }
        /// <summary>
        /// BulletB and BulletC add 3 to the level damage, BulletD adds 5 and BulletE adds 7.
        /// </summary>
        public void DownHPb()
        {

            actualHP -= PLDamage + 3;
            RefreshHP(actualHP / MaxHP);

        }
        public void DownHPc()
        {

            actualHP -= PLDamage + 3;
            RefreshHP(actualHP / MaxHP);

        }
        public void DownHPd()
        {

            actualHP -= PLDamage + 5;
            RefreshHP(actualHP / MaxHP);

        }
        public void DownHPe()
        {

            actualHP -= PLDamage + 7;
            RefreshHP(actualHP / MaxHP);

        }

        void EnemyMaxHP()
        {
            PLD = PlayerScript.PlayerLevel;
            // Level damage is level × 2 + 0.5, for example 6.5 at level 3. A 15-HP enemy at that
            // level takes three plain bullets: 8.5, 2, then -4.5.
            PLDamage = PLD * 2 + 1 - 0.5f;
            /////No mover
            if (PlayerScript.PlayerLevel < 5f)
            {
                // Every branch yields 4 × level + 3, for example 15 at level 3. Levels above 4
                // other than 5, 10, 15, 20 and 25 keep the inspector MaxHP.
                MaxHP = (PLDamage + 0.5f) * 2 + 1;
            }
            if (PlayerScript.PlayerLevel == 5f)
            {
                MaxHP = (PLDamage + 0.5f) * 2 + 1;
            }
            if (PlayerScript.PlayerLevel == 10f)
            {
                MaxHP = (PLDamage + 0.5f) * 2 + 1;
            }
            if (PlayerScript.PlayerLevel == 15f)
            {
                MaxHP = (PLDamage + 0.5f) * 2 + 1;
            }
            if (PlayerScript.PlayerLevel == 20f)
            {
                MaxHP = (PLDamage + 0.5f) * 2 + 1;
            }
            if (PlayerScript.PlayerLevel == 25f)
            {
                MaxHP = (PLDamage + 0.5f) * 2 + 1;
            }
        }

        public void CheckHP()
        {
            enemyDefeated = false;
            if (actualHP <= 0f)
            {
                // The defeat runs 0.1 s later through a name-based Invoke. The hurt sound plays
                // only on hits that leave HP above 0.
                Invoke("EnemyDefeat", 0.1f);
            }
            else
            {
                audioSource.clip = soundDamage;
                audioSource.Play();
            }
        }

        /// <summary>
        /// Only stores the target. The visible bar catches up in EnemyHPController.
        /// </summary>
        public void RefreshHP(float healthPercentage)
        {
            actualState = healthPercentage;
        }

        void EnemyHPController()
        {
            if (EnemyHPBarr.fillAmount != actualState)
            {
                // At rate 100 and a 0.02 s step, each move covers 2 fill units, more than the
                // whole 0..1 range, so the bar reaches its target in one step.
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
            // Destroy takes effect at the end of the frame, so the spawning and scoring below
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
            PlayerScript.PlayerExp = PlayerScript.PlayerExp + 20;
            PlayerScript.Score += 36;
        }
        /// <summary>
        /// While EnemyOnKnockBack is set, the enemy does not chase and ignores non-gatling hits.
        /// Every hit starts its own copy of this coroutine.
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
            // Hit flash: pale yellow for 0.1 s, then white at about 71% alpha for 0.1 s, then
            // opaque white.
            Color c = new Color(1f, 1f, 0.6666667f, 1f);
            spriteRenderer.color = c;
            yield return new WaitForSeconds(0.1f);
            Color b = new Color(1f, 1f, 1f, 0.7058824f);
            spriteRenderer.color = b;
            yield return new WaitForSeconds(0.1f);
            Color a = new Color(1f, 1f, 1f, 1f);
            spriteRenderer.color = a;
        }

        /// <summary>
        /// Editor-only outline of the four range radii around the enemy.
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
