/*
 * Finds every asset name the code under src loads, then loads each one with the type the code uses
 * and checks what that code relies on. AssetsInSource scans the .cs files with three regexes and
 * maps each distinct name to a type name. The test then loads each entry through one DeviceGame's
 * content manager. Models also go to CheckModel, which sorts them by name into groups. Skinned
 * models must carry a SkinningData tag, a bone count in range and short motion clips. Collision
 * models must carry a vertex tag, and the drawn groups must have the effect type, techniques and
 * parameters their draw code uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;
using Xunit;

namespace ShadowMapping.Tests
{
    public class ContentTests
    {
        /// <summary>
        /// Parameters every DrawModel-drawn part needs (9.cs DrawModel).
        /// </summary>
        static readonly string[] drawModelParameters =
        {
            "World", "View", "Projection", "LightDirection", "LightViewProj", "modelPosition",
            "cameraForward", "diffuseLightColor", "specularLightColor", "handylight_on", "ShadowMap",
        };

        /// <summary>
        /// Models DrawFade casts to AlphaTestEffect.
        /// </summary>
        static readonly Regex fadeModels = new Regex(@"^(fade|effect_ki_rcv|boos_effect|lightcylinder|storm|ufo_core_alpha|msg3|msg6|msg_pzl_a_hint|pzl_.*|qsys_.*|ending_msg_.*)$");

        /// <summary>
        /// Models DrawModel draws with the DrawModel effect.
        /// </summary>
        static readonly Regex shadowModels = new Regex(@"^(box\d*|noshadow\d+|shadowonly\d+|black_sphere|takara_open|takara_close|tama|ufo_body|ufo_core|ufo_parts)$");

        /// <summary>
        /// Skinned models and how many clips (motion_01..) the code looks up in each.
        /// </summary>
        static int SkinnedClips(string name)
        {
            // Exact names are checked first, then prefixes. Any other name except alien gives 0,
            // which CheckModel takes to mean the model is not skinned. For example, "main" gives
            // 26, so motion_01 to motion_26 are checked.
            if (name == "main")
            {
                return 26;
            }
            if (name == "main_demo")
            {
                return 22;
            }
            if (name.StartsWith("mons_"))
            {
                return 8;
            }
            if (name.StartsWith("giseisya_"))
            {
                return 2;
            }
            return name == "alien" ? 3 : 0;
        }

        /// <summary>
        /// Every asset name the source loads, with the type it loads it as: Load&lt;T&gt;("name"),
        /// the collision models put in ModelFilenames and the particle textures.
        /// </summary>
        static Dictionary<string, string> AssetsInSource()
        {
            string dir = Harness.RepoRoot;
            // The dictionary is keyed by asset name, so a name found more than once counts once.
            // It keeps the type of the last match in file order.
            Dictionary<string, string> assets = new Dictionary<string, string>();
            foreach (string file in Directory.GetFiles(Path.Combine(dir, "src"), "*.cs", SearchOption.AllDirectories))
            {
                // Skips build output under any obj folder, so generated copies of sources are not
                // scanned.
                if (file.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar))
                {
                    continue;
                }
                string text = File.ReadAllText(file);
                // For example, Load<Texture2D>("tex/a") gives group 1 "Texture2D" and group 2
                // "tex/a". Only a literal string argument matches, so a name built at run time is
                // not found.
                foreach (Match m in Regex.Matches(text, @"Load<\s*(\w+)\s*>\s*\(\s*""([^""]+)""\s*\)"))
                {
                    assets[m.Groups[2].Value] = m.Groups[1].Value;
                }
                // Matches both ModelFilenames[0] = "x" and ModelFilenames = { "x". Only the first
                // name of an initializer is taken, and \w+ excludes names with a folder part.
                foreach (Match m in Regex.Matches(text, @"ModelFilenames(\[0\]\s*=|\s*=\s*\{)\s*""(\w+)"""))
                {
                    assets[m.Groups[2].Value] = "Model";
                }
                // Names assigned to TextureName are the particle textures, so they are loaded as
                // Texture2D.
                foreach (Match m in Regex.Matches(text, @"TextureName\s*=\s*""(\w+)"""))
                {
                    assets[m.Groups[1].Value] = "Texture2D";
                }
            }
            return assets;
        }

        [Fact]
        public void EveryAssetTheCodeLoadsIsBuiltAsTheKindTheCodeUses()
        {
            Dictionary<string, string> assets = AssetsInSource();
            // Exactly 218 distinct model names must be found. The floor of 290 on all names keeps
            // a regex that quietly matches less from passing.
            Assert.Equal(218, assets.Count(a => a.Value == "Model"));
            Assert.True(assets.Count >= 290, "assets found in src: " + assets.Count);

            using (DeviceGame game = new DeviceGame())
            {
                foreach (KeyValuePair<string, string> asset in assets)
                {
                    string name = asset.Key;
                    switch (asset.Value)
                    {
                        case "Model":
                            CheckModel(name, game.Content.Load<Model>(name));
                            break;
                        case "Texture2D":
                            game.Content.Load<Texture2D>(name);
                            break;
                        case "SpriteFont":
                            SpriteFont font = game.Content.Load<SpriteFont>(name);
                            // The font must fall back to '?' for glyphs it lacks. A string with
                            // Latin, a space and Japanese must still measure wider than zero.
                            Assert.Equal('?', font.DefaultCharacter);
                            Assert.True(font.MeasureString("Aa 日本").X > 0);
                            break;
                        case "SoundEffect":
                            game.Content.Load<SoundEffect>(name);
                            break;
                        case "Effect":
                            game.Content.Load<Effect>(name);
                            break;
                        // Any other type caught by the Load regex fails the test with the asset's
                        // name.
                        default:
                            Assert.Fail(name + " loaded as " + asset.Value);
                            break;
                    }
                }
            }

            // The three sound files are only checked to exist in the Content folder beside the
            // test binaries; they are not loaded.
            foreach (string file in new[] { "ShadowMapping.xgs", "Wave Bank.xwb", "Sound Bank.xsb" })
            {
                Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, "Content", file)), file);
            }
        }

        static void CheckModel(string name, Model model)
        {
            // Flattens all parts of all meshes, since each part has its own effect.
            List<Effect> effects = model.Meshes.SelectMany(m => m.MeshParts).Select(p => p.Effect).ToList();
            // A model with no parts fails here as well.
            Assert.True(effects.Count > 0 && effects.All(e => e != null), name);

            int clips = SkinnedClips(name);
            if (clips > 0)
            {
                // Assert.IsType returns the tag already cast, so BindPose and AnimationClips can
                // be read from it.
                SkinningData skinning = Assert.IsType<SkinningData>(model.Tag);
                Assert.All(effects, e => Assert.IsType<SkinnedEffect>(e));
                int bones = skinning.BindPose.Count;
                // Lower bound: 15 bones for mons_a, mons_g and mons_h, 13 for mons_i and mons_k,
                // and 8 for every other skinned model. The upper bound is SkinnedEffect.MaxBones,
                // except mons_k, which must have 13 or 14.
                int least = name == "mons_a" || name == "mons_g" || name == "mons_h" ? 15 : name == "mons_i" || name == "mons_k" ? 13 : 8;
                Assert.InRange(bones, least, name == "mons_k" ? 14 : SkinnedEffect.MaxBones);
                for (int c = 1; c <= clips; c++)
                {
                    // "{0:00}" pads to two digits, so c = 1 looks up motion_01 and c = 12 looks up
                    // motion_12.
                    TimeSpan duration = skinning.AnimationClips[string.Format("motion_{0:00}", c)].Duration;
                    // Every clip must last 1 to 999 ms. Clip 2 of a mons_ model must last at least
                    // 900 ms.
                    Assert.InRange(duration.TotalMilliseconds, c == 2 && name.StartsWith("mons_") ? 900 : 1, 999);
                }
                // Skinned models skip the checks below.
                return;
            }

            // The exit pattern allows one trailing digit, so map3_exit1 matches and map3_exit12
            // does not.
            if (name.StartsWith("tripic") || Regex.IsMatch(name, @"^map\d+_exit\d$"))
            {
                Dictionary<string, object> tag = Assert.IsType<Dictionary<string, object>>(model.Tag);
                Vector3[] vertices = Assert.IsType<Vector3[]>(tag["Vertices"]);
                // The vertices form a triangle list, so there must be at least one triangle and a
                // count that is a multiple of 3.
                Assert.True(vertices.Length > 0 && vertices.Length % 3 == 0, name);
                Assert.IsType<BoundingSphere>(tag["BoundingSphere"]);
            }

            // The groups form an else-if chain, so a name in more than one group gets only the
            // first group's check. A name in no group gets no effect check.
            if (shadowModels.IsMatch(name))
            {
                foreach (Effect e in effects)
                {
                    // In MonoGame a name that is not in the technique or parameter collection
                    // gives null, so each NotNull catches a missing one.
                    Assert.NotNull(e.Techniques["CreateShadowMap"]);
                    Assert.NotNull(e.Techniques["DrawWithShadowMap"]);
                    Assert.All(drawModelParameters, p => Assert.NotNull(e.Parameters[p]));
                }
            }
            else if (fadeModels.IsMatch(name))
            {
                Assert.All(effects, e => Assert.IsType<AlphaTestEffect>(e));
            }
            else if (name.StartsWith("map") || name == "sora1" || name == "teki12face")
            {
                // map*, sora1 and teki12face must use BasicEffect.
                Assert.All(effects, e => Assert.IsType<BasicEffect>(e));
            }
        }
    }
}
