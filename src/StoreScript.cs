using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Store that spends playerScore, and for level upgrades also playerExperience. Each item is bought
/// once by moving its flag from 0 to 1.
/// </summary>
public class StoreScript : MonoBehaviour
{
    public Text CifraScore;//En la UI se muestra los puntos de los jugadores.
    public Text CifraExp; //En la UI se muestran la experiencia de los jugadores.
    public float Score;//Función interna para guardar los puntos que se tenga en los Save1,2,3 o Player según el caso.
    public float Exp; //Función interna para guardar la experiencia que se tenga en los Save1,2,3 o Player según el caso.
    public static float ButtonCooldown;//Variable para guardar coldoown de los botones, para prevenir bugeos.
    public float ButtonCooldownfloat;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The UI refreshes every frame from GameStatusScript, so purchases show up on the next
        // frame.
        Exp = GameStatusScript.playerExperience;
        Score = GameStatusScript.playerScore;
        CifraScore.text = Score.ToString();//Convierte el valor de las variables en string para mostrarlo en la UI.
        CifraExp.text = Exp.ToString();
        ButtonCooldownfloat = ButtonCooldown;
    }
    /// <summary>
    /// Every one-time purchase checks that its flag is 0 and the score is enough, so the score
    /// never goes below the price. Repeated clicks after buying do nothing.
    /// </summary>
    public void BuyRecovery()//Comprar orbe que recupera cubos rojo al derrotar a los enemigos.
    {
        if (GameStatusScript.OrbeRecoveryPurchased == 0 && GameStatusScript.playerScore >= 400)
        {
            GameStatusScript.playerScore -= 400;
            GameStatusScript.OrbeRecoveryPurchased = 1;
        }
    }
    public void BuyMunitionType()//Comprar orbe que aumenta el número de clase de munición al derrotar a los enemigos.
    {
        if (GameStatusScript.MunitionTypePurchased == 0 && GameStatusScript.playerScore >= 400)
        {
            GameStatusScript.playerScore -= 400;
            GameStatusScript.MunitionTypePurchased = 1;
        }
    }
    public void BuyMunition()//Comprar orbe que aumentan la munición al derrotar a los enemigos.
    {
        if (GameStatusScript.MunitionAmountPurchased == 0 && GameStatusScript.playerScore >= 300)
        {
            GameStatusScript.playerScore -= 300;
            GameStatusScript.MunitionAmountPurchased = 1;
        }
    }
    public void BuyOrbeExp()//Comprar orbe que da experiencia al derrotar a los enemigos.
    {
        if (GameStatusScript.OrbeEXPPurchased == 0 && GameStatusScript.playerScore >= 300)
        {
            GameStatusScript.playerScore -= 300;
            GameStatusScript.OrbeEXPPurchased = 1;
        }
    }
    public void BuyExpZone()//Comprar zona que da experiencia si el jugador permanece dentro.
    {
        if (GameStatusScript.EXPProduccionPurchased == 0 && GameStatusScript.playerScore >= 1000)
        {
            GameStatusScript.playerScore -= 1000;
            GameStatusScript.EXPProduccionPurchased = 1;
        }
    }

    public void BuyEnemySpeed()//Personajes mejorados a recibido un 50% más de velocidad en todas sus etapas.
    {
        if (GameStatusScript.EnemySpeedPurchased == 0 && GameStatusScript.playerScore >= 400)
        {
            GameStatusScript.playerScore -= 400;
            GameStatusScript.EnemySpeedPurchased = 1;
        }
    }
    public void BuyPlayerSpeed()//Personajes enemigos han recibido un 50% más de velocidad a partir de la segunda etapa.
    {
        if (GameStatusScript.PlayerSpeedPurchased == 0 && GameStatusScript.playerScore >= 400)
        {
            GameStatusScript.playerScore -= 400;
            GameStatusScript.PlayerSpeedPurchased = 1;
        }
    }
    public void BuyRecoveryZone()//Agrega una zona al mapa de etapa para poder recuperar cubos rojos.
    {
        if (GameStatusScript.RecoveryZonePurchased == 0 && GameStatusScript.playerScore >= 600)
        {
            GameStatusScript.playerScore -= 600;
            GameStatusScript.RecoveryZonePurchased = 1;
        }
    }
    public void BuyShield()//El jugador activo es rodeado por un escudo de circulo rojo, lo que le da inmunidad al jugador.
    {
        if (GameStatusScript.ShieldPurchased == 0 && GameStatusScript.playerScore >= 500)
        {
            GameStatusScript.playerScore -= 500;
            GameStatusScript.ShieldPurchased = 1;
        }
    }
    public void BuySelectEnemy2()//Desbloquea la segundo panel de varios enemigos para ir seleccionando en la primera etapa.
    {
        if (GameStatusScript.Enemy2SelectPurchased == 0 && GameStatusScript.playerScore >= 400)
        {
            GameStatusScript.playerScore -= 400;
            GameStatusScript.Enemy2SelectPurchased = 1;
        }
    }
    public void BuySelectEnemy3()//Desbloquea la tercera panel de varios enemigos para ir seleccionando en la primera etapa.
    {
        if (GameStatusScript.Enemy3SelectPurchased == 0 && GameStatusScript.playerScore >= 400)
        {
            GameStatusScript.playerScore -= 400;
            GameStatusScript.Enemy3SelectPurchased = 1;
        }
    }
    /// <summary>
    /// This sets the same Panel2Purchased flag as BuyPanelEnemies2, at 300 instead of 1400.
    /// Whichever runs first makes the other do nothing.
    /// </summary>
    public void BuyPanel2()
    {
        if (GameStatusScript.Panel2Purchased == 0 && GameStatusScript.playerScore >= 300)
        {
            GameStatusScript.playerScore -= 300;
            GameStatusScript.Panel2Purchased = 1;
        }
    }
    /// <summary>
    /// This shares the Panel3Purchased flag with BuyPanelEnemies3, at 300 instead of 1400.
    /// </summary>
    public void BuyPanel3()
    {
        if (GameStatusScript.Panel3Purchased == 0 && GameStatusScript.playerScore >= 300)
        {
            GameStatusScript.playerScore -= 300;
            GameStatusScript.Panel3Purchased = 1;
        }
    }
    /// <summary>
    /// Level costs are always 700 score, plus 325, 744, 1250 and 1844 experience for levels 1 to 4.
    /// Level 4 is the cap.
    /// </summary>
    public void BuyPlayerALevel()//Sube el nivel del personaje, siendo 1 el nivel 2, esto para mejora la experiencias que obtiene cuando de el último golpe a un enemigo.
    {
        // The four checks run in sequence within one call. ButtonCooldownVoid sets ButtonCooldown
        // to 1 before its first yield, which blocks the following checks. For example, at level 0
        // with 1400 score and 1069 experience, one click buys only level 1 and leaves 700 score
        // and 744 experience.
        if (GameStatusScript.PlayerALevelPurchased == 0 && GameStatusScript.playerScore >= 700 && GameStatusScript.playerExperience >= 325 && ButtonCooldown == 0)//El Cooldown en este caso sirve para que evitar que se compre más de una actualización al mismo tiempo.
        {
            GameStatusScript.playerScore -= 700;
            GameStatusScript.playerExperience -= 325;
            GameStatusScript.PlayerALevelPurchased = 1;
            StartCoroutine(ButtonCooldownVoid());
        }
        // This only succeeds on a later click at least 0.5 seconds after the previous level was
        // bought.
        if (GameStatusScript.PlayerALevelPurchased == 1 && GameStatusScript.playerScore >= 700 && GameStatusScript.playerExperience >= 744 && ButtonCooldown == 0)
        {
            GameStatusScript.playerScore -= 700;
            GameStatusScript.playerExperience -= 744;
            GameStatusScript.PlayerALevelPurchased = 2;
            StartCoroutine(ButtonCooldownVoid());
        }
        if (GameStatusScript.PlayerALevelPurchased == 2 && GameStatusScript.playerScore >= 700 && GameStatusScript.playerExperience >= 1250 && ButtonCooldown == 0)
        {
            GameStatusScript.playerScore -= 700;
            GameStatusScript.playerExperience -= 1250;
            GameStatusScript.PlayerALevelPurchased = 3;
            StartCoroutine(ButtonCooldownVoid());
        }
        if (GameStatusScript.PlayerALevelPurchased == 3 && GameStatusScript.playerScore >= 700 && GameStatusScript.playerExperience >= 1844 && ButtonCooldown == 0)
        {
            GameStatusScript.playerScore -= 700;
            GameStatusScript.playerExperience -= 1844;
            GameStatusScript.PlayerALevelPurchased = 4;
            StartCoroutine(ButtonCooldownVoid());
        }
    }
    /// <summary>
    /// Uses the same costs and cooldown rule as BuyPlayerALevel, applied to PlayerBLevelPurchased.
    /// </summary>
    public void BuyPlayerBLevel()//Igual al player A, solo que este en especifico al B.
    {
        if (GameStatusScript.PlayerBLevelPurchased == 0 && GameStatusScript.playerScore >= 700 && GameStatusScript.playerExperience >= 325 && ButtonCooldown == 0)
        {
            GameStatusScript.playerScore -= 700;
            GameStatusScript.playerExperience -= 325;
            GameStatusScript.PlayerBLevelPurchased = 1;
            StartCoroutine(ButtonCooldownVoid());
        }
        if (GameStatusScript.PlayerBLevelPurchased == 1 && GameStatusScript.playerScore >= 700 && GameStatusScript.playerExperience >= 744 && ButtonCooldown == 0)
        {
            GameStatusScript.playerScore -= 700;
            GameStatusScript.playerExperience -= 744;
            GameStatusScript.PlayerBLevelPurchased = 2;
            StartCoroutine(ButtonCooldownVoid());
        }
        if (GameStatusScript.PlayerBLevelPurchased == 2 && GameStatusScript.playerScore >= 700 && GameStatusScript.playerExperience >= 1250 && ButtonCooldown == 0)
        {
            GameStatusScript.playerScore -= 700;
            GameStatusScript.playerExperience -= 1250;
            GameStatusScript.PlayerBLevelPurchased = 3;
            StartCoroutine(ButtonCooldownVoid());
        }
        if (GameStatusScript.PlayerBLevelPurchased == 3 && GameStatusScript.playerScore >= 700 && GameStatusScript.playerExperience >= 1844 && ButtonCooldown == 0)
        {
            GameStatusScript.playerScore -= 700;
            GameStatusScript.playerExperience -= 1844;
            GameStatusScript.PlayerBLevelPurchased = 4;
            StartCoroutine(ButtonCooldownVoid());
        }
    }
    /// <summary>
    /// Uses the same costs and cooldown rule as BuyPlayerALevel, applied to PlayerCLevelPurchased.
    /// </summary>
    public void BuyPlayerCLevel()//Igual al player A, solo que este en especifico al C.
    {
        if (GameStatusScript.PlayerCLevelPurchased == 0 && GameStatusScript.playerScore >= 700 && GameStatusScript.playerExperience >= 325 && ButtonCooldown == 0)
        {
            GameStatusScript.playerScore -= 700;
            GameStatusScript.playerExperience -= 325;
            GameStatusScript.PlayerCLevelPurchased = 1;
            StartCoroutine(ButtonCooldownVoid());
        }
        if (GameStatusScript.PlayerCLevelPurchased == 1 && GameStatusScript.playerScore >= 700 && GameStatusScript.playerExperience >= 744 && ButtonCooldown == 0)
        {
            GameStatusScript.playerScore -= 700;
            GameStatusScript.playerExperience -= 744;
            GameStatusScript.PlayerCLevelPurchased = 2;
            StartCoroutine(ButtonCooldownVoid());
        }
        if (GameStatusScript.PlayerCLevelPurchased == 2 && GameStatusScript.playerScore >= 700 && GameStatusScript.playerExperience >= 1250 && ButtonCooldown == 0)
        {
            GameStatusScript.playerScore -= 700;
            GameStatusScript.playerExperience -= 1250;
            GameStatusScript.PlayerCLevelPurchased = 3;
            StartCoroutine(ButtonCooldownVoid());
        }
        if (GameStatusScript.PlayerCLevelPurchased == 3 && GameStatusScript.playerScore >= 700 && GameStatusScript.playerExperience >= 1844 && ButtonCooldown == 0)
        {
            GameStatusScript.playerScore -= 700;
            GameStatusScript.playerExperience -= 1844;
            GameStatusScript.PlayerCLevelPurchased = 4;
            StartCoroutine(ButtonCooldownVoid());
        }
    }
    public void BuyGalleryA()//Comprar personaje A en la galeria.
    {
        if (GameStatusScript.GalleryAPurchased == 0 && GameStatusScript.playerScore >= 1000)
        {
            GameStatusScript.playerScore -= 1000;
            GameStatusScript.GalleryAPurchased = 1;
        }
    }
    public void BuyGalleryB()//Comprar personaje B en la galeria.
    {
        if (GameStatusScript.GalleryBPurchased == 0 && GameStatusScript.playerScore >= 1400)
        {
            GameStatusScript.playerScore -= 1400;
            GameStatusScript.GalleryBPurchased = 1;
        }
    }
    public void BuyGalleryC()//Comprar personaje C en la galeria.
    {
        if (GameStatusScript.GalleryCPurchased == 0 && GameStatusScript.playerScore >= 1200)
        {
            GameStatusScript.playerScore -= 1200;
            GameStatusScript.GalleryCPurchased = 1;
        }
    }
    public void BuyGalleryStages()
    {
        if (GameStatusScript.GalleryStagesPurchased == 0 && GameStatusScript.playerScore >= 1200)
        {
            GameStatusScript.playerScore -= 1200;
            GameStatusScript.GalleryStagesPurchased = 1;
        }
    }
    /// <summary>
    /// Sets Player3Purchased, the flag that StartGameSceneScript.PlayerC requires.
    /// </summary>
    public void BuyPlayer3()//Habilitar personaje C para ser seleciconado en la selección de personaje al momento de entrar a una etapa.
    {
        if (GameStatusScript.Player3Purchased == 0 && GameStatusScript.playerScore >= 1500)
        {
            GameStatusScript.playerScore -= 1500;
            GameStatusScript.Player3Purchased = 1;
        }
    }
    /// <summary>
    /// Sets StageDPurchased, the flag that StartGameSceneScript.StageD requires. Stages E and F
    /// follow the same pattern.
    /// </summary>
    public void BuyStageD()//Desbloquear Interfaz de etapa 1.1 para empezar en clase de item 1 de la galeria.
    {
        if (GameStatusScript.StageDPurchased == 0 && GameStatusScript.playerScore >= 600)
        {
            GameStatusScript.playerScore -= 600;
            GameStatusScript.StageDPurchased = 1;
        }
    }
    public void BuyStageE()//Desbloquear Interfaz de etapa 1.2 para empezar en clase de item 2 de la galeria.
    {
        if (GameStatusScript.StageEPurchased == 0 && GameStatusScript.playerScore >= 600)
        {
            GameStatusScript.playerScore -= 600;
            GameStatusScript.StageEPurchased = 1;
        }
    }
    public void BuyStageF()//Desbloquear Interfaz de etapa 1.3 para empezar en clase de item 3 de la galeria.
    {
        if (GameStatusScript.StageFPurchased == 0 && GameStatusScript.playerScore >= 600)
        {
            GameStatusScript.playerScore -= 600;
            GameStatusScript.StageFPurchased = 1;
        }
    }
    /// <summary>
    /// This shares the Panel2Purchased flag with BuyPanel2.
    /// </summary>
    public void BuyPanelEnemies2()//Comprar el panel de enemigos 2.
    {
        if (GameStatusScript.Panel2Purchased == 0 && GameStatusScript.playerScore >= 1400)
        {
            GameStatusScript.playerScore -= 1400;
            GameStatusScript.Panel2Purchased = 1;
        }
    }
    public void BuyPanelEnemies3()//Comprar el panel de enemigos 3.
    {
        if (GameStatusScript.Panel3Purchased == 0 && GameStatusScript.playerScore >= 1400)
        {
            GameStatusScript.playerScore -= 1400;
            GameStatusScript.Panel3Purchased = 1;
        }
    }
    public void SoundPurchasedVoid()
    {

    }
    /// <summary>
    /// SaveGame stays at 1 for 0.1 seconds so a save can be taken before the scene changes, and it
    /// is reset just before loading.
    /// </summary>
    public void ContinueButton()
    {
        GameStatusScript.SaveGame = 1;
        GameStatusScript.canLoad = 1;
        Invoke("ChangeScene", 0.1f);
    }
    void ChangeScene()
    {
        GameStatusScript.SaveGame = 0;
        SceneManager.LoadScene("StartGameScene");
    }
    /// <summary>
    /// Stays set for 0.5 seconds. It is static, so it is shared by all store instances.
    /// </summary>
    public IEnumerator ButtonCooldownVoid()
    {
        ButtonCooldown = 1;
        yield return new WaitForSeconds(0.5f);
        ButtonCooldown = 0;
    }
}
