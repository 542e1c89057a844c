/*
 * Controls a ranged enemy that pursues the player, shoots a pair of projectiles when near, loses
 * health to tagged projectiles, and on death spawns drops and adds rewards. Start derives HP and
 * per-hit damage from PlayerScript.PlayerLevel and sets the health bar full. Each physics step,
 * FixedUpdate updates the bar, chases, sets OnRange and facing, and calls Attacking.
 * OnTriggerEnter2D applies a DownHP variant, then CheckHP, then the knockback and flash
 * coroutines; CheckHP schedules EnemyDefeat once HP reaches zero. Coroutines toggle the flags
 * Attack, EnemyOnKnockBack and EnemyKnockBack, and the counter i decides whether a defeat drops an
 * orb.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Two ranged enemies share this behaviour. faceLeft and enemyDefeated are static, one value for
/// every instance of this class; the other flags below belong to each enemy.
/// </summary>
public class E011IV3Script : MonoBehaviour {

    Transform player;
    public float MaxHP = 7;
    /// <summary>
    /// Current health; it can fall below zero after a hit until EnemyHPController clamps it to 0 to
    /// MaxHP on the next physics step.
    /// </summary>
    public float actualHP;
    public SpriteRenderer spriteRenderer;
    public Animator animator;

    public float enemyStandardSpeed = 2;
    /// <summary>
    /// Chase speed, chosen again each step: closeSpeed during knockback, enemyStandardSpeed
    /// otherwise.
    /// </summary>
    public float enemySpeed;
    public float closeSpeed;
    /// <summary>
    /// Counter that RandomizeDrop steps through 0, 1 and 2; a defeat drops an orb only while it is
    /// 2.
    /// </summary>
    int i;
    /// <summary>
    /// A recovery item drops on defeat only when this is exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// World-unit radii: rangePersecution limits the chase, rangeAttack sets where firing starts
    /// and rangeClose marks the close zone; OnDrawGizmos draws all four.
    /// </summary>
    public float rangeVision = 6, rangeClose = 1, rangeAttack = 3, rangePersecution = 6.5f;

    /// <summary>
    /// Distance between player and enemy, refreshed every physics step.
    /// </summary>
    public float playerPos;

    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    /// <summary>
    /// EnemyOnKnockBack covers 0.1 s after a hit and stops the chase and most hits; EnemyKnockBack
    /// covers 0.3 s and gates only gatling bullets.
    /// </summary>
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

    public Rigidbody2D rb2D;
    public Collider2D colaider;

    Transform colPos;

    /// <summary>
    /// PLD is a copy of the player level; PLDamage is the damage of a plain Bullet hit, which
    /// EnemyMaxHP computes from PLD.
    /// </summary>
    public float PLD, PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    private float inicialSpeed = 2;
    /// <summary>
    /// Rate for the HP bar's MoveTowards; with a 0.02 s step it allows 2 units per step, more than
    /// the full 0 to 1 range, so the bar snaps to its target in one step.
    /// </summary>
    private float speed = 100.0f;
    /// <summary>
    /// Target fill fraction; RefreshHP sets it and EnemyHPController moves the bar toward it.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    // Start is called before the first frame update
    void Start() {

        // With the enemy-speed purchase the inspector speed drops by 1; without it the speed is
        // reset to 2, overriding the inspector.
        if (GameStatusScript.EnemySpeedPurchased == 1) {
            enemyStandardSpeed -= 1;
        }
        else {
            enemyStandardSpeed = 2;
        }

        // Disables collisions between physics layers 9 and 10 across the whole scene, not just for
        // this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        PLD = PlayerScript.PlayerLevel;
        // EnemyMaxHP has to run before actualHP is set, so the enemy starts at the level-based
        // maximum instead of the default 7.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning through a Vector2 zeroes the z position.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // An object tagged Player must exist, because .transform is read directly from the result.
        player = GameObject.FindGameObjectWithTag ("Player").transform;

        // The final two steps decide the start: the fill is set to actualHP/MaxHP, which is 1
        // here, and RefreshHP sets that same target, so the bar starts still.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1.0f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP/MaxHP);
    }

    void FixedUpdate() {

        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        // Places the health canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // During knockback the enemy slows to closeSpeed, which the chase below uses.
        if (EnemyOnKnockBack == true) {
            enemySpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false) {
            enemySpeed = enemyStandardSpeed;
        }
        //Si el jugador se haya en una area de perseguicion, no tiene knocback y no esta atacando puede perseguir al jugador
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0) {
            // Movimiento
            Vector2 target = new Vector2(player.position.x, player.position.y);
            // MoveTowards moves at most enemySpeed * deltaTime and never overshoots; speed 2 with
            // a 0.02 s step gives 0.04 units. The chase stops while Attack is true, so the enemy
            // holds still for the full 3 s attack cycle.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            // MovePosition moves the Rigidbody2D through physics, so this belongs in FixedUpdate.
            rb2D.MovePosition(newPos);
        }

        if (playerPos <= rangeClose) {
            enemySpeed = closeSpeed;
        }
        else {
            enemySpeed = enemyStandardSpeed;
        }

        //si el enemigo detecta al jugador en el rango seleccionado el enemigo le atacara
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0) {
            OnRange = true;
        }
        else if (playerPos > rangeAttack) {
            OnRange = false;
        }
        else if (playerPos < rangeClose) {
            // With the default radii (close 1, attack 3), only an event in progress with the
            // player under 1 unit away reaches this branch; during an event at 1 to 3 units, or at
            // exactly 3, OnRange keeps its last value.
            OnRange = false;
        }
        //si el jugador esta a tu izquierda o derecha miiralo
        if (player.position.x <= transform.position.x) {
            // A player at the same x counts as left. Scale x 1 faces left and -1 mirrors the
            // enemy; the canvas x scale flips with it.
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x) {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        Attacking();
        // A coroutine starts every physics step; those started while i is 0 run the full cycle,
        // and those started while i is 1 or 2 return at once.
        StartCoroutine(RandomizeDrop());
    }

    private void Attacking() {

        // The first projectile fires now and the second 0.5 s later; Attack stays set for 3 s,
        // which limits firing to one volley per 3 s.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0) {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke looks the method up by name string, so renaming SpawnProjectil silently stops
            // the second shot.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
         }
    }

    void SpawnProjectil() {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove comes back at 0.5 s, with the second shot; Attack clears at 3 s, and Attacking may
    /// then fire again.
    /// </summary>
    IEnumerator CanAttack() {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Sets i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s more; a call
    /// that finds i at 1 or 2 ends without waiting.
    /// </summary>
    IEnumerator RandomizeDrop() {
        if (i == 0) {
            yield return new WaitForSeconds(1);
            i = 1;
            if (i == 1) {
                yield return new WaitForSeconds(1);
                i = 2;
                if (i == 2) {
                    yield return new WaitForSeconds(2);
                    i=0;
                }
            }
        }
    }

    //cuando el collisionador del enemigo entre en contacto con alguno de los siguientes objetos este se reducira su hp las veces seleccionadas
    void OnTriggerEnter2D(Collider2D col) {

        // Gatling bullets check the 0.3 s EnemyKnockBack flag instead of the 0.1 s one, and their
        // sparks appear at the bullet rather than at PointImpact. The tags differ, so one collider
        // matches at most one branch.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false) {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // HP drops before CheckHP so it judges the new value; the knockback coroutine then
            // blocks further hits for its window.
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // The other tags all follow this order with the 0.1 s EnemyOnKnockBack gate, and change
        // only which DownHP variant runs.
        if (col.tag == "Bullet" && EnemyOnKnockBack == false) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletB" && EnemyOnKnockBack == false) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && EnemyOnKnockBack == false) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && EnemyOnKnockBack == false) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && EnemyOnKnockBack == false) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Grenade" && EnemyOnKnockBack == false) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Splash" && EnemyOnKnockBack == false) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    //esta funcion reduce la hp del enemigo con el daño del jugador
    public void DownHP() {
        // At player level 3 PLDamage is 6.5; against 22 HP, three hits leave 2.5 and the fourth
        // drops HP to -4.
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG() {
        // Grenade and Splash subtract a fixed 26 and 15, regardless of player level.
        actualHP = actualHP - 26;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS() {
        actualHP = actualHP - 15;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb() {
        // BulletB to BulletE add 2, 3, 5 and 6 to PLDamage; at level 3 BulletE does 12.5.
        actualHP = actualHP - (PLDamage + 2);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc() {
        actualHP = actualHP - (PLDamage + 3);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd() {
        actualHP = actualHP - (PLDamage + 5);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe() {
        actualHP = actualHP - (PLDamage + 6);
        RefreshHP(actualHP / MaxHP);
    }

    //calcula la vida del enemigo en base al nivel del jugador
    void EnemyMaxHP() {

        PLD = PlayerScript.PlayerLevel;
        // PLDamage = 2 × level + 0.5; level 3 gives 6.5.
        PLDamage = (PLD * 2) + 1 - 0.5f;

        if (PlayerScript.PlayerLevel < 5) {
            // All six bands use the same formula, so MaxHP = 6 × level + 4: level 3 gives (6.5 +
            // 0.5) × 3 + 1 = 22. Changing one band affects only that range.
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10) {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15) {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25) {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }
        if (PlayerScript.PlayerLevel >= 25) {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }

    }

    //si la vida es inferior a 0 el enemigo morira, de lo contrario le hara un efecto de que le hago daño
    public void CheckHP() {
        // enemyDefeated is static, so this clears it for all instances.
        enemyDefeated = false;
        if (actualHP <= 0) {
            // EnemyDefeat runs 0.1 s later, called by its string name; during that delay the
            // knockback started by this hit blocks most further hits.
            Invoke("EnemyDefeat", 0.1f);
        }
        else {	
            // The damage sound plays only when the enemy survives the hit.
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    //Calcula el porcentaje de la barra para el codigo
    public void RefreshHP(float healthPercentage) {
        // Stores only the target; EnemyHPController moves the bar toward it each physics step. The
        // value can be negative, because HP is clamped afterward.
        actualState = healthPercentage;
    }

    void EnemyHPController() {
        if (EnemyHPBarr.fillAmount != actualState) {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // Clamping happens here, once per physics step, after CheckHP has already seen any trigger
        // damage.
        if (actualHP >= MaxHP) {
            actualHP = MaxHP;
        }
        if (actualHP < 0) {
            actualHP = 0;
        }
    }

    //destrulle al enemigo e instancia desapariciones, orbes y recuperaciones
    public void EnemyDefeat() {
        // Destroy is applied at the end of the frame, so the spawns and rewards below still run
        // and can read this object's transforms.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // The orb spawns only if the drop counter is 2 at the moment of defeat.
        if (i == 2) {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1) {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Rewards are added to the player's static totals.
        PlayerScript.PlayerExp += 35;
        PlayerScript.Score += 22;
    }

    IEnumerator OutOfKnockBack() {
        // A hit opens two windows: EnemyOnKnockBack for 0.1 s and EnemyKnockBack for 0.3 s in all.
        // Overlapping runs from later hits can clear flags that an earlier run set.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }
    IEnumerator ChangeColorEnemy() {

        // Flash: lowered blue channel for 0.1 s, then alpha 180/255 for 0.1 s, then back to opaque
        // white.
        Color newColor = new Color(1, 1, 170f / 255f, 1.0f);
        spriteRenderer.color = newColor;
        yield return new WaitForSeconds(0.1f);
        newColor = new Color(1, 1, 1, 180f / 255f);
        spriteRenderer.color = newColor;
        yield return new WaitForSeconds(0.1f);
        newColor = new Color(1, 1, 1, 1);
        spriteRenderer.color = newColor;
    }

    void OnDrawGizmos() {
        // Editor-only helper that draws the four radii around the enemy in the Scene view.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
