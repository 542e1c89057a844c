/*
 * Runs a ranged enemy that chases the player, fires a first shot and then two side shots, and on
 * death adds 20 experience and 36 score. Start derives MaxHP and bullet damage from the player
 * level. FixedUpdate then eases the health bar, moves, faces the player and tries to attack.
 * OnTriggerEnter2D maps each bullet tag to a damage routine, then to CheckHP, which either plays
 * the hurt sound or schedules EnemyDefeat. Knockback, flash and cooldown coroutines reset the
 * flags that gate movement, hits and firing, while faceLeft and enemyDefeated are static and
 * shared across all instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E021JV3Script : MonoBehaviour
{
        /// <summary>
        /// Stays in effect only at player levels that EnemyMaxHP does not handle.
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
        public float closeSpeed;
        /// <summary>
        /// Read by EnemyDefeat: the orb prefab spawns only while this is 2.
        /// </summary>
        int i;
        /// <summary>
        /// Only the exact value 1 makes EnemyDefeat spawn a recovery item.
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
        /// Plain-bullet damage, set to level × 2 + 0.5.
        /// </summary>
        public float PLDamage;
        float speed = 100f;

        public Image EnemyHPBarr;
        public Text EnemyMaxHPtext;
        /// <summary>
        /// Fill fraction that EnemyHPController moves the bar toward.
        /// </summary>
        float actualState;

        public Transform CanvasPos;

        public GameObject CanvasE;
    private void Start()
    {
        // A purchase lowers this instance's base speed by 1, from 1.5 to 0.5 with the default.
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed -= 1f;
        }
        else
        {
            enemyStandardSpeed -= 0;
        }
        // Layer collision settings are global, so this affects layers 9 and 10 everywhere in the
        // scene.
        Physics2D.IgnoreLayerCollision(9, 10);


        PLD = PlayerScript.PlayerLevel;
        // Runs before actualHP is filled so that it copies the level-based MaxHP.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = (actualHP / MaxHP);
        RefreshHP(actualHP / MaxHP);
    }
        private void FixedUpdate()
        {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2 (CanvasPos.position.x, CanvasPos.position.y +1);

        // Distance from the player, measured from the rigidbody, which the chase, speed and
        // OnRange checks below all rely on.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if(EnemyOnKnockBack)
        {
            enemySpeed = closeSpeed;
            
        }
        else if(!EnemyOnKnockBack)
        {
            enemySpeed = enemyStandardSpeed;
            
        }

        // Moves only outside knockback, outside the attack cooldown and while no event runs, using
        // the MoveTowards step of speed × fixed step.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
            {
                Vector2 target = new Vector2(player.position.x, player.position.y);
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
            // Ties at rangeAttack leave OnRange unchanged, since neither strict comparison
            // matches.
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

        // Mirrors the sprite through its x scale, and gives the canvas the same sign.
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
        Attacking();
        StartCoroutine(RandomizeDrop());
    }
        private void Attacking()
        {
            // Attack stays true for 3 s after a volley, which also halts chasing for that time.
            if (OnRange && Attack == false && PlayerScript.ToEvent == 0)
            {
                Attack = true;
                CanMove = false;
            
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke is string-based: renaming SpawnProjectil drops the delayed pair without any
            // error.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
            }
        }
        private void SpawnProjectil()//spawn del proyectil
        {
            Instantiate(ProjectilPrefab, ProjectilSpawnA.position, ProjectilSpawnA.rotation);
            Instantiate(ProjectilPrefab, ProjectilSpawnB.position, ProjectilSpawnB.rotation);
        }

        IEnumerator CanAttack()
        {
            yield return new WaitForSeconds(.5f);
            CanMove = true;
            yield return new WaitForSeconds(2.5f);
            Attack = false;
        }
        /// <summary>
        /// Each call that sees i at 0 moves it to 1 after 1 s, to 2 after 2 s and back to 0 after 4
        /// s. Calls made while i is nonzero end immediately.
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
        // The gatling guard lasts 0.3 s, while the other tags are blocked only during the 0.1 s
        // EnemyOnKnockBack window.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // Damage is applied before CheckHP so the death test sees the new HP.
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
        /// HP can go negative here. The clamp to 0 happens in the next EnemyHPController call.
        /// </summary>
        public void DownHP()
        {

            actualHP -= PLDamage;
            RefreshHP(actualHP / MaxHP);         

        }
        public void DownHPG()
        {

            // Flat 15 damage regardless of level. Splash deals a flat 12.
            actualHP -= 15;
            RefreshHP(actualHP / MaxHP);

        }
        public void DownHPS()
        {

            actualHP -= 12;
            RefreshHP(actualHP / MaxHP);

        }
        public void DownHPb()
        {

            // BulletB and BulletC each add 3 to the level damage.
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
            // At level 4 this gives 8.5, and MaxHP below becomes (8.5 + 0.5) × 2 + 1 = 19.
            PLDamage = PLD * 2 + 1 - 0.5f;
            // Every listed case computes the same 4 × level + 3. A level such as 7 leaves MaxHP at
            // its inspector value.
            if (PlayerScript.PlayerLevel < 5f)
            {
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
            // Zero or less schedules EnemyDefeat 0.1 s later. Otherwise the damage sound plays.
            if (actualHP <= 0f)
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

        void EnemyHPController()
        {
            if (EnemyHPBarr.fillAmount != actualState)
            {
                // MoveTowards with a step of 100 × fixed step covers the full 0..1 range in one
                // step at the default rate.
                EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
            }


            // Keeps actualHP within 0..MaxHP after damage has been applied.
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
            // Destruction is deferred to the end of the frame, so the particles, drops and rewards
            // below still happen.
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
        IEnumerator OutOfKnockBack()
        {
            // The enemy stops chasing and ignores non-gatling hits for 0.1 s, and ignores gatling
            // hits for 0.3 s.
            EnemyOnKnockBack = true;
            EnemyKnockBack = true;
            yield return new WaitForSeconds(0.1f);
            EnemyOnKnockBack = false;
            yield return new WaitForSeconds(0.2f);
            EnemyKnockBack = false;
        }

        IEnumerator ChangeColorEnemy()
        {
            // Tints the sprite pale yellow, then translucent, then restores opaque white, 0.1 s
            // per stage.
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
        /// Draws the four range circles in the editor for tuning.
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
