using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Chases the player, fires two projectiles when in attack range, takes weapon-specific damage from
/// triggers and drops rewards on defeat. Each enemy keeps its own attack, range, knockback and move
/// flags, so one enemy's knockback or attack cooldown gates only itself.
/// </summary>
public class E012AV2Script : MonoBehaviour {
    public float MaxHP = 7;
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
    /// MaxHP is overwritten in Start only when PlayerLevel is exactly 5, 10, 15, 20 or 25; at any
    /// other level the inspector value stays.
    /// </summary>
    float inicialSpeed = 2f;
    /// <summary>
    /// Fill speed of the health bar per second; at 100 it closes any gap within one physics step,
    /// so the bar effectively jumps.
    /// </summary>
    float speed = 100f;
    int i;
    public float DropRecovery;
    public float[] RandomDrop;

    //rangos de ataque
    public float playerPos;

    //Estados
    public static bool faceLeft;
    /// <summary>
    /// Per instance: each enemy keeps its own value.
    /// </summary>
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

    

    // Start is called before the first frame update
    void Start() {
        //Stats del jugador
        PLD = PlayerScript.PlayerLevel;

        //Stats del Enemigo
        EnemyMaxHP ();

        //verificar colisiones enemigo player
        Physics2D.IgnoreLayerCollision (9, 10, true);

        //Stats HP del Enemigo
        EnemyMaxHP ();
        // Set after EnemyMaxHP so the enemy starts at full health for the level-scaled maximum.
        actualHP = MaxHP;

        rb2D = GetComponent <Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        // Only the last assignment and RefreshHP matter here: the bar starts at actualHP / MaxHP,
        // which is 1 at full health. If MaxHP is 0 this division gives NaN.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Runs on the fixed physics step, so Time.deltaTime here is the fixed timestep.
    /// </summary>
    void FixedUpdate () {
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
            // This value is overwritten further down before movement is applied on the next step;
            // the movement in this step uses it.
            enemySpeed = 0f;
        } else if (!EnemyOnKnockBack) {
            enemySpeed = 3f;
        }

        //Rango de persecucion/vision del enemigo
        if(playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0) {
            //Movimiento del enemigo hacia el objetivo
            Vector2 OBJ = new Vector2(player.position.x, player.position.y);
            // Moves at most enemySpeed * deltaTime per step; with 3 and a 0.02 s step that is 0.06
            // units.
            Vector2 NEWPOS = Vector2.MoveTowards(rb2D.position, OBJ, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(NEWPOS);
        }

        //->>El Enemigo se detiene cuando esta en el rango cercano
        if(playerPos <= rangeClose) {
            // Sets the speed used by the next step's movement, since the move above already ran.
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
    }

    /// <summary>
    /// Fires one projectile now and a second 0.5 s later. Attack stays true for 3 s in total, which
    /// sets the firing cycle.
    /// </summary>
    void Attacking() {
        if(OnRange && !Attack && PlayerScript.ToEvent == 0) {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke looks the method up by name, so renaming SpawnProjectil breaks the second
            // shot silently.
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

    /// <summary>
    /// Cycles i through 0, 1 and 2 over 1 s, 1 s and 2 s. EnemyDefeat drops the orb only if i is 2
    /// at that moment.
    /// </summary>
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
            // Hit particles spawn at the bullet; other weapons use the fixed PointImpact.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //Bala del Arma
        if(col.tag == "Bullet" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        //Bala de la Escopeta
        if(col.tag == "BulletB" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //Bala de la SMG
        if(col.tag == "BulletC" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //Bala de la AR
        if(col.tag == "BulletD" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //Bala de la Sniper
        if(col.tag == "BulletE" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //Daño de la Granada
        if(col.tag == "Grenade" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //Daño del Splash
        if(col.tag == "Splash" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// Base weapon damage equals PLDamage, which is derived from the player level in EnemyMaxHP.
    /// </summary>
    public void DownHP() {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Grenade and splash damage are flat and do not scale with the player level.
    /// </summary>
    public void DownHPG() {
        actualHP -= 25f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS() {
        actualHP -= 22f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Shotgun adds 12 to the base; at level 5 that is 10.5 + 12 = 22.5.
    /// </summary>
    public void DownHPb() {
        actualHP -= (PLDamage + 12f);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc() {
        actualHP -= (PLDamage + 9f);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd() {
        actualHP -= (PLDamage + 7f);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe() {
        actualHP -= (PLDamage + 5f);
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// A hit that lands while the 0.1 s defeat delay is pending calls Invoke again, scheduling
    /// EnemyDefeat more than once.
    /// </summary>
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

    /// <summary>
    /// Clamps actualHP only after it has been changed, so RefreshHP may already have received a
    /// negative or above-1 ratio.
    /// </summary>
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

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
    /// </summary>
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
        PlayerScript.LevelExp += 25f;
        PlayerScript.LevelPoints += 30f;
    }

    //Seteo de Salud 
    void EnemyMaxHP() {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = ((PLD*2f)+1f-0.5f);
        if(PlayerScript.PlayerLevel == 5f) {
            MaxHP = ((PLDamage+0.5f)*3)+12f;
        }
        if(PlayerScript.PlayerLevel == 10f) {
            MaxHP = ((PLDamage+0.5f)*3)+10f;
        }
        if(PlayerScript.PlayerLevel == 15f) {
            MaxHP = ((PLDamage+0.5f)*3)+9f;
        }
        if(PlayerScript.PlayerLevel == 20f) {
            MaxHP = ((PLDamage+0.5f)*3)+7f;
        }
        if(PlayerScript.PlayerLevel == 25f) {
            MaxHP = ((PLDamage+0.5f)*3)+6f;
        }
    }

    //Coruntina para omitir el Tiempo del Knockback cuando recibe el disparo
    IEnumerator OutOfKnockBack() {
            // EnemyOnKnockBack halts movement and blocks most hits for 0.1 s; EnemyKnockBack
            // blocks gatling hits for 0.3 s.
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
    }

}
