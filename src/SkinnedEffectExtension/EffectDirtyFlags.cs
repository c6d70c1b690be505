/*
 * Bit flags with one bit per effect parameter group, WorldViewProj through ShaderIndex, so several
 * can be combined with |; All is -1, which sets every bit.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SkinnedEffectExtension
{
    /// <summary>
    /// fxファイルからフリーにシェーダの切り替え・制御を行うためのEffectDirtyFlagsの拡張
    /// 
    /// </summary>
    [Flags]
    public enum EffectDirtyFlags
    {
        WorldViewProj = 1 << 0,
        World = 1 << 1,
        EyePosition = 1 << 2,
        MaterialColor = 1 << 3,
        Fog = 1 << 4,
        FogEnable = 1 << 5,
        AlphaTest = 1 << 6,
        ShaderIndex = 1 << 7,
        All = -1
    }
}
