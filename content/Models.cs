using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Graphics;

namespace ContentBuilder
{
    /// <summary>
    /// Turns shapes into ModelContent through the pipeline's ModelProcessor.
    /// </summary>
    static class Models
    {
        static readonly ProcessorContext context = new ProcessorContext();

        /// <summary>
        /// A model of one mesh with one part, all in the given material. Every vertex carries a
        /// normal and one texture coordinate, which every effect here accepts.
        /// </summary>
        public static ModelContent Build(string name, Shape shape, MaterialContent material)
        {
            NodeContent root = new NodeContent { Name = name };
            root.Children.Add(Mesh(name, shape, material, null));
            return Process(root);
        }

        /// <summary>
        /// A skinned model: the mesh, bound one bone per vertex, beside its skeleton.
        /// </summary>
        public static ModelContent BuildSkinned(string name, Shape shape, MaterialContent material, BoneContent skeleton, IList<BoneContent> bones)
        {
            NodeContent root = new NodeContent { Name = name };
            root.Children.Add(Mesh(name + "_mesh", shape, material, bones));
            root.Children.Add(skeleton);
            return Process(root);
        }

        static ModelContent Process(NodeContent root)
        {
            ModelProcessor processor = new ModelProcessor();
            return processor.Process(root, context);
        }

        static MeshContent Mesh(string name, Shape shape, MaterialContent material, IList<BoneContent> bones)
        {
            MeshBuilder builder = MeshBuilder.StartMesh(name);
            int normal = builder.CreateVertexChannel<Vector3>(VertexChannelNames.Normal(0));
            int uv = builder.CreateVertexChannel<Vector2>(VertexChannelNames.TextureCoordinate(0));
            int weights = bones == null ? -1 : builder.CreateVertexChannel<BoneWeightCollection>(VertexChannelNames.Weights(0));
            foreach (Vector3 p in shape.Positions)
            {
                builder.CreatePosition(p);
            }
            BoneWeightCollection[] single = null;
            if (bones != null)
            {
                single = new BoneWeightCollection[bones.Count];
                for (int i = 0; i < bones.Count; i++)
                {
                    single[i] = new BoneWeightCollection();
                    single[i].Add(new BoneWeight(bones[i].Name, 1));
                }
            }
            builder.SetMaterial(material);
            for (int t = 0; t < shape.TriangleCount; t++)
            {
                Vector3 a = shape.Positions[t * 3];
                Vector3 b = shape.Positions[t * 3 + 1];
                Vector3 c = shape.Positions[t * 3 + 2];
                Vector3 n = Vector3.Normalize(Vector3.Cross(c - a, b - a));
                for (int k = 0; k < 3; k++)
                {
                    builder.SetVertexChannelData(normal, n);
                    builder.SetVertexChannelData(uv, new Vector2(k == 1 ? 1 : 0, k == 2 ? 1 : 0));
                    if (bones != null)
                    {
                        builder.SetVertexChannelData(weights, single[shape.Bones[t * 3 + k]]);
                    }
                    builder.AddTriangleVertex(t * 3 + k);
                }
            }
            return builder.FinishMesh();
        }

        public static MaterialContent Basic(Vector3 color)
        {
            return new BasicMaterialContent { DiffuseColor = color };
        }

        /// <summary>
        /// The texture given to materials whose effect always samples one (SkinnedEffect,
        /// AlphaTestEffect): the plain white "point", already in the output folder. Without it
        /// they would sample whatever texture was bound last.
        /// </summary>
        public static ExternalReference<TextureContent> White;

        public static MaterialContent Skinned(Vector3 color)
        {
            return new SkinnedMaterialContent { DiffuseColor = color, WeightsPerVertex = 4, Texture = White };
        }

        public static MaterialContent AlphaTest(Vector3 color)
        {
            return new AlphaTestMaterialContent { DiffuseColor = color, Texture = White };
        }

        /// <summary>
        /// A material that points at the compiled DrawModel effect (an .xnb already in the
        /// output folder); the reader gives each part its own clone of it.
        /// </summary>
        public static MaterialContent DrawModel(string output)
        {
            EffectMaterialContent material = new EffectMaterialContent();
            material.CompiledEffect = new ExternalReference<CompiledEffectContent>(System.IO.Path.Combine(output, "DrawModel.xnb"));
            return material;
        }

        /// <summary>
        /// Tag of a picking model: its triangles (three corners each, world coordinates) and
        /// their bounding sphere.
        /// </summary>
        public static Dictionary<string, object> PickingTag(Shape shape)
        {
            Vector3[] vertices = shape.Positions.ToArray();
            Dictionary<string, object> tag = new Dictionary<string, object>();
            tag["Vertices"] = vertices;
            tag["BoundingSphere"] = BoundingSphere.CreateFromPoints(vertices);
            return tag;
        }

        /// <summary>
        /// The least a processor needs: materials are converted in place, nothing is built or
        /// imported from files.
        /// </summary>
        internal class ProcessorContext : ContentProcessorContext
        {
            readonly ContentBuildLogger logger = new ContentBuildLogger();
            readonly OpaqueDataDictionary parameters = new OpaqueDataDictionary();

            public override string BuildConfiguration { get { return ""; } }
            public override string IntermediateDirectory { get { return ""; } }
            public override ContentBuildLogger Logger { get { return logger; } }
            public override ContentIdentity SourceIdentity { get { return new ContentIdentity(); } }
            public override string OutputDirectory { get { return ""; } }
            public override string OutputFilename { get { return ""; } }
            public override OpaqueDataDictionary Parameters { get { return parameters; } }
            public override string ProjectDirectory { get { return ""; } }
            public override TargetPlatform TargetPlatform { get { return TargetPlatform.DesktopGL; } }
            public override GraphicsProfile TargetProfile { get { return GraphicsProfile.HiDef; } }

            public override void AddDependency(string filename)
            {
            }

            public override void AddOutputFile(string filename)
            {
            }

            public override TOutput Convert<TInput, TOutput>(TInput input, IContentProcessor processor)
            {
                return (TOutput)processor.Process(input, this);
            }

            [Obsolete]
            public override TOutput Convert<TInput, TOutput>(TInput input, string processorName, OpaqueDataDictionary processorParameters)
            {
                throw new NotSupportedException(processorName);
            }

            [Obsolete]
            public override TOutput BuildAndLoadAsset<TInput, TOutput>(ExternalReference<TInput> sourceAsset, string processorName, OpaqueDataDictionary processorParameters, string importerName)
            {
                throw new NotSupportedException();
            }

            public override TOutput BuildAndLoadAsset<TInput, TOutput>(ExternalReference<TInput> sourceAsset, IContentImporter importer, IContentProcessor processor)
            {
                throw new NotSupportedException();
            }

            [Obsolete]
            public override ExternalReference<TOutput> BuildAsset<TInput, TOutput>(ExternalReference<TInput> sourceAsset, string processorName, OpaqueDataDictionary processorParameters, string importerName, string assetName)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Material textures are references to assets already built, so they stay as they are.
            /// </summary>
            public override ExternalReference<TOutput> BuildAsset<TInput, TOutput>(ExternalReference<TInput> sourceAsset, IContentImporter importer, IContentProcessor processor, string assetName)
            {
                return new ExternalReference<TOutput>(sourceAsset.Filename);
            }
        }
    }
}
