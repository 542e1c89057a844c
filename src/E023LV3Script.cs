using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that chases the player inside rangePersecution, turns to face it and fires twice per
/// attack. Its max health follows the player's level, and hits slow it, flash it and can defeat it.
/// </summary>
public class E023LV3Script : MonoBehaviour {

	//Variables para el HUD de vida del enemigo
	public float MaxHP = 7.0f;
	private float speed = 100.0f;
	//Variable para la velocidad del enemigo
	private Transform player;
	public float enemySpeed = 3f;
	public float rangeVision = 7.0f;
	public float rangeClose = 2.0f;
	public float rangeShoot = 1.0f;
	public float rangeAttack = 1.5F;
	public float rangePersecution = 5.0F;
	private float inicialSpeed = 2.0f;
	public SpriteRenderer spriteRenderer;
	public Animator animator;
	public Rigidbody2D rb2D;
	public Collider2D colaider;
	public float actualHP;
	public float enemyStandardSpeed;
	public float closeSpeed;
    private int i;
	public float DropRecovery;
	public float[] RandomDrop;
	public Transform SpawnDropRecovery;
	
    //Variables de actualizacion rapida
    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance reads and writes the same values.
    /// </summary>
    public static bool faceLeft;
	public bool OnRange;
	public bool Attack;
	public static bool enemyDefeated;
	public bool EnemyOnKnockBack;
	public bool EnemyKnockBack;
	public bool CanMove;
	
    //Variables para objetos externos al script
    public Transform EnDefPartic;
	public Transform PointImpact;
	public Transform SpawnOrbe;
	public Transform ProjectilSpawn;
	
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
	public GameObject DropRecoveryPrefab;

	public AudioSource audioSource;
	public AudioClip soundDamage;
	
	[SerializeField]
	private Vector2 enemyPosition;
	
    private Transform colPos;

    //**********************************************************
    //Inicio de las funciones para HUD de vida
    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    private float actualState;
    //**********************************************************
    //**********************************************************

    //Inicio del canvas
	public Transform CanvasPos;
    public GameObject CanvasE;
    //**********************************************************
    //**********************************************************
	
	private void Start() {
		
		// Buying the speed upgrade lowers enemyStandardSpeed by one. FixedUpdate overwrites that
		// field on every step with closeSpeed or enemySpeed.
		if(GameStatusScript.EnemySpeedPurchased == 1){
			enemyStandardSpeed -=1;
		}
		else{
			enemyStandardSpeed -=0;
		}
		//Este objeto ignora la colision del proximo objeto
		Physics2D.IgnoreLayerCollision(9, 10, true);
		//Variable maxima de vida
		EnemyMaxHP();
		//Variable actual de vida
		actualHP = MaxHP;
		//Propiedad de Rigidbody2D
		rb2D = GetComponent<Rigidbody2D>();
		//Dirijiendo al enemigo
		transform.position = new Vector2(transform.position.x, transform.position.y);
		//Y el enemigo no esta muerto
		enemyDefeated = false;
		//Y verifica que no esta en Knock Back
		EnemyOnKnockBack = false;
		//Este verifica que no esta chocando contra la pared
		EnemyKnockBack = false;
		//Y aun a la espera de saber si puede moverse
		CanMove = true;
		Attack = false;

		//Este esta en la busqueda del objeto
		player = GameObject.FindGameObjectWithTag("Player").transform;
		
		//Y aqui se ejecuta el HUD del enemigo
		actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        // Only the last assignment counts, so the bar starts at actualHP / MaxHP, which is 1 right
        // after actualHP = MaxHP.
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
        //*********************************************************
        //*********************************************************
	}
	
	private void FixedUpdate(){
		
		//En este acomete el movimiento que tendra el enemigo en cuales quier continente
		if (player.position.x < transform.position.x ){
			enemyPosition =  new Vector2(transform.position.x - 1, transform.position.y );
		}
		else if (player.position.x > transform.position.x){
			enemyPosition = new Vector2( transform.position.x + 1, transform.position.y );
		}
		
		else if ( player.position.y < transform.position.y ){
			enemyPosition = new Vector2(transform.position.x, transform.position.y - 1);
		}
		else if ( player.position.y > transform.position.y ){
			enemyPosition = new Vector2( transform.position.x, transform.position.y + 1 );
		}
		
		else if (player.position.x == transform.position.x){
			enemyPosition =  new Vector2(transform.position.x, transform.position.y );
		}
		else if ( player.position.y == transform.position.y ){
			enemyPosition =  new Vector2( transform.position.x, transform.position.y );
		}

		//Este verifica que enemigo se esta moviendo a la izquierda
		if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0 ){
			animator.SetBool("MoveLeft", true);
			animator.SetBool("MoveRight", false);
			animator.SetBool("MoveUp", false);
			animator.SetBool("MoveDown", false);
		}
		//Este verifica que enemigo se esta moviendo a la derecha
		else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0){
			animator.SetBool("MoveRight", true);
			animator.SetBool("MoveLeft", false);
			animator.SetBool("MoveUp", false);
			animator.SetBool("MoveDown", false);
		}
		
		//Este verifica que enemigo se esta moviendo abajo
		else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0){
			animator.SetBool("MoveDown", true);
			animator.SetBool("MoveUp", false);
			animator.SetBool("MoveRight", false);
			animator.SetBool("MoveLeft", false);
		}
		//Este verifica que enemigo se esta moviendo arriba
		else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0){
			animator.SetBool("MoveUp", true);
			animator.SetBool("MoveDown", false);
			animator.SetBool("MoveRight", false);
			animator.SetBool("MoveLeft", false);
		}
		
		//En el proximo si el enemigo esta en knock back, su velocidad estandar cambia
		playerPos = Vector2.Distance(player.position, rb2D.position);
		// Only closeSpeed and enemySpeed reach enemyStandardSpeed. The movement below uses
		// enemySpeed, not this value.
		if(EnemyOnKnockBack){
			enemyStandardSpeed = closeSpeed;
		}
		else if(!EnemyOnKnockBack){
			enemyStandardSpeed = enemySpeed;
		}
		
		//El enemigo persigue al jugador si se encuentra en su rango de persecucion
		playerPos = Vector2.Distance(player.position, rb2D.position);
		// Chasing stops during the knockback window and while Attack is set, even when enemySpeed
		// would allow it.
		if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0) {
			Vector2 targetPosition = new Vector2(player.position.x, player.position.y);
			Vector2 newPosition = Vector2.MoveTowards(rb2D.position, targetPosition, enemySpeed * Time.deltaTime);
			rb2D.MovePosition(newPosition);
		}
		
		//Si la distancia es menor que el rango cerca el enemigo se detendra
		if (playerPos < rangeClose){
			enemySpeed = 0.0f;
		}
		else{
			enemySpeed = 3f;
		}
		
		//Si al enemigo se le ocurre atacar, este se detendra
		if(Attack){
			enemySpeed = 0.0f;
		}
		if(!Attack){
			enemySpeed = 3f;
		}

        //Y para el movimiento el enemigo debe activar la animacion del movimiento
        animator.SetBool("Move", true);
		EnemyMaxHPtext.text = MaxHP.ToString();
		EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        
		//Si el jugador esta al rango de ataque lo reconoce como true al parametro OnRange
		//Pero si pasa fuera del rango le indicara que es falso el rango
		//Y si pasa por fuera del rango cerca le indicara false sin poder disparar
		if(playerPos < rangeAttack && PlayerScript.ToEvent == 0){
			OnRange = true;
		}
		else if(playerPos > rangeAttack){
			OnRange = false;
		}
		else if (playerPos < rangeClose){
        	OnRange = false;
        }
		
		//Y finalmente con estas dos condiciones el enemigo se dirige al rumbo del jugador
		if (player.position.x < transform.position.x){
			// Negative x scale mirrors the sprite to face right. The canvas scale flips with it so
			// the health bar text reads correctly.
			transform.localScale = new Vector3(1, 1, 1);
			faceLeft = true;
			CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
		}
		else if (player.position.x > transform.position.x){
			transform.localScale = new Vector3(-1, 1, 1);
			faceLeft = false;
			CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        //En esta linea el enemigo ataca
        Attacking();

        //Y breve pausa en lo que se corre el tiempo
        StartCoroutine(RandomizeDrop());
		Random.Range( 0, RandomDrop.Length );
		
	}
	
	//Esta parte es solo para verificar cual sera la zona de vision del enemigo, de perseguirlo y de atacarlo
	private void OnDrawGizmos(){
		
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, rangeVision);
		
		Gizmos.DrawWireSphere(transform.position, rangeClose);
		
		Gizmos.DrawWireSphere(transform.position, rangeAttack);
		
		Gizmos.DrawWireSphere(transform.position, rangePersecution);
	}
	
	//Esta funcion es para que el enemigo ataque, siempre y cuando este en el rango de ataque, se active el bool y la animacion del disparo
	private void Attacking(){
		// Attack stays true for 3 s, set back by CanAttack, so there is at most one volley in that
		// time.
		if (OnRange && !Attack && PlayerScript.ToEvent == 0){
			Attack = true;
			CanMove = false;
			// One projectile spawns now and a second after 0.5 s through Invoke, both from
			// ProjectilSpawn at the moment they appear.
			Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5F);
            StartCoroutine(CanAttack());
        }
	}
	
	//Aqui es para que el enemigo se espere haber disparado para motrar la animacion del disparo
    private void SpawnProjectil() {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
	
	//en esta linea el enemigo se queda quieto hasta que la animacion del ataque se termine 
    IEnumerator CanAttack() {
        // Movement is allowed again after 0.5 s, but a new attack waits the full 3 s.
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
	
	//Esta funcion es para que los enemigos puedan dar aleatoriamente si dropean algo aleatoriamente o no
    IEnumerator RandomizeDrop() {
        // An orb drops on defeat only if i is 2 at that moment, which is the 2-second part of each
        // 4-second cycle.
        if (i == 0) {
            yield return new WaitForSeconds(1f);
            i = 1;
            if (i == 1) {
                yield return new WaitForSeconds(1f);
                i = 2;
                if (i == 2) {
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
	}
	
	//En esta funcion es para reducir la vida del enemigo if(colision con el objeto "bala")
	private void OnTriggerEnter2D(Collider2D col){
		
		// Gatling hits are blocked by EnemyKnockBack, a 0.3 s window. All other weapons check
		// EnemyOnKnockBack, which clears after 0.1 s, so they can hit again sooner.
		if (col.tag == "BulletGatlingun" && EnemyKnockBack == false){
			colPos = col.transform;
			// Gatling particles appear at the bullet's own transform. The other weapons use the
			// fixed PointImpact point.
			Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
			DownHP();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		
		if (col.tag == "Bullet" && EnemyOnKnockBack == false){
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHP();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		
		if (col.tag == "BulletB" && EnemyOnKnockBack == false){
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPb();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		
		if (col.tag == "BulletC" && EnemyOnKnockBack == false){
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPc();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		
		if (col.tag == "BulletD" && EnemyOnKnockBack == false){
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPd();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		
		if (col.tag == "BulletE" && EnemyOnKnockBack == false){
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPe();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		
		if (col.tag == "Grenade" && EnemyOnKnockBack == false){
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPG();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		
		if (col.tag == "Splash" && EnemyOnKnockBack == false){
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPS();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		
	}
	
	//Esta es la funcion para bajarle unos cuantos puntos de vida al enemigo, en la parte de verificar el daño lo hice
	//con comparaciones simples if se hace referencia a variables externas aqui el max de vida, el puntaje actual
	//y unas variables para ejecutar el HUD
	public void DownHP(){
		// PLDamage comes from the player's level. For example, level 5 gives 10.5 damage per
		// bullet.
		actualHP = actualHP - PLDamage;
		RefreshHP(actualHP / MaxHP);
	}
	
	/// <summary>
	/// Grenade and splash damage are fixed and do not scale with level.
	/// </summary>
	public void DownHPG(){
		actualHP = actualHP - (12.0f);
		RefreshHP(actualHP / MaxHP);
	}
	
	public void DownHPS(){
		actualHP = actualHP - (9.0f);
		RefreshHP(actualHP / MaxHP);
	}
	
	public void DownHPb(){
		actualHP = actualHP - (PLDamage + 3);
		RefreshHP(actualHP / MaxHP);
	}
	
	public void DownHPc(){
		actualHP = actualHP - (PLDamage + 2);
		RefreshHP(actualHP / MaxHP);
	}
	
	public void DownHPd(){
		actualHP = actualHP - (PLDamage + 3);
		RefreshHP(actualHP / MaxHP);
	}
	
	public void DownHPe(){
		actualHP = actualHP - (PLDamage + 6);
		RefreshHP(actualHP / MaxHP);
	}
	
    //En esta linea se aplica la mejora de que si el jugador sube de nivel, el enemigo subira tambien dependiendo de su nivel
    private void EnemyMaxHP() {
        PLD = PlayerScript.PlayerLevel;
        // PLDamage = 2 × level + 0.5. For example, level 5 gives 10.5 and level 20 gives 40.5.
        PLDamage = ((PLD * 2) + 1 - 0.5f);
		
		// Level 1 gives (2.5 + 0.5) × 3 + 1 = 10 HP, and level 5 gives 11 × 3 + 1 = 34 HP.
		if (PlayerScript.PlayerLevel < 5){
			MaxHP = ((PLDamage + 0.5f) * 3.0f + 1.0f);
		}
		
		if (PlayerScript.PlayerLevel == 5){
			MaxHP = ((PLDamage + 0.5f) * 3.0f + 1.0f);
		}
		
		if (PlayerScript.PlayerLevel == 10){
			MaxHP = ((PLDamage + 0.5f) * 3.0f + 1.0f);
		}
		
		if (PlayerScript.PlayerLevel == 15){
			MaxHP = ((PLDamage + 0.5f) * 3.0f + 1.0f);
		}
		
        // Level 20 gives 41 × 2 + 1 = 83 HP, and level 25 gives 51 × 1 + 1 = 52 HP. Levels above 5
        // that are not multiples of 5 keep the current MaxHP.
        if (PlayerScript.PlayerLevel == 20 ){
            MaxHP = ((PLDamage + 0.5f) * 2.0f + 1.0f);
        }
		
		if (PlayerScript.PlayerLevel == 25 ){
            MaxHP = ((PLDamage + 0.5f) * 1.0f + 1.0f);
        }
    }
	
	//Esta funcion es para verificar si el enemigo esta vivo, si no lo esta el se destructa junto con sus equipos externos
	public void CheckHP(){
		enemyDefeated = false;
		
		// Defeat is delayed 0.1 s with Invoke. The hurt sound plays only when the hit leaves
		// health above zero.
		if (actualHP <= 0){
			Invoke("EnemyDefeat",0.1f);
		}
		else{
			audioSource.clip = soundDamage;
			audioSource.Play();
		}
	}
	
	//Finalmente esto nos retorna la vida actual del enemigo
	public void RefreshHP( float healthPercentage ){
		// This stores only the target fill. The bar moves toward it in EnemyHPController on each
		// physics step.
		actualState = healthPercentage;
	}
	
    //Este es un complemento que teina al enemigo dentro de un rango para su propia vida
    private void EnemyHPController() {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // Speed 100 × deltaTime is 2 per step at the default fixed step of 0.02 s. Since
            // fillAmount ranges from 0 to 1, the bar reaches its target in a single step.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Clamping happens here, after the damage was already used in the ratio, so actualState
        // can briefly be below 0.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }
	
	//Esta funcion es para que el enemigo sea derrotado por el jugador
	public void EnemyDefeat(){
		
		// Destroy takes effect at the end of the frame, so the particle, drop and reward lines
		// below still run.
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		if (i == 2){
			Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}
		// The recovery item drops only when DropRecovery is exactly 1.
		if (DropRecovery == 1.0f){
			Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
		}
		PlayerScript.PlayerExp += 15;
		PlayerScript.Score += 12;
	}
	
	//Esta funcion sirve para que si el knock Back se efectue la vida del enemigo no sea disminuida
	IEnumerator OutOfKnockBack(){
		// Both flags rise together. EnemyOnKnockBack falls after 0.1 s and EnemyKnockBack after
		// 0.3 s.
		EnemyOnKnockBack = true;
		EnemyKnockBack = true;
		yield return new WaitForSeconds(.1f);
		EnemyOnKnockBack = false;
		yield return new WaitForSeconds(.2f);
		EnemyKnockBack = false;
	}

	//Esta es la funcion para el cuando al enemigo sea golpeado se quede en color amarillo y o transparente en 
	//momentos del tiempo
	IEnumerator ChangeColorEnemy(){
		
		// A yellow tint for 0.1 s, then about 70 % opacity for 0.1 s, then back to normal white.
		spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
        yield return new WaitForSeconds(.1f);
		
		spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds(.1f);
		
		spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
	}
}
