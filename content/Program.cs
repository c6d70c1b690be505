/*
 * Generates the game's placeholder content into the folder named by the first argument. It writes
 * compiled effects, textures, two fonts, silent sound clips and XACT audio files, then builds
 * skinned figures, box-shaped props and stage maps, which share one shadow material. Effects are
 * written first, and the shared texture reference and material are set up before any model is
 * built. When it finishes, it prints the number of assets and the elapsed milliseconds, then
 * returns 0.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;

namespace ContentBuilder
{
    /// <summary>
    /// Builds every placeholder asset that the game loads into the folder given as the argument.
    /// The names are in Assets.cs (textures, sounds, cues, skinned figures, props), Stages.cs
    /// (stage models) and Shaders.cs (effects).
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // args[0] is read without a check, so running with no argument throws before anything
            // is written.
            Output output = new Output(args[0]);

            // Effects first: the DrawModel-carrying models refer to DrawModel.xnb.
            foreach (KeyValuePair<string, byte[]> effect in Shaders.All())
            {
                output.Write(effect.Key, new CompiledEffectContent(effect.Value));
            }

            foreach (Assets.TextureSpec texture in Assets.Textures)
            {
                output.Write(texture.Name, Plain.Texture(texture.Width, texture.Height, texture.Translucent));
            }
            // Both fonts come from the same generator and differ only in size, 16 and 24.
            output.Write("Font", Plain.Font(16));
            output.Write("Font2", Plain.Font(24));
            // One silent clip is built once and written under every sound name, so all sound files
            // have the same content.
            SoundEffectContent silence = Plain.Silence();
            foreach (string name in Assets.Sounds)
            {
                output.Write(name, silence);
            }
            Xact.Write(output.Root, "ShadowMapping", Assets.MusicCues);

            // Points at point.xnb in the output folder and is assigned before any model below is
            // built.
            Models.White = new ExternalReference<TextureContent>(Path.Combine(output.Root, "point.xnb"));
            // Built once and passed to every Shadow prop and to the map builder, so all of them
            // share this material.
            MaterialContent drawModel = Models.DrawModel(output.Root);
            foreach (Assets.FigureSpec figure in Assets.Figures)
            {
                output.Write(figure.Name, Figures.Build(figure));
            }
            foreach (Assets.PropSpec prop in Assets.Props)
            {
                output.Write(prop.Name, Prop(prop, drawModel));
            }
            Maps.Build(output, drawModel);

            Console.WriteLine("ContentBuilder: {0} assets in {1} ms", output.Count, watch.ElapsedMilliseconds);
            return 0;
        }

        /// <summary>
        /// Builds one box prop. With Lift, the box is raised by half its height so its base rests
        /// at y = 0. For example, Size (2,4,2) gives half (1,2,1), lift (0,2,0) and corners
        /// (-1,0,-1) to (1,4,1). Without Lift, the box is centered on the origin.
        /// </summary>
        static ModelContent Prop(Assets.PropSpec prop, MaterialContent drawModel)
        {
            Vector3 half = prop.Size / 2;
            Vector3 lift = prop.Lift ? new Vector3(0, half.Y, 0) : Vector3.Zero;
            Shape shape = new Shape();
            shape.Box(lift - half, lift + half, 0, prop.InsideOut);
            MaterialContent material;
            // Shadow props reuse the shared material; Fade uses an alpha-tested material, and any
            // other Draw value gets a basic one, both tinted with the prop's color.
            switch (prop.Draw)
            {
                case Assets.Draw.Shadow:
                    material = drawModel;
                    break;
                case Assets.Draw.Fade:
                    material = Models.AlphaTest(prop.Color);
                    break;
                default:
                    material = Models.Basic(prop.Color);
                    break;
            }
            return Models.Build(prop.Name, shape, material);
        }
    }
}
