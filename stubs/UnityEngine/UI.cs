// Stand-in for Unity's UI package (part of the engine, a host, not rebuilt): the components keep what the scripts
// set; Image.SetNativeSize sets sizeDelta to the sprite's size; a Slider keeps its value between min and max.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;

        public Material material { get; set; }
    }

    public sealed class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public sealed class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public void SetNativeSize()
        {
            if (sprite != null) ((RectTransform)transform).sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public sealed class RawImage : Graphic
    {
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;

        public bool IsInteractable() { return interactable; }
    }

    public sealed class Slider : Selectable
    {
        private float current;

        public float minValue { get; set; }

        public float maxValue { get; set; } = 1f;

        public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public sealed class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }

    public sealed class CanvasScaler : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }
}
