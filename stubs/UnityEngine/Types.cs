// A stand-in for the Unity engine, not Unity: the values, input and components src/ uses.
namespace UnityEngine;

public class SerializeField : System.Attribute
{
}

public struct Vector3
{
  public float x, y, z;

  public Vector3(float x, float y, float z = 0f)
  {
    this.x = x;
    this.y = y;
    this.z = z;
  }

  public static Vector3 zero => new Vector3(0f, 0f);
  public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
  public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

  /// <summary>
  /// Equal when the difference is shorter than 1e-5.
  /// </summary>
  public static bool operator ==(Vector3 a, Vector3 b)
  {
    var d = a - b;
    return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f;
  }

  public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

  public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime) =>
    new Vector3(Damp(current.x, target.x, ref velocity.x, smoothTime), Damp(current.y, target.y, ref velocity.y, smoothTime),
      Damp(current.z, target.z, ref velocity.z, smoothTime));

  /// <summary>
  /// One frame of a critically damped spring that settles in about smoothTime.
  /// </summary>
  private static float Damp(float current, float target, ref float velocity, float smoothTime)
  {
    // Nothing keeps the value from passing the target and there is no speed cap, unlike Unity's
    // SmoothDamp, which checks for both.
    float omega = 2f / smoothTime, t = Time.deltaTime, decay = (float)System.Math.Exp(-omega * t);
    float offset = current - target, slope = velocity + omega * offset;
    velocity = (slope - omega * (offset + slope * t)) * decay;
    return target + (offset + slope * t) * decay;
  }
}

public struct Color
{
  public float r, g, b, a;

  public Color(float r, float g, float b, float a)
  {
    this.r = r;
    this.g = g;
    this.b = b;
    this.a = a;
  }

  public static Color white => new Color(1f, 1f, 1f, 1f);
}

public static class Random
{
  public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
  /// <summary>
  /// NextDouble stays below 1, so max itself never comes back, while Unity's float Range can return
  /// max.
  /// </summary>
  public static float Range(float min, float max) => min + (float)System.Random.Shared.NextDouble() * (max - min);
}

public static class Time
{
  public static float deltaTime;
}

public enum KeyCode { Escape, Return, Space, RightArrow, LeftArrow, UpArrow, DownArrow, W, A, S, D }

public static class Input
{
  internal static System.Collections.Generic.HashSet<KeyCode> _keys = new();
  public static bool GetKeyDown(KeyCode key) => _keys.Contains(key);
}

public static class Application
{
  public static void Quit() => Engine.Quit = true;
}

public static class Mathf
{
  public static float Abs(float f) => System.Math.Abs(f);
  public static float Min(float a, float b) => System.Math.Min(a, b);
}

public class AudioSource : Component
{
  public bool isPlaying;
  public void Play() => isPlaying = true;
  public void Stop() => isPlaying = false;
  public void Pause() => isPlaying = false;
}

public class Collider2D : Component
{
  public float size = 1f;
}

public class Rigidbody2D : Component
{
}

public class Sprite : Object
{
}

public class SpriteRenderer : Component
{
  public Sprite sprite;
  public Color color = Color.white;
}
