// Stand-in for Unity's scene manager (UnityEngine.SceneManagement): the host registers a builder for
// each scene name, as the scene file would hold it.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Scene s_active;
        public static event Action<Scene, Scene> activeSceneChanged;

        /// <summary>Destroys what DontDestroyOnLoad did not keep, builds the scene, then Awake and Start.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject g in Engine.s_objects.ToArray())
                if (g.transform.parent == null && !g.m_keep) Engine.Destroy(g);
            Scene old = s_active;
            s_active = new Scene { name = sceneName };
            Engine.s_building = true;
            try { Engine.s_scenes[sceneName](); }
            finally { Engine.s_building = false; }
            if (activeSceneChanged != null) activeSceneChanged(old, s_active);
            foreach (GameObject g in Engine.s_objects.ToArray()) Engine.Wake(g);
            Engine.StartAll();
        }
    }
}
