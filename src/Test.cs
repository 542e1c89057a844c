using UnityEngine;

public class Test : MonoBehaviour
{
    /// <summary>
    /// This is an instance field, so each copy sees its own value and the else branch cannot find
    /// another instance.
    /// </summary>
    public Test test;
    void Start()
    {
        //Singleton
        if(test == null)
        {
            // Every instance passes this check while the field is left unassigned, so each one
            // survives scene loads.
            test = this;
            DontDestroyOnLoad(this.gameObject); //Para que no se destruayan las mismas propiedades cada vez que hay un cambio de escena
        }
        else if (this != test)
        {
            Destroy(gameObject);
        }
    }


    void Update()
    {
        
    }
}
