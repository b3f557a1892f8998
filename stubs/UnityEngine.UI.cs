/*
 * Stand-in for the engine's UI, scene and event parts (UnityEngine.UI, UnityEngine.SceneManagement,
 * UnityEngine.Events): only what src/ and the start (example/) call. The host registers its scenes
 * by name; a scene load happens at the end of the frame.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = new Color(1, 1, 1);
        public float fillAmount = 1f;
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class RawImage : Component
    {
        public Texture texture;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The host's scenes: each makes its objects.
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static void LoadScene(string sceneName)
        {
            PlayerLoop.sceneToLoad = sceneName;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
