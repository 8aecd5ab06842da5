/*
 * Plays an opening story: StartStory starts the StartDialogue coroutine, which waits 0.3 s and
 * then takes the next entry from the front of _datas and the matching DD value from the front of
 * _direction. It sets the armature animation and head icon, adds scene sound effects for certain
 * steps, plays the voice line with its text, and waits for it to end plus half a second. ReadData
 * fills _direction with six values, consumed in the same order as the dialogue entries. When the
 * story finishes, the level's background music starts looping and this object destroys itself.
 */
using Bone2D;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Level1
{
    public class LevelStartStory : LevelStoryBase
    {
        public SpriteRenderer storybg;
        public Armature mainArmature;

        public void Awake()
        {
        }

        override protected void Start()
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
            DD[] ddArray =
            {
                DD.RIGHT,
                DD.RIGHT,DD.LEFT,DD.LEFT,DD.RIGHT,DD.LEFT
            };
            _direction = ddArray.ToList();
        }

        private void StartAnimation()
        {
            ShowArmature();
        }

        private void ShowArmature()
        {
            StartCoroutine(StartDialogue());
        }
        /// <summary>
        /// 对话开始启动保证协成开始和gameobject激活的生命周期重合
        /// </summary>
        protected override IEnumerator StartDialogue()
        {
            yield return new WaitForSeconds(0.3f);
            var data = _datas[0];
            _datas.RemoveAt(0);
            CheckRoleAnimation(data);
            // Only DD.RIGHT gives true; any other value gives false.
            var dir = _direction[0] == DD.RIGHT ? true : false;
            _direction.RemoveAt(0);
            // The 1-based number of the entry just taken: with _totalDialogueCount 6 and five
            // entries left, it is 1.
            var index = _totalDialogueCount - _datas.Count;
            switch (index)
            {
                case 1:
                    // Step 1 layers three fight sounds, with third arguments 0, 0.5 and 1.4, then
                    // holds 2.5 s before the voice line.
                    AudioManager.Instance.PlaySoundEffect("Sounds/LV1/fight", 1f, 0f);
                    AudioManager.Instance.PlaySoundEffect("Sounds/LV1/fight", 1f, .5f);
                    AudioManager.Instance.PlaySoundEffect("Sounds/LV1/fight", 1f, 1.4f);
                    yield return new WaitForSeconds(2.5f);
                    break;
                case 3:
                    AudioManager.Instance.PlaySoundEffect("Sounds/LV1/fight", 1f, 1.7f);
                    AudioManager.Instance.PlaySoundEffect("Sounds/LV1/eric_pain", 1f, 1.8f);
                    break;
                case 4:
                case 5:
                    AudioManager.Instance.PlaySoundEffect("Sounds/LV1/faint", 1f, 0.1f);
                    break;
                case 6:
                    AudioManager.Instance.PlaySoundEffect("Sounds/LV1/fight", 1f, 0.50f);
                    break;
            }
            var time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir,()=>
            {

            });
            // Waits for the duration returned by the voice call plus 0.5 s.
            yield return new WaitForSeconds(time+0.5f);

        }
        private void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
        {
            // The animation state name is the file path without its first three characters, so the
            // rest of the path must match a state in the animator.
            var name = data.filePath.Substring(3);
            mainArmature.animator.Play(name);
            // timeLine is taken as 1-based; an index outside headIcons leaves the current icon
            // unchanged.
            var _index = (int)data.timeLine - 1;
            if (_index >= 0 && _index < headIcons.Length)
            {
                bottomText.headIcon.sprite = headIcons[_index];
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

        override protected void OnStoryFinish()
        {
            base.OnStoryFinish();
            AudioManager.Instance.PlayBgMusic("Sounds/LV1/bg_lv1", true);
            Destroy(this.gameObject);
        }

    }
}
