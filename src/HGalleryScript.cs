/*
 * Drives a gallery screen that shows one of three backgrounds chosen by index i, changed through
 * NextImage and PrevImage. Each FixedUpdate redraws the background, clamps i to 0..2 and sets four
 * check icons from the Gallery purchase flags in GameStatusScript. Start plays a melody and hides
 * the icons until the first update.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HGalleryScript : MonoBehaviour
{
    /// <summary>
    /// Index of the shown background. The buttons change it freely, and FixedUpdate clamps it back
    /// into 0..2 only after ImageController has run.
    /// </summary>
    public int i;
    public GameObject BG00;
    public GameObject BG01;
    public GameObject BG02;
    public GameObject BG03;
    public AudioSource audioSource;
    public AudioClip MelodySoundV2;
    public GameObject CheckIconoA;
    public GameObject CheckIconoB;
    public GameObject CheckIconoC;
    public GameObject CheckIconoD;

    // Start is called before the first frame update
    void Start()
    {
        // All three start hidden; the first FixedUpdate turns on the one matching i.
        BG00.SetActive(false);
        BG01.SetActive(false);
        BG02.SetActive(false);
        audioSource.clip = MelodySoundV2;
        audioSource.Play();
        
        
        DeactiveCheckIcon();
    }

    void FixedUpdate()
    {
        ShowCheckIcon();
        ImageController();
        // Clamp after drawing: with i at 2, NextImage makes it 3. In the next step ImageController
        // matches no branch, so the current background stays, and i is then set back to 2.
        if (i <= 0)
        {
            i = 0;
        }

        if(i >= 2)
        {
            i = 2;
        }
    }
    public void ExitGame()
    {
        Application.Quit ();

    }
    public void NextImage()
    {
        i++;
    }
    public void PrevImage()
    {
        i--;
    }

    /// <summary>
    /// Exactly one background is active for i equal to 0, 1 or 2; any other value changes nothing.
    /// </summary>
    public void ImageController()
    {
        if (i == 0)
        {
            BG00.SetActive(true);
            BG01.SetActive(false);
            BG02.SetActive(false);
        }

        if(i == 1)
        {
            BG01.SetActive(true);
            BG00.SetActive(false);
            BG02.SetActive(false);
        }

        if(i == 2)
        {
            BG02.SetActive(true);
            BG00.SetActive(false);
            BG01.SetActive(false);
        }


        
    }

    public void DeactiveCheckIcon()
    {
        CheckIconoA.SetActive(false);
        CheckIconoB.SetActive(false);
        CheckIconoC.SetActive(false);
        CheckIconoD.SetActive(false);
    }

    /// <summary>
    /// Each icon follows its flag every step. A flag of exactly 1 shows the icon, exactly 0 hides
    /// it, and any other value leaves it as it was.
    /// </summary>
    public void ShowCheckIcon()
    {
        if(GameStatusScript.GalleryAPurchased == 1)
        {
            CheckIconoA.SetActive(true);
        }
        if(GameStatusScript.GalleryAPurchased == 0)
        {
            CheckIconoA.SetActive(false);
        }
        

        if(GameStatusScript.GalleryBPurchased == 1)
        {
            CheckIconoB.SetActive(true);
        }
        if(GameStatusScript.GalleryBPurchased == 0)
        {
            CheckIconoB.SetActive(false);
        }
        

        if(GameStatusScript.GalleryCPurchased == 1)
        {
            CheckIconoC.SetActive(true);
        }
        if(GameStatusScript.GalleryCPurchased == 0)
        {
            CheckIconoC.SetActive(false);
        }
        

        if(GameStatusScript.GalleryStagesPurchased == 1)
        {
            CheckIconoD.SetActive(true);
        }
        if(GameStatusScript.GalleryStagesPurchased == 0)
        {
            CheckIconoD.SetActive(false);
        }
        

    }
}
