/*
 * Paints pointer strokes into a square RenderTexture. Drawing maps a screen point through the main
 * camera onto the BoxCollider2D bounds and fills the gap from the stroke's previous pixel with a
 * row of Stamp calls. Each Stamp writes a filled circle of penColor, or of a cycling hue, into the
 * texture's pixels. Init must run first, and Awake calls it unless isInited is already set.
 * EndDraw and ClearCanvas end the stroke, so the next point starts a new one.
 */
using UnityEngine;

/// <summary>
/// Paints strokes with a round pen into a small RenderTexture that covers the painter's canvas
/// (its BoxCollider2D); canvasMat shows the texture.
/// </summary>
public class RenderTexturePainter : MonoBehaviour
{
    public enum PaintType
    {
        DrawLine,
        DrawColorfulLine
    }

    public PaintType paintType;
    public Color penColor = Color.black;
    public int textureSize = 64;
    public int penRadius = 2;
    public RenderTexture renderTexture;
    public Material canvasMat;
    public bool isInited;

    int lastX, lastY;
    bool stroking;
    float hue;

    void Awake()
    {
        if (!isInited)
        {
            Init();
        }
    }

    public void Init()
    {
        // Each call makes a new texture of textureSize by textureSize pixels. An assigned
        // canvasMat is kept, and only a missing one is created.
        renderTexture = new RenderTexture(textureSize, textureSize, 0);
        if (canvasMat == null)
        {
            canvasMat = new Material();
        }
        canvasMat.mainTexture = renderTexture;
        ClearCanvas();
        isInited = true;
    }

    // Paints where the point falls on the canvas, joined to the stroke's previous point; a point
    // off the canvas paints nothing and ends the stroke.
    public void Drawing(Vector3 screenPos)
    {
        Vector3 p = Camera.main.ScreenToWorldPoint(screenPos);
        Bounds b = GetComponent<BoxCollider2D>().bounds;
        // For example, bounds x from -2 to 2 and p.x = 1 give u = 0.75, which is pixel x = 48 at
        // size 64.
        float u = (p.x - b.min.x) / b.size.x, v = (p.y - b.min.y) / b.size.y;
        if (u < 0 || u >= 1 || v < 0 || v >= 1)
        {
            EndDraw();
            return;
        }
        int x = (int)(u * renderTexture.width), y = (int)(v * renderTexture.height);
        // Steps is the larger pixel distance from the previous point, so stamps fall at most one
        // pixel apart. For example, from (10,5) to (14,6) it stamps at x = 10 through 14. A
        // stroke's first point stamps once, at t = 1, on (x, y).
        int steps = stroking ? Mathf.Max(Mathf.Abs(x - lastX), Mathf.Abs(y - lastY)) : 0;
        for (int i = 0; i <= steps; i++)
        {
            float t = steps == 0 ? 1 : (float)i / steps;
            Stamp(Mathf.RoundToInt(Mathf.Lerp(lastX, x, t)), Mathf.RoundToInt(Mathf.Lerp(lastY, y, t)));
        }
        lastX = x;
        lastY = y;
        stroking = true;
    }

    void Stamp(int cx, int cy)
    {
        Color c = penColor;
        if (paintType == PaintType.DrawColorfulLine)
        {
            // The hue advances per stamp, starting at 0.01, and wraps every 100 stamps. The
            // formula maps hue to a fully saturated colour; hue 0 gives red.
            hue = (hue + 0.01f) % 1f;
            c = new Color(Mathf.Clamp01(Mathf.Abs(hue * 6 - 3) - 1), Mathf.Clamp01(2 - Mathf.Abs(hue * 6 - 2)),
                Mathf.Clamp01(2 - Mathf.Abs(hue * 6 - 4)), 1);
        }
        int w = renderTexture.width, h = renderTexture.height;
        for (int y = cy - penRadius; y <= cy + penRadius; y++)
        {
            for (int x = cx - penRadius; x <= cx + penRadius; x++)
            {
                // Pixels outside the texture are skipped, so a stamp at an edge is clipped rather
                // than wrapped.
                if (x >= 0 && x < w && y >= 0 && y < h && (x - cx) * (x - cx) + (y - cy) * (y - cy) <= penRadius * penRadius)
                {
                    renderTexture.pixels[y * w + x] = c;
                }
            }
        }
    }

    public void EndDraw()
    {
        stroking = false;
    }

    public void ClearCanvas()
    {
        var pixels = renderTexture.pixels;
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = Color.clear;
        }
        stroking = false;
    }
}
