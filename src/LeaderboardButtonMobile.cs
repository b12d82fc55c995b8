/*
 * Wires this object's Button so each click calls PlayGamesManager.Instance.ShowLeaderboard.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardButtonMobile : MonoBehaviour {
	
	void Start () {
        GetComponent<Button>().onClick.AddListener(PlayGamesManager.Instance.ShowLeaderboard);
	}

}
