// Part of the XNA 3.1 stand-in (see README.md). Real work: a model's bone hierarchy and its absolute
// transforms. Meshes are not kept: the stand-in draws nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Content;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class ModelBone
    {
        internal ModelBone(string name, int index, Matrix transform) { Name = name; Index = index; Transform = transform; }

        public string Name { get; private set; }
        public int Index { get; private set; }
        public ModelBone Parent { get; internal set; }
        public Matrix Transform { get; set; }
    }

    public sealed class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> bones) : base(bones) { }
    }

    public sealed class Model
    {
        internal Model(IList<ModelBone> bones)
        {
            Bones = new ModelBoneCollection(bones);
            Root = bones.Count > 0 ? bones[0] : null;
        }

        public ModelBoneCollection Bones { get; private set; }
        public ModelBone Root { get; private set; }

        /// <summary>Each bone's transform composed with its parents', parents before children.</summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            if (destinationBoneTransforms == null) throw new ArgumentNullException("destinationBoneTransforms");
            if (destinationBoneTransforms.Length < Bones.Count) throw new ArgumentOutOfRangeException("destinationBoneTransforms");
            for (int i = 0; i < Bones.Count; i++)
            {
                ModelBone bone = Bones[i];
                destinationBoneTransforms[i] = bone.Parent == null
                    ? bone.Transform
                    : bone.Transform * destinationBoneTransforms[bone.Parent.Index];
            }
        }
    }

    // int32 bone count, then per bone: string name, int32 parent index (-1 = none, parents before
    // children), sixteen float32 transform
    public class ModelReader : ContentTypeReader<Model>
    {
        protected override Model Read(ContentReader input, Model existingInstance)
        {
            int count = input.ReadInt32();
            List<ModelBone> bones = new List<ModelBone>(count);
            for (int i = 0; i < count; i++)
            {
                string name = input.ReadString();
                int parent = input.ReadInt32();
                ModelBone bone = new ModelBone(name, i, input.ReadMatrix());
                if (parent >= 0) bone.Parent = bones[parent];
                bones.Add(bone);
            }
            return new Model(bones);
        }
    }
}
