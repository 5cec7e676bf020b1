/*
 * A brush whose drawing point trails the mouse. Construct adds an inactive child RawImage showing
 * the lag cursor, which is shown only while the tool is active. Each frame, OnDrawUpdate eases
 * brushPosition toward the mouse and hands that lagging point to the base brush.
 */
using UnityEngine;
using UnityEngine.UI;

public class LazyBrushTool : BasicBrushTool {
	[SerializeField]
	private Texture2D lagCursor;
	[SerializeField]
	private float brushSpeed = 1;

	private Vector2 brushPosition;

	private RectTransform lagImageTransform;
	

	public override void Construct() {
		base.Construct();

		GameObject lazyImageObj = new GameObject(GetType().Name + "_DrawImage", typeof(RectTransform), typeof(RawImage));
		lazyImageObj.transform.SetParent(transform);
		lazyImageObj.GetComponent<RawImage>().texture = lagCursor;
		lazyImageObj.GetComponent<RawImage>().raycastTarget = false;

		RectTransform lazyImageRectTransform = lazyImageObj.GetComponent<RectTransform>();
		lazyImageRectTransform.anchorMin = Vector2.zero;
		lazyImageRectTransform.anchorMax = Vector2.zero;
		lazyImageRectTransform.anchoredPosition = Vector2.zero;

		lagImageTransform = lazyImageRectTransform;
		
		lagImageTransform.gameObject.SetActive(false);
	}

	protected override void OnActivate(Animator passparnim) {
		base.OnActivate(passparnim);
		lagImageTransform.gameObject.SetActive(true);
		Player.Instance.steam.SetUserAchievement(SteamIntegration.Achivement.SteadyPenUsed);
	}

	protected override void OnDeactivate() {
		base.OnDeactivate();
		lagImageTransform.gameObject.SetActive(false);
	}

	protected override void OnDrawUpdate(Vector2 canvasMousePos, Vector2 rectSize, StrokeRecorder strokeRecorder) {
		// Each step is distance × deltaTime × brushSpeed: at 100 units away, a 0.02 s frame and
		// speed 1, the brush moves 2 units. A higher speed follows more tightly.
		brushPosition = Vector2.MoveTowards(brushPosition, canvasMousePos, Vector2.Distance(brushPosition, canvasMousePos) * Time.deltaTime * brushSpeed);
		// On a press, the brush jumps to the mouse so the stroke does not start from the old
		// position.
		if (Input.GetButtonDown("Fire1")) {
			brushPosition = canvasMousePos;
		}

		// While held, the cursor marks the lagging point; otherwise it follows the mouse.
		if (Input.GetButton("Fire1")) {
			lagImageTransform.anchoredPosition = brushPosition;
		} else {
			lagImageTransform.anchoredPosition = canvasMousePos;
		}

		base.OnDrawUpdate(brushPosition, rectSize, strokeRecorder);
	}

	protected override void OnBrushSizeChange(float newSize) {
		base.OnBrushSizeChange(newSize);
		// Keeps the lag cursor image the same size as the brush.
		lagImageTransform.sizeDelta = Vector2.one * newSize;
	}
}
