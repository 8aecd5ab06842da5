/*
 * Plays the Level5 closing dialogue on top of LevelStoryBase. StartStory shows mainArmature and
 * starts StartDialogue. StartDialogue takes the next line from _datas and its side from
 * _direction, then crossfades the armature to the animation named by the line's file path. It also
 * plays the line's audio with text. ReadData supplies six alternating sides.
 */
using System.Collections;
using System.Collections.Generic;
using Bone2D;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Level5
{
    public class LevelFinishStory : LevelStoryBase
    {
        public Armature mainArmature;
        public ParticleSystem loveParticle;
        


        protected override void Start()
        {
            base.Start();
        }

        public override void StartStory()
        {
            base.StartStory();
            StartAnimation();
        }

        

        private void StartAnimation()
        {
            ShowArmature();
        }

        private void ShowArmature()
        {
            mainArmature.transform.localScale = Vector3.one;
            StartCoroutine(StartDialogue());
        }

        protected override void ReadData()
        {
            base.ReadData();
            DD[] dds = new DD[]
            {
                DD.LEFT,
                DD.RIGHT,
                DD.LEFT,
                DD.RIGHT,
                DD.LEFT,
                DD.RIGHT
            };
            // Six entries, LEFT and RIGHT in turn, one per dialogue line; they are taken from the
            // front in step with _datas.
            _direction = dds.ToList();
        }

        protected override IEnumerator StartDialogue()
        {
            yield return new WaitForSeconds(0.3f);
            SoundTimeLinePlayer.TimeLineData data = _datas[0];
            _datas.RemoveAt(0);

            // Number of lines taken so far. With six lines in total, taking the first leaves five
            // in _datas, so index is 1; the sixth, last line waits an extra 0.5 s.
            int index = _totalDialogueCount - _datas.Count;
            if (index == 6)
            {
                yield return new WaitForSeconds(0.5f);
            }
            CheckRoleAnimation(data);
            // LEFT maps to false and RIGHT to true for the text side.
            bool dir = _direction[0] == DD.LEFT ? false : true;
            _direction.RemoveAt(0);
            float time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir, () => { });
            yield return new WaitForSeconds(time + 0.5f);
        }

        private void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
        {
            // The animation name is the file path with its first three characters removed.
            var animName = data.filePath.Substring(3);
            var index = _totalDialogueCount - _datas.Count;
            // The fourth and fifth dialogue lines also play loveParticle.
            if (index == 4 || index == 5)
            {
                loveParticle.Play();
            }

            mainArmature.animator.CrossFade(animName,0.1f);

            // timeLine is 1-based: 1 picks headIcons[0], and values outside the array leave the
            // icon as it was.
            var headIndex = (int)data.timeLine - 1;
            if (headIndex>=0&&headIndex<headIcons.Length)
            {
                bottomText.headIcon.sprite = headIcons[headIndex];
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
        }
    }
}
