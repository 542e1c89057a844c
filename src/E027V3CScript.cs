using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Enemy that chases the player to one unit on its left, fires one projectile per attack cycle and
/// takes fixed damage per weapon tag. Only faceLeft and enemyDefeated are static and shared.
/// </summary>
public class E027V3CScript : MonoBehaviour
{
    public float MaxHP = 175f;
    public float enemySpeed = 2.50f;
    public float standardSpeed = 2.50f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 3.5f;
    private float inicialSpeed = 2f;
    private float speed = 100f;

    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    public float DropRecovery;
    public float[] RandomDrop;
    int i;
    public float playerPos;
    public static bool faceLeft;
    /// <summary>
    /// These flags belong to each instance of this class, so one enemy's knockback, attack
    /// cooldown or movement lock applies to that enemy only.
    /// </summary>
    public bool OnRange, Attack, EnemyOnKnockBack, EnemyKnockBack, CanMove;
    public static bool enemyDefeated;
    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;
    public AudioSource audioSource;
    public AudioClip soundDamage;  
    public Vector2 EnemyPos, EnemyPosMove;
    public float EnemyOnMove;
    public float EnemyOnMovefloat; 
    private Transform colPos;
    public float PLD, PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {   
        // Counted up here and down only in EnemyDefeat, so every spawned instance must die through
        // EnemyDefeat for the field count to return to zero.
        StageTimeScript.NoEnemiesOnField++;
        PLD = PlayerScript.PlayerLevel;
        // EnemyMaxHP overwrites the inspector value of MaxHP, so it must run before actualHP is
        // set from it.
        EnemyMaxHP();
        // Layers 9 and 10 stop colliding across the whole physics world, not just for this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        CanMove = true;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        // The bar is forced to full and then set to the real ratio, so it starts without animating
        // in from its prefab value.
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {   
        if(GameStatusScript.EnemySpeedPurchased == 1 && GameStatusScript.ItemFSelected == 1){
            // This runs every physics step, so while both flags are 1 standardSpeed keeps dropping
            // by one per step without a floor.
            standardSpeed = standardSpeed - 1;
        }
        else if(GameStatusScript.EnemySpeedPurchased == 1 && GameStatusScript.ItemFSelected == 0){
            standardSpeed = standardSpeed - 0;
        }
        else if(GameStatusScript.EnemySpeedPurchased == 0){
            standardSpeed = standardSpeed - 0;
        }
        // Move //
        animator.SetBool("Move", true);

        // Get Max HP //
        EnemyMaxHPtext.text = MaxHP.ToString();

        // Enemy HP Controller //
        EnemyHPController();

        // HP Canvas Following Enemy //
        CanvasE.transform.position = new Vector2(CanvasPos.position.x,CanvasPos.position.y + 1f);

        // Position //
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // playerPos decides chase, attack range and the move animation for the rest of this step.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Enemy speed //
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;
        }
        else if (EnemyOnKnockBack == false)
        {
            // This overrides the inspector enemySpeed every step; only 1.5 or 2.5 (or 0 during
            // knockback) ever reach MoveTowards.
            if(GameStatusScript.EnemySpeedPurchased == 1){
                enemySpeed = 1.50f;
            }else{
                enemySpeed = 2.50f;
            }
        }

        if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove == true)
        {
            // The target is one unit left of the player whichever way the enemy faces, so it
            // settles at the player's left side.
            Vector2 target = new Vector2(player.position.x - 1.0f, player.position.y);
            // The step length is enemySpeed * deltaTime, for example 2.5 * 0.02 = 0.05 units per
            // step at the default fixed timestep.
            Vector2 posInicialT = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(posInicialT);
        }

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
            animator.SetBool("E014CMove", false);
        }

        // When the player goes before or behind the enemy, the enemy turns automatically //
        if (player.position.x < transform.position.x)
        {
            // Scale x of 1 faces left and -1 faces right, so the sprite art must face left by
            // default. The HP canvas is mirrored too, which keeps its text readable.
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

        // Animation Move //
        if(EnemyPosMove != EnemyPos){
            EnemyOnMove = 1;
        }

        if(EnemyOnMove == 1){
            animator.SetBool("E014CMove", true);
        }
        else{
            animator.SetBool("E014CMove", false);
        }

        // CanMove decides the animation last, so it overrides the EnemyOnMove result above; only
        // the two range checks below can still turn it off.
        if (CanMove == true){
            animator.SetBool("E014CMove", true);
        }
        if (CanMove == false){
            animator.SetBool("E014CMove", false);
        }

        if (playerPos <= rangeClose)
        {
            animator.SetBool("E014CMove", false);
        }
        if (playerPos >= rangeVision)
        {
            animator.SetBool("E014CMove", false);
        }

        // Enemy HP Controller //
        EnemyHPController();

        // Enemy RandomDrop //
        StartCoroutine(RandomizeDrop());

        // Enemy's attack animation //
        Attacking();

        // This is stored after Attacking, so on the next step EnemyPosMove differs from the
        // EnemyPos saved at the shot once the enemy has moved.
        EnemyPosMove = new Vector2(transform.position.x, transform.position.y);
        EnemyOnMovefloat = EnemyOnMove;
    }

    void Attacking()
    {
        // Attack stays true for three seconds after each shot, so a shot can happen at most once
        // per three seconds for each instance.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            EnemyOnMove = 0;
            animator.SetBool("E014CMove", false);
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            EnemyPos = transform.position;
            StartCoroutine(CanAttack());
        }
    }

    /// <summary>
    /// Movement comes back after 0.5 s, but the next shot is only allowed 2.5 s later.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Each wait checks i only before it starts, so a coroutine begun while i is 1 or 2 ends at
    /// once.
    /// </summary>
    IEnumerator RandomizeDrop()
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

        // IF THE ENEMY IS MOVING //
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // Gatling particles appear where the bullet is instead of at PointImpact.
            colPos = col.transform;
            // Cria as particulas de sangue e corpo do inimigo atingido //
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            // Diminui Barra de Vida //
            DownHP();

            // Verifica Vida //
            CheckHP();

            // Knock Back //
            StartCoroutine(OutOfKnockBack());

            // Piscar //
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            // Cria as particulas de sangue e corpo do inimigo atingido //
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Diminui Barra de Vida //
            DownHP();

            // Verifica Vida //
            CheckHP();

            // Knock Back //
            StartCoroutine(OutOfKnockBack());

            // Piscar //
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            // Cria as particulas de sangue e corpo do inimigo atingido //
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Diminui Barra de Vida //
            DownHPb();

            // Verifica Vida //
            CheckHP();

            // Knock Back //
            StartCoroutine(OutOfKnockBack());

            // Piscar //
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            // Cria as particulas de sangue e corpo do inimigo atingido //
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Diminui Barra de Vida //
            DownHPc();

            // Verifica Vida //
            CheckHP();

            // Knock Back //
            StartCoroutine(OutOfKnockBack());

            // Piscar //
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            // Cria as particulas de sangue e corpo do inimigo atingido //
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Diminui Barra de Vida //
            DownHPd();

            // Verifica Vida //
            CheckHP();

            // Knock Back //
            StartCoroutine(OutOfKnockBack());

            // Piscar //
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            // Cria as particulas de sangue e corpo do inimigo atingido //
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Diminui Barra de Vida //
            DownHPe();

            // Verifica Vida //
            CheckHP();

            // Knock Back //
            StartCoroutine(OutOfKnockBack());

            // Piscar //
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            // Cria as particulas de sangue e corpo do inimigo atingido //
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Diminui Barra de Vida //
            DownHPG();

            // Verifica Vida //
            CheckHP();

            // Knock Back //
            StartCoroutine(OutOfKnockBack());

            // Piscar //
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            // Cria as particulas de sangue e corpo do inimigo atingido //
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Diminui Barra de Vida //
            DownHPS();

            // Verifica Vida //
            CheckHP();

            // Knock Back //
            StartCoroutine(OutOfKnockBack());

            // Piscar //
            StartCoroutine(ChangeColorEnemy());
        }
    }

    // THE ENEMY TAKES DAMAGE //

    public void DownHP()
    {
        // Each weapon removes a fixed amount of HP. With the level 5 MaxHP of 37, three plain
        // bullets (48) are enough to defeat it.
        actualHP = actualHP - 16;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP = actualHP - 20;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 15;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP = actualHP - 21;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - 28;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - 30;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - 35;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        // enemyDefeated is reset here and never set to true in this class.
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // The delay lets the hit flash and particles start. A second fatal hit inside 0.1 s
            // queues EnemyDefeat again.
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    /// <summary>
    /// This only stores the target fill. EnemyHPController moves the bar toward it.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // A rate of 100 per second covers the whole 0 to 1 range in one step, so the bar jumps
            // straight to the target.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // The clamps run after damage has already been passed to RefreshHP, so a negative ratio
        // can reach actualState. Image.fillAmount keeps the bar itself in range.
        if(actualHP >= MaxHP){
            actualHP = MaxHP;
        }
        if(actualHP < 0){
            actualHP = 0f;
        }
    }

    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the code below still runs and can read
        // the spawn points.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // Whether an orb drops depends on where the timer cycle is at the moment of death, which
        // is about a two second window out of every four.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Every kill gives 20 experience and 36 score whatever the level.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 20;
        PlayerScript.Score = PlayerScript.Score + 36;
        StageTimeScript.NoEnemiesOnField--;
    }

    void EnemyMaxHP(){
        
        // Only levels 5, 10, 15, 20 and 25 have their own HP. Any other level, such as 7, falls
        // back to 37.
        if(PlayerScript.PlayerLevel == 5){
            MaxHP = 37f;
        }
        else if(PlayerScript.PlayerLevel == 10){
            MaxHP = 42f;
        }
        else if(PlayerScript.PlayerLevel == 15){
            MaxHP = 47f;
        }
        else if(PlayerScript.PlayerLevel == 20){
            MaxHP = 52f; 
        }
        else if(PlayerScript.PlayerLevel == 25){
            MaxHP = 56f;
        }
        else{
            MaxHP = 37f;
        }
    }

    /// <summary>
    /// The two flags drop at different times, 0.1 s and 0.3 s. Overlapping hits start more
    /// coroutines, and an older one can clear the flags early.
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
    /// Yellow tint, then 70% transparency, then normal, over 0.2 s. A hit during this run restarts
    /// the sequence.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
