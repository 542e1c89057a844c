using UnityEngine;

/// <summary>
/// Trigger that spawns one E016 prefab when the player comes within rangeClose, then removes
/// itself.
/// </summary>
public class E016ASpawnScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public float playerPos;
    public float CanSpawn;
    public float rangeClose = 3;

    public Transform SpawnE016;
    public GameObject E016Prefab;

    void Start()
    {
        rb2D = GetComponent<Rigidbody2D>();                                 //COMPOSICION DE RIGIDBODY2D DEL ENEMIGO


        player = GameObject.FindGameObjectWithTag("Player").transform;      //REFERENCIA AL JUGADOR PARA MEDIR SU DISTANCIA AL SPAWN

        CanSpawn = 0f;
    }

    void FixedUpdate()
    {

        playerPos = Vector2.Distance(player.position, transform.position);       //VARIABLE QUE CALCULA LA DISTANCIA DEL JUGADOR A TRAVEZ UN VECTOR 2
                                                                            //PARA COMPROBAR LA DISTANCIA ENTRE EL SPAWN Y EL JUGADOR

        if ((playerPos < rangeClose) && (PlayerScript.ToEvent == 0f) && (CanSpawn == 0))                                          //SI LA POSICION DEL JUGADOR SEA MENOR AL RANGO DEL SPAWN
        {                                                                   // Y EL TOEVENT ES IGUAL A 0 SE CREA EL ENEMIGO
            Instantiate(E016Prefab, SpawnE016.position, SpawnE016.rotation);
            CanSpawn = 1f;
            // Delayed destroy, so FixedUpdate may run a few more steps; the CanSpawn check keeps
            // those from spawning again.
            Destroy(gameObject, 0.1f);
        }                                                                   // SI LA POSICION DEL JUGADOR SEA MAYOR AL RANGO DEL SPAWN
        // Resetting CanSpawn only happens if the player leaves within those 0.1 seconds, which
        // could allow one more spawn.
        if(playerPos > rangeClose)                                          // CanSpawn PASARA A SER 0
        {
            CanSpawn = 0;
        }
    }
    private void OnDrawGizmos()
    {
        //----------------------OBJETOS--------------------------
        Gizmos.color = Color.green;                                         //-> (VERDE)
        Gizmos.DrawWireSphere(transform.position, rangeClose);              //-> RANGO DEL SPAWN
    }
}
