using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Same chase-and-shoot behaviour as E012AV2Script, but it reacts only to gatling bullets and its
/// health scales over level bands. Its static flags are separate from E012's but shared across its
/// own instances.
/// </summary>
public class E0131V2Script : MonoBehaviour {
    public float enemySpeed = 3.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    
    //Componentes
    Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    //Seguimiento de Salud
    public float actualHP;
    /// <summary>
    /// Always replaced in Start by EnemyMaxHP, since the level bands cover every value.
    /// </summary>
    public float MaxHP;
    float inicialSpeed = 2f;
    float speed = 100f;
    int i;
    public float DropRecovery;
    public float[] RandomDrop;

    //rangos de ataque
    public float playerPos;

    //Estados
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    //Puntos de Aparicion
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;

    //Referencia a Prefabs
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;

    //Referencia a Sonido
    public AudioSource audioSource;
    public AudioClip soundDamage;

    //Varios
    Transform colPos;
    public float PLD;
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    float actualState;

    //Canvas Position
    public Transform CanvasPos;
    public GameObject CanvasE;

    //attack state
    public Transform ZonePointA;
    public Transform ZonePointB;
    public float OnRangeA;
    public float OnRangeB;
    public bool NextAttack;

    // Start is called before the first frame update
    void Start() {
        //verificar colisiones enemigo player
        Physics2D.IgnoreLayerCollision (9, 10, true);

        //Stats del jugador
        PLD = PlayerScript.PlayerLevel;

        //Stats del Enemigo
        EnemyMaxHP ();

        //Stats HP del Enemigo
        actualHP = MaxHP;

        rb2D = GetComponent <Rigidbody2D>();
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
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    void FixedUpdate () {
        //Animar Cabecita
        animator.SetBool("Move", true);

        //setear Texo del Enemigo
        EnemyMaxHPtext.text = MaxHP.ToString ();

        //Cotrolador de Salud del Enemigo
        EnemyHPController ();

        //Rng de la posicion del Canvas
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        //Math for the enemy behavior
        playerPos = Vector2.Distance(player.position, rb2D.position);

        //Velocidad del enemigo se detiene mientras este hecho el Knockback
        if (EnemyOnKnockBack) {
            enemySpeed = 0f;
        } else if (!EnemyOnKnockBack) {
            enemySpeed = 3f;
        }

        //Rango de persecucion/vision del enemigo
        if(playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0) {
            //Movimiento del enemigo hacia el objetivo
            Vector2 OBJ = new Vector2(player.position.x, player.position.y);
            Vector2 NEWPOS = Vector2.MoveTowards(rb2D.position, OBJ, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(NEWPOS);
        }

        //->>El Enemigo se detiene cuando esta en el rango cercano
        if(playerPos <= rangeClose) {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        //Detectando si el jugador esta en el rango para atacar
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0) {
            OnRange = true;
        }
        else if(playerPos > rangeAttack) {
            OnRange = false;
        }
        else if (playerPos < rangeClose) {
            OnRange = false;
        }

        //mirar al jugador
        if (player.position.x < this.transform.position.x) {
            this.transform.localScale = new Vector3(1f,1f,1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f,0.2f,1f);
        }
        else if (player.position.x > this.transform.position.x) {
            this.transform.localScale = new Vector3(-1f,1f,1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f,0.2f,1f);
        }
        
        //Iniciar el ataque del enemigo
        Attacking();

        //Randomizar Recompensa Jugador
        StartCoroutine(RandomizeDrop());
        int a = Random.Range(0,RandomDrop.Length);

        // Both distances are measured from the player, while playerPos is measured from this
        // enemy.
        OnRangeA = Vector2.Distance(player.position, ZonePointA.position);
        OnRangeB = Vector2.Distance(player.position, ZonePointB.position);


        // NextAttack is true only while playerPos lies strictly between the two zone distances. It
        // belongs to each enemy.
        if(playerPos > OnRangeA && playerPos < OnRangeB) {
            NextAttack = true;
        }
        if(playerPos < OnRangeA && playerPos > OnRangeB) {
            NextAttack = false;
        }
        if(playerPos < OnRangeA) {
            NextAttack = false;
        }
        if(playerPos > OnRangeB) {
            NextAttack = false;
        }
    }

    void Attacking() {
        if(OnRange && !Attack && PlayerScript.ToEvent == 0) {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", .5f);

            StartCoroutine(CanAttack());  //Para Recargar arma
        }
    }

    void SpawnProjectil() {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    IEnumerator CanAttack() {
        yield return new WaitForSeconds(.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    IEnumerator RandomizeDrop() {
        if(i == 0){
        yield return new WaitForSeconds(1f);
        i = 1;
        if(i == 1){
            yield return new WaitForSeconds(1f);
            i = 2;
            if(i == 2){
                yield return new WaitForSeconds(2f);
                i = 0;
            }
        }
        }
    }

    //->> Detector de Tags Time del Enemigo
    void OnTriggerEnter2D(Collider2D col) {
        //Bala de la Killer Gugun
        if(col.tag == "BulletGatlingun" && !EnemyKnockBack) {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    public void DownHP() {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP() {
        enemyDefeated = false;
        if(actualHP <= 0) {
            //<- Destruir enemigo
            Invoke("EnemyDefeat", .1f);

        } else {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    public void RefreshHP(float healthPercentage) {
        actualState = healthPercentage;
    }

    void EnemyHPController() {
        //Controlar el relleno de la Barra del Enemigo si no esta lleno
        if(EnemyHPBarr.fillAmount != actualState) {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        if(actualHP >= MaxHP) {
            actualHP = MaxHP;
        }
        if(actualHP < (0)) {
            actualHP = (0);
        }
    }

    public void EnemyDefeat() {
        Destroy(this.gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        //Drop del Orbe
        if(i == 2) {
                Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        //Drop de Recuperacion
        if(DropRecovery == 1) {
                Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        //Regalo
        PlayerScript.LevelExp += 15f;
        PlayerScript.LevelPoints += 12f;
    }

    //Seteo de Salud por Niveles Especificos del Jugador
    void EnemyMaxHP() {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = ((PLD*2f)+1f-0.5f);
        if(PlayerScript.PlayerLevel < 5f) {
            MaxHP = ((PLDamage+0.5f)*15f)+1f;
        }
        if((PlayerScript.PlayerLevel >= 5f) && (PlayerScript.PlayerLevel < 10f)) {
            MaxHP = ((PLDamage+0.5f)*14f)+1f;
        }
        if((PlayerScript.PlayerLevel >= 10f) && (PlayerScript.PlayerLevel < 15f)) {
            MaxHP = ((PLDamage+0.5f)*12f)+1f;
        }
        if((PlayerScript.PlayerLevel >= 15f) && (PlayerScript.PlayerLevel < 20f)) {
            MaxHP = ((PLDamage+0.5f)*10f)+1f;
        }
        if((PlayerScript.PlayerLevel >= 20f) && (PlayerScript.PlayerLevel < 25f)) {
            MaxHP = ((PLDamage+0.5f)*9f)+1f;
        }
        // A level of 25 or above uses the x6 factor: at level 25 that is (50.5 + 0.5) * 6 + 1 =
        // 307.
        if(PlayerScript.PlayerLevel >= 25f) {
            MaxHP = ((PLDamage+0.5f)*6f)+1f;
        }
    }

    //Coruntina para omitir el Tiempo del Knockback cuando recibe el disparo
    IEnumerator OutOfKnockBack() {
            EnemyOnKnockBack = true;
            EnemyKnockBack = true;
            yield return new WaitForSeconds(0.1f);
            EnemyOnKnockBack = false;

            yield return new WaitForSeconds(0.2f);
            EnemyKnockBack = false;
    }

    //Corutina para cambiar el Color del Enemigo apenas recibe el impacto de la bala del jugador
    IEnumerator ChangeColorEnemy() {
        //Cambiando Color
            Color newColor = new Color(1, 1, 0.6666667f, 1);
            spriteRenderer.color = newColor;

        yield return new WaitForSeconds(0.1f);
            Color restoreColor = new Color(1, 1, 1, 0.7058824f);
            spriteRenderer.color = restoreColor;

        yield return new WaitForSeconds(0.1f);
            Color restoreColor2 = new Color(1, 1, 1, 1);
            spriteRenderer.color = restoreColor2;
    }

    void OnDrawGizmos () {
        //Rango para Observar/Perseguir
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere (transform.position, rangeVision);

        //Rango cercano
        Gizmos.DrawWireSphere (transform.position, rangeClose);

        //rango de Ataque
        Gizmos.DrawWireSphere (transform.position, rangeAttack);

        //rango de Visibileidad
        Gizmos.DrawWireSphere (transform.position, rangePersecution);
    }

}
