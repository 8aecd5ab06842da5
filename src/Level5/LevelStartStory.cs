/*
 * Plays the Level5 opening dialogue on LevelStoryBase, with every line on the RIGHT side.
 * StartStory starts StartDialogue, which takes the next line from _datas and crossfades
 * mainArmature to the animation named in its path. It then sets the speaker's head icon and plays
 * the line's audio with text. When the story finishes, the armature is hidden and the story object
 * destroys itself.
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
    public class LevelStartStory : LevelStoryBase
    {
        public SpriteRenderer storybg;
        
        public Armature mainArmature;
        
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
            DD[] dds = new DD[]
            {
                DD.RIGHT,
                DD.RIGHT,
                DD.RIGHT,
                DD.RIGHT,
                DD.RIGHT,
            };
            // Five RIGHT entries, one per dialogue line, taken from the front as lines play.
            _direction = dds.ToList();
        }


        private void StartAnimation()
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
            SoundTimeLinePlayer.TimeLineData data = _datas[0];
            _datas.RemoveAt(0);

            CheckRoleAnimation(data);
            
            // RIGHT gives true, and every entry here is RIGHT.
            bool dir = _direction[0] == DD.LEFT ? false : true;
            _direction.RemoveAt(0);
            int index = _totalDialogueCount - _datas.Count;
            float time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir, () => { });
            yield return new WaitForSeconds(time + 0.5f);
            
        }
        
        private void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
        {
            // Animation name is the file path without its first three characters, so a path of
            // xyzabc gives abc.
            var animName = data.filePath.Substring(3);
            var index = _totalDialogueCount - _datas.Count;

            mainArmature.animator.CrossFade(animName,0.1f);
            
            // timeLine 1 selects headIcons[0]; out-of-range values keep the current icon.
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
            // After the base handling, the armature is scaled to zero and this story object is
            // destroyed, so the opening cannot run again from it.
            mainArmature.transform.localScale = Vector3.zero;
            Destroy(gameObject);
        }
    }
}
