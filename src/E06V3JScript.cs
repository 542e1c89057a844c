/*
 * Runs a 2D enemy that chases the object tagged Player, shoots projectiles when near, takes damage
 * from tagged trigger hits and is destroyed with rewards. Start sizes MaxHP from
 * PlayerScript.PlayerLevel and fills the health bar. Each physics step, FixedUpdate measures the
 * distance to the player, moves toward it, sets OnRange, flips facing and calls Attacking.
 * OnTriggerEnter2D subtracts damage through a DownHP variant, calls CheckHP, and starts the
 * knockback and flash coroutines. A health change only sets a target fraction through RefreshHP,
 * and EnemyHPController moves the bar toward it on the next step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class E06V3JScript : MonoBehaviour
{
    public float enemySpeed = 3f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    private Transform player;
    public SpriteRenderer spriteRenderer;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Largest change in bar fill per step; with the default 0.02 s fixed step, 0.02 × 100 = 2 is
    /// more than the whole 0 to 1 range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP, MaxHP;
    /// <summary>
    /// Counter that RandomizeDrop cycles through 0, 1 and 2; EnemyDefeat spawns the orb only if it
    /// is 2 at that moment.
    /// </summary>
    private int i;
    /// <summary>
    /// A recovery pickup spawns on defeat only when this is exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Holds the distance to the player, not a position, and is recomputed each FixedUpdate.
    /// </summary>
    public float playerPos;

    //----------------Enemigo ---------------
    public static bool faceLeft, enemyDefeated;
    public bool OnRange, Attack, EnemyOnKnockBack, EnemyKnockBack, CanMove;

    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;

    public float PLD;
    /// <summary>
    /// Damage of a standard player bullet, set in EnemyMaxHP as 2 × level + 0.5.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fill fraction the health bar moves toward; RefreshHP writes it and EnemyHPController reads
    /// it.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // EnemyMaxHP must run before actualHP copies MaxHP, otherwise health would start from
        // whatever MaxHP held before.
        EnemyMaxHP();
        // This is a global physics setting, so contacts between layers 9 and 10 are ignored for
        // every object, not only this enemy.
        Physics2D.IgnoreLayerCollision(9,10, true);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        //--------------------------------
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Needs an object tagged Player in the scene at Start; without one, reading .transform
        // fails and the enemy has no target.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        //HealthBar
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // Sets the bar straight to the ratio, which is 1 at spawn, so it starts full without
        // animating.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Keeps the enemy's canvas one unit above CanvasPos on every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // During the 0.1 s hit window the step size is zero, so the enemy does not move.
        if(EnemyOnKnockBack){
            enemySpeed = 0;
        }else if(!EnemyOnKnockBack){
            enemySpeed = 3f;
        }

        // Chases only inside rangePersecution, outside knockback and the attack lock, and while no
        // PlayerScript event is active. At the default fixed step, MoveTowards moves at most 3 ×
        // 0.02 = 0.06 units per step and never passes the player.
        if(playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0){
            Vector2 PlayerPos = new Vector2(player.position.x, player.position.y);
            Vector2 position = Vector2.MoveTowards(rb2D.position, PlayerPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(position);
        } 

        if(playerPos <= rangeClose){
            enemySpeed = 0;
        }else{
            enemySpeed = 3f;
        }
        
        // Inside rangeAttack with no event, OnRange is set; beyond rangeAttack it is cleared. At
        // exactly rangeAttack, or while an event is active, the third test clears OnRange only
        // when closer than rangeClose. For example, with an event active at distance 2, OnRange
        // keeps its previous value.
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0){
            OnRange = true;
        }else if(playerPos > rangeAttack){
            OnRange = false;
        }else if(playerPos < rangeClose){
            OnRange = false;
        }

        //------------------------
        if(player.position.x < transform.position.x){
            transform.localScale = new Vector3(1,1,1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f,0.2f,1);
        }else if(player.position.x > transform.position.x){
            transform.localScale = new Vector3(-1,1,1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f,0.2f,1);
        }

        // Attacking runs after OnRange is updated, so this step's range decides the shot. A new
        // RandomizeDrop coroutine starts every step, but it only advances the counter when i is 0
        // and otherwise ends at once.
        Attacking();
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Fires one projectile now and a second 0.5 s later. Invoke finds SpawnProjectil by its name,
    /// so renaming that method silently drops the second shot. Attack stays true for the 3 s of
    /// CanAttack, which blocks new volleys.
    /// </summary>
    private void Attacking(){

        if(OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil(){
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove returns after 0.5 s and Attack clears 2.5 s later, which gives 3 s between volleys.
    /// </summary>
    IEnumerator CanAttack(){

        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// One run moves i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s more.
    /// Each nested check tests the value assigned just before it, with no wait in between, so each
    /// check passes.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if(i == 0){

            yield return new WaitForSeconds(1);
            i = 1;

            if(i == 1){
                
                yield return new WaitForSeconds(1);
                i = 2;

                if(i == 2){
                    
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }

    /// <summary>
    /// Each matching tag applies one damage variant, then CheckHP, a knockback window and a colour
    /// flash. Gatling hits are gated by EnemyKnockBack, which lasts 0.3 s; the other tags use
    /// EnemyOnKnockBack, which lasts 0.1 s, so gatling hits register less often.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        //SMG PLAYER
        if(col.tag == "BulletGatlingun" && !EnemyKnockBack )
        {
            // Gatling hit particles spawn at the bullet's own transform instead of at PointImpact.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
            
        }
        //BULLET PLAYER
        if(col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
            
        }
        if(col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
            
        }
        if(col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
            
        }
        if(col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
            
        }
        if(col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
            
        }
        //GRENADE
        if(col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
            
        }
        //SPLASH SHOOT
        if(col.tag == "Splash" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //COLLIDER PLAYER
        if(col.tag == "Player"){
            if(PlayerScript.OnHG != 0){
            }
        }
    }

    /// <summary>
    /// The damage variants subtract from actualHP without clamping; EnemyHPController clamps values
    /// below zero on the next step. At level 3, PLDamage is 6.5, so a Bullet deals 6.5 and a
    /// BulletB deals 13.5.
    /// </summary>
    public void DownHP(){

        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);

    }
    /// <summary>
    /// Grenade damage of 20, like Splash damage of 18, does not change with player level.
    /// </summary>
    public void DownHPG(){

        actualHP -= 20;
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPS(){

        actualHP -= 18;
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPb(){

        actualHP -= (PLDamage + 7);
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPc(){

        actualHP -= (PLDamage + 9);
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPd(){

        actualHP -= (PLDamage + 5);
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPe(){

        actualHP -= (PLDamage + 6);
        RefreshHP(actualHP / MaxHP);

    }
    /// <summary>
    /// Every level band uses the same formula, so MaxHP = 4 × level + 37. At level 3, PLDamage = 6
    /// + 0.5 = 6.5 and MaxHP = (6.5 + 0.5) × 2 + 35 = 49, which takes eight standard bullets.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2.00f) + 1f - 0.5f;

        if (PlayerScript.PlayerLevel < 5){

            MaxHP = (PLDamage + 0.5f) * 2.00f + 35;

        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10){

            MaxHP = (PLDamage + 0.5f) * 2.00f + 35;

        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15){

            MaxHP = (PLDamage + 0.5f) * 2.00f + 35;

        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20){

            MaxHP = (PLDamage + 0.5f) * 2.00f + 35;

        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25){

            MaxHP = (PLDamage + 0.5f) * 2.00f + 35;

        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + 0.5f) * 2.00f + 35;

        }
    }
    /// <summary>
    /// When health is gone, defeat is delayed 0.1 s and Invoke calls EnemyDefeat by name; otherwise
    /// the damage sound plays.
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
    /// Only stores the target fraction; the bar itself moves in EnemyHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {

        actualState = healthPercentage;

    }
    /// <summary>
    /// Runs each FixedUpdate: moves the fill toward actualState, then keeps actualHP between 0 and
    /// MaxHP.
    /// </summary>
    private void EnemyHPController()
    {
        //Life Bar
        if(EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // Limits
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
    /// Destroy takes effect at the end of the frame, so the particles, drops and rewards below
    /// still run. Each defeat adds 18 experience and 35 score.
    /// </summary>
    public void EnemyDefeat(){


        Destroy(this.gameObject);
        
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        
        if(i == 2){
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(DropRecovery == 1){
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.PlayerExp += 18;
        PlayerScript.Score += 35;
    }
    /// <summary>
    /// Editor helper that draws four of the range circles around the enemy.
    /// </summary>
    private void OnDrawGizmos(){

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);

    }
    /// <summary>
    /// Each hit opens two windows: movement and most hit types pause for 0.1 s, and gatling hits
    /// pause for 0.3 s.
    /// </summary>
    IEnumerator OutOfKnockBack(){
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }
    /// <summary>
    /// Flashes a tint with reduced blue for 0.1 s, then about 71% opacity for 0.1 s, then sets the
    /// colour back to opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy(){

        Color colorA = new Color(1f,1f,0.6666667f,1f);
        spriteRenderer.color = colorA;
        yield return new WaitForSeconds(0.1f);
        Color colorB = new Color(1f,1f,1f,0.7058824f);
        spriteRenderer.color = colorB;
        yield return new WaitForSeconds(0.1f);
        Color colorC = new Color(1f,1f,1f,1f);
        spriteRenderer.color = colorC;
    }
    
}
