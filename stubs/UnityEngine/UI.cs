// Stands in for the Unity engine so that the scripts in src/ run here: the UI parts that the scripts fill in.
namespace UnityEngine.UI
{
    public sealed class Text : Behaviour
    {
        [SerializeField]
        private string _text = string.Empty;

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }
    }

    public sealed class Image : Behaviour
    {
        [SerializeField]
        private Sprite _sprite;
        [SerializeField]
        private Color _color = new Color(1f, 1f, 1f, 1f);

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }
    }

    public sealed class Slider : Behaviour
    {
        [SerializeField]
        private float _value;

        public float value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
