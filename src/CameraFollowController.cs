/*
 * Moves the camera on each physics step toward a point 3 units right of and 1 unit below
 * camFollow, clamped to minCamPos and maxCamPos. The static changeObjetive picks the horizontal
 * smoothing: 1 gives a one-second SmoothDamp, 0 almost none, and other values keep the last time.
 */
using UnityEngine;

public class CameraFollowController : MonoBehaviour
{
    public GameObject follow, camFollow;
    public Vector2 minCamPos, maxCamPos;
    [SerializeField] 
        private Camera cam;
    public float smoothTime;
    private Vector2 velocity;
    public static float changeObjetive;
    public float changeObjetivefloat;

    private void Awake()
    {   

    }
    void Start()
    {
        // Resets the shared flag, so a value set before this Start is lost.
        changeObjetive=0f;
    }
    void FixedUpdate()
    {
        changeObjetivefloat=changeObjetive;
        if(changeObjetive==1)
        {
            smoothTime=1f;
        }
        if (changeObjetive==0)
        {
            smoothTime=0f;
        }
        float posX = Mathf.SmoothDamp(transform.position.x , camFollow.transform.position.x + 3, ref velocity.x, smoothTime);
        // Y follows directly, with no smoothing.
        float posY = camFollow.transform.position.y - 1;
        transform.position = new Vector3(Mathf.Clamp(posX, minCamPos.x, maxCamPos.x), Mathf.Clamp(posY, minCamPos.y, maxCamPos.y ), transform.position.z);
    }
}
