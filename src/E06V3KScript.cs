/*
 * Controls a 2D enemy that follows the object tagged Player, fires projectiles at close range,
 * loses health to tagged trigger hits and is removed with rewards. Start derives MaxHP from
 * PlayerScript.PlayerLevel and fills the health bar. On each physics step, FixedUpdate measures
 * the distance, steps toward the player, updates OnRange, turns the sprite and calls Attacking.
 * OnTriggerEnter2D applies a DownHP variant, then CheckHP, a knockback coroutine and a flash
 * coroutine. Health changes only set a target through RefreshHP, which EnemyHPController uses to
 * move the bar on the next step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class E06V3KScript : MonoBehaviour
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
    /// Largest step of bar fill per update; 100 × 0.02 s = 2 at the default fixed step, more than
    /// the full 0 to 1 range, so the bar jumps to its target at once.
    /// </summary>
    private float speed = 100;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP, MaxHP;
    /// <summary>
    /// Counter that RandomizeDrop steps through 0, 1 and 2; the orb drops on defeat only when it
    /// equals 2.
    /// </summary>
    private int i;
    /// <summary>
    /// The recovery pickup is spawned on defeat only if this equals 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Distance to the player, not a position, updated each FixedUpdate.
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
    /// Standard bullet damage, computed in EnemyMaxHP as 2 × level + 0.5.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill for the health bar; RefreshHP sets it and EnemyHPController follows it.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // MaxHP must be computed before actualHP copies it; the order matters.
        EnemyMaxHP();
        // Applies to the whole physics world, so layers 9 and 10 stop colliding for all objects.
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
        // A Player-tagged object must exist at Start, or reading .transform fails and there is no
        // target.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        //HealthBar
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // Sets the fill straight to the health ratio, 1 at spawn, so the bar starts full.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Places the canvas one unit above CanvasPos on every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Zero speed during the 0.1 s hit window holds the enemy still.
        if(EnemyOnKnockBack){
            enemySpeed = 0;
        }else if(!EnemyOnKnockBack){
            enemySpeed = 3f;
        }

        // Moves only within rangePersecution, when not knocked back, not in the attack lock and
        // with no active event. Each step covers at most 3 × 0.02 = 0.06 units at the default
        // fixed step, and the enemy stops on the player rather than passing it.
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
        
        // Closer than rangeAttack with no event sets OnRange; farther than rangeAttack clears it.
        // Otherwise OnRange is cleared only inside rangeClose; during an event at distance 2 it
        // keeps its earlier value.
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

        // Attacking reads the OnRange value just updated. RandomizeDrop is started every step, but
        // only a run that finds i at 0 does anything.
        Attacking();
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Shoots immediately and again after 0.5 s through Invoke, which looks up SpawnProjectil by
    /// its name. The Attack flag stays set for 3 s, so volleys cannot overlap.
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
    /// CanMove comes back after 0.5 s and Attack clears after 3 s in total.
    /// </summary>
    IEnumerator CanAttack(){

        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// A run started at i = 0 waits 1 s and sets 1, waits 1 s and sets 2, then waits 2 s and resets
    /// to 0.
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
    /// A hit tag selects the damage variant, then CheckHP, knockback and a flash follow. Gatling
    /// hits wait out the 0.3 s EnemyKnockBack window; the others wait only the 0.1 s
    /// EnemyOnKnockBack window.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        //SMG PLAYER
        if(col.tag == "BulletGatlingun" && !EnemyKnockBack )
        {
            // Gatling particles appear where the bullet is, not at PointImpact.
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
    /// No clamping happens here; values below zero are fixed by EnemyHPController on the next step.
    /// At level 3: Bullet 6.5, BulletC 15.5, BulletE 12.5.
    /// </summary>
    public void DownHP(){

        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);

    }
    /// <summary>
    /// The fixed Grenade value of 20 and Splash value of 18 ignore player level.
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
    /// All bands give MaxHP = 4 × level + 37; for example, level 10 gives PLDamage 20.5 and MaxHP
    /// (20.5 + 0.5) × 2 + 35 = 77.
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
    /// Schedules EnemyDefeat by name 0.1 s later when health is at or below zero, and plays the
    /// hurt sound otherwise.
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
    /// Records the fraction only; the visible bar catches up in EnemyHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {

        actualState = healthPercentage;

    }
    /// <summary>
    /// Called every FixedUpdate: moves the fill toward its target and clamps actualHP to 0 through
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
    /// Destroy is deferred to the end of the frame, so the effects, drops and +18 experience and
    /// +35 score below still apply.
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
    /// Draws four of the range radii in the editor only.
    /// </summary>
    private void OnDrawGizmos(){

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);

    }
    /// <summary>
    /// On each hit, movement pauses for 0.1 s and further gatling hits are blocked for 0.3 s.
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
    /// Shows a tint with reduced blue, then a partly transparent frame, 0.1 s each, then restores
    /// opaque white.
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
