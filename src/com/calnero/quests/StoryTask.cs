using System;

namespace com.calnero.quests
{
    /// <summary>
    /// The story side of a task: the cutscenes played before it, when its timer starts and ends,
    /// and after it, and the share (percent) of its episode it stands for.
    /// </summary>
    [Serializable]
    public class StoryTask
    {
        public int TaskId;
        public string PreSceneId;
        public string TimeStartSceneId;
        public string TimeUpSceneId;
        public string PostSceneId;
        public int Percentage;
    }
}
