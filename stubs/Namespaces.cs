// Stand-in for the Unity engine: the other namespaces that src/ imports, with what it calls of
// them, and the scene registry that a host fills.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
    }

    public enum LoadSceneMode
    {
        Single
    }

    /// <summary>
    /// The host puts a builder for each scene into scenes; LoadScene destroys every object that
    /// DontDestroyOnLoad does not keep, builds the named scene, then tells sceneLoaded.
    /// </summary>
    public static class SceneManager
    {
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string activeScene;
        public static Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName)
        {
            if (!scenes.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError("SceneManager: there is no scene named " + sceneName);
                return;
            }
            foreach (GameObject go in Engine.objects.Where(g => g.transform.parent == null && !g.kept).ToArray())
            {
                Object.Destroy(go);
            }
            activeScene = sceneName;
            build();
            sceneLoaded?.Invoke(new Scene(), LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext
        {
            public bool performed;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text;
    }
}
