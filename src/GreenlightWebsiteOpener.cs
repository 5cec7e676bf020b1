/*
 * Opens a fixed web page through Application.OpenURL when OpenWebsite is called.
 */
using UnityEngine;

public class GreenlightWebsiteOpener : MonoBehaviour {
    [SerializeField]
    private string source = "unknown";
    
	public void OpenWebsite() {
        Application.OpenURL("http://www.studio.example/greenlight");
    }
}
