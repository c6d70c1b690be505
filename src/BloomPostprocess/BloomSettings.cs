namespace BloomPostprocess
{
    /// <summary>
    /// ブルームの設定
    /// One look of the bloom post-process.
    /// </summary>
    public class BloomSettings
    {
        /// <summary>
        /// Name of the preset, for display.
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// Brightness (0..1) below which a pixel does not bloom. 0 blooms the whole scene.
        /// </summary>
        public readonly float BloomThreshold;

        /// <summary>
        /// Spread of the Gaussian blur, in texels of the half-size blur buffers.
        /// </summary>
        public readonly float BlurAmount;

        /// <summary>
        /// Brightness factors of the bloom and of the original scene in the final image.
        /// </summary>
        public readonly float BloomIntensity;
        public readonly float BaseIntensity;

        /// <summary>
        /// Colour saturation of the bloom and of the scene: 0 grey, 1 unchanged, above 1 stronger.
        /// </summary>
        public readonly float BloomSaturation;
        public readonly float BaseSaturation;

        public BloomSettings(string name, float bloomThreshold, float blurAmount,
                             float bloomIntensity, float baseIntensity,
                             float bloomSaturation, float baseSaturation)
        {
            Name = name;
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
        }

        /// <summary>
        /// The game's presets. 0: normal play (shown as PreBloom, so the threshold is 0 to show
        /// the whole scene; also the soft blur of an event), 1: high speed and the start of a
        /// gate or waking scene, 2: the darker blur of an event, 3: the glare that ends a gate or
        /// waking scene, 4: the title, which flickers between its FinalResult and PreBloom.
        /// </summary>
        public static BloomSettings[] PresetSettings =
        {
            //                Name           Thresh  Blur  Bloom  Base  BloomSat  BaseSat
            new BloomSettings("Normal",      0f,     3,    1f,    1f,   1f,       1f),
            new BloomSettings("HighSpeed",   0.1f,   6,    1.5f,  0.6f, 0.5f,     1f),
            new BloomSettings("DarkBlur",    0.3f,   4,    1f,    1f,   1f,       1f),
            new BloomSettings("Glare",       0f,     8,    2f,    1f,   0f,       0.5f),
            new BloomSettings("Title",       0.2f,   4,    2f,    1f,   1.5f,     1f),
        };
    }
}
