using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Stationary ranged enemy. Its static flags are shared by every instance of this class, so several
/// copies in a scene read and write the same faceLeft; Attack and knock-back state are per copy.
/// </summary>
public class E06A3V2Script : MonoBehaviour
{
    // ------------------------------------------------------------------------------------------Propiedades del enemigo
    
    /*
    Componentes Rigidbody, Animator i SpriteRender
    */

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    private Transform player;
    public float rangeVision = 5f; // Rango de Vision del Enemic por defecta (si se observa en el editor se puede ver el rango en verde).
   
    public float rangeClose = 1f; // Rango de cercania por defecta.
    private int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float rangeAttack = 2.0f; // Rango de Ataque del Enemigo por defecta.
    public float playerPos; // Distancia entre el Player y el enemigo.
    private float inicialSpeed = 2f; // Velocidad incial del Enemigo por defecta.
    private float speed = 100f; // Velocidad de la barra de vida del Enemigo por defecta.
    public static bool faceLeft; // Si el enemigo mira para la izquerda
    public bool OnRange; // El Enemigo esta en rango de Persecución
    public bool Attack; // El Enemigo esta atacando
    // ------------------------------------------------------------------------------------------Propiedades de la barra de vida del enemigo
    
    /*
    Controlador de la vida de los enemigos. Esta conectado a la imagen de la barra de vida. Tambien esta conectado al objeto al cual pertenece el enemigo que si mueren se elimina lo que hagan falta.
    */
    public float actualHP; // Vida actual del Enemigo por defecta (no debe de ser mas grande que el anterior).
    public float MaxHP; // Máxima vida del Enemigo por defecta.
    public Transform EnDefPartic; // transform de la posición donde se podrán las particulas y partirà el personaje
    public Transform PointImpact; // transform de la posición donde l0as balas chocaran
    private Transform colPos; // transform de la bala que ha chocado
    public Transform SpawnOrbe; // transform de la posición donde aparecera el orbe
    public Transform ProjectilSpawn; // transform de la posición donde aparecera el proyectil
    public Transform SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab; // Particulas creadas con un prefab cuando se destruye al personaje
    public GameObject HitParticlesPrefab; // Particulas creadas con un prefab cuando una bala golpea al personaje
    public GameObject OrbePrefab; // Orbe creado con un prefab cuando se destruye al personaje
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;
    public static bool enemyDefeated; // si el enemigo ha sido destruido
    public bool EnemyOnKnockBack; // si el enemigo está en efecto knock back
    public bool EnemyKnockBack; // si el enemigo está en efecto knock back
    public AudioSource audioSource; // La fuente del sonido
    public AudioClip soundDamage; // El clip del sonido definido previamente en el Editor
    public float PLD; // Nivel del Player
    public float PLDamage; // Daño del Player
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    public float test;

    // Start is called before the first frame update
    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // MaxHP has to be computed before actualHP is filled from it, so the bar starts at a ratio
        // of exactly 1.
        EnemyMaxHP();
        Physics2D.IgnoreLayerCollision(9, 10,true);

        actualHP = MaxHP;
        RefreshHP(actualHP/MaxHP);

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;

        // Needs an object tagged "Player" in the scene when this starts, or the lookup returns
        // null and this line throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);


        // Fires only while the player is inside rangeAttack, no event is running (ToEvent 0) and
        // the enemy faces left. Attack stays true for 2 s and blocks further shots.
        if ((playerPos < rangeAttack) && Attack == false && PlayerScript.ToEvent == 0 && player.position.x < transform.position.x)
        {
            Attacking();

            
        }

        // When both x positions are equal neither branch runs, so faceLeft keeps its previous
        // value.
        if (player.position.x < transform.position.x)
            {
                faceLeft = true;
            }
            else if(player.position.x > transform.position.x)
            {
                faceLeft = false;
            }
            
        // A new coroutine starts on every physics step, but only one started while i is 0 advances
        // the cycle.
        StartCoroutine(RandomizeDrop());
        
        

        animator.SetBool("Move", true);
        
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        StartCoroutine(RandomizeDrop());
        // The integer overload excludes the upper bound, so the index runs from 0 to Length-1. A
        // recovery drop needs test == 1, which requires at least two entries.
        int randomIndex = UnityEngine.Random.Range(0, RandomDrop.Length);
       
        test = randomIndex;

        
    }

    private void Attacking()
    {
        Attack=true;
        GameObject clone;

        clone = Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

        
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2);

        Attack=false;
    } 
    
    IEnumerator RandomizeDrop()
    {
        if(i == 0)
        {
            yield return new WaitForSeconds(1);
            i = 1;
            if (i == 1) {
            yield return new WaitForSeconds(1);
            i = 2;

            if(i == 2) {
                yield return new WaitForSeconds(2);

                i=0;
            }

        }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // EnemyOnKnockBack stays true for 0.1 s after a hit, so further bullets in that window
        // deal no damage.
        if (col.tag == "BulletGatlingun" && EnemyOnKnockBack ==false)
        {

            colPos=col.transform;
            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);

            
            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }
    }
    
    public void DownHP()
    {
        actualHP-=PLDamage;
        RefreshHP(actualHP/MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;
        if(actualHP <= 0)
        {
            // The 0.1 s delay lets this hit's particles and flash start before the object is
            // destroyed.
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
        actualState=healthPercentage;
    }
    
    void EnemyHPController()
    {
        if(EnemyHPBarr.fillAmount != actualState)
        {
            // The step is deltaTime*100. At a 0.02 s fixed step that is 2, more than the whole 0–1
            // range, so the bar reaches its target in one step.
            EnemyHPBarr.fillAmount =Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }


        // Clamps actualHP to 0..MaxHP for display only. The ratio was already taken in DownHP
        // before this clamp.
        if(actualHP>=MaxHP)
        {
            actualHP=MaxHP;
        }

        if(actualHP<0)
        {
            actualHP=0;
        }

    }

    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // An orb drops only if the RandomizeDrop cycle is in its i == 2 phase at the moment of
        // defeat.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);

        }

        if(test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Reward rises at level 25: 25 exp and 29 points, against 18 and 15 below it.
        if (PlayerScript.PlayerLevel>=25)
        {
            PlayerScript.LevelExp += 25;
            PlayerScript.LevelPoints +=29;
        }
                
        if (PlayerScript.PlayerLevel<25)
        {
            PlayerScript.LevelExp += 18;
            PlayerScript.LevelPoints +=15;
        }      
        
        if(GameStatusScript.OnStage == 1)
        {
            Stage0Script.E07InStage = 1;
        }

    }

    /// <summary>
    /// HP scales with the player's damage, with a multiplier that falls per band of 5 levels. Level
    /// 3: damage 6.5, MaxHP (7*15)+2 = 107, about 17 hits. Level 25: damage 50.5, MaxHP 257, 6
    /// hits.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Per-hit damage is 2*level + 0.5, so adding 0.5 below gives 2*level + 1.
        PLDamage = ((PLD*2)+1)-0.5f;

        if(PlayerScript.PlayerLevel<5)
        {
            MaxHP = ((PLDamage+0.5f)*15)+2;
        }
                
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel <10) 
        {
            MaxHP = ((PLDamage+0.5f)*14)+2;
        } 
                
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel <15) 
        {
            MaxHP = ((PLDamage+0.5f)*12)+2;
        }

        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel <20) 
        {
            MaxHP = ((PLDamage+0.5f)*9)+2;
        }

        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel <25) 
        {
            MaxHP = ((PLDamage+0.5f)*7)+2;
        }

       if (PlayerScript.PlayerLevel >= 25) 
        {
            MaxHP = ((PLDamage+0.5f)*5)+2;
        }

    }


    /// <summary>
    /// Hits are ignored for 0.1 s. EnemyKnockBack stays set for another 0.2 s.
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
    /// Hit flash: yellow tint, then partly transparent, then normal, 0.1 s each.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {

       spriteRenderer.color = new Color (1f, 1f, 0.666666687f, 1f);

       yield return new WaitForSeconds(0.1f);

       spriteRenderer.color = new Color (1f, 1f, 1f, 0.705882370f);

       yield return new WaitForSeconds(0.1f);

       spriteRenderer.color = new Color (1f, 1f, 1f, 1f);
    }



    /// <summary>
    /// Draws the vision, close and attack radii in green in the editor.
    /// </summary>
    private void OnDrawGizmos() {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);

    }
}
