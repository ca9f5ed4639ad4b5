using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Zenject;

/// <summary>
/// Keeps the game from running twice on the same saved data: the running game holds a lock file
/// with its process id in the data folder; a game that finds the lock held by another live
/// process shows MultipleSessionPopup, which quits.
/// </summary>
public class MultipleSessionListener : IInitializable, IDisposable
{
    private const string LockFileName = "session.lock";

    [Inject] private PopupManager _popupManager;

    private bool _ownsLock;

    private static string LockPath
    {
        get { return Path.Combine(Application.persistentDataPath, LockFileName); }
    }

    public void Initialize()
    {
        int currentId = Process.GetCurrentProcess().Id;
        int holderId;
        if (File.Exists(LockPath) && int.TryParse(File.ReadAllText(LockPath).Trim(), out holderId) &&
            holderId != currentId && IsAlive(holderId))
        {
            _popupManager.Show<MultipleSessionPopup>();
            return;
        }

        Directory.CreateDirectory(Path.GetDirectoryName(LockPath));
        File.WriteAllText(LockPath, currentId.ToString());
        _ownsLock = true;
    }

    public void Dispose()
    {
        if (_ownsLock && File.Exists(LockPath))
        {
            File.Delete(LockPath);
        }

        _ownsLock = false;
    }

    private static bool IsAlive(int processId)
    {
        try
        {
            return !Process.GetProcessById(processId).HasExited;
        }
        catch (ArgumentException)
        {
            return false;
        }
    }
}
