using UnityEngine;

public class Test : MonoBehaviour
{
    /// <summary>
    /// This is an instance field, so each copy sees its own value; the singleton check uses the
    /// shared static field below.
    /// </summary>
    public Test test;
    private static Test instance;
    void Start()
    {
        //Singleton
        if(instance == null)
        {
            // Only the first instance passes this check, so only it survives scene loads.
            instance = this;
            test = this;
            DontDestroyOnLoad(this.gameObject); //Para que no se destruayan las mismas propiedades cada vez que hay un cambio de escena
        }
        else if (this != instance)
        {
            Destroy(gameObject);
        }
    }


    void Update()
    {
        
    }
}
