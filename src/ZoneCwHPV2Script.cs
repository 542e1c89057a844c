/*
 * Runs one enemy with a health bar scaled to the player's level. Start sizes MaxHP from
 * PlayerScript.PlayerLevel and fills the bar. Each physics step eases the bar toward its target,
 * keeps actualHP between 0 and MaxHP, sets OnRange from playerPos and turns the sprite toward the
 * player. A BulletGatlingun hit spawns particles, flashes the sprite and subtracts PLDamage, then
 * either plays the damage sound or schedules EnemyZoneDefeat, which spawns drops and grants
 * rewards. A Player entry plays ZoneSound under a static 2-second cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

public class ZoneCwHPV2Script : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip ZoneSound;
    public AudioClip soundDamage;
    /// <summary>
    /// Static, so all enemies of this class share one cooldown, and each Start resets it to 0.
    /// </summary>
    public static float ZoneSoundfloat;

    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
    float inicialSpeed = 2f;
    /// <summary>
    /// Per-second rate for the bar easing in EnemyHPController. At a 0.02 s step it moves 2 units,
    /// more than the whole 0 to 1 fill range, so the bar reaches its target in one step.
    /// </summary>
    float speed = 100f;

    /// <summary>
    /// Per enemy, so a hit on one enemy of this type blocks hits on that enemy alone for 0.1 s.
    /// </summary>
    private bool EnemyZoneOnKnockBack;
    private Transform player;
    public SpriteRenderer spriteRenderer;

    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP;
    public float MaxHP;
    private int i = 0;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;

    /// <summary>
    /// The static ones are shared by every instance; the other flags here are per enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyZoneKnockBack;
    public bool CanMove;

    // for spaw of particles
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;

    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    private Transform colPos;
    public GameObject DropRecoveryPrefab;

    // for hp calculation
    public float PLD;
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        ZoneSoundfloat = 0f;

        // Turns off collisions between layers 9 and 10 for all 2D physics, not only for this
        // object.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // give the enemy his max hp based on player level
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyZoneOnKnockBack = false;
        EnemyZoneKnockBack = false;
        CanMove = true;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime*speed);
        EnemyHPBarr.fillAmount = 1;

        // Only this last assignment sets the starting fill; since actualHP equals MaxHP it is 1,
        // and RefreshHP also makes 1 the easing target.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        
        // Trace with rangeAttack 1.5 and rangeClose 2: playerPos 1 with ToEvent 0 gives true;
        // playerPos 1 with ToEvent 1 skips the first branch and the third gives false; playerPos 3
        // gives false. When no branch matches, OnRange keeps its last value.
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0f)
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

        // An x scale of 1 faces left and -1 faces right; the health canvas gets the matching sign
        // at size 0.2. Equal x positions change nothing.
        if(player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }
        Attacking();

        // Starts one RandomizeDrop coroutine per physics step; only the ones that begin while i is
        // 0 advance it.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    void Attacking()
    {
    }

    void SpawnProjectil()
    {
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(2.5f);
    }

    public void OnZoneSound()
    {
        audioSource.clip = ZoneSound;
        audioSource.Play();
        StartCoroutine(ZoneSoundCooldown());
    }

    private void EnemyZoneDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(this.gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // An orb drops only if RandomizeDrop has i at 2 at this moment.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(DropRecovery == 1f)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.LevelExp += 10f;
        PlayerScript.LevelPoints += 12f;
    }

    void EnemyZoneDownHP()
    {
        // Example: at player level 3, PLDamage is 6.5 and MaxHP is 50, so the eighth hit takes
        // actualHP to -2.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    void EnemyZoneCheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyZoneDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    public void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.CompareTag("Player") && ZoneSoundfloat == 0f)
        {
            OnZoneSound();
            ZoneSoundfloat = 1f;
        }

        // OutOfKnockBack runs up to its first yield at once, so the hit block is in place before
        // HP is reduced.
        if (coll.tag == "BulletGatlingun" && EnemyZoneOnKnockBack == false)
        {
            colPos = coll.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

            EnemyZoneDownHP();
            EnemyZoneCheckHP();
            StartCoroutine(ChangeColorEnemy());
        }
    }

    private IEnumerator ZoneSoundCooldown()
    {
        yield return new WaitForSeconds(2f);
        ZoneSoundfloat = 0f;
    }

    /// <summary>
    /// Moves i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s more; a call
    /// that starts while i is not 0 ends at once.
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

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Keeps actualHP between 0 and MaxHP each step, so a killing hit leaves 0 instead of a
        // negative value.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if(actualHP < 0)
        {
            actualHP = 0;
        }
    }

    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // PLDamage is 2 × level + 0.5, so level 3 gives 6.5. Each branch below multiplies PLDamage
        // + 0.5 by a factor that falls from 7 to 1 as the level rises.
        PLDamage = (PLD * 2) + 1f - 0.5f;

        if (PlayerScript.PlayerLevel < 5)
        {
            // Level 3: (6.5 + 0.5) × 7 + 1 = 50, which takes 8 hits.
            MaxHP = ((PLDamage + 0.5f) * 7f) + 1f;
        }
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 6f) + 1f;
        }
        if(PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 5f) + 1f;
        }
        if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 1f;
        }
        if(PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2f) + 1f;
        }
        if(PlayerScript.PlayerLevel >= 25)
        {
            // Level 25: PLDamage 50.5 and MaxHP 52, which takes 2 hits.
            MaxHP = ((PLDamage + 0.5f) * 1f) + 1f;
        }
    }

    /// <summary>
    /// EnemyZoneKnockBack stays true 0.2 s after hits are allowed again, 0.3 s from the hit in all.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyZoneOnKnockBack = true;
        EnemyZoneKnockBack = true;

        yield return new WaitForSeconds(0.1f);

        EnemyZoneOnKnockBack = false;

        yield return new WaitForSeconds(0.2f);
        EnemyZoneKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {
        // Shows the sprite with a lowered blue channel for 0.1 s, then translucent white for 0.1
        // s, then opaque white again.
        Color c = new Color(1f, 1f, (170.0f/255.0f), 1f);
        spriteRenderer.color = c;
        yield return new WaitForSeconds(0.1f);
        Color c1 = new Color(1f, 1f, 1f, (180.0f / 255.0f));
        spriteRenderer.color = c1;
        yield return new WaitForSeconds(0.1f);
        Color c2 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = c2;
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
