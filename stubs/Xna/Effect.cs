// Part of the XNA 3.1 stand-in (see README.md). Plain stand-ins: an effect holds the techniques and
// parameters that its content lists (the shader itself is missing art), keeps the values set on them and
// draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Xna.Framework.Graphics
{
    public class EffectParameter
    {
        internal EffectParameter(string name) { Name = name; }

        public string Name { get; private set; }
        /// <summary>The value last set.</summary>
        public object Value { get; private set; }

        public void SetValue(int value) { Value = value; }
        public void SetValue(Vector3 value) { Value = value; }
        public void SetValue(Vector3[] value) { Value = value; }
        public void SetValue(Vector4 value) { Value = value; }
        public void SetValue(Matrix value) { Value = value; }
        public void SetValue(Texture value) { Value = value; }
    }

    public class EffectPass
    {
        internal EffectPass(string name) { Name = name; }
        public string Name { get; private set; }
        public void Begin() { }
        public void End() { }
    }

    public class EffectTechnique
    {
        internal EffectTechnique(string name, int passCount)
        {
            Name = name;
            List<EffectPass> passes = new List<EffectPass>();
            for (int i = 0; i < passCount; i++) passes.Add(new EffectPass("P" + i));
            Passes = new EffectCollection<EffectPass>(passes);
        }

        public string Name { get; private set; }
        public EffectCollection<EffectPass> Passes { get; private set; }
    }

    /// <summary>Items by index or by name; a missing name gives null.</summary>
    public class EffectCollection<T> : System.Collections.ObjectModel.ReadOnlyCollection<T>
    {
        private readonly Func<T, string> nameOf;

        internal EffectCollection(IList<T> items) : base(items)
        {
            nameOf = delegate(T item) { return item is EffectPass ? ((EffectPass)(object)item).Name
                : item is EffectTechnique ? ((EffectTechnique)(object)item).Name : ((EffectParameter)(object)item).Name; };
        }

        public T this[string name]
        {
            get
            {
                foreach (T item in this) if (nameOf(item) == name) return item;
                return default(T);
            }
        }
    }

    public class Effect : GraphicsResource
    {
        /// <param name="techniques">Each technique's name and pass count.</param>
        public Effect(GraphicsDevice graphicsDevice, IList<KeyValuePair<string, int>> techniques, IList<string> parameters)
        {
            // XNA builds an effect from compiled shader code and reads its techniques and
            // parameters from that code; this stub takes only their names and pass counts.
            GraphicsDevice = graphicsDevice;
            List<EffectTechnique> list = new List<EffectTechnique>();
            foreach (KeyValuePair<string, int> technique in techniques) list.Add(new EffectTechnique(technique.Key, technique.Value));
            Techniques = new EffectCollection<EffectTechnique>(list);
            Parameters = new EffectCollection<EffectParameter>(parameters.Select(name => new EffectParameter(name)).ToList());
            CurrentTechnique = list.Count > 0 ? list[0] : null;
        }

        public EffectCollection<EffectTechnique> Techniques { get; private set; }
        public EffectCollection<EffectParameter> Parameters { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }

        public void Begin() { }
        public void End() { }
        public void CommitChanges() { }
    }

    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice device, EffectPool effectPool)
            : base(device, new[] { new KeyValuePair<string, int>("BasicEffect", 1) }, new[] {
                "DirLight0Direction", "DirLight0DiffuseColor", "DirLight0SpecularColor",
                "DirLight1Direction", "DirLight1DiffuseColor", "DirLight1SpecularColor",
                "DirLight2Direction", "DirLight2DiffuseColor", "DirLight2SpecularColor" })
        {
        }

        /// <summary>
        /// These are plain properties in this stub, so setting one writes nothing to Parameters,
        /// while XNA's BasicEffect passes each value on to its shader parameter.
        /// </summary>
        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Texture2D Texture { get; set; }
        public bool TextureEnabled { get; set; }
        public bool VertexColorEnabled { get; set; }
        public bool LightingEnabled { get; set; }
        public float Alpha { get; set; }
        public Vector3 AmbientLightColor { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public Vector3 EmissiveColor { get; set; }
        public Vector3 SpecularColor { get; set; }
        public float SpecularPower { get; set; }
    }

    public class EffectPool { }

    public class DirectionalLight
    {
        /// <summary>
        /// This stub ignores all three parameters and keeps no light state, while XNA's
        /// DirectionalLight writes its direction and colours through them.
        /// </summary>
        public DirectionalLight(EffectParameter directionParameter, EffectParameter diffuseColorParameter, EffectParameter specularColorParameter)
        {
        }
    }
}
