using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that chases the player, fires two projectiles per attack, and drops items on defeat. Its
/// Attack, OnRange, knockback and CanMove flags belong to each instance, so every enemy reads and
/// writes its own values.
/// </summary>
public class E02A7Script : MonoBehaviour
{

    public float MaxHP = 7; //Maxima vida//
    

    public float enemyStandardSpeed = 2.5f; //Velocidade normal de perseguição//

    public float rangeVision = 6F; //Alcance de visão//
    public float rangeClose = 1F; //Alcance de perseguição próxima//
    public float rangeAttack = 3F; //Alcance de ataque//
    public float rangePersecution = 6.5f; //Alcance de perseguição//

    private float inicialSpeed = 2; //Velocidade em que o inimigo inicia perseguição, atualamente não possui uso//

    private Transform player;
    
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP;
    public float enemySpeed;
    public float closeSpeed;

    private int i; //Sorteio de drop, base na animação//
    public float DropRecovery; //Toda a formula de drop represente o mesmo comando, soe diferentes por causa de objetos usados//
    public float[] RandomDrop;

    public float playerPos; //Posição player//
    public static bool faceLeft;
    public bool OnRange; //Alcance de entidade, adiciona-se mais entidades para acrescentar detecções importantes//
    public bool Attack; //Botão de Ataque//
    public static bool enemyDefeated; //Comando para derrota do inimigo//
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack; //Comando de KnockBack//
    public bool CanMove; //Botão de liberação de movimento//




    public Transform EnDefPartic;
    public Transform PointImpact; //Posição de impacto de particula do inimigo//
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;

    public GameObject EnemyDefeatParticlesPrefab;//Particular de derrda do inimigo//
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;//Orbe que aumenta level
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;


    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;

    public float PLD, PLDamage; //Dano no inimigo//
    private float speed = 100;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;


    void Start()
    {

       // With the purchase flag set, the speed drops by one once per spawn, for example from 2.5
       // to 1.5.
       if(GameStatusScript.EnemySpeedPurchased==1){//Compra de chip desativa atraso de inimigo//
            enemyStandardSpeed--;
        }

        // The layer pair 9 and 10 is ignored globally for all 2D physics, not only for this
        // object.
        Physics2D.IgnoreLayerCollision(9,10,true);//Impossibilita dano amigo//

        // Max HP and per-shot damage both come from the player level at spawn, so a later level-up
        // does not rescale an enemy already alive.
        PLD = PlayerScript.PlayerLevel;
	    EnemyMaxHP();
    	// Must follow EnemyMaxHP, or the enemy would start with the inspector value instead of the
    	// scaled one.
    	actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x ,transform.position.y);

        enemyDefeated = false;

        EnemyOnKnockBack = false;
        EnemyKnockBack = false;

        CanMove = true;

        Attack = false;

        // Throws if no object is tagged Player when the enemy spawns.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;//Barra de vida recebe valor e preenche gradualmente//
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime*speed);
        // The last assignment wins, so the bar starts full, because actualHP equals MaxHP at this
        // point.
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);

    }

     void FixedUpdate()
    {
        animator.SetBool("Move", true);
	
        // Refreshed every physics step.
        EnemyMaxHPtext.text = MaxHP.ToString();//Atualiza valor HP//
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y+1);//Responsável pelo canvas do inimigo//


        // Everything below compares this distance against the ranges.
        playerPos = Vector2.Distance(player.position, rb2D.position);//Calcula distancia//



        //Comando que permite movimento//
        if (EnemyOnKnockBack == true)
        {

            enemySpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false)
        {

            enemySpeed = enemyStandardSpeed;
        }



        // Chasing stops while this instance is in knockback, while an attack cycle holds Attack
        // true, or while the player's ToEvent is not zero.
        if ((playerPos <= rangePersecution) && (EnemyOnKnockBack == false) && (Attack == false) && (PlayerScript.ToEvent == 0))//Ativa comando de persegue um iminigo de perto//
        {

            Vector2 target = new Vector2(player.position.x, player.position.y);
            // The step is enemySpeed units per second, scaled by the physics timestep.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);

        }


        if (playerPos <= rangeClose)//Velocidade de perseguição na determinada distancia//
        {
            
            enemySpeed = closeSpeed;
        
        }else{
            
            enemySpeed = enemyStandardSpeed;
        
        }




        // OnRange is true only inside rangeAttack and outside events. At exactly rangeAttack, or
        // during an event outside rangeClose, the flag keeps its previous value.
        if ((playerPos < rangeAttack) && (PlayerScript.ToEvent == 0))//Condição de ataque no alcance//
        {

            OnRange = true;

        }
        else if (playerPos > rangeAttack)//Alcance inimigo pegue e não ataque//
        {

            OnRange = false;

        }
        else if (playerPos < rangeClose)
        {

            OnRange = false;

        }
        






        //Flips direção inimigo//
        if (player.position.x <= transform.position.x)
        {

            // A negative x scale mirrors the sprite to face right. The canvas x scale flips with
            // it, so the health bar is mirrored the same way as the body.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;

            CanvasE.transform.localScale = new Vector3(0.2F, 0.2F, 1F);


        }
        else if (player.position.x > transform.position.x)
        {

            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;

            CanvasE.transform.localScale = new Vector3(-0.2F, 0.2F, 1F);

        }
        Attacking();//Comando de ataque//
        // Starts a new coroutine every physics step. Only a coroutine started while i is 0
        // advances the drop cycle.
        StartCoroutine(RandomizeDrop());//Sorteado do drop//


 }

    void Attacking()
    {

        if ((OnRange == true) && (Attack == false) && (PlayerScript.ToEvent == 0))
        {

            // Attack stays true for 3 seconds in total, so shots come at most once per cycle. One
            // projectile is spawned now and a second one 0.5 seconds later.
            Attack = true;
            CanMove = false;

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());
        }



    }

    void SpawnProjectil()
    {

        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

    }

    //Corrotina de ordem de ataque//
    IEnumerator CanAttack()
    {

        // Movement is allowed again after 0.5 seconds, but attacking is allowed only after another
        // 2.5 seconds.
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;

    }



    //Corrotina para sorteado de drop//
    IEnumerator RandomizeDrop()
    {

        // i steps 0 to 1 after 1 second, then to 2 after another second, then back to 0 after 2
        // more. So i is 2 for roughly half of each 4-second cycle, and that is when an orb can
        // drop.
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




    //Detecção de colisão com os projéteis do player//
    void OnTriggerEnter2D(Collider2D col)
    {

        // Gatling hits are gated by EnemyKnockBack, which lasts 0.3 seconds. The other weapons are
        // gated by EnemyOnKnockBack, which lasts 0.1 seconds.
        if ((col.tag == "BulletGatlingun") && (EnemyKnockBack == false))//Saudo equipado//
        {

            // Hit particles appear where the bullet is, not at PointImpact.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if ((col.tag == "Bullet") && (EnemyOnKnockBack == false))//Pistol//
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if ((col.tag == "BulletB") && (EnemyOnKnockBack == false))//Rifel//
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPb();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if ((col.tag == "BulletC") && (EnemyOnKnockBack == false))//Shotgun//
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPc();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if ((col.tag == "BulletD") && (EnemyOnKnockBack == false))//Laser//
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPd();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if ((col.tag == "BulletE") && (EnemyOnKnockBack == false))//Science//
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPe();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if ((col.tag == "Grenade") && (EnemyOnKnockBack == false))
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPG();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if ((col.tag == "Splash") && (EnemyOnKnockBack == false))
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPS();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }




        if (col.tag == "Player")
        {

            if (PlayerScript.OnHG == 0)
            {

                

            }

        }



    }

    public void DownHP()
    {
        // PLDamage is 2 × level + 0.5, for example 6.5 at level 3.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);



    }

    public void DownHPG()
    {
        // Fixed damage that does not scale with the player level.
        actualHP -= (25F);
        RefreshHP(actualHP / (MaxHP));



    }

    public void DownHPS()
    {
        actualHP -= (15F);
        RefreshHP(actualHP / (MaxHP));



    }

    public void DownHPb()
    {
        // Rifle, shotgun, laser and science add +2, +3, +5 and +6 to the level damage.
        actualHP -= (PLDamage + 2F);
        RefreshHP(actualHP / MaxHP);



    }

    public void DownHPc()
    {
        actualHP -= (PLDamage + 3F);
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPd()
    {
        actualHP -= (PLDamage + 5F);
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPe()
    {
        actualHP -= (PLDamage + 6F);
        RefreshHP(actualHP / MaxHP);

    }

	//Critérios de máxima vida em tabela de level PLD 
	//Varia a cada 5 levels alterando fórmulas
	
    private void EnemyMaxHP()
    {

        PLD = PlayerScript.PlayerLevel;

        // For example, level 0 gives 0.5 and level 10 gives 20.5.
        PLDamage = (PLD * 2) + 1 - 0.5F;//Total do Dano do Player//

        if ((PlayerScript.PlayerLevel < 5))
        {

			//Level 00, 01, 02, 03 e 04,//

            MaxHP = ((PLDamage + 0.5F) * 3) + 1;

        }

        if ((PlayerScript.PlayerLevel >= 5) && (PlayerScript.PlayerLevel < 10))
        {

			//Level 05, 06, 07, 08 e 09//

            MaxHP = ((PLDamage + 0.5F) * 3) + 1;

        }

        if ((PlayerScript.PlayerLevel >= 10) && (PlayerScript.PlayerLevel < 15))
        {

			//Level 10, 11, 12, 13 e 14//

            MaxHP = ((PLDamage + 0.5F) * 3) + 1;

        }

        if ((PlayerScript.PlayerLevel >= 15) && (PlayerScript.PlayerLevel < 20))
        {

			//Level 15, 16, 17, 18 e 19//

            MaxHP = ((PLDamage + 0.5F) * 3) + 1 ;



        }

        if ((PlayerScript.PlayerLevel >= 20) && (PlayerScript.PlayerLevel < 25))
        {

            //Level 20, 21, 22, 23 e 24//

            MaxHP = ((PLDamage + 0.5F) * 2) + 1;



        }

        if ((PlayerScript.PlayerLevel >= 25))
        {
            //Level 25,...//

            MaxHP = ((PLDamage + 0.5F) * 1) + 1;


        }

    }







    public void CheckHP()//Chama comando de derrota no mesmo frame de vida em 0 estourando//
    {

        enemyDefeated=false;
        if (actualHP <= 0)
        {

            // Defeat runs 0.1 seconds later, so further hits inside that window can invoke it
            // again. The damage sound is skipped on the killing hit.
            Invoke("EnemyDefeat", 0.1F);
            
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

            // At 100 units per second the bar reaches its target within about one step.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime*speed);//Corrige valor gradual nunca ser diferente do total//
        }

        // Clamping happens only once per physics step, after the damage has already been applied
        // and shown.
        if (actualHP >= MaxHP)//Corrige valor que seria maior doqueo permitido//
        {
            actualHP = MaxHP;

        }

        if (actualHP < 0)//Corrige valor que seria menor doqueo permitido//
        {
            actualHP = 0;

        }



    }




    public void EnemyDefeat()
    {

        // Destroy takes effect at the end of the frame, so the particle, drop and reward lines
        // below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb drops only if i is 2 at the moment of defeat.
        if (i == 2)//Sorteado caindo nulo, condição para criação do respectivo objeto//
        {

            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);

        }
        // DropRecovery is never set in this class, so the inspector value alone decides this drop.
        if (DropRecovery == 1)
        {

            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);

        }




        // The reward is applied once per call to EnemyDefeat.
        PlayerScript.LevelExp += 15;
        PlayerScript.LevelPoints += 12;



    }


    IEnumerator OutOfKnockBack()
    {

        // Both flags belong to this instance, so a hit on it pauses chasing and hits only for this
        // enemy.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;


        yield return new WaitForSeconds(0.1F);
        EnemyOnKnockBack = false;


        yield return new WaitForSeconds(0.2F);
        EnemyKnockBack = false;



    }




    //Corrotina de feedback de dano no inimigo em forma de mudança de cor// 
    IEnumerator ChangeColorEnemy()
    {

        // Yellow tint for 0.1 seconds, then semi-transparent for 0.1 seconds, then back to normal.
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
        yield return new WaitForSeconds(0.1F);
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds(0.1F);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);


    }


    void OnDrawGizmos()//Esfera de alcance editor//
    {

        Gizmos.color = Color.green;
        // Editor-only circles. rangeVision is drawn but not used in the movement logic.
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);



    }





	
}
