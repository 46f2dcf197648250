using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The engine rules the game's scripts rest on, run through the frame loop as the player runs it.
    public class EngineTests
    {
        class Recorder : MonoBehaviour
        {
            public List<string> log = new List<string>();
            public GameObject target;
            public Recorder other;
            public List<int> numbers = new List<int>();
            private int hidden = 7;

            public IEnumerator Outer()
            {
                log.Add("outer start");
                yield return StartCoroutine(Inner());
                log.Add("outer end " + Time.time.ToString("0.0"));
            }
            IEnumerator Inner()
            {
                log.Add("inner start");
                yield return new WaitForSeconds(1f);
                log.Add("inner end " + Time.time.ToString("0.0"));
            }
            void Secret(string s) { log.Add("secret " + s); }
            void OnDestroy() { log.Add("destroyed"); }
            public int Hidden { get { return hidden; } set { hidden = value; } }
        }

        static void Frames(int n) { for (int i = 0; i < n; i++) PlayerLoop.Frame(0.5f); }

        [Fact]
        public void InactiveParentHidesChildFromFind()
        {
            PlayerLoop.Reset();
            GameObject root = new GameObject("Root");
            GameObject child = new GameObject("Child");
            child.transform.parent = root.transform;
            Assert.Same(child, GameObject.Find("Root/Child"));
            root.SetActive(false);
            Assert.Null(GameObject.Find("Child"));
        }

        [Fact]
        public void NestedCoroutineWaitsForInnerAndScaledSeconds()
        {
            PlayerLoop.Reset();
            Recorder r = new GameObject("R").AddComponent<Recorder>();
            r.StartCoroutine(r.Outer());
            Assert.Equal(new[] { "outer start", "inner start" }, r.log);
            Frames(1);
            Assert.Equal(2, r.log.Count); // 0.5 s of 1 s
            Frames(1);
            Assert.Equal(new[] { "outer start", "inner start", "inner end 1.0", "outer end 1.0" }, r.log);
        }

        [Fact]
        public void DestroyHappensAtEndOfFrame()
        {
            PlayerLoop.Reset();
            Recorder r = new GameObject("R").AddComponent<Recorder>();
            GameObject go = r.gameObject;
            UnityEngine.Object.Destroy(go);
            Assert.True(go != null);
            Assert.Same(go, GameObject.Find("R"));
            Frames(1);
            Assert.True(go == null);
            Assert.Null(GameObject.Find("R"));
            Assert.Contains("destroyed", r.log);
        }

        [Fact]
        public void SendMessageReachesNonPublicMethodOfActiveObjectOnly()
        {
            PlayerLoop.Reset();
            Recorder r = new GameObject("R").AddComponent<Recorder>();
            r.gameObject.SendMessage("Secret", "a");
            r.gameObject.SetActive(false);
            r.gameObject.SendMessage("Secret", "b", SendMessageOptions.DontRequireReceiver);
            Assert.Equal(new[] { "secret a" }, r.log);
        }

        [Fact]
        public void InstantiateCopiesSerializedFieldsAndRemapsInnerReferences()
        {
            PlayerLoop.Reset();
            GameObject outside = new GameObject("Outside");
            Recorder a = new GameObject("A").AddComponent<Recorder>();
            Recorder b = new GameObject("B").AddComponent<Recorder>();
            b.transform.parent = a.transform;
            a.other = b;
            a.target = outside;
            a.numbers.Add(1);
            a.Hidden = 9;

            Recorder copy = UnityEngine.Object.Instantiate(a);
            Assert.Equal("A(Clone)", copy.name);
            Assert.NotSame(b, copy.other);
            Assert.Same(copy.transform.GetChild(0).GetComponent<Recorder>(), copy.other);
            Assert.Same(outside, copy.target);
            Assert.Equal(new[] { 1 }, copy.numbers);
            Assert.NotSame(a.numbers, copy.numbers);
            Assert.Equal(7, copy.Hidden); // a private field is not serialized
        }

        [Fact]
        public void LevelLoadKeepsOnlyWhatDontDestroyOnLoadMarks()
        {
            PlayerLoop.Reset();
            GameObject uiRoot = new GameObject("UI Root");
            GameObject fader = new GameObject("fader");
            fader.transform.parent = uiRoot.transform;
            UnityEngine.Object.DontDestroyOnLoad(fader);
            GameObject manager = new GameObject("Manager");
            UnityEngine.Object.DontDestroyOnLoad(manager);
            string loaded = null;
            PlayerLoop.sceneLoader = name => loaded = name;

            Application.LoadLevel("intro");
            Assert.Null(loaded); // at the end of the frame
            Frames(1);
            Assert.Equal("intro", loaded);
            Assert.Equal("intro", Application.loadedLevelName);
            Assert.True(uiRoot == null);
            Assert.Null(fader.transform.parent);
            Assert.Same(fader, GameObject.Find("fader"));
            Assert.Same(manager, GameObject.Find("Manager"));
            PlayerLoop.sceneLoader = null;
        }

        [Fact]
        public void PlayerPrefsAreKeptInTheDataFolderFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "prefs-test-" + Guid.NewGuid().ToString("N"));
            string old = Environment.GetEnvironmentVariable("PLAYER_DATA");
            Environment.SetEnvironmentVariable("PLAYER_DATA", dir);
            try
            {
                PlayerPrefs.SetInt("level", 3);
                PlayerPrefs.SetString("nick", "kim");
                PlayerPrefs.Save();
                Assert.True(File.Exists(Path.Combine(dir, "playerprefs.json")));

                Environment.SetEnvironmentVariable("PLAYER_DATA", dir + "-other");
                Assert.Equal(0, PlayerPrefs.GetInt("level"));
                Environment.SetEnvironmentVariable("PLAYER_DATA", dir);
                Assert.Equal(3, PlayerPrefs.GetInt("level"));
                Assert.Equal("kim", PlayerPrefs.GetString("nick"));
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();
                Environment.SetEnvironmentVariable("PLAYER_DATA", dir + "-other");
                Environment.SetEnvironmentVariable("PLAYER_DATA", dir);
                Assert.False(PlayerPrefs.HasKey("level"));
            }
            finally { Environment.SetEnvironmentVariable("PLAYER_DATA", old); }
        }
    }
}
