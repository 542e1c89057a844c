/*
 * Runs a ranged enemy each physics step. It measures the distance to the object tagged Player,
 * walks toward a point one unit left of it while inside rangeVision, and fires a projectile while
 * inside rangeAttack; CanAttack times the pause after a shot and the cooldown. Trigger contacts
 * lower actualHP by an amount picked by the collider's tag. RefreshHP stores the new ratio and
 * EnemyHPController eases the UI bar toward it. CheckHP then plays a hurt sound or schedules
 * EnemyDefeat, which spawns effects and drops, pays score and experience, and undoes the enemy
 * count that Start added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enemy that walks toward the player, fires when in attack range and loses a fixed amount of HP
/// per weapon tag. Fields marked static are shared by every instance of this class; the knockback,
/// attack and CanMove flags belong to each enemy.
/// </summary>
public class E014CV3BScript : MonoBehaviour
{
    /// <summary>
    /// Found once in Start by the Player tag and read every physics step. If no object has that
    /// tag, FindGameObjectWithTag returns null and the .transform access in Start throws.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    /// <summary>
    /// FixedUpdate overwrites this every physics step: 0 during knockback, otherwise 1.5 or 2.5. A
    /// value set here only lasts until the first step.
    /// </summary>
    public float enemySpeed = 2.5f;
    public float standardSpeed = 2.5f;
    public float rangeVision = 5;
    public float rangeClose = 1;
    public float rangeShoot = 1;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 3.5f;
    public Rigidbody2D rb2D;

    /// <summary>
    /// Starts at MaxHP. EnemyHPController pulls it back into the range 0..MaxHP after damage.
    /// </summary>
    public float actualHP;
    public float MaxHP;
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Step of the timed cycle that RandomizeDrop advances from 0 to 1 to 2 and back to 0.
    /// EnemyDefeat spawns the orb only when it is 2.
    /// </summary>
    int i;


    /// <summary>
    /// Holds a distance to the player, not a position. It is recomputed each physics step and
    /// compared with the range fields.
    /// </summary>
    public float playerPos;
    private float inicialSpeed = 2f;
    public Collider2D colaider;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    /// <summary>
    /// Rate for the HP bar. MoveTowards shifts the fill by speed * deltaTime per call, which is 2
    /// at a 0.02 s step. That is more than the whole 0..1 bar, so the bar reaches its target in one
    /// call.
    /// </summary>
    float speed = 100;


    public static bool enemyDefeated;

    /// <summary>
    /// EnemyOnKnockBack is true for 0.1 s after a hit and halts movement. EnemyKnockBack stays true
    /// for 0.3 s and is the flag that gates gatling rounds.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    /// <summary>
    /// Cleared when a shot is fired and set again 0.5 s later by CanAttack. It gates the chase and
    /// the final move-animation value.
    /// </summary>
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
    /// <summary>
    /// EnemyPos is the position at the last shot, and EnemyPosMove is the position at the end of
    /// the last physics step. When they differ, EnemyOnMove is set to 1.
    /// </summary>
    public Vector2 EnemyPos;
    public Vector2 EnemyPosMove;

    public float EnemyOnMove;
    public float EnemyOnMovefloat;



    private Transform colPos;


    public float PLD;
    public float PLDamage;

    public UnityEngine.UI.Image EnemyHPBarr;
    public UnityEngine.UI.Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill ratio (actualHP / MaxHP) that RefreshHP writes and EnemyHPController eases the
    /// bar toward.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;


    private void Start()
    {
        

        // Counts this enemy as alive. EnemyDefeat subtracts the same 1.
        StageTimeScript.NoEnemiesOnField += 1;

        PLD = PlayerScript.PlayerLevel;
        // MaxHP has to be set before the ratios below divide by it. EnemyMaxHP never leaves it
        // below 52, and actualHP equals MaxHP, so the first ratio is exactly 1.
        EnemyMaxHP();

        // Turns off contacts between layers 9 and 10 for the whole 2D physics world, not just for
        // this object.
        Physics2D.IgnoreLayerCollision(9, 10);

        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to the Vector3 position sets z to 0, which puts the enemy flat on
        // the 2D plane.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        CanMove = true;
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // The MoveTowards call targets the bar's own value and leaves it unchanged. The lines then
        // set the fill to the starting ratio of 1, and actualState becomes 1 as well.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);


    }
    private void FixedUpdate()
    {
        // Only the case where both flags are 1 changes standardSpeed, lowering it by 1 on every
        // physics step. The other two branches subtract zero.
        if (GameStatusScript.EnemySpeedPurchased == 1 && GameStatusScript.ItemFSelected == 1)
        {
            standardSpeed -= 1f;
        }
        else if (GameStatusScript.EnemySpeedPurchased == 1 && GameStatusScript.ItemFSelected == 0)
        {
            standardSpeed -= 0f;
        }
        else if (GameStatusScript.EnemySpeedPurchased == 0)
        {
            standardSpeed -= 0f;
        }

        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        // Keeps the HP canvas one unit above CanvasPos on each step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);


        playerPos = Vector2.Distance(player.position, rb2D.position);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Speed is decided fresh on each step. It is 0 while EnemyOnKnockBack holds; otherwise it
        // is 1.5 if the speed upgrade was bought, else 2.5.
        if (EnemyOnKnockBack) // se quiere q el enemigo se frene cuando recibe dano normal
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

        /****************PERSECUCIÓN*****************/

        if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove)
        {
            // Aims one unit left of the player, not at the player. Inside FixedUpdate,
            // Time.deltaTime is the fixed step, so at 0.02 s and speed 2.5 the body moves at most
            // 0.05 units per step.
            Vector2 target = new Vector2((player.position.x) - 1, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        // The third branch runs only when the first two fail. With rangeClose 1 and rangeAttack
        // 2.5, that means the player is under 1 unit away while PlayerScript.ToEvent is not 0.
        // Between 1 and 2.5 with ToEvent nonzero, OnRange keeps its old value.
        if ((playerPos < rangeAttack) && (PlayerScript.ToEvent == 0))
        {
            OnRange = true;
        }
        else if ((playerPos > rangeAttack))
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)// aqui le pongo al boss que no camine hacia el player cuando llegas a cierta distancia
        {
            OnRange = false;
            animator.SetBool("E014CMove", false);
        }

        // Facing works by scale sign: x is 1 when the player is to the left and -1 when to the
        // right, and the canvas x scale takes the same sign. Equal x leaves both unchanged.
        // faceLeft is static, so it holds the result of whichever instance ran last.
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

        if (EnemyPosMove != EnemyPos)
        {
            EnemyOnMove = 1;
        }

        // Later writes to E014CMove override earlier ones. The value left at the end of the step
        // is false when the player is within rangeClose or at or beyond rangeVision; otherwise it
        // equals CanMove.
        if (EnemyOnMove == 1)
        {
            animator.SetBool("E014CMove", true);
        }
        else animator.SetBool("E014CMove", false);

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

        // A new RandomizeDrop run starts on every physics step. Runs that find i nonzero end at
        // once.
        StartCoroutine(RandomizeDrop());

        Attacking();


        // Recorded after the move so that the next step compares it with EnemyPos.
        EnemyPosMove = new Vector2(transform.position.x, transform.position.y);
        EnemyOnMovefloat = EnemyOnMove;
    }


    /// <summary>
    /// Fires once per cooldown. Attack blocks re-entry until CanAttack clears it, and setting
    /// CanMove to false stops the chase right after the shot.
    /// </summary>
    private void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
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

    /// <summary>
    /// Timeline after a shot at time t: the chase resumes at t + 0.5 s, and the next shot is
    /// allowed from t + 3 s if OnRange is still true.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;

    }

    /// <summary>
    /// A run that finds i at 0 sets it to 1 after 1 s, to 2 after another 1 s, and back to 0 after
    /// 2 s more; a run that finds i nonzero does nothing. Runs overlap, so whether the orb drops
    /// depends on when the defeat lands in this timing.
    /// </summary>
    private IEnumerator RandomizeDrop()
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

    /// <summary>
    /// A collider has one tag, so at most one branch runs per contact. Every hit sets both
    /// knockback flags at once, because a coroutine runs up to its first yield inside
    /// StartCoroutine. For the next 0.1 s no tagged hit gets through, and gatling rounds stay
    /// blocked for 0.3 s.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {

        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // Gatling hits spawn their particles at the bullet's own transform. All other tags use
            // PointImpact.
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

        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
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

        if (col.tag == "Player")
        {

            bool PlayerShield = PlayerScript.OnHG != 0;

        }
    }
    /// <summary>
    /// Damage per tag: 15 for Bullet, BulletGatlingun and Splash; 20 for BulletB and Grenade; 27
    /// for BulletC; 29 for BulletD; 34 for BulletE. Example at MaxHP 52: two BulletE hits take HP
    /// to 52 - 34 = 18, then to -16, and CheckHP schedules the defeat.
    /// </summary>
    public void DownHP()
    {
        actualHP -= (15);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= (20);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= (15);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= (20);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= (27);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= (29);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= (34);
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Expects the damage call to have run first. At zero or below it schedules EnemyDefeat by name
    /// after 0.1 s and plays no hurt sound, so the string must match the method name.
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
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    /// <summary>
    /// Only stores the target ratio; the bar moves later in EnemyHPController. After a lethal hit
    /// the ratio is passed through as a negative number.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }


    /// <summary>
    /// Called twice per physics step. The HP clamp runs after the bar target was already stored, so
    /// clamping never changes actualState.
    /// </summary>
    private void EnemyHPController()
    {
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

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the lines after it still run and can read
    /// the spawn transforms. The recovery drop needs DropRecovery to be exactly 1, and this class
    /// never writes that field.
    /// </summary>
    public void EnemyDefeat()
    {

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

        PlayerScript.PlayerExp += 50;
        PlayerScript.Score += 80;

        StageTimeScript.NoEnemiesOnField -= 1;
    }

    /// <summary>
    /// Only the exact levels 5, 10, 15, 20 and 25 are matched. Any other level, such as 12, falls
    /// to the else branch and gets 52, not 57.
    /// </summary>
    private void EnemyMaxHP() {
        
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 52;
        }
        else if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 57;
        }
        else if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 62;
        }
        else if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 67;
        }
        else if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 72;
        }
        else MaxHP = 52;
    }

    /// <summary>
    /// Gives 0.1 s of full stop in which no tagged hit lands, then 0.2 s more in which only gatling
    /// rounds stay blocked.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(0.1f);

        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(0.2f);

        EnemyKnockBack = false;
    }

    /// <summary>
    /// Flashes the sprite yellow, then semi-transparent white, then opaque white, over 0.2 s in
    /// total. It always ends on plain white, whatever color the sprite had before.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {
        Color YellowColor = new Color(1, 1, 0.6666667f, 1);
        spriteRenderer.color = YellowColor;
        yield return new WaitForSeconds(0.1f);
        Color WhiteColor = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = WhiteColor;
        yield return new WaitForSeconds(0.1f);
        Color WhiteColor2 = new Color(1, 1, 1, 1);
        spriteRenderer.color = WhiteColor2;
    }


    /// <summary>
    /// Draws the four ranges as wire circles around the enemy. Gizmos appear only in the editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision); // Esfera de Vision
        Gizmos.DrawWireSphere(transform.position, rangeClose); // Esfera de Cerca
        Gizmos.DrawWireSphere(transform.position, rangeAttack); // Esfera de Ataque 
        Gizmos.DrawWireSphere(transform.position, rangePersecution); // Esfera de Persecución
    }
}
