/*
 * Runs a decorating popup: a single slot in secondContent shows one icon bar at a time, and which
 * bar is showing decides whether the pen paints or stickers can be dragged. Icon buttons call the
 * public Change and AddSticker methods with their own GameObject. That button's sibling index, or
 * the suffix of its name, picks an entry from the tables or a display index. The background tint
 * is set by writing hue, saturation and value floats into bandageMat. Start applies entry 14 as
 * the default tint, and ClearAll restores it, along with lid 0, pattern -1, a blank canvas and no
 * stickers, once the user confirms.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using QFramework;
using DG.Tweening.Plugins.Options;
using UnityEngine.UI;

public class CuvettePopupController : BasePopUp {

    [Space]
    /// <summary>
    /// sticker container
    /// </summary>
    public Transform stickerContainer;
    public Transform bandage;

    public RectTransform secondContent;

    public RectTransform lidIcons;
    public RectTransform patternIcons;
    public RectTransform colorIcons;
    public RectTransform stickerIcons;

    /// <summary>
    /// Pen palette addressed from 1: a button whose name ends in _N picks entry N-1, so suffixes
    /// run 1 to 15, while the suffix -1 selects the colourful line mode instead.
    /// </summary>
    private Color32[] penColors = new Color32[] {
                new Color32(255,117,   3,255),
                new Color32(255,179,   3,255),
                new Color32(255,237,   3,255),
                new Color32(255,255, 255,255),
                new Color32(146,  65,  0,255),
                new Color32(  0,196,   0,255),
                new Color32(  0,196,137,255),
                new Color32(  0,196,191,255),
                new Color32(  0,152,196,255),
                new Color32(  0, 96,196,255),
                new Color32(  9,  0,202,255),
                new Color32( 83,  0,202,255),
                new Color32(198, 19,216,255),
                new Color32(239,  2,103,255),
                new Color32( 72, 72, 72,255)
            };

    private Color32[] dibanColors = new[] {
                new Color32(242,238,156,255),
                new Color32(242,224,166,255),
                new Color32(242,205,166,255),
                new Color32(245,163,138,255),
                new Color32(250,150,155,255),
                new Color32(253,150,212,255),
                new Color32(216,150,242,255),
                new Color32(164,150,242,255),
                new Color32(136,168,233,255),
                new Color32(134,219,251,255),
                new Color32(143,255,251,255),
                new Color32(143,255,202,255),
                new Color32(147,255,134,255),
                new Color32(148, 80, 55,255),
                new Color32(238,238,238,255),
            };

    public class HSV
    {
        public float h;
        public float s;
        public float v;
        public HSV(float _h,float _s,float _v)
        {
            h = _h;
            s = _s;
            v = _v;
        }
    }
     
    /// <summary>
    /// Tints indexed by the sibling position of the background colour button, so those buttons must
    /// stay in this order. Hue is in degrees, and saturation and value are passed to the material
    /// as they are, including values above 1. Entry 14 (hue 0, saturation 0) is the default.
    /// </summary>
    HSV[] _hsvs = new[] {
        new HSV(80f,0.90f,1),
        new HSV(64f,0.9f,1),
        new HSV(46,1.27f,1.2f),
        new HSV(22,1.07f,1.2f),
        new HSV(19,1.07f,1.26f),
        new HSV(0,0.94f,1.26f),
        new HSV(312,1.07f,1.1f),
        new HSV(275,1.07f,1.10f),
        new HSV(256,1.07f,1.10f),
        new HSV(235,1.07f,1.10f),
        new HSV(214,1.07f,1.10f),
        new HSV(193,1.07f,1.10f),
        new HSV(153,1.07f,1.10f),
        new HSV(53,1.41f,0.82f),
        new HSV(0,0f,1.18f),
    };

    public RenderTexturePainter bandagePaint;
    public SpriteRenderer pattern;
    public RectTransform handTip;

    public Material bandageMat;

    public DisplayGameObjects lid;

    public DisplayGameObjects patt;

            
    /// <summary>
    /// All four bars start hidden; ShowSecondBar activates the chosen one, and OnShow opens the lid
    /// bar first.
    /// </summary>
    void Awake()
    {
        lidIcons.gameObject.SetActive(false);
        patternIcons.gameObject.SetActive(false);
        colorIcons.gameObject.SetActive(false);
        stickerIcons.gameObject.SetActive(false);
    }

    protected override void OnUnlockContents() {
        UnlockToolIcons(lidIcons);
        UnlockToolIcons(patternIcons);
        UnlockToolIcons(colorIcons);
        UnlockToolIcons(stickerIcons);
    }

    protected override IEnumerator Start()
    {
        // These are set before base.Start's enumerator is returned, so they are in place once the
        // base coroutine runs.
        checkViewLoaded = Level2.LevelPageManager.Instance.gameViewController;
        ChangeBgColor(14);

        return base.Start();
    }

    protected override void OnStart()
    {
        base.OnStart();
        GamePageManager.gamePageInstance.ResetSoundRandCount();
    }

    protected override void OnShow()
    {
        base.OnShow();

        /// force to run the first second bar
        ShowSecondBar(lidIcons);
    }

    public void ShowSecondBar(RectTransform bar) {
        // Any bar already in the slot is parked back under this popup before the new one is moved
        // in.
        ClearSecondBarContent();

        bar.gameObject.SetActive(true);
        bar.SetParent(secondContent);
        bar.localScale = Vector3.one;
        // The bar starts 30% of its own width to the right and slides to x 0 with an overshoot;
        // for example, a 600-wide bar starts at x 180.
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0);

        // The slot takes the bar's width and is reset to zero offset.
        secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero; 

        // Stops a slide still running from an earlier switch, so two tweens never fight over the
        // position.
        bar.DOKill();
        bar.DOAnchorPosX(0, 1).SetDelay(.1f).SetEase(Ease.OutBack);

        // While the lid bar, which holds the pens, is showing, every sticker collider (inactive
        // ones included) is disabled, so stickers cannot be picked up while drawing.
        if (bar == lidIcons)
        {
            //lid contents = lids
            foreach (var item in stickerContainer.GetComponentsInChildren<Collider2D>(true))
            {
                item.enabled = false;
            }

            if (handTip)
            {
                handTip.gameObject.SetActive(true);
                // Four restart loops of 0.85 s, about 3.4 s in all, then the hand is destroyed;
                // after that the handTip check is false, so the hint never shows again.
                handTip.DOAnchorPos(handTip.anchoredPosition + new Vector2(50, 50), 0.85f)
                    .SetLoops(4).OnComplete(() => { Destroy(handTip.gameObject); });
            }
        } 
        else
        {
            // Any other bar re-enables every sticker collider so stickers can be dragged, and it
            // removes the hint if it still exists.
            foreach (var item in stickerContainer.GetComponentsInChildren<Collider2D>(true))
            {
                item.enabled = true;
            }

            if (handTip)
            {
                Destroy(handTip.gameObject);
            }
        }
    }

    /// <summary>
    /// Clears the second bar content.
    /// </summary>
    void ClearSecondBarContent() {
        // The parked bar is moved off to 2000,2000 and deactivated; an empty slot is left as it
        // is.
        if (secondContent.childCount > 0) { 
            var tmp = secondContent.GetChild(0) as RectTransform;
            tmp.SetParent(transform);
            tmp.anchoredPosition = new Vector2(2000, 2000);
            tmp.gameObject.SetActive(false);
        } 
    }

    void Update()
    {
        // As in the wound paste popup: the pen draws while the first bar (lids and pens) is shown;
        // off the canvas the painter ends the stroke.
        if (secondContent.childCount > 0 && secondContent.GetChild(0) == lidIcons && Input.GetMouseButton(0))
            bandagePaint.Drawing(Input.mousePosition);
        else
            bandagePaint.EndDraw();
    }

    public void ChangeLid(GameObject go)
    {
        lid.displayIndex = DisplayGameObjects.GetIndexInParent(go);
    }

    public void ChangePenColor(GameObject go)
    {
        // Text after the last underscore is the code: a button named Pen_3 gives "3", which
        // selects DrawLine with penColors[2]. A name with no underscore gives LastIndexOf -1, so
        // the whole name is parsed.
        var t = go.name.Substring(go.name.LastIndexOf("_") + 1);

        if (t == "-1")
        {
            bandagePaint.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
        } else {
            bandagePaint.paintType = RenderTexturePainter.PaintType.DrawLine;
            bandagePaint.penColor = penColors[int.Parse(t) - 1];
        }

        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void ChangeBgColor(GameObject go)
    {
        int index = DisplayGameObjects.GetIndexInParent(go);
        ChangeBgColor(index);
    }

    void ChangeBgColor(int index) {
        // Indices past 14 are outside _hsvs and throw.
        var hsv = _hsvs[index];
        
        bandageMat.SetFloat("_Hue", hsv.h);
        bandageMat.SetFloat("_Saturation", hsv.s);
        bandageMat.SetFloat("_Value", hsv.v);
    }

    public void ChangePattern(GameObject go)
    {
        int index = DisplayGameObjects.GetIndexInParent(go);
        // ClearAll sets this back to -1.
        patt.displayIndex = index;
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void AddSticker(GameObject go)
    {
        // The container holds at most 20 stickers; past that, only an error sound plays.
        if (stickerContainer.childCount < 20)
        {
            GamePageManager.gamePageInstance.PlayRandomSound();

            float scale = 0.9f;

            // The new sticker copies the sprite of the button's child named Icon and takes that
            // sprite's name.
            Image go2 = go.transform.Find("Icon").GetComponent<Image>();

            var bone = new GameObject(go2.sprite.name);
            bone.transform.parent = stickerContainer;
            bone.transform.localPosition = new Vector3(0,1,-0.2f);
            // Scale starts at zero and pops up to 0.9 over 0.3 s.
            bone.transform.localScale = Vector3.one * scale * 0;
            bone.transform.DOScale(Vector3.one * scale, 0.3f).SetEase(Ease.OutBack);

            var sr = bone.AddComponent<SpriteRenderer>();
                sr.sprite = go2.sprite;
                sr.sortingLayerName = "UI";
                sr.sortingOrder = 0;

            var collider2d = bone.AddComponent<BoxCollider2D>();
                collider2d.isTrigger = true;

            SpriteDrag drager = bone.AddComponent<SpriteDrag>();
            drager.dragCheckUGUI = false;
            drager.dragOffsetZ = -1f;
            drager.isDragOriginPoint = true;
            drager.dragOffset = new Vector2(-0.25f,0.25f);
            // On drop, the scale is reset to 0.9, and a sticker whose position is over no collider
            // on the UI layer is removed.
            drager.OnEndDragAction += (obj) =>
            {
                obj.transform.localScale = Vector3.one * scale;
                var colls = Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI"));
                if (colls == null || colls.Length == 0)
                {
                    Transform temp = obj.transform;
                    UnityEngine.Object.Destroy(obj);
                    temp.DOScale(Vector3.zero, scale).SetEase(Ease.InBack).OnComplete(() => { UnityEngine.Object.Destroy(temp.gameObject); });
                }
            };
            // Captured by the drag handler, this keeps the pointer position from the previous drag
            // call. The sprite flips to face left when the pointer moves left by more than 0.01
            // pixel and faces right when it moves right.
            Vector3 mousePrePos = Vector3.zero;
            drager.OnDragAction += (obj) =>
            {
                float _offsetX = Input.mousePosition.x - mousePrePos.x;
                if (Mathf.Abs(_offsetX) > 0.01f)
                {
                    if (_offsetX < 0)
                    {
                        drager.spriteRender.flipX = true;
                    }
                    else
                    {
                        drager.spriteRender.flipX = false;
                    }
                }
                mousePrePos = Input.mousePosition;
                // While the sticker is over no UI-layer collider, it turns grey and its scale
                // changes each frame by sin(frameCount)·0.1. Back over a collider, it returns to
                // scale 0.9 and white.
                var colls = Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI"));
                if (colls == null || colls.Length == 0)
                {
                    var z = Mathf.Sin(Time.frameCount) * 0.1f;
                    drager.transform.localScale += new Vector3(z, z, 1);
                    sr.color = Color.gray;
                }
                else
                {
                    obj.transform.localScale = Vector3.one * scale;
                    sr.color = Color.white;
                }
            };
        } else
        {
            AudioManager.Instance.PlaySoundEffect("UI/Error", 1f, 0.2f);
        }
    }

    float[] RGBConvertToHSV(Color32 rgb)
    {
        var r = (float)rgb.r;
        var g = (float)rgb.g;
        var b = (float)rgb.b;
        float[] hsv = new float[3];
        float max = Math.Max(r, Math.Max(g, b));
        float min = Math.Min(r, Math.Min(g, b));
        if (r.Equals(max))
        {
            hsv[0] = (g - b) / (max - min);
        }
        if (g.Equals(max))
        {
            hsv[0] = 2 + (b - r) / (max - min);
        }
        if (b.Equals(max))
        {
            hsv[0] = 4 + (r - g) / (max - min);
        }
        hsv[0] = hsv[0] * 60.0f;
        if (hsv[0] < 0)
        {
            hsv[0] = hsv[0] + 360;
        }
        hsv[1] = max;
        hsv[2] = (max - min) / max;
        return hsv;
    }

    /// <summary>
    /// Converts 0–255 channels to hue in degrees, with saturation and value in 0–1; the hue sector
    /// is chosen by the smallest channel. For (255,0,0), b is the minimum, so dif is 1 and domain
    /// is 1, giving h = 60·(1−1/1) = 0, s = 1 and v = 1. A grey returns hue 0 and saturation 0 with
    /// its value.
    /// </summary>
    float[] rgb2hsv(Color32 color)
    {
        int r = color.r;
        int g = color.g;
        int b = color.b;
        float h = 0, s = 0, v = 0;
        float domain = 0, rdis = 0, gdis = 0, bdis = 0;
        float r0, g0, b0;
        r0 = (float)r / 255.0f;
        g0 = (float)g / 255.0f;
        b0 = (float)b / 255.0f;
        float minRGB = Math.Min(r0, Math.Min(g0, b0));
        float maxRGB = Math.Max(r0, Math.Max(g0, b0));
        if (minRGB == maxRGB)
        {
            v = minRGB;
            return new float[] { 0, 0, v };
        }
        else
        {
            float dif_RGB = r0 == minRGB ? g0 - b0 : (b0 == minRGB ? r0 - g0 : b0 - r0);
            domain = r0 == minRGB ? 3 : (b0 == minRGB ? 1 : 5);
            h = 60 * (domain - dif_RGB / (maxRGB - minRGB));
            s = (maxRGB - minRGB) / maxRGB;
            v = maxRGB;
        }
        return new float[] { h, s, v };
    }


    public void ClearAll()
    {
        // Nothing is reset unless the confirm dialog answers true.
        ConfirmPopUpController confirmPopUp = ConfirmPopUpController.CreateAlert();
        confirmPopUp.txtInfo.fontSize += 5;
        confirmPopUp.Show("Delete it?", (obj) =>
        {
            if (obj == false)
            {
                return;
            } 
            ChangeBgColor(14);
            patt.displayIndex = -1;
            lid.displayIndex = 0;
            bandagePaint.ClearCanvas();

            // Destroy takes effect at the end of the frame, so the children stay in place while
            // the loop walks them.
            foreach (Transform s in stickerContainer)
            {
                Destroy(s.gameObject);
            }
        });
    }

    /// <summary>
    /// Closing resets the random sound counter, just as OnStart does, then tells the level's game
    /// view controller that this step is done.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        GamePageManager.gamePageInstance.ResetSoundRandCount();
        Level2.LevelPageManager.Instance.gameViewController.OnCuvetteDone();
    }
}
