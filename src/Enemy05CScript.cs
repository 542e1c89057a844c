using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Same behaviour as Enemy05BScript but tougher: MaxHP is 20, damage values are higher, and the
/// enemy gives more experience.
/// </summary>
public class Enemy05CScript : MonoBehaviour
{
    public float enemySpeed = 1f, rangeVision = 7f, rangeClose = 1f, rangeAttack = 2f, rangePersecution = 6f, MaxHP = 20f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public BoxCollider2D colaider;
    public Transform player;
    int i;
    public float playerPos;

    /// <summary>
    /// faceLeft is static and shared by all Enemy05CScript instances, separately from the
    /// Enemy05BScript one; OnRange and Attack belong to each enemy.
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
        // This global Physics2D setting disables collisions between these two layers for every
        // object.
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
        // The distance uses the Rigidbody2D position rather than the transform.
        playerPos = Vector2.Distance(player.position, rb2D.position);//Guardar a distancia entre o player e o inimigo em tempo real.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 1f;
        }
        // No chasing while the player is in an event (ToEvent != 0) or while the enemy is in
        // knockback.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && PlayerScript.ToEvent == 0)
        {
            var tentro = new Vector2(player.position.x, player.position.y); //Pegando a posição do player  
            // Time.deltaTime here equals the fixed step. At speed 1 and a 0.02 step, the enemy
            // moves 0.02 units per step.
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
        // A shot fires only when no 3.5 s cooldown is pending and the player is closer than
        // rangeAttack.
        if (playerPos < rangeAttack && !Attack && PlayerScript.ToEvent == 0)//QUANDO O JOGADOR CHEGAR EM RANGE DE ATAQUE O INIMIGO ATACA
        {
            Attacking();
        }
        // Equal x positions keep the previous facing.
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
        // Started every physics step. Only coroutines beginning while i is 0 drive the 0 -> 1 -> 2
        // -> 0 cycle.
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
    /// i reaches 2 after about 2 s and returns to 0 after 2 s more. The orb drops only if defeat
    /// happens while i is 2.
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
            // Each accepted hit starts about 1 s of knockback, during which further bullets of any
            // tag are ignored.
            if(!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
                // Damage is applied before CheckHP so the check sees the new HP.
                DownHP();
                CheckHP();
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
    /// Levels below 5 use the same value as 5-14. For example, at level 20, Bullet deals 5, so 20
    /// HP takes four hits.
    /// </summary>
    public void DownHP()//DIMINUIR O HP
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
    public void DownHPb()//DIMINUIR O HP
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
            actualHP -= 3;
        }
    }
    public void DownHPc()//DIMINUIR O HP
    {
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 6;
        }else
        if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 7;
        }else
        if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 9;
        }else
        {
            actualHP -= 6;
        }
    }
    public void DownHPd()//DIMINUIR O HP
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
    /// <summary>
    /// BulletE deals the most: 9, 12 or 15 by level band. At level 15 and above, two hits defeat a
    /// 20 HP enemy.
    /// </summary>
    public void DownHPe()//DIMINUIR O HP
    {
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 9;
        }else
        if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 12;
        }else
        if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 15;
        }else
        {
            actualHP -= 9;
        }
    }
    /// <summary>
    /// Resets enemyDefeated to false before checking, so the knockback that follows is always
    /// applied. Defeat runs 0.1 s later.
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
        // Destruction is deferred to the end of the frame, so the lines below still execute.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab,EnDefPartic.position,EnDefPartic.rotation);
        if(i == 2)
        {
            Instantiate(OrbePrefab,SpawnOrbe.position,SpawnOrbe.rotation);
        }
        // Each defeat adds 35 experience.
        PlayerScript.PlayerExp += 35;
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
    /// Waits only when knockback is active at start, which it is because EnemyKnocbak runs first.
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
        // The fade lasts 2 s, outlasting the 1 s knockback, so overlapping fades can restore full
        // alpha early.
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
