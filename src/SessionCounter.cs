using UnityEngine;

/// <summary>
/// To initialize at the game start increment of Session Index
/// </summary>
public class SessionCounter
{
    private const string SessionIndexKey = "SessionIndexKey";

    public static SessionCounter Instance;

    public int CurrentSessionIndex
    {
        get => PlayerPrefs.GetInt(SessionIndexKey);
        private set { }
    }

    /// <summary>
    /// Each construction adds one to the stored count and saves it at once. The first run stores 1,
    /// and constructing twice counts two sessions.
    /// </summary>
    public SessionCounter()
    {
        int curSessionIndex = PlayerPrefs.GetInt(SessionIndexKey, 0) + 1;
        PlayerPrefs.SetInt(SessionIndexKey, curSessionIndex);
        PlayerPrefs.Save();

        Debug.Log("SessionCounter: " + curSessionIndex);

        Instance = this;
    }
}
