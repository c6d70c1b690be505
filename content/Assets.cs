using Microsoft.Xna.Framework;

namespace ContentBuilder
{
    /// <summary>
    /// The tables of every asset name the game loads, except the stage models (Stages.cs) and the
    /// effects (Shaders.cs).
    /// </summary>
    static class Assets
    {
        /// <summary>
        /// A blank texture: name, size, and whether it is see-through (drawn blended over the
        /// scene) or opaque. Sizes cover every source rectangle the draw helpers cut.
        /// </summary>
        public struct TextureSpec
        {
            public string Name;
            public int Width;
            public int Height;
            public bool Translucent;

            public TextureSpec(string name, int width, int height, bool translucent)
            {
                Name = name;
                Width = width;
                Height = height;
                Translucent = translucent;
            }
        }

        public static readonly TextureSpec[] Textures =
        {
            new TextureSpec("point", 2, 2, false),              // drawLine: 2×2 source
            new TextureSpec("maker_logo", 1280, 720, false),
            new TextureSpec("title", 1280, 720, true),
            new TextureSpec("howtoplay", 1280, 720, false),
            new TextureSpec("menu_back", 256, 256, true),       // MsgWindow: up to 226×182
            new TextureSpec("menu_back2", 256, 256, true),
            new TextureSpec("menu_back3", 256, 256, true),
            new TextureSpec("keys", 480, 144, true),            // KeysImage: 48-px cells, 10×3
            new TextureSpec("sprite1", 256, 256, true),
            new TextureSpec("ascii", 512, 512, true),           // NumDrawWeakness: 440×404
            new TextureSpec("body_set", 640, 640, true),        // DrawBody 365×630, ItemIcon item 99: 640×400
            new TextureSpec("yoko_line", 1280, 8, true),
            new TextureSpec("explosion", 64, 64, true),         // particle systems
            new TextureSpec("smoke", 64, 64, true),
            new TextureSpec("fire", 64, 64, true),
        };

        /// <summary>
        /// Every SoundEffect (2.cs). Note the asset se_ashiato, loaded into the field se_ashioto.
        /// </summary>
        public static readonly string[] Sounds =
        {
            "msd", "se_cansel", "se_ok", "se_updown", "se_teki_shot", "se_shot", "se_shot_dmg",
            "se_msg_a", "se_msg_b", "se_dame", "se_doku", "se_plugin", "se_protect", "se_menu",
            "se_start", "se_kaifuku", "se_exit", "se_ijo", "se_item_used", "se_ki_zero",
            "se_levelup", "se_exit1", "se_exit2", "se_exit3", "se_exit1b", "se_exit2b", "se_exit3b",
            "se_hazusu", "se_item_get", "se_suteru", "se_x_change", "se_aim", "se_teki_dmg",
            "se_teki_taosu", "se_teki_taosu2", "se_dmg", "se_ivt1", "se_kabe", "se_shoping",
            "se_korobu", "se_pzl_a_outup", "se_pzl_a_set", "se_pzl_b_timeout", "se_pzl_b_start",
            "se_pzl_b_set", "se_ufo", "se_highspeed_end", "se_weakness_hit", "se_ashiato",
        };

        /// <summary>
        /// The XACT music cues PlayBGM asks for.
        /// </summary>
        public static readonly string[] MusicCues =
        {
            "bgm_title2", "bgm_safe", "bgm1", "bgm2", "bgm3", "bgm4", "bgm5", "bgm6", "bgm7",
            "bgm8", "bgm9", "bgm10", "bgm_asa",
        };

        /// <summary>
        /// A skinned figure: its clip names, bone count, size and colour.
        /// </summary>
        public struct FigureSpec
        {
            public string Name;
            public int Clips;
            public int Bones;
            public float Scale;
            public Vector3 Color;

            public FigureSpec(string name, int clips, int bones, float scale, Vector3 color)
            {
                Name = name;
                Clips = clips;
                Bones = bones;
                Scale = scale;
                Color = color;
            }
        }

        /// <summary>
        /// Skinned models: clips motion_01..motion_NN. Bones read by index: main 7; mons_a/g/h 14
        /// (weak point); mons_i 12; mons_k 7, 9, 12 and at most 14 bones (copied into a
        /// Matrix[14]).
        /// </summary>
        public static readonly FigureSpec[] Figures =
        {
            new FigureSpec("main", 26, 15, 1.0f, new Vector3(0.9f, 0.9f, 0.9f)),
            new FigureSpec("main_demo", 22, 15, 1.0f, new Vector3(0.9f, 0.9f, 0.9f)),
            new FigureSpec("mons_a", 8, 15, 1.0f, new Vector3(0.8f, 0.3f, 0.3f)),
            new FigureSpec("mons_b", 8, 15, 1.0f, new Vector3(0.3f, 0.8f, 0.3f)),
            new FigureSpec("mons_c", 8, 15, 1.0f, new Vector3(0.3f, 0.3f, 0.8f)),
            new FigureSpec("mons_d", 8, 15, 1.0f, new Vector3(0.8f, 0.8f, 0.3f)),
            new FigureSpec("mons_f", 8, 15, 1.0f, new Vector3(0.8f, 0.3f, 0.8f)),
            new FigureSpec("mons_g", 8, 15, 1.0f, new Vector3(0.3f, 0.8f, 0.8f)),
            new FigureSpec("mons_h", 8, 15, 1.0f, new Vector3(0.6f, 0.4f, 0.2f)),
            new FigureSpec("mons_i", 8, 15, 1.0f, new Vector3(0.2f, 0.4f, 0.6f)),
            new FigureSpec("mons_j", 8, 15, 1.0f, new Vector3(0.4f, 0.6f, 0.2f)),
            new FigureSpec("mons_k", 8, 14, 2.5f, new Vector3(0.5f, 0.1f, 0.1f)),  // weak points 45..125 up
            new FigureSpec("mons_l", 8, 15, 1.0f, new Vector3(0.6f, 0.2f, 0.4f)),
            new FigureSpec("mons_m", 8, 15, 1.0f, new Vector3(0.2f, 0.6f, 0.4f)),
            new FigureSpec("giseisya_a", 2, 15, 0.9f, new Vector3(0.7f, 0.6f, 0.5f)),
            new FigureSpec("giseisya_b", 2, 15, 0.9f, new Vector3(0.6f, 0.5f, 0.7f)),
            new FigureSpec("giseisya_c", 2, 15, 0.9f, new Vector3(0.5f, 0.7f, 0.6f)),
            new FigureSpec("alien", 3, 15, 1.2f, new Vector3(0.4f, 0.9f, 0.4f)),
        };

        /// <summary>
        /// How a prop model is drawn, which decides the effect its parts carry.
        /// </summary>
        public enum Draw
        {
            /// <summary>DrawModel: the DrawModel effect through an EffectMaterial.</summary>
            Shadow,
            /// <summary>DrawFade: AlphaTestEffect.</summary>
            Fade,
            /// <summary>BasicDrawMap, BasicDrawSora or never drawn: BasicEffect.</summary>
            Basic,
        }

        /// <summary>
        /// A prop: a plain box of the given size and colour, centred on the origin unless Lift
        /// raises its base to y = 0. Inside-out boxes face inwards (the sky). The colour is
        /// unused by the DrawModel effect.
        /// </summary>
        public struct PropSpec
        {
            public string Name;
            public Draw Draw;
            public Vector3 Size;
            public bool Lift;
            public bool InsideOut;
            public Vector3 Color;

            public PropSpec(string name, Draw draw, Vector3 size, bool lift, bool insideOut, Vector3 color)
            {
                Name = name;
                Draw = draw;
                Size = size;
                Lift = lift;
                InsideOut = insideOut;
                Color = color;
            }
        }

        static readonly Vector3 grey = new Vector3(0.8f, 0.8f, 0.8f);

        static PropSpec Prop(string name, Draw draw, float x, float y, float z)
        {
            return new PropSpec(name, draw, new Vector3(x, y, z), false, false, grey);
        }

        static PropSpec Standing(string name, Draw draw, float x, float y, float z, Vector3 color)
        {
            return new PropSpec(name, draw, new Vector3(x, y, z), true, false, color);
        }

        static PropSpec Standing(string name, Draw draw, float x, float y, float z)
        {
            return Standing(name, draw, x, y, z, grey);
        }

        /// <summary>
        /// Every model that is not skinned and not part of a stage. Sizes are in model units
        /// before the scale the code draws them with (ufo parts at 0.1–0.22, black_sphere up to
        /// about 90, boos_effect 0.1 and up).
        /// </summary>
        public static readonly PropSpec[] Props =
        {
            Prop("box", Draw.Shadow, 40, 4, 40),
            Prop("black_sphere", Draw.Shadow, 2, 2, 2),
            Standing("takara_open", Draw.Shadow, 14, 10, 10),
            Standing("takara_close", Draw.Shadow, 14, 10, 10),
            Prop("tama", Draw.Shadow, 2, 2, 2),
            Prop("ufo_body", Draw.Shadow, 100, 20, 100),
            Prop("ufo_core", Draw.Shadow, 30, 30, 30),
            Prop("ufo_parts", Draw.Shadow, 40, 10, 40),

            // The screen fade: a quad put in front of the camera, dark.
            new PropSpec("fade", Draw.Fade, new Vector3(40, 40, 1), false, false, Vector3.Zero),
            Prop("effect_ki_rcv", Draw.Fade, 10, 10, 10),
            Prop("boos_effect", Draw.Fade, 20, 2, 20),
            Standing("lightcylinder", Draw.Fade, 10, 100, 10),
            Standing("storm", Draw.Fade, 20, 40, 20),
            Prop("ufo_core_alpha", Draw.Fade, 30, 30, 30),
            Prop("msg_pzl_a_hint", Draw.Fade, 40, 10, 1),
            Prop("pzl_c_hint", Draw.Fade, 40, 10, 1),
            Prop("msg3", Draw.Fade, 40, 10, 1),
            Prop("pzl_d_hint", Draw.Fade, 40, 10, 1),
            Prop("pzl_b_hint", Draw.Fade, 40, 10, 1),
            Prop("msg6", Draw.Fade, 40, 10, 1),
            Prop("qsys_msg1", Draw.Fade, 40, 10, 1),
            Prop("qsys_msg2", Draw.Fade, 40, 10, 1),
            Prop("qsys_msg3", Draw.Fade, 40, 10, 1),
            Prop("qsys_msg2_hide", Draw.Fade, 40, 10, 1),
            Prop("qsys_msg3_hide", Draw.Fade, 40, 10, 1),
            Prop("qsys_msg_r", Draw.Fade, 40, 10, 1),
            Prop("ending_msg_0", Draw.Fade, 40, 10, 1),
            Prop("ending_msg_1", Draw.Fade, 40, 10, 1),
            Prop("ending_msg_2", Draw.Fade, 40, 10, 1),
            Prop("ending_msg_here", Draw.Fade, 40, 10, 1),
            Standing("pzl_b_red", Draw.Fade, 24, 2, 24, new Vector3(1, 0.2f, 0.2f)),
            Standing("pzl_b_green", Draw.Fade, 24, 2, 24, new Vector3(0.2f, 1, 0.2f)),
            Standing("pzl_b_blue", Draw.Fade, 24, 2, 24, new Vector3(0.2f, 0.2f, 1)),

            new PropSpec("sora1", Draw.Basic, new Vector3(5000, 5000, 5000), false, true, new Vector3(0.7f, 0.8f, 1.0f)),
            Prop("teki12face", Draw.Basic, 20, 20, 4),

            // Loaded and never used afterwards.
            Prop("hocho", Draw.Basic, 2, 2, 10),
            Prop("msg_sns", Draw.Basic, 40, 10, 1),
            Prop("test8", Draw.Basic, 10, 10, 10),
            Prop("msg_kabe_red", Draw.Basic, 40, 10, 1),
            Prop("msg_minagoroshi", Draw.Basic, 40, 10, 1),
            Prop("msg_degochi", Draw.Basic, 40, 10, 1),
            Prop("boss_rakugaki", Draw.Basic, 40, 20, 1),
            Prop("boss_rakugaki_sumi", Draw.Basic, 40, 20, 1),
            Prop("kabe_red", Draw.Basic, 40, 40, 2),
            Prop("kabe_red0", Draw.Basic, 40, 40, 2),
            Prop("kanban", Draw.Basic, 20, 30, 2),
        };
    }
}
