/*
 * Drives a minimap camera and its panel through the shared static ReadMap. Pressing m while
 * ReadMap is 0 shows the panel with an open sound and sets it to 1. Pressing v while it is 1 hides
 * the panel after 0.2 seconds with a close sound and resets it to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraMiniMapScript : MonoBehaviour
{
    public Transform follow;
    [SerializeField] 
        private Camera cam;
    public Vector2 minCamPos, maxCamPos;
    public float smoothTime;
    public GameObject miniMap;
    private Vector2 velocity;
    public static float ReadMap;
    public float ReadMapfloat;
    public AudioSource audioSource;
    public AudioClip soundOpen;
    public AudioClip soundClose;

    void Start()
    {
        miniMap.SetActive(false);
        ReadMap=0f;
    }
    void Update()
    {
        float posX = Mathf.SmoothDamp(transform.position.x , follow.position.x + 6, ref velocity.x, smoothTime);
        float posY = follow.position.y - 1;
        transform.position = new Vector3(Mathf.Clamp(posX, minCamPos.x, maxCamPos.x), Mathf.Clamp(posY, minCamPos.y, maxCamPos.y ), transform.position.z);
        ReadMapfloat=ReadMap;
        if(Input.GetKey("m") && ReadMap==0)
        {
            miniMap.SetActive(true);
            audioSource.clip=soundOpen;
            audioSource.Play();
            ReadMap=1;
        }
        if(Input.GetKey("v") && ReadMap==1)
        {
            StartCoroutine (MapReaded());
        }
    }
    void LateUpdate () {
        // LateUpdate runs after Update, so this puts the camera on follow's x and y each frame and
        // replaces the clamped position set in Update.
        Vector2 NewPosition = follow.position;
        transform.position = NewPosition;
        // Assigning a Vector2 sets z to 0, so z ends at -10 on every frame.
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 10);
    }
    void MapCooldown()
    {
        ReadMap=1;
    }
    IEnumerator MapReaded()
    {
        yield return new WaitForSeconds(0.2f);
        miniMap.SetActive(false);
        audioSource.clip=soundClose;
        audioSource.Play();
        ReadMap=0;
    }
}
