/// <summary>
/// Holds the story line type: the voice clip, the speaker (one-based head icon) and the text.
/// </summary>
public class SoundTimeLinePlayer
{
    public class TimeLineData
    {
        public string filePath;
        public float timeLine;
        public string text;
    }
}
