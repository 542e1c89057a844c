using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChangeBonusScript : MonoBehaviour
{
    public BoxCollider2D Colaider;



   

    void Start()
    {
		
		

    }

    // Update is called once per frame
    void Update()
    {
        
    }


    private void OnTriggerEnter2D(Collider2D col)
    {

        if (col.CompareTag("Player"))
        {
			
			// just for setting an event field, so the player doesn't do anything bad while use a savepoint or something.

			
			PlayerScript.ToEvent = 1f;
            // The scene loads after a 0.1 second delay, during which the event flag is 1.
            Invoke("ToBonusStage",0.1f) ;
			
			
			
		}





    }						
	  
	  
  


    void ToBonusStage()
    {
		
		PlayerScript.ToEvent = 0f;
        // The scene name must match a scene added to the build. The following line still runs
        // because the load finishes on a later frame.
        SceneManager.LoadScene("StageBonus");
		PlayerScript.PlayerMoveStages = 1f;





	}
}
