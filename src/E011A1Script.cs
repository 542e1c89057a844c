using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A melee-range shooter with its own stats. Each E011A1 instance keeps its own flags; only
/// faceLeft and enemyDefeated are static, separate from E010AV2Script's, and shared by all.
/// </summary>
public class E011A1Script : MonoBehaviour
{
    public float enemySpeed = 2.5f;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    private Transform player;

    public float rangeVision = 6;
    public float rangeClose = 1;
    public float rangeAttack = 2;
    public float rangePersecution = 7;
    public float MaxHP = 16;

    private int i;
    public float DropRecovery;

    public float[] RandomDrop;

    public float playerPos;

    //declaration de los bool de manera static
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public float actualHP;

    //transform de los prefabs
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;

    //prefabs de las particulas de choques, destruccion y orbes
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;


    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

	public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;

    public float PLD;
    public float PLDamage;

    private float inicialSpeed = 2;
    private float speed = 100;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;

    //Transform del canvas
    public Transform CanvasPos;

    //objeto del canvas
    public GameObject CanvasE;
    
    /// <summary>
    /// EnemyMaxHP must run before actualHP is set, or actualHP would copy the Inspector value of
    /// MaxHP.
    /// </summary>
    void Start()
    {
        EnemyMaxHP();
    	Physics2D.IgnoreLayerCollision(9, 10, true);
        //la vida actual es igual a la maxima
        actualHP = MaxHP;
        //se obtiene el rigidbody2d
        rb2D = GetComponent<Rigidbody2D>();

        //la posicion del transform actual es igual a la posicion del transform con valores float
        transform.position = new Vector2(transform.position.x, transform.position.y);

        /*
         llamado a variables de tipo bool que son declaradas de forma statica
        siendo estas variables globales a las que se puede acceder desde 
        otros scripts 
        
        */
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;

        //busqueda del player por el tag
        player = GameObject.FindGameObjectWithTag("Player").transform;

        //Se define la velocidad para cambiar la barra de vida

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    
   

    void FixedUpdate()
    {
        



        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        

        // The speed set here is the one the movement just below uses. The rangeClose assignment
        // only carries over into the next step.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if(EnemyOnKnockBack == false)
        {
            enemySpeed = 2.5f;
        }

        //si la distancia del player es menor que el rango de persecucion entonces, se mueve a una posición del player
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 position = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(position);
            animator.SetBool("Move", true);
        }

        // Past rangePersecution the walk animation stops. Inside rangeClose it stops as well.
        if (playerPos > rangePersecution)
        {
            animator.SetBool("Move", false);
        }
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
            animator.SetBool("Move", false);
        }
        else
        {
            enemySpeed = 2.5f;
        }

        // The attack fires one projectile and plays the attack trigger. Attack stays true for 2 s,
        // which limits how often it can fire.
        if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 0)
        {

            Attacking();
        }





        //si la posicion en x del player es menor que la posicion en x del transform
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);

        }
        //si la posicion en x del player es mayor que la posicion en x del transform
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);





    }

    private void Attacking()
    {
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        GameObject impact = Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }

    /// <summary>
    /// Moves i through 0, then 1, then 2, then back to 0, over 1 s, 1 s and 2 s. The orb drops only
    /// if defeat happens while i is 2.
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


    private void OnTriggerEnter2D(Collider2D col)
    {
        //si el collider con el que choca es el de la bala entonces:
        if (col.tag == "BulletGatlingun" && EnemyOnKnockBack == false)
        {
            colPos = col.transform;
            GameObject impact2 = Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());


        }

    }

    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At 0 or less, defeat runs after 0.1 s. Otherwise the damage sound plays.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            //si el enemigo ha muerto, que se le invoque la funcion EnemyDefeat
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
    /// Destroy is deferred to the end of the frame, so the spawns and rewards below still run.
    /// </summary>
    public void EnemyDefeat()
    {
        //se destruye el enemigo
        Destroy(gameObject);
        //se crea la particula de la destruccion del enemigo
        GameObject impact2 = Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        //i es igual a 2
        if (i == 2)
        {
            //se crea el orbe
            GameObject Orbe = Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            GameObject DropRecovery = Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // From level 25 on, the reward rises from 19 exp and 15 points to 26 exp and 22 points.
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp += 26;
            PlayerScript.LevelPoints += 22;
                }

        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp += 19;
            PlayerScript.LevelPoints += 15;
        }
    }

    /// <summary>
    /// PLDamage = 3 * level + 0.5. MaxHP = (PLDamage + 0.5) * k - 1, where k goes 15, 10, 6, 5, 3,
    /// 2 for each band of five levels. Example at level 3: PLDamage = 9.5 and MaxHP = 10 * 15 - 1 =
    /// 149, which takes 16 hits.
    /// </summary>
    private void EnemyMaxHP(){
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 3) + 1 - 0.5f;

        if(PlayerScript.PlayerLevel < 5){
            MaxHP = ((PLDamage + 0.5f) * 15) - 1;
        }

        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10){
            MaxHP = ((PLDamage + 0.5f) * 10) - 1;
        }

        if(PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15){
            MaxHP = ((PLDamage + 0.5f) * 6) - 1;
        }

        if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20){
            MaxHP = ((PLDamage + 0.5f) * 5) - 1;
        }

        if(PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25){
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
        if(PlayerScript.PlayerLevel >= 25){
            MaxHP = ((PLDamage + 0.5f) * 2) - 1;
        }
    }

    /// <summary>
    /// Movement and hits stop for 0.1 s, and EnemyKnockBack stays set for 0.3 s.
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
    /// Hit flash: a yellow tint for 0.1 s, then white at partial alpha for 0.1 s, then fully opaque
    /// white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color OrYellow = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = OrYellow;
        yield return new WaitForSeconds(0.1f);

        Color actualHit = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = actualHit;
        yield return new WaitForSeconds(0.1f);
        //original
        Color Original = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = Original;
    }


    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);

    }

}
