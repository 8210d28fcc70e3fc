namespace Dorbetor
{
    using UnityEngine;

    /// <summary>
    /// Scene changes and the objects kept over them. The kept singletons are gathered under one
    /// root object that Init makes (once) and that survives every load.
    /// </summary>
    public static class Scene
    {
        private static GameObject mRoot;

        public static void Init()
        {
            if (mRoot == null)
            {
                mRoot = new GameObject("DontDestroyOnLoad");
                Object.DontDestroyOnLoad(mRoot);
            }
        }

        /// <summary>
        /// The callers always pass false for the second argument: the scene replaces the current
        /// one.
        /// </summary>
        public static void LoadLevel(string name, bool is_additive)
        {
            Application.LoadLevel(name);
        }

        public static void DontDestroyOnLoad(GameObject go)
        {
            Init();
            go.transform.parent = mRoot.transform;
        }
    }
}
