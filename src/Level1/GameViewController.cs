/*
 * Runs a five-tool treatment scene. It plays the start story, slides the main armature in, and
 * then reacts to each tool's hover and confirm callbacks. A typical step turns off dragging,
 * tweens the tool onto its current target collider, and then opens a second bar or popup or plays
 * an armature animation. When a tool's work ends, SetToolDone plays effects and later sends
 * OnComplete to the tool. It then counts completed tools and either starts the finish story or, in
 * ordered mode, enables the next tool. Most animated steps are wrapped in BlockLayer.Show and
 * BlockLayer.Remove, and zooming is done by scaling and moving the shared container.
 */
using Bone2D;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Level1
{
    public class GameViewController : BaseView
    {
        /// <summary>
        /// When set, SetToolDone enables touch on tools[count] after each completion, where count
        /// is the number of completed tools, so tools are expected to finish in array order.
        /// </summary>
        [Header("是否按顺序使用工具")]
        public bool useToolInOrder;

        [Space()]
        public Transform container;
        [Space()]
        public LevelStartStory startStory;
        public LevelFinishStory finishStory;
        [Space()]
        public UIToolCompleteCheck[] tools;
        [Space()]
        public Armature mainArmature;
        [Space()]
        public TweezerPlate plate;
        [Space()]
        public RenderTexturePainter bandagePainter;
        public Transform bandage;
        public Transform bandageContainer;
        public SpriteRenderer bandagePattern;
        public Transform ointmentParent;

        public void Awake()
        {
        }

        /// <summary>
        /// The end handler is attached after StartStory is called, so it only runs if the story
        /// ends after that call; it runs the caller's callback before sliding the armature in.
        /// </summary>
        public void ShowStory(Action callBack)
        {
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
            startStory.StartStory();
            startStory.OnStoryEnd += () =>
            {
                callBack();
                ShowMainArmature();

            };
        }

        protected override void PreLoadComplete()
        {
            base.PreLoadComplete();
        }

        public void ZoomInBody()
        {
            container.DOScale(1.5f, 0.4f).SetEase(Ease.OutQuart);
            container.DOLocalMove(new Vector3(-.31f, 2.64f, 0), 0.4f).SetEase(Ease.OutQuart);
        }

        /// <summary>
        /// The callback is attached only to the move tween; the scale tween has the same 0.4s
        /// duration, so both finish together.
        /// </summary>
        public void ZoomInHead(Action callBack = null)
        {
            container.DOScale(1.8f, 0.4f).SetEase(Ease.OutQuart);
            container.DOLocalMove(new Vector3(-.5f, -2.6f, 0), 0.4f).SetEase(Ease.OutQuart).OnComplete(() => {
                if (callBack != null)
                {
                    callBack();
                }
            });
        }

        public void ZoomOut(Action callBack = null)
        {
            container.DOScale(1f, 0.4f).SetEase(Ease.OutQuart);
            container.DOLocalMove(new Vector3(0, 0, 0), 0.4f).SetEase(Ease.OutQuart).OnComplete(() =>
            {
                if (callBack != null)
                {
                    callBack();
                }
            });
        }

        /// <summary>
        /// SetRelative makes -7.68 an offset from the current local x, so each call moves the
        /// armature a further 7.68 to the left.
        /// </summary>
        void ShowMainArmature()
        {
            mainArmature.transform.DOLocalMoveX(-7.68f, 0.7f).SetRelative();
        }

        /// <summary>
        /// The tool jumps to 0.2 units above the collider's position, and second bar 0 opens only
        /// when the jump lands; the block layer lifts 0.1s after that.
        /// </summary>
        public void OnTool1Hover(CollisionTriggerTool tool)
        {
            //tool 0  ice bag
            BlockLayer.Show("BlockLayer2");
            tool.SetDragEnable(false);
            var toPos = tool.currentCollider.transform;
            tool.transform.DOJump(toPos.position + new Vector3(0, .2f, 0), 0.5f, 1, 0.5f).OnComplete(() => {
                LevelPageManager.Instance.uiController.ShowSecondBar(0);
                BlockLayer.Remove(.1f);
            });
        }

        public void ChangeIceBag(GameObject go)
        {
            // Takes the sprite of the chosen item's second child Image and applies it to the first
            // tool's Image.
            tools[0].GetComponent<Image>().sprite = go.transform.GetChild(1).GetComponent<Image>().sprite;
        }


        /// <summary>
        /// Eight Yoyo loops of 0.5s each are four out-and-back swings of 0.2 units, 4s in all.
        /// Because the loop count is even, the tool ends at its starting x.
        /// </summary>
        public void StartIceBagAnimation()
        {
            mainArmature.animator.CrossFade("2pain", .1f);
            var tool = tools[0].GetComponent<CollisionTriggerTool>();
            BlockLayer.Show("BlockLayer2");
            AudioManager.Instance.PlayMusic("Sounds/LV1/towel");

            tool.transform.DOMoveX(.2f, .5f).SetRelative().SetLoops(8, LoopType.Yoyo).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                //show close eye
                mainArmature.transform.Find("slots").Find("closeeye2").GetComponent<Slot>().displayIndex = -1;
                AudioManager.Instance.StopMusicByPath("Sounds/LV1/towel");
                AudioManager.Instance.PlaySoundEffect("Vo/10");
                BlockLayer.Remove();
                // The done handler is attached after BackPosition starts, so the tool is marked
                // done when its return tween reports completion.
                tool.RemoveCurrentCollider(() => { });
                tool.drager.BackPosition();
                tool.drager.OnTweenOverAction += (obj) =>
                {
                    SetToolDone(tool.gameObject);
                };
            });

        }


        public void OnTool1Click(CollisionTriggerTool tool)//drag logic
        {
            
        }

        /// <summary>
        /// The offset runs from the drager's trigger point to the collider, so the trigger point
        /// rather than the tool's pivot lands on the target. z is zeroed so the relative move stays
        /// in the 2D plane.
        /// </summary>
        public void OnTool2Hover(CollisionTriggerTool tool)
        {
            tool.SetDragEnable(false);
            var toPos = tool.currentCollider.transform;
            var offset = tool.currentCollider.transform.position - tool.drager.triggerPos.transform.position;
            offset.z = 0;
            tool.transform.DOMove(offset, .3f).SetRelative().OnComplete(() =>
            {
                var render = tool.currentCollider.transform.parent.GetChild(0).GetComponent<SpriteRenderer>();
                var arm = tool.transform.GetChild(0).GetComponent<Armature>();
                // After the pick animation, the picked slot is made transparent and its collider
                // removed. Its sprite is then handed to TweezerLogic, and the plate shows and
                // takes the tool before the tool returns.
                arm.PlayAnimationByIndex(1, () => {
                    render.transform.parent.GetComponent<Slot>().color = Color.clear; ;
                    AudioManager.Instance.PlaySoundEffect("UI/tweezer");
                    tool.RemoveCurrentCollider(() => {

                    });
                    TweezerLogic logic = arm.GetComponent<TweezerLogic>();
                    logic.AddItem(render);
                    plate.Show(() => {
                        plate.AddToPlateAndHide(tool.GetComponent<RectTransform>(), () =>
                        {
                            BlockLayer.Remove();

                            // BackPosition runs while backDuring is 0, and the value is then set
                            // back to 0.5 for later returns.
                            tool.drager.backDuring = 0;
                            // Removing the handler before adding it keeps a single subscription,
                            // no matter how many pickups run.
                            tool.drager.OnTweenOverAction -= OnTweezerTweenOverAction;
                            tool.drager.OnTweenOverAction += OnTweezerTweenOverAction;
                            tool.drager.BackPosition();
                            tool.drager.backDuring = .5f;
                            logic.ClearItem();
                            arm.animIndex = 0;
                            ZoomOut();
                        });
                    });


                });
                // The block layer goes up only after the approach move ends, inside its
                // OnComplete.
                BlockLayer.Show("BlockLayer2");
            });
        }

        /// <summary>
        /// Dragging is re-enabled after every tweezer return. When targetColliderCount is 0, the
        /// tool is marked done and dragging is turned off again.
        /// </summary>
        void OnTweezerTweenOverAction(UGUIDrag drager)
        {
            var tool = drager.GetComponent<CollisionTriggerTool>();
            tool.SetDragEnable(true);

            if (tool.targetColliderCount == 0)
            {
                AudioManager.Instance.PlaySoundEffect("Vo/11");
                SetToolDone(tool.gameObject);
                tool.SetDragEnable(false);
            }
        }

        public void OnTool3Hover(CollisionTriggerTool tool)
        {
            //tool 3 Stethoscope
            BlockLayer.Show("BlockLayer2");
            tool.SetDragEnable(false);
            var toPos = tool.currentCollider.transform;
            var listen = tool.transform.GetChild(0).GetChild(0);
            listen.gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Sounds/LV1/detected");
            AudioManager.Instance.PlaySoundEffect("Vo/13");
            tool.transform.DOMove(toPos.transform.position, .5f).OnComplete(() =>
             {
                 // Ten Yoyo loops of 0.15s pulse the scale to 1.1 times five times over 1.5s, and
                 // the scale ends at its original value.
                 tool.transform.DOScale(tool.transform.localScale * 1.1f, .15f).SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine).OnComplete(() =>
                 {
                     LevelPageManager.Instance.uiController.ShowFootBandagePopup(tool.transform);
                     tool.SetDragEnable(true);
                     tool.drager.BackPosition();
                     BlockLayer.Remove();
                 });
             });
        }

        /// <summary>
        /// Copies the popup's painted texture and pattern onto the in-scene bandage, replaces the
        /// sticker copy, and then marks tools[2] done.
        /// </summary>
        public void RefreshBandageDisplay(BandagePopupController controller)
        {
            //bandage
            bandage.gameObject.SetActive(true);
            if (!bandagePainter.isInited)
            {
                bandagePainter.Init();
            }
            bandagePainter.canvasMat.mainTexture = controller.bandagePaint.canvasMat.mainTexture;
            bandagePattern.sprite = controller.pattern.sprite;

            //remove all children from bandageContainer
            List<GameObject> colorGos = new List<GameObject>();
            for (int i = 0; i < bandageContainer.childCount; i++)
            {
                colorGos.Add(bandageContainer.GetChild(i).gameObject);
            }
            for (int i = 0; i < colorGos.Count; i++)
            {
                DestroyImmediate(colorGos[i]);
            }
            //setup stickers ,copy and layout . remove collider
            var itemContainer = controller.stickerContainer;
            // The popup's own stickers are changed in place: their sorting is reset, and
            // Collider2D and SpriteDrag are removed, so both they and the clone lose dragging.
            var list = itemContainer.GetComponentsInChildren<SpriteRenderer>(true);
            foreach (var r in list)
            {
                r.sortingLayerName = "Default";

                r.sortingOrder = 0;
                DestroyImmediate(r.GetComponent<Collider2D>());
                DestroyImmediate(r.GetComponent<SpriteDrag>());
            }
            var stickerCopy = Instantiate<Transform>(itemContainer);
            // Setting the parent keeps the world transform, so local scale and position are reset
            // afterward to fit the clone to the container.
            stickerCopy.parent = bandageContainer;
            stickerCopy.localScale = Vector3.one;
            stickerCopy.localPosition = Vector3.zero; ;

            SetToolDone(tools[2].gameObject);

            LevelPageManager.Instance.quanpingsmallParticle.transform.position = bandageContainer.position;
            LevelPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }

        public void OnTool4Hover(CollisionTriggerTool tool)
        {
            //tool 4 ointment
            BlockLayer.Show("BlockLayer2");
            tool.SetDragEnable(false);
            var toPos = tool.currentCollider.transform;
            // Unlike the tweezer path, z is not zeroed here, so the relative jump also carries the
            // z difference.
            var offset = tool.currentCollider.transform.position - tool.drager.triggerPos.transform.position;
            tool.transform.DOJump(offset, 0.5f, 1, 0.5f).SetRelative().OnComplete(() =>
            {
                LevelPageManager.Instance.uiController.ShowSecondBar(1);
                BlockLayer.Remove(.1f);
            });
        }

        public void ChangeOintment(GameObject go)
        {
            // The ointment slot shows the display whose index equals the chosen item's position
            // among its siblings.
            ointmentParent.GetComponent<Slot>().displayIndex = DisplayGameObjects.GetIndexInParent(go);
        }

        public void OnOintmentConfirmed()
        {
            CollisionTriggerTool tool = tools[3].GetComponent<CollisionTriggerTool>();

            Transform currentTarget = tool.currentCollider.transform;
            Slot sprR = tool.currentCollider.transform.parent.GetComponent<Slot>();
            var tArmature = tool.GetComponentInChildren<Armature>();

            tArmature.animator.Play("3jiyao");
            // The second animation starts one second after the first.
            StartCoroutine(DelayCallBack(1, () => {
                tArmature.animator.Play("4bianda");
            }));
            AudioManager.Instance.PlaySoundEffect("Sounds/LV1/squeezecream");
            AudioManager.Instance.PlaySoundEffect("Sounds/LV1/cream", 1, 1.3f);
            // Fades the target slot's colour to clear over 3.5s, using getter and setter lambdas
            // because Slot.color is tweened directly.
            DOTween.To(() =>
            {
                return sprR.color;
            }, c =>
            {
                sprR.color = c;
            }, Color.clear, 3.5f).OnComplete(() =>
            {
                // The done handler is attached inside RemoveCurrentCollider's callback, and the
                // return tween starts after that call.
                tool.RemoveCurrentCollider(() =>
                {
                    tool.drager.OnTweenOverAction += (obj) =>
                    {
                        SetToolDone(tool.gameObject); tArmature.animator.Play("1default");
                    };
                }, true);

                tool.SetDragEnable(true);
                tool.drager.BackPosition();
                LevelPageManager.Instance.PlayRandomSound();
                LevelPageManager.Instance.quanpingsmallParticle.transform.position = currentTarget.position;
                LevelPageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                BlockLayer.Remove();
            });
        }

        /// <summary>
        /// The component itself is disabled as well as dragging. The second bar opens at once
        /// rather than waiting for the 0.2s move, and the block layer lifts after the same 0.2s.
        /// </summary>
        public void OnTool5Hover(CollisionTriggerTool tool)
        {
            //tool 5 band aid
            BlockLayer.Show("BlockLayer2");
            tool.enabled = false;
            tool.SetDragEnable(false);
            var offset = tool.currentCollider.transform.position - tool.drager.triggerPos.transform.position;
            tool.transform.DOMove(offset, .2f).SetRelative();

            LevelPageManager.Instance.uiController.ShowSecondBar(2);

            BlockLayer.Remove(0.2f);
        }

        public void ChangePatch(GameObject go)
        {
            var tool = tools[4].GetComponent<CollisionTriggerTool>();
            var des = tool.currentCollider.transform.GetChild(0);
            // Completing and killing running tweens on the target first lets rapid choices read
            // the full scale and restart the pop-in from zero instead of stacking scale tweens.
            DOTween.Kill(des, true);
            Vector3 des_s = des.localScale;
            des.transform.localScale = Vector3.zero;
            des.transform.DOScale(des_s, .5f);
            // The sprite comes from the chosen item's second child Image and goes on the first
            // child of the current collider.
            des.GetComponent<SpriteRenderer>().sprite = (go.transform.GetChild(1).GetComponent<Image>().sprite);
        }

        public void StartNeedleAnimation()
        {
            BlockLayer.Show("BlockLayer2");
            AudioManager.Instance.PlayMusic("Sounds/LV1/needle");
            var tool = tools[4].GetComponent<CollisionTriggerTool>();
            var arm = tool.transform.GetChild(0).GetComponent<Armature>();

            arm.PlayAnimationByIndex(1, () =>
            {
                Debug.Log("Animation Done");
                tool.transform.GetChild(0).GetComponent<Armature>().PlayAnimationByIndex(2);
                AudioManager.Instance.StopMusicByPath("Sounds/LV1/needle");
                // The collider's transform is captured before RemoveCurrentCollider, so the later
                // Destroy and the particle position still refer to this target.
                var col = tool.currentCollider.transform;
                tool.RemoveCurrentCollider(() =>
                {
                    tool.drager.OnTweenOverAction += (obj) =>
                    {
                        SetToolDone(tool.gameObject);
                        AudioManager.Instance.PlaySoundEffect("Vo/16");
                    };
                }, false);
                Destroy(col.transform.GetChild(1).gameObject);
                tool.SetDragEnable(true);
                tool.drager.BackPosition();
                BlockLayer.Remove();

                LevelPageManager.Instance.quanpingsmallParticle.transform.position = col.position;
                LevelPageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
            });
        }

        /// <summary>
        /// On the first call, effects play, dragging is turned off and raycasts stop. At 1.5s a
        /// star image is spawned, and after a further 0.5s delay it moves to the tool over 0.5s and
        /// is destroyed. At 1.8s, OnComplete is sent, raycasts come back and completion is counted.
        /// </summary>
        void SetToolDone(GameObject t)
        {
            AudioManager.Instance.PlaySoundEffect("UI/shiny");

            var check = t.GetComponent<CollisionTriggerTool>();
            if (check)
            {
                check.SetDragEnable(false);
            }

            var graph = t.GetComponent<Image>();
            if (graph)
            {
                graph.raycastTarget = false;
            }

            StartCoroutine(DelayCallBack(1.5f, () =>
            {

                AudioManager.Instance.PlaySoundEffect("UI/tool_done");

                var obj = Resources.Load<Transform>("StarAnimImage");
                var StarAnimImage = Instantiate<Transform>(obj);

                StarAnimImage.DOMove(t.transform.position + new Vector3(0.2f, 0, 0), .5f).SetDelay(.5f).OnComplete(() =>
                 {
                     GameObject.Destroy(StarAnimImage.gameObject);
                 });
            }));


            LevelPageManager.Instance.quanpingParticle.Play();


            StartCoroutine(DelayCallBack(1.8f, () =>
            {
                t.SendMessage("OnComplete");

                if (graph)
                {
                    graph.raycastTarget = true;
                }
                int count = 0;
                foreach (var item in tools)
                {
                    if (item.Complete)
                    {
                        count++;
                    }
                }
                // Only an exact count of 5 starts the finish story. For example, in ordered mode
                // with tools 0 and 1 complete, count is 2 and tools[2] gets touch.
                if (count == 5)
                {
                    StartCoroutine(StartFinishStory());
                }
                else if (useToolInOrder)
                {
                    var current = tools[count];
                    current.SetTouchEnable(true);
                }
            }));
        }

        /// <summary>
        /// Waits 1s after the happy pose and 1s after hiding the bar. It then hides the armature by
        /// zero scale and the bandage, starts the finish story, and ends the level when that story
        /// ends.
        /// </summary>
        IEnumerator StartFinishStory()
        {
            mainArmature.animator.CrossFade("3happy", .1f);
            yield return new WaitForSeconds(1);
            LevelPageManager.Instance.uiController.HideFirstBar();
            yield return new WaitForSeconds(1);

            mainArmature.transform.localScale = Vector3.zero;
            bandage.gameObject.SetActive(false);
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
