/*
 * Runs one 2D enemy that chases the player, fires projectiles when close, takes damage from tagged
 * trigger colliders, and on death spawns particles and optional drops and pays out experience and
 * score. Start sets max HP from the player's level and fills the HP bar. Each FixedUpdate picks a
 * facing direction, sets the animator, moves toward the player, updates the range flags, flips the
 * sprite and its canvas, and then calls Attacking. A hit runs a damage method, then CheckHP, then
 * the knockback and flash coroutines. The static PlayerScript.ToEvent must be 0 for chasing,
 * animating and attacking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class E09V3FScript : MonoBehaviour
{


    /// <summary>
    /// Set in Start from the "Player"-tagged object. Start reads .transform off that lookup, so the
    /// scene needs such an object.
    /// </summary>
    private Transform player;
    /// <summary>
    /// Replaced in EnemyMaxHP only at player levels 5, 10, 15, 20 and 25. At any other level the
    /// inspector value stays.
    /// </summary>
    public float MaxHP = 7f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    public float enemySpeed = 5f;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Rate for easing the HP bar. Inside FixedUpdate, Time.deltaTime is the fixed step, so with a
    /// 0.02 s step the bar may move 2 per step, more than its whole 0 to 1 range.
    /// </summary>
    private float speed = 100f;
    /// <summary>
    /// Counter run by RandomizeDrop. EnemyDefeat spawns the orb only when it is 2.
    /// </summary>
    int i;
    /// <summary>
    /// A recovery item spawns on death only when this is exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Holds the distance to the player, not a position.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are shared by every instance of this script; knockback and
    /// attack state are per instance, so one enemy's state is not seen by the others.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;


    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    public float PLD;
    /// <summary>
    /// Derived from the level in EnemyMaxHP as 2 × level + 0.5, so level 5 gives 10.5.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction that EnemyHPController eases the bar toward.
    /// </summary>
    float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    [SerializeField] private Vector2 enemyPosition;

    /// <summary>
    /// EnemyMaxHP must run before actualHP = MaxHP so the enemy starts at the level-scaled maximum.
    /// </summary>
    void Start(){
        // This changes the global 2D collision matrix for layers 9 and 10, not just this object.
        Physics2D.IgnoreLayerCollision(9,10,true);
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x,transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        // Only the last of these assignments lasts, so the bar starts at actualHP / MaxHP, which
        // is 1.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// The chain picks a point one unit toward the player, and x wins over y. Example: with the
    /// player at (3,5) and the enemy at (3,2), x is equal, so enemyPosition becomes (3,3) and
    /// MoveUp is chosen.
    /// </summary>
    void FixedUpdate()
    {
        if(player.position.x < transform.position.x){
          enemyPosition = new Vector2(transform.position.x - 1, transform.position.y);
        }

        else if(player.position.x > transform.position.x){
          enemyPosition = new Vector2(transform.position.x + 1, transform.position.y);
        }

        else if(player.position.y < transform.position.y){
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1);
        }

        else if(player.position.y > transform.position.y){
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1);
        }

        else if(player.position.x == transform.position.x){
          enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        else if(player.position.y == transform.position.y){
          enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        // One direction bool is true at a time. When ToEvent is nonzero, or the point equals the
        // current position, the bools keep their last values.
        if(enemyPosition.x < transform.position.x && PlayerScript.ToEvent==0){
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if(enemyPosition.x > transform.position.x && PlayerScript.ToEvent==0){
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if(enemyPosition.y < transform.position.y && PlayerScript.ToEvent==0){
            animator.SetBool("MoveDown",true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        else if(enemyPosition.y > transform.position.y && PlayerScript.ToEvent==0){
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // The move below uses the value set here: 0 during knockback and 5 otherwise.
        if (EnemyOnKnockBack){
            enemySpeed = 0;
        } else if (!EnemyOnKnockBack){
            enemySpeed = 5;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // MoveTowards never overshoots the player. At speed 5 with a 0.02 s step the enemy moves
        // 0.1 units per step.
        if(playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent==0){

        Vector2 newPosition = new Vector2(player.position.x, player.position.y);
        Vector2 position = Vector2.MoveTowards(rb2D.position, newPosition, enemySpeed * Time.deltaTime);
        rb2D.MovePosition(position);
        }

        if(playerPos<rangeClose){
            enemySpeed = 0;
        } else{
            enemySpeed = 5;
        }
        
        if (Attack){
            enemySpeed = 0;
        }

        if (!Attack){
            enemySpeed = 5;
        }
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();
        // Keeps the HP canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y+1);

        // When ToEvent is nonzero and the player is within rangeAttack, OnRange is cleared only if
        // the player is also inside rangeClose. Otherwise it keeps its previous value.
        if (playerPos < rangeAttack && PlayerScript.ToEvent==0)
        {
            OnRange = true;
        }

        else if(playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if(playerPos < rangeClose){
            OnRange = false;
        }

        // The canvas's x scale sign follows the body's, at size 0.2. If both x values are equal,
        // neither changes.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        Attacking();

        // A new RandomizeDrop starts every step. Those started while i is 0 each run the full wait
        // chain, and the rest end at once.
        StartCoroutine(RandomizeDrop());
    
        Random.Range(0, RandomDrop.Length);
        
    }
    /// <summary>
    /// A volley is one projectile now and one 0.5 s later. Attack stays true for 3 s through
    /// CanAttack, so at most one volley starts every 3 s.
    /// </summary>
    void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent==0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it stops the second shot with no compile error.
    /// </summary>
    void SpawnProjectil(){

        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove comes back after 0.5 s, and Attack clears 3 s after the volley started.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// i goes from 0 to 1 after 1 s, then to 2 after another 1 s, then back to 0 after 2 s. The
    /// nested checks always pass because i was just set.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0 ){
            yield return new WaitForSeconds(1);
        
            i = 1;
            if (i == 1){
                yield return new WaitForSeconds(1);
               
                i = 2;
                if (i == 2){
                    yield return new WaitForSeconds(2);

                    i =0;
                }
                

            }
        }
    }

    /// <summary>
    /// Gatling hits spawn particles at the bullet and are blocked by EnemyKnockBack, which lasts
    /// 0.3 s. Every other tag uses PointImpact and is blocked by EnemyOnKnockBack, which lasts only
    /// 0.1 s.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack){
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
            
        }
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
    /// The fraction passed on can go below 0. actualHP itself is clamped later in
    /// EnemyHPController.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Grenade and Splash take a fixed 25 or 26 at any level. At level 5, with MaxHP 48, two such
    /// hits defeat the enemy.
    /// </summary>
    public void DownHPG()
    {
        actualHP = actualHP - 25;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 26;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Bonus is added to the level damage, so at level 5 this takes 10.5 + 6 = 16.5.
    /// </summary>
    public void DownHPb()
    {
        actualHP = actualHP - PLDamage - 6;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP = actualHP - PLDamage - 9;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP = actualHP - PLDamage - 10;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP = actualHP - PLDamage -9;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At 0 or below, the defeat runs 0.1 s later through Invoke by name. Any other hit plays the
    /// damage sound.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
            
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
           
        }
    }
    /// <summary>
    /// Only stores the target. The bar moves during FixedUpdate.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    /// <summary>
    /// Clamps actualHP to the range 0 to MaxHP, after the damage methods have already computed
    /// their fractions.
    /// </summary>
    private void EnemyHPController()
    {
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

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so the spawns and reward updates below
    /// still run.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if( i == 2){
             Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1){
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        
        // Rewards go to static PlayerScript fields shared by the whole game.
        PlayerScript.PlayerExp += 18; 
        PlayerScript.Score += 16;
        
        
    }

  
    /// <summary>
    /// Example: level 10 gives PLDamage 20.5 and MaxHP (21 × 3) + 10 = 73. Level 5 gives 10.5 and
    /// 48.
    /// </summary>
    void EnemyMaxHP(){
        PLD=PlayerScript.PlayerLevel;
        PLDamage= PLD*2+1-0.5f;
        if(PlayerScript.PlayerLevel==5){
            MaxHP=((PLDamage+0.5f)*3)+15;
        }
         if(PlayerScript.PlayerLevel==10){
            MaxHP=((PLDamage+0.5f)*3)+10;
        }
         if(PlayerScript.PlayerLevel==15){
            MaxHP=((PLDamage+0.5f)*3)+9;
        }
         if(PlayerScript.PlayerLevel==20){
            MaxHP=((PLDamage+0.5f)*3)+7;
        }
        if(PlayerScript.PlayerLevel==25){
            MaxHP=((PLDamage+0.5f)*3)+5;
        }
    }


    /// <summary>
    /// The first flag, lasting 0.1 s, stops the chase and blocks most hits. The second, lasting 0.3
    /// s in total, blocks gatling hits.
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
    /// Yellowish tint, then partly transparent, then back to normal, over 0.2 s.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }
    
    /// <summary>
    /// rangePersecution, which limits the chase, is not drawn.
    /// </summary>
    void OnDrawGizmos(){
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
