/*
 * When the player is within rangeSave of this object and holds X, the save panel opens. Opening it
 * raises PlayerScript.ToEvent and sets the static OnSavePanel, which PanelPauseScript checks to
 * block pausing. SaveButton copies the player's position into the inspector fields, sets save and
 * stage flags on GameStatusScript, and plays a sound. Continue and Exit hide the panel and clear
 * the same flags. The editor gizmo draws the save range.
 */
using UnityEngine;

using UnityEngine.UI;
public class PanelSaveScript : MonoBehaviour
{
    public GameObject PanelSave;

    Transform player;
    public float playerPos;
    public float rangeSave = 2;

    public static float playerPositionX;
    public float playerPositionXfloat;
    public static float playerPositionY;
    public float playerPositionYfloat;

    public static float OnStage;
    public float OnStagefloat;
    /// <summary>
    /// 0 means closed and 1 means open; PanelPauseScript will not pause while this is nonzero.
    /// </summary>
    public static float OnSavePanel;

    public AudioSource audioSource;
    public AudioClip soundSave;

    public static float CanLoad;
    public float CanLoadfloat;
    void Start()
    {
        OnSavePanel = 0f;
        PanelSave.SetActive(false);
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }
    void FixedUpdate()
    {
        // The distance is measured in 2D; with rangeSave at 2, a player 1.5 units away can open
        // the panel, but one 2.5 units away cannot.
        playerPos = Vector2.Distance(player.position, transform.position);
        if (playerPos <= rangeSave)
        {
            // GetKey reports the held state, so the same values are set again on every physics
            // step while X stays down.
            if (Input.GetKey("x"))
            {
                PanelSave.SetActive(true);
                PlayerScript.ToEvent = 1f;
                OnSavePanel = 1;
            }
        }
        CanLoadfloat = CanLoad;
    }
    public void SaveButton()
    {
        playerPositionXfloat = player.position.x;
        playerPositionYfloat = player.position.y;
        GameStatusScript.SaveGame = 1f;
        GameStatusScript.MoveStages = 2f;
        // Static, so it reaches other scripts; CanLoadfloat mirrors it in FixedUpdate for the
        // inspector.
        CanLoad = 1;
        GameStatusScript.canLoad = CanLoad;
        audioSource.clip = soundSave;
        audioSource.Play();
    }
    public void LoadLevelDebug()
    {
        // Checked in sequence: from stage 1, the first block sets stage 2 and the second block
        // then matches and writes the same values. Any stage other than 1 or 2 is left untouched.
        if (GameStatusScript.OnStage == 1f)
        {
            PlayerScript.PlayerMoveStages = 2f;
            GameStatusScript.OnStage = 2f;
        }
        if (GameStatusScript.OnStage == 2f)
        {
            PlayerScript.PlayerMoveStages = 2f;
            GameStatusScript.OnStage = 2f;
        }
        if (GameStatusScript.OnStage == 1f)
        {
            PlayerScript.PlayerMoveStages = 2f;
            GameStatusScript.OnStage = 2f;
        }
        if (GameStatusScript.OnStage == 1f)
        {
            PlayerScript.PlayerMoveStages = 2f;
            GameStatusScript.OnStage = 2f;
        }
        if (GameStatusScript.OnStage == 1f)
        {
            PlayerScript.PlayerMoveStages = 2f;
            GameStatusScript.OnStage = 2f;
        }
    }
    public void ContinueButton()
    {
        // Closing resets OnSavePanel, which lets PanelPauseScript pause again.
        PanelSave.SetActive(false);
        PlayerScript.ToEvent = 0f;
        OnSavePanel = 0;
    }
    public void ExitGameButton()
    {
        PanelSave.SetActive(false);
        PlayerScript.ToEvent = 0f;
        OnSavePanel = 0;
        Application.Quit();
    }
    void OnTriggerStay2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            if (Input.GetKey("x"))
            {
            }

        }

    }
    void OnDrawGizmos()
    {
        // The sphere radius is rangeSave, matching the distance check in FixedUpdate.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeSave);
    }
}
