/*
 * Plays the opening dialogue over a background and the main armature. Each StartDialogue call
 * takes the front dialogue entry and direction. CheckRoleAnimation then cross-fades the main
 * armature to the state for that line and sets the speaker's head icon. When the story finishes,
 * the story object is destroyed and the armature is hidden by zero scale.
 */
using UnityEngine;
using System.Collections;

namespace Level4
{
	public class LevelStartStory : LevelStoryBase {
		
		public SpriteRenderer storybg;
		public Bone2D.Armature mainArmature;
		private string [] animNames = new string[]{"56"};
		
		protected override void Start() {
			base.Start();
		}
		
		public override void StartStory() {
			base.StartStory();
			StartAnimation();
		}
		
		protected override void ReadData()
		{
			base.ReadData();
			LevelStoryBase.DD [] ds = new LevelStoryBase.DD [] {
				LevelStoryBase.DD.RIGHT, 
				LevelStoryBase.DD.RIGHT
			};
			// Both lines use RIGHT, so dir is true for each.
			_direction = new System.Collections.Generic.List<LevelStoryBase.DD>(ds);
		}
		
		private void StartAnimation() {
			StartCoroutine (StartDialogue ());
		}
		
		private void ShowArmature()
		{
		}
		
		protected override IEnumerator StartDialogue()
		{
			yield return new WaitForSeconds(.3f);
			SoundTimeLinePlayer.TimeLineData data = _datas[0];
			_datas.RemoveAt(0);

			CheckRoleAnimation(data);
			bool dir = (_direction[0] == LevelStoryBase.DD.LEFT) ? false : true;
			_direction.RemoveAt(0);

			int index = _totalDialogueCount - _datas.Count;
						
			float time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir, () => {});			
			yield return new WaitForSeconds(time + 0.5f);
		}
		
		private void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
		{
			int index = _totalDialogueCount - _datas.Count;
			// index is the 1-based line number, counted after the entry was removed; the new state
			// blends in over 0.1 s.
			mainArmature.animator.CrossFade(animNames[index - 1], 0.1f);

			int cindex = (int)data.timeLine;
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
			// DestroyImmediate removes the object at once rather than at the end of the frame; the
			// armature is then hidden by scale rather than destroyed.
			DestroyImmediate(gameObject);
			mainArmature.transform.localScale = Vector3.zero;
		}
	}
}
