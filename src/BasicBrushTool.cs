/*
 * Paints strokes onto the canvas render texture with a shader and builds the brush cursor image.
 * Each frame the base class calls OnDrawUpdate. It follows the held Fire1 button and blits a
 * segment from the previous mouse position to the current one, or a dot for the first sample of a
 * press. It also feeds the point to the StrokeRecorder and drives the animator and a painting
 * sound whose volume follows mouse speed. Brush size and color arrive through the base class
 * listeners and are cached in fields that the draw methods read, and GetCursorImage turns the base
 * class's canvas sample into the cursor texture.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class BasicBrushTool : BrushTool
{
    Vector3 audioPrevMousePos = Vector3.zero;
    [ShowInInspector]
    float currentBrushSize;
    Color currentColor;
    Material painterShader;
    /// <summary>
    /// Last mouse position of the current press; Vector2.zero means there is no earlier sample, so
    /// the next sample draws a dot instead of a line.
    /// </summary>
    Vector2 previous;
    /// <summary>
    /// Set once the cursor enters the canvas rect during a press and cleared on release, so the
    /// brush-sized margin around the canvas is only painted after the press has reached the canvas
    /// itself.
    /// </summary>
    bool wasInsideCanvas;

    public float paintVolume = 1.0f;

    Material cursorShader;
    RawImage drawImage;
    RectTransform drawImageTransform;
    Animator passparnim;

    public AudioSource paintingSound;
    /// <summary>
    /// Target that paintingSound.volume moves toward on every draw update.
    /// </summary>
    float currentPaintVolume;
    public float paintFadeTime;
    /// <summary>
    /// Smoothed mouse speed in 0..1, used as the loudness factor.
    /// </summary>
    float audioMouseSpeedVolume;
    Texture2D cursorTexture;
    /// <summary>
    /// Render target sized to the cursor diameter in screen pixels, recreated on each brush size
    /// change.
    /// </summary>
    RenderTexture cursorBlitTexture;

    /// <summary>
    /// Start has to run before activation, because OnBrushSizeChange resizes the cursor texture
    /// created here.
    /// </summary>
    protected override void Start()
    {
        painterShader = new Material(Shader.Find("Hidden/PaintShader"));
        cursorTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
    }

    public override void Construct()
    {
        base.Construct();
        cursorShader = new Material(Shader.Find("Hidden/CursorShader"));
    }

    protected override void OnRenderTextureUpdate(RenderTexture tex)
    {
        base.OnRenderTextureUpdate(tex);
    }

    protected override void OnActivate(Animator passparnim)
    {
        this.passparnim = passparnim;
    }

    protected override void OnBrushSizeChange(float newSize)
    {
        currentBrushSize = newSize;
        float texMul = GetComponentInParent<Canvas>().scaleFactor;
        // Cursor diameter in screen pixels, at least 1: a brush of 5 with a canvas scale factor of
        // 1.5 gives (int)15.
        int size = (int)Mathf.Max(newSize * 2 * texMul, 1);
        if (cursorBlitTexture != null)
            Destroy(cursorBlitTexture);
        cursorBlitTexture = new RenderTexture(size, size, 24, RenderTextureFormat.ARGB32);

        cursorTexture.Resize(size, size, TextureFormat.ARGB32, false);

    }

    protected override void OnColorChange(Color newColor)
    {
        currentColor = newColor;
    }

    protected override void OnDeactivate()
    {

    }

    protected override void OnDrawUpdate(Vector2 canvasMousePos, Vector2 rectSize, StrokeRecorder strokeRecorder)
    {
        // On release the stroke is handed off, the sound target drops to 0 so the sound fades out,
        // and the canvas-entry flag is reset for the next press.
        if (Input.GetButtonUp("Fire1"))
        {
            strokeRecorder.DumpStroke();
            if (paintingSound != null && paintingSound.isPlaying)
            {
                currentPaintVolume = 0;
            }
            wasInsideCanvas = false;
        }
		
		if (paintingSound != null)
			paintingSound.volume = Mathf.MoveTowards(paintingSound.volume, currentPaintVolume, 0.8f * Time.deltaTime);

        Vector2 mousePos = canvasMousePos;
        RectTransform rT = GetComponent<RectTransform>();
        Rect canvasRect = rT.rect;

        if (!Input.GetButton("Fire1"))
        {
            // Clearing previous makes the next press start with a dot instead of a line from the
            // old position.
            previous = Vector2.zero;
            passparnim.SetBool("OnCanvas", false);
            return;
        }

        // Canvas rect grown by the brush size on every side, so strokes near the border still
        // reach the edge.
        Rect extendedRect = new Rect(canvasRect);
        extendedRect.max += (Vector2.one * currentBrushSize);
        extendedRect.min -= (Vector2.one * currentBrushSize);

        if (canvasRect.Contains(mousePos))
            wasInsideCanvas = true;
        // Skips painting unless the cursor or a real previous point lies in the grown rect and the
        // press has touched the canvas; previous is still updated, so the line resumes from the
        // last skipped point.
        if (!(extendedRect.Contains(mousePos) || (extendedRect.Contains(previous) && previous != Vector2.zero)) || !wasInsideCanvas)
        {
            previous = mousePos;
            return;
        }

        passparnim.SetBool("OnCanvas", true);

        Vector2 current = mousePos;
        Vector2 lastP = previous;

        // Insertion algorithm preventing mouse loose focus while painting
        if (!canvasRect.Contains(current))
        {
            Vector2 projection = Vector3.Project(new Vector2(canvasRect.width, canvasRect.height) - previous, current - previous);
            current = previous + projection;
        }

        if (!canvasRect.Contains(lastP))
        {
            Vector2 projection = Vector3.Project(new Vector2(canvasRect.width, canvasRect.height) - mousePos, lastP - mousePos);
            lastP = mousePos + projection;
        }

        // End Algorithm
        Vector3 velocity = (mousePos - previous);
        // Speed in units per second is divided by 400 and clamped, so 8 units in a 0.02 s frame
        // (400 per second) already gives full loudness; MoveTowards steps by (gap + 1) per second,
        // so large jumps catch up faster.
        float speed = velocity.magnitude;
        speed /= Time.deltaTime;
        speed = Mathf.Clamp(speed / 400, 0, 1);
        audioMouseSpeedVolume = Mathf.MoveTowards(audioMouseSpeedVolume, speed, (Mathf.Abs(audioMouseSpeedVolume - speed) + 1) * Time.deltaTime);
		
        // Canvas bounds plus a brush-size margin, in canvasMousePos space; outside it the sound
        // target is 0.
        Rect canvasBaseRect = new Rect(-currentBrushSize, -currentBrushSize, rectSize.x + currentBrushSize * 2, rectSize.y + currentBrushSize * 2);

        if (canvasBaseRect.Contains(canvasMousePos))
        {
            if (paintingSound != null)
            {
                currentPaintVolume = audioMouseSpeedVolume * paintVolume;
            }
        }
        else
        {
            currentPaintVolume = 0;
        }

        if (mousePos != previous)
        {
            if (previous != Vector2.zero)
            {
                // Segments of 16 units or less use a UV multiplier of 16, which makes the shader
                // coordinates sixteen times larger.
                if ((mousePos - previous).magnitude > 16)
                {
                    DrawLine(mousePos);
                }
                else
                {
                    DrawLine(mousePos, 16);
                }

                RectTransform rootRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
                // The point is stored in root canvas units: x 256 on a texture 1024 wide under a
                // root 1920 wide becomes 480.
                strokeRecorder.UpdateStroke(new Vector2(mousePos.x * rootRect.sizeDelta.x / canvasTexture.width, mousePos.y * rootRect.sizeDelta.y / canvasTexture.height));

            }
            else if (canvasRect.Contains(mousePos))
            {
                // The first sample of a press inside the canvas is drawn as a single dot.
                DrawDot(mousePos);
            }
        }

        previous = mousePos;
    }

    void LateUpdate()
    {
        // Silences the sound at once on release, skipping the fade, and resets the speed smoothing
        // so the next stroke starts quiet.
        if (Input.GetButtonUp("Fire1") && paintingSound != null && paintingSound.isPlaying)
        {
            paintingSound.volume = 0;
            currentPaintVolume = 0;
            audioMouseSpeedVolume = 0;

        }
    }

    private void DrawLine(Vector2 current, float uvMultiplier = 1)
    {
        // First we round the points to the nearest pixel
        current.x = Mathf.Round(current.x);
        current.y = Mathf.Round(current.y);
        Rect r = GetComponent<RectTransform>().rect;

        // Only the current point is rounded; previous keeps its fractional value.
        Vector2 direction = current - previous;
        Vector2 perpandicular = new Vector2(direction.y, -direction.x);
        perpandicular.Normalize();
        painterShader.SetColor("_BrushColor", currentColor);
        painterShader.SetFloat("_BrushSize", currentBrushSize + 0.5f);
        // Positions and lengths are divided by height/uvMultiplier: with height 512, a point at x
        // 256 becomes 0.5 for multiplier 1 and 8 for multiplier 16; _ScaleRatio passes the
        // width-to-height ratio.
        painterShader.SetFloat("_PixelSize", 1.0f / (r.height / uvMultiplier));
        painterShader.SetFloat("_Scale", 1);
        painterShader.SetVector("_PointA", new Vector2(previous.x / (r.height / uvMultiplier), previous.y / (r.height / uvMultiplier)));
        painterShader.SetVector("_PointB", new Vector2(current.x / (r.height / uvMultiplier), current.y / (r.height / uvMultiplier)));
        painterShader.SetVector("_LineNorm", direction.normalized);
        painterShader.SetVector("_LinePerpNorm", perpandicular);
        painterShader.SetFloat("_LineLen", direction.magnitude / (r.height / uvMultiplier));
        painterShader.SetFloat("_ScaleRatio", r.width / r.height);
        painterShader.SetFloat("_UVMultiplier", uvMultiplier);

        // Animator parameters map the point into -1..1: x 0 gives -1, the centre gives 0 and the
        // full width gives 1.
        passparnim.SetFloat("Horizontal", (current.x / r.width - 0.5f) * 2);
        passparnim.SetFloat("Vertical", (current.y / r.height - 0.5f) * 2);

        RenderTexture tempTex = GetTemporary();
        // Pass 0 renders the canvas plus the segment into a temporary target, which is then copied
        // back because the canvas is both the shader input and the result; the temporary is
        // released afterwards.
        Graphics.Blit(canvasTexture, tempTex, painterShader, 0);
        Graphics.Blit(tempTex, canvasTexture);

        RenderTexture.ReleaseTemporary(tempTex);
    }

    private void DrawDot(Vector2 current)
    {
        Rect r = GetComponent<RectTransform>().rect;

        painterShader.SetColor("_BrushColor", currentColor);
        painterShader.SetFloat("_BrushSize", currentBrushSize + 0.5f);
        painterShader.SetFloat("_PixelSize", 1.0f / (r.height));
        painterShader.SetFloat("_Scale", 1);
        painterShader.SetFloat("_ScaleRatio", r.width / r.height);
        painterShader.SetVector("_PointA", new Vector2(current.x / (r.height), current.y / (r.height)));

        RenderTexture tempTex = GetTemporary();
        // Same blit round trip as DrawLine, but with pass 3 and only _PointA, in height-normalised
        // units without a multiplier.
        Graphics.Blit(canvasTexture, tempTex, painterShader, pass: 3);
        Graphics.Blit(tempTex, canvasTexture);
        RenderTexture.ReleaseTemporary(tempTex);

        passparnim.SetFloat("Horizontal", (current.x / r.width - 0.5f) * 2);
        passparnim.SetFloat("Vertical", (current.y / r.height - 0.5f) * 2);
    }


    protected override Texture2D GetCursorImage(Vector2 size, Texture2D cursorSample)
    {
        Texture2D sourceTexture = cursorSample;
        Texture2D result = cursorTexture;

        // Uses pass 0 for cursors wider than 20 pixels and pass 1 for smaller ones.
        Graphics.Blit(sourceTexture, cursorBlitTexture, cursorShader, cursorBlitTexture.width > 20 ? 0 : 1);

        RenderTexture oldRT = RenderTexture.active;
        RenderTexture.active = cursorBlitTexture;

        // Copies size pixels from the active render target into the shared cursor texture; the
        // same Texture2D is returned on every call, so each new cursor overwrites the last. The
        // previous active target is restored afterwards.
        result.ReadPixels(new Rect(Vector2.zero, size), 0, 0);
        result.Apply(false);
        RenderTexture.active = oldRT;

        return result;
    }
}
