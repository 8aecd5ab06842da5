/*
 * Plays the closing dialogue over the main armature. StartStory puts the armature on "19" at speed
 * 0 and starts StartDialogue, which removes the front entry of _datas and of _direction.
 * StartDialogue then sets the armature animation by the entry's position and waits for the sound
 * length plus 0.5s. ReadData fills four directions, one for each of the four animNames.
 */
using Bone2D;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Level1
{
    public class LevelFinishStory : LevelStoryBase
    {
        public Armature mainArmature;
        public SpriteRenderer storybg;

        /// <summary>
        /// Indexed by dialogue position in CheckRoleAnimation, so there is one name per entry, in
        /// order.
        /// </summary>
        string[] animNames = new string[] { "10", "18-1", "18-2", "19" };


        protected override void Start()
        {
            base.Start();
        }

        public override void StartStory()
        {
            base.StartStory();
            mainArmature.animator.Play("19");
            mainArmature.animator.speed = 0;
            StartCoroutine(StartDialogue());
        }

        void StartAnimation()
        {

        }

        void ShowArmature()
        {

        }

        protected override void ReadData()
        {
            base.ReadData();
            _direction = (new DD[] { DD.LEFT,
                DD.RIGHT,
                DD.RIGHT,
                DD.RIGHT,
 }).ToList();
        }


        protected override IEnumerator StartDialogue()
        {
            yield return new WaitForSeconds(0.3f);
            var data = _datas[0];
            _datas.RemoveAt(0);

            CheckRoleAnimation(data);

            // LEFT maps to false, and any other direction maps to true.
            bool dir = _direction[0] == DD.LEFT ? false : true;
            _direction.RemoveAt(0);

            float time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath,data.text, dir, () =>
            {
            });
            yield return new WaitForSeconds(time + .5f);
        }


        void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
        {
            // The entry has already been removed when this runs. With 4 entries in total, the
            // first call sees 3 left and gets id 4-3-1=0, which is "10"; the fourth call gets 3,
            // which is "19".
            int id = _totalDialogueCount - _datas.Count - 1;
            var animName = animNames[id];
            mainArmature.animator.speed = 1;
            mainArmature.animator.CrossFade(animName, .1f);

            // timeLine is 1-based. A value outside headIcons leaves the current icon unchanged.
            int index = (int)data.timeLine - 1;
            if (index >= 0 && index < headIcons.Length)
            {
                bottomText.headIcon.sprite = headIcons[index];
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
