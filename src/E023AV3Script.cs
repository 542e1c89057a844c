/*
 * Runs one enemy that chases the player, fires projectiles at close range, takes damage from
 * tagged hits and shows its health on a bar that follows it. Start must run first: it adds the
 * enemy to StageTimeScript's on-field count, sets MaxHP from the player's level and finds the
 * object tagged Player. Each physics step, FixedUpdate sets the animation direction, moves the
 * enemy, eases the health bar, flips the sprite and starts attacks. Trigger hits subtract a fixed
 * amount per tag, then CheckHP either plays the damage sound or schedules EnemyDefeat, which
 * destroys the object, may spawn drops, awards experience and score, and lowers the count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class E023AV3Script : MonoBehaviour {

    /// <summary>
    /// EnemyMaxHP overwrites this in Start for levels below 5 and for levels 5, 10, 15, 20 and 25.
    /// Any other level, such as 7, keeps the serialized value.
    /// </summary>
    [SerializeField] public float MaxHP = 7;
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    [SerializeField] public float enemySpeed = 3f;
    [SerializeField] public float rangeVision = 7f;
    [SerializeField] public float rangeClose = 2f;
    [SerializeField] public float rangeShoot = 1f;
    [SerializeField] public float rangeAttack = 1.5f;
    [SerializeField] public float rangePersecution = 5f;
    /// <summary>
    /// FixedUpdate reassigns this every step: closeSpeed while a knockback window is open,
    /// enemySpeed otherwise.
    /// </summary>
    public float enemyStandardSpeed;
    private float inicialSpeed = 2f;
    public float closeSpeed;
    /// <summary>
    /// RandomizeDrop steps this through 0, 1 and 2. EnemyDefeat spawns an orb only when it reads 2.
    /// </summary>
    private int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    /// <summary>
    /// This is the per-second rate for easing the health bar. With a 0.02 s step it gives a change
    /// of 2, which is more than the bar's whole 0–1 range, so the bar reaches its target in one
    /// step.
    /// </summary>
    float speed = 100;
    [SerializeField] private Vector2 enemyPosition;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance reads and writes the same values.
    /// The other flags belong to each enemy, so a hit or attack changes them for that enemy only.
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
    /// <summary>
    /// This is set only by BulletGatlingun hits, to place the hit particles at the bullet instead
    /// of PointImpact.
    /// </summary>
    Transform colPos;
    public float PLD;
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Holds the health ratio that EnemyHPController moves the bar's fill toward.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start () {

        // EnemyDefeat subtracts this again, so each enemy counts once while alive.
        StageTimeScript.NoEnemiesOnField += 1;

		if(GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed -= 1;
        }
        else
        {
            enemyStandardSpeed -= 0;
        }
        // This is a global Physics2D setting, so it disables contacts between layers 9 and 10 for
        // every object, not only this one.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // MaxHP must be final before the next line copies it into actualHP.
        EnemyMaxHP();
        actualHP = MaxHP;
		rb2D = GetComponent<Rigidbody2D> ();
		transform.position = new Vector2 (transform.position.x,transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // If no object has the Player tag, the lookup returns null and reading transform throws.
        player = GameObject.FindGameObjectWithTag ("Player").transform;

         actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // actualHP equals MaxHP here, so the bar starts full at 1.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;

        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate () {
  // Horizontal offset takes priority, and vertical is used only when the x values match exactly.
  // Example: player at (3,5), enemy at (0,0) gives (1,0), which selects MoveRight below.
  if (player.position.x < transform.position.x) {
   enemyPosition = new Vector2 (transform.position.x -1,transform.position.y);
  } else if (player.position.x > transform.position.x) {
   enemyPosition = new Vector2 (transform.position.x +1,transform.position.y);
  } else if (player.position.y < transform.position.y) {
   enemyPosition = new Vector2 (transform.position.x ,transform.position.y-1);
  } else if (player.position.y > transform.position.y) {
   enemyPosition = new Vector2 (transform.position.x,transform.position.y + 1);
  } else if (player.position.x == transform.position.x) {
   enemyPosition = new Vector2 (transform.position.x ,transform.position.y);
  } else if (player.position.y == transform.position.y) {
   enemyPosition = new Vector2 (transform.position.x ,transform.position.y);
  }

        // While PlayerScript.ToEvent is not 0, none of these branches run, so the animator keeps
        // its previous direction flags.
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0) {
        animator.SetBool("MoveLeft", true);
        animator.SetBool("MoveRight", false);
        animator.SetBool("MoveUp", false);
        animator.SetBool("MoveDown", false);
        } else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0) {
        animator.SetBool("MoveRight", true);
        animator.SetBool("MoveLeft", false);
        animator.SetBool("MoveUp", false);
        animator.SetBool("MoveDown", false);
        } else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0) {
        animator.SetBool("MoveDown", true);
        animator.SetBool("MoveUp", false);
        animator.SetBool("MoveRight", false);
        animator.SetBool("MoveLeft", false);
        } else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0) {
        animator.SetBool("MoveUp", true);
        animator.SetBool("MoveDown", false);
        animator.SetBool("MoveRight", false);
        animator.SetBool("MoveLeft", false);
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);
if (EnemyOnKnockBack == true)
{
    enemyStandardSpeed = closeSpeed;
}
else if (EnemyOnKnockBack == false)
{
    enemyStandardSpeed = enemySpeed;
}

playerPos = Vector2.Distance (player.position, rb2D.position);
if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0) {
            Vector2 pos = new Vector2(player.position.x,player.position.y);	
			// MoveTowards never overshoots the player. In FixedUpdate, Time.deltaTime is the fixed
			// step, so a speed of 3 with a 0.02 s step moves 0.06 units. Chasing uses enemySpeed,
			// not enemyStandardSpeed.
			Vector2 enemyPos = Vector2.MoveTowards(rb2D.position, pos,enemySpeed * Time.deltaTime);
		    rb2D.MovePosition (enemyPos);
		}

if (playerPos < rangeClose)
{
    enemySpeed = 0;
}
else
{
    enemySpeed = 3;
}
// These Attack checks run last, so they decide the final value whatever the distance: 0 while an
// attack cycle is on, 3 otherwise.
if (Attack == true)
{
    enemySpeed = 0;
}
if (Attack == false)
{
    enemySpeed = 3;
}


            animator.SetBool("Move", true);

EnemyMaxHPtext.text = MaxHP.ToString();
EnemyHPController();
// Keeps the health canvas one unit above CanvasPos.
CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

    // With rangeAttack at 1.5, a distance of 1.2 sets OnRange while no event runs. A distance
    // above 1.5 clears it.
    if (playerPos < rangeAttack && PlayerScript.ToEvent == 0) {
    OnRange = true;
    } else if (playerPos > rangeAttack) {
    OnRange = false;
    } else if (playerPos < rangeClose) {
    OnRange = false; 
    }
 
    // faceLeft is static, so the last enemy to run this step sets it for all instances. When the x
    // values are equal, the scale is left unchanged.
    if (player.position.x < transform.position.x) {
        transform.localScale = new Vector3 (1, 1, 1);
        faceLeft = true;
        CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
    } else if (player.position.x > transform.position.x) {
        transform.localScale = new Vector3 (-1, 1 , 1);
        faceLeft = false;
        CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
    }

Attacking();
// A new coroutine starts every step. Those that start while i is 0 set it to 1, 2 and then back to
// 0 after one, two and four seconds.
StartCoroutine(RandomizeDrop());
Random.Range(0, RandomDrop.Length);
}

void Attacking()
{
    // Attack stays true for three seconds through CanAttack, so a new volley can start at most
    // once per cycle.
    if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0) {
        Attack = true;
        CanMove = false;
        // The first projectile spawns at once, and the Invoke adds a second one half a second
        // later.
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        // Invoke looks the method up by its name string, so renaming SpawnProjectil stops the
        // second shot.
        Invoke("SpawnProjectil", 0.5f);
        StartCoroutine(CanAttack()); 
    }
}
void SpawnProjectil()
{
    Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
}

/// <summary>
/// Movement is freed after 0.5 s and the next attack is allowed after 3 s in total.
/// </summary>
IEnumerator CanAttack() {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false; 
}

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

    void OnTriggerEnter2D( Collider2D col ) {

        // Every tag is tested separately. Gatling hits are blocked by the 0.3 s EnemyKnockBack
        // window, while all other tags are blocked only by the 0.1 s EnemyOnKnockBack window.
        if ( col.tag == "BulletGatlingun" && EnemyKnockBack == false) {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if ( col.tag == "Bullet" && EnemyOnKnockBack == false ) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);            
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if ( col.tag == "BulletB" && EnemyOnKnockBack == false ) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);            
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if ( col.tag == "BulletC" && EnemyOnKnockBack == false ) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);            
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if ( col.tag == "BulletD" && EnemyOnKnockBack == false ) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);            
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if ( col.tag == "BulletE" && EnemyOnKnockBack == false ) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);            
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if ( col.tag == "Grenade" && EnemyOnKnockBack == false ) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);            
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if ( col.tag == "Splash" && EnemyOnKnockBack == false ) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);            
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// Each DownHP variant subtracts a fixed amount and passes the new ratio on. Example: with
    /// MaxHP 36, one Bullet hit leaves 22 and a ratio of about 0.61.
    /// </summary>
    public void DownHP ()
    {    
                actualHP -= 14f;
                RefreshHP (actualHP / MaxHP);
    }

        public void DownHPG()
    {    
                actualHP -= 12f;
                RefreshHP (actualHP / MaxHP);
    }

            public void DownHPS()
    {    
                actualHP -= 9f;
                RefreshHP (actualHP / MaxHP);
    }

    public void DownHPb ()
    {    
                actualHP -= 17f;
                RefreshHP (actualHP / MaxHP);
    }
            public void DownHPc()
    {  
                actualHP -= 19f;
                RefreshHP (actualHP / MaxHP);  
    }
            public void DownHPd()
    { 
                actualHP -= 22f;
                RefreshHP (actualHP / MaxHP);      
    }
            public void DownHPe()
    {   
                actualHP -= 28f;
                RefreshHP (actualHP / MaxHP);     
    }

/// <summary>
/// Levels that are not listed skip every branch and keep the current MaxHP.
/// </summary>
private void EnemyMaxHP()
{
if (PlayerScript.PlayerLevel < 5)
{
MaxHP = 36;
}
if (PlayerScript.PlayerLevel == 5)
{
MaxHP = 38;
}

if (PlayerScript.PlayerLevel == 10)
{
MaxHP = 42;
}
if (PlayerScript.PlayerLevel == 15)
{
MaxHP = 50;
}
if (PlayerScript.PlayerLevel == 20)
{
MaxHP = 57;
}
if(PlayerScript.PlayerLevel == 25)
{
MaxHP = 62;
}
}

public void CheckHP ()
{
// enemyDefeated is static, so any hit on any enemy clears it for all of them.
enemyDefeated = false;

if (actualHP <= 0) {
            // The 0.1 s delay gives the hit particles and flash time to start before the object is
            // removed. HP at or below zero never plays the damage sound.
            Invoke("EnemyDefeat", 0.1f);
    } else if (actualHP > 0)
    {
        audioSource.clip = soundDamage;
        audioSource.Play();   
    }
}

public void RefreshHP (float healthPercentage)
{
// This only stores the target ratio; EnemyHPController moves the bar toward it during FixedUpdate.
actualState = healthPercentage;
}

void EnemyHPController()
{
        if (EnemyHPBarr.fillAmount != actualState)
        {
            //smoothly fill the bar
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

    if (actualHP >= MaxHP)
    {
        actualHP = MaxHP;
    }
    // Keeps HP in the range 0 to MaxHP. Example: three Bullet hits on 36 HP reach -6 and are set
    // back to 0 on the next step.
    if (actualHP < 0)
    {
        actualHP = 0;
    }

}


public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and score changes below
        // still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

            // The orb drop depends on where RandomizeDrop's cycle is at the moment of defeat.
            if (i == 2)
            {
                Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
            }
        
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.PlayerExp += 15;

        PlayerScript.Score += 12;

        StageTimeScript.NoEnemiesOnField -= 1;
    }

    /// <summary>
    /// During the first 0.1 s, chasing and most hit tags are blocked. During the full 0.3 s,
    /// Gatling hits are blocked as well.
    /// </summary>
    IEnumerator OutOfKnockBack() {

        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;       
    }

    /// <summary>
    /// Three timed steps over 0.2 s, ending at opaque white so the sprite returns to normal after a
    /// hit.
    /// </summary>
    IEnumerator ChangeColorEnemy() {
            
            Color inicialColor = new Color(1f,1f,0.6666667f,1); 
            spriteRenderer.color = inicialColor;
        yield return new WaitForSeconds(0.1f);
            Color inicial2Color = new Color(1,1,1,0.7058824f); 
            spriteRenderer.color = inicial2Color;
        yield return new WaitForSeconds(0.1f);
            Color finalColor = new Color(1,1,1,1); 
            spriteRenderer.color = finalColor;
    }

    /// <summary>
    /// Draws the vision, close, attack and pursuit radii in the editor only, all centred on the
    /// enemy.
    /// </summary>
    void OnDrawGizmos (){

		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere (transform.position, rangeVision);
        Gizmos.DrawWireSphere (transform.position, rangeClose);
		Gizmos.DrawWireSphere (transform.position, rangeAttack);
		Gizmos.DrawWireSphere (transform.position, rangePersecution);

    }
}
