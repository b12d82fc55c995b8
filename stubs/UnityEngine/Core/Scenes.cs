// Stands in for UnityEngine.SceneManagement (Scene, SceneManager, LoadSceneMode) and AsyncOperation. A small working replacement: scenes are the host's registered builders.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal Engine.SceneEntry m_Scene;
        internal float m_Progress;
        internal bool m_Done, m_Queued;
        internal AsyncOperation() { }
        public float progress { get { return m_Progress; } }
        public bool isDone { get { return m_Done; } }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly string m_Name;
        readonly int m_IndexPlusOne;
        internal Scene(string name, int buildIndex) { m_Name = name; m_IndexPlusOne = buildIndex + 1; }
        public string name { get { return m_Name; } }
        public int buildIndex { get { return m_IndexPlusOne - 1; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            var s = Engine.activeScene;
            return s == null ? default(Scene) : new Scene(s.name, s.index);
        }

        /// <summary>
        /// Every load here ignores mode, so Additive takes the same path as Single, unlike Unity,
        /// which keeps the scenes already loaded open on an Additive load.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { Engine.QueueLoad(Engine.FindScene(null, sceneBuildIndex)); }
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Engine.QueueLoad(Engine.FindScene(sceneName, -1)); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Engine.QueueLoadAsync(Engine.FindScene(sceneName, -1)); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { return Engine.QueueLoadAsync(Engine.FindScene(null, sceneBuildIndex)); }
    }
}
