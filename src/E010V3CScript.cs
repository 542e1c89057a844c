using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class E010V3CScript : MonoBehaviour
{
    Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D; //o rb = E una variable que almacena el componente de tipo Rigidbody2D del enemigo, que se puede usar para aplicar fuerzas y movimientos al enemigo  
    public Collider2D colaider; // esta variable almacena el componente de tipo Collider2D del enemigo 
    //Vida
    public float MaxHP = 7f;
    public float actualHP;
    public float enemySpeed = 3f;
    float inicialSpeed = 2f;

    public float rangeVision = 7f; //distancia a la que el enemigo empieza a detectar al jugador
    public float rangeClose = 2f; //distancia a la que el enemigo deja de moverse y empieza a orientarlo
    public float rangeShoot = 1f; //distancia a la que el enemigo deja de moverse y empieza a disparar
    public float rangeAttack = 1.5f; //distancia a la que el enemigo deja de moverse y empieza a atacar

    public float rangePersecution = 5f; //distancia a la que el enemigo deja de moverse y empieza a perseguir al jugador

    int i;//cuenta
    public float DropRecovery; //recuperacion
    public float[] RandomDrop; //random
    public float playerPos;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated; // esta variable indica si el enemigo ha sido derrotado o no 
    public bool EnemyOnKnockBack; // esta variable indica si el enemigo está en un estado de retroceso o no permite saber si el enemigo recibe algún daño colider 
    public bool EnemyKnockBack; // esta variable indica si el enemigo está en un estado de retroceso o no 

    public bool CanMove; // esta variable indica si el enemigo puede moverse o no 
    public Transform EnDefPartic; //es una variable que almacena la posición donde se generarán las partículas de defeat del enemigo.
    public Transform PointImpact;// es una variable que almacena la posición donde se generarán las partículas de hit del enemigo.
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab; // esta variable almacena el prefab de las partículas que se generan cuando el enemigo es derrotado 
    public GameObject HitParticlesPrefab; // esta variable almacena el prefab de las partículas que se generan cuando el enemigo recibe daño, no colider 
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;
    public AudioSource audioSource; //CLONO DE AUDIO DEL ENEMIGO
    public AudioClip soundDamage; // CLON DEL AUDIO QUE SE EJECUTA CUANDO EL ENEMIGO RECIBE DAÑO
    Transform colPos;// es una variable que almacena la posición del colider que golpea al enemigo
    public float PLD;//daño del jugador general
    public float PLDamage;//daño del jugador
    //Barra de vida
    [SerializeField] private Vector2 enemyPosition;
    public Image EnemyHPBarr;//barrita de vida
    public Text EnemyMaxHPtext;//es una variable que almacena la interfaz de texto de la vida máxima del enemigo
    float actualState;//es una variable que almacena la vida actual
    float speed = 100f;
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        StageTimeScript.NoEnemiesOnField++;
        // Collisions between layers 9 and 10 are turned off for the whole physics world, not only
        // for this object.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // MaxHP must be set before actualHP copies it and before the bar fraction is computed.
        EnemyMaxHP();
        actualHP = MaxHP; //la vida actual se iguala a la vida máxima
        rb2D = GetComponent<Rigidbody2D>(); //se obtiene el componente de tipo Rigidbody2D 
        transform.position = new Vector2(transform.position.x, transform.position.y); // esta línea de código se utiliza para convertir un vector de 2 dimensiones en un vector de 3 dimensiones.
        enemyDefeated = false; //el enemigo no ha sido derrotado
        EnemyOnKnockBack = false; //el enemigo no está en un estado de retroceso cole
        EnemyKnockBack = false; //el enemigo no está en un estado de retroceso
        CanMove = true;
        Attack=false;

        player = GameObject.FindGameObjectWithTag("Player").transform;//variable q almacena la posicion del jugador
        actualState = EnemyHPBarr.fillAmount; //se obtiene el valor actual de la barra de vida
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        // These lines end by setting the fill to actualHP / MaxHP, which is 1 at full health.
        EnemyHPBarr.fillAmount = 1; //se establece el valor de la barra de vida en 1 conjuntamente con la barra de vida visual

        EnemyHPBarr.fillAmount = actualHP / MaxHP; //se establece el valor de la barra de vida en la vida maxima del enemigo
        RefreshHP(actualHP / MaxHP); //se llama a la función RefreshHP con la vida actual dividida entre la vida máxima para actualizar la barra de vida
}

    void FixedUpdate()
    {
        // Picks one step toward the player, horizontal axis first; a player exactly level in x
        // falls through to the vertical checks.
        if(player.position.x< transform.position.x){
            enemyPosition= new Vector2(transform.position.x-1,transform.position.y);
        }else if(player.position.x> transform.position.x){
            enemyPosition= new Vector2(transform.position.x+1,transform.position.y);
        }else if(player.position.y< transform.position.y){
            enemyPosition= new Vector2(transform.position.x,transform.position.y-1);
        }else if(player.position.y> transform.position.y){
            enemyPosition= new Vector2(transform.position.x,transform.position.y+1);
        }else if(player.position.x==transform.position.x){
            enemyPosition= new Vector2(transform.position.x,transform.position.y);
        }else if(player.position.y==transform.position.y){
            enemyPosition= new Vector2(transform.position.x,transform.position.y);
        }
    
        if (enemyPosition.x < transform.position.x&&PlayerScript.ToEvent==0) {
        animator.SetBool("MoveLeft", true);
        animator.SetBool("MoveRight", false);
        animator.SetBool("MoveUp", false);
        animator.SetBool("MoveDown", false);
        }

        else if (enemyPosition.x >transform.position.x&&PlayerScript.ToEvent==0) {
        animator.SetBool("MoveRight", true);
        animator.SetBool("MoveLeft", false);
        animator.SetBool("MoveUp", false);
        animator.SetBool("MoveDown", false);
        }

        else if (enemyPosition.y < transform.position.y&&PlayerScript.ToEvent==0) {
        animator.SetBool("MoveDown", true);
        animator.SetBool("MoveUp", false);
        animator.SetBool("MoveRight", false);
        animator.SetBool("MoveLeft", false);
        }

        else if (enemyPosition.y > transform.position.y&&PlayerScript.ToEvent==0) {
        animator.SetBool("MoveUp", true);
        animator.SetBool("MoveDown", false);
        animator.SetBool("MoveRight", false);
        // Order matters: the first matching branch wins, so a diagonal player is always animated
        // left or right, never up or down.
        animator.SetBool("MoveLeft", false);
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

         //si el enemigo está en KnockBack, no puede moverse, si no lo está, el enemigo si puede moverse de nuevo 
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f; 
        }
        else if(!EnemyOnKnockBack)
        {
            enemySpeed = 3;
        }

        //movimiento del enemigo, PERSEGUIR
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Chasing stops during the first 0.1 s of a hit and for the whole attack window, since
        // Attack stays true for 3 s.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent==0)
        {
        Vector2 leftActual = new Vector2(player.position.x,player.position.y);
        // The speed used here is whatever the previous frame left in enemySpeed, because the range
        // and Attack checks below overwrite it after the move.
        Vector2 actualLeft = Vector2.MoveTowards(rb2D.position, leftActual, enemySpeed * Time.deltaTime);
        rb2D.MovePosition(actualLeft);
        }

        if (playerPos < rangeClose) 
        {
            enemySpeed = 0f;    
        }
        else
        {
            enemySpeed = 3f;
        }

        if (Attack)
        {
            enemySpeed = 0f;
        }
        // This runs after the rangeClose check, so outside an attack the speed is always reset to
        // 3 and the rangeClose stop has no lasting effect.
        if (!Attack)
        {
            enemySpeed = 3f;
        }

        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString(); // se actualiza el texto de vida máxima del enemigo
        EnemyHPController(); // se llama a la función EnemyHPController para controlar la barra de vida del enemigo
        // The health canvas follows CanvasPos one unit above it every physics step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x,CanvasPos.position.y+1);
        

        //calculo de rango de disparo
        if (playerPos < rangeAttack && PlayerScript.ToEvent==0)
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

        //posicion del hp en mirada
        if (player.position.x < transform.position.x)//si el jugador esta a la izquierda del enemigo
        {
            // The sprite is flipped by negating scale x, and the HP canvas is counter-flipped so
            // its text is never mirrored.
            transform.localScale = new Vector3(1, 1, 1);//no da vuelta
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)//si el jugador esta a la derecha del enemigo
        {
            transform.localScale = new Vector3(-1, 1, 1);//gira
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }
        Attacking();

        // A new coroutine starts every physics step. Many run at once, all writing to the same
        // counter i.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    void Attacking()
    {
        // Attack is per enemy, so only this enemy's own running attack blocks a new one.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The first projectile spawns now and the second 0.5 s later. CanAttack blocks a new
            // volley until 3 s have passed.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
        
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Movement is allowed again after 0.5 s, and Attack is cleared 3 s after the volley began.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }


    /// <summary>
    /// Each run that sees i at 0 steps i through 1 and 2 over 4 s. EnemyDefeat drops the orb only
    /// while i equals 2.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i ==0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;
            if (i ==1)
            {
                yield return new WaitForSeconds(1f);
                i = 2;
                if (i==2)
                {
                    yield return new WaitForSeconds(2f);
                    i=0;
                }
                
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        //DAÑO SING BULLETS CON COLLIDER
        if (col.tag == "BulletGatlingun"&& !EnemyKnockBack)
        {
            // These hit particles spawn at the bullet's position, not at PointImpact.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //DAÑO SIN BULLETS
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
    /// Each DownHP variant subtracts a fixed amount, then passes the new fraction to the bar.
    /// Example: 60 max HP minus 26 gives 34, a fraction of about 0.567.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - 26;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP = actualHP - 28;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP = actualHP - 25;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP = actualHP - 34;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP = actualHP - 45;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP = actualHP - 52;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP = actualHP - 57;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Defeat is deferred by 0.1 s through Invoke. Hits arriving during that delay still subtract
    /// HP and may queue EnemyDefeat again.
    /// </summary>
    public void CheckHP()
    {
        // enemyDefeated is static and shared, and this method only ever sets it to false.
        enemyDefeated = false;
        if (actualHP <= 0)//si la vida actual es igual al minimo de vida
        {
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();//reproduce el sonido del clon
        }
    }
    /// <summary>
    /// This only stores the target fraction. EnemyHPController moves the bar toward it each physics
    /// step.
    /// </summary>
    public void RefreshHP(float healthPercentage)//establece la vida actual
    {
        actualState = healthPercentage;
    }
    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)//si la barrita de vida es diferente a la actual
        {
            // At speed 100 and a 0.02 s step the bar can move by up to 2 per step, so in practice
            // it jumps to the target.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);//actualiza la barrita de vida
        }
        if (actualHP >= MaxHP)//si la vida actual es igual a la maxima de vida
        {
            actualHP = MaxHP;//limita la vida actual a la maxima

        }
        // HP is clamped only here, after CheckHP has already tested the unclamped value.
        if (actualHP < 0)//si la vida actual es menor al minimo de vida
        {
            actualHP = 0;//limita la vida actual al minimo
        }
    }
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and the score changes below
        // still run.
        Destroy(this.gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i==2)
            {
                Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
            }
        // Nothing in this script sets DropRecovery, so the drop depends only on its value from the
        // Inspector.
        if (DropRecovery==1)
            {
                Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
            }
      
        PlayerScript.PlayerExp += 25f;
        PlayerScript.Score += 12f;
        // Start increments this counter and defeat decrements it. An enemy destroyed any other way
        // leaves the count raised.
        StageTimeScript.NoEnemiesOnField--;
    }

    /// <summary>
    /// MaxHP changes only at exactly level 5, 10, 15, 20 or 25. Any other level keeps the
    /// serialized value, 7 by default.
    /// </summary>
    void EnemyMaxHP()
    {
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 60;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 63;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 69;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 74;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 79;
        }
    }
    /// <summary>
    /// There are two flags with different lengths: EnemyOnKnockBack clears after 0.1 s and
    /// EnemyKnockBack after 0.3 s.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;//el enemigo está en retroceso
        EnemyKnockBack = true;//el enemigo está en retroceso
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;// El enemigo ya no está en retroceso
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;//el enemigo No está en retroceso
    }
    /// <summary>
    /// The sprite flashes tinted for 0.1 s, turns semi-transparent for 0.1 s, then returns to
    /// opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color blue = new Color(1f, 1f, 0.6666667f, 1f);//color amarillo
        spriteRenderer.color = blue;//cambio de color del sprite
        yield return new WaitForSeconds(0.1f);//espera 0.1 segundos
        Color NormalColor = new Color(1f, 1f, 1f, 0.7058824f);//color normal
        spriteRenderer.color = NormalColor;//vuelve alpha
        yield return new WaitForSeconds(0.1f);//espera 0.1 segundos
        Color Normal = new Color(1f, 1f, 1f, 1f);//color vorlvemos a normal 
        spriteRenderer.color = Normal;
    
    }
    void OnDrawGizmos()
    {
        //esto crea los rangos de vision del enemigo en la escena
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
