/*
 * Controls a single ranged enemy. Start derives MaxHP and base damage from the player's level and
 * fills the health bar. Each FixedUpdate chases the player, sets OnRange, flips the sprite toward
 * the player and moves the bar toward the ratio stored by RefreshHP. OnTriggerEnter2D turns a
 * tagged projectile into damage, followed by CheckHP, a knockback coroutine and a colour flash.
 * CheckHP leads to EnemyDefeat, which rewards the player and may spawn an orb or a recovery item.
 */
using System.Runtime.ExceptionServices;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class E01V3GScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;


    public float enemySpeed = 2.5f;

    /// <summary>
    /// MaxHP divides every health ratio, so it must not be zero. EnemyHPController keeps actualHP
    /// within 0..MaxHP.
    /// </summary>
    public float actualHP, MaxHP;

    float inicialSpeed = 2f;
    /// <summary>
    /// The bar moves speed × step per update, e.g. 100 × 0.02 = 2, so it covers the full 0..1 range
    /// in one step.
    /// </summary>
    float speed = 100f;

    public float rangeVision = 6;
    public float rangeClose = 1;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;

    /// <summary>
    /// Cycled 0→1→2→0 by RandomizeDrop; an orb drops only when this is 2 at defeat.
    /// </summary>
    int i;

    public float DropRecovery;

    public float[] RandomDrop;

    /// <summary>
    /// Distance from the player to the body, updated every physics step.
    /// </summary>
    public float playerPos;

    public static bool faceLeft, enemyDefeated;
    public bool OnRange, Attack, EnemyOnKnockBack, EnemyKnockBack, CanMove;

    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;

    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    
    float actualState;

    public Transform CanvasPos;

    public GameObject CanvasE;

    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        // Turns off collisions between layers 9 and 10 for the whole scene, not only for this
        // enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        RefreshHP(actualHP/MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        // Converting through Vector2 sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // The bar ends at actualHP/MaxHP, which is 1 at spawn.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        
        RefreshHP(actualHP/MaxHP);
    }
    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1); 
        
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if(EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if(!EnemyOnKnockBack)
        {
            enemySpeed = 2.5f;
        }

        // MoveTowards never overshoots the player. Movement stops while EnemyOnKnockBack or Attack
        // is set, or while PlayerScript.ToEvent is nonzero.
        if(playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 targetPos = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }
        
        if(playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else{
            enemySpeed = 2.5f;
        }

        // During an event (ToEvent nonzero) inside rangeAttack, OnRange turns false only below
        // rangeClose and otherwise keeps its last value.
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
        }
        else if(playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if(playerPos < rangeClose)
        {
            OnRange = false;
        }

        // Flips the x scale to face the player (1 when the player is on the left, -1 on the
        // right), and gives the canvas x scale the matching sign.
        if (player.position.x < transform.position.x)
		{
			transform.localScale= new Vector3(1,1,1);
            faceLeft =  true;
            CanvasE.transform.localScale = new Vector3 (0.2f,0.2f, 1f);
		}
        else if (player.position.x > transform.position.x)
		{
			transform.localScale= new Vector3(-1,1,1);
            faceLeft =  false;
            CanvasE.transform.localScale = new Vector3 (-0.2f,0.2f, 1f);
		}

        // A coroutine is started each step; runs that begin while i is 1 or 2 return immediately.
        StartCoroutine(RandomizeDrop());

        int rndom = Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Sets Attack and CanMove, shoots once, and schedules a second shot by method name 0.5 s
    /// later.
    /// </summary>
    void Attacking()
    {
        if(OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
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
    /// <summary>
    /// CanMove is restored after 0.5 s, and Attack is cleared 2.5 s after that, which lets the
    /// chase and the next attack resume.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// One run from i = 0 gives i = 1 at 1 s, i = 2 at 2 s and i = 0 at 4 s.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if(i == 0)
        {
        
        yield return new WaitForSeconds(1f);
        i = 1;
        

        if(i == 1)
        {
            yield return new WaitForSeconds(1f);
            i = 2;
            

            if(i == 2)
            {
                yield return new WaitForSeconds(2f);
                i = 0;
            }

        }

        }

    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling bullets use their own position for particles and the longer 0.3 s EnemyKnockBack
        // gate. The other tags use PointImpact and the 0.1 s gate.
        if( col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform; 
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation );
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if( col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation );
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if( col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation );
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if( col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation );
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if( col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation );
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if( col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation );
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if( col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation );
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if( col.tag == "Splash" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation );
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        
    }

  

    /// <summary>
    /// Plain bullet damage equals PLDamage, e.g. 20.5 at level 10, so a 47 HP enemy falls on the
    /// third hit.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// Fixed damage that does not scale with the player's level.
    /// </summary>
    public void DownHPG()
    {
        actualHP -= 28;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 25;
        RefreshHP(actualHP/MaxHP);
    }
    /// <summary>
    /// The bullet variants add a flat bonus to PLDamage; at level 5, BulletB deals 19.5, so two
    /// hits exceed 27 HP.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 7;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP/MaxHP);
    }
    
    /// <summary>
    /// At zero or below health, defeat runs 0.1 s later via Invoke; otherwise the damage clip
    /// plays. Clearing the static enemyDefeated affects every instance.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if(actualHP <= 0)
        {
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

    /// <summary>
    /// Clamping happens here, after damage, so RefreshHP may already have received a negative
    /// ratio.
    /// </summary>
    void EnemyHPController()
	{
		if(EnemyHPBarr.fillAmount != actualState)
		{
			EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
		}

        if(actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if(actualHP < 0)
        {
            actualHP = 0;
        }

	}

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the code after it still executes. Grants 15
    /// experience and 10 score.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.PlayerExp = PlayerScript.PlayerExp +  15;
        PlayerScript.Score = PlayerScript.Score + 10;
    }

    /// <summary>
    /// For example, level 5 gives PLDamage 10.5 and MaxHP 27, and level 25 gives 50.5 and 107.
    /// Levels outside 5, 10, 15, 20 and 25 leave MaxHP unchanged.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;

        PLDamage = PLD * 2 + 1 - 0.5f;

        if(PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage +0.5f) * 2 +5;
        }
        if(PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage +0.5f) * 2 +5;
        }
        if(PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage +0.5f) * 2 +5;
        }
        if(PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage +0.5f) * 2 +5;
        }
        if(PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage +0.5f) * 2 +5;
        }

    }

    /// <summary>
    /// A hit sets both flags. Movement and most hits resume after 0.1 s; gatling hits resume after
    /// 0.3 s.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(.2f);
        EnemyKnockBack = false;
    }

    /// <summary>
    /// Colour sequence: pale yellow, then white at 180/255 alpha, then opaque white, each stage
    /// lasting 0.1 s.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color colorBlanco = new Color (1f, 1f, 0.6666667f, 1);
        spriteRenderer.color = colorBlanco;
        yield return new WaitForSeconds (.1f);
        Color enemyColor = new Color (255f/255f, 255f/255f, 255f/255f, 180f/255f);
        spriteRenderer.color = enemyColor;
        yield return new WaitForSeconds (.1f);
        Color enemyAlfa = new Color (1f, 1f, 1f, 1);
        spriteRenderer.color = enemyAlfa;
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
