// Stand-in for the Unity engine: GUI, and plain stand-ins for the renderer, audio, vibration and the
// log, which say on the console that they were used.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public static readonly List<string> buttons = new List<string>(); // drawn this frame, for the host to show

        // GUI rects have their origin top left.
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            buttons.Add(text);
            return Input.mouseButtonDown && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
        }
    }

    public class GUIStyle
    {
        public int fontSize;
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public int fontSize;
    }

    public class GUITexture : Behaviour
    {
        public Rect pixelInset;

        public bool HitTest(Vector2 screenPosition) => new Rect(transform.position.x * Screen.width + pixelInset.x,
            transform.position.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height).Contains(screenPosition);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Handheld.Vibrate");
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float pitch = 1, volume = 1;
        public void PlayOneShot(AudioClip clip, float volumeScale) => Debug.Log($"AudioSource.PlayOneShot {clip.name} at {volumeScale}");
    }

    // Its enabled says which view is shown.
    public class Camera : Behaviour { }

    public class Renderer : Component
    {
        public readonly Material material = new Material();
    }

    public class Material : Object
    {
        public Vector2 mainTextureScale = new Vector2(1, 1);
    }
}
