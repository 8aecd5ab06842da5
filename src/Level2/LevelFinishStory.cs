/*
 * Ending story for the level. StartStory only plays the computer armature's first animation.
 * OnPlayRecord then runs two coroutines side by side: one drives a fixed timeline of Spine and
 * Bone2D animations and ends by revealing the speaker and playing a dialogue line, and the other
 * plays three voice clips back to back. ReadData supplies the speaker-side list that StartDialogue
 * consumes in step with _datas. When the story finishes, the speaker armature fades to black.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

namespace Level2
{
    public class LevelFinishStory : LevelStoryBase
    {
        public SkeletonAnimation mainArmature;
        public SpriteRenderer storybg;
        public Bone2D.Armature miaHandArmature;
        public Bone2D.Armature computerArmature;
        public Bone2D.Armature miaArmature;

        protected override void Start()
        {
            base.Start();
        }

        public override void StartStory()
        {
            base.StartStory();
            StartAnimation();
        }

        void StartAnimation()
        {
            ShowArmature();
        }

        private void ShowArmature()
        {
            computerArmature.PlayAnimationByIndex(0);
        }

        protected override void ReadData()
        {
            base.ReadData();
            // StartDialogue removes one entry from here for each entry it takes from _datas, so
            // this list must have at least as many entries as the lines played.
            var directions = new DD[]
            {
                DD.RIGHT, DD.RIGHT, DD.LEFT, DD.RIGHT, DD.LEFT, DD.RIGHT
            };
            _direction = directions.ToList();
        }

        public void OnPlayRecord()
        {
            StartCoroutine(_PlayRecordAnim());
            StartCoroutine(_PlayRecordVoice());
        }

        private IEnumerator _PlayRecordAnim()
        {
            // The waits below add up to 33.35 s (0.05 + 24.5 + 1 + 1 + 6.8) before the bottom text
            // appears and the first dialogue line starts.
            var entry = mainArmature.state.SetAnimation(0, "alen", false);
            yield return new WaitForSeconds(0.05f);
            mainArmature.transform.localScale = Vector3.one;

            yield return new WaitForSeconds(24.5f);

            yield return new WaitForSeconds(1f);
            miaHandArmature.transform.localScale = Vector3.one;
            miaHandArmature.PlayAnimationByIndex(0);

            yield return new WaitForSeconds(1f);
            mainArmature.state.SetAnimation(0, "alen2", false);

            yield return new WaitForSeconds(6.8f);
            // SetRelative makes -7.68 an offset from the current local x rather than a target, and
            // the lines after it do not wait for this 0.7 s tween.
            miaHandArmature.transform.DOLocalMoveX(-7.68f, 0.7f).SetRelative();

            miaArmature.transform.localScale = Vector3.one;
            bottomText.gameObject.SetActive(true);
            StartCoroutine(StartDialogue());
        }

        private IEnumerator _PlayRecordVoice()
        {
            // Each wait uses the length returned by PlaySoundEffectWithCallBack, so the clips 59,
            // 60 and 61 play one after another without gaps.
            float dt = AudioManager.Instance.PlaySoundEffectWithCallBack("Vo/59", 1f);
            yield return new WaitForSeconds(dt);

            dt = AudioManager.Instance.PlaySoundEffectWithCallBack("Vo/60", 1f);
            yield return new WaitForSeconds(dt);

            dt = AudioManager.Instance.PlaySoundEffectWithCallBack("Vo/61", 1f);
        }

        /// <summary>
        /// Plays a single line per call: it takes the front of _datas and _direction, plays it, and
        /// waits for its length plus 0.5 s.
        /// </summary>
        protected override IEnumerator StartDialogue()
        {
            yield return new WaitForSeconds(0.3f);
            var data = _datas[0];
            _datas.RemoveAt(0);
            CheckRoleAnimation(data);
            // LEFT gives false and every other direction gives true; this flag is passed to
            // PlaySoundEffectWithText.
            var dir = _direction[0] == DD.LEFT ? false : true;
            _direction.RemoveAt(0);
            var time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir, () => { });
            yield return new WaitForSeconds(time + 0.5f);
        }

        private void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
        {
            // The Animator state name is the file path without its first three characters, so a
            // path such as "Vo/62" crossfades to state "62".
            var animName = data.filePath.Substring(3);
            var exceptedCount = _totalDialogueCount - _datas.Count;
            miaArmature.animator.CrossFade(animName, 0.1f);

            // timeLine is read as a 1-based speaker number: 1 selects headIcons[0], and values
            // outside 1..headIcons.Length leave the icon unchanged.
            var idx = (int)data.timeLine - 1;
            if (idx >= 0 && idx < headIcons.Length)
            {
                bottomText.headIcon.sprite = headIcons[idx];
            }
        }

        public override void Skip()
        {
            base.Skip();
        }

        public override void SkipAll()
        {
            base.SkipAll();
        }

        protected override void OnStoryFinish()
        {
            base.OnStoryFinish();
            // The generic DOTween.To with a getter and setter on miaArmature.color brings the
            // armature to black over 1 s.
            DOTween.To(() => { return miaArmature.color; }, (c) => { miaArmature.color = c; }, Color.black, 1f);
        }
    }
}
