// The stand-in's UI components, which draw nothing.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text;
}

public class RawImage : Component
{
    public Texture texture;
}

public class ScrollRect : Component
{
    public Transform content;
}

public class Scrollbar : Component
{
    public float size;
}
