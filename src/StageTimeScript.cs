using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Stage countdown that starts at 5 minutes and goes to HGalleryScene when time runs out or when no
/// enemies remain.
/// </summary>
public class StageTimeScript : MonoBehaviour
{
    public Text TimeStage, //Variable para mostrar en la UI
    TimeMinutesStage, //Variable para mostrar en la UI
    TimeSecondsStage; //Variable para mostrar en la UI
    public float TimeStagefloat;//Variable para guardar valor de las variables.
    public float TimeMinutesStagefloat;//Variable para guardar valor de las variables.
    public float TimeSecondsStagefloat;//Variable para guardar valor de las variables.
    public float TimeSecondsfloat;//Variable para guardar valor de las variables.
    public static float CanCifra; //Evitar que el juego se vuelva loco restando.
    public float CanCifrafloat;//Variable para guardar valor de las variables.
    public static float RetryStage;//Si es igual a 1, reinicia el tiempo.
    public float RetryStagefloat;//Variable para guardar valor de las variables.
    public static float NoEnemiesOnField;
    public float NoEnemiesOnFieldfloat;
    public static bool NoEnemiesOnFieldBool;
    private bool levelCleared;

    // Use this for initialization
    void Start()
    {
        RetryStage = 0;
        CanCifra = 0;
        TimeMinutesStagefloat = 5;
        // Seconds start at 60, so the first tick shows 5:59.
        TimeSecondsStagefloat = 60;
        NoEnemiesOnFieldBool = false;

    }
    void FixedUpdate()
    {
        NoEnemiesOnFieldfloat = NoEnemiesOnField;
        RetryStagefloat = RetryStage;
        // The clock freezes while a retry is pending or once the field is empty.
        if (RetryStage == 0 && !NoEnemiesOnFieldBool)
        {
            CanCifrafloat = CanCifra;
            TimeSecondsfloat += 1 * Time.deltaTime; //Segundos en formato float
            // CanCifra gates the display seconds to one decrement per second. SecondsVoid sets it
            // to 1 before its first yield, so the next tick is already blocked.
            if (TimeSecondsStagefloat > 0 && CanCifra == 0)
            {
                TimeSecondsStagefloat = TimeSecondsStagefloat - 1;
                StartCoroutine(SecondsVoid());
            }
            // Minutes are counted on a separate real-time accumulator. For example, 60 seconds of
            // deltaTime removes one minute, independently of the displayed seconds.
            if (TimeSecondsfloat >= 60)
            {
                TimeMinutesStagefloat = TimeMinutesStagefloat - 1;
                TimeSecondsfloat = 0;
            }
            // Wraps the display from 0 to 59 while minutes remain.
            if (TimeSecondsStagefloat <= 0 && TimeMinutesStagefloat > 0)
            {
                TimeSecondsStagefloat = 59;
            }
            if (TimeMinutesStagefloat <= 0 && TimeSecondsStagefloat <= 0)
            {
                TimeMinutesStagefloat = TimeMinutesStagefloat - 0;//El 1 se une con el 0, por eso queda de esta forma.
                TimeMinutesStagefloat = 0;
                TimeSecondsStagefloat = TimeSecondsStagefloat - 0;
                TimeSecondsStagefloat = 0;
                ClearLevel();//Te llevara al HGallery una vez que haya terminado el tiempo.
            }
            if (TimeMinutesStagefloat <= 0)
            {
                TimeMinutesStagefloat = 0;
            }
            TimeMinutesStage.text = (TimeMinutesStagefloat).ToString(); //Se convierte en valor en string para mostrar en la interfaz.
            TimeSecondsStage.text = (TimeSecondsStagefloat).ToString();
        }
        // Enemy code must set NoEnemiesOnField to a nonzero value before the first tick, or the
        // stage clears at once.
        if (NoEnemiesOnField == 0)
        {
            NoEnemiesOnFieldBool = true;
        }
        if (NoEnemiesOnFieldBool)
        {
            TimeMinutesStagefloat = TimeMinutesStagefloat - 0;
            TimeMinutesStagefloat = 0;
            TimeSecondsStagefloat = TimeSecondsStagefloat - 0;
            TimeSecondsStagefloat = 0;
            NoEnemiesOnField = 0;
            ClearLevel();
        }
    }
    /// <summary>
    /// Sets the clear transition flag for 0.1 seconds, sends every player script to the event, and
    /// loads the gallery 1.5 seconds later.
    /// </summary>
    void ClearLevel()
    {
        if (levelCleared) return;
        levelCleared = true;
        TransitionScript.ClearLevel = 1;
        PlayerAScript.ToEvent = 1;
        PlayerBScript.ToEvent = 1;
        PlayerCScript.ToEvent = 1;
        Invoke("TransitionClear", 0.1f);
        Invoke("LoadSceneVoid", 1.5f);
        NoEnemiesOnFieldBool = false;

    }
    void TransitionClear()
    {
        TransitionScript.ClearLevel = 0;
    }
    void LoadSceneVoid()
    {
        SceneManager.LoadScene("HGalleryScene");
    }
    private IEnumerator SecondsVoid()
    {
        CanCifra = 1;
        yield return new WaitForSeconds(1f);
        CanCifra = 0;
    }
}
