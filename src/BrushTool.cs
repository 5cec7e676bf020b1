/*
 * Base class for paint tools working on a CanvasPainter. Construct subscribes to render texture
 * replacements and, the first time any tool runs it, fills the static cursor buffers. Activate
 * hooks color and brush size changes and replays their current values, and Deactivate unhooks
 * them. DrawUpdate is called each frame; it runs the subclass's OnDrawUpdate, then copies the
 * canvas pixels under the brush into a buffer that the subclass turns into the software cursor.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

[RequireComponent(typeof(CanvasPainter))]
public abstract class BrushTool : MonoBehaviour
{
    CanvasPainter canvasPainter;
    System.Action<float> brushSizeListener;
    protected RenderTexture canvasTexture;
    /// <summary>
    /// 81 buffers shared by every tool; buffer i is ((i+1)*2+1)*2 pixels square, from 6 up to 326.
    /// </summary>
    private static CursorBuffer[] cursorBuffers;
    /// <summary>
    /// Buffer for the current brush size, switched by the brush size listener.
    /// </summary>
    private static CursorBuffer currentBuffer;

    class CursorBuffer
    {
        public Texture2D cursorForegroundSample;
        /// <summary>
        /// One entry per pixel, all set to defaultCursorColorNegative; it blanks the sample each
        /// frame.
        /// </summary>
        public Color[] cursorForegroundClearArray;

        public CursorBuffer(int size, Color defaultCursorColorNegative)
        {
            cursorForegroundSample = new Texture2D(size, size, TextureFormat.ARGB32, false);
            cursorForegroundClearArray = cursorForegroundSample.GetPixels().Select(v => { return defaultCursorColorNegative; }).ToArray();
        }

        ~CursorBuffer()
        {
            Destroy(cursorForegroundSample);
        }
    }

    
    protected virtual void Start()
    { }

    CursorBuffer GetBuffer(int brushSize)
    {
        // Integer index ((b-1)/2)-1: brush 3 gives 0 (6 px) and brush 5 gives 1 (10 px); only
        // sizes 3 to 164 fall inside the array.
        return cursorBuffers[((brushSize - 1) / 2) - 1];
    }

    protected virtual void Update()
    { }

    public virtual void Construct()
    {
        canvasPainter = GetComponent<CanvasPainter>();
        canvasPainter.renderTex.AddListener(OnRenderTextureUpdate);

        // Buffers are built once, with the default color of whichever tool is constructed first.
        if (cursorBuffers == null)
        {
            cursorBuffers = new CursorBuffer[81];
            for (int i = 0; i < cursorBuffers.Length; i++)
            {
                cursorBuffers[i] = new CursorBuffer(((i+1)*2 + 1) * 2, defaultCursorColorNegative);
            }
        }
    }

    public void Activate(Animator passparnim)
    {

        float texMul = GetComponentInParent<Canvas>().scaleFactor;
        canvasPainter.color.AddListener(OnColorChange);
        // The listener is kept so that Deactivate detaches this very one.
        canvasPainter.brushSize.AddListener(brushSizeListener = (float s) => { currentBuffer = GetBuffer((int) s); OnBrushSizeChange(s); });
        // Null when the RawImage texture is not a RenderTexture; OnRenderTextureUpdate replaces it
        // later.
        canvasTexture = GetComponent<RawImage>().mainTexture as RenderTexture;

        // The subclass is activated first and then gets the current color and size as if they had
        // just changed; the buffer is picked before OnBrushSizeChange runs.
        OnActivate(passparnim);
        OnColorChange(canvasPainter.color.Value);
        currentBuffer = GetBuffer((int)canvasPainter.brushSize.Value);
        OnBrushSizeChange(canvasPainter.brushSize.Value);
    }

    public void Deactivate()
    {
        canvasPainter.color.RemoveListener(OnColorChange);
        canvasPainter.brushSize.RemoveListener(brushSizeListener);

        OnDeactivate();
    }

    protected RenderTexture GetTemporaryCopy()
    {
        // Pooled target the size of the canvas, holding a copy of it; callers free it with
        // RenderTexture.ReleaseTemporary.
        RenderTexture temp = RenderTexture.GetTemporary(canvasTexture.width, canvasTexture.height, 24);
        temp.wrapMode = TextureWrapMode.Clamp;
        Graphics.Blit(canvasTexture, temp);
        return temp;
    }

    protected RenderTexture GetTemporary()
    {
        // Same as GetTemporaryCopy but without copying the canvas contents.
        RenderTexture temp = RenderTexture.GetTemporary(canvasTexture.width, canvasTexture.height, 24);
        temp.wrapMode = TextureWrapMode.Clamp;
        return temp;
    }

    protected virtual void OnRenderTextureUpdate(RenderTexture tex)
    {
        canvasTexture = tex;
    }

    public void DrawUpdate(Vector2 canvasMousePos, Vector2 rectSize, StrokeRecorder strokeRecorder)
    {
        OnDrawUpdate(canvasMousePos, rectSize, strokeRecorder);

        float texMul = GetComponentInParent<Canvas>().scaleFactor;
        int size = (int)Mathf.Max(canvasPainter.brushSize.Value * 2 * texMul, 1);
		// Brush-sized square centred on the cursor with y flipped against rectSize.y; cRect clips
		// it to the canvas. With rectSize 512, cursor (5, 500) and brush 10, the centre is (5, 12)
		// and cRect spans x 0..15 and y 2..22.
		Rect rect = new Rect(new Vector2(canvasMousePos.x, rectSize.y-canvasMousePos.y), Vector2.one * canvasPainter.brushSize.Value * 2);
		Rect cRect = Rect.MinMaxRect(Mathf.Max(rect.x - rect.width / 2, 0), Mathf.Max(rect.y - rect.height / 2, 0), 
									 Mathf.Min(rect.x + rect.width/2, rectSize.x), Mathf.Min(rect.y + rect.height/2, rectSize.y));
        // A cursor wholly outside the canvas gives a negative width or height and leaves only the
        // clear color.
        if (cRect.width < 0 || cRect.height < 0) {
			currentBuffer.cursorForegroundSample.SetPixels(currentBuffer.cursorForegroundClearArray);
        } else { 
			currentBuffer.cursorForegroundSample.SetPixels(currentBuffer.cursorForegroundClearArray.ToArray());
			
			RenderTexture oldTex = RenderTexture.active;
			RenderTexture.active = canvasTexture;
			
			Rect texRect = new Rect(cRect.x*texMul, cRect.y*texMul, cRect.width*texMul, cRect.height*texMul);	// Not to be used, only useful for reference
			// Reads the clipped area into the buffer at the clipped part's offset: in the example,
			// 5 px from the left and 0 in y.
			currentBuffer.cursorForegroundSample.ReadPixels(cRect, (int)(cRect.xMin - (rect.x - rect.width/2)), (int)((rect.y + rect.height/2) - cRect.yMax));
			RenderTexture.active = oldTex;
        }
        currentBuffer.cursorForegroundSample.Apply();
		
		// The hotspot is the centre of the size-pixel cursor, which is drawn in software mode.
		Cursor.SetCursor(GetCursorImage(Vector2.one * size, currentBuffer.cursorForegroundSample), Vector2.one * size * 0.5f, CursorMode.ForceSoftware);
    }

    /// <summary>
    /// Color that fills the cursor pixels lying outside the canvas.
    /// </summary>
    [SerializeField] private Color defaultCursorColorNegative = new Color(0.9f, 0.9f, 0.9f);
    protected abstract void OnActivate(Animator passparnim);
    protected abstract void OnDeactivate();
    protected abstract void OnColorChange(Color newColor);
    protected abstract void OnBrushSizeChange(float newSize);
    protected abstract Texture2D GetCursorImage(Vector2 size, Texture2D cursorSample);

    protected abstract void OnDrawUpdate(Vector2 canvasMousePos, Vector2 rectSize, StrokeRecorder strokeRecorder);
}
