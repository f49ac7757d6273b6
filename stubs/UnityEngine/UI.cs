// Stand-in for the Unity engine's UI components: plain holders, nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public Color color;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Behaviour
    {
        public Color color;
        public Sprite sprite;
    }
}
