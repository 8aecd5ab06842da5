/*
 * Plays the closing scene. An arrest animation runs on one armature, which is then destroyed, and
 * the main armature takes over for the spoken lines. Each StartDialogue call consumes the front
 * entry of both the dialogue data and the direction list. CheckRoleAnimation then picks the main
 * armature's animation state from how many lines have been spoken.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Level4
{
	public class LevelFinishStory : LevelStoryBase
	{
		public Bone2D.Armature mainArmature;
		public Bone2D.Armature allenArrestArmature;
		
		private string [] animNames = new string[]{"62", "63"};
		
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
			AudioManager.Instance.PlaySoundEffect("Sounds/LV4/handcuffs");
			AudioManager.Instance.PlaySoundEffect("Vo/add2");
			allenArrestArmature.PlayAnimationByIndex(0, () => {
				StartCoroutine(DelayCall(1.0f, () => {
             		Destroy(allenArrestArmature.gameObject);
             		mainArmature.transform.localScale = Vector3.one;
					mainArmature.animator.Play("62");
					// Speed 0 holds the first state frozen until CheckRoleAnimation sets the speed
					// back to 1.
					mainArmature.animator.speed = 0;
					StartCoroutine(StartDialogue());
				}));
			});
		}
		
		protected override void ReadData()
		{
			base.ReadData();
			LevelStoryBase.DD [] ds = new LevelStoryBase.DD [] {
				LevelStoryBase.DD.RIGHT, 
				LevelStoryBase.DD.LEFT
			};
			// There is one direction per line, consumed from the front; LEFT makes dir false, and
			// any other value makes it true.
			_direction = new System.Collections.Generic.List<LevelStoryBase.DD>(ds);
		}
		
		
		protected override IEnumerator StartDialogue()
		{		
			yield return new WaitForSeconds(.3f);
			SoundTimeLinePlayer.TimeLineData data = _datas[0];
			_datas.RemoveAt(0);

			CheckRoleAnimation(data);
			bool dir = (_direction[0] == LevelStoryBase.DD.LEFT) ? false : true;
			_direction.RemoveAt(0);

			float time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir, () => {});
			yield return new WaitForSeconds(time + 0.5f);
		}
		
		private void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
		{
			// This is computed after the entry is removed, so it is the 1-based line number. With
			// two lines, the first gives 1 and plays animNames[0].
			int index = _totalDialogueCount - _datas.Count;

			mainArmature.animator.speed = 1;
			mainArmature.animator.Play(animNames[index - 1]);

			// Only the first line schedules the struggle sounds.
			if(index == 1){
				AudioManager.Instance.PlaySoundEffect("Sounds/LV4/struggle", 1, 0.5f);
				AudioManager.Instance.PlaySoundEffect("Sounds/LV4/struggle", 1, 3f);
				AudioManager.Instance.PlaySoundEffect("Sounds/LV4/struggle", 1, 5.5f);	
			}
            
			int cindex = (int) data.timeLine;
			// timeLine is used as a 1-based index into headIcons; a value out of range leaves the
			// current icon unchanged.
			if (cindex - 1 >= 0 && cindex - 1 < headIcons.Length)
			{
				bottomText.headIcon.sprite = headIcons[cindex - 1];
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
