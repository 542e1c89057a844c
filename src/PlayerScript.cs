/*
 * Holds the player's score, experience and level in static fields shared by every instance, and
 * keeps them in step with GameStatusScript. Start either zeroes score and experience for a new
 * game or copies them in from GameStatusScript. Each physics step then copies several statics into
 * instance fields, takes the level from whichever character script is selected, and writes score,
 * experience and level back to GameStatusScript.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
    public static float ToEvent;
    public float ToEventfloat;

    public static float Score;
    public float Scorefloat;

    public static float PlayerExp;
    public float PlayerExpfloat;

    public static float PlayerLevel;
    public float PlayerLevelfloat;
    public float SumaExperience = 20f; 

    public static float OnHG;
    public float OnHGfloat;
    public static float LevelPoints;
    public float LevelPointsfloat;
    public static float LevelExp;
    public float LevelExpfloat;
    public static float Loaded;
    public float Loadedfloat;
    public float PlayerAttack, PlayerDefense;
    private float PlayerActualLevel;
    public static float boxArmor;
    public float boxArmorfloat;
    public static float PlayerArmorStatus;
    public float PlayerArmorStatusfloat;
    public static float DamageType;
    public float DamageTypeFloat;
    public static float Recovering;
    public float Recoveringfloat;
    public float NextLevel;
    public Vector2 playerPosition;
    public Vector2 playerMoving;
    public static float playerDirectional;
    public float playerDirectionalfloat;
    public static float canHG;
    public float canHGfloat;
    public static float cgType;
    public float cgTypefloat;
    public static float PlayerMoveStages;
    public float PlayerMoveStagesfloat;
    public static float ClearLevel;
    public float ClearLevelfloat;
    public static float OrbesPoints;
    public float OrbesPointsfloat;
    
    public static bool OnStore, Defeated, ClearedLevel;

    // Start is called before the first frame update
    void Start()
    {
        // Only a value of exactly 1 counts as a new game; any other value restores score and
        // experience instead. Level is not reset here because FixedUpdate reads it from the
        // character script.
        if (GameStatusScript.NewGame == 1)
        {
            PlayerExp = 0;
            Score = 0;
        }
        else
        {
            LoadedDataVoid();
        }
    }

    void FixedUpdate() 
    {
        // These copies are taken before PlayerLevel is refreshed below, so PlayerLevelfloat shows
        // the level from the previous physics step.
        Scorefloat = Score;
        PlayerExpfloat = PlayerExp;
        PlayerLevelfloat = PlayerLevel;
        OnHGfloat = OnHG;

        // If the selection is outside 1 to 3, none of these branches runs and PlayerLevel keeps
        // its last value.
        if (GameStatusScript.PlayerSelected == 1)
        {
            PlayerLevel = PlayerAScript.PlayerLevel;
        }
        if (GameStatusScript.PlayerSelected == 2)
        {
            PlayerLevel = PlayerBScript.PlayerLevel;
        }
        if (GameStatusScript.PlayerSelected  == 3)
        {
            PlayerLevel = PlayerCScript.PlayerLevel;
        }

        // Runs after the level refresh, so GameStatusScript receives this step's level.
        GameStatusScriptPassFloats();
    }

    void GameStatusScriptPassFloats()
    {
        GameStatusScript.playerScore = Score;
        GameStatusScript.playerExperience = PlayerExp;
        GameStatusScript.playerLevel = PlayerLevel;
    }
    void LoadedDataVoid()
    {
        Score = GameStatusScript.playerScore;
        PlayerExp = GameStatusScript.playerExperience;
        
    }
}
