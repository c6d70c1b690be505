using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace ContentBuilder
{
    /// <summary>
    /// The effects the game and its components load, written as GLSL in MGFX files (there is no
    /// HLSL compiler here). Each entry is (asset name, MGFX bytes).
    /// </summary>
    static class Shaders
    {
        public static IEnumerable<KeyValuePair<string, byte[]>> All()
        {
            yield return new KeyValuePair<string, byte[]>("DrawModel", DrawModel());
            yield return new KeyValuePair<string, byte[]>("shaders/CustomSkinnedEffect", CustomSkinnedEffect());
            yield return new KeyValuePair<string, byte[]>("BloomExtract", BloomExtract());
            yield return new KeyValuePair<string, byte[]>("GaussianBlur", GaussianBlur());
            yield return new KeyValuePair<string, byte[]>("BloomCombine", BloomCombine());
            yield return new KeyValuePair<string, byte[]>("ParticleEffect", ParticleEffect());
        }

        #region DrawModel

        /// <summary>
        /// The effect of the level and prop models. CreateShadowMap writes light-space depth;
        /// DrawWithShadowMap lights with the sun (LightDirection), darkened where the shadow map
        /// holds a nearer caster, plus the handheld lamp at modelPosition aimed along
        /// cameraForward when handylight_on. The material texture is used only when the model's
        /// material also sets TextureEnabled = true.
        /// </summary>
        static byte[] DrawModel()
        {
            Mgfx fx = new Mgfx();
            fx.Matrix("World", 4);
            fx.Matrix("View", 4);
            fx.Matrix("Projection", 4);
            fx.Matrix("LightViewProj", 4);
            fx.Vector("LightDirection", 0, -1, 0);
            fx.Vector("modelPosition", 0, 0, 0);
            fx.Vector("cameraForward", 0, 0, -1);
            fx.Vector("diffuseLightColor", 0.9f, 0.9f, 0.9f, 1);
            fx.Vector("specularLightColor", 1, 1, 1, 1);
            fx.Bool("handylight_on");
            fx.Bool("TextureEnabled");
            fx.Texture("Texture");
            fx.Texture("ShadowMap");

            var position = ("inPosition", VertexElementUsage.Position, 0);
            var normal = ("inNormal", VertexElementUsage.Normal, 0);
            var texCoord = ("inTexCoord", VertexElementUsage.TextureCoordinate, 0);

            int shadowVertex = fx.VertexShader(@"
varying float vDepth;
void main()
{
    gl_Position = (inPosition * World) * LightViewProj;
    vDepth = gl_Position.z / gl_Position.w;
    PosFixup();
}
", new[] { "World", "LightViewProj" }, position);

            int shadowPixel = fx.PixelShader(@"
varying float vDepth;
void main()
{
    gl_FragColor = vec4(vDepth, 0.0, 0.0, 1.0);
}
", new string[0]);

            int drawVertex = fx.VertexShader(@"
varying vec3 vWorld;
varying vec3 vNormal;
varying vec2 vTexCoord;
varying vec4 vLight;
void main()
{
    vec4 world = inPosition * World;
    vWorld = world.xyz;
    vNormal = (vec4(inNormal.xyz, 0.0) * World).xyz;
    vTexCoord = inTexCoord.xy;
    vLight = world * LightViewProj;
    gl_Position = (world * View) * Projection;
    PosFixup();
}
", new[] { "World", "View", "Projection", "LightViewProj" }, position, normal, texCoord);

            int drawPixel = fx.PixelShader(@"
varying vec3 vWorld;
varying vec3 vNormal;
varying vec2 vTexCoord;
varying vec4 vLight;
void main()
{
    vec3 normal = normalize(vNormal);
    vec4 color = TextureEnabled > 0.5 ? texture2D(TextureSampler, vTexCoord) : vec4(1.0);

    // Sun, with the shadow map looked up as a render target is (v grows downwards).
    float sun = max(dot(normal, -normalize(LightDirection)), 0.0);
    vec2 shadowCoord = vLight.xy / vLight.w * vec2(0.5, -0.5) + 0.5;
    float depth = vLight.z / vLight.w;
    if (depth - 0.002 > texture2D(ShadowSampler, shadowCoord).r)
        sun *= 0.3;
    vec3 light = diffuseLightColor.rgb * (0.25 + 0.55 * sun);
    vec3 specular = vec3(0.0);

    // Handheld lamp: a point light, brightest inside a cone along the camera's forward.
    if (handylight_on > 0.5)
    {
        vec3 toLamp = modelPosition - vWorld;
        float lampDistance = length(toLamp);
        vec3 direction = toLamp / max(lampDistance, 0.001);
        float cone = 0.3 + 0.7 * smoothstep(0.75, 0.95, dot(-direction, normalize(cameraForward)));
        float falloff = cone / (1.0 + lampDistance * lampDistance * 0.00002);
        light += diffuseLightColor.rgb * max(dot(normal, direction), 0.0) * falloff * 0.7;
        vec3 halfway = normalize(direction - normalize(cameraForward));
        specular = specularLightColor.rgb * pow(max(dot(normal, halfway), 0.0), 16.0) * falloff * 0.3;
    }
    gl_FragColor = vec4(color.rgb * light + specular, color.a);
}
", new[] { "LightDirection", "modelPosition", "cameraForward", "diffuseLightColor", "specularLightColor", "handylight_on", "TextureEnabled" },
                ("TextureSampler", 0, "Texture"), ("ShadowSampler", 1, "ShadowMap"));

            fx.Technique("CreateShadowMap", shadowVertex, shadowPixel);
            fx.Technique("DrawWithShadowMap", drawVertex, drawPixel);
            return fx.ToArray();
        }

        #endregion

        #region CustomSkinnedEffect

        /// <summary>
        /// Skinning with up to four bones per vertex (float4x3 Bones[72], the stock SkinnedEffect
        /// parameter set). DrawSkinnedModel lights per pixel with three directional lights;
        /// CreateShadowMap writes light-space depth with LightViewProj.
        /// </summary>
        static byte[] CustomSkinnedEffect()
        {
            Mgfx fx = new Mgfx();
            fx.Texture("Texture");
            fx.Vector("DiffuseColor", 1, 1, 1, 1);
            fx.Vector("EmissiveColor", 0, 0, 0);
            fx.Vector("SpecularColor", 1, 1, 1);
            fx.Float("SpecularPower", 16);
            for (int i = 0; i < 3; i++)
            {
                fx.Vector("DirLight" + i + "Direction", 0, -1, 0);
                fx.Vector("DirLight" + i + "DiffuseColor", 0, 0, 0);
                fx.Vector("DirLight" + i + "SpecularColor", 0, 0, 0);
            }
            fx.Vector("EyePosition", 0, 0, 0);
            fx.Vector("FogColor", 0, 0, 0);
            fx.Vector("FogVector", 0, 0, 0, 0);
            fx.Matrix("World", 4);
            fx.Matrix("WorldInverseTranspose", 3);
            fx.Matrix("WorldViewProj", 4);
            fx.Matrix4x3Array("Bones", 72);
            fx.Matrix("LightViewProj", 4);
            fx.Bool("TextureEnabled");

            var attributes = new[]
            {
                ("inPosition", VertexElementUsage.Position, 0),
                ("inNormal", VertexElementUsage.Normal, 0),
                ("inTexCoord", VertexElementUsage.TextureCoordinate, 0),
                ("inIndices", VertexElementUsage.BlendIndices, 0),
                ("inWeights", VertexElementUsage.BlendWeight, 0),
            };

            // Bone indices arrive as unnormalised bytes (0..255). Each bone is three registers,
            // the first three columns of its matrix.
            const string skin = @"
vec3 skinPosition;
vec3 skinNormal;
void AddBone(float bone, float weight)
{
    int i = int(bone + 0.5);
    vec4 c0 = Bones(i, 0);
    vec4 c1 = Bones(i, 1);
    vec4 c2 = Bones(i, 2);
    skinPosition += vec3(dot(inPosition, c0), dot(inPosition, c1), dot(inPosition, c2)) * weight;
    skinNormal += vec3(dot(inNormal.xyz, c0.xyz), dot(inNormal.xyz, c1.xyz), dot(inNormal.xyz, c2.xyz)) * weight;
}
vec4 Skin()
{
    skinPosition = vec3(0.0);
    skinNormal = vec3(0.0);
    AddBone(inIndices.x, inWeights.x);
    AddBone(inIndices.y, inWeights.y);
    AddBone(inIndices.z, inWeights.z);
    AddBone(inIndices.w, inWeights.w);
    return vec4(skinPosition, 1.0);
}
";

            int drawVertex = fx.VertexShader(skin + @"
varying vec3 vWorld;
varying vec3 vNormal;
varying vec2 vTexCoord;
varying float vFog;
void main()
{
    vec4 position = Skin();
    vWorld = (position * World).xyz;
    vNormal = skinNormal * WorldInverseTranspose;
    vTexCoord = inTexCoord.xy;
    vFog = clamp(dot(position, FogVector), 0.0, 1.0);
    gl_Position = position * WorldViewProj;
    PosFixup();
}
", new[] { "World", "WorldInverseTranspose", "WorldViewProj", "FogVector", "Bones" }, attributes);

            int drawPixel = fx.PixelShader(@"
varying vec3 vWorld;
varying vec3 vNormal;
varying vec2 vTexCoord;
varying float vFog;
vec3 diffuse;
vec3 specular;
void AddLight(vec3 direction, vec3 diffuseColor, vec3 specularColor, vec3 normal, vec3 toEye)
{
    float amount = dot(normal, -direction);
    if (amount > 0.0)
    {
        diffuse += amount * diffuseColor;
        specular += pow(max(dot(normal, normalize(toEye - direction)), 0.0), SpecularPower) * specularColor;
    }
}
void main()
{
    vec3 normal = normalize(vNormal);
    vec3 toEye = normalize(EyePosition - vWorld);
    diffuse = vec3(0.0);
    specular = vec3(0.0);
    AddLight(DirLight0Direction, DirLight0DiffuseColor, DirLight0SpecularColor, normal, toEye);
    AddLight(DirLight1Direction, DirLight1DiffuseColor, DirLight1SpecularColor, normal, toEye);
    AddLight(DirLight2Direction, DirLight2DiffuseColor, DirLight2SpecularColor, normal, toEye);

    vec4 color = TextureEnabled > 0.5 ? texture2D(TextureSampler, vTexCoord) : vec4(1.0);
    color *= vec4(diffuse * DiffuseColor.rgb + EmissiveColor, DiffuseColor.a);
    color.rgb += specular * SpecularColor * color.a;
    color.rgb = mix(color.rgb, FogColor * color.a, vFog);
    gl_FragColor = color;
}
", new[]
            {
                "DiffuseColor", "EmissiveColor", "SpecularColor", "SpecularPower", "EyePosition", "FogColor", "TextureEnabled",
                "DirLight0Direction", "DirLight0DiffuseColor", "DirLight0SpecularColor",
                "DirLight1Direction", "DirLight1DiffuseColor", "DirLight1SpecularColor",
                "DirLight2Direction", "DirLight2DiffuseColor", "DirLight2SpecularColor",
            }, ("TextureSampler", 0, "Texture"));

            int shadowVertex = fx.VertexShader(skin + @"
varying float vDepth;
void main()
{
    gl_Position = (Skin() * World) * LightViewProj;
    vDepth = gl_Position.z / gl_Position.w;
    PosFixup();
}
", new[] { "World", "LightViewProj", "Bones" }, attributes);

            int shadowPixel = fx.PixelShader(@"
varying float vDepth;
void main()
{
    gl_FragColor = vec4(vDepth, 0.0, 0.0, 1.0);
}
", new string[0]);

            fx.Technique("DrawSkinnedModel", drawVertex, drawPixel);
            fx.Technique("CreateShadowMap", shadowVertex, shadowPixel);
            return fx.ToArray();
        }

        #endregion

        #region Bloom

        // The bloom effects are pixel shaders only: SpriteBatch's own vertex shader stays bound
        // and hands over its texture coordinate as vTexCoord0. SpriteBatch binds the sprite
        // texture to slot 0 after applying the pass, so "Texture" is only a placeholder there.

        /// <summary>
        /// Keeps what is brighter than BloomThreshold, rescaled to the full range.
        /// </summary>
        static byte[] BloomExtract()
        {
            Mgfx fx = new Mgfx();
            fx.Float("BloomThreshold", 0.25f);
            fx.Texture("Texture");
            int pixel = fx.PixelShader(@"
varying vec4 vTexCoord0;
void main()
{
    vec4 color = texture2D(TextureSampler, vTexCoord0.xy);
    gl_FragColor = clamp((color - BloomThreshold) / (1.0 - BloomThreshold), 0.0, 1.0);
}
", new[] { "BloomThreshold" }, ("TextureSampler", 0, "Texture"));
            fx.Technique("BloomExtract", -1, pixel);
            return fx.ToArray();
        }

        /// <summary>
        /// Fifteen weighted taps along one direction (the offsets and weights come from the CPU).
        /// </summary>
        static byte[] GaussianBlur()
        {
            Mgfx fx = new Mgfx();
            fx.VectorArray("SampleWeights", 1, 15);
            fx.VectorArray("SampleOffsets", 2, 15);
            fx.Texture("Texture");
            int pixel = fx.PixelShader(@"
varying vec4 vTexCoord0;
void main()
{
    vec4 color = vec4(0.0);
    for (int i = 0; i < 15; i++)
        color += texture2D(TextureSampler, vTexCoord0.xy + SampleOffsets(i)) * SampleWeights(i);
    gl_FragColor = color;
}
", new[] { "SampleWeights", "SampleOffsets" }, ("TextureSampler", 0, "Texture"));
            fx.Technique("GaussianBlur", -1, pixel);
            return fx.ToArray();
        }

        /// <summary>
        /// Adds the blurred bloom (slot 0) to the scene (BaseTexture, slot 1), each with its own
        /// intensity and saturation; the scene is darkened where the bloom is bright so that the
        /// sum does not burn out.
        /// </summary>
        static byte[] BloomCombine()
        {
            Mgfx fx = new Mgfx();
            fx.Float("BloomIntensity", 1);
            fx.Float("BaseIntensity", 1);
            fx.Float("BloomSaturation", 1);
            fx.Float("BaseSaturation", 1);
            fx.Texture("Texture");
            fx.Texture("BaseTexture");
            int pixel = fx.PixelShader(@"
varying vec4 vTexCoord0;
vec3 AdjustSaturation(vec3 color, float saturation)
{
    float grey = dot(color, vec3(0.3, 0.59, 0.11));
    return mix(vec3(grey), color, saturation);
}
void main()
{
    vec3 bloom = texture2D(BloomSampler, vTexCoord0.xy).rgb;
    vec3 base = texture2D(BaseSampler, vTexCoord0.xy).rgb;
    bloom = AdjustSaturation(bloom, BloomSaturation) * BloomIntensity;
    base = AdjustSaturation(base, BaseSaturation) * BaseIntensity;
    base *= 1.0 - clamp(bloom, 0.0, 1.0);
    gl_FragColor = vec4(base + bloom, 1.0);
}
", new[] { "BloomIntensity", "BaseIntensity", "BloomSaturation", "BaseSaturation" },
                ("BloomSampler", 0, "Texture"), ("BaseSampler", 1, "BaseTexture"));
            fx.Technique("BloomCombine", -1, pixel);
            return fx.ToArray();
        }

        #endregion

        #region ParticleEffect

        /// <summary>
        /// Camera-facing particle quads animated from their age on the GPU. Vertex layout (see
        /// ParticleVertex): Position0 = start position, TextureCoordinate0 = corner (+-1, +-1),
        /// Normal0 = start velocity, Color0 = four randoms, TextureCoordinate1 = birth time.
        /// ViewportScale is (0.5 / aspect ratio, 0.5), which makes the size a world-space width.
        /// </summary>
        static byte[] ParticleEffect()
        {
            Mgfx fx = new Mgfx();
            fx.Matrix("View", 4);
            fx.Matrix("Projection", 4);
            fx.Vector("ViewportScale", 0.5f, 0.5f);
            fx.Float("CurrentTime", 0);
            fx.Float("Duration", 1);
            fx.Float("DurationRandomness", 0);
            fx.Float("EndVelocity", 1);
            fx.Vector("Gravity", 0, 0, 0);
            fx.Vector("MinColor", 1, 1, 1, 1);
            fx.Vector("MaxColor", 1, 1, 1, 1);
            fx.Vector("RotateSpeed", 0, 0);
            fx.Vector("StartSize", 1, 1);
            fx.Vector("EndSize", 1, 1);
            fx.Texture("Texture");

            int vertex = fx.VertexShader(@"
varying vec4 vColor;
varying vec2 vTexCoord;
void main()
{
    // Random x speeds up the ageing, so a particle lives at most Duration.
    float age = (CurrentTime - inTime.x) * (1.0 + inRandom.x * DurationRandomness);
    float t = clamp(age / Duration, 0.0, 1.0);

    // The speed goes linearly from its start to EndVelocity times that; this is its integral.
    float speed = length(inVelocity.xyz);
    vec3 direction = speed > 0.0 ? inVelocity.xyz / speed : vec3(0.0);
    float travelled = Duration * speed * (t + (EndVelocity - 1.0) * t * t * 0.5);
    vec3 position = inPosition.xyz + direction * travelled + Gravity * (0.5 * age * age);

    float size = mix(mix(StartSize.x, StartSize.y, inRandom.y), mix(EndSize.x, EndSize.y, inRandom.y), t);
    float angle = mix(RotateSpeed.x, RotateSpeed.y, inRandom.z) * age;
    float c = cos(angle);
    float s = sin(angle);
    vec2 corner = vec2(inCorner.x * c - inCorner.y * s, inCorner.x * s + inCorner.y * c);

    mat4 projection = Projection;
    gl_Position = (vec4(position, 1.0) * View) * projection;
    gl_Position.xy += corner * size * projection[1][1] * ViewportScale;

    // Quick fade in over the first tenth of the life, then linearly out to nothing.
    vColor = mix(MinColor, MaxColor, inRandom.w);
    vColor.a *= clamp(t * 10.0, 0.0, 1.0) * (1.0 - t);
    vTexCoord = vec2(inCorner.x + 1.0, 1.0 - inCorner.y) * 0.5;
    PosFixup();
}
", new[]
            {
                "View", "Projection", "ViewportScale", "CurrentTime", "Duration", "DurationRandomness", "EndVelocity",
                "Gravity", "MinColor", "MaxColor", "RotateSpeed", "StartSize", "EndSize",
            },
                ("inPosition", VertexElementUsage.Position, 0),
                ("inCorner", VertexElementUsage.TextureCoordinate, 0),
                ("inVelocity", VertexElementUsage.Normal, 0),
                ("inRandom", VertexElementUsage.Color, 0),
                ("inTime", VertexElementUsage.TextureCoordinate, 1));

            int pixel = fx.PixelShader(@"
varying vec4 vColor;
varying vec2 vTexCoord;
void main()
{
    gl_FragColor = texture2D(TextureSampler, vTexCoord) * vColor;
}
", new string[0], ("TextureSampler", 0, "Texture"));

            fx.Technique("Particles", vertex, pixel);
            return fx.ToArray();
        }

        #endregion
    }
}
