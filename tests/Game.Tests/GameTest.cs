using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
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
            ResetStatics();
            Scenes.RegisterAll();
            CharPrefs.Load("Default");
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
        }

        // The statics of the game, the engine and the libraries it calls live across scenes and so across tests:
        // each is put back to the value a new process finds, taken before the first test.
        static readonly Type[] libraries = { typeof(Inventory), typeof(Engine), typeof(UICamera), typeof(ABTestingManager), typeof(gotye.GotyeAPI), typeof(Unibiller), typeof(ChannelPay.ChannelPaySdk) };
        static List<KeyValuePair<FieldInfo, object>> fresh;

        static void ResetStatics()
        {
            if (fresh == null)
            {
                fresh = new List<KeyValuePair<FieldInfo, object>>();
                foreach (Type library in libraries)
                    foreach (Type type in library.Assembly.GetTypes())
                    {
                        if (type.ContainsGenericParameters || type.IsDefined(typeof(CompilerGeneratedAttribute), false)) continue;
                        foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (field.IsLiteral) continue;
                            object value = field.GetValue(null);
                            // A read-only field keeps its object: only a collection's content is put back.
                            if (field.IsInitOnly && (value is Array || !(value is IList || value is IDictionary))) continue;
                            fresh.Add(new KeyValuePair<FieldInfo, object>(field, Copy(value)));
                        }
                    }
            }
            foreach (KeyValuePair<FieldInfo, object> entry in fresh)
            {
                if (!entry.Key.IsInitOnly)
                {
                    entry.Key.SetValue(null, Copy(entry.Value));
                    continue;
                }
                object value = entry.Key.GetValue(null);
                IDictionary dictionary = value as IDictionary;
                if (dictionary != null)
                {
                    dictionary.Clear();
                    foreach (DictionaryEntry e in (IDictionary)entry.Value) dictionary.Add(e.Key, e.Value);
                    continue;
                }
                IList list = (IList)value;
                list.Clear();
                foreach (object item in (IList)entry.Value) list.Add(item);
            }
        }

        /// <summary>A new object holding what the given one holds (a collection keeps its comparer); values and strings as they are.</summary>
        static object Copy(object value)
        {
            if (value == null || value is string || value is Delegate || value is MemberInfo || value.GetType().IsValueType) return value;
            Array array = value as Array;
            if (array != null) return array.Clone();
            if (value is IList || value is IDictionary)
            {
                PropertyInfo comparer = value.GetType().GetProperty("Comparer");
                return comparer == null ? Activator.CreateInstance(value.GetType(), value)
                    : Activator.CreateInstance(value.GetType(), value, comparer.GetValue(value));
            }
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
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
