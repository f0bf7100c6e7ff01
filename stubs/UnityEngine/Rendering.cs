// Stand-in for UnityEngine's rendering types (the engine is not rebuilt): nothing is drawn, the state is kept for the host to show.
using System.Collections.Generic;

namespace UnityEngine {
  public class Renderer : Component {
    public bool enabled { get; set; } = true;
    public Material material { get; set; }
    public string sortingLayerName { get; set; } = "Default";
  }

  public class Material : Object {
    public Material(string name) { this.name = name; }
  }

  public class Texture : Object {
    public int width { get; protected set; }
    public int height { get; protected set; }
  }

  public class Texture2D : Texture {
    public Texture2D(int width, int height) { this.width = width; this.height = height; }
  }

  public class ParticleSystem : Component { }

  public static class GUILayout {
    public static readonly List<string> labels = new List<string>();
    public static void Label(string text) => labels.Add(text);
  }

  public static class Cursor {
    public static Texture2D current { get; private set; }
    public static Vector2 hotspot { get; private set; }
    /// <summary>
    /// The cursor mode is ignored here; Unity uses it to choose a hardware or software cursor.
    /// </summary>
    public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) {
      current = texture; Cursor.hotspot = hotspot;
    }
  }
}
