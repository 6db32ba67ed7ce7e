// Stand-in for XNA 3.1 (see README): Model, its bones, meshes and parts, read from the XML placeholder; draws nothing.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Xna.Framework.Content;

namespace Microsoft.Xna.Framework.Graphics
{
    // Content placeholder: <Bones><Item><Name/><Parent>-1</Parent><Transform>16 numbers</Transform></Item></Bones>
    // <Meshes><Item><Name/><ParentBone>0</ParentBone><BoundingSphere/><MeshParts><Item><Effect Asset="..."/></Item></MeshParts><Tag/></Item></Meshes><Tag/>
    public sealed class Model : IContentLoaded
    {
        /// <summary>
        /// In XNA a loaded Model comes complete. Here Bones and Meshes stay null, and bone parents
        /// stay unset, until the content manager calls Loaded.
        /// </summary>
        [ContentSerializer(ElementName = "Bones")] List<ModelBone> boneList = new List<ModelBone>();
        [ContentSerializer(ElementName = "Meshes")] List<ModelMesh> meshList = new List<ModelMesh>();

        Model() { }

        void IContentLoaded.Loaded(ContentManager manager)
        {
            for (int i = 0; i < boneList.Count; i++) boneList[i].Wire(boneList, i);
            meshList.ForEach(mesh => mesh.Wire(boneList));
            Bones = new ModelBoneCollection(boneList);
            Meshes = new ModelMeshCollection(meshList);
        }

        public ModelBoneCollection Bones { get; private set; }
        public ModelMeshCollection Meshes { get; private set; }
        public object Tag { get; set; }

        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            // XNA checks the array first, throwing ArgumentNullException for null and
            // ArgumentOutOfRangeException when it has fewer slots than there are bones. This
            // version has no check, so those cases fail inside the loop instead.
            Matrix Absolute(ModelBone bone) => bone.Parent == null ? bone.Transform : bone.Transform * Absolute(bone.Parent);
            for (int i = 0; i < Bones.Count; i++) destinationBoneTransforms[i] = Absolute(Bones[i]);
        }

    }

    public sealed class ModelBone
    {
        [ContentSerializer(ElementName = "Parent")] int parentIndex = -1;

        ModelBone() { }

        internal void Wire(List<ModelBone> bones, int index)
        {
            Index = index;
            if (parentIndex < 0) return;
            Parent = bones[parentIndex];
        }

        [ContentSerializer] public string Name { get; private set; }
        public int Index { get; private set; }
        public ModelBone Parent { get; private set; }
        public Matrix Transform { get; set; }
    }

    public sealed class ModelMesh
    {
        [ContentSerializer(ElementName = "ParentBone")] int parentBoneIndex;
        [ContentSerializer(ElementName = "MeshParts")] List<ModelMeshPart> partList = new List<ModelMeshPart>();

        ModelMesh() { }

        internal void Wire(List<ModelBone> bones)
        {
            ParentBone = bones[parentBoneIndex];
            MeshParts = new ModelMeshPartCollection(partList);
        }

        [ContentSerializer] public string Name { get; private set; }
        [ContentSerializer] public BoundingSphere BoundingSphere { get; private set; }
        public ModelBone ParentBone { get; private set; }
        public ModelMeshPartCollection MeshParts { get; private set; }
        public ModelEffectCollection Effects => new ModelEffectCollection(partList.Select(part => part.Effect).Where(e => e != null).Distinct().ToList());
        public object Tag { get; set; }

        public void Draw() { }
    }

    public sealed class ModelMeshPart
    {
        ModelMeshPart() { }

        public Effect Effect { get; set; }
        public object Tag { get; set; }
    }

    public sealed class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> list) : base(list) { }
        public ModelBone this[string name] => this.FirstOrDefault(b => b.Name == name);
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> list) : base(list) { }
        public ModelMesh this[string name] => this.FirstOrDefault(m => m.Name == name);
    }

    public sealed class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
    {
        internal ModelMeshPartCollection(IList<ModelMeshPart> list) : base(list) { }
    }

    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> list) : base(list) { }
    }
}
