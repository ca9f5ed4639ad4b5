/// <summary>
/// Serializable speaker description that a speech indexes by side.
/// </summary>
[System.Serializable]
public class Speaker
{
    public string speakerName;
    public string spriteName;
    public string speakerId;
    public string emotionPrefabName;
    public Side side;
}
