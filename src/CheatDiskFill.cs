/*
 * Fills device storage with files named disk_fill_N under the persistent data path, growing each
 * file to 1 GiB by writing zeroed blocks of a chosen size. Prepare adds a button that deletes
 * those files, shows DiskUtils' allocated block count, and adds a button that calls
 * DiskUtils.FreeBlock.
 */
using System.IO;
using com.calnero.managers.cheatManager;
using UnityEngine;
using UnityEngine.Assertions;

public class CheatDiskFill : BaseCheat
{
    public override void Prepare()
    {
        CheatArgumentHelper.SetIntArgument(this, "Block Size KB", 1024);
        // Removes every disk_fill_* file in the persistent data path, which is the name pattern
        // ApplyCheat writes.
        CheatArgumentHelper.SetButtonArgument(this, "Clear Disk Fill",
            () => Directory.GetFiles(Application.persistentDataPath, "disk_fill_*")
                .ForEach(File.Delete));

        CheatArgumentHelper.SetInfo(this, "Allocated Block Count", DiskUtils.AllocatedBlockCount().ToString());
        CheatArgumentHelper.SetButtonArgument(this, "Deallocate Block", () => DiskUtils.FreeBlock());
    }

    public override void ApplyCheat()
    {
        int? blockSizeKb = CheatArgumentHelper.GetIntArgument(this, "Block Size KB");

        const long OneKB = 1024;

        // The block is measured in bytes: 1024 KB gives 1024 * 1024 = 1,048,576 bytes, and a
        // missing or non-positive value falls back to 1 KB.
        long blockSize = OneKB;
        if (blockSizeKb.HasValue && blockSizeKb.Value > 0)
        {
            blockSize *= blockSizeKb.Value;
        }

        var block = new byte[blockSize];

        string path = Application.persistentDataPath + "/disk_fill_";
        // The loop has no exit condition, so it fills disk_fill_0, disk_fill_1 and so on in turn
        // until an exception such as an IOException escapes.
        for (int idx = 0;; ++idx)
        {
            using (FileStream fs = new FileStream(path + idx, FileMode.OpenOrCreate))
            {
                // OpenOrCreate plus a seek to the end resumes files left by earlier runs, and a
                // file already at 1 GiB is skipped. A block size that does not divide 1 GiB makes
                // the last write overshoot.
                fs.Seek(0, SeekOrigin.End);
                while (fs.Length < OneKB * 1024 * 1024)
                {
                    fs.Write(block, 0, block.Length);
                    fs.Flush();
                }
            }
        }
    }
}
