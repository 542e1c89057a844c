using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stationary enemy that fires one projectile per 2.5 s cooldown while the player is inside
/// rangeShoot, and takes fixed damage per bullet tag stepped by player level.
/// </summary>
public class E03EScript : MonoBehaviour
{

    #region GENERAL VARIABLES

    public float MaxHP = 190f;
    public float rangeClose = 1f;
    public float rangeShoot = 3f;
    public float rangeAttack = 5f;
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Collider2D colaider;
    public float playerPos, actualHP;
    private int i;

    #endregion

    #region B-OOL VARIABLES

    /// <summary>
    /// enemyDefeated is static, so every instance of this enemy shares it; one enemy's attack
    /// cooldown gates only that enemy. The other flags are per enemy too.
    /// </summary>
    public static bool enemyDefeated;
    public bool OnRange, OnAttack, EnemyOnKnockBack, EnemyKnockBack, CanMove;

    #endregion

    #region GAMEOBJECT VARIABLES

    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab, Enemy03CBulletPrefab, OrbePrefab;

    #endregion

    #region TRANSFORM VARIABLES

    public Transform EnDefPartic, PointImpact, ProjectilSpawn, 
        SpawnOrbe;

    #endregion

    #region SOUND CONFIGURATION

    public AudioSource audioSource;
    public AudioClip soundDamage;

    #endregion

    void Start()
    {

        // Disables contacts between layers 9 and 10 for the whole physics world, not just for this
        // object, and the call repeats for every instance that starts.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Cambiamos nuestra vida a nuestra vida máxima
        actualHP = MaxHP;
        
        // Transformamos nuestra posición de enemigo a nuestra posición Vector2
        transform.position =
            new Vector2(transform.position.x, transform.position.y);
        
        // Declaramos que nuestro Enemigo no está muerto
        enemyDefeated = false;
        
        // Declaramos que nuestro Enemigo no se encuentra en KnockBack
        // Que inflinge daño y tampoco que está recibiendo daño
        EnemyOnKnockBack = false;
        OnAttack = false;

        // Buscamos la posición de nuestro jugador a través de su TAG
        player = GameObject.FindGameObjectWithTag("Player").transform;

        EnemyKnockBack = false;
        CanMove = true;
    }

    private void FixedUpdate()
    {
        // Measured each physics step; the player transform is cached once in Start, so the lookup
        // is not repeated here.
        playerPos = Vector2.Distance(player.position, transform.position);
        // Attack sets OnAttack at once, so this fires at most once per cooldown window even though
        // FixedUpdate runs many times a second.
        if (playerPos < rangeShoot && OnAttack == false)
        {
            if (PlayerScript.ToEvent == 0)
            {
                Attack();
            }
        }

        // At exactly rangeAttack neither branch runs and OnRange keeps its previous value.
        if (playerPos < rangeAttack)
        {
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }

        // A new coroutine starts every physics step; those started while i is not 0 end at once,
        // and those started while i is 0 all run their waits in parallel.
        StartCoroutine(RandomizeDrop());
    }

    private void Attack()
    {
        // Declaramos que el Enemigo Ataca
        OnAttack = true;

        // Creamos un Protectil desde nuestro punto de Spawn
        Instantiate(Enemy03CBulletPrefab, ProjectilSpawn.position,
            ProjectilSpawn.rotation);
        
        // Con esto llamamos a la función de Enfriamiento de Ataque
        StartCoroutine(CanAttack());
    }

    /// <summary>
    /// Clears this enemy's OnAttack flag after 2.5 s, so it can shoot again.
    /// </summary>
    IEnumerator CanAttack()
    {
        // Esperamos 2 segundos y medio antes de poder declarar nuevamente
        // el Ataque, para evitar el SPAM a los Jugadores
        yield return new WaitForSeconds(2.5f);
        OnAttack = false;
    }

    /// <summary>
    /// Cycles i from 0 to 1 to 2 and back to 0 over 4 s, so i is 2 during a 2 s window out of every
    /// 4 s; EnemyDefeat drops an orb only when death lands in that window.
    /// </summary>
    private IEnumerator RandomizeDrop()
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

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Each bullet tag maps to its own damage table; hits are ignored while this enemy's
        // EnemyKnockBack flag is set.
        if (col.tag == "Bullet" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position,
                PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position,
                PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position,
                PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position,
                PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position,
                PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        // Touching the player sets its cgType to 1 only when the player's OnHG is 0.
        if (col.tag == "Player")
        {
            if (PlayerScript.OnHG == 0)
            {
                PlayerScript.cgType = 1;
            }
        }
    }

    /// <summary>
    /// Level bands: below 5 and 5 to 14 both deal 1, 15 to 19 deal 2, 20 and up deal 3; the early
    /// returns keep the final default from applying twice.
    /// </summary>
    public void DownHP()
    {
        // Creamos la primera condición para descontar 1 de vida a la
        // primera Bala y siguientes
        if (PlayerScript.PlayerLevel >= 5f &&
            PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 1;
            return;
        }

        // La segunda condición es para descontar 2 de vida
        if (PlayerScript.PlayerLevel >= 15f &&
            PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 2;
            return;
        }

        // La tercera para descontar 3 de Vida
        if (PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 3;
            return;
        }

        // Y la cuarta es para el normal, que es 1
        actualHP -= 1;
    }

    /// <summary>
    /// Same bands as DownHP with 3, 3, 5 and 6 damage; DownHPc uses an identical table.
    /// </summary>
    public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 3;
            return;
        }
        if (PlayerScript.PlayerLevel >= 15f &&
            PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 5;
            return;
        }
        if (PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 6;
            return;
        }
        actualHP -= 3;
    }

    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 3;
            return;
        }
        if (PlayerScript.PlayerLevel >= 15f &&
            PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 5;
            return;
        }
        if (PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 6;
            return;
        }
        actualHP -= 3;
    }

    /// <summary>
    /// Same level bands with 9, 9, 12 and 15 damage, the heaviest table here.
    /// </summary>
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 9;
            return;
        }
        if (PlayerScript.PlayerLevel >= 15f &&
            PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 12;
            return;
        }
        if (PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 15;
            return;
        }
        actualHP -= 9;
    }

    /// <summary>
    /// Same level bands with 7, 7, 9 and 12 damage.
    /// </summary>
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 7;
            return;
        }
        if (PlayerScript.PlayerLevel >= 15f &&
            PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 9;
            return;
        }
        if (PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 12;
            return;
        }
        actualHP -= 7;
    }

    /// <summary>
    /// The defeat is delayed 0.1 s; further hits inside that delay do not schedule EnemyDefeat again.
    /// </summary>
    public void CheckHP()
    {
        // Declaramos que nuestro Enemigo no está muerto
        enemyDefeated = false;
        
        // Chequeamos la salud del Enemigo
        if (actualHP <= 0)
        {
            // Invocamos a la función mencionada para insertar una
            // latencia entre la Derrota del Enemigo y su desaparición
            if (!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat", .1f);
        }
    }

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so the particle and orb spawns that
    /// follow still run using this object's transforms.
    /// </summary>
    public void EnemyDefeat()
    {
        // Nuestros Enemigos se destruyen, a través de esta función.
        Destroy(gameObject);
        
        // Y creamos nuestro Efecto Mágico de Destrucción.
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position,
            EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position,
                SpawnOrbe.rotation);
        }
        // Awards a fixed 120 experience regardless of player level.
        PlayerScript.PlayerExp += 120;
    }

    /// <summary>
    /// Nothing in this class sets either flag to true, so this waits only when another script has
    /// set them.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        if (EnemyOnKnockBack)
        {
            yield return new WaitForSeconds(.5f);
            EnemyOnKnockBack = false;
        }
        if (EnemyKnockBack)
        {
            yield return new WaitForSeconds(1.5f);
            EnemyKnockBack = false;
        }
    }

    /// <summary>
    /// Fades the sprite to about 29% opacity for 1 s; overlapping hits each restore full opacity
    /// when their own timer ends.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        // Volvemos semitransparente a nuestro Enemigo
        Color ColorSprite =
            new Color(1, 1, 1, .29411765f);
        spriteRenderer.color = ColorSprite;

        // Esperamos un segundo antes de cambiar el color
        yield return new WaitForSeconds(1f);
        
        // Devolvemos el color a su estado normal
        Color NormalSprite =
            new Color(1, 1, 1, 1);
        spriteRenderer.color = NormalSprite;
    }

    /// <summary>
    /// Draws the three ranges in the editor only.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeShoot);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
