// Stand-in for UnityEngine's assets and their components as the game uses them: Texture, Sprite,
// Material (property values kept), TextAsset (text), Animator (the state it was told to play),
// SceneManagement and Social (a sign-in service: never signed in). Written for this project.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetFloat(string name, float value) { values[name] = value; }
        public void SetInt(string name, int value) { values[name] = value; }
        public void SetVector(string name, Vector4 value) { values[name] = value; }
        public void SetColor(string name, Color value) { values[name] = value; }
        public void SetTexture(string name, Texture value) { values[name] = value; }
        public object Get(string name) { return values.TryGetValue(name, out object v) ? v : null; }
        protected internal override Object CloneAsset()
        {
            var copy = new Material();
            foreach (var pair in values) copy.values[pair.Key] = pair.Value;
            return copy;
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played and its normalized time.</summary>
        public string currentState { get; private set; }
        public float normalizedTime { get; private set; }
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentState = stateName;
            this.normalizedTime = normalizedTime;
        }
        public void Update(float deltaTime) { }
    }

    public static class Social
    {
        public static void ShowAchievementsUI() { Debug.Log("Social: not signed in"); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame, as the engine does.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.RequestLoad(sceneName, mode == LoadSceneMode.Additive);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(Engine.SceneName(sceneBuildIndex), mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Engine.RequestUnload(sceneName);
            return new AsyncOperation();
        }
    }
}
