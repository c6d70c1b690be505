using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BloomPostprocess;
using Particles3DSample;
using SkinnedModel;

namespace ShadowMapping
{
    public partial class ShadowMappingGame : Microsoft.Xna.Framework.Game
    {
        // Enemy slots, and the pools of shots, pop-ups and explosions.
        const int tekiSlots = 20;
        const int poolSize = 20;

        /// <summary>
        /// Builds the graphics device manager, the particle and bloom components and the per-model
        /// arrays. No content is loaded here; that happens during base.Initialize.
        /// </summary>
        public ShadowMappingGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = windowWidth;
            graphics.PreferredBackBufferHeight = windowHeight;
            // The 4096 x 4096 Single shadow map needs the HiDef profile.
            graphics.GraphicsProfile = GraphicsProfile.HiDef;
            Content.RootDirectory = "Content";

            // The particles are drawn into the bloom's scene target, so they come first.
            explosionParticles = new ExplosionParticleSystem(this, Content);
            explosionSmokeParticles = new ExplosionSmokeParticleSystem(this, Content);
            projectileTrailParticles = new ProjectileTrailParticleSystem(this, Content);
            smokePlumeParticles = new SmokePlumeParticleSystem(this, Content);
            smokePlume2Particles = new SmokePlume2ParticleSystem(this, Content);
            shootsmokeParticles = new ShootSmokeParticleSystem(this, Content);
            shootsmoke2Particles = new ShootSmoke2ParticleSystem(this, Content);
            fireParticles = new FireParticleSystem(this, Content);
            Components.Add(explosionParticles);
            Components.Add(explosionSmokeParticles);
            Components.Add(projectileTrailParticles);
            Components.Add(smokePlumeParticles);
            Components.Add(smokePlume2Particles);
            Components.Add(shootsmokeParticles);
            Components.Add(shootsmoke2Particles);
            Components.Add(fireParticles);

            // Added after every particle system. Components with the same DrawOrder draw in the
            // order they were added, which puts bloom last.
            bloom = new BloomComponent(this);
            Components.Add(bloom);

            projectiles = new List<Projectile>();
            cameraFrustum = new BoundingFrustum(Matrix.Identity);
            player = new Player("ShadowMapping");

            // All three are sized by ModelFilenames, one entry per model file. The inner arrays of
            // modelAbsoluteBoneTransforms stay null until something fills them.
            models = new Model[ModelFilenames.Length];
            modelAbsoluteBoneTransforms = new Matrix[ModelFilenames.Length][];
            modelWorldTransforms = new Matrix[ModelFilenames.Length];
            for (int i = 0; i < modelWorldTransforms.Length; i++)
            {
                modelWorldTransforms[i] = Matrix.Identity;
            }
        }

        protected override void Initialize()
        {
            // Everything LoadContent and the first Update index is allocated before
            // base.Initialize, which loads the content.
            giseisya = new Model[3];
            stage_teki = new int[4];
            teki_model = new Model[stage_teki.Length];
            teki_clip = new AnimationClip[stage_teki.Length];
            teki_clip2 = new AnimationClip[stage_teki.Length];
            teki_clip3 = new AnimationClip[stage_teki.Length];
            teki_clip4 = new AnimationClip[stage_teki.Length];
            teki_clip5 = new AnimationClip[stage_teki.Length];
            teki_clip6 = new AnimationClip[stage_teki.Length];
            teki_clip7 = new AnimationClip[stage_teki.Length];
            teki_clip8 = new AnimationClip[stage_teki.Length];

            // Every enemy and hp array uses tekiSlots. HensuSyokika clears several of them in
            // loops bounded by teki_show and hp_show, so a shorter sibling would throw there.
            teki_animationPlayer = new AnimationPlayer[tekiSlots];
            teki_pos = new Vector3[tekiSlots];
            teki_posYbk = new float[tekiSlots];
            teki_muki = new Vector3[tekiSlots];
            teki_moveptn = new int[tekiSlots];
            teki_shoot_muki = new Vector3[tekiSlots];
            teki_show = new bool[tekiSlots];
            teki_life = new int[tekiSlots];
            teki_lifemax = new int[tekiSlots];
            teki_exp = new int[tekiSlots];
            teki_gold = new int[tekiSlots];
            teki_item = new int[tekiSlots];
            teki_atk = new int[tekiSlots];
            teki_def = new int[tekiSlots];
            teki_no = new int[tekiSlots];
            teki_Y_rot = new float[tekiSlots];
            teki_tamastock = new int[tekiSlots];
            teki_shoot = new bool[tekiSlots];
            teki_shoot_waittime = new float[tekiSlots];
            teki_shoot_waittimemax = new float[tekiSlots];
            teki_nowmoving = new float[tekiSlots];
            teki_kinshi_moveptn = new int[tekiSlots];
            teki_kinshi_time = new float[tekiSlots];
            teki_damage = new float[tekiSlots];
            teki_tsukamu = new bool[tekiSlots];
            teki_tsukamu_time = new float[tekiSlots];
            teki_rotate = new float[tekiSlots];
            teki_gravity = new float[tekiSlots];
            teki_Right = new Vector3[tekiSlots];
            teki_speed = new float[tekiSlots];
            teki_modelno = new int[tekiSlots];
            teki_movetype = new int[tekiSlots];
            teki_ijoatk = new int[tekiSlots];
            teki_ijoatk2 = new int[tekiSlots];
            teki_shitai_time = new float[tekiSlots];
            teki_shitai_gold = new int[tekiSlots];
            teki_shitai_item = new int[tekiSlots];
            teki_taoreru_time = new float[tekiSlots];
            teki_atk_start = new float[tekiSlots];
            teki_shoot_start = new float[tekiSlots];
            teki_weakness = new Vector3[tekiSlots];
            teki_weakness_bone_index = new int[tekiSlots];
            teki_kabe = new bool[tekiSlots];
            teki_getexe_maxlv = new int[tekiSlots];

            hp_show = new bool[tekiSlots];
            hp_point = new float[tekiSlots];
            hp_pos = new Vector2[tekiSlots];
            hp_who = new int[tekiSlots];
            hp_life = new float[tekiSlots];

            // All shot, pop-up, explosion and smoke arrays share poolSize for the same reason.
            // Each clearing loop in HensuSyokika stays in bounds only while its siblings are as
            // long as the array that bounds it.
            tama_pos = new Vector3[poolSize];
            tama_muki = new Vector3[poolSize];
            tama_show = new bool[poolSize];
            tama_life = new float[poolSize];
            tama_type = new int[poolSize];
            tama_dis = new Vector3[poolSize];
            tama_dis_check = new bool[poolSize];
            teki_tama_pos = new Vector3[poolSize];
            teki_tama_muki = new Vector3[poolSize];
            teki_tama_show = new bool[poolSize];
            teki_tama_life = new float[poolSize];
            teki_tama_dis = new Vector3[poolSize];
            teki_tama_dis_check = new bool[poolSize];
            teki_tama_atk = new int[poolSize];
            teki_tama_ijoatk = new int[poolSize];
            teki_tama_ijoatk2 = new int[poolSize];
            dmgscore_pos = new Vector3[poolSize];
            dmgscore_atk_pos = new Vector3[poolSize];
            dmgscore_time = new float[poolSize];
            dmgscore = new int[poolSize];
            dmgscore_weakness_hit = new bool[poolSize];
            get_exp_pos = new Vector3[poolSize];
            get_exp_atk_pos = new Vector3[poolSize];
            get_exp_time = new float[poolSize];
            get_exp = new int[poolSize];
            my_dmg_pos = new Vector3[poolSize];
            my_dmg_time = new float[poolSize];
            my_dmg = new int[poolSize];
            explosion_pos = new Vector3[poolSize];
            explosion_show = new bool[poolSize];
            explosion_life = new float[poolSize];
            smoke_pos = new Vector3[poolSize];
            smoke_show = new bool[poolSize];
            smoke_life = new float[poolSize];

            // Experience needed to pass each level 0..19.
            nextlv = new int[20];
            for (int i = 0; i < nextlv.Length; i++)
            {
                // nextlv[0] = 10 × 1 × 2 = 20, nextlv[1] = 10 × 2 × 3 = 60, and nextlv[19] = 10 ×
                // 20 × 21 = 4200.
                nextlv[i] = 10 * (i + 1) * (i + 2);
            }
            old_para = new int[4];
            SoubiItemSet();
            // A multiple of the item window's 8 rows, so that paging never runs past the end.
            shozihin = new int[56];
            // This must be at least as long as shozihin, because HensuSyokika fills both at the
            // same index. 56 also covers its fixed writes up to index 49.
            shozihin_soubi = new int[shozihin.Length];
            shohin = new int[7];

            pickedTriangle = new VertexPositionColor[3];
            for (int i = 0; i < pickedTriangle.Length; i++)
            {
                pickedTriangle[i] = new VertexPositionColor(Vector3.Zero, Color.Magenta);
            }
            map_exit = new Model[5];
            // The five map-exit arrays share one index, so they must keep the same length.
            map_exit_pos = new Vector3[5];
            map_exit_startposno = new int[5];
            map_exit_startstage = new int[5];
            map_startpos = new Vector3[5];
            map_exit_se = new int[5];
            map_exit_door = new int[5];

            // Options until a saved savedata replaces them.
            option_y_change = 1;
            option_x_change = 1;
            option_rs_sensitivity = 5;
            option_vol = 10;
            option_bgm_vol = 5;
            option_language = 2;

            // Keys until a saved keyconfig replaces them; all from CheckKeys' list.
            keyW = Keys.W;
            keyS = Keys.S;
            keyA = Keys.A;
            keyD = Keys.D;
            keyLB = Keys.LeftShift;
            keyRB = Keys.RightShift;
            keyOk = Keys.Z;
            keyCancel = Keys.X;
            keyKI = Keys.C;
            keyJump = Keys.Space;
            keyStart = Keys.Enter;
            keyBack = Keys.Escape;

            base.Initialize();

            // The maker logo runs first; the storage selector opens once it is over.
            maker_logo_life = 0.001f;
            mousepointer_warning = 0.001f;
            title_screen = 1;
            gamekaishi_ok = true;
            takara_openable = 99;
            // This must come after base.Initialize, because it starts clip4 on animationPlayer,
            // and both come from loaded content. Mode 0 also leaves ending_fg false.
            HensuSyokika(0);
        }

        protected override void Draw(GameTime gameTime)
        {
            // The previous frame's SpriteBatch left its own render states behind.
            GraphicsDevice.BlendState = BlendState.Opaque;
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            GraphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;

            // The light's view-projection must be ready before CreateShadowMap renders from the
            // light. The shadow map in turn must exist before the scene pass reads it.
            lightViewProjection = CreateLightViewProjectionMatrix();
            CreateShadowMap();
            DrawWithShadowMap(gameTime);

            // The particles share the projection of the rest of the scene.
            Matrix particleProjection = projection;
            // A change to these four conditions has to match wherever the scene itself picks
            // projection_sub. Otherwise the particles are projected differently from the rest of
            // the scene.
            if (tsukamareta || sub_screen > 0 || gameover_time > 0f || bed_ivt)
            {
                particleProjection = projection_sub;
            }
            // This is set every frame before base.Draw, which is where the particle components
            // draw.
            explosionParticles.SetCamera(view, particleProjection);
            explosionSmokeParticles.SetCamera(view, particleProjection);
            projectileTrailParticles.SetCamera(view, particleProjection);
            smokePlumeParticles.SetCamera(view, particleProjection);
            smokePlume2Particles.SetCamera(view, particleProjection);
            shootsmokeParticles.SetCamera(view, particleProjection);
            shootsmoke2Particles.SetCamera(view, particleProjection);
            fireParticles.SetCamera(view, particleProjection);

            // Draws the particles, then the bloom, which puts the scene on the back buffer.
            base.Draw(gameTime);
            // Drawn after base.Draw, so the screens sit on top of the finished bloom image and are
            // not bloomed themselves.
            DrawScreens();

            // Because it sits in Draw, this runs once per drawn frame, not once per Update.
            player.Update();
        }
    }
}
