// Stand-in for the engine's player loop: the part of the UnityEngine stand-in that the start
// (host/) drives. It keeps every object, runs frames at a fixed step (Start, Update, coroutines,
// Invoke, LateUpdate), loads and unloads the scenes the start registers, destroys objects and
// carries every printed line. Written for this project; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Seconds of game time one frame lasts.</summary>
        public static float FrameStep = 0.02f;
        /// <summary>Every line the engine and the stand-ins print goes here.</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>Runs once a frame before the behaviours' Update, and after it.</summary>
        public static event Action PreUpdate, PostUpdate;
        /// <summary>Raised when an audio source starts a clip (Play, PlayOneShot, PlayScheduled).</summary>
        public static event Action<AudioSource, AudioClip> AudioStarted;
        public static bool QuitRequested;

        internal static bool Loading;
        static string loadingScene;
        /// <summary>New objects join the scene being loaded, else the first loaded (active) scene.</summary>
        internal static string CurrentSceneForNewObjects { get { return loadingScene ?? (loadedScenes.Count > 0 ? loadedScenes[0] : ""); } }
        /// <summary>Raised by Reset so the stand-ins' own static state starts clean.</summary>
        public static event Action Resetting;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<string> loadedScenes = new List<string>();
        static readonly List<(string name, bool additive)> pendingLoads = new List<(string, bool)>();
        static readonly List<string> pendingUnloads = new List<string>();

        public static void Log(string line) { Output(line); }
        public static void ReportException(Exception e)
        {
            Log("[exception] " + e.GetType().Name + ": " + e.Message + " " + string.Join(" < ", (e.StackTrace ?? "").Split('\n').Take(3).Select(l => l.Trim())));
        }
        internal static void RaiseAudioStarted(AudioSource source, AudioClip clip) { AudioStarted?.Invoke(source, clip); }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void Register(Component c)
        {
            components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
        }
        public static IEnumerable<GameObject> AllObjects() { return objects.Where(o => !o.destroyed).ToList(); }
        internal static IEnumerable<Component> AllComponents() { return components.Where(c => !c.destroyed).ToList(); }
        public static IEnumerable<T> FindAll<T>() { return AllComponents().OfType<T>(); }

        internal static void ActivateTree(GameObject root)
        {
            foreach (GameObject g in root.transform.SelfAndDescendants().ToList())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
                    if (g.activeInHierarchy) b.Activate();
            }
        }

        // ---- scenes -------------------------------------------------------------------------
        /// <summary>Registers a scene builder; the build index is the order of registration.</summary>
        public static void RegisterScene(string name, Action build) { scenes.Add((name, build)); }
        public static string SceneName(int buildIndex) { return scenes[buildIndex].name; }
        internal static void RequestLoad(string name, bool additive) { pendingLoads.Add((name, additive)); }
        internal static void RequestUnload(string name) { pendingUnloads.Add(name); }

        /// <summary>Builds a registered scene now: its objects are made, then woken together.</summary>
        public static void LoadSceneNow(string name, bool additive)
        {
            if (!additive)
            {
                foreach (string s in loadedScenes.ToList()) UnloadSceneNow(s);
                Time.levelLoadTime = Time.time;
            }
            var entry = scenes.FirstOrDefault(s => s.name == name);
            if (entry.build == null) { Debug.LogError("no scene " + name + " to load"); return; }
            int firstNew = objects.Count;
            loadingScene = name;
            Loading = true;
            try { entry.build(); }
            finally { Loading = false; loadingScene = null; }
            loadedScenes.Add(name);
            foreach (GameObject g in objects.Skip(firstNew).ToList())
                if (g.transform.parent == null && g.activeInHierarchy) ActivateTree(g);
        }

        static void UnloadSceneNow(string name)
        {
            if (!loadedScenes.Remove(name)) { Debug.LogError("no scene " + name + " to unload"); return; }
            foreach (GameObject g in objects.Where(o => o.sceneName == name && o.transform.parent == null && !o.destroyed).ToList()) DestroyNow(g);
        }

        // ---- destroying ---------------------------------------------------------------------
        internal static void QueueDestroy(Object obj) { if (obj != null && !destroyQueue.Contains(obj)) destroyQueue.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = go.transform.SelfAndDescendants().ToList();
                foreach (GameObject g in tree)
                    foreach (Behaviour b in g.components.OfType<Behaviour>().ToList()) b.Deactivate();
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToList())
                    {
                        if (c is Behaviour b && b.awoken) b.SendMessageByName("OnDestroy");
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.RemoveAll(o => o.destroyed);
                components.RemoveAll(c => c.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
            }
            else if (obj is Component c)
            {
                // Any component can be destroyed here, a Transform too, while Unity refuses to
                // destroy a Transform and logs an error instead.
                if (c is Behaviour b) { b.Deactivate(); if (b.awoken) b.SendMessageByName("OnDestroy"); }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                components.Remove(c);
                if (c is MonoBehaviour mb) behaviours.Remove(mb);
            }
            else obj.destroyed = true;
        }

        // ---- frames -------------------------------------------------------------------------
        /// <summary>Runs one frame of FrameStep seconds.</summary>
        public static void Step()
        {
            // Each frame lasts the fixed FrameStep (0.02 s by default), unlike Unity, whose frame
            // time varies with the real frame.
            Time.Advance(FrameStep);
            Input.BeginFrame();
            PreUpdate?.Invoke();
            List<MonoBehaviour> snapshot = behaviours.ToList();
            foreach (MonoBehaviour b in snapshot)
            {
                if (!b.isActiveAndEnabled || !b.awoken || b.started) continue;
                b.started = true;
                b.SendMessageByName("Start");
            }
            foreach (MonoBehaviour b in snapshot)
            {
                if (!b.isActiveAndEnabled || !b.started) continue;
                b.ResolveCalls();
                if (b.updateCall == null) continue;
                try { b.updateCall(); } catch (Exception e) { ReportException(e); }
            }
            foreach (MonoBehaviour b in snapshot)
            {
                if (b.destroyed) continue;
                b.RunDueInvokes();
                if (b.gameObject.activeInHierarchy) b.RunCoroutines();
            }
            PostUpdate?.Invoke();
            foreach (MonoBehaviour b in snapshot)
            {
                if (!b.isActiveAndEnabled || !b.started || b.lateUpdateCall == null) continue;
                try { b.lateUpdateCall(); } catch (Exception e) { ReportException(e); }
            }
            // Sound positions move only here, once per frame by that frame's time, whereas Unity's
            // audio runs on its own clock between frames.
            AudioSource.AdvanceAll(Time.deltaTime);
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            while (pendingUnloads.Count > 0 || pendingLoads.Count > 0)
            {
                foreach (string name in pendingUnloads.ToList()) { pendingUnloads.Remove(name); UnloadSceneNow(name); }
                if (pendingLoads.Count > 0)
                {
                    var load = pendingLoads[0];
                    pendingLoads.RemoveAt(0);
                    LoadSceneNow(load.name, load.additive);
                }
            }
        }

        /// <summary>Destroys every object and forgets the scenes, so a new game starts clean.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(g);
            objects.Clear(); components.Clear(); behaviours.Clear(); destroyQueue.Clear();
            scenes.Clear(); loadedScenes.Clear(); pendingLoads.Clear(); pendingUnloads.Clear();
            AudioStarted = null;
            QuitRequested = false;
            loadingScene = null;
            Resetting?.Invoke();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            Random.InitState(0);
        }
    }
}
