// Stand-in for TextMesh Pro, not the package: text components that hold what they were given.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        private Material m_fontMaterial;
        public string text;
        public Color color = new Color(1f, 1f, 1f);

        public float alpha
        {
            get { return color.a; }
            set { color.a = value; }
        }

        public Material fontMaterial
        {
            get { return m_fontMaterial ?? (m_fontMaterial = new Material()); }
            set { m_fontMaterial = value; }
        }
    }

    public class TMP_InputField : MonoBehaviour
    {
        public string text = string.Empty;
    }
}
