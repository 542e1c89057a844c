using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChangeStageBonusAScript : MonoBehaviour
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
            Invoke("ToBonusStageA",0.1f) ;
			
			
			
		}





    }						
	  
	  
  


    void ToBonusStageA()
    {
		
		PlayerScript.ToEvent = 0f;
        // The scene name must match a scene added to the build, or the load fails.
        SceneManager.LoadScene("StageBonusA");
		





	}
}
