/*
 * At scene start, hangs the player's past paintings in random order on the scene's interactable
 * paintings, one each, until either list runs out. Leftover painting slots are locked, so
 * end-scene characters never choose an empty frame to view.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EndGamePaintingFiller : MonoBehaviour
{
    [SerializeField]
    private Mesh paintingMesh;

	// Use this for initialization
	void Start ()
	{
	    var paintings = FindObjectsOfType<InteractablePainting>();

	    var shuffledPaintings = MonoSingleton<Player>.Instance.GetHistoricalPaintings().OrderBy(v => Random.Range(0f, 1f));

	    var historyEnum = shuffledPaintings.GetEnumerator();
	    var paintEnum = paintings.GetEnumerator();

	    // The history enumerator is advanced first. When it runs out, the && stops before the
	    // painting enumerator advances, so the next loop starts at the first unfilled slot.
	    while (historyEnum.MoveNext() && paintEnum.MoveNext())
	    {
	        var painting = paintEnum.Current as InteractablePainting;
	        var historical = historyEnum.Current;
            Debug.Log("Adding " + historical.score.name);
	        painting.container.PutPainting(Painting.Create(paintingMesh, historical.GetTexture(), historical.score));
	    }

	    while (paintEnum.MoveNext())
	    {
	        ((InteractablePainting) paintEnum.Current).isLocked = true;
	    }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
