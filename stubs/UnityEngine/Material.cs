// Plain stand-in for the Unity engine's Material and Shader: holders of named values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return Get<Texture>("_MainTex"); } set { m_Values["_MainTex"] = value; } }

        /// <summary>White when the colour was never set.</summary>
        public Color GetColor(string propertyName)
        {
            object v;
            return m_Values.TryGetValue(propertyName, out v) ? (Color)v : Color.white;
        }
        public void SetColor(string propertyName, Color color) { m_Values[propertyName] = color; }
        public void SetFloat(string propertyName, float value) { m_Values[propertyName] = value; }
        public void SetTexture(string propertyName, Texture texture) { m_Values[propertyName] = texture; }
        public void SetVector(string propertyName, Vector4 vector) { m_Values[propertyName] = vector; }

        T Get<T>(string propertyName) where T : class
        {
            object v;
            return m_Values.TryGetValue(propertyName, out v) ? v as T : null;
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>A blank shader of that name (there are no shader assets here).</summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }
}
