using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that chases the player inside rangePersecution, fires a three-shot burst inside
/// rangeAttack, takes damage by bullet tag and drops rewards on defeat. Its state flags belong to
/// each enemy; only faceLeft and enemyDefeated are static and shared.
/// </summary>
public class E021LV3Script : MonoBehaviour
{
    private Transform player;

    public SpriteRenderer spriteRenderer;

    //Animador del enemigo
    public Animator animator; 

    //physics enemigo
    public Rigidbody2D rb2D; 

    public Collider2D colaider;

    public float actualHP;

    //Velocidad del enemigo
    public float enemySpeed;
    public float closeSpeed;

    private int i;
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;

    //rangos enemigo
    public float MaxHP = 7;
    public float enemyStandardSpeed = 1.5f;
    public float rangeVision = 6f, rangeClose = 1f, rangeAttack = 3f, rangePersecution = 6.5f;

    private float inicialSpeed = 2f;

    /// <summary>
    /// faceLeft and enemyDefeated are shared by all instances of this class; knockback or attack
    /// on one enemy pauses chasing and firing for that enemy only.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public static bool enemyDefeated;
    public bool EnemyOnKnockBack, EnemyKnockBack;
    public bool CanMove;

    

    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn ,ProjectilSpawnA, ProjectilSpawnB, SpawnDropRecovery;


    //Prefabs para partciculas del enemigo
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;

    public AudioSource audioSource;

    public AudioClip soundDamage;

    //instanciar colision
    private Transform colPos;

    //Player DMG Level
    public float PLD;
    public float PLDamage;

    //Barra de vida Enemigo
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float speed = 100f, actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    //inicializar enemigo
    void Start()
    {
        // With the purchase, the default 1.5 becomes 0.5 units per second before any chasing
        // happens.
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed = enemyStandardSpeed-1;
        }

        else
        {
            enemyStandardSpeed = enemyStandardSpeed - 0;
        }

        // Turns off contacts between layers 9 and 10 for the whole physics world, not only for
        // this object.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        PLD = PlayerScript.PlayerLevel;
        // MaxHP must be set before actualHP copies it, or the enemy starts at the Inspector value.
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

        // al sumar nivel no permite que el enemigo caiga el valor de su vida, pese a que si baja el valor de su vida.
        actualState = EnemyHPBarr.fillAmount;
        // da el efecto a la barra de vida preguntando  su estado actual al darse un estimado a la sacidad mas re quiere
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, this.actualState, Time.deltaTime * this.speed);
        
        // The fill shows the real ratio from the first frame, so the bar starts full rather than
        // sliding in from its old value.
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = this.actualHP / MaxHP;
        RefreshHP((this.actualHP / MaxHP));
    }

    //ejecuta en inicio, luego en cada paso de fisica
    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        this.EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // Distance is measured from the rigidbody, so chase, close and attack checks all use the
        // physics position.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack)
        {
            enemySpeed = closeSpeed;
        }

        else if(!EnemyOnKnockBack)
        {
            enemySpeed = enemyStandardSpeed;
        }

        //persecuión al jugador
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 targetPos = new Vector2(player.position.x, player.position.y);
            Vector2 targetPosition = Vector2.MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(targetPosition);
        }

        // This runs after the move for this step, so the new speed only takes effect on the next
        // FixedUpdate.
        if(playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }

        else
        {
            enemySpeed = enemyStandardSpeed;
        }

        // When ToEvent is not 0 and the distance is under rangeAttack, no branch matches and
        // OnRange keeps its previous value.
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

        //cambio de posición del enemigo hacia el jugador 
        if (player.position.x <= transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            // The canvas scale is flipped together with the body, so the health bar text does not
            // read mirrored.
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        Attacking();
        // A new coroutine starts every physics step. All of them share i and only proceed while i
        // is 0 when they start.
        StartCoroutine(RandomizeDrop());
    }


    //ataque del enemigo
    void Attacking()
    {
        // Attack stays true for 3 seconds, per CanAttack, so this fires at most one burst per 3
        // seconds.
        if (OnRange && (!Attack) && (PlayerScript.ToEvent == 0))
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The string must match the method name exactly. The second pair of shots leaves 0.5 s
            // after the first.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    //spwansea un projectil
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawnA.position, ProjectilSpawnA.rotation);
        Instantiate(ProjectilPrefab, ProjectilSpawnB.position, ProjectilSpawnB.rotation);
    }

    //Tiempo del ataque
    IEnumerator CanAttack()
    {
        // Movement is allowed again after 0.5 s, but chasing also waits for Attack, which is
        // cleared only at 3 s.
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    //Random para orbe
    IEnumerator RandomizeDrop()
    {
        // The cycle runs i 0 to 1 after 1 s, 1 to 2 after 2 s, then 2 to 0 after 4 s, so i is 2
        // for 2 s out of every 4.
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


    //colisiones derivadas
    void OnTriggerEnter2D(Collider2D col)
    {
        //Colision con el Bullet
        if ((col.tag == "BulletGatlingun") && (!EnemyKnockBack))
        {
            // The hit particles appear where the bullet is, not at PointImpact.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // HP is lowered before CheckHP, so the killing hit is detected on the same trigger.
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if ((col.tag == "Bullet") && (!EnemyOnKnockBack))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if ((col.tag == "BulletB") && (!EnemyOnKnockBack))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if ((col.tag == "BulletC") && (!EnemyOnKnockBack))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if ((col.tag == "BulletD") && (!EnemyOnKnockBack))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if ((col.tag == "BulletE") && (!EnemyOnKnockBack))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if ((col.tag == "Grenade") && (!EnemyOnKnockBack))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if ((col.tag == "Splash") && (!EnemyOnKnockBack))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    //daño al enemigo
    public void DownHP()
    {
        actualHP -= PLDamage ;
        RefreshHP((this.actualHP / MaxHP));
    }

    //daño con la granada
    public void DownHPG()
    {
        // Fixed damage that ignores player level. With MaxHP 4 at level 0, one grenade is enough.
        actualHP -= 15;
        RefreshHP((this.actualHP / MaxHP));
    }

    //daño con el splash
    public void DownHPS()
    {
        actualHP -= 12;
        RefreshHP((this.actualHP / MaxHP));
    }

    //daño PLD 1
    public void DownHPb()
    {
        actualHP -= PLDamage + 3;
        RefreshHP((this.actualHP / MaxHP));
    }

    //daño PLD 2
    public void DownHPc()
    {
        actualHP -= PLDamage + 3;
        RefreshHP((this.actualHP / MaxHP));
    }

    //daño PLD3
    public void DownHPd()
    {
        actualHP -= PLDamage + 5;
        RefreshHP((this.actualHP / MaxHP));
    }

    //desño PLD 4
    public void DownHPe()
    {
        actualHP -= PLDamage + 7;
        RefreshHP((this.actualHP / MaxHP));
    }

    //relacion entre player y enemigo y su vida.
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // At level 3, PLDamage is 3*2+1-0.5 = 6.5.
        PLDamage = (((PLD * 2) + 1) - 0.5f);

        // Every listed level gives the same formula, which simplifies to 4*PLD+4. Levels such as 6
        // or 7 match no branch and keep the previous MaxHP.
        if (PlayerScript.PlayerLevel < 5)
        {
            // At level 3 this gives (6.5+0.5)*2+1 = 15, so a plain bullet (6.5) needs three hits.
            MaxHP = (PLDamage + 0.5f) * 2 + 1;
        }

        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 1 + 0;
        }

        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 1 + 0;
        }

        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 1 + 0;
        }

        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 1 + 0;
        }

        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 1 + 0;
        }
    }

    //Revizar la vida del enemigo
    public void CheckHP()
    {
        // Invoke runs EnemyDefeat 0.1 s later. A second lethal hit in that window schedules
        // another call.
        enemyDefeated = false;

        //si la salud es < a 0, enemigo desaparece y crea particulas, de lo contrario hace el sonido de recibir daño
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

    //Actualiza la cantidad de HP en la barra del enemigo
    public void RefreshHP(float healthPercentage)
    {
        // This only stores the target. The bar moves toward it in EnemyHPController.
        this.actualState = healthPercentage;
    }

    //Controlador de la barra de salud del enemigo
    void EnemyHPController()
    {
        if (this.EnemyHPBarr.fillAmount != this.actualState)
        {
            // da el efecto a la barra de vida preguntando  su estado actual al darse un estimado a la sacidad mas re quiere
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(this.EnemyHPBarr.fillAmount, this.actualState, Time.deltaTime * this.speed);
        }

         // HP is clamped only here, after damage, so the value passed to RefreshHP can be
         // negative.
         if (actualHP >= MaxHP)
            actualHP = MaxHP;

        if (actualHP < 0)
            actualHP = 0;
    }

    //orbe o particulas de exp
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns below still use this
        // object's transforms.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb drops only if the defeat happens while the drop cycle is in its i == 2 window.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        
        // DropRecovery is never set in this class, so the recovery drop depends on the value set
        // in the Inspector.
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.PlayerExp += 20;
        PlayerScript.Score += 36;
    }

    //Booleanos para knockBack
   IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    //Cambio de color enemigo
    IEnumerator ChangeColorEnemy()
    {
        // A yellow tint, then 70 percent alpha, then back to plain white, each step lasting 0.1 s.
        spriteRenderer.color = new Color(255f/255f, 255f/255f, 170f/255f, 255f/255f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(255f/255f, 255f/255f, 255f/255f, 180f/255f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(255f/255f, 255f/255f, 255f/255f, 255f/255f);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
