using UnityEngine;

public class FPSLimitScript: MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // This caps the frame rate at 60. It is set again every frame, so any other code that
        // changes it is overridden on the next frame.
        Application.targetFrameRate = 60;
    }

}
