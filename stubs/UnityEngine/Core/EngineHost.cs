// Stand-in for the part of Unity that hosts the game (not a Unity API): reset, scenes, assets, fields, frames, dump.
using System;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// Destroys every scene object (DontDestroyOnLoad ones too, with OnDisable and OnDestroy), forgets assets
        /// and registered scenes, ends coroutines and puts Time back to 0 with timeScale 1.
        /// </summary>
        public static void Reset()
        {
            Engine.Reset();
        }

        /// <summary>The builder that loading this build index runs (SceneManager.LoadScene and LoadScene here).</summary>
        public static void RegisterScene(int buildIndex, Action build)
        {
            Engine.scenes[buildIndex] = build ?? throw new ArgumentNullException(nameof(build));
        }

        /// <summary>
        /// Loads at once: destroys scene objects not kept by DontDestroyOnLoad, makes buildIndex the active scene,
        /// runs its builder, and only then sends Awake and OnEnable to what it made, in creation order.
        /// </summary>
        public static void LoadScene(int buildIndex)
        {
            Engine.LoadScene(buildIndex);
        }

        /// <summary>
        /// A prefab root: it and everything parented under it get no messages, take no part in physics or scene
        /// queries and outlive scene loads. Parent children under it before adding their components.
        /// </summary>
        public static GameObject CreateAsset(string name)
        {
            var asset = new GameObject(name);
            asset.assetRoot = true;
            return asset;
        }

        /// <summary>
        /// Sets a saved field by name (base types searched; works on boxed structs). An IList given for an array or
        /// List field is copied into a new one of the field's element type; nulls are filled as Unity fills them.
        /// </summary>
        public static void SetField(object target, string name, object value)
        {
            Serializer.SetField(target, name, value);
        }

        /// <summary>A new [Serializable] class or struct (private nested types too), nulls filled, then the fields set.</summary>
        public static object NewSerialized(Type type, params (string Name, object Value)[] fields)
        {
            return Serializer.NewSerialized(type, fields);
        }

        /// <summary>
        /// One frame: Start for new behaviours, fixed steps of 0.02 s of scaled time (FixedUpdate then physics),
        /// Start, Update, coroutines, delayed and end-of-frame destroys, then a pending scene load.
        /// </summary>
        public static void RunFrame(float deltaSeconds)
        {
            Engine.RunFrame(deltaSeconds);
        }

        /// <summary>
        /// What the screen shows: one line per active scene object (indented by hierarchy) with its world position
        /// and scale, then "  - " lines for its enabled components that describe themselves.
        /// </summary>
        public static string Dump()
        {
            return Engine.Dump();
        }
    }
}
