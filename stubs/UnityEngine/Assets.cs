// Stand-in for UnityEngine's assets and their components as the game uses them: Texture, Sprite,
// Material, TextAsset (text), Animator (the state it was told to play), SceneManagement and
// Social (a sign-in service: never signed in). Written for this project.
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
        public void SetFloat(string name, float value) { }
        public void SetInt(string name, int value) { }
        public void SetVector(string name, Vector4 value) { }
        public void SetColor(string name, Color value) { }
        public void SetTexture(string name, Texture value) { }
        /// <summary>The copy is a new material, with an instance id of its own.</summary>
        protected internal override Object CloneAsset() { return new Material(); }
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played.</summary>
        public string currentState { get; private set; }
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; }
        public void Update(float deltaTime) { }
    }

    public static class Social
    {
        public static void ShowAchievementsUI() { Debug.Log("Social: not signed in"); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class AsyncOperation : YieldInstruction { }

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
