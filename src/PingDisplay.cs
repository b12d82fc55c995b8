/*
 * Shows the Photon round-trip time once a second, or a dash while disconnected. In offline mode
 * the object deactivates itself and no update loop starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class PingDisplay : MonoBehaviour
{
    public Text pingText;
    private readonly string pingFormat = "{0} ms";

    private void Start() {

        if (PhotonNetwork.OfflineMode)
        {
            gameObject.SetActive(false);
            return;
        }
        StartCoroutine(UpdateDisplay());
    }

    IEnumerator UpdateDisplay()
    {
        while (true) {

            if (PhotonNetwork.IsConnected)
            {
                // RoundTripTime is in milliseconds; for example, 87 shows as "87 ms".
                pingText.text = string.Format(pingFormat,PhotonNetwork.NetworkingClient.LoadBalancingPeer.RoundTripTime);
            } else {
                pingText.text = string.Format(pingFormat,"-");
            }            
            yield return new WaitForSeconds(1);
        }
    }
    
}
