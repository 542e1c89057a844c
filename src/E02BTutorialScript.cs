/*
 * Runs an enemy that fires a projectile when the player is within rangeAttack, loses HP to
 * triggers tagged BulletGatlingun and, on death, awards experience and level points. Start fixes
 * the damage per hit from the player's level and fills the HP bar. FixedUpdate then updates the
 * bar, places the health canvas, aims the sprite and starts attacks. A hit runs OnTriggerEnter2D →
 * DownHP → CheckHP, and EnemyDefeat follows 0.1 s after HP reaches 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class E02BTutorialScript : MonoBehaviour
{
    public float rangeVision = 6.0f;
    public float rangeClose = 1.0f;
    public float rangeAttack = 2.0f;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Step scale for the HP bar. EnemyHPController moves fillAmount by Time.deltaTime * speed,
    /// e.g. 0.02 × 100 = 2 at a 0.02 s physics step. That is more than the bar's whole 0–1 span, so
    /// the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    private Transform player;
    //Pointing
    private int i;
    //Variables
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    /// <summary>
    /// Only faceLeft and enemyDefeated are static and shared by every instance of this class; the
    /// other flags belong to each enemy, so a second enemy's Start or hit leaves them alone.
    /// </summary>
    public static bool faceLeft = false;
    public bool OnRange = false;
    public bool Attack = false;
    public float actualHP;
    public float MaxHP;
    //Transform To spin
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;
    //Prefab
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;
    //Defeat
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack = false;
    public bool EnemyKnockBack = false;
    //Sound
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    public float PLD;
    public float PLDamage;
    //HP
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    float actualState;
    //Canvas
    public Transform CanvasPos;
    public GameObject CanvasE;
    //Test
    public float test;
    /// <summary>
    /// PLD is read from PlayerScript.PlayerLevel only here, and EnemyMaxHP turns it into PLDamage.
    /// The damage per hit therefore stays fixed for this enemy's life, even if the player levels up
    /// later.
    /// </summary>
    void Start()
    {
        //Player damage
        PLD = PlayerScript.PlayerLevel;
        //Enemy MaxHP
        EnemyMaxHP();

        Stage0Script.E02BInStage = 0f;
        //IgnoreCollition
        Physics2D.IgnoreLayerCollision(9, 10, true);
        //HP
        actualHP = MaxHP;
        //Rigido
        rb2D = GetComponent<Rigidbody2D>();
        //Posicion incial
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        //To fillAmount
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // actualHP was just set to MaxHP, so this ratio is 1 and the bar starts full. RefreshHP
        // gives actualState the same 1, so EnemyHPController leaves the bar alone until the first
        // hit.
        EnemyHPBarr.fillAmount = actualHP/MaxHP;
        RefreshHP(actualHP/MaxHP);
    }
    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        //MaxHP to label
        EnemyMaxHPtext.text = MaxHP.ToString();      
        //Slider
        EnemyHPController();
        //Canvas position
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        //playerPos
        playerPos = Vector2.Distance(player.position, rb2D.position);
        //Persecution
        if (playerPos <= rangeAttack && !Attack && PlayerScript.ToEvent == 0f)
        {Attacking();}
        //Flip sprite
        if (player.position.x < transform.position.x)
        {
            // Scale x is 1 when the player is to the left and -1 when to the right. At equal x
            // neither branch runs and the facing stays as it was. The canvas gets the same sign at
            // 0.2 size.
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
        //Item Drop
        StartCoroutine(RandomizeDrop());
        int R = Random.Range(0, RandomDrop.Length);
        //Test
        test = R;
    }
    /// <summary>
    /// Setting Attack at once stops FixedUpdate from calling this again until CanAttack clears it,
    /// so at most one projectile leaves every 2 s.
    /// </summary>
    void Attacking()
    {
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2.0f);
        Attack = false;
    }
    /// <summary>
    /// Started every physics step. A run only proceeds if it finds i at 0, then sets i to 1 after 1
    /// s, to 2 after another 1 s and back to 0 after 2 more. Runs that begin while i is 1 or 2 end
    /// at once.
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
        // Hits are ignored while EnemyOnKnockBack is set. OutOfKnockBack sets it before its first
        // wait, so a second bullet within 0.1 s does no damage.
        if (col.tag == "BulletGatlingun" && !EnemyOnKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }
    /// <summary>
    /// Example: at PlayerLevel 5 PLDamage is 10.5, so 32 HP falls to 21.5, 11 and 0.5, and the
    /// fourth hit takes it below 0.
    /// </summary>
    public void DownHP()
    {
        //Caculo del dano al enemigo
        actualHP -= PLDamage;
        RefreshHP(actualHP/MaxHP);
    }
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
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    void EnemyHPController()
    {
        //HP control
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // Clamping happens here, a physics step after DownHP, so CheckHP may see a negative
        // actualHP. Its <= 0 test still treats that as a defeat.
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
    /// Destroy takes effect at the end of the frame, so the particles, the recovery drop and the
    /// rewards below still run.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);

        // A PlayerLevel of 25 or above takes the higher award.
        if(PlayerScript.PlayerLevel >= 25f)
        {
            PlayerScript.LevelExp += 30 - 5;
            PlayerScript.LevelPoints += 30 - 1;
        }
        // The two tests split PlayerLevel at 25, so exactly one award applies. Below 25 it is 18
        // experience and 30 / 2 = 15 points. From 25 up it is 25 experience and 29 points.
        if (PlayerScript.PlayerLevel < 25f)
        {
            PlayerScript.LevelExp += 18;
            PlayerScript.LevelPoints += 30 / 2;
        }

        Stage0Script.E02BInStage = 1f;
    }
    /// <summary>
    /// PLDamage = (PLD × 2 + 1) − 0.5. For example, PLD 5 gives 10.5, so the fixed 32 HP takes four
    /// hits. PLD 15 gives 30.5, so it takes two (32 − 30.5 = 1.5 left after the first).
    /// </summary>
    void EnemyMaxHP()
    {
        //Es el  calculo que el enemigo caera en Xnumero de golpes, donde el jugador tendra Xnumero de golpes maximo al enemigo
        PLDamage = ((PLD * 2) + 1) - 0.5f;
        MaxHP = 32f;
    }
    /// <summary>
    /// EnemyOnKnockBack, which gates hits here, clears after 0.1 s. EnemyKnockBack stays set for
    /// 0.3 s in all.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }
    /// <summary>
    /// The sprite shows a tint for 0.1 s, then partial transparency for 0.1 s, then opaque white
    /// again. Overlapping runs from later hits end on the same white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color Color1 = new Color(1.0f, 1.0f, 0.6666667f, 1f);
        spriteRenderer.color = Color1;
        yield return new WaitForSeconds(0.1f);
        Color Color2 = new Color(1.0f, 1.0f, 1f, 0.7058824f);
        spriteRenderer.color = Color2;
        yield return new WaitForSeconds(0.1f);
        Color Color3 = new Color(1.0f, 1.0f, 1f, 1f);
        spriteRenderer.color = Color3;
    }

    //Debug
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(this.transform.position, rangeVision);
        Gizmos.DrawWireSphere(this.transform.position, rangeClose);
        Gizmos.DrawWireSphere(this.transform.position, rangeAttack);
    }
}
