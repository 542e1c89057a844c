/*
 * Runs a ranged enemy whose health depends on the player's level and whose damage taken depends on
 * what hit it. Each physics step refreshes the health bar, decides through OnRange whether the
 * player is close enough, faces the player and calls Attacking, which fires one projectile at once
 * and a second half a second later. Eight projectile tags each subtract a fixed amount through
 * their own DownHP variant before CheckHP tests for defeat. StageTimeScript.NoEnemiesOnField
 * counts this enemy from Start until EnemyDefeat, which also grants experience and score.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class E03A1Script : MonoBehaviour
{
    private Transform player;

    public SpriteRenderer spriteRenderer;

    public Animator animator;

    public Rigidbody2D rb2D;

    public Collider2D colaider;

    public float enemySpeed = 4.5f;

    public float rangeVision = 6f;

    public float rangeClose = 1f;

    public float rangeShoot = 1.5f;

    public float rangeAttack = 2.5f;

    public float rangePersecution = 5f;

    public float actualHP;

    public float MaxHP;

    /// <summary>
    /// Cycled through 0, 1 and 2 by RandomizeDrop; EnemyDefeat drops an orb only at 2.
    /// </summary>
    private int i;

    /// <summary>
    /// Not written by this class, so whether EnemyDefeat spawns the recovery drop depends on the
    /// value set from outside.
    /// </summary>
    public float DropRecovery;

    public float[] RandomDrop;

    public float playerPos;

    /// <summary>
    /// Static, shared by every instance; holds the facing of whichever enemy updated last.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;

    public bool Attack;

    private float inicialSpeed = 2f;

    private float speed = 100f;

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

    public float PLDamage;

    public Image EnemyHPBarr;

    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target bar fill as a fraction of MaxHP, set by RefreshHP and approached by
    /// EnemyHPController.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;

    public GameObject CanvasE;

    private void Start()
    {
        // Counted here and uncounted in EnemyDefeat, keeping the field total in step with live
        // enemies.
        StageTimeScript.NoEnemiesOnField++;
        Physics2D.IgnoreLayerCollision(9, 10, ignore: true);
        // EnemyMaxHP reads PlayerScript.PlayerLevel directly; PLD is only stored for display or
        // other readers.
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Reassigning position from a Vector2 sets z to 0.
        base.transform.position = new Vector2(base.transform.position.x, base.transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Throws if the scene has no object tagged Player, leaving the rest of Start unrun.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // Full health at start, so the bar begins at 1 and the target matches it.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", value: true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // OnRange turns on inside rangeAttack when ToEvent is 0 and off beyond rangeAttack. The
        // third branch is reached only when ToEvent is not 0 and the player is inside rangeClose.
        // Other cases, such as exactly rangeAttack or a non-zero ToEvent between rangeClose and
        // rangeAttack, keep the previous value.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0f)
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
        }

        // Equal x positions run neither branch and keep the current facing.
        if (player.position.x < base.transform.position.x)
        {
            base.transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > base.transform.position.x)
        {
            base.transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        // Called every step; Attacking itself checks OnRange, the Attack cooldown and ToEvent.
        Attacking();
        // A coroutine starts on every step; any that find i at 0 run the full timed cycle, so
        // several can be stepping i together.
        StartCoroutine(RandomizeDrop());
        UnityEngine.Random.Range(0, RandomDrop.Length);
    }

    private void Attacking()
    {
        // ToEvent is checked again here because OnRange can still be true from an earlier step.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0f)
        {
            Attack = true;
            CanMove = false;
            UnityEngine.Object.Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The follow-up shot is looked up by method name, so renaming SpawnProjectil stops the
            // second projectile.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    private void SpawnProjectil()
    {
        UnityEngine.Object.Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    private IEnumerator CanAttack()
    {
        // CanMove comes back after 0.5 s, but Attack stays up 3 s in total, so bursts of two shots
        // are at least 3 s apart.
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    private IEnumerator RandomizeDrop()
    {
        // Waits one second at 0, one at 1 and two at 2, then resets i to 0.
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

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling hits are gated by EnemyKnockBack, which stays up 0.3 s, while every other tag
        // uses EnemyOnKnockBack, which stays up 0.1 s; Gatling hit particles also appear at the
        // bullet, the rest at PointImpact.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            UnityEngine.Object.Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // A collider has one tag, and a counted hit raises both knockback flags, so at most one
        // branch applies per contact.
        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Splash" && !EnemyOnKnockBack)
        {
            UnityEngine.Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// Damage per tag: Bullet and BulletB 26, BulletC and Grenade 35, BulletD 41, BulletE 48,
    /// Splash 20, BulletGatlingun 26 through this method.
    /// </summary>
    public void DownHP()
    {
        actualHP -= 26f;
        // Example: at level 15 (MaxHP 32) one Bullet leaves 6 HP and a bar target of 6 / 32 ≈
        // 0.19; a second takes it to −20, which still triggers defeat before the clamp in
        // EnemyHPController raises it to 0.
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP -= 35f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 20f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP -= 26f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= 35f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= 41f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= 48f;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0f)
        {
            // EnemyDefeat runs 0.1 s later through a by-name Invoke; the killing hit plays no
            // damage sound.
            Invoke("EnemyDefeat", 0.1f);
            return;
        }

        audioSource.clip = soundDamage;
        audioSource.Play();
    }

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // At a physics step of 0.01 s or longer, Time.deltaTime * 100 spans the whole 0–1 fill
            // range, so the bar reaches its target in one step.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }

        if (actualHP < 0f)
        {
            actualHP = 0f;
        }
    }

    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so the drops and rewards below still
        // happen.
        UnityEngine.Object.Destroy(base.gameObject);
        UnityEngine.Object.Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            UnityEngine.Object.Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1f)
        {
            UnityEngine.Object.Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Rewards here are flat, unlike the tutorial enemies, and do not depend on player level.
        PlayerScript.PlayerExp += 18f;
        PlayerScript.Score += 20f;
        StageTimeScript.NoEnemiesOnField--;
    }

    private void EnemyMaxHP()
    {
        // MaxHP is set only at player levels exactly 5, 10, 15, 20 or 25; any other level keeps
        // whatever MaxHP already held, and a zero MaxHP would make the health ratio in Start
        // undefined.
        if (PlayerScript.PlayerLevel == 5f)
        {
            MaxHP = 22f;
        }

        if (PlayerScript.PlayerLevel == 10f)
        {
            MaxHP = 27f;
        }

        if (PlayerScript.PlayerLevel == 15f)
        {
            MaxHP = 32f;
        }

        if (PlayerScript.PlayerLevel == 20f)
        {
            MaxHP = 42f;
        }

        if (PlayerScript.PlayerLevel == 25f)
        {
            MaxHP = 48f;
        }
    }

    private IEnumerator OutOfKnockBack()
    {
        // Both flags rise together; EnemyOnKnockBack drops after 0.1 s and EnemyKnockBack 0.2 s
        // after that.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    private IEnumerator ChangeColorEnemy()
    {
        // Yellow tint, then partial transparency, then plain white, each held for 0.1 s.
        Color color = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = color;
        yield return new WaitForSeconds(0.1f);
        Color color2 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = color2;
        yield return new WaitForSeconds(0.1f);
        Color color3 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = color3;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(base.transform.position, rangeVision);
        Gizmos.DrawWireSphere(base.transform.position, rangeClose);
        Gizmos.DrawWireSphere(base.transform.position, rangeAttack);
    }
}
