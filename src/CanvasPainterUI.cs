using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Linq;

/// <summary>
/// The easel panel. Holds one painting session at a time; each button handler assumes BeginSession
/// was called and the session is still open. The panel state is popped when the session ends.
/// </summary>
public class CanvasPainterUI : MonoBehaviour {
	[SerializeField]
	CanvasPainter canvasPainter;
	[SerializeField]
	Slider brushSizeSlider;
	[SerializeField]
	ChangeColorSound changeColorSound;
	[SerializeField]
	Color startColor = Color.black;

	bool painterInitialized;

	Session session;

	class Session {
		public InteractableEasel easel;
		public Painting painting;
		public Action<InteractableEasel.CompletionResult> onFinished;
	}

	/// <summary>
	/// The painter is initialized on first use, since the menu, the unlocks and the save reach it
	/// while the panel is still hidden.
	/// </summary>
	public CanvasPainter painter {
		get {
			InitializePainter();
			return canvasPainter;
		}
	}

	void Awake() {
		InitializePainter();
	}

	void InitializePainter() {
		if (painterInitialized) {
			return;
		}
		painterInitialized = true;
		canvasPainter.Initialize();
		// BroadcastMessage does not reach a hidden panel, so there the brush tools are built here.
		if (!canvasPainter.gameObject.activeInHierarchy) {
			foreach (BrushTool tool in canvasPainter.GetComponentsInChildren<BrushTool>(true)) {
				tool.Construct();
			}
		}
		canvasPainter.color.Value = startColor;
		canvasPainter.brushSize.Value = brushSizeSlider.value;
		brushSizeSlider.onValueChanged.AddListener(v => canvasPainter.brushSize.Value = v);
	}

	void Update() {
		if (session != null) {
			session.painting.timeSpent += Time.deltaTime;
		}
	}

	/// <summary>
	/// Continues the painting kept on the easel, or starts a new one when it has none.
	/// </summary>
	public void BeginSession(AgentInteractionContext context, InteractableEasel easel, Action<InteractableEasel.CompletionResult> onFinished) {
		session = new Session() { easel = easel, onFinished = onFinished };

		if (easel.painting == null) {
			easel.StartNewPainting();
			painter.NewPainting(easel.painting.GetComponent<MeshRenderer>());
		}
		session.painting = easel.painting;
		if (session.painting.colorsUsed.Count == 0) {
			session.painting.colorsUsed.Add(painter.color.Value);
		}

		StartCoroutine(BeginPaintingNextFrame());
	}

	/// <summary>
	/// Waits one frame so the brush tools of a panel just shown have run Start before a tool is
	/// activated.
	/// </summary>
	IEnumerator BeginPaintingNextFrame() {
		yield return null;
		painter.BeginPainting();
	}

	/// <summary>
	/// The swatch is the pressed button's image; its colour becomes the brush colour.
	/// </summary>
	void OnColorButtonPressed(Image swatch) {
		painter.color.Value = swatch.color;
		if (!session.painting.colorsUsed.Contains(swatch.color)) {
			session.painting.colorsUsed.Add(swatch.color);
		}
		changeColorSound.PlayCCSound();
	}

	/// <summary>
	/// Wipes the canvas and its stroke record; only the current colour counts as used afterwards.
	/// </summary>
	void OnClearButtonPressed() {
		painter.Clear();
		session.painting.colorsUsed.Clear();
		session.painting.colorsUsed.Add(painter.color.Value);
	}

	/// <summary>
	/// The painting stays on the easel for the next session.
	/// </summary>
	void OnCloseButtonPressed() {
		painter.StopPainting();
		EndSession(new InteractableEasel.CompletionResult());
	}

	/// <summary>
	/// Hangs the painting in the first free, unlocked slot and starts its evaluation; the result
	/// names the slot so the player walks there. With no free slot the session stays open.
	/// </summary>
	void OnFinishButtonPressed() {
		InteractablePainting slot = FindObjectsOfType<InteractablePainting>().FirstOrDefault(p => !p.container.hasPainting && !p.isLocked);
		if (slot == null) {
			Debug.Log("No free wall spot for the painting");
			return;
		}

		painter.StopPainting();
		Painting painting = session.easel.TakeCurrentPainting();
		painting.StartEvaluation(painter.GetCanvasCopy(), painter.TakeStrokeRecord());
		slot.container.PutPainting(painting);
		EndSession(new InteractableEasel.CompletionResult() { paintingPlacementLocation = slot });
	}

	void EndSession(InteractableEasel.CompletionResult result) {
		Action<InteractableEasel.CompletionResult> onFinished = session.onFinished;
		session = null;
		UISystem.instance.PopPanelState();
		onFinished(result);
	}
}
