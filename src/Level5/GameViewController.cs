/*
 * Drives the Level5 play view: a start story opens the scene, then five tool entries, tools[0] to
 * tools[4], are used on a bone-animated scene and each one finishes through SetToolDone. The hover
 * and click handlers receive the CollisionTriggerTool being used, move it with DOTween, swap slot
 * images on mainArmature and chain follow-up tools such as toolTowel and toolSkirt. SetToolDone
 * plays effects and, after 1.8 seconds, counts completed tools; at five it runs the finish story,
 * which ends in LevelPageManager.SetLevelComplete. BlockLayer is shown during tool animations and
 * removed once each sequence settles.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Schema;
using System.Resources;
using Bone2D;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using UnityEngine.Playables;
using UnityEngine.Rendering;

namespace Level5
{
    public class GameViewController : BaseView
    {
        /// <summary>
        /// When true, each finished tool makes SetToolDone enable touch on tools[count], the entry
        /// whose index equals the number of completed tools.
        /// </summary>
        [Header("是否按顺序使用工具")] public bool useToolInOrder;
        /// <summary>
        /// Scaled and moved as a whole by ZoomInBody, ZoomInHead and ZoomOut.
        /// </summary>
        [Space] public Transform container;

        [Space] public LevelStartStory startStory;
        public LevelFinishStory finishStory;

        //-------------工具-----------------//
        [Space] public UIToolCompleteCheck[] tools;

        [Space] public Armature mainArmature;

        /// <summary>
        /// Pops in with a bounce from scale zero once the tool handled by OnTool1Hover has returned
        /// to its start.
        /// </summary>
        public RectTransform toolTowel;
        /// <summary>
        /// Works as a one-shot flag in OnTool4Hover: it is shown and then set to null on the first
        /// run, so the next run takes the other branch.
        /// </summary>
        public RectTransform toolSkirt;

        /// <summary>
        /// Parent of the stickers made by AddSticker; its child count caps them at 20.
        /// </summary>
        public Transform stickerContainer;

        #region 关卡故事

        //显示关卡简介
        public void ShowStory(Action callBack)
        {
            // Plays the rope sound and runs startStory. When the story ends, the callback runs
            // first (LevelPageManager uses it to bring up the UI), then the door-open animation
            // and sound start.
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1f,0);

            startStory.StartStory();
            startStory.OnStoryEnd += () =>
            {
                callBack.Invoke();
                ShowMainArmature();
                mainArmature.animator.Play("2door_open");
                AudioManager.Instance.PlaySoundEffect("Sounds/LV5/dooropen",1f,0f);
            };
        }

        protected override void PreLoadComplete()
        {
            base.PreLoadComplete();
        }

        #endregion

        #region 控制view的缩放移动

        public void ZoomInBody()
        {
            // Zooms to 1.5x and shifts the container over 0.4 s; with no OnComplete, callers can't
            // wait for it.
            container.DOScale(1.5f, 0.4f).SetEase(Ease.OutBack);
            container.DOLocalMove(new Vector3(-0.31f, 2.64f, 0f), 0.4f).SetEase(Ease.OutBack);
        }

        public void ZoomInHead(Action callBack = null)
        {
            container.DOScale(1.8f, 0.4f).SetEase(Ease.OutBack);
            // The optional callback hangs on the move tween, which has the same 0.4 s length as
            // the scale tween, so it fires when both settle.
            container.DOLocalMove(new Vector3(-0.5f, -2.6f, 0f), 0.4f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                if (callBack != null) callBack();
            });
        }

        public void ZoomOut(Action callBack = null)
        {
            container.DOScale(1f, 0.4f).SetEase(Ease.OutBack);
            container.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                if (callBack != null) callBack();
            });
        }

        private void ShowMainArmature()
        {
        }

        #endregion

        #region 地板

        public void OnTool1Hover(CollisionTriggerTool tool)
        {
            // Runs the spray sequence when the tool reaches a collider. Input is blocked and
            // dragging stopped, and the tool jumps to 1 unit right of and 0.2 below the collider.
            // The slot above it then fades and the tool animation plays. When animation 1 ends,
            // the tool goes back and its collider is removed. Once that return tween is over, the
            // tool hides and toolTowel pops in with a hand tip.
            BlockLayer.Show("BlockLayer2");
            tool.SetDragEnable(false);

            var toolArm = tool.GetComponentInChildren<Armature>();
            var pos = tool.currentCollider.transform;
            var particle = tool.GetComponentInChildren<ParticleSystem>();

            // Slot above the collider in the hierarchy; its colour is the one faded after landing.
            var targetSlot = pos.GetComponentInParent<Slot>();

            tool.transform
                .DOJump(pos.position + new Vector3(1f, -0.2f),
                    0.5f, 1, 0.5f)
                .OnComplete(() =>
                {
                    // The fade to white at 0.5 alpha lasts 1 second and starts 0.8 s after
                    // landing, so it overlaps the spray animation.
                    DOTween.To(() => targetSlot.color, c => targetSlot.color = c, new Color(1, 1, 1, 0.5f), 1).
                        SetDelay(0.8f);

                    particle.Play();
                    AudioManager.Instance.PlaySoundEffect("Sounds/LV5/spray",1f,1f);
                    AudioManager.Instance.PlaySoundEffect("Sounds/LV5/spray",1f,2f);
                    AudioManager.Instance.PlaySoundEffect("Sounds/LV5/spray",1f,3f);
                    toolArm.PlayAnimationByIndex(1, () =>
                    {
                        toolArm.PlayAnimationByIndex(0);
                        tool.SetDragEnable(true);
                        tool.drager.BackPosition();

                        tool.RemoveCurrentCollider(() =>
                        {
                            // Added inside the RemoveCurrentCollider callback and run when the
                            // drag's return tween ends, so the swap to the towel waits until the
                            // tool is back in place.
                            tool.drager.OnTweenOverAction += delegate (UGUIDrag obj)
                            {
                                tool.gameObject.SetActive(false);
                                toolTowel.gameObject.SetActive(true);
                                toolTowel.localScale = Vector3.zero;
                                toolTowel.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce);
                                LevelPageManager.Instance.uiController.ShowHandTip(toolTowel.position,
                                    new Vector3(0, 0), 3);
                            };
                        }, true);

                        // Input is released 0.1 s after animation 1 ends, while the return and
                        // collider removal carry on.
                        BlockLayer.Remove(0.1f);
                    });
                });
        }

        public void OnTowelHover(CollisionTriggerTool tool)
        {
            // Called repeatedly while the towel rubs a collider, and each call takes 0.01 off the
            // alpha of the Slot on the collider's parent. Starting from 0.5, for example, about
            // forty calls bring it to 0.1. At that point it is snapped to 0, the collider is
            // removed, progress is reported and the small particle plays at that spot.
            var pos = tool.currentCollider.transform;
            var s = tool.currentCollider.transform.parent.GetComponent<Slot>();
            var c = s.color;
            c.a -= 0.01f;
            if (c.a <= 0.1f)
            {
                c.a = 0;
                // When the towel's return tween ends, it is hidden and tools[0] is shown and
                // finished through SetToolDone.
                tool.RemoveCurrentCollider(() =>
                {
                    tool.drager.BackPosition();
                    tool.drager.OnTweenOverAction += delegate(UGUIDrag obj)
                    {
                        tool.StopSounds();
                        tool.gameObject.SetActive(false);
                        tools[0].gameObject.SetActive(true);
                        SetToolDone(tools[0].gameObject);
                    };
                }, true);
                // Share of colliders done, computed in floating point through the 1.0f: with
                // totalColliderCount 4 and targetColliderCount 1 this gives (4 - 1) / 4 = 0.75.
                var val = (tool.totalColliderCount - tool.targetColliderCount) * 1.0f / tool.totalColliderCount;
                Messenger.DispatchEvent("event_set_progress_indicator_progress", tool.name, val);
                LevelPageManager.Instance.quanpingsmallParticle.transform.position = pos.position;
                LevelPageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
            }

            // The colour is written back on every call, not only when the threshold is reached.
            s.color = c;
        }

        #endregion

        #region 印花

        public void OnTool1Clicked()
        {
        }

        public void OnTool2Hover(CollisionTriggerTool tool)
        {
        }

        public void OnTool2Click(CollisionTriggerTool tool)
        {
            LevelPageManager.Instance.uiController.ShowMakeSchedulePopup(tool.transform);
            AudioManager.Instance.PlaySoundEffect("Vo/71");
        }

        /// <summary>
        /// MakeSchedulePopupController calls this when it closes after all five of its items are
        /// placed.
        /// </summary>
        public void OnMakeScheduleDone()
        {
            SetToolDone(tools[1].gameObject);
        }

        #endregion

        #region 品牌书架

        public void OnTool3Hover(CollisionTriggerTool tool)
        {
            // Jumps the tool onto the collider, then opens the jigsaw book popup and sends the
            // tool back; this step completes later through OnBookDone.
            BlockLayer.Show("BlockLayer2");
            tool.SetDragEnable(false);
            var pos = tool.currentCollider.transform;

            tool.transform
                .DOJump(pos.position + new Vector3(0f, -0.2f),
                    0.5f, 1, 0.5f)
                .OnComplete(delegate
                {
                    LevelPageManager.Instance.uiController.ShowJigsawBookPopup(tool.transform);
                    tool.SetDragEnable(true);
                    tool.drager.BackPosition();
                    BlockLayer.Remove();
                });
        }

        public void OnTool3Click()
        {
        }

        public void OnBookDone()
        {
            // Switches the book_before slot of mainArmature to display index 0, plays the small
            // particle there and finishes tools[2].
            var slot = mainArmature.transform.Find("slots/book_before").GetComponent<Slot>();
            slot.displayIndex = 0;
            LevelPageManager.Instance.quanpingsmallParticle.transform.position = slot.transform.position;
            LevelPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");

            SetToolDone(tools[2].gameObject);
            LevelPageManager.Instance.PlayRandomSound();
        }

        #endregion

        #region 打开门，强化裙型

        public void OnTool4Hover(CollisionTriggerTool tool)
        {
            // Serves both steps of the door sequence. Each run jumps the tool onto the collider,
            // sets that slot's displayIndex to 0 and hides the tool. On the first run toolSkirt is
            // still set, so it pops in with a hand tip and is then cleared. On a later run
            // tools[3] is shown and sent home, the door-close animation plays and that step is
            // finished.
            BlockLayer.Show("BlockLayer2");

            tool.SetDragEnable(false);
            var pos = tool.currentCollider.transform;
            var targetSlot = pos.GetComponentInParent<Slot>();

            tool.transform.DOJump(pos.position + new Vector3(0, -0.2f), 0.5f, 1, 0.5f).OnComplete(() =>
            {
                BlockLayer.Remove();
                targetSlot.displayIndex = 0;
                tool.gameObject.SetActive(false);

                if (toolSkirt != null)
                {
                    toolSkirt.localScale = Vector3.zero;
                    toolSkirt.gameObject.SetActive(true);
                    toolSkirt.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce);
                    LevelPageManager.Instance.uiController.ShowHandTip(toolSkirt.position, new Vector3(0, 0), 3);

                    toolSkirt = null;
                }
                else
                {
                    CollisionTriggerTool next = tools[3].GetComponent<CollisionTriggerTool>();
                    next.gameObject.SetActive(true);
                    next.drager.backDuring = 0;
                    next.drager.BackPosition();

                    mainArmature.animator.Play("4door_close");
                    AudioManager.Instance.PlaySoundEffect("Sounds/LV5/dooropen",1f,0f);
                    SetToolDone(next.gameObject);
                    LevelPageManager.Instance.PlayRandomSound();
                }
            });
        }

        public void OnTool4Clicked()
        {
        }

        #endregion


        #region 贴贴纸

        public void OnTool5Hover(CollisionTriggerTool tool)
        {
        }

        public void OnTool5Click()
        {
            LevelPageManager.Instance.uiController.ShowSecondBar(0);
            AudioManager.Instance.PlaySoundEffect("Vo/34");
        }

        //添加贴纸
        public void AddSticker(GameObject go)
        {
            // At 20 stickers only the error sound plays. Below that, each call builds a sprite
            // object from the Image on go's Icon child. The object is made draggable with a
            // trigger BoxCollider2D and a SpriteDrag, and is placed at local (0, 1, -0.2).
            if (stickerContainer.childCount < 20)
            {
                GamePageManager.gamePageInstance.PlayRandomSound();
                float scale = 1f;
                var icon = go.transform.Find("Icon").GetComponent<Image>();

                GameObject gForSticker = new GameObject(icon.sprite.name);
                gForSticker.transform.parent = stickerContainer;
                gForSticker.transform.localPosition = new Vector3(0, 1, -0.2f);
                // Starts at scale zero and bounces to full scale over 0.3 s.
                gForSticker.transform.localScale = Vector3.one * scale * 0;
                gForSticker.transform.DOScale(Vector3.one * scale, 0.3f).SetEase(Ease.OutBounce);

                var sr = gForSticker.AddComponent<SpriteRenderer>();
                sr.sprite = icon.sprite;
                sr.sortingLayerName = "Default";
                sr.sortingOrder = 0;

                var bo = gForSticker.AddComponent<BoxCollider2D>();
                bo.isTrigger = true;

                var drager = gForSticker.AddComponent<SpriteDrag>();
                drager.dragCheckUGUI = false;
                drager.dragOffsetZ = -1;
                drager.isDragOriginPoint = true;
                drager.dragOffset = new Vector2(-0.25f, 0.25f);
                // On release, a sticker over no collider on the UI layer loses its drag, shrinks
                // to zero and is destroyed; a sticker over the UI stays.
                drager.OnEndDragAction += delegate(SpriteDrag obj)
                {
                    obj.transform.localScale = Vector3.one * scale;
                    // The mask 1 << layer keeps only colliders on the layer named UI.
                    Collider2D[] objects = Physics2D
                        .OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI"));

                    if (objects == null || objects.Length == 0)
                    {
                        var temp = obj.transform;
                        // Only the SpriteDrag component is destroyed here, so the sticker can no
                        // longer be dragged while its transform shrinks over one second, the scale
                        // value used as the duration.
                        UnityEngine.Object.Destroy(obj);
                        temp.DOScale(Vector3.zero, scale).SetEase(Ease.InBounce).OnComplete(() =>
                        {
                            UnityEngine.Object.Destroy(temp.gameObject);
                        });
                    }
                };
                // Captured by the drag handler below, so each sticker keeps its own previous mouse
                // position; on the first drag event it is still the origin.
                Vector3 mousePrePos = Vector3.zero;
                drager.OnDragAction += delegate(SpriteDrag obj)
                {
                    
                    // Faces the sticker the way the mouse moves: moving left flips it, moving
                    // right unflips it, and a move of 0.01 pixels or less keeps the last facing.
                    float direction = Input.mousePosition.x - mousePrePos.x;
                    if (Mathf.Abs(direction) > 0.01f)
                    {
                        if (direction < 0)
                        {
                            drager.spriteRender.flipX = true;
                        }
                        else
                        {
                            drager.spriteRender.flipX = false;
                        }
                    }

                    mousePrePos = Input.mousePosition;
                    
                    
                    Collider2D[] objects = Physics2D
                        .OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI"));

                    // Off the UI layer the sticker turns grey and wobbles, because sin(frameCount)
                    // times 0.1 is added to its scale on each drag event, growing or shrinking it
                    // by up to 0.1. Back over the UI it resets to full scale and white.
                    if (objects == null || objects.Length == 0)
                    {
                        float scaleRatio = Mathf.Sin(Time.frameCount) * 0.1f;
                        drager.transform.localScale += new Vector3(scaleRatio, scaleRatio, 1);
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
                AudioManager.Instance.PlaySoundEffect("UI/Error",1,0.2f);
            }
        }

        public void OnStickerConfirmed()
        {
            // Plays the small particle at the world origin with the shiny and voice sounds, then
            // finishes tools[4].
            LevelPageManager.Instance.quanpingsmallParticle.transform.position = Vector3.zero;
            LevelPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            AudioManager.Instance.PlaySoundEffect("Vo/36");
            
            SetToolDone(tools[4].gameObject);
        }

        #endregion

        private void SetToolDone(GameObject t)
        {
            // Locks the finished tool at once by turning off its drag and Image raycast, then
            // plays the full-screen particle. At 1.5 s a StarAnimImage clone flies to just right
            // of the tool and is destroyed when it arrives. At 1.8 s OnComplete is sent to the
            // tool, raycasts come back and completed tools are counted.
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            var drag = t.GetComponent<CollisionTriggerTool>();
            // drag and image are Unity objects, so these checks are false when the component is
            // absent.
            if (drag)
            {
                drag.SetDragEnable(false);
            }

            var image = t.GetComponent<Image>();
            if (image)
            {
                image.raycastTarget = false;
            }

            StartCoroutine(DelayCallBack(1.5f, () =>
            {
                AudioManager.Instance.PlaySoundEffect("UI/tool_done");
                
                var starAnim = Resources.Load<Transform>("StarAnimImage");
                var StarAnimImage = Instantiate(starAnim);
                StarAnimImage.DOMove(t.transform.position+new Vector3(0.2f,0f,0f), 0.5f).SetDelay(0.5f).OnComplete(() =>
                {
                    Destroy(StarAnimImage.gameObject);
                });
            }));


            LevelPageManager.Instance.quanpingParticle.Play();

            StartCoroutine(DelayCallBack(1.8f, () =>
            {
                t.SendMessage("OnComplete");
                if (image) image.raycastTarget = true;

                // The count runs after OnComplete is sent. For example, with two tools complete
                // the count is 2, so in order mode tools[2] is enabled next; at five the finish
                // story starts instead.
                int count = 0;
                foreach (var check in tools)
                {
                    if (check.Complete)
                    {
                        count++;
                    }
                }

                if (count == 5)
                {
                    StartCoroutine(StartFinishStory());
                }
                else
                {
                    if (useToolInOrder)
                    {
                        var next = tools[count];
                        next.SetTouchEnable(true);
                    }
                }
            }));
        }

        private IEnumerator StartFinishStory()
        {
            // Waits a second, hides the first bar, waits another second, then shows and starts
            // finishStory; its end calls OnGameDone, which asks LevelPageManager to complete the
            // level.
            yield return new WaitForSeconds(1f);
            LevelPageManager.Instance.uiController.HideFirstBar();
            yield return new WaitForSeconds(1f);
            // Enabled and set to full scale before StartStory so it is visible while it plays.
            finishStory.enabled = true;
            finishStory.transform.localScale = Vector3.one;

            finishStory.StartStory();
            finishStory.OnStoryEnd += OnGameDone;
        }

        public void OnGameDone()
        {
            LevelPageManager.Instance.SetLevelComplete();
        }
    }
}
