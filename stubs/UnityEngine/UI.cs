// A plain stand-in for Unity's UI: what the game sets on the screen is kept, and nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color32 color;
    }

    public class Text : Component
    {
        public string text;
    }
}
