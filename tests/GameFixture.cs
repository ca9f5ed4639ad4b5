using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Zenject;

// The engine stand-in keeps its state in statics, so the tests run one at a time, in one order.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("ByNameOrderer", "Tests")]

public class ByNameOrderer : ITestCollectionOrderer
{
    public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections) =>
        collections.OrderBy(c => c.DisplayName, StringComparer.Ordinal);
}

/// <summary>
/// The program as the start boots it: the project container and a scene, through the player's own
/// Boot code, with saved data in a folder of this test run.
/// </summary>
public static class GameFixture
{
    [ModuleInitializer]
    internal static void UseOwnDataFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        // The test binaries may be built outside the tree (BUILD_SLOT), so the game's data folders are named.
        string src = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(ThisFile()), "..", "src"));
        Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", Path.Combine(src, "Resources"));
        Environment.SetEnvironmentVariable("UNITY_ASSETBUNDLES_PATH", Path.Combine(src, "AssetBundles"));
    }

    private static string ThisFile([CallerFilePath] string path = null) => path;

    public static DiContainer Project => Boot.Project;
    public static DiContainer Scene => Boot.Scene;

    /// <summary>Loads the scene as the start does and runs the player loop for the given seconds.</summary>
    public static void Load(string sceneName, float seconds = 5f)
    {
        Boot.Start(sceneName);
        RunSeconds(seconds);
    }

    public static void RunSeconds(float seconds) => Program.Execute("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));

    /// <summary>A user's input line, as the start takes it from stdin (tap NAME, drag NAME DX DY, key K, wait S).</summary>
    public static void Input(string line) => Program.Execute(line);

    public static T Resolve<T>() => (Scene ?? Project).Resolve<T>();

    /// <summary>
    /// The start's setting that keeps the game's backend off, for a test of the offline game: set, the running backend
    /// stops and no load starts it; cleared, the next load starts it again (from its store).
    /// </summary>
    public static void KeepBackendOff(bool off)
    {
        Environment.SetEnvironmentVariable(Boot.BackendOffVariable, off ? "1" : null);
        if (off)
        {
            FluxServer.FluxBackend.Stop();
        }
    }
}
