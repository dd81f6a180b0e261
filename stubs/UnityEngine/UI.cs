// A stand-in for the Unity engine, not Unity: the UI parts and the scene manager src/ calls.
namespace UnityEngine.UI
{
  public class Image : Component
  {
    public float fillAmount;
  }

  public class Button : Component
  {
    public ClickEvent onClick = new();

    public class ClickEvent
    {
      private System.Action _listeners;
      public void AddListener(System.Action listener) => _listeners += listener;
      /// <summary>
      /// The host's click.
      /// </summary>
      public void Invoke() => _listeners?.Invoke();
    }
  }
}

namespace UnityEngine.SceneManagement
{
  public struct Scene
  {
    public string name;
  }

  public static class SceneManager
  {
    /// <summary>
    /// The scene loads at the end of the frame.
    /// </summary>
    public static void LoadScene(string sceneName) => Engine._pending = sceneName;
    public static Scene GetActiveScene() => new Scene { name = Engine.Scene };
  }
}
