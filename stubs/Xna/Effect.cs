// Stand-in for XNA 3.1 (see README): Effect keeps its techniques and parameter values; no shaders run.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Xna.Framework.Content;

namespace Microsoft.Xna.Framework.Graphics
{
    // Content placeholder: <Techniques><Item>Basic</Item></Techniques>
    // <Parameters><Item><Name>World</Name><Elements>0</Elements></Item></Parameters>; each technique has one pass.
    public class Effect : GraphicsResource
    {
        [ContentSerializer(ElementName = "Techniques")] List<string> techniqueNames = new List<string>();
        [ContentSerializer(ElementName = "Parameters")] List<EffectParameter> parameterList = new List<EffectParameter>();

        Effect() { }

        internal override void Loaded()
        {
            Techniques = new EffectTechniqueCollection(techniqueNames.Select(name => new EffectTechnique(name)).ToList());
            Parameters = new EffectParameterCollection(parameterList);
            CurrentTechnique = Techniques.FirstOrDefault();
        }

        public EffectTechniqueCollection Techniques { get; private set; }
        public EffectParameterCollection Parameters { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }

        /// <summary>
        /// Begin and End here only return. In XNA they bracket drawing with the effect on the
        /// device.
        /// </summary>
        public void Begin() { }
        public void End() { }
    }

    public sealed class EffectTechnique
    {
        internal EffectTechnique(string name)
        {
            Name = name;
            // Every technique gets one pass named P0. In XNA the passes and their names come from
            // the compiled effect.
            Passes = new EffectPassCollection(new List<EffectPass> { new EffectPass("P0") });
        }

        public string Name { get; }
        public EffectPassCollection Passes { get; }
    }

    public sealed class EffectPass
    {
        internal EffectPass(string name) { Name = name; }

        public string Name { get; }
        public void Begin() { }
        public void End() { }
    }

    public sealed class EffectParameter
    {
        [ContentSerializer(ElementName = "Elements")] int elementCount;
        EffectParameterCollection elements;
        object value;

        EffectParameter() { }

        [ContentSerializer] public string Name { get; private set; }
        public EffectParameterCollection Elements => elements ?? (elements = new EffectParameterCollection(
            Enumerable.Range(0, elementCount).Select(i => new EffectParameter { Name = "" }).ToList()));

        public void SetValue(float value) => this.value = value;
        public void SetValue(float[] value) => this.value = value.Clone();
        public void SetValue(Vector2 value) => this.value = value;
        public void SetValue(Vector2[] value) => this.value = value.Clone();
        public void SetValue(Vector3 value) => this.value = value;
        public void SetValue(Vector4 value) => this.value = value;
        public void SetValue(Matrix value) => this.value = value;
        public void SetValue(Matrix[] value) => this.value = value.Clone();
        public void SetValue(Texture value) => this.value = value;

        /// <summary>
        /// A parameter holding another type, or no value, reads as 0 or the default matrix here.
        /// XNA throws InvalidCastException when the type does not match the parameter.
        /// </summary>
        public float GetValueSingle() => value is float f ? f : 0;
        public Matrix GetValueMatrix() => value is Matrix m ? m : default;
        public float[] GetValueSingleArray(int count) => GetArray<float>(count);

        T[] GetArray<T>(int count) => value is T[] a ? a.Take(count).ToArray() : new T[count];
    }

    public sealed class EffectTechniqueCollection : ReadOnlyCollection<EffectTechnique>
    {
        internal EffectTechniqueCollection(IList<EffectTechnique> list) : base(list) { }
        public EffectTechnique this[string name] => this.FirstOrDefault(t => t.Name == name);
    }

    public sealed class EffectPassCollection : ReadOnlyCollection<EffectPass>
    {
        internal EffectPassCollection(IList<EffectPass> list) : base(list) { }
        public EffectPass this[string name] => this.FirstOrDefault(p => p.Name == name);
    }

    public sealed class EffectParameterCollection : ReadOnlyCollection<EffectParameter>
    {
        internal EffectParameterCollection(IList<EffectParameter> list) : base(list) { }
        public EffectParameter this[string name] => this.FirstOrDefault(p => p.Name == name);
    }
}
