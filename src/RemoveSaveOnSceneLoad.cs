using UnityEngine;

public class RemoveSaveOnSceneLoad : MonoBehaviour {

	// Use this for initialization
	private void Start ()
	{
	    // Clears the player's save as soon as this scene starts.
	    MonoSingleton<Player>.Instance.ClearSave();
	}
	
	// Update is called once per frame
	private void Update () {
	
	}
}
