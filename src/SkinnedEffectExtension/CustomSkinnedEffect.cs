using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SkinnedEffectExtension
{
    /// <summary>
    /// スキンメッシュ用のカスタムエフェクト
    /// A skinned-model effect built on the loaded "shaders/CustomSkinnedEffect", with the stock
    /// SkinnedEffect's parameters. The caller picks the technique ("DrawSkinnedModel" or
    /// "CreateShadowMap") by name before drawing; OnApply only refreshes the derived parameters
    /// and never changes the technique. World stays Identity: the bone matrices already hold the
    /// world transform.
    /// </summary>
    public class CustomSkinnedEffect : Effect
    {
        public const int MaxBones = 72;

        EffectParameter textureParam;
        EffectParameter textureEnabledParam;
        EffectParameter diffuseColorParam;
        EffectParameter emissiveColorParam;
        EffectParameter specularColorParam;
        EffectParameter specularPowerParam;
        EffectParameter eyePositionParam;
        EffectParameter worldParam;
        EffectParameter worldInverseTransposeParam;
        EffectParameter worldViewProjParam;
        EffectParameter bonesParam;

        Matrix world = Matrix.Identity;
        Matrix view = Matrix.Identity;
        Matrix projection = Matrix.Identity;

        Vector3 diffuseColor = Vector3.One;
        Vector3 emissiveColor = Vector3.Zero;
        Vector3 ambientLightColor = Vector3.Zero;
        float alpha = 1;

        EffectDirtyFlags dirtyFlags = EffectDirtyFlags.All;

        /// <summary>
        /// Clones the loaded effect, so each mesh part has its own parameter values.
        /// </summary>
        public CustomSkinnedEffect(Effect effect)
            : base(effect)
        {
            textureParam = Parameters["Texture"];
            textureEnabledParam = Parameters["TextureEnabled"];
            diffuseColorParam = Parameters["DiffuseColor"];
            emissiveColorParam = Parameters["EmissiveColor"];
            specularColorParam = Parameters["SpecularColor"];
            specularPowerParam = Parameters["SpecularPower"];
            eyePositionParam = Parameters["EyePosition"];
            worldParam = Parameters["World"];
            worldInverseTransposeParam = Parameters["WorldInverseTranspose"];
            worldViewProjParam = Parameters["WorldViewProj"];
            bonesParam = Parameters["Bones"];
        }

        /// <summary>
        /// Takes over the material that the model's SkinnedEffect was loaded with.
        /// </summary>
        public void CopyFromSkinnedEffect(SkinnedEffect effect)
        {
            textureParam.SetValue(effect.Texture);
            textureEnabledParam.SetValue(effect.Texture != null);
            diffuseColor = effect.DiffuseColor;
            emissiveColor = effect.EmissiveColor;
            alpha = effect.Alpha;
            SpecularColor = effect.SpecularColor;
            SpecularPower = effect.SpecularPower;
            dirtyFlags |= EffectDirtyFlags.MaterialColor;
        }

        /// <summary>
        /// The skin transforms of the animation player (at most MaxBones).
        /// </summary>
        public void SetBoneTransforms(Matrix[] boneTransforms)
        {
            if (boneTransforms == null || boneTransforms.Length == 0)
                throw new ArgumentNullException("boneTransforms");
            if (boneTransforms.Length > MaxBones)
                throw new ArgumentException();

            bonesParam.SetValue(boneTransforms);
        }

        public Matrix View
        {
            set
            {
                view = value;
                dirtyFlags |= EffectDirtyFlags.WorldViewProj | EffectDirtyFlags.EyePosition;
            }
        }

        public Matrix Projection
        {
            set
            {
                projection = value;
                dirtyFlags |= EffectDirtyFlags.WorldViewProj;
            }
        }

        /// <summary>
        /// The shader always lights per pixel; the setting is accepted for the game's calls.
        /// </summary>
        public bool PreferPerPixelLighting
        {
            set { }
        }

        public Vector3 SpecularColor
        {
            set { specularColorParam.SetValue(value); }
        }

        public float SpecularPower
        {
            set { specularPowerParam.SetValue(value); }
        }

        /// <summary>
        /// The standard three-light rig (key, fill and back light) with its ambient colour.
        /// </summary>
        public void EnableDefaultLighting()
        {
            SetLight(0, new Vector3(-0.5265408f, -0.5735765f, -0.6275069f),
                new Vector3(1, 0.9607844f, 0.8078432f), new Vector3(1, 0.9607844f, 0.8078432f));
            SetLight(1, new Vector3(0.7198464f, 0.3420201f, 0.6040227f),
                new Vector3(0.9647059f, 0.7607844f, 0.4078432f), Vector3.Zero);
            SetLight(2, new Vector3(0.4545195f, -0.7660444f, 0.4545195f),
                new Vector3(0.3231373f, 0.3607844f, 0.3937255f), new Vector3(0.3231373f, 0.3607844f, 0.3937255f));
            ambientLightColor = new Vector3(0.05333332f, 0.09882354f, 0.1819608f);
            dirtyFlags |= EffectDirtyFlags.MaterialColor;
        }

        void SetLight(int index, Vector3 direction, Vector3 diffuse, Vector3 specular)
        {
            Parameters["DirLight" + index + "Direction"].SetValue(direction);
            Parameters["DirLight" + index + "DiffuseColor"].SetValue(diffuse);
            Parameters["DirLight" + index + "SpecularColor"].SetValue(specular);
        }

        /// <summary>
        /// Recomputes the parameters derived from the matrices and the material.
        /// </summary>
        protected override void OnApply()
        {
            if ((dirtyFlags & EffectDirtyFlags.WorldViewProj) != 0)
            {
                worldViewProjParam.SetValue(world * view * projection);
                dirtyFlags &= ~EffectDirtyFlags.WorldViewProj;
            }

            if ((dirtyFlags & EffectDirtyFlags.World) != 0)
            {
                worldParam.SetValue(world);
                worldInverseTransposeParam.SetValue(Matrix.Transpose(Matrix.Invert(world)));
                dirtyFlags &= ~EffectDirtyFlags.World;
            }

            if ((dirtyFlags & EffectDirtyFlags.EyePosition) != 0)
            {
                eyePositionParam.SetValue(Matrix.Invert(view).Translation);
                dirtyFlags &= ~EffectDirtyFlags.EyePosition;
            }

            // Colours are premultiplied by alpha; the ambient light is folded into the emissive.
            if ((dirtyFlags & EffectDirtyFlags.MaterialColor) != 0)
            {
                diffuseColorParam.SetValue(new Vector4(diffuseColor * alpha, alpha));
                emissiveColorParam.SetValue((emissiveColor + ambientLightColor * diffuseColor) * alpha);
                dirtyFlags &= ~EffectDirtyFlags.MaterialColor;
            }
        }
    }
}
