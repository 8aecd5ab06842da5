using System.Collections.Generic;

namespace Level6
{
    /// <summary>
    /// The closing story of the game, told in four lines.
    /// </summary>
    public class Level6Story : LevelStoryBase
    {
        public override void StartStory()
        {
            base.StartStory();
            StartCoroutine(StartDialogue());
        }

        protected override void ReadData()
        {
            base.ReadData();
            _direction = new List<DD> { DD.RIGHT, DD.LEFT, DD.RIGHT, DD.LEFT };
        }
    }
}
