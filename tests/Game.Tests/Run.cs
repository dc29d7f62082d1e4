using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the game as the host does, on a save folder of its own.
    /// </summary>
    public static class Run
    {
        public static string newDataPath()
        {
            string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        public static string start(string dataPath = null)
        {
            dataPath = dataPath ?? newDataPath();
            Driver.start(dataPath);
            return dataPath;
        }
    }
}
