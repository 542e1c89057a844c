using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that walks toward a point one unit left of the player while inside rangeVision, faces the
/// player and fires one projectile per attack.
/// </summary>
public class E02CV3AScript : MonoBehaviour {

	//Variables del Slider para la barra de HP
	public float MaxHP = 175.0f; 
	private float speed = 100.0f;
	//Esta es la variable para su velocidad
	private Transform player;
	public float enemySpeed = 2.5f;
	public float rangeVision = 6.0f;
	public float rangeClose = 1.0f;
	public float rangeShoot = 1.0f;
	public float rangeAttack = 2.5F;
	public float rangePersecution = 3.5F;
	private float inicialSpeed = 2.0f;
	public SpriteRenderer spriteRenderer;
	public Animator animator;
	public Rigidbody2D rb2D;
	public Collider2D colaider;
	public float actualHP;
	public float DropRecovery;
	public float[] RandomDrop;
	public Transform SpawnDropRecovery;
    private int i;
	
	//Variables para sentencias simples
	public float playerPos;
	/// <summary>
	/// faceLeft and enemyDefeated are static and shared by all instances of this class; the others
	/// belong to each enemy. They are separate from the other enemy's flags.
	/// </summary>
	public static bool faceLeft;
	public bool OnRange;
	public bool Attack;
	public static bool enemyDefeated;
	public bool EnemyOnKnockBack;
	public bool EnemyKnockBack;
	public bool CanMove;
	
	//Varialbes de Objetos externos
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
	
	public Vector2 EnemyPos;
	public Vector2 EnemyPosMove;
	public float EnemyOnMove;
	public float EnemyOnMovefloat;
    private Transform colPos;

    //**************************************************************
    // Inicio de funciones del HUD de vida
    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    private float actualState;
    //**************************************************************
    //**************************************************************

    //Inicio del canvas
    public Transform CanvasPos;
    public GameObject CanvasE;
    //**********************************************************
	
	private void Start() {
		
		//Este objeto ignora la colision del proximo objeto
		Physics2D.IgnoreLayerCollision(9, 10, true);
		EnemyMaxHP();
		//Se hace la variabla para la vida actual
		actualHP = MaxHP;
		RefreshHP(actualHP / MaxHP);
		//Este hace referencia al Rigidbody2d
		rb2D = GetComponent<Rigidbody2D>();
		//Este acomete al enemigo para asignar su movmiento
		transform.position = new Vector2(transform.position.x, transform.position.y);
		//El enemigo no esta muerto aun
		enemyDefeated = false;
		//No esta afectado por el knock back
		EnemyOnKnockBack = false;
		//No esta chocando con la pared
		EnemyKnockBack = false;
		//Y esta en espera para saber si puede moverse o no
		CanMove = true;
		Attack = false;
		
		//Y aqui se efectua la busqueda y movimiento del jugador
		player = GameObject.FindGameObjectWithTag("Player").transform;
		// EnemyPos is the reference point for the movement animation. Attacking updates it to the
		// position where the shot was fired.
		EnemyPos = new Vector2(transform.position.x, transform.position.y);
		EnemyOnMove = 0;
	}
	
	private void FixedUpdate(){
		EnemyHPController();
		
		// La siguiente linea es para medir la distancia con el jugador
		playerPos = Vector2.Distance(player.position, rb2D.position);
		
		//Y aqui, en este, se acomete al enemigo cuando esta con o sin knock back
		if(EnemyOnKnockBack){
			enemySpeed = 0.0f;
		}
		else if(!EnemyOnKnockBack){
			enemySpeed = 2.5f;
		}
		
		//El proximo es para valorar la velocidad a la que el enemigo la efectua
		if (playerPos <= rangeClose){
			enemySpeed = 0.0f;
		}
		else{
			enemySpeed = 2.5f;
		}
		
		//Y aqui la busqueda del jugador
		if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove == true){
			// The target is offset by one unit on x, so the enemy settles to the player's left
			// rather than on top of it.
			Vector2 targetPosition = new Vector2(player.position.x-1, player.position.y);
			Vector2 newPosition = Vector2.MoveTowards(rb2D.position, targetPosition, enemySpeed * Time.deltaTime);
			rb2D.MovePosition(newPosition);
		}
		
		//Aqui un complemento para saber si el enemigo esta en rango de ataque
		if(playerPos < rangeAttack && PlayerScript.ToEvent == 0){
			OnRange = true;
		}
		else if(playerPos > rangeAttack){
			OnRange = false;
		}
		else if (playerPos < rangeClose){
        	OnRange = false;
        	animator.SetBool("E014CMove", false);
        }
		
		//Aqui se orienta el enemigo hacia el jugador
		if (player.position.x < transform.position.x){
			transform.localScale = new Vector3(1, 1, 1);
			faceLeft = true;
			CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
		}
		else if (player.position.x > transform.position.x){
			transform.localScale = new Vector3(-1, 1, 1);
			faceLeft = false;
			CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        //Y las sentencias simples para saber si el enemigo esta moviendose o no
        if (EnemyPosMove != EnemyPos){
			EnemyOnMove = 1;
		}
		if (EnemyOnMove == 1){
			animator.SetBool("E014CMove", true);
		}
		else{
			animator.SetBool("E014CMove", false);
		}

        //En caso de que el enemigo pueda moverse este activa el bool "E014CMove" lo que le indica a la maquina de estados que active la animacion del movimiento
        if (CanMove == true) {
            animator.SetBool("E014CMove", true);
        }

        //Y en este efectua lo contrario de CanMove para desactivar el bool "E014CMove" con tal de quepueda quedarse quieto el enemigo
        if (CanMove == false) {
            animator.SetBool("E014CMove", false);
        }

        //Dependiendo de la distancia el enemigo tambien se quedara quieto
        if (playerPos <= rangeClose) {
            animator.SetBool("E014CMove", false);
        }
        if (playerPos >= rangeVision) {
            animator.SetBool("E014CMove", false);
        }
		
        //Y una pausa para activar la funcion de RandomizarDrop
        StartCoroutine(RandomizeDrop());
		
		//E inicia su ataque
		Attacking();
		//con esto se guarda la posicion actual del enemigo
		EnemyPosMove = new Vector2(transform.position.x, transform.position.y);
		EnemyOnMovefloat = EnemyOnMove; 
	}

    //Esta parte es solo para verificar cual sera la zona de vision del enemigo, de perseguirlo y de atacarlo
    private void OnDrawGizmos() {

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);

        Gizmos.DrawWireSphere(transform.position, rangeClose);

        Gizmos.DrawWireSphere(transform.position, rangeAttack);

        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }

    //Esta funcion es para que el enemigo ataque, siempre y cuando este en el rango de ataque, se active el bool y la animacion del disparo
    private void Attacking(){
		if (OnRange && !Attack && PlayerScript.ToEvent == 0){
			// Attack stays set for 3 s, so there is at most one projectile in that time.
			Attack = true;
			CanMove = false;
			EnemyOnMove = 0;
			animator.SetBool("E014CMove", false);
			Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

            EnemyPos = transform.position;

            StartCoroutine(CanAttack());
        }
	}
	
	//en esta linea el enemigo se queda quieto hasta que la animacion del ataque se termine 
    IEnumerator CanAttack() {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

	
	//Esta funcion es para que los enemigos puedan dar aleatoriamente si dropean algo aleatoriamente o no
    IEnumerator RandomizeDrop() {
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
		
		// Gatling hits use the 0.3 s EnemyKnockBack window. Other weapons use the 0.1 s
		// EnemyOnKnockBack window.
		if (col.tag == "BulletGatlingun" && EnemyKnockBack == false){
			colPos = col.transform;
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
		// PLDamage here is whatever value the field already holds, since this class assigns it
		// only in EnemyMaxHP.
		actualHP = actualHP - PLDamage;
		RefreshHP(actualHP / MaxHP);
	}
	
	public void DownHPG(){
		// Grenade and splash damage are fixed at 22 and 18.
		actualHP = actualHP - (22.0f);
		RefreshHP(actualHP / MaxHP);
	}
	
	public void DownHPS(){
		actualHP = actualHP - (18.0f);
		RefreshHP(actualHP / MaxHP);
	}
	
	public void DownHPb(){
		actualHP = actualHP - (PLDamage + 7);
		RefreshHP(actualHP / MaxHP);
	}
	
	public void DownHPc(){
		actualHP = actualHP - (PLDamage + 9);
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
	
	//Esta funcion es para verificar si el enemigo esta vivo, si no lo esta el se destructa junto con sus equipos externos
	public void CheckHP(){
		enemyDefeated = false;
		
		if (actualHP <= 0){
			// Defeat is delayed 0.1 s. Otherwise the hurt sound plays.
			Invoke("EnemyDefeat",0.1f);
		}
		else{
			audioSource.clip = soundDamage;
			audioSource.Play();
		}
	}
	
	//Finalmente esto nos retorna la vida actual del enemigo
	public void RefreshHP( float healthPercentage ){
		actualState = healthPercentage;
	}
	
    //Este es un complemento que teina al enemigo dentro de un rango para su propia vida
    private void EnemyHPController() {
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
	
	//Esta funcion es para que el enemigo sea derrotado por el jugador
	public void EnemyDefeat(){
		
		// Destroy is deferred to the end of the frame, so the spawns and the 35 experience and 40
		// score below still apply.
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		if (i == 2){
			Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}
		if (DropRecovery == 1.0f){
			Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
		}
		PlayerScript.PlayerExp += 35;
		PlayerScript.Score += 40;
	}
	
    //En esta linea se aplica la mejora de que si el jugador sube de nivel, el enemigo subira tambien dependiendo de su nivel
    private void EnemyMaxHP() {
        PLD = PlayerScript.PlayerLevel;
        // For example, level 10 gives PLDamage 20.5 and MaxHP (21 × 2) + 25 = 67. Levels that are
        // not multiples of 5 keep MaxHP unchanged.
        PLDamage = ((PLD * 2) + 1 - 0.5f);
		

		if (PlayerScript.PlayerLevel == 5){
			MaxHP = ((PLDamage + 0.5f) * 2.0f + 25.0f);
		}
		
		if (PlayerScript.PlayerLevel == 10){
			MaxHP = ((PLDamage + 0.5f) * 2.0f + 25.0f);
		}
		
		if (PlayerScript.PlayerLevel == 15){
			MaxHP = ((PLDamage + 0.5f) * 2.0f + 25.0f);
		}

        if (PlayerScript.PlayerLevel == 20) {
            MaxHP = ((PLDamage + 0.5f) * 2.0f + 25.0f);
        }

        if (PlayerScript.PlayerLevel == 25) {
            MaxHP = ((PLDamage + 0.5f) * 2.0f + 25.0f);
        }
    }
	
	//Esta funcion sirve para que si el knock Back se efectue la vida del enemigo no sea disminuida
	IEnumerator OutOfKnockBack(){
		// Damage is blocked for 0.1 s for most weapons and for 0.3 s for the gatling gun.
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
		
		// A yellow tint for 0.1 s, then about 70 % opacity for 0.1 s, then back to full white.
		spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
        yield return new WaitForSeconds(.1f);
		
		spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds(.1f);
		
		spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
	}
}
