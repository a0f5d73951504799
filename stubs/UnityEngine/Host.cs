// Stands in for what the engine's player does on its own: levels, frames, input and quit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        // A fresh engine: everything destroyed without callbacks, clock, input, levels and resources
        // cleared, Random seeded 0, PlayerPrefs read from the file.
        public static void Reset(string prefsPath)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                Engine.DestroyNow(go, false);
            }
            Engine.objects.Clear();
            Engine.behaviours.Clear();
            Engine.coroutines.Clear();
            Engine.toDestroy.Clear();
            Engine.levels.Clear();
            Engine.resources.Clear();
            Engine.touching.Clear();
            Engine.time = 0;
            Engine.timeScale = 1;
            Engine.frame = 0;
            Engine.pendingLevel = -1;
            Engine.pendingOp = null;
            Engine.quitting = false;
            Input.Clear();
            Random.seed = 0;
            PlayerPrefs.Load(prefsPath);
        }

        public static void RegisterLevel(int index, Action build) { Engine.levels[index] = build; }

        public static void LoadLevel(int index) { Engine.LoadLevel(index); }

        // A template: not in the scene, no updates, not found; children parented to it are templates too.
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.template = true;
            return go;
        }

        public static void AddResource(string path, Object asset) { Engine.resources[path] = asset; }

        public static void Frame() { Engine.Frame(); }

        public static void Run(float seconds)
        {
            // Frames are counted at a fixed 50 per second, matching the unscaled 0.02 s step of
            // Time.deltaTime, so Run(1.5f) gives 75 frames and any time under 0.01 s gives none,
            // whatever timeScale is.
            for (int i = (int)Math.Round(seconds * 50); i > 0; i--)
            {
                Engine.Frame();
            }
        }

        public static void KeyUp(KeyCode key) { Input.keysUp.Add(key); }

        public static void Tap(float x, float y)
        {
            Input.mouseUp = true;
            Input.mouse = new Vector3(x, y, 0);
        }

        public static void Tilt(float x) { Input.tilt = new Vector3(x, Input.tilt.y, Input.tilt.z); }

        public static List<GameObject> Roots()
        {
            return Engine.objects.FindAll(go => go.transform.parent == null && !go.template && !go.destroyed);
        }

        public static void Quit()
        {
            SendToScene("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        static void SendToScene(string method)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is MonoBehaviour)
                        {
                            Engine.Call(c, method);
                        }
                    }
                }
            }
        }
    }
}
