/*
 * Runs one enemy that, each physics step, measures its distance to the player, faces them, and
 * raises an Attack flag for 2 s whenever the player comes within rangeAttack. Only BulletGatlingun
 * contacts hurt it: OnTriggerEnter2D subtracts level-scaled damage, updates the target bar
 * fraction and starts knockback and flash coroutines, and EnemyHPController eases the bar on the
 * next step. EnemyMaxHP picks a level band that sets MaxHP, and Start copies it into actualHP.
 * Defeat runs through a 0.1 s Invoke and adds LevelExp and LevelPoints to PlayerScript, with
 * larger amounts from level 25 on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ETP01Script : MonoBehaviour
{   
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Collider2D colaider;
    /// <summary>
    /// Rewritten every FixedUpdate; each step it ends at 0 inside rangeClose and at 2.5 outside it.
    /// </summary>
    public float enemySpeed = 2.5f;
    private int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    public static bool faceLeft;
    public float rangeVision = 6f;  // Rango de visión del enemigo
    public float rangeClose = 1f;
    public float rangeAttack = 2f; 
    public bool OnRange;
    public bool Attack;
    public float rangePersecution = 7f;
    /// <summary>
    /// Start always replaces this through EnemyMaxHP, whose bands cover every level.
    /// </summary>
    public float MaxHP = 16f;
    public float actualHP;
    private float inicialSpeed = 2f;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject DropRecoveryPrefab;
    public static bool enemyDefeated;
     /// <summary>
     /// True for 0.1 s after a hit; the damage branch checks it, so hits closer together than that
     /// are ignored.
     /// </summary>
     public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    public float PLD;
    /// <summary>
    /// Damage per Gatling hit, equal to 2 * level + 0.5.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    /// <summary>
    /// Bar fill rate per second; at a 0.02 s step it can move 2 per step, so the bar reaches its
    /// target in one step.
    /// </summary>
    private float speed = 100f;
    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    private void Start()
    {   
        // Must run before actualHP is copied from MaxHP, because it sets MaxHP.
        EnemyMaxHP();
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        // With no object tagged Player, reading transform here throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // The net effect of these lines is a full bar with actualState at 1, since actualHP equals
        // MaxHP here.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate(){
        
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        playerPos = Vector2.Distance(player.position, transform.position);
        // The rangeClose check below overwrites this value, so the final speed depends only on
        // distance.
        if(EnemyOnKnockBack == true){
            enemySpeed = 0;
        }
        else if(EnemyOnKnockBack == false){
            enemySpeed = 2.5f;
        }
      
        if(playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
       else
        {
            enemySpeed = 2.5f;
        }
        
        // Attack stays true for 2 s after it starts, so this fires at most once every 2 s while
        // the player is within rangeAttack and ToEvent is 0.
        if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 0){
            Attacking();
        }

        // Scale x of -1 mirrors the body to face right; with equal x nothing changes. faceLeft is
        // static, so the instance updated last sets it for all.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3 (0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f,1f,1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3 (-0.2f, 0.2f, 1f);
        }
        
   
     
        
        // Starts a coroutine every step; one started while i is not 0 ends at once, so only those
        // started at 0 advance the counter.
        StartCoroutine(RandomizeDrop());
         Random.Range(0, RandomDrop.Length);
    }
    private void Attacking()
    {
        // Only sets the lock; CanAttack clears it 2 s later.
        Attack = true;
        StartCoroutine(CanAttack());
    }
    private IEnumerator CanAttack()
    {  
        
        yield return new WaitForSeconds(2f);
     
        Attack = false;
       
    }
   private IEnumerator RandomizeDrop()
   
   {
       

        // The inner checks always pass after each assignment, so one coroutine moves i from 0 to
        // 1, then 2, then back to 0 over 1 s, 1 s and 2 s.
        if (i == 0)
        {   
            
            
   
            yield return new WaitForSeconds(1f);
            i =  1;
            
            if (i == 1)
            {
    
               
                 yield return new WaitForSeconds(1f);
                i = 2;
                if (i == 2){
                    
                    
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
        
    }
   private void OnTriggerEnter2D(Collider2D col)
    {  
        // Only this tag does damage here. Particles spawn at the bullet's own transform, not at
        // PointImpact.
        if (col.tag == "BulletGatlingun" && EnemyOnKnockBack == false)
        {   
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

    }

    public void DownHP()
    {   
        // Example: at level 3, MaxHP is 62 and PLDamage is 6.5. Nine hits leave 3.5, and the tenth
        // brings health to -3 and starts defeat.
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
        

    }
   public void CheckHP()
    {  
        
        // Resets the shared static on every hit, for all instances.
        enemyDefeated = false;
        if (actualHP <= 0f)
        {
            // Defeat waits 0.1 s, which matches the knockback window that blocks further hits. The
            // string must match EnemyDefeat.
            Invoke("EnemyDefeat", 0.1f);
        }
        else{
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
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Clamping happens here, a step after a hit, so the bar fraction from that hit may already
        // be below 0.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }

        if (actualHP < 0f)
        {
            actualHP = 0f;
        }
    }
     public void EnemyDefeat(){
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2){
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1f){
         Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Level 25 and above earns 29 LevelExp and 32 LevelPoints; below 25 earns 19 and 15. The
        // two conditions never both hold.
        if (PlayerScript.PlayerLevel >= 25){ 
            
        
            PlayerScript.LevelExp += 29f;
            PlayerScript.LevelPoints += 32f;
        }
        if (PlayerScript.PlayerLevel < 25){ 
            PlayerScript.LevelExp += 19f;
            PlayerScript.LevelPoints += 15f;
        }
        
        
    }
    private void EnemyMaxHP(){
      PLD = PlayerScript.PlayerLevel;
      // Equals 2 * level + 0.5; level 3 gives 6.5.
      PLDamage = (PLD * 2f) + 1f - 0.5f;
        
      


         // The bands multiply (PLDamage + 0.5), which is 2 * level + 1, by 9, 7, 5, 3, 2 and 1,
         // then subtract 1. Level 3 gives 62, level 12 gives 124 and level 25 gives 50.
         if (PlayerScript.PlayerLevel < 5)
        {
             MaxHP = (PLDamage + 0.5f) * 9f - 1f;
        }
        else if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {  
            MaxHP = (PLDamage + 0.5f) * 7f -1f;
        }
        else if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15){
            MaxHP = (PLDamage + 0.5f) * 5f - 1f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20){
            MaxHP = (PLDamage + 0.5f) * 3f - 1f;

        }
        else if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25){
            MaxHP = (PLDamage + 0.5f) * 2f - 1f;
        }
        else if (PlayerScript.PlayerLevel >= 25){
            MaxHP = (PLDamage + 0.5f) * 1f - 1f;
        }
    }

     IEnumerator OutOfKnockBack()
    {   EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f); 
        
        EnemyOnKnockBack= false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack= false;
    }

    // Corrutina para el efecto de parpadeo por daño
    IEnumerator ChangeColorEnemy()
    {
        
        // The whole flash lasts 0.2 s and always ends at plain white.
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f); // Parpadeo al recibir daño
        yield return new WaitForSeconds(0.1f); // Tiempo que dura el parpadeo
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds(0.1f); // Tiempo que dura el parpadeo
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f); // Color original
    }

    // Método para dibujar el área de visión en el editor de Unity
    void OnDrawGizmos()
    {
        // All four circles share one color, so they differ only in size.
        Gizmos.color = Color.green;
        
        // Rango de visión
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
     
    }
}
