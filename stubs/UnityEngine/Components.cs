// Stand-in for the Unity engine: camera, sprites, animation, sound and text. What a player would hear is one console line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize;

        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public class SpriteRenderer : Behaviour
    {
        public Bounds bounds;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public float speed = 1;

        public void SetBool(string name, bool value) => bools[name] = value;

        public void SetTrigger(string name) { }
    }

    public class AudioSource : Behaviour
    {
        public string clip;
        public float pitch = 1;

        public void Play() => Console.WriteLine($"sound: play {clip}");

        public void Pause() => Console.WriteLine($"sound: pause {clip}");

        public void Stop() => Console.WriteLine($"sound: stop {clip}");
    }

    public class TextMesh : Component
    {
        public string text;
    }
}
