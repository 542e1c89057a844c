using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enemy that chases the player, fires a projectile in attack range, and takes level-scaled damage
/// from five bullet tags. MaxHP is 10 here.
/// </summary>
public class Enemy05BScript : MonoBehaviour
{
    public float enemySpeed = 1f, rangeVision = 7f, rangeClose = 1f, rangeAttack = 2f, rangePersecution = 6f, MaxHP = 10f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public BoxCollider2D colaider;
    public Transform player;
    int i;
    public float playerPos;

    /// <summary>
    /// faceLeft is static, so every Enemy05BScript instance in the scene reads and writes the
    /// same value; OnRange and Attack belong to each enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange, Attack;
    
    public float actualHP; 
    
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;

    public Transform PointImpact;
    public GameObject HitParticlesPrefab;

    public GameObject ProjectilPrefab;
    public Transform SpawnProjectil;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;

    
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    void Start()
    {
        // This is a global Physics2D setting. It turns off collisions between these two layers for
        // every object, not only this enemy.
        Physics2D.IgnoreLayerCollision(9,10,true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);//Pegando a posicao x e y e movendo no vector2D
        enemyDefeated = false;//desativando a variavel pra manipularmos qnd necessario
        EnemyOnKnockBack = false;// desativando a variavel pra manipularmos qnd necessario
        Attack = false;
    }

    void FixedUpdate()//Movendo os inimigos
    {
        // The distance is measured from the Rigidbody2D position, which can differ from the
        // transform between physics steps.
        playerPos = Vector2.Distance(player.position, rb2D.position);//Guardar a distancia entre o player e o inimigo em tempo real.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 1f;
        }
        // Chasing only happens when the player is not in an event (ToEvent == 0), so the enemy
        // freezes in place during events.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && PlayerScript.ToEvent == 0)
        {
            var tentro = new Vector2(player.position.x, player.position.y); //Pegando a posição do player  
            // Time.deltaTime inside FixedUpdate returns the fixed step. With speed 1 and a 0.02
            // step, the enemy moves 0.02 units per step, or 1 unit per second.
            Vector2 tentro2 = Vector2.MoveTowards(rb2D.position, tentro, enemySpeed * Time.deltaTime); //movendo até o player  
            rb2D.MovePosition(tentro2); //Movendo o inimigo
            animator.SetBool("Move", true);
        }
        if (playerPos > rangePersecution)
        {
            animator.SetBool("Move", false);
        }
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
            animator.SetBool("Move", false);
        }
        else
        {
            enemySpeed = 1f;
        }
        // The Attack flag blocks a new shot until CanAttack clears it 3.5 seconds later.
        if (playerPos < rangeAttack && !Attack && PlayerScript.ToEvent == 0)//QUANDO O JOGADOR CHEGAR EM RANGE DE ATAQUE O INIMIGO ATACA
        {
            Attacking();
        }
        // When the player's x equals the enemy's x, neither branch runs and the facing stays as it
        // was.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
        }
        // A new coroutine starts every physics step, but only those that begin while i is 0
        // advance the cycle.
        StartCoroutine(RandomizeDrop());
    }

    void Attacking()
    {
        Attack = true;
        Instantiate(ProjectilPrefab, SpawnProjectil.position, SpawnProjectil.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(3.5f);
        Attack = false;
    }

    /// <summary>
    /// Cycles i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s. EnemyDefeat
    /// drops an orb only while i is 2, which is roughly half of each 4-second cycle.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1);
            i = 1;
            if (i == 1)
            {
                yield return new WaitForSeconds(1);
                i = 2;
                if (i == 2)
                {
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }
    void OnTriggerEnter2D(Collider2D col)
    {//ENCOSTAR NO BULLET
        if(col.tag == "Bullet")
        {
            // Hits are ignored while in knockback, giving about 1 second of invulnerability after
            // each hit.
            if(!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
                // CheckHP must run after the damage so that it sees the reduced HP.
                DownHP();
                CheckHP();
                // This runs after CheckHP, which has just reset enemyDefeated to false, so
                // knockback is set even on the killing hit.
                EnemyKnocbak();//RECUO APOS LEVAR DANO
                StartCoroutine(OutOfKnockBack());//QUENDO A ENEMYKNOCBACK FOR TRUE VAI PARA O OUT OF KNOCKBACK E VOLTA ELE AO NORMAL EM 1 SEGUNDO
                StartCoroutine(ChangeColorEnemy());//MUDANDO COR DO INIMIGO
            }
        }
        if(col.tag == "BulletB")
        {
            if(!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
                DownHPb();
                CheckHP();
                EnemyKnocbak();//RECUO APOS LEVAR DANO
                StartCoroutine(OutOfKnockBack());//QUENDO A ENEMYKNOCBACK FOR TRUE VAI PARA O OUT OF KNOCKBACK E VOLTA ELE AO NORMAL EM 1 SEGUNDO
                StartCoroutine(ChangeColorEnemy());//MUDANDO COR DO INIMIGO
            }
        }
        if(col.tag == "BulletC")
        {
            if(!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
                DownHPc();
                CheckHP();
                EnemyKnocbak();//RECUO APOS LEVAR DANO
                StartCoroutine(OutOfKnockBack());//QUENDO A ENEMYKNOCBACK FOR TRUE VAI PARA O OUT OF KNOCKBACK E VOLTA ELE AO NORMAL EM 1 SEGUNDO
                StartCoroutine(ChangeColorEnemy());//MUDANDO COR DO INIMIGO
            }
        }
        if(col.tag == "BulletD")
        {
            if(!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
                DownHPd();
                CheckHP();
                EnemyKnocbak();//RECUO APOS LEVAR DANO
                StartCoroutine(OutOfKnockBack());//QUENDO A ENEMYKNOCBACK FOR TRUE VAI PARA O OUT OF KNOCKBACK E VOLTA ELE AO NORMAL EM 1 SEGUNDO
                StartCoroutine(ChangeColorEnemy());//MUDANDO COR DO INIMIGO
            }
        }
        if(col.tag == "BulletE")
        {
            if(!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
                DownHPe();
                CheckHP();
                EnemyKnocbak();//RECUO APOS LEVAR DANO
                StartCoroutine(OutOfKnockBack());//QUENDO A ENEMYKNOCBACK FOR TRUE VAI PARA O OUT OF KNOCKBACK E VOLTA ELE AO NORMAL EM 1 SEGUNDO
                StartCoroutine(ChangeColorEnemy());//MUDANDO COR DO INIMIGO
            }
        }
        if(col.tag == "Player") 
        {// QUANDO O JOGADOR TOCAR NO INIMIGO PEGA O ESTADO DE DANO
            if(PlayerScript.OnHG == 0)
            {
                PlayerScript.cgType = 6;
            }
        }
    }
    /// <summary>
    /// Damage per tag by player level: below 5 and 5-14 share a value, then 15-19, then 20 and up.
    /// For example, at level 16, Bullet deals 2, so a 10 HP enemy needs five hits.
    /// </summary>
    public void DownHP()//DIMINUIR O HP
    {
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 1;
        }else
        if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 2;
        }else
        if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 3;
        }else
        {
            actualHP -= 1;
        }
    }
    public void DownHPb()//DIMINUIR O HP
    {
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 2;
        }else
        if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 3;
        }else
        if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 5;
        }else
        {
            actualHP -= 2;
        }
    }
    public void DownHPc()//DIMINUIR O HP
    {
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 5;
        }else
        if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 6;
        }else
        if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 7;
        }else
        {
            actualHP -= 5;
        }
    }
    public void DownHPd()//DIMINUIR O HP
    {
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 3;
        }else
        if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 5;
        }else
        if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 6;
        }else
        {
            actualHP -= 5;
        }
    }
    public void DownHPe()//DIMINUIR O HP
    {
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 8;
        }else
        if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 9;
        }else
        if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 12;
        }else
        {
            actualHP -= 8;
        }
    }
    /// <summary>
    /// The killing hit plays no damage sound. Defeat is delayed 0.1 s, and knockback blocks further
    /// hits during that time.
    /// </summary>
    public void CheckHP()//Verificando se o HP esta no Zero
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);

        }else{
            audioSource.clip = soundDamage;
            audioSource.Play();// tocando som do dano
        }
    }

    public void EnemyDefeat()// DESTROI O INIMIGO E PEGA O EXP...
    {
        // Destroy is deferred to the end of the frame, so the particles, orb and experience below
        // still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab,EnDefPartic.position,EnDefPartic.rotation);
        if(i == 2)
        {
            Instantiate(OrbePrefab,SpawnOrbe.position,SpawnOrbe.rotation);
        }
        // Each defeat adds 15 experience.
        PlayerScript.PlayerExp += 15;
    }

    //EnemyKnocbak da valor a "EnemyOnKnockBack", que zera o enemySpeed para nao andar qnd tomar dano
    void EnemyKnocbak()//Recuo dos inimigos!
    {
        if (!enemyDefeated && !EnemyOnKnockBack)
        {
            EnemyOnKnockBack = true;
        }
    }
    /// <summary>
    /// Only waits if knockback is already set, which is why it starts after EnemyKnocbak.
    /// </summary>
    IEnumerator OutOfKnockBack()//VOLTAR O KnebackOff
    {
        if(EnemyOnKnockBack)
        {
            yield return new WaitForSeconds(1);
            EnemyOnKnockBack =false;
        }
    }
    IEnumerator ChangeColorEnemy()//MUDAR A COR
    {
        // The sprite fades to partial alpha for 2 s, longer than the 1 s knockback, so a new hit
        // can arrive while it is still faded.
        Color c = new Color(1f, 1f, 1f, 0.29411766f);
        spriteRenderer.color = c;
        yield return new WaitForSeconds(2);
        Color d = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = d;
    }
    // Draw the spheres of the enemy ranges
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
