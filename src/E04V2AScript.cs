using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy whose maximum health and damage taken both scale with the player level read once at Start,
/// shown through an animated health bar.
/// </summary>
public class E04V2AScript : MonoBehaviour
{
    #region STATISTICS

    public float enemySpeed = 3.5f;
    private float inicialSpeed = 2f;

    // Con esto referimos la visión de nuestro Enemigo
    // en caso de que aparezca cualquiera de los Players
    public float rangeVision = 6f;

    // Con esto referimos nuestro rango de cercanía a
    // uno de los Players al estar cerca permite seguir al
    // Player, eliminando cualquier posibilidad de que se me-
    // va de nuestro radar
    public float rangeClose = 1f;

    // Con esto referimos el rango de disparo que posee
    // nuestro Enemigo, y este puede llegar a ser el límite
    // de su visón, según la posición o situación en la que
    // se encuentre nuestro Enemigo
    public float rangeShoot = 2f;

    // Con esto referimos el rango de ataque que posee nuestro
    // Enemigo, donde ya no podrá ver a los Players, y se crean
    // nuevas posibilidades sobre su estado actual
    public float rangeAttack = 5f;

    // Con esto refereimos el límite de persecución que posee
    // nuestro Enemigo, que puede llegar a ser igual al rango
    // de Visón
    public float rangePersecution = 5f;

    #endregion

    #region TRANSFORMS & COLLIDERS

    Transform player;
    public float actualHP, MaxHP;
    int i;
    #endregion

    #region ANIMATIONS

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Collider2D colaider;

    #endregion

    #region GENERAL VARIABLES

    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so all instances share them. The other flags,
    /// including the knockback gate that blocks hits, belong to each enemy.
    /// </summary>
    public static bool faceLeft, enemyDefeated;

    public bool OnRange, Attack, EnemyOnKnockBack, EnemyKnockBack, CanMove;

    #endregion

    #region DROP VARIABLES

    // Con esta variable referimos al dropeo
    // de nuestra Recuperación, 1 significa que la puede soltar
    // y 0 es cuando no la suelta
    public float DropRecovery;

    // Con este nuevo Vector declaramos la posibilidad de Drop
    // de nuestro Enemigo
    public float[] RandomDrop;

    #endregion

    #region TRANSFORM VARIABLES
    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn;

    public Transform SpawnDropRecovery;
    #endregion

    #region GAMEOBJECT VARIABLES
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab, OrbePrefab, ProjectilPrefab;

    public GameObject DropRecoveryPrefab;
    #endregion

    #region SOUND CONFIGURATION

    public AudioSource audioSource;
    public AudioClip soundDamage;

    #endregion

    private Transform colPos;

    /// <summary>
    /// PLDamage is the damage each hit removes, computed once in EnemyMaxHP from the level at
    /// spawn.
    /// </summary>
    public float PLD, PLDamage;

    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP = MaxHP, because MaxHP is computed here.
        EnemyMaxHP();
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Cambiamos nuestra vida a nuestra vida máxima
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        // Transformamos nuestra posición de enemigo a nuestra posición Vector2
        transform.position =
            new Vector2(transform.position.x, transform.position.y);

        // Declaramos que nuestro Enemigo no está muerto
        enemyDefeated = false;

        // Declaramos que nuestro Enemigo no se encuentra en KnockBack
        // Que inflinge daño y tampoco que está recibiendo daño
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;

        // Declaramos que el Enemigo se puede mover
        CanMove = true;
        Attack = false;

        // Buscamos la posición de nuestro jugador a través de su TAG
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // Inicializamos la barra de vida de nuestro Enemigo
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount,
                    actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    #region FIXED UPDATE 
    void FixedUpdate()
    {
        // Rewritten every physics step though MaxHP only changes in Start.
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Keeps the health canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x,
            CanvasPos.position.y + 1);

        // Con esta variable posicionamos la distancia entre nuestro
        // Jugador 2D y nuestro enemigo en el escenario
        playerPos = Vector2.Distance(player.position, transform.position);

        StartCoroutine(RandomizeDrop());
        // The random index is discarded, so RandomDrop has no effect beyond its length.
        Random.Range(0, RandomDrop.Length);
    }
    #endregion

    /// <summary>
    /// i is 2 during a 2 s window in every 4 s; an orb drops only when death lands there.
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

    void OnTriggerEnter2D(Collider2D col)
    {
        // Con esta primera condición declaramos los
        // Daños que producen las Balas, con el 'DownHp',
        // Invocamos a 'CheckHP' para revisar el nivel de Vida
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position,
                colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    #region STATISTICS METHODS

    public void DownHP()
    { 
        // actualHP can go negative here; it is clamped to 0 in the next EnemyHPController call,
        // and the ratio passed to the bar can be below 0.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        // Declaramos que nuestro Enemigo no está muerto
        enemyDefeated = false;
        // Chequeamos la salud del Enemigo
        if (actualHP <= 0)
        {
            // Invocamos a la función mencionada para insertar una
            // latencia entre la Derrota del Enemigo y su desaparición
            Invoke("EnemyDefeat", .1f);
        }
        else
        {
            // Si no, nuestro enemigo solo activa el sonido de Daño
            // del Enemigo
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    private float actualState;

    /// <summary>
    /// Only records the target ratio; EnemyHPController animates the bar toward it.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // At speed 100 times deltaTime the step is large enough that the bar usually reaches
            // the target within one physics step.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount,
                actualState, Time.deltaTime * speed);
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
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position,
            EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position,
                SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position,
                              SpawnDropRecovery.rotation);
        }

        // Fixed rewards of 20 level experience and 36 points, independent of level.
        PlayerScript.LevelExp += 20;
        PlayerScript.LevelPoints += 36;
    }

    #endregion

    /// <summary>
    /// PLDamage = 2L + 0.5, so MaxHP = (2L + 1) * k + 1; at level 3, k is 9 and MaxHP is 64, about
    /// 7.3 hits of 8.5. The multiplier k falls from 9 to 2 across the bands, so higher levels need
    /// fewer hits.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 2 + 1 - .5f;
        if (PlayerScript.PlayerLevel < 5f)
        {
            MaxHP = ((PLDamage + .5f) * 9) + 1;
        }
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 10f)
        {
            MaxHP = ((PLDamage + .5f) * 7) + 1;
        }
        if (PlayerScript.PlayerLevel >= 10f && PlayerScript.PlayerLevel < 15f)
        {
            MaxHP = ((PLDamage + .5f) * 6) + 1;
        }
        if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            MaxHP = ((PLDamage + .5f) * 5) + 1;
        }
        if (PlayerScript.PlayerLevel >= 20f && PlayerScript.PlayerLevel < 25f)
        {
            MaxHP = ((PLDamage + .5f) * 3) + 1;
        }
        if (PlayerScript.PlayerLevel >= 25f)
        {
            MaxHP = ((PLDamage + .5f) * 2) + 1;
        }
    }

    /// <summary>
    /// Blocks further hits for 0.3 s in total; EnemyOnKnockBack clears after the first 0.1 s.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        // Activamos el KnockBack de nuestro Enemigo
        // y lo desactivamos al cabo de unas décimas de segundo
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(.2f);
        EnemyKnockBack = false;
    }

    /// <summary>
    /// Yellow-tinted flash for 0.1 s, then 70% opacity for 0.1 s, then normal.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        // Cambiamos el color de nuestro Enemigo
        Color ColorSprite =
            new Color(1, 1, .66666667f, 1);
        spriteRenderer.color = ColorSprite;

        // Esperamos una décima de segundo antes de cambiar el color
        yield return new WaitForSeconds(.1f);

        // Volvemos semitransparente a nuestro Enemigo
        Color ColorSprite2 =
            new Color(1, 1, 1, .70588235f);
        spriteRenderer.color = ColorSprite2;
        yield return new WaitForSeconds(.1f);

        // Devolvemos el color a su estado normal
        Color NormalSprite =
            new Color(1, 1, 1, 1);
        spriteRenderer.color = NormalSprite;
    }

    #region GIZMOS VARIABLES

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);

        Gizmos.DrawWireSphere(transform.position, rangeClose);

        Gizmos.DrawWireSphere(transform.position, rangeAttack);

        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
    #endregion

    #region CANVAS VARIABLES

    public Transform CanvasPos;
    private float speed = 100f;
    public Text EnemyMaxHPtext;
    public Image EnemyHPBarr;

    public GameObject CanvasE;

    #endregion
}
