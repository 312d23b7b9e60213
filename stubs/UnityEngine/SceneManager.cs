// A plain stand-in for the Unity engine: scene loading by build index. The start program registers
// a builder for each scene in build order.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Action[] builders = new Action[0];
        internal static int pending = -1;
        internal static Scene active;

        /// <summary>
        /// The scene is replaced at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            pending = sceneBuildIndex;
        }

        public static Scene GetActiveScene()
        {
            return active;
        }
    }
}
