/*
 * Turns taps into purchase attempts: every touch that begins this frame casts a ray from the main
 * camera. An object hit on the item layer that carries the Item tag is asked to sell to the local
 * player.
 */
using UnityEngine;
using Photon.Pun;

public class CameraTouch : MonoBehaviour
{
    int layerMask;
    Camera cam;
    int localPlayerId;

    void Awake()
    {
        layerMask = LayerMask.GetMask(new[] { "ItemPartida" });
        cam = Camera.main;
    }

    void Start()
    {
        // Ids are zero-based: offline the single player is 0, and online actor number 1 becomes 0,
        // 2 becomes 1.
        if (PhotonNetwork.OfflineMode)
            localPlayerId = 0;
        else
            localPlayerId = PhotonNetwork.LocalPlayer.ActorNumber - 1;
    }
    
    void Update()
    {
        if (GameManager.jogoPausado) return;

        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                Ray raio = cam.ScreenPointToRay(Input.GetTouch(i).position);
                RaycastHit hit;

                if (Physics.Raycast(raio, out hit, 100, layerMask))
                {
                    if (hit.transform.gameObject.CompareTag("Item"))
                    {
                        hit.transform.GetComponent<ItemPartida>().TentarComprar(localPlayerId);
                    }
                }

            }
        }
    }
}
