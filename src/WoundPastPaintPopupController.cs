/*
 * Runs a wound-paste decorating popup. A tool bar slides into secondContent, and while the pencil
 * bar is shown, Update passes held mouse positions to the RenderTexturePainter. Pen, pattern and
 * colour buttons encode their choice in the GameObject name or sibling index. Body colour comes
 * either from a StreamingAssets sprite or from HSV values written to colorMat. Stickers are built
 * at runtime with drag handlers that grey them and remove them when they leave the UI-layer
 * colliders. On Close, the painted render texture is copied into a sprite before the painter is
 * destroyed, and the result is handed to the game view controller.
 */
using System;
using System.Collections;
using DG.Tweening;
using Level3;
using UnityEngine;
using UnityEngine.UI;

public class WoundPastPaintPopupController : BasePopUp
{
    #region Vars Designer

    [Header("Prefabs")]

    [Space]
    public Transform stickerContainer;
    public Transform mainBody;

    [Header("UGUI")]
    public RectTransform secondContent;
    public RectTransform pencilIcons;
    public RectTransform patternIcons;
    public RectTransform colorIcons;
    public RectTransform stickerIcons;


    public RenderTexturePainter canvasPaint;
    public SpriteRenderer colorBody;
    public SpriteRenderer pattern;
    public SpriteRenderer paintCanvasSpriteRender;
    public RectTransform handTip;

    public Material colorMat;



    #endregion

    /// <summary>
    /// Pen colours, picked by ChangePenColor from the 1-based number at the end of a button's name.
    /// </summary>
    private Color32[] penColors = new Color32[]{
        new Color32(255,117,003,255),
        new Color32(255,179,003,255),
        new Color32(255,237,003,255),
        new Color32(255,255,255,255),
        new Color32(146,65,0,255),
        new Color32(0,196,0,255),
        new Color32(0,196,137,255),
        new Color32(0,196,191,255),
        new Color32(0,152,196,255),
        new Color32(0,96,196,255),
        new Color32(9,0,202,255),
        new Color32(83,0,202,255),
        new Color32(198,19,216,255),
        new Color32(239,002,103,255),
        new Color32(72,72,72,255)};

    /// <summary>
    /// Colour presets as hue in degrees plus saturation and value factors, written to colorMat by
    /// ChangeBgColor(int). Entry 14 is the reset preset.
    /// </summary>
    private HSV[] _hsvs = new HSV[]{
        new HSV(80,0.9f,1f),
        new HSV(64,0.9f,1f),
        new HSV(46,1.27f,1.2f),
        new HSV(22,1.07f,1.2f),
        new HSV(19,1.07f,1.26f),
        new HSV(0,0.94f,1.26f),
        new HSV(312,1.07f,1.1f),
        new HSV(275,1.07f,1.1f),
        new HSV(256,1.07f,1.1f),
        new HSV(235,1.07f,1.1f),
        new HSV(214,1.07f,1.1f),
        new HSV(193,1.07f,1.1f),
        new HSV(153,1.07f,1.1f),
        new HSV(53,1.41f,0.82f),
        new HSV(0,0,1.18f)
    };



    private void Awake()
    {
        // All four bars start hidden, and ShowSecondBar activates them one at a time.
        pencilIcons.gameObject.SetActive(false);
        patternIcons.gameObject.SetActive(false);
        colorIcons.gameObject.SetActive(false);
        stickerIcons.gameObject.SetActive(false);
    }

    protected override void OnUnlockContents()
    {
        UnlockToolIcons(pencilIcons);
        UnlockToolIcons(patternIcons);
        UnlockToolIcons(colorIcons);
        UnlockToolIcons(stickerIcons);
    }

    protected override IEnumerator Start()
    {
        // Assigned before base.Start runs so the base coroutine sees the game view controller.
        checkViewLoaded = LevelPageManager.Instance.gameViewController;

        ResetBGColor();

        return base.Start();
    }


    void ResetBGColor()
    {
        // Index 14 is the last preset (hue 0, saturation 0, value 1.18), so the body shader starts
        // with no hue saturation.
        ChangeBgColor(14);
    }


    protected override void OnStart()
    {
        base.OnStart();

    }

    protected override void OnShow()
    {
        base.OnShow();

        // The pencil bar is shown first, which also disables sticker colliders and starts the hand
        // hint.
        ShowSecondBar(pencilIcons);
    }

    #region UI Action

    public void ShowSecondBar(RectTransform bar)
    {
        // Only one bar sits in secondContent at a time, and Update relies on child 0 to know
        // whether the pencil is active.
        ClearSecondBarContent();

        bar.gameObject.SetActive(true);
        bar.SetParent(secondContent);
        bar.localScale = Vector3.one;

        // The bar starts 30% of its width to the right and slides to x = 0. For example, a
        // 600-wide bar starts at x = 180 and eases back over one second after a 0.1 s delay.
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0);
        // The container takes the bar's width but keeps its own height.
        secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero;

        bar.DOKill();
        bar.DOAnchorPosX(0, 1f).SetDelay(0.1f).SetEase(Ease.OutBack);

        if (bar == pencilIcons)
        {
            // Sticker colliders are switched off while drawing and switched back on for every
            // other bar.
            foreach (var col in stickerContainer.GetComponentsInChildren<Collider2D>(true))
            {
                col.enabled = false;
            }

            // Unity's null check is false once the hint has been destroyed, so the hint only ever
            // plays on the first pencil showing.
            if (handTip)
            {
                handTip.gameObject.SetActive(true);

                // The hint moves 50 units up and right in 0.85 s, restarts four times, and is then
                // destroyed. Switching to any other bar destroys it at once.
                handTip.DOAnchorPos(handTip.anchoredPosition + new Vector2(50, 50), 0.85f)
                    .SetLoops(4, LoopType.Restart).OnComplete(() =>
                    {
                        Destroy(handTip.gameObject);
                    });
            }
        }
        else
        {
            foreach (var col in stickerContainer.GetComponentsInChildren<Collider2D>(true))
            {
                col.enabled = true;
            }

            if (handTip)
                Destroy(handTip.gameObject);
        }

    }

    private void ClearSecondBarContent()
    {
        if (secondContent.childCount > 0)
        {
            // The previous bar goes back under this popup, far off-screen and inactive, so it can
            // be shown again later.
            var rt = secondContent.GetChild(0) as RectTransform;
            rt.SetParent(this.transform);
            rt.anchoredPosition = new Vector2(2000, 2000);
            rt.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        // Painting is handled only when no IAP popup is open and the pencil bar is the current
        // bar.
        if (IapPopUp.Instance == null && secondContent.childCount > 0 && secondContent.GetChild(0) == pencilIcons)
        {
            if (Input.GetMouseButton(0))
            {
                // The screen point is turned into a world point and tested against UI-layer
                // colliders. Drawing continues only over a collider, and anywhere else the current
                // stroke ends.
                Collider2D[] results =
                    Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition),
                    1 << LayerMask.NameToLayer("UI"));

                if (results == null || results.Length == 0)
                {
                    canvasPaint.EndDraw();

                }
                else
                {
                    canvasPaint.Drawing(Input.mousePosition);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                canvasPaint.EndDraw();
            }
        }

    }

    #endregion




    #region Pen

    public void ChangePenColor(GameObject go)
    {
        // The text after the last underscore selects the pen. "-1" picks the multicolour line, and
        // any other value is a 1-based index, so a name ending in "_3" uses penColors[2].
        var lastIndex = go.name.Substring(go.name.LastIndexOf("_") + 1);
        if (lastIndex == "-1")
        {
            canvasPaint.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
        }
        else
        {
            canvasPaint.paintType = RenderTexturePainter.PaintType.DrawLine;
            canvasPaint.penColor = penColors[(int.Parse(lastIndex) - 1)];
        }

        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    #endregion


    #region Color

    public void ChangeBgColor(GameObject go)
    {
        // The index from GetIndexInParent plus one picks the file, so an index of 2 loads
        // color_3.png.
        var index = DisplayGameObjects.GetIndexInParent(go) + 1;

        var path = string.Format("Level3/color/color_{0}.png", index);

        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, path, (spr) =>
        {
            // The sprite is set asynchronously when the coroutine's callback fires.
            colorBody.sprite = spr;
        }));
    }

    private void ChangeBgColor(int index)
    {
        var color = _hsvs[index];

        // The hue is divided by 360 to map degrees to the 0–1 range, for example 180 becomes 0.5.
        colorMat.SetFloat("_StartHue", color.h / 360f);
        colorMat.SetFloat("_Saturate", color.s);
        colorMat.SetFloat("_Value", color.v);
    }

    #endregion

    #region Pattern

    public void ChangePattern(GameObject go)
    {
        // The name suffix is used as given in the veins file name, so a name ending in "_4" loads
        // veins_4.png.
        var lastIndex = go.name.Substring(go.name.LastIndexOf("_") + 1);

        var path = string.Format("Level3/veins/veins_{0}.png", lastIndex);

        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, path, (spr) =>
        {
            pattern.sprite = spr;
        }));

        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    #endregion

    #region Sticker

    public void AddSticker(GameObject go)
    {
        // At most 20 stickers are allowed at once; beyond that, an error sound plays and nothing
        // is added.
        if (stickerContainer.childCount < 20)
        {
            GamePageManager.gamePageInstance.PlayRandomSound();

            float scale = 0.8f;

            // The sticker uses the sprite from the button's "Icon" child, and the new GameObject
            // is named after that sprite.
            var spr = go.transform.Find("Icon").GetComponent<Image>();
            var newGo = new GameObject(spr.sprite.name);
            newGo.transform.parent = stickerContainer;
            // A z of -0.2 places the sticker in front of the container.
            newGo.transform.localPosition = new Vector3(0, 0, -0.2f);
            // The scale starts at zero and grows to 0.8 over 0.3 s with an overshooting ease.
            newGo.transform.localScale = Vector3.one * scale * 0;
            newGo.transform.DOScale(Vector3.one * scale, 0.3f).SetEase(Ease.OutBack);

            var sr = newGo.AddComponent<SpriteRenderer>();
            sr.sprite = spr.sprite;
            sr.sortingLayerName = "UI";
            sr.sortingOrder = 0;

            // A trigger BoxCollider2D sized to the sprite gives the sticker a shape to pick.
            var col = newGo.AddComponent<BoxCollider2D>();
            col.isTrigger = true;

            SpriteDrag drager = newGo.AddComponent<SpriteDrag>();
            drager.dragCheckUGUI = false;
            drager.dragOffsetZ = -1f;
            drager.isDragOriginPoint = true;
            drager.dragOffset = new Vector2(-0.25f, 0.25f);
            drager.OnEndDragAction += (obj) =>
            {
                // Any wobble from dragging is undone on release.
                obj.transform.localScale = Vector3.one * scale;

                Collider2D[] results =
                 Physics2D.OverlapPointAll(obj.transform.position,
                 1 << LayerMask.NameToLayer("UI"));

                // A sticker dropped where no UI-layer collider lies under its position is removed.
                if (results == null || results.Length == 0)
                {
                    var temp = obj.transform;
                    Destroy(obj);

                    temp.DOScale(Vector3.zero, scale).SetEase(Ease.InBack).OnComplete(() =>
                    {
                        Destroy(temp.gameObject);
                    });
                }
            };

            // Captured per sticker and starting at zero, so the first drag frame compares against
            // the screen origin.
            Vector3 mousePrePos = Vector3.zero;
            drager.OnDragAction += (obj) =>
            {
                var offsetX = Input.mousePosition.x - mousePrePos.x;
                // Horizontal movement of more than 0.01 pixels since the last drag frame flips the
                // sticker to face the drag direction, and smaller moves keep the current facing.
                if (Mathf.Abs(offsetX) > 0.01f)
                {
                    if (offsetX < 0)
                    {
                        drager.spriteRender.flipX = true;
                    }
                    else
                    {
                        drager.spriteRender.flipX = false;
                    }
                }

                mousePrePos = Input.mousePosition;

                Collider2D[] results =
                    Physics2D.OverlapPointAll(obj.transform.position,
                        1 << LayerMask.NameToLayer("UI"));

                // While outside every UI-layer collider, the sticker wobbles by sin(frameCount) ×
                // 0.1 each frame and turns grey. Back over a collider, it returns to scale 0.8 and
                // white.
                if (results == null || results.Length == 0)
                {
                    var sinScale = Mathf.Sin(Time.frameCount) * 0.1f;
                    drager.transform.localScale +=
                        new Vector3(sinScale, sinScale, 1);

                    sr.color = Color.gray;
                }
                else
                {
                    obj.transform.localScale = Vector3.one * scale;
                    sr.color = Color.white;
                }
            };
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("UI/Error", 1f, 0.2f);
        }
    }

    #endregion



    private float[] RGBConvertToHSV(Color32 rgb)
    {
        float R, G, B;
        float[] _hsv = new float[3];
        R = (float)rgb.r;
        G = (float)rgb.g;
        B = (float)rgb.b;
        float max = Math.Max(R, Math.Max(G, B));
        float min = Math.Min(R, Math.Min(G, B));


        // Hue uses one of three sextant formulas, and a later match among equal channels overrides
        // an earlier one. A negative result wraps by adding 360.
        if (R == max)
        {
            _hsv[0] = (G - B) / (max - min);
        }

        if (G == max)
        {
            _hsv[0] = 2 + (B - R) / (max - min);
        }
        if (B == max)
        {
            _hsv[0] = 4 + (R - G) / (max - min);
        }

        _hsv[0] *= 60;
        if (_hsv[0] < 0)
        {
            _hsv[0] += 360;
        }
        _hsv[1] = max;
        _hsv[2] = (max - min) / max;

        return _hsv;
    }

    private float[] rgb2hsv(Color32 color)
    {
        int r = color.r;
        int g = color.g;
        int b = color.b;

        float R, G, B;
        float H = 0, S = 0, V = 0;
        float[] hsv = new float[3];
        R = (float)r / 255;
        G = (float)g / 255;
        B = (float)b / 255;
        float min = Math.Min(R, Math.Min(G, B));
        float max = Math.Max(R, Math.Max(G, B));

        // When all channels are equal, hue and saturation are 0 and only the value is returned.
        if (min == max)
        {
            V = min;
            hsv[0] = hsv[1] = 0;
            hsv[2] = V;
            return hsv;
        }

        // The smallest channel selects the formula. For example, pure red (1,0,0) gives diff = 1
        // and r1 = 1, so H = 0; pure green (0,1,0) gives diff = 1 and r1 = 3, so H = 120.
        float diff = R == min ? G - B : (B == min ? R - G : B - R);
        float r1 = R == min ? 3 : (B == min ? 1 : 5);

        H = 60 * (r1 - diff / (max - min));
        S = (max - min) / max;
        V = max;

        hsv[0] = H;
        hsv[1] = S;
        hsv[2] = V;

        return hsv;
    }



    public void ClearAll()
    {
        // The alert text is enlarged by five points before showing.
        ConfirmPopUpController controller = ConfirmPopUpController.CreateAlert();
        controller.txtInfo.fontSize += 5;

        controller.Show("Delete it?", (obj2) =>
        {
            // Only a confirming answer resets the body colour, clears the pattern and painting,
            // and destroys every sticker.
            if (obj2)
            {
                ResetBGColor();
                pattern.sprite = null;
                canvasPaint.ClearCanvas();

                foreach (Transform child in stickerContainer)
                    Destroy(child.gameObject);
            }
        });


    }

    public override void Close()
    {
        base.Close();

        // The painting is copied before the painter is destroyed, because the render texture
        // belongs to canvasPaint.
        var width = canvasPaint.renderTexture.width;
        var height = canvasPaint.renderTexture.height;
        Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        // ReadPixels reads from the active render texture, so it must be set before the copy.
        RenderTexture.active = canvasPaint.renderTexture;
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        texture.Apply();

        // The pivot is at the sprite's centre.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, width, height), Vector2.one * 0.5f);
        paintCanvasSpriteRender.sprite = sprite;

        Destroy(canvasPaint.gameObject);

        // The controller receives this popup after the painted sprite is in place.
        LevelPageManager.Instance.gameViewController.OnMakeWoundPasteDone(this);
    }


    protected override void OnClose()
    {
        base.OnClose();
    }





    /// <summary>
    /// Holds one preset: h is in degrees, and s and v are factors passed straight to the material.
    /// </summary>
    public class HSV
    {
        public float h;
        public float s;
        public float v;

        public HSV(float _h, float _s, float _v)
        {
            h = _h;
            s = _s;
            v = _v;
        }
    }

}
