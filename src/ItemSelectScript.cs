/*
 * Runs an item loadout screen. On each physics step it shows the buy entry for every item whose
 * purchase flag in GameStatusScript equals one. Its public Choose methods fill up to five numbered
 * slots. The counter i is the shared slot index: Start zeroes it, hides all markers and placed
 * objects and clears the selection flags, and each successful pick advances it before placing the
 * item's object. Choices are written as static floats on GameStatusScript, and StartGame reads the
 * stage and character values from there to decide which scene to load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ItemSelectScript : MonoBehaviour
{
    //BuyItems
    public GameObject ItemA;
    /// <summary>
    /// Entries whose visibility ShowItem sets from the matching purchase flag on every physics
    /// step, so activating them elsewhere lasts at most one step.
    /// </summary>
    public GameObject ItemB;
    public GameObject ItemC;
    public GameObject ItemD;
    public GameObject ItemE;
    public GameObject ItemF;
    public GameObject ItemG;
    public GameObject ItemH;
    public GameObject ItemI;

    //SelectedItems
    public GameObject ItemASelected;
    /// <summary>
    /// Markers turned on by a pick. Their active state is what the Choose methods check, once all
    /// slots are full, before clearing a selection flag.
    /// </summary>
    public GameObject ItemBSelected;
    public GameObject ItemCSelected;
    public GameObject ItemDSelected;
    public GameObject ItemESelected;
    public GameObject ItemFSelected;
    public GameObject ItemGSelected;
    public GameObject ItemHSelected;
    public GameObject ItemISelected;

    //ObjectItems
    public GameObject ItemAPrefab;
    /// <summary>
    /// Objects moved to a slot position when their item is picked. Each item has one object, so it
    /// shows only at its most recent slot.
    /// </summary>
    public GameObject ItemBPrefab;
    public GameObject ItemCPrefab;
    public GameObject ItemDPrefab;
    public GameObject ItemEPrefab;
    public GameObject ItemFPrefab;
    public GameObject ItemGPrefab;
    public GameObject ItemHPrefab;
    public GameObject ItemIPrefab;

    //ObjectPlace
    public Transform ObjectA;
    public Transform ObjectB;
    public Transform ObjectC;
    public Transform ObjectD;
    public Transform ObjectE;
    /// <summary>
    /// Read at the index i has after it is incremented, so picks land on entries 1 through 5 and
    /// entry 0 is never read. The fifth pick reads entry 5, so the array needs at least six
    /// entries.
    /// </summary>
    public Transform[] Object;

    /// <summary>
    /// Number of picks made so far and index of the last slot filled: 0 means none, 5 means every
    /// slot is used and further picks take the else branch.
    /// </summary>
    public int i;

    /// <summary>
    /// Hiding markers and objects and zeroing the flags together means a new visit to this screen
    /// starts with no item shown as chosen and none recorded as chosen.
    /// </summary>
    void Start()
    {
        i = 0;
        DeactiveItems();
        DeactivePrefabs();
        RestartFloats();
    }

    void FixedUpdate()
    {
        ShowItem();

        // Holds the counter at 5 if it is ever set higher, since it is public. The Choose methods
        // treat any value of 5 or more as full.
        if(i >= 5)
        {
            i = 5;
        }
    }

    /// <summary>
    /// These flags are static, so without this reset, choices from an earlier visit to this screen
    /// would still read as selected.
    /// </summary>
    void RestartFloats()
    {
        GameStatusScript.ItemASelected = 0f;
        GameStatusScript.ItemBSelected = 0f;
        GameStatusScript.ItemCSelected = 0f;
        GameStatusScript.ItemDSelected = 0f;
        GameStatusScript.ItemESelected = 0f;
        GameStatusScript.ItemFSelected = 0f;
        GameStatusScript.ItemGSelected = 0f;
        GameStatusScript.ItemHSelected = 0f;
        GameStatusScript.ItemISelected = 0f;
    }

    /// <summary>
    /// Polls the purchase flags instead of reacting to changes, so a purchase made while this
    /// screen is open shows on the next physics step. Every entry is explicitly turned on or off
    /// each time.
    /// </summary>
    void ShowItem()
    {
        // Only this flag is compared with a float literal; the rest compare with the integer 1.
        // Either way, only a value of exactly one shows the entry.
        if (GameStatusScript.OrbeRecoveryPurchased == 1f)
        {
            ItemA.SetActive(true);
        }
        else
        {
            ItemA.SetActive(false);
        }

        if (GameStatusScript.MunitionTypePurchased == 1)
        {
            ItemB.SetActive(true);
        }
        else
        {
            ItemB.SetActive(false);
        }

        if (GameStatusScript.MunitionAmountPurchased == 1)
        {
            ItemC.SetActive(true);
        }
        else
        {
            ItemC.SetActive(false);
        }

        if (GameStatusScript.OrbeEXPPurchased == 1)
        {
            ItemD.SetActive(true);
        }
        else
        {
            ItemD.SetActive(false);
        }

        if (GameStatusScript.EXPProduccionPurchased == 1)
        {
            ItemE.SetActive(true);
        }
        else
        {
            ItemE.SetActive(false);
        }

        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            ItemF.SetActive(true);
        }
        else
        {
            ItemF.SetActive(false);
        }

        if (GameStatusScript.PlayerSpeedPurchased == 1)
        {
            ItemG.SetActive(true);
        }
        else
        {
            ItemG.SetActive(false);
        }

        if (GameStatusScript.RecoveryZonePurchased == 1)
        {
            ItemH.SetActive(true);
        }
        else
        {
            ItemH.SetActive(false);
        }

        if (GameStatusScript.ShieldPurchased == 1)
        {
            ItemI.SetActive(true);
        }
        else
        {
            ItemI.SetActive(false);
        }
    }

    /// <summary>
    /// Picking places the item's object at the next slot and marks it as chosen. Once five picks
    /// are made, a further pick does nothing visible, and it clears this item's flag only when the
    /// item is not already shown as chosen. Nothing stops
    /// the same item from being picked twice, and each extra pick uses up a slot and moves the
    /// object to the new slot.
    /// </summary>
    public void ChooseItemA()
    {
        // Trace: with i at 2, this pick raises it to 3, places the object at Object[3] and sets
        // the flag to 1. With i at 5, nothing is placed.
        if(i < 5)
        {
            i = i + 1;
            ItemASelected.SetActive(true);
            ItemAPrefab.SetActive(true);
            ItemAPrefab.transform.position = Object[i].position;
            GameStatusScript.ItemASelected = 1f;
        }
        else
        {
            // The flag is reset only when no earlier pick of this item is shown, so a marker and
            // placed object that stay active always match a recorded pick.
            if (!ItemASelected.activeSelf)
                GameStatusScript.ItemASelected = 0;
        }
    }

    /// <summary>
    /// Same slot logic as ChooseItemA, using B's marker, object and flag.
    /// </summary>
    public void ChooseItemB()
    {
        if (i < 5)
        {
            i = i + 1;
            ItemBSelected.SetActive(true);
            ItemBPrefab.SetActive(true);
            ItemBPrefab.transform.position = Object[i].position;
            GameStatusScript.ItemBSelected = 1f;
        }
        else
        {
            if (!ItemBSelected.activeSelf)
                GameStatusScript.ItemBSelected = 0;
        }
    }

    /// <summary>
    /// Same slot logic as ChooseItemA, applied to item C's fields.
    /// </summary>
    public void ChooseItemC()
    {
        if (i < 5)
        {
            i = i + 1;
            ItemCSelected.SetActive(true);
            ItemCPrefab.SetActive(true);
            ItemCPrefab.transform.position = Object[i].position;
            GameStatusScript.ItemCSelected = 1f;
        }
        else
        {
            if (!ItemCSelected.activeSelf)
                GameStatusScript.ItemCSelected = 0;
        }
    }

    /// <summary>
    /// Same slot logic as ChooseItemA, applied to item D's fields.
    /// </summary>
    public void ChooseItemD()
    {
        if (i < 5)
        {
            i = i + 1;
            ItemDSelected.SetActive(true);
            ItemDPrefab.SetActive(true);
            ItemDPrefab.transform.position = Object[i].position;
            GameStatusScript.ItemDSelected = 1f;
        }
        else
        {
            if (!ItemDSelected.activeSelf)
                GameStatusScript.ItemDSelected = 0;
        }
    }

    /// <summary>
    /// Same slot logic as ChooseItemA, applied to item E's fields.
    /// </summary>
    public void ChooseItemE()
    {
        if (i < 5)
        {
            i = i + 1;
            ItemESelected.SetActive(true);
            ItemEPrefab.SetActive(true);
            ItemEPrefab.transform.position = Object[i].position;
            GameStatusScript.ItemESelected = 1f;
        }
        else
        {
            if (!ItemESelected.activeSelf)
                GameStatusScript.ItemESelected = 0;
        }
    }

    /// <summary>
    /// Same slot logic as ChooseItemA, applied to item F's fields.
    /// </summary>
    public void ChooseItemF()
    {
        if (i < 5)
        {
            i = i + 1;
            ItemFSelected.SetActive(true);
            ItemFPrefab.SetActive(true);
            ItemFPrefab.transform.position = Object[i].position;
            GameStatusScript.ItemFSelected = 1f;
        }
        else
        {
            if (!ItemFSelected.activeSelf)
                GameStatusScript.ItemFSelected = 0;
        }
    }

    /// <summary>
    /// Same slot logic as ChooseItemA, applied to item G's fields.
    /// </summary>
    public void ChooseItemG()
    {
        if (i < 5)
        {
            i = i + 1;
            ItemGSelected.SetActive(true);
            ItemGPrefab.SetActive(true);
            ItemGPrefab.transform.position = Object[i].position;
            GameStatusScript.ItemGSelected = 1f;
        }
        else
        {
            if (!ItemGSelected.activeSelf)
                GameStatusScript.ItemGSelected = 0;
        }
    }

    /// <summary>
    /// Same slot logic as ChooseItemA, applied to item H's fields.
    /// </summary>
    public void ChooseItemH()
    {
        if (i < 5)
        {
            i = i + 1;
            ItemHSelected.SetActive(true);
            ItemHPrefab.SetActive(true);
            ItemHPrefab.transform.position = Object[i].position;
            GameStatusScript.ItemHSelected = 1f;
        }
        else
        {
            if (!ItemHSelected.activeSelf)
                GameStatusScript.ItemHSelected = 0;
        }
    }

    /// <summary>
    /// Same slot logic as ChooseItemA, applied to item I's fields.
    /// </summary>
    public void ChooseItemI()
    {
        if (i < 5)
        {
            i = i + 1;
            ItemISelected.SetActive(true);
            ItemIPrefab.SetActive(true);
            ItemIPrefab.transform.position = Object[i].position;
            GameStatusScript.ItemISelected = 1f;
        }
        else
        {
            if (!ItemISelected.activeSelf)
                GameStatusScript.ItemISelected = 0;
        }
    }

    /// <summary>
    /// Hides only the markers. It leaves i and the flags unchanged, so calling it alone after picks
    /// lets the full-slot branch of the Choose methods clear flags.
    /// </summary>
    public void DeactiveItems()
    {
        ItemASelected.SetActive(false);
        ItemBSelected.SetActive(false);
        ItemCSelected.SetActive(false);
        ItemDSelected.SetActive(false);
        ItemESelected.SetActive(false);
        ItemFSelected.SetActive(false);
        ItemGSelected.SetActive(false);
        ItemHSelected.SetActive(false);
        ItemISelected.SetActive(false);
    }

    /// <summary>
    /// Hides the placed objects without touching i, the markers or the flags, so slots already
    /// counted stay used.
    /// </summary>
    public void DeactivePrefabs()
    {
        ItemAPrefab.SetActive(false);
        ItemBPrefab.SetActive(false);
        ItemCPrefab.SetActive(false);
        ItemDPrefab.SetActive(false);
        ItemEPrefab.SetActive(false);
        ItemFPrefab.SetActive(false);
        ItemGPrefab.SetActive(false);
        ItemHPrefab.SetActive(false);
        ItemIPrefab.SetActive(false);
    }

    /// <summary>
    /// Picks the scene from two static values: StageSelected from 1 to 6 chooses the scene family
    /// and PlayerSelected from 1 to 3 chooses its variant. Any other value of either loads nothing
    /// and leaves this screen open.
    /// </summary>
    public void StartGame()
    {
        // Trace: StageSelected 4 and PlayerSelected 2 skip this block, then match the fourth block
        // and load StageBV32. The stage checks are separate ifs, but one value can match only one
        // of them.
        if (GameStatusScript.StageSelected == 1f)
        {
            if (GameStatusScript.PlayerSelected == 1f)
                SceneManager.LoadScene("StageA1");

            else if (GameStatusScript.PlayerSelected == 2f)
                SceneManager.LoadScene("StageA2");

            else if (GameStatusScript.PlayerSelected == 3f)
                SceneManager.LoadScene("StageA3");
        }

        if (GameStatusScript.StageSelected == 2f)
        { 
            // Within a stage the character checks are chained with else, so at most one scene is
            // requested per block.
            if (GameStatusScript.PlayerSelected == 1f)            
                SceneManager.LoadScene("StageBonus1");

            else if (GameStatusScript.PlayerSelected == 2f)
                SceneManager.LoadScene("StageBonus2");

            else if (GameStatusScript.PlayerSelected == 3f)
                SceneManager.LoadScene("StageBonus3");
        }

        if (GameStatusScript.StageSelected == 3f)
        {
            if (GameStatusScript.PlayerSelected == 1f)
                SceneManager.LoadScene("StageBonusPassage1");

            else if (GameStatusScript.PlayerSelected == 2f)
                SceneManager.LoadScene("StageBonusPassage2");

            else if (GameStatusScript.PlayerSelected == 3f)
                SceneManager.LoadScene("StageBonusPassage3");
        }

        if (GameStatusScript.StageSelected == 4f)
        {
            if (GameStatusScript.PlayerSelected == 1f)
                SceneManager.LoadScene("StageBV31");

            else if (GameStatusScript.PlayerSelected == 2f)
                SceneManager.LoadScene("StageBV32");

            else if (GameStatusScript.PlayerSelected == 3f)
                SceneManager.LoadScene("StageBV33");
        }

        // A stage value of 5 maps to the scene family ending in D, with the character number as
        // the suffix.
        if (GameStatusScript.StageSelected == 5f)
        {
            if (GameStatusScript.PlayerSelected == 1f)
                SceneManager.LoadScene("StageD1");

            else if (GameStatusScript.PlayerSelected == 2f)
                SceneManager.LoadScene("StageD2");

            else if (GameStatusScript.PlayerSelected == 3f)
                SceneManager.LoadScene("StageD3");
        }

        // The final stage value handled. A StageSelected of 7 or more falls through every block,
        // so no scene is loaded.
        if (GameStatusScript.StageSelected == 6f)
        {
            if (GameStatusScript.PlayerSelected == 1f)
                SceneManager.LoadScene("StageBeach1");

            else if (GameStatusScript.PlayerSelected == 2f)
                SceneManager.LoadScene("StageBeach2");

            else if (GameStatusScript.PlayerSelected == 3f)
                SceneManager.LoadScene("StageBeach3");
        }
    }
}
