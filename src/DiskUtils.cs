using System;
using System.IO;
using UnityEngine;

/// <summary>
/// A reserve file of BlockCount blocks in the player's data folder. When the disk fills up, blocks
/// of it can be given back so saves still fit; each change of its size is announced with the
/// number of blocks left.
/// </summary>
public static class DiskUtils
{
    public const int BlockCount = 32;
    public const int BlockSize = 32 * 1024;
    private const string BufferFileName = "disk_buffer";

    public static event Action<int> OnNumberOfBlockChanged;

    private static string BufferPath
    {
        get { return Path.Combine(Application.persistentDataPath, BufferFileName); }
    }

    /// <summary>
    /// Makes the reserve file whole again (BlockCount blocks); false when the disk has no room.
    /// </summary>
    public static bool AllocateBufferFile()
    {
        int before = AllocatedBlockCount();
        try
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            using (var file = new FileStream(BufferPath, FileMode.OpenOrCreate, FileAccess.Write))
            {
                file.SetLength((long) BlockCount * BlockSize);
            }
        }
        catch (IOException)
        {
            return false;
        }
        catch (UnauthorizedAccessException)
        {
            return false;
        }
        if (before != BlockCount)
        {
            Announce();
        }
        return true;
    }

    public static int AllocatedBlockCount()
    {
        var info = new FileInfo(BufferPath);
        return info.Exists ? (int) (info.Length / BlockSize) : 0;
    }

    /// <summary>
    /// Gives one block of the reserve back to the disk.
    /// </summary>
    public static void FreeBlock()
    {
        int count = AllocatedBlockCount();
        if (count == 0)
        {
            return;
        }
        using (var file = new FileStream(BufferPath, FileMode.Open, FileAccess.Write))
        {
            file.SetLength((long) (count - 1) * BlockSize);
        }
        Announce();
    }

    private static void Announce()
    {
        if (OnNumberOfBlockChanged != null) OnNumberOfBlockChanged(AllocatedBlockCount());
    }
}
