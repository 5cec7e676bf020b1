/*
 * Lets the player paint into a UI render texture and mirrors the result onto a world mesh.
 * Initialize wires the brush toggles to SetTool, sends Construct to this object and its children,
 * and locks the spray and lazy brushes. Each LateUpdate, the scroll wheel nudges a slider and the
 * current tool draws at the rect-local mouse point into strokeRecorder. Pass 1 of the clear shader
 * then composites the paint over the mesh's original texture into canvasRenderTex. NewPainting
 * replaces both render textures and either clears the canvas or restores a saved texture and
 * stroke record.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class CanvasPainter : MonoBehaviour {
	public Animator passparnim;
	public ObservableValue<Color> color { get; private set; }
	public ObservableValue<float> brushSize { get; private set; }

	public ObservableValue<RenderTexture> renderTex { get; private set; }

	/// <summary>
	/// Composite shown on the world mesh; while it is null, LateUpdate and Clear skip compositing.
	/// </summary>
	RenderTexture canvasRenderTex;

	/// <summary>
	/// The mesh's texture from before canvasRenderTex replaced it, used as the base under the
	/// paint.
	/// </summary>
	Texture targetCanvas;

	[SerializeField]
	Toggle paintBrushToggle;
	[SerializeField]
	Toggle sprayBrushToggle;
	[SerializeField]
	Toggle lazyBrushToggle;

	[SerializeField]
	BrushTool paintBrushTool;
	[SerializeField]
	BrushTool sprayBrushTool;
	[SerializeField]
	BrushTool lazyBrushTool;

	/// <summary>
	/// Brush availability is tracked only by the toggle's interactable flag.
	/// </summary>
	public bool IsLazyBrushEnabled { get { return lazyBrushToggle.interactable; } }
	public bool IsSprayBrushEnabled { get { return sprayBrushToggle.interactable; } }

	Material clearShader;

	RectTransform rectTransform;

	BrushTool currentTool;

	RawImage rawImage;

	StrokeRecorder strokeRecorder;

	/// <summary>
	/// While true, LateUpdate stops after scroll handling until Fire1 is released.
	/// </summary>
	bool isWaitingForProperClick;

	/// <summary>
	/// The observables are created here so they are non-null before Initialize or any tool runs.
	/// </summary>
	public CanvasPainter() {
		color = new ObservableValue<Color>();
		brushSize = new ObservableValue<float>();
		renderTex = new ObservableValue<RenderTexture>();
	}

	public void Initialize() {
		clearShader = new Material(Shader.Find("Hidden/ClearShader"));

		rectTransform = GetComponent<RectTransform>();

		currentTool = paintBrushTool;

		rawImage = GetComponent<RawImage>();

		// Only a toggle turning on switches tools; a toggle turning off does nothing.
		paintBrushToggle.onValueChanged.AddListener(b => {
			if(b == true) {
				SetTool(paintBrushTool);
			}
		});

		sprayBrushToggle.onValueChanged.AddListener(b => {
			if(b == true) {
				SetTool(sprayBrushTool);
			}
		});

		lazyBrushToggle.onValueChanged.AddListener(b => {
			if(b == true) {
				SetTool(lazyBrushTool);
			}
		});

		// Invokes every Construct method on components of this object and its descendants.
		BroadcastMessage("Construct");

		// Locked after Construct; EnableLazyBrushTool and EnableSprayTool unlock them.
		lazyBrushToggle.interactable = false;
		sprayBrushToggle.interactable = false;
	}

	void OnEnable() {
		// This is a very dumb hack to prevent players from instantly getting into the painting if they were holding touch
		isWaitingForProperClick = Input.GetButton("Fire1");
		Debug.Log(isWaitingForProperClick);
	}

	void LateUpdate() {
		// Each scroll step adds its delta to the first Slider under the parent: one notch up adds
		// 1.
		if(Input.mouseScrollDelta.y != 0) {
			transform.parent.GetComponentInChildren<Slider>().value += Input.mouseScrollDelta.y;
		}

		if (isWaitingForProperClick) {
			if (Input.GetButtonUp("Fire1")) {
				isWaitingForProperClick = false;
			} else {
				return;
			}
		}
		
		Rect rect = rectTransform.rect;
		Vector2 canvasMousePos;
		// The tool gets any point that maps onto the rect's plane, even one outside the rect; each
		// tool decides whether it counts. The null camera treats the canvas as screen-space
		// overlay.
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, Input.mousePosition, null, out canvasMousePos)) {
			currentTool.DrawUpdate(canvasMousePos, new Vector2(rect.width, rect.height), strokeRecorder);
		}

		if(canvasRenderTex != null) {
			// Re-composited every frame so the world mesh shows strokes made this frame.
			clearShader.SetTexture("_PaintTex", renderTex.Value);
			Graphics.Blit(targetCanvas, canvasRenderTex, clearShader, 1);
		}
		
	}

	public void EnableLazyBrushTool(bool highlight = true) {
		lazyBrushToggle.interactable = true;

		if(highlight == true) {
			lazyBrushToggle.GetComponent<Highlighted>().Highlight();
		}
	}

	public void EnableSprayTool(bool highlight = true) {
		sprayBrushToggle.interactable = true;

		if (highlight == true) {
			sprayBrushToggle.GetComponent<Highlighted>().Highlight();
		}
	}

	public void DisableExtraBrushes() {
		sprayBrushToggle.interactable = false;
		sprayBrushToggle.GetComponent<Highlighted>().UnHighlight();
		lazyBrushToggle.interactable = false;
		lazyBrushToggle.GetComponent<Highlighted>().UnHighlight();
	}

	/// <summary>
	/// The old tool is deactivated before the new one activates with the same animator.
	/// </summary>
	void SetTool(BrushTool tool) {
		currentTool.Deactivate();
		currentTool = tool;
		currentTool.Activate(passparnim);
	}

	/// <summary>
	/// Hands ownership to the caller; strokeRecorder stays null, and is passed as null to tools,
	/// until Clear or NewPainting sets one.
	/// </summary>
	public StrokeRecorder TakeStrokeRecord() {
		var strokeRecord = strokeRecorder;
		strokeRecorder = null;
		return strokeRecord;
	}

	public StrokeRecorder ReadStrokeRecord() {
		return strokeRecorder;
	}

	/// <summary>
	/// Copies the paint texture into a new CPU-side Texture2D that the caller owns;
	/// RenderTexture.active is restored afterward.
	/// </summary>
	public Texture2D GetCanvasCopy() {
		Texture2D texture = new Texture2D(renderTex.Value.width, renderTex.Value.height);

		RenderTexture originalRT = RenderTexture.active;
		RenderTexture.active = renderTex.Value;
		texture.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0);
		texture.Apply();
		RenderTexture.active = originalRT;

		return texture;
	}

	public void ResetCache() {

	}

	public void Clear() {
		ResetCache();
		// Pass 0 with no source clears the paint texture, and pass 1 then refreshes the mesh
		// composite.
		Graphics.Blit(null, renderTex.Value, clearShader, 0);
		if(canvasRenderTex != null) {
			Graphics.Blit(targetCanvas, canvasRenderTex, clearShader, 1);
		}
		// Each clear starts an empty stroke record.
		strokeRecorder = new StrokeRecorder();
	}

	public void NewPainting(MeshRenderer worldMesh) {
		Debug.Log("Making new painting!");
		// The previous painting's render textures are freed; a finished painting shows its own copy.
		if (renderTex.Value != null) Destroy(renderTex.Value);
		if (canvasRenderTex != null) Destroy(canvasRenderTex);
		// Sized to the rect's current width and height, truncated to int, with a 24-bit depth
		// buffer.
		renderTex.Value = new RenderTexture((int)GetComponent<RectTransform>().rect.width, (int)GetComponent<RectTransform>().rect.height, 24);
		renderTex.Value.wrapMode = TextureWrapMode.Clamp;
		rawImage.texture = renderTex.Value;

		targetCanvas = worldMesh.material.mainTexture;
		canvasRenderTex = new RenderTexture((int)GetComponent<RectTransform>().rect.width, (int)GetComponent<RectTransform>().rect.height, 24);
		canvasRenderTex.wrapMode = TextureWrapMode.Clamp;
		// The mesh now shows the composite, while targetCanvas keeps the original texture as the
		// base.
		worldMesh.material.mainTexture = canvasRenderTex;
		Clear();
	}

	public void NewPainting(MeshRenderer worldMesh, Texture fromSource, StrokeRecorder strokeRecord) {
		Debug.Log("Making new painting!");
		// The previous painting's render textures are freed; a finished painting shows its own copy.
		if (renderTex.Value != null) Destroy(renderTex.Value);
		if (canvasRenderTex != null) Destroy(canvasRenderTex);
		renderTex.Value = new RenderTexture((int)GetComponent<RectTransform>().rect.width, (int)GetComponent<RectTransform>().rect.height, 24);
		renderTex.Value.wrapMode = TextureWrapMode.Clamp;
		rawImage.texture = renderTex.Value;

		targetCanvas = worldMesh.material.mainTexture;
		canvasRenderTex = new RenderTexture((int)GetComponent<RectTransform>().rect.width, (int)GetComponent<RectTransform>().rect.height, 24);
		canvasRenderTex.wrapMode = TextureWrapMode.Clamp;
		worldMesh.material.mainTexture = canvasRenderTex;

		// Copies the source into the paint texture instead of clearing it, then composites once.
		Graphics.Blit(fromSource, renderTex.Value);
		clearShader.SetTexture("_PaintTex", renderTex.Value);
		Graphics.Blit(targetCanvas, canvasRenderTex, clearShader, 1);

		// Keeps the given record, so new strokes add to the existing one.
		strokeRecorder = strokeRecord;
	}

	public void BeginPainting() {
		currentTool.Activate(passparnim);
	}

	public void StopPainting() {
		currentTool.Deactivate();
	}
}
