using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ranged enemy that chases the player and fires a three-shot burst. Its max HP scales with the
/// player's level. Every static flag below is shared by all live instances of this class; the hit
/// and attack flags belong to each enemy.
/// </summary>
public class E021FV3Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    private float inicialSpeed = 2f; // Velocidad inicial del cambio de color
    public float actualHP; // HP del Enemigo
    public float MaxHP = 7f; // HP del Enemigo
    public float enemyStandardSpeed = 1.5f; // Velocidad del enemigo
    public float enemySpeed; // Velocidad del enemigo
    public float closeSpeed; // Velocidad del enemigo
    private float speed = 100; // Velocidad de movimiento del HP
    private int i = 0; // Variable del primer random de drop de HP
    public float DropRecovery; // Probabilidad de drop de recuperaci칩n
    public float[] RandomDrop; // Drop de recuperaci칩n
    public float rangeVision = 6f; // Rango de vision del enemigo
    public float rangeClose = 1f; // Rango de proximidad del enemigo
    public float rangeAttack = 3f; // Rango de ataque del enemigo
    public float rangePersecution = 6.5f; // Rango de persecusi칩n del enemigo
    public float playerPos; // Distancia entre el enemigo y el player
    public static bool faceLeft = false; // Booleano que indica si mira a la izquierda para dar vuelta la imagen
    public bool OnRange = false; // Booleano que indica si el enemigo est치 en el rango de ataque
    public bool Attack = false; // Booleano que indica si el enemigo esta atacando
    public static bool enemyDefeated = false; // Booleano que indica que el enemigo fue derrotado
    public bool EnemyOnKnockBack; // booleano para ver si tiene knock back
    public bool EnemyKnockBack; // booleano para ver si tiene knock back
    public bool CanMove = true;
    public Transform EnDefPartic; // Punto de referencia para instanciar particulas al defatarse el enemigo
    public Transform PointImpact; // Punto de referencia para instanciar particulas de impacto
    public Transform SpawnOrbe; // Punto de referencia para instanciar la orbe de exp
    public Transform ProjectilSpawn; // Punto de referencia para instanciar el proyectil
    public Transform ProjectilSpawnA; // Punto de referencia para instanciar el proyectil
    public Transform ProjectilSpawnB; // Punto de referencia para instanciar el proyectil
    public Transform SpawnDropRecovery; // Punto de referencia para instanciar el drop de recuperacion
    public GameObject EnemyDefeatParticlesPrefab; // Particulas de enemigo derrotado
    public GameObject HitParticlesPrefab; // Particulas de impacto
    public GameObject OrbePrefab; // Orbe de exp prefab
    public GameObject ProjectilPrefab; // Prefab de proyectil
    public GameObject DropRecoveryPrefab; // Prefab de drop de recuperacion
    public AudioSource audioSource;
    public AudioClip soundDamage; // Sonido de impacto
    private Transform colPos;
    public float PLD; // obtener el nivel del jugador
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    /// <summary>
    /// Order matters: the speed bonus runs before any movement, max HP is set before actualHP
    /// copies it, and the bar is set before the first FixedUpdate eases it.
    /// </summary>
    void Start()
    {   
        //Bonus Speed
        if(GameStatusScript.EnemySpeedPurchased == 1f)
        {
            // With the bonus bought, the default 1.5 becomes 0.5 units per second. This runs once
            // per enemy, in Start.
            enemyStandardSpeed --;
        }
        else
        {
            enemyStandardSpeed = enemyStandardSpeed - 0f;
        }

        // Turns off contact between physics layers 9 and 10 for the whole scene, not just this
        // object.
        Physics2D.IgnoreLayerCollision(9, 10, true); // Acutalizar las colisiones a layers
        //inicial HP
        PLD = PlayerScript.PlayerLevel; // obtener el nivel del jugador
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Throws if no object tagged "Player" exists when the enemy starts.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;

        //Movimiento del HP del enemigo
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        // The last assignment decides the value: the bar starts at actualHP / MaxHP, which is 1
        // right after spawning.
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Runs every physics step. It updates the bar, chases, refreshes the attack range, turns to
    /// face the player, tries to attack and restarts the drop timer.
    /// </summary>
    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = "" + MaxHP;
        EnemyHPController(); // controlar la vida del enemigo
        // Keeps the HP canvas one unit above CanvasPos, so the bar follows the enemy without being
        // parented to its flipped scale.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1.0f);
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // This speed is only read by the movement just below. The proximity check further down
        // overwrites it for the next step.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack != true)
        {
            enemySpeed = enemyStandardSpeed;
        }

        //Movimiento en referente a la posiion del enemigo
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            // The step is enemySpeed * deltaTime. For example, 1.5 * 0.02 moves 0.03 units per
            // physics step, and the enemy never passes the target.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(newPos);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        else
        {
            enemySpeed = enemyStandardSpeed;
        }

        // When playerPos equals rangeAttack exactly, no branch runs and OnRange keeps its previous
        // value.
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

        //Cambio de direccion de la imagen
        if (player.position.x <= transform.position.x)
        {
            // Flipping the body's x scale mirrors the sprite. The canvas is flipped by the same
            // sign so the HP bar and its text stay readable.
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1.0f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1.0f);
        }

        Attacking();
        // A new coroutine starts every physics step. Only the timing of i matters to the drop
        // check in EnemyDefeat.
        StartCoroutine(RandomizeDrop());
    }

    /// <summary>
    /// Starts a burst only when no burst is running. The first shot fires now and the other two
    /// fire 0.5 s later from the A and B points.
    /// </summary>
    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

            // The name string must match SpawnProjectil exactly, or Invoke does nothing.
            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());
        }
    }

    //Spawneo de proyectil
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawnA.position, ProjectilSpawnA.rotation);
        Instantiate(ProjectilPrefab, ProjectilSpawnB.position, ProjectilSpawnB.rotation);
    }

    /// <summary>
    /// Movement is allowed again after 0.5 s. Attack clears after 3 s in total, which is the gap
    /// between bursts.
    /// </summary>
    IEnumerator CanAttack() // Atacar nuevamente despues de triple ataque y despues de un tiempo
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Moves i from 0 to 1 after 1 s, to 2 after 1 more second, and back to 0 after 2 more seconds.
    /// The orb drops only if the enemy dies while i is 2.
    /// </summary>
    IEnumerator RandomizeDrop() // Tiempo antes de poder randomizar que se dropea
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1.0f);
            i = 1;

            if (i == 1)
            {
                yield return new WaitForSeconds(1.0f);
                i = 2;

                if (i == 2)
                {
                    yield return new WaitForSeconds(2.0f);
                    i = 0;
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling hits are gated by EnemyKnockBack, which stays set for 0.3 s. Every other weapon
        // checks EnemyOnKnockBack, which stays set for only 0.1 s.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false) // Si el enemigo es impactado tendra una corta invulnerabilidad
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // HP must drop before CheckHP reads it, and both must run before the knockback
            // coroutine raises the gate flags.
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Bullet" && EnemyOnKnockBack == false) // Si el enemigo es impactado tendra una corta invulnerabilidad
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && EnemyOnKnockBack == false) // Si el enemigo es impactado tendra una corta invulnerabilidad
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && EnemyOnKnockBack == false) // Si el enemigo es impactado tendra una corta invulnerabilidad
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && EnemyOnKnockBack == false) // Si el enemigo es impactado tendra una corta invulnerabilidad
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && EnemyOnKnockBack == false) // Si el enemigo es impactado tendra una corta invulnerabilidad
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Grenade" && EnemyOnKnockBack == false) // Si el enemigo es impactado tendra una corta invulnerabilidad
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Splash" && EnemyOnKnockBack == false) // Si el enemigo es impactado tendra una corta invulnerabilidad
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }
    //Da침o por municion
    public void DownHP()
    {
        // At player level 3, PLDamage is 6.5. A plain bullet then takes 6.5 of the 15 max HP.
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    //Da침o por Granada
    public void DownHPG()
    {
        // Grenade and splash damage are fixed amounts that do not scale with the player's level.
        actualHP = actualHP - 15;
        RefreshHP(actualHP / MaxHP);
    }
    //Da침o por Splash
    public void DownHPS()
    {
        actualHP = actualHP - 12;
        RefreshHP(actualHP / MaxHP);
    }

    //Da침o por municion
    public void DownHPb()
    {
        // The B through E bullets add a flat 3, 3, 5 or 7 on top of PLDamage.
        actualHP = actualHP - PLDamage - 3;
        RefreshHP(actualHP / MaxHP);
    }

    //Da침o por municion
    public void DownHPc()
    {
        actualHP = actualHP - PLDamage - 3;
        RefreshHP(actualHP / MaxHP);
    }

    //Da침o por municion
    public void DownHPd()
    {
        actualHP = actualHP - PLDamage - 5;
        RefreshHP(actualHP / MaxHP);
    }

    //Da침o por municion
    public void DownHPe()
    {
        actualHP = actualHP - PLDamage - 7;
        RefreshHP(actualHP / MaxHP);
    }

    //HP del enemigo seg칰n el nivel del jugador
    private void EnemyMaxHP()
    {

        PLD = PlayerScript.PlayerLevel; // obtener el nivel del jugador
        PLDamage = PLD * 2 + 1 - 0.5f;
        //0 y 4  = 1
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 1;
        }

        //5 a 9  = 2
        if (PlayerScript.PlayerLevel >= 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 1;
        }

        //10 a 14 = 3
        if (PlayerScript.PlayerLevel >= 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 1;
        }

        //15 a 19 = 4
        if (PlayerScript.PlayerLevel >= 15)
        {
            MaxHP = ((PLDamage +0.5f) * 2) + 1;
        }

        //20 a 24 = 5
        if (PlayerScript.PlayerLevel >= 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 1;
        }

        //25 a +  = 6
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 1;
        }
    }

    /// <summary>
    /// Death is delayed by 0.1 s through Invoke. A hit inside that window can invoke EnemyDefeat
    /// again.
    /// </summary>
    public void CheckHP() // revisa el estado de la vida del enemigo cada vez que es air
    {
        enemyDefeated = false; // el enemigo no se ha derrotado
        if (actualHP <= 0)
        {
            // "EnemyDefeat" must match the method name exactly.
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage; // variable de sonido de impacto = sonido de impacto
            audioSource.Play(); // se ejecuta sonido de impacto
        }
    }

    //Porcentaje de barra de HP - Refresco de la vida
    public void RefreshHP(float healthPercentage)
    {
        // Only stores the target fill. EnemyHPController eases the bar toward it on later steps.
        actualState = healthPercentage;
    }

    //Controlador y movimiento en la barra de vida de los enemigos
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState) // revisa si el fillamount es igual al porcentaje actual
        {
            //mueve el fillamount a travez del tiempo
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Clamps actualHP to the range 0 to MaxHP after damage, so the bar text and the fill never
        // leave it.
        if (actualHP >= MaxHP) // si la vida es mayor a la vida maxima regresa al valor original
        {
            actualHP = MaxHP;
        }

        if (actualHP < 0) // si la vida es menor a 0 regresa al valor de 0
        {
            actualHP = 0;
        }
    }

    public void EnemyDefeat() // Al atrabesar los HP se ejecutan las siguientes acciones
    {
        // Destroy takes effect at the end of the frame, so the drops and rewards below still run.
        Destroy(gameObject); // se destruye al enemigo
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation); // Se instancia la particula de enemigo derrotado

        if(i == 2) // Si el randon resulta en 2 se instancia el la orbe de exp
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation); // se instancia la orbe de experiencia en el punto de referencia
        }
        // The recovery item drops only when DropRecovery is exactly 1. Any other value drops
        // nothing.
        if(DropRecovery == 1f)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Each defeat adds 20 experience and 36 score.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 20;
        PlayerScript.Score = PlayerScript.Score + 36;
    }

    /// <summary>
    /// Opens the 0.1 s gate for ordinary bullets and the 0.3 s gate for the gatling gun.
    /// Overlapping runs can clear a flag early.
    /// </summary>
    IEnumerator OutOfKnockBack() // cuando el enemigo es impactado tendra una corta invulnerabilidad
    {
        EnemyOnKnockBack = true; // Activar invulnerabilidad

        EnemyKnockBack = true; // bool para saber si esta sufriendo de impactos
        yield return new WaitForSeconds(0.1f); // Espera 1 decima de segundo
        EnemyOnKnockBack = false; // Desactivar invulnerabilidad

        yield return new WaitForSeconds(0.2f); // espera 2 decimas de segundo
        EnemyKnockBack = false; // desactiva knockback para poder recibir otro impacto
    }

    IEnumerator ChangeColorEnemy() // efecto de color del enemigo al impactarse
    {
        // Tints the sprite for 0.1 s, then makes it semi-transparent for 0.1 s, then restores it.
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);

        yield return new WaitForSeconds(0.1f);

        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);

        yield return new WaitForSeconds(0.1f);

        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>
    /// Draws the four ranges in the editor. rangeVision is only drawn here and not used in the
    /// logic.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);

        Gizmos.DrawWireSphere(transform.position, rangeClose);

        Gizmos.DrawWireSphere(transform.position, rangeAttack);

        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
