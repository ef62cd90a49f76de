using System;
using System.IO;
using Start;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test gets a fresh engine, the start's scene registry and its own data folder.</summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string dataDir;

        protected GameTest()
        {
            dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(Application.DataFolderSetting, dataDir);
            Debug.quiet = true;
            Engine.RethrowErrors = true;
            Engine.Reset();
            Scenes.RegisterAll();
            // The game keeps the world, the user data and the character in statics across scenes.
            Syravia.Terrain.chunk.TerrainLoader.GlobalPersistence = null;
            UserDataPrefs.ReleaseInstance();
            NGUITools.mute = false;
            LDDailyAwards.Valid = false;
            CharPrefs.Load("Default");
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
        }

        /// <summary>Into the world of a new character, as the character panel's create path leads there.</summary>
        protected static void PlayNewCharacter(string name)
        {
            UserDataPrefs.ReleaseInstance();
            DiamondDataPrefs.Reload();
            CharPrefs.Create(name);
            PlayerPrefs.SetString("DefaultCharacter", name);
            Engine.LoadScene("PlayingMobile");
        }

        /// <summary>Builds objects as a scene does: their Awake and OnEnable run once the builder is done.</summary>
        protected static T Build<T>(Func<T> builder)
        {
            T result = default(T);
            Engine.Build(delegate { result = builder(); });
            return result;
        }
    }

    /// <summary>Records what a component sends to its event receiver.</summary>
    public class Receiver : MonoBehaviour
    {
        public float lastValue = float.NaN;

        void OnValue(float value)
        {
            lastValue = value;
        }
    }
}
