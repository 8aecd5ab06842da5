/*
 * Opening story for the level. StartStory leads through StartAnimation and ShowArmature to the
 * StartDialogue coroutine. StartDialogue waits 0.3 s, takes the next line and its side from the
 * front of _datas and _direction, switches the armature animation and the speaker icon, plays the
 * voice with text, and waits for its length plus 0.5 s. When the story finishes, the armature is
 * hidden and this story object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

namespace Level2
{
    public class LevelStartStory : LevelStoryBase
    {
        public SpriteRenderer storybg;
        public Bone2D.Armature mainArmature;

        protected override void Start()
        {
            base.Start();
        }

        public override void StartStory()
        {
            base.StartStory();
            StartAnimation();
        }

        protected override void ReadData()
        {
            base.ReadData();
            // Nine sides, one for each line taken from _datas; StartDialogue removes one entry per
            // line, so there must be at least as many entries as lines played.
            var directions = new DD[]
            {
                DD.LEFT, DD.RIGHT, DD.RIGHT, DD.LEFT, DD.RIGHT, DD.LEFT, DD.LEFT, DD.RIGHT, DD.LEFT
            };
            _direction = directions.ToList();
        }

        void StartAnimation()
        {
            ShowArmature();
        }

        private void ShowArmature()
        {
            StartCoroutine(StartDialogue());
        }

        protected override IEnumerator StartDialogue()
        {
            yield return new WaitForSeconds(0.3f);
            var data = _datas[0];
            _datas.RemoveAt(0);
            CheckRoleAnimation(data);
            var dir = _direction[0] == DD.LEFT ? false : true;
            _direction.RemoveAt(0);
            var time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir, () => { });
            yield return new WaitForSeconds(time + 0.5f);
        }

        private void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
        {
            // The state name is the voice path without its first three characters; Play switches
            // to it at once, with no blend.
            var animName = data.filePath.Substring(3);
            var exceptedCount = _totalDialogueCount - _datas.Count;            
            mainArmature.animator.Play(animName);
           
            // timeLine counts speakers from 1, so 1 picks headIcons[0]; an out-of-range value
            // keeps the current icon.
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
            // Scaling to zero hides the armature straight away, and Destroy removes the whole
            // story object at the end of the frame.
            mainArmature.transform.localScale = Vector3.zero;
            Destroy(gameObject);
        }
    }
}
