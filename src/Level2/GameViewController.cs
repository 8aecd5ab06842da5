/*
 * Runs this level's scene: it zooms the character container, plays the start story and reacts to
 * the five tools. Tool 1 is a soap-then-brush cleaning chain handled by the hover callbacks. Tools
 * 2 to 5 open popups through the UI controller, and their Done handlers report completion. Every
 * completion goes through SetToolDone, which locks the tool, plays effects and, 1.8 s later,
 * counts the finished tools. The count either ends the level or, when useToolInOrder is set,
 * enables the next tool.
 */
using Bone2D;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Level2
{
    public class GameViewController : BaseView
    {
        [Header("是否按顺序使用工具")]
        public bool useToolInOrder = false;

        [Space]
        public Transform container;

        [Space]
        public LevelStartStory startStory = null;

        public LevelFinishStory finishStory = null;

        [Space]
        public UIToolCompleteCheck[] tools;

        [Space]
        public Armature mainArmature;

        public RectTransform brushTool;

        /// <summary>
        /// callBack runs when the start story raises OnStoryEnd and must not be null.
        /// </summary>
        public void ShowStory(System.Action callBack)
        {
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
            startStory.StartStory();
            startStory.OnStoryEnd += ()=> {
                callBack();
            };
        }

        protected override void PreLoadComplete()
        {
            base.PreLoadComplete();
        }

        #region 动画表现
        /// <summary>
        /// Scale and local position tween together over 0.4 s with OutQuart. ZoomOut returns to
        /// scale 1 at the origin.
        /// </summary>
        public void ZoomInBody()
        {
            container.DOScale(1.5f, 0.4f).SetEase(Ease.OutQuart);
            container.DOLocalMove(new Vector3(-0.31f, 2.64f), 0.4f).SetEase(Ease.OutQuart);
        }

        public void ZoomInHead(System.Action callBack = null)
        {
            container.DOScale(1.8f, 0.4f).SetEase(Ease.OutQuart);
            container.DOLocalMove(new Vector3(-0.5f, -2.6f), 0.4f).SetEase(Ease.OutQuart).OnComplete(() =>
            {
                if (callBack != null)
                    callBack();
            });
        }

        public void ZoomOut(System.Action callBack = null)
        {
            container.DOScale(1f, 0.4f).SetEase(Ease.OutQuart);
            container.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.OutQuart).OnComplete(() =>
            {
                if (callBack != null)
                    callBack();
            });
        }

        void ShowMainArmature()
        {
            // SetRelative makes -7.68 an offset, so the armature moves 7.68 units left of where it
            // is.
            mainArmature.transform.DOLocalMoveX(-7.68f, 0.7f).SetRelative();
        }
        #endregion

        #region 关卡交互实现
        public void OnTool1Hover(CollisionTriggerTool tool)
        {
        }

        /// <summary>
        /// Hides the soap tool, pops the brush in from scale 0 and shows a 3 s hint from the brush
        /// to the world origin.
        /// </summary>
        public void OnSoapToolCompelete()
        {
            brushTool.gameObject.SetActive(true);
            brushTool.localScale = Vector3.zero;
            brushTool.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
            tools[0].gameObject.SetActive(false);
            LevelPageManager.Instance.uiController.ShowHandTip(brushTool.position, new Vector3(0, 0.0f, 0), 3f);
        }

        /// <summary>
        /// Each call removes 0.02 alpha from the touched sprite. Starting from 1, it reaches the
        /// 0.1 threshold after about 45 calls, is then set fully transparent, and its collider is
        /// removed.
        /// </summary>
        public void OnBrushHover(CollisionTriggerTool tool)
        {
            Transform go = tool.currentCollider.transform;
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            Color color = sr.color;
            color.a -= 0.02f;
            if (color.a <= 0.1f)
            {
                color.a = 0;
                // The callback clears all foam and sends the brush back. Once the brush has
                // returned, the foam tool snaps home instantly (backDuring = 0) and reappears, the
                // brush hides and tool 1 is marked done.
                tool.RemoveCurrentCollider(() =>
                {
                    tool.GetComponent<FoamCleanTool>().RemoveAllFoam();
                    Debug.Log("=======1=======");
                    tool.drager.BackPosition();
                    tool.drager.OnTweenOverAction += (obj) => {
                        Debug.Log("=======2=======");
                        FoamTool foamTool = tools[0].GetComponent<FoamTool>();
                        foamTool.drager.backDuring = 0;
                        foamTool.drager.BackPosition();
                        tool.StopSounds();
                        foamTool.gameObject.SetActive(true);
                        tool.gameObject.SetActive(false);
                        SetToolDone(foamTool.gameObject);
                        AudioManager.Instance.PlaySoundEffect("Vo/30");
                    };
                }, true);

                // The float cast avoids integer division; for example, total 10 and target 4 gives
                // (10 - 4) / 10 = 0.6.
                float progress = (float)(tool.totalColliderCount - tool.targetColliderCount) / tool.totalColliderCount;
                Messenger.DispatchEvent("event_set_progress_indicator_progress", tool.name, progress);

                // The particle burst plays where the cleaned sprite was.
                LevelPageManager.Instance.quanpingsmallParticle.transform.position = go.position;
                LevelPageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
            }
            sr.color = color;
        }

        public void OnTool2Hover(CollisionTriggerTool tool)
        {
        }

        public void OnTool2Click(CollisionTriggerTool tool)
        {
            // The popup opens from this tool's position; it reports back through OnCultureDone.
            LevelPageManager.Instance.uiController.ShowJigsawCulturePopup(tool.transform);
        }

        public void OnCultureDone()
        {
            // Unlike the brush burst, these bursts play at the world origin.
            LevelPageManager.Instance.quanpingsmallParticle.transform.position = Vector3.zero;
            LevelPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            SetToolDone(tools[1].gameObject);
        }

        public void OnTool3Hover(CollisionTriggerTool tool)
        {
        }

        public void OnTool3Click()
        {
            // Completion arrives at OnObtainEvidenceDone.
            LevelPageManager.Instance.uiController.ShowObtainEvidencePopup(tools[2].transform);
        }

        public void OnObtainEvidenceDone()
        {
            LevelPageManager.Instance.quanpingsmallParticle.transform.position = Vector3.zero;
            LevelPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            SetToolDone(tools[2].gameObject);
        }

        public void OnTool4Hover(CollisionTriggerTool tool)
        {
        }

        public void OnTool4Click()
        {
            // Completion arrives at OnSeperateEvidenceDone.
            LevelPageManager.Instance.uiController.ShowSeperateEvidencePopup(tools[3].transform);
        }

        public void OnSeperateEvidenceDone()
        {
            LevelPageManager.Instance.quanpingsmallParticle.transform.position = Vector3.zero;
            LevelPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            SetToolDone(tools[3].gameObject);
        }

        public void OnTool5Hover(CollisionTriggerTool tool)
        {
        }

        public void OnTool5Click()
        {
            // Completion arrives at OnCuvetteDone.
            LevelPageManager.Instance.uiController.ShowCuvettePopup(tools[4].transform);
            AudioManager.Instance.PlaySoundEffect("Vo/34");
        }

        public void OnCuvetteDone()
        {
            LevelPageManager.Instance.quanpingsmallParticle.transform.position = Vector3.zero;
            LevelPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            SetToolDone(tools[4].gameObject);
        }

        /// <summary>
        /// Dragging and raycasts are switched off at once so the tool cannot be used again during
        /// the effect. At 1.5 s a star spawns from Resources and, after 0.5 s, flies to 0.2 right
        /// of the tool and is destroyed on arrival. At 1.8 s the tool receives OnComplete, its
        /// raycasts come back and the completed tools are counted.
        /// </summary>
        void SetToolDone(GameObject t)
        {
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            CollisionTriggerTool ctt = t.GetComponent<CollisionTriggerTool>();
            if (ctt)
            {
                ctt.SetDragEnable(false);
            }
            var image = t.GetComponent<Image>();
            if (image)
            {
                image.raycastTarget = false;
            }

            StartCoroutine(DelayCallBack(1.5f, () =>
            {
                AudioManager.Instance.PlaySoundEffect("UI/tool_done");
                var imgPref = Resources.Load<Transform>("StarAnimImage");
                Transform StarAnimImage = Instantiate(imgPref);
                StarAnimImage.DOMove(t.transform.position + new Vector3(0.2f, 0, 0), 0.5f).SetDelay(0.5f)
                    .OnComplete(() =>
                    {
                        Destroy(StarAnimImage.gameObject);
                    });
            }));

            LevelPageManager.Instance.quanpingParticle.Play();

            StartCoroutine(DelayCallBack(1.8f, () =>
            {
                // SendMessage logs an error if no component on the tool handles OnComplete.
                t.SendMessage("OnComplete");

                if (image)
                {
                    image.raycastTarget = true;
                }

                int len = 0;
                // This counts complete tools in any order, but the next tool is picked by that
                // count. For example, with two done, tools[2] is enabled.
                foreach (var item in tools)
                {
                    if (item.Complete)
                    {
                        len++;
                    }
                }

                if (len == 5)
                {
                    LevelPageManager.Instance.PlayRandomSound();
                    StartCoroutine(StartFinishStory());
                }
                else if (useToolInOrder)
                {
                    UIToolCompleteCheck tool = tools[len];
                    tool.SetTouchEnable(true);
                }
            }));
        }

        /// <summary>
        /// Waits 1 s after the last tool before completing the level.
        /// </summary>
        IEnumerator StartFinishStory()
        {
            yield return new WaitForSeconds(1f);

            OnGameDone();
        }


        public void OnGameDone()
        {
            LevelPageManager.Instance.SetLevelComplete();
        }
        #endregion
    }
}
