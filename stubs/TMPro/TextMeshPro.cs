// Stand-in for the TextMesh Pro classes that src/TMPro lacks (TMP_Asset, TMP_FontAsset, TMP_Text, TextMeshProUGUI, TextMeshPro, TMP_SubMeshUI, TMP_InputField): text objects keep their text, colour, font and material; nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Asset : ScriptableObject { }

    public class TMP_FontAsset : TMP_Asset { }

    public abstract class TMP_Text : MaskableGraphic
    {
        string _text = "";
        Material _sharedMaterial, _fontMaterial;

        public virtual string text { get { return _text; } set { _text = value; } }
        public TMP_FontAsset font { get; set; }
        public int maxVisibleCharacters { get; set; } = 99999;
        public bool autoSizeTextContainer { get; set; }

        public virtual Material fontSharedMaterial
        {
            get { return _sharedMaterial; }
            set { _sharedMaterial = value; _fontMaterial = null; }
        }

        /// <summary>This object's own material: the first read makes it, as a copy of the shared one.</summary>
        public virtual Material fontMaterial
        {
            get
            {
                if (_fontMaterial == null)
                {
                    _fontMaterial = _sharedMaterial != null ? UnityEngine.Object.Instantiate(_sharedMaterial) : new Material();
                    _sharedMaterial = _fontMaterial;
                }
                return _fontMaterial;
            }
            set { _fontMaterial = _sharedMaterial = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    /// <summary>A sub-mesh that TMP makes for fallback fonts and sprites; it has its own material.</summary>
    public class TMP_SubMeshUI : MaskableGraphic
    {
        Material _material;

        public Material material
        {
            get { return _material ?? (_material = new Material()); }
            set { _material = value; }
        }
    }

    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        OnChangeEvent _onValueChanged = new OnChangeEvent();
        string _text = "";

        public OnChangeEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        /// <summary>A new text tells onValueChanged.</summary>
        public string text
        {
            get { return _text; }
            set
            {
                var v = value ?? "";
                if (v == _text) return;
                _text = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
