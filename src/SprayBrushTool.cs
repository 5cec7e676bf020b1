/*
 * A spray-can brush. Construct creates the spray and cursor shader materials, and OnActivate
 * builds a random-noise texture the canvas's size for both. While Fire1 is held after a press that
 * began inside the rect, each frame blits the canvas through the spray shader and records the
 * mouse into the stroke. Releasing ends the stroke. A start clip and then a loop play while the
 * pointer stays within a margin around the canvas. The cursor image is rendered through the cursor
 * shader into a buffer sized from the brush.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class SprayBrushTool : BrushTool {
	[Range(0.01f, 0.1f)]
	[SerializeField]
	private float sprayIntensity = 0.02f;
	private Material sprayShader;
	private Texture2D brushTexture;

	private Material cursorShader;

	private Animator passparnim;
	
	[SerializeField]
	private AudioSource sprayLoopSource;

	[SerializeField]
	private AudioSource sprayStartSource;

	[SerializeField]
	private AudioSource sprayEndSource;
	
	private Texture2D cursorTexture;
	private RenderTexture cursorBlitTexture;

	/// <summary>
	/// True only when the current press began inside the rect; cleared on release.
	/// </summary>
	private bool beginPainting;

	/// <summary>
	/// Shared with the coroutine, so the loop does not start if the sound was stopped during the
	/// start clip.
	/// </summary>
	private bool spraySoundRunning;

	public override void Construct() {
		base.Construct();

		sprayShader = new Material(Shader.Find("Hidden/SprayCanShader"));
		sprayShader.SetFloat("_SprayIntensity", sprayIntensity);

		cursorShader = new Material(Shader.Find("Hidden/CursorShader"));

		// A 1x1 placeholder that OnBrushSizeChange resizes.
		cursorTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
	}
	protected override void OnDrawUpdate(Vector2 canvasMousePos, Vector2 rectSize, StrokeRecorder strokeRecorder) {
		if (beginPainting == false && Input.GetButtonDown("Fire1")) {
			// A press counts only when canvasMousePos lies between zero and rectSize on both axes.
			if (new Rect(Vector2.zero, rectSize).Contains(canvasMousePos)) {
				beginPainting = true;
			}
		}

		if (Input.GetButton("Fire1")) {
			Camera.main.GetComponent<CursorSwapper>().cursorType = CursorSwapper.CursorType.BasicBrush;
			// Scales the position to 0..1 across the rect: (50, 100) in a 200×400 rect gives
			// (0.25, 0.25).
			Vector2 uvPos = new Vector2(canvasMousePos.x / rectSize.x, canvasMousePos.y / rectSize.y);

			if (beginPainting) {
				sprayShader.SetFloat("_Delta", Time.deltaTime);
				sprayShader.SetFloat("_RandomSeed", Time.time);
				sprayShader.SetVector("_MousePos", uvPos);

				// The rect's width-to-height ratio, e.g. 2 for 800×400.
				sprayShader.SetFloat("_WidthFactor", rectSize.x / rectSize.y);

				// Sorting on random keys picks one of the four unit vectors at random each frame.
				sprayShader.SetVector("_SpraySelector", new Vector4[] {
					new Vector4(1, 0, 0, 0),
					new Vector4(0, 1, 0, 0),
					new Vector4(0, 0, 1, 0),
					new Vector4(0, 0, 0, 1)
				}.OrderBy(v => Random.Range(0f, 1))
				.First());

				// A blit cannot read and write canvasTexture at once, so the result goes through a
				// temporary buffer and is copied back.
				RenderTexture temporaryRenderBuffer = GetTemporary();
				Graphics.Blit(canvasTexture, temporaryRenderBuffer, sprayShader);
				Graphics.Blit(temporaryRenderBuffer, canvasTexture);
				RenderTexture.ReleaseTemporary(temporaryRenderBuffer);

				Vector2 canvasSize = GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta;
				Vector3 mousePos = Input.mousePosition;
				// The screen mouse position is scaled by canvas size over texture size and then
				// multiplied by 3.
				strokeRecorder.UpdateStroke(new Vector2(
					mousePos.x * canvasSize.x / canvasTexture.width, 
					mousePos.y * canvasSize.y / canvasTexture.height) * 3);
			}

			// Maps the rect to -1..1 on each axis: the center gives 0 and the right edge gives 1.
			passparnim.SetFloat("Horizontal", (canvasMousePos.x / rectSize.x - 0.5f) * 2f);
			passparnim.SetFloat("Vertical", (canvasMousePos.y / rectSize.y - 0.5f) * 2f);

			// Sound plays only within a 0.4 UV margin outside the canvas: uv.x 1.3 still counts,
			// while 1.5 stops the sound.
			if (  	beginPainting && 
				uvPos.x >= -0.4f &&
				uvPos.x <= 1.4f &&
				uvPos.y >= -0.4f &&
				uvPos.y <= 1.4f && spraySoundRunning == false) {
				StartCoroutine(StartSpraySound());
			}

			if (	uvPos.x < -0.4f ||
				uvPos.x > 1.4f ||
				uvPos.y < -0.4f ||
				uvPos.y > 1.4f) {
				if (spraySoundRunning == true) {
					StopSpraySound();
				}
			}
		}

		// OnCanvas is set on any press, not only one inside the rect.
		if (Input.GetButtonDown("Fire1")) {
			passparnim.SetBool("OnCanvas", true);
		}
		
		if (Input.GetButtonUp("Fire1")) {
			beginPainting = false;

			if (spraySoundRunning == true) {
				StopSpraySound();
			}

			// Closes the current stroke on release, whether or not any spray was applied.
			strokeRecorder.DumpStroke();
			passparnim.SetBool("OnCanvas", false);
		}
	}

	protected override void OnActivate(Animator passparnim) {
		this.passparnim = passparnim;
		// One random RGB value per canvas pixel serves as the spray noise for both the spray and
		// cursor shaders, and is regenerated on every activation; the previous one is destroyed.
		if (brushTexture != null) {
			Destroy(brushTexture);
		}
		brushTexture = new Texture2D(canvasTexture.width, canvasTexture.height);
		// Each pixel gets random RGB values with alpha 1.
		brushTexture.SetPixels(brushTexture.GetPixels().Select(v => new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f))).ToArray());
		brushTexture.Apply();

		sprayShader.SetTexture("_SprayTex", brushTexture);
		// One pixel's height as a fraction of the rect's height.
		sprayShader.SetFloat("_PixelSize", (1/GetComponent<RectTransform>().rect.height));

		cursorShader.SetTexture("_CursorTex", brushTexture);

		Player.Instance.steam.SetUserAchievement(SteamIntegration.Achivement.SprayCanUsed);
	}


	protected override void OnBrushSizeChange(float newSize) {
		Debug.Log("Ratio " + newSize * 2 / brushTexture.width);
		sprayShader.SetFloat("_BrushSize", newSize);

		// Brush diameter over noise width: size 10 on a 1000-wide texture gives 0.02.
		cursorShader.SetFloat("_Ratio", (newSize * 2) / brushTexture.width);

		float scaleFactor = GetComponentInParent<Canvas>().scaleFactor;

		// Buffer side is the diameter in screen pixels, at least 1: size 10 at scale 1.5 gives 30.
		int bufferSize = (int) Mathf.Max(newSize * 2 * scaleFactor, 1);

		if(cursorBlitTexture != null) {
			Destroy(cursorBlitTexture);
		}

		cursorBlitTexture = new RenderTexture(bufferSize, bufferSize, 24, RenderTextureFormat.ARGB32);

		cursorTexture.Resize(bufferSize, bufferSize, TextureFormat.ARGB32, false);
	}

	protected override void OnColorChange(Color newColor) {
		sprayShader.SetColor("_BrushColor", newColor);
	}

	protected override void OnDeactivate() {

	}

	protected override void Start() {

	}

	protected override Texture2D GetCursorImage(Vector2 size, Texture2D cursorSample) {
		RenderTexture previous = RenderTexture.active;
		// Pass 1 is used for buffers 20 pixels wide or less, and pass 3 otherwise.
		Graphics.Blit(cursorSample, cursorBlitTexture, cursorShader, cursorBlitTexture.width <= 20 ? 1 : 3);
		RenderTexture.active = cursorBlitTexture;

		// ReadPixels reads from RenderTexture.active, so the buffer is made active and the
		// previous target restored after.
		cursorTexture.ReadPixels(new Rect(Vector2.zero, size), 0, 0);
		cursorTexture.Apply(false);

		RenderTexture.active = previous;

		// The same Texture2D is returned every call and overwritten on the next one.
		return cursorTexture;
	}

	IEnumerator StartSpraySound() {
		// Waits for the start clip's length, then starts the loop only if StopSpraySound has not
		// run meanwhile.
		float startClipLength = sprayStartSource.clip.length;
		spraySoundRunning = true;
		sprayStartSource.Play();
		yield return new WaitForSeconds(startClipLength);
		if(spraySoundRunning == true) {
			sprayLoopSource.Play();
		}
		yield return null;
	}

	void StopSpraySound() {
		spraySoundRunning = false;
		sprayLoopSource.Stop();
		sprayEndSource.Play();
	}
}
