/*
 * At scene start, restores saved state if Player requested it, then queues a save of the scene.
 */
using UnityEngine;

public class SaveOnSceneLoad : MonoBehaviour
{
	// Use this for initialization
	private void Start ()
	{
		if (Player.Instance.ShouldInitializeFromSave)
		{
			Player.Instance.InitializeFromSave();
			Player.Instance.ShouldInitializeFromSave = false;
		}

		Player.Instance.SaveGame();
	}
	

	private void Update ()
	{
		
	}
}
