/*
 * Each physics step measures the distance to the object tagged Player, walks toward a spot one
 * unit to its left while inside rangeVision and not knocked back, updates OnRange and flips the
 * sprite to face the player. A trigger hit from one of the bullet tags subtracts a level-scaled
 * amount from actualHP. CheckHP then either plays the damage clip or schedules EnemyDefeat, while
 * knockback and a fade run as coroutines. Knockback freezes movement and blocks further hits for
 * one second. The counter i, cycled by RandomizeDrop, decides at defeat whether an orb is spawned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Melee-range chaser that steps toward a point one unit left of the player and takes tiered damage
/// from five bullet tags. Each instance keeps its own range, attack and knockback flags.
/// </summary>
public class E01AScript: MonoBehaviour {

    /// <summary>
    /// FixedUpdate overwrites this on every physics step (0 during knockback, 2 otherwise), so a
    /// value set in the Inspector lasts only until the first step.
    /// </summary>
    public float enemySpeed = 2f;

    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 2.5f;
    public float MaxHP = 10f;

    /// <summary>
    /// Drop counter that RandomizeDrop steps through 0, 1, 2 and back to 0; EnemyDefeat spawns an
    /// orb only when it reads 2.
    /// </summary>
    private int i;

    public float playerPos;

    private Transform player;
    public Rigidbody2D rb2D;

    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// Static, so one enemy's facing state is seen and overwritten by all other
    /// E01A enemies in the scene.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public Animator animator;

    public Collider2D colaider;

    public float actualHP;

    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject HitParticlesPrefab;

    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;

    public GameObject OrbePrefab;
    public Transform SpawnOrbe;

    public AudioSource audioSource;
    public AudioClip soundDamage;

	void Start(){
        // Turns off collisions between layers 9 and 10 for the whole physics world, not just this
        // object, and every enemy repeats it in Start.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // enemyDefeated is static, so each new enemy resets it for all of them.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        // An object tagged Player must exist when Start runs; otherwise reading .transform on the
        // null result throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
	}

	void FixedUpdate(){
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack){
            enemySpeed = 0f;
        }
        else if(!EnemyOnKnockBack){
            enemySpeed = 2f;
        }

        // The target sits one unit left of the player whichever side the enemy approaches from,
        // and chasing happens only while PlayerScript.ToEvent is 0.
        if (playerPos < rangeVision && !EnemyOnKnockBack && PlayerScript.ToEvent == 0f){
            Vector2 targetPostion = new Vector2(player.position.x - 1f, player.position.y);
            Vector2 newPostion = Vector2.MoveTowards(rb2D.position, targetPostion, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPostion);
        }

        // With the defaults (rangeAttack 1.5, rangeClose 1), distance 1.2 with ToEvent 0 gives
        // true and distance 2 gives false. At 1.2 with ToEvent nonzero no branch matches, so
        // OnRange keeps its previous value. The rangeClose branch runs only when ToEvent is
        // nonzero and the distance is below 1.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0f){
            OnRange = true;
        }
        else if (playerPos > rangeAttack){
            OnRange = false;
        }
        else if(playerPos < rangeClose){
            OnRange = false;
        }

        // A positive x scale means facing left; when both x positions are exactly equal neither
        // branch runs, so scale and faceLeft keep their old values.
        if (player.position.x < transform.position.x){
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x){
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
        }
        // A new RandomizeDrop coroutine starts on every physics step, but only those that find i
        // at 0 do anything, and several of those can overlap during the first second of a cycle.
        StartCoroutine(RandomizeDrop());
	}
    IEnumerator CanAttack(){
        yield return new WaitForSeconds(3f);
    }
    /// <summary>
    /// Each coroutine that enters with i at 0 sets it to 1 after one second, to 2 after another
    /// second, and back to 0 after two more. As a result, i reads 2 for about two seconds out of
    /// every four.
    /// </summary>
    IEnumerator RandomizeDrop(){
        if (i == 0){
            yield return new WaitForSeconds(1f);
            i = 1;
            if (i == 1){
                yield return new WaitForSeconds(1f);
                i = 2;
                if (i == 2){
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
    }
    void OnTriggerEnter2D(Collider2D col){
        // Every branch is skipped while EnemyOnKnockBack is set, so after one hit the enemy
        // ignores all bullets until OutOfKnockBack clears the flag a second later. Damage is
        // applied before CheckHP so the check sees the new value.
        if (col.tag == "Bullet" && !EnemyOnKnockBack){
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && !EnemyOnKnockBack){
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && !EnemyOnKnockBack){
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && !EnemyOnKnockBack){
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && !EnemyOnKnockBack){
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        // Touching the player only sets PlayerScript.cgType, and only when PlayerScript.OnHG is 0;
        // no damage is dealt here.
        if (col.tag == "Player" && PlayerScript.OnHG == 0f){
            PlayerScript.cgType = 1f;
        }
    }
    /// <summary>
    /// Levels below 5 fall to the else branch and take the same amount as levels 5–14. DownHPb to
    /// DownHPe use the same thresholds with larger amounts. For example, BulletE at level 20 or
    /// higher deals 14, more than the default MaxHP of 10, while a plain Bullet at level 3 deals 1,
    /// so ten separate hits are needed.
    /// </summary>
    public void DownHP(){
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f){
            actualHP = actualHP - 1f;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f){
            actualHP = actualHP - 2f;
        }
        else if(PlayerScript.PlayerLevel >= 20f){
            actualHP = actualHP - 3f;
        }
        else{
            actualHP = actualHP - 1f;
        }
    }
    public void DownHPb(){
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f){
            actualHP = actualHP - 2f;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f){
            actualHP = actualHP - 3f;
        }
        else if(PlayerScript.PlayerLevel >= 20f){
            actualHP = actualHP - 5f;
        }
        else{
            actualHP = actualHP - 2f;
        }
    }
    public void DownHPc(){
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f){
            actualHP = actualHP - 3f;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f){
            actualHP = actualHP - 5f;
        }
        else if(PlayerScript.PlayerLevel >= 20f){
            actualHP = actualHP - 6f;
        }
        else{
            actualHP = actualHP - 3f;
        }
    }
    public void DownHPd(){
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f){
            actualHP = actualHP - 5f;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f){
            actualHP = actualHP - 7f;
        }
        else if(PlayerScript.PlayerLevel >= 20f){
            actualHP = actualHP - 9f;
        }
        else{
            actualHP = actualHP - 5f;
        }
    }
    public void DownHPe(){
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f){
            actualHP = actualHP - 9f;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f){
            actualHP = actualHP - 11f;
        }
        else if(PlayerScript.PlayerLevel >= 20f){
            actualHP = actualHP - 14f;
        }
        else{
            actualHP = actualHP - 9f;
        }
    }
    public void CheckHP(){
        // Clears the shared static flag on every hit, for every enemy of this class.
        enemyDefeated = false;
        if (actualHP <= 0){
            // Defeat is delayed by 0.1 s, and the knockback set right after this call keeps
            // further bullets from registering during that delay.
            Invoke("EnemyDefeat", 0.1f);
        }
        else{
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    public void EnemyDefeat(){
        // Destroy takes effect at the end of the frame, so the Instantiate calls below still run
        // and can read EnDefPartic and SpawnOrbe.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2){
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        PlayerScript.PlayerExp += 20f;
    }
    private void EnemyKnocbak(){
        // Only raises the flag; the release one second later is done by OutOfKnockBack, which the
        // trigger handler starts right after this call.
        if (!enemyDefeated && !EnemyOnKnockBack){
            EnemyOnKnockBack = true;
        }
    }
    IEnumerator OutOfKnockBack(){
        // Because it is started just after EnemyKnocbak, the flag is normally already true; if it
        // is false, the coroutine ends without waiting.
        if (EnemyOnKnockBack){
            yield return new WaitForSeconds(1f);
            EnemyOnKnockBack = false;
        }
    }
    IEnumerator ChangeColorEnemy(){
        // The sprite stays at about 30% opacity for two seconds, longer than the one-second
        // knockback. A later hit can therefore start a second fade, and the earlier fade restores
        // full opacity while the later one is still waiting.
        Color color1 = new Color(1f, 1f, 1f, 75.0f / 255.0f);
        spriteRenderer.color = color1;
        yield return new WaitForSeconds(2f);
        Color color2 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = color2;
    }
    void OnDrawGizmos(){
        // Draws all five ranges in the same green, including rangeShoot and rangePersecution,
        // which FixedUpdate does not read.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeShoot);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
