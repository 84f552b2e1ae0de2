// Stand-in for the Unity engine: camera, sprites, animation, sound and text. What a player would hear is one console line.
using System;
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
        public float speed = 1;

        // Animation is not drawn here, so its parameters go nowhere.
        public void SetBool(string name, bool value) { }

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
