/*
 * Opens a fixed external web page through Application.OpenURL.
 */
using UnityEngine;

public class Link : MonoBehaviour {

	public void OpenFacebook() {
		Application.OpenURL("https://www.facebook.com/NormerioStudio/");
	}

}
