/*
 * Drives a 2D enemy in Unity: each physics step it picks a walk animation toward the player,
 * chases within a set range, turns to face the player and fires two projectiles per volley when
 * close enough. Its hit points are scaled from the player's level at start, reduced by trigger
 * hits whose damage depends on the colliding object's tag, and shown on a fill bar that eases
 * toward a target ratio stored by RefreshHP. Each hit starts short coroutines for immunity and a
 * color flash. At zero HP a delayed EnemyDefeat removes the enemy, may spawn drops and adds
 * experience and score through PlayerScript statics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E010V3KScript : MonoBehaviour
{

    /// <summary>
    /// Inspector default that stays in use unless EnemyMaxHP finds the player at one of its listed
    /// levels.
    /// </summary>
    public float MaxHP = 7;
    private Transform player;
    public SpriteRenderer spriteRenderer;

    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    /// <summary>
    /// Counter cycled 0, 1, 2 by RandomizeDrop; EnemyDefeat spawns an orb only while it is 2.
    /// </summary>
    private int i;

    //Control del movimiento y controles
    public float enemySpeed = 3.0f;
    public float rangeVision = 7;
    public float rangeClose = 2;
    public float rangeShoot = 1;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
    public float DropRecovery;

    /// <summary>
    /// Not read by any of the shown methods.
    /// </summary>
    private float inicialSpeed = 2.0f;

    public float[] RandomDrop;

    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static and shared by every instance of this enemy. Each
    /// enemy keeps its own knockback and attack state.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;
    public bool Attack;

    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    //Efectos de particulas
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

    private Transform colPos;

    /// <summary>
    /// PLD holds the player's level; PLDamage is the per-hit base damage derived from it in
    /// EnemyMaxHP.
    /// </summary>
    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fill ratio for the HP bar, written by RefreshHP and approached by EnemyHPController.
    /// </summary>
    private float actualState;
    /// <summary>
    /// Fill change per second for the HP bar; at 100 the bar covers its whole 0 to 1 range in a
    /// hundredth of a second.
    /// </summary>
    private float speed = 100f;

    public Transform CanvasPos;
    public GameObject CanvasE;

    /// <summary>
    /// One unit step from the enemy toward the player, used only to choose the walk animation.
    /// </summary>
    [SerializeField] private Vector2 enemyPosition;
    // Start is called before the first frame update
    void Start()
    {
        // Turns off physics contacts between layers 9 and 10 for the whole scene, not just this
        // enemy.
        Physics2D.IgnoreLayerCollision(9, 10);
        // Must run before actualHP is set, since it may replace MaxHP.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // The scene needs an object tagged Player; if none exists this line throws and the enemy
        // never gets a target.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;
        // actualHP equals MaxHP at this point, so the bar starts full and the RefreshHP call sets
        // the target ratio to 1 as well.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        


        // Horizontal offset wins over vertical: with the player at (3,5) and the enemy at (4,0)
        // the step goes to (3,0), giving MoveLeft. The vertical branches run only when both x
        // values are exactly equal.
        if (player.position.x < transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1, transform.position.y);
        } else if (player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1, transform.position.y);
        }  else if (player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1);
        } else if (player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1);
        } else if (player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        } else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        // While PlayerScript.ToEvent is not 0, none of these branches runs and the animator keeps
        // its last direction.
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
        else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        

        // Speed is zero during the 0.1 s knockback window and 3 otherwise; the chase below also
        // requires no knockback, so it always moves at 3 units per second.
        if (EnemyOnKnockBack == true) { 

            enemySpeed = 0;

        } else if (EnemyOnKnockBack == false)
        {

            enemySpeed = 3;

        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        //Persigue al player
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {

            Vector2 target = new Vector2(player.position.x, player.position.y);
            // MoveTowards caps each step at enemySpeed times the frame time and stops at the
            // target, so the enemy never passes the player's position.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);

        }

        if (playerPos < rangeClose)
        {
            enemySpeed = 0;

        } else
        {

            enemySpeed = 3;
        }


        if (Attack == true)
        {

            enemySpeed = 0;

        }


        if (Attack == false)
        {

            enemySpeed = 3;
        }

        // Move is set true every step, including while an event runs.
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        // The HP canvas is placed one unit above CanvasPos each step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // With the default ranges, a distance of exactly 1.5, or under 1.5 while an event runs,
        // falls to the last branch; since that is below rangeClose of 2, OnRange becomes false.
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

        // When the x positions are equal, neither branch runs and the previous facing is kept. The
        // canvas x scale takes the same sign as the body's.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector4(1, 1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector4(-1, 1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        Attacking();

        // A new RandomizeDrop coroutine starts every physics step, so several can be waiting at
        // once while they all work on the same counter i.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    private void Attacking()
    {
        // One projectile fires now and a second 0.5 s later. Attack stays true for 3 s through
        // CanAttack, which blocks both new volleys and chasing.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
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

    IEnumerator CanAttack()
    {
        // CanMove returns after 0.5 s, once the second projectile is out; Attack clears 2.5 s
        // after that.
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;

    }

    IEnumerator RandomizeDrop()
    {

        // Moves i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s more, so
        // i is 2 for the last 2 s of each 4 s cycle.
        if (i == 0)
        {
            yield return new WaitForSeconds(1);
            i = 1;

            if (i == 1)
            {
                yield return new WaitForSeconds(1);
                i = 2;

                if (i == 2)
                {
                    yield return new WaitForSeconds(2);
                    i = 0;

                }
            }
        }
    }

    //Este es codigo para cuando le da con cada arma, previamente le damos un tag a las armas para hacer el input mediante collider, además de efectos de particulas
    void OnTriggerEnter2D(Collider2D col)
    {
        //Efecto de daño cuando le da alguna bala en especifico, si le da alguna se activa la corrutina de particulas
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // Unlike the other tags, this branch is gated by EnemyKnockBack, which lasts 0.3 s
            // instead of 0.1 s, and spawns particles at the bullet rather than at PointImpact.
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
    }

    public void DownHP()
    {

        // Worked example: at player level 5 PLDamage is 10.5, so a plain bullet takes 10.5 HP and
        // a BulletB hit takes 19.5.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPG()
    {

        // Grenade and Splash hits do fixed damage that does not depend on the player's level.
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

        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPc()
    {

        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPd()
    {

        actualHP -= PLDamage + 7;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPe()
    {

        actualHP -= PLDamage + 5;
        RefreshHP(actualHP / MaxHP);

    }

    public void CheckHP()
    {
        // Resets the static enemyDefeated flag, which every instance of this enemy shares.
        enemyDefeated = false;

        // Defeat runs after 0.1 s through Invoke, so the hit particles and color flash start
        // before the object goes away.
        if (actualHP <= 0)
        {
            //Si la vida llega a cero, se destruye el personaje y sale el efecto de particulas de destrucción, además crea el item de coleccionable.
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            //Mientras la vida sea mayor a 0, el enemigo sigue con vida
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    public void RefreshHP(float healthPercentage)
    {
        //La barra de vida obtiene la información de "healthPercentage" y se modifica de forma visual en el canvas del enemigo
        actualState = healthPercentage;
    }

    //Actualizador de la barra de vida del enemigo en forma visual
    private void EnemyHPController()
    {
        // actualHP is clamped to 0..MaxHP after damage has already been applied, so a drop below
        // zero still gives a negative ratio to RefreshHP until the next hit.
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
        //Aqui destruyen el enemigo y regresan al mismo estado
        Destroy(gameObject);
        // Destroy takes effect at the end of the frame, so these Instantiate calls still run and
        // can read the spawn points.
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb drop depends on where the RandomizeDrop cycle stands at the moment of defeat.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);

        }

        if (DropRecovery == 1)
        {

            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);

        }

        PlayerScript.PlayerExp += 25;
        PlayerScript.Score += 12;

    }

    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Base damage is level × 2 + 0.5: at level 10 PLDamage is 20.5.
        PLDamage = (PLD * 2 + 1) - 0.5f;

        // Only levels 5, 10, 15, 20 and 25 change MaxHP, to twice (PLDamage + 0.5) plus 10: level
        // 5 gives 32 and level 10 gives 52. Other levels keep the inspector value.
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 10;
        }

        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 10;
        }

        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 10;
        }

        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 10;
        }

        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 10;
        }

    }

    //Inmuticdad despues de ser golpeado y permitir que nuevamente el enemigo pueda disparar
    IEnumerator OutOfKnockBack()
    {
        // EnemyOnKnockBack blocks chasing and non-gatling hits for 0.1 s; EnemyKnockBack blocks
        // gatling hits for 0.3 s in total.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;

    }

    IEnumerator ChangeColorEnemy()
    {
        // Blue is reduced for a yellow tint for 0.1 s, then the sprite is white at about 70
        // percent alpha for 0.1 s, then fully opaque white.
        spriteRenderer.color = new Color(1.0f, 1.0f, 170.0f / 255.0f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1.0f, 1.0f, 1f, 180f / 255f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, 255f / 255f);

    }
    private void OnDrawGizmos()
    {

        Gizmos.color = Color.green;

        // Draws the four range circles in the editor around the enemy; rangeVision is used only
        // here.
        Gizmos.DrawWireSphere(transform.position, rangeVision);

        Gizmos.DrawWireSphere(transform.position, rangeClose);

        Gizmos.DrawWireSphere(transform.position, rangeAttack);

        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
