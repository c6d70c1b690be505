/*
 * Loads every asset the game needs at startup and keeps the background music in step with game
 * state. LoadContent fills the class's model, effect, sound, texture and font fields. It swaps the
 * skinned effects of the main model and the first enemy model for CustomSkinnedEffect instances
 * built on one shared shader, then starts their animation players, caches bone transforms for the
 * scene models and creates the shadow render target. UpdateBGM works in two phases on shared
 * fields: it picks a track number from highspeed, the screen flags, stage and enemy count, and
 * when that differs from bgm_no it pauses the player, clears bgmon and arms wait. Then, once bgmon
 * is false and wait is exactly zero, it plays the track for bgm_no and sets bgmon.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;
using SkinnedEffectExtension;
#endregion
#region Using Statements
using System.Linq;
using Microsoft.Xna.Framework.Input;    // キーボードを使う
#endregion
namespace ShadowMapping
{
    public partial class ShadowMappingGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Runs when the framework loads content, before the first Update and Draw, so every field
        /// used later must be filled here. Content.Load throws if an asset name is missing, which
        /// stops everything after that line from loading.
        /// </summary>
        protected override void LoadContent()
        {
            // Initialise the spritebatch
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Several fields are set to null instead of loaded, among them gridModel, shadowonly,
            // the qsys_msg fields, hocho2, ufo_body, box_demo_alpha, box_demo_bed, chimamire_hand
            // and kekkon, so any code that draws them has to allow for null.
            gridModel = null;
            boxModel = Content.Load<Model>("box");
            shadowonly = null;
            test_effect = Content.Load<Effect>("DrawModel");
            // customEffect is the shared base Effect that every CustomSkinnedEffect created below
            // wraps; test_effect is a separate Effect loaded from another asset.
            customEffect = Content.Load<Effect>("shaders/CustomSkinnedEffect");
            black_sphere = Content.Load<Model>("black_sphere");
            lightcylinder = Content.Load<Model>("lightcylinder");
            takara_open = Content.Load<Model>("takara_open");
            takara_close = Content.Load<Model>("takara_close");
            qsys_msg1 = null;
            qsys_msg2 = null;
            qsys_msg3 = null;
            qsys_msg2_hide = null;
            qsys_msg3_hide = null;
            qsys_msg_r = null;
            currentModel = Content.Load<Model>("main");
            // The point texture is drawn through a 2x2 source rectangle; only lineDrawArea's
            // height is set here, so its position and width stay zero until they are assigned
            // elsewhere.
            linePoint = Content.Load<Texture2D>("point");
            lineSrcArea.X = 0;
            lineSrcArea.Y = 0;
            lineSrcArea.Width = 2;
            lineSrcArea.Height = 2;
            lineDrawArea.Height = 2;
            // Convert all meshes in the model over to the new common custom effect class
            foreach (ModelMesh mesh in currentModel.Meshes)
            {
                // Each part whose effect is a SkinnedEffect gets its own CustomSkinnedEffect,
                // while parts with any other effect type keep their effect unchanged.
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    SkinnedEffect skinnedEffect = part.Effect as SkinnedEffect;
                    if (skinnedEffect != null)
                    {
                        CustomSkinnedEffect customEffect2 = new CustomSkinnedEffect(customEffect);
                        // Settings are copied from the original SkinnedEffect before part.Effect
                        // is replaced, since after the swap the part no longer refers to the
                        // original.
                        customEffect2.CopyFromSkinnedEffect(skinnedEffect);
                        part.Effect = customEffect2;
                    }
                }
            }
            opning_demo_modelfg = false;
            // Look up our custom skinning information.
            skinningData = currentModel.Tag as SkinningData;
            // Create an array holding all the bone transform matrices for the current model.
            boneTransforms = new Matrix[skinningData.BindPose.Count];
            // Unlike boneTransforms, which is sized from the main model's BindPose count, this
            // array has a fixed length of 14 that does not depend on any model.
            teki_boneTransforms = new Matrix[14];
            // Create an animation player, and start decoding an animation clip.
            animationPlayer = new AnimationPlayer(skinningData);
            // Clips are fetched with the indexer, so all 26 names from motion_01 to motion_26 have
            // to exist in the main model's AnimationClips, or the lookup throws.
            clip = skinningData.AnimationClips["motion_01"];
            clip2 = skinningData.AnimationClips["motion_02"];
            clip3 = skinningData.AnimationClips["motion_03"];
            clip4 = skinningData.AnimationClips["motion_04"];
            clip5 = skinningData.AnimationClips["motion_05"];
            clip6 = skinningData.AnimationClips["motion_06"];
            clip7 = skinningData.AnimationClips["motion_07"];
            clip8 = skinningData.AnimationClips["motion_08"];
            clip9 = skinningData.AnimationClips["motion_09"];
            clip10 = skinningData.AnimationClips["motion_10"];
            clip11 = skinningData.AnimationClips["motion_11"];
            clip12 = skinningData.AnimationClips["motion_12"];
            clip13 = skinningData.AnimationClips["motion_13"];
            clip14 = skinningData.AnimationClips["motion_14"];
            clip15 = skinningData.AnimationClips["motion_15"];
            clip16 = skinningData.AnimationClips["motion_16"];
            clip17 = skinningData.AnimationClips["motion_17"];
            clip18 = skinningData.AnimationClips["motion_18"];
            clip19 = skinningData.AnimationClips["motion_19"];
            clip20 = skinningData.AnimationClips["motion_20"];
            clip21 = skinningData.AnimationClips["motion_21"];
            clip22 = skinningData.AnimationClips["motion_22"];
            clip23 = skinningData.AnimationClips["motion_23"];
            clip24 = skinningData.AnimationClips["motion_24"];
            clip25 = skinningData.AnimationClips["motion_25"];
            clip26 = skinningData.AnimationClips["motion_26"];
            // anim_ptn is set to 4 to match clip4, keeping the stored pattern number equal to the
            // clip actually started.
            animationPlayer.StartClip(clip4);
            anim_ptn = 4;

            se_msd = Content.Load<SoundEffect>("msd"); //弾丸発射音
            se_cansel = Content.Load<SoundEffect>("se_cansel"); //キャンセル音
            se_ok = Content.Load<SoundEffect>("se_ok"); //決定音
            se_updown = Content.Load<SoundEffect>("se_updown"); //選択音
            se_teki_shot = Content.Load<SoundEffect>("se_teki_shot"); //雑魚シュールレベル1の攻撃音
            se_shot = Content.Load<SoundEffect>("se_shot"); //弾丸発射音
            se_shot_dmg = Content.Load<SoundEffect>("se_shot_dmg"); //弾丸眉間命中音
            se_msg_a = Content.Load<SoundEffect>("se_msg_a"); //メール音1
            se_msg_b = Content.Load<SoundEffect>("se_msg_b"); //メール音2
            se_dame = Content.Load<SoundEffect>("se_dame"); //主人公ダメージ音
            se_doku = Content.Load<SoundEffect>("se_doku"); //毒発動音
            se_plugin = Content.Load<SoundEffect>("se_plugin"); //武器セット音
            se_protect = Content.Load<SoundEffect>("se_protect"); //防御音
            se_menu = Content.Load<SoundEffect>("se_menu"); //メニュー展開音
            se_start = Content.Load<SoundEffect>("se_start"); //観葉植物ゲット音
            se_kaifuku = Content.Load<SoundEffect>("se_kaifuku"); //回復音
            se_exit = Content.Load<SoundEffect>("se_exit"); //避難所外に移動する音
            se_ijo = Content.Load<SoundEffect>("se_ijo"); //メニュー閉じる音
            se_item_used = Content.Load<SoundEffect>("se_item_used"); //アイテム使用音
            se_ki_zero = Content.Load<SoundEffect>("se_ki_zero");　//障害音
            se_levelup = Content.Load<SoundEffect>("se_levelup");//レベルアップ音
            se_exit1 = Content.Load<SoundEffect>("se_exit1");//ドア開く
            se_exit2 = Content.Load<SoundEffect>("se_exit2");//ドア開く
            se_exit3 = Content.Load<SoundEffect>("se_exit3");//ドア開く
            se_exit1b = Content.Load<SoundEffect>("se_exit1b");//ドア閉まる
            se_exit2b = Content.Load<SoundEffect>("se_exit2b");//ドア閉まる
            se_exit3b = Content.Load<SoundEffect>("se_exit3b");//ドア閉まる　電子機器
            se_hazusu = Content.Load<SoundEffect>("se_hazusu");　//スイッチ入る
            se_item_get = Content.Load<SoundEffect>("se_item_get");　//アイテムゲット音
            se_suteru = Content.Load<SoundEffect>("se_suteru");　//捨てる音
            se_x_change = Content.Load<SoundEffect>("se_x_change"); //武器入れ替え音
            se_aim = Content.Load<SoundEffect>("se_aim");　//標準を合わせる音
            se_teki_dmg = Content.Load<SoundEffect>("se_teki_dmg");　//敵ダメージ音
            se_teki_taosu = Content.Load<SoundEffect>("se_teki_taosu");　//敵ダウン音
            se_teki_taosu2 = Content.Load<SoundEffect>("se_teki_taosu2");
            se_dmg = Content.Load<SoundEffect>("se_dmg");　//衝撃音	
            se_ivt1 = Content.Load<SoundEffect>("se_ivt1");						
            se_kabe = Content.Load<SoundEffect>("se_kabe");　//壁衝撃	
            se_shoping = Content.Load<SoundEffect>("se_shoping");　//ショッピング音
            se_korobu = Content.Load<SoundEffect>("se_korobu");　//転がる音
            se_pzl_a_outup = Content.Load<SoundEffect>("se_pzl_a_outup"); //パズルAは位置違い
            se_pzl_a_set = Content.Load<SoundEffect>("se_pzl_a_set"); //パズルAは位置正解
            se_pzl_b_timeout = Content.Load<SoundEffect>("se_pzl_b_timeout"); //パズルBタイムアウト
            se_pzl_b_start = Content.Load<SoundEffect>("se_pzl_b_start"); //パズルBスタート
            se_pzl_b_set = Content.Load<SoundEffect>("se_pzl_b_set");　//パズルB位置正解
            se_ufo = Content.Load<SoundEffect>("se_ufo"); //未確認飛行物体接近
            se_highspeed_end = Content.Load<SoundEffect>("se_highspeed_end"); //亜高速終了
            se_weakness_hit = Content.Load<SoundEffect>("se_weakness_hit"); //輝く目命中みたいな
            // The field se_ashioto is loaded from the asset named se_ashiato; the field and asset
            // names differ.
            se_ashioto = Content.Load<SoundEffect>("se_ashiato");　//足音
            testModel = Content.Load<Model>("tama");
            sora1 = Content.Load<Model>("sora1");
            hocho = Content.Load<Model>("hocho");
            hocho2 = null;
            ufo_core = Content.Load<Model>("ufo_core");
            ufo_core_alpha = Content.Load<Model>("ufo_core_alpha");
            ufo_body = null;
            ufo_parts = Content.Load<Model>("ufo_parts");
            effect_ki_rcv = Content.Load<Model>("effect_ki_rcv");
            storm = Content.Load<Model>("storm");
            // Every enemy slot is cleared first and only slot 0 is loaded below, so the slots from
            // 1 upward are still null when this method returns.
            for (int t = 0; t < teki_model.Length; t++)
            {
                teki_model[t] = null;
            }
            float aspectRatio = 16.0f / 9.0f;
            // A 45 degree field of view with near plane 1 and far plane 1000; the aspect ratio is
            // fixed at 16:9, about 1.78, and is not read from the viewport.
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, aspectRatio, 1.0f, 1000.0f);
            // The enemy model gets the same effect replacement as the main model, again sharing
            // the one customEffect base.
            teki_model[0] = Content.Load<Model>("mons_g");
            // Convert all meshes in the model over to the new common custom effect class
            foreach (ModelMesh mesh in teki_model[0].Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    SkinnedEffect skinnedEffect = part.Effect as SkinnedEffect;
                    if (skinnedEffect != null)
                    {
                        CustomSkinnedEffect customEffect2 = new CustomSkinnedEffect(customEffect);
                        customEffect2.CopyFromSkinnedEffect(skinnedEffect);
                        part.Effect = customEffect2;
                    }
                }
            }
            // Look up our custom skinning information.
            skinningData = teki_model[0].Tag as SkinningData;
            // Create an animation player, and start decoding an animation clip.
            teki_animationPlayer[0] = new AnimationPlayer(skinningData);
            // skinningData now refers to the enemy model's data instead of the main model's, while
            // boneTransforms and animationPlayer keep what they were built from earlier. The enemy
            // player starts on the enemy model's own motion_02 clip.
            teki_animationPlayer[0].StartClip(skinningData.AnimationClips["motion_02"]);
            maker_logo = Content.Load<Texture2D>("maker_logo");
            menu_back = Content.Load<Texture2D>("menu_back");
            menu_back2 = Content.Load<Texture2D>("menu_back2");
            menu_back3 = Content.Load<Texture2D>("menu_back3");
            title = Content.Load<Texture2D>("title");
            keys = Content.Load<Texture2D>("keys");
            howtoplay = Content.Load<Texture2D>("howtoplay");
            font = Content.Load<SpriteFont>("Font");
            font2 = Content.Load<SpriteFont>("Font2");
            fade = Content.Load<Model>("fade");
            msg1 = Content.Load<Model>("msg_pzl_a_hint");
            msg2 = Content.Load<Model>("pzl_c_hint");
            msg3 = Content.Load<Model>("msg3");
            msg4 = Content.Load<Model>("pzl_d_hint");
            msg5 = Content.Load<Model>("pzl_b_hint");
            msg6 = Content.Load<Model>("msg6");
            msg_sns = Content.Load<Model>("msg_sns");
            test8 = Content.Load<Model>("test8");
            msg_kabe_red = Content.Load<Model>("msg_kabe_red");
            msg_minagoroshi = Content.Load<Model>("msg_minagoroshi");
            msg_degochi = Content.Load<Model>("msg_degochi");
            boss_rakugaki = Content.Load<Model>("boss_rakugaki");
            boss_rakugaki_sumi = Content.Load<Model>("boss_rakugaki_sumi");
            kabe_red = Content.Load<Model>("kabe_red");
            kabe_red0 = Content.Load<Model>("kabe_red0");
            box_demo_alpha = null;
            box_demo_bed = null;
            kanban = Content.Load<Model>("kanban");
            chimamire_hand = null;
            kekkon = null;
            // The boss_effect field is loaded from the asset named boos_effect, spelled
            // differently from the field.
            boss_effect = Content.Load<Model>("boos_effect");
            // models and modelAbsoluteBoneTransforms must be at least as long as ModelFilenames.
            // Absolute bone transforms are copied once here, so any later change to these models'
            // bones is not reflected until they are copied again.
            for (int i = 0; i < ModelFilenames.Length; i++)
            {
                models[i] = Content.Load<Model>(ModelFilenames[i]);
                // Look up the absolute bone transforms for this model.
                modelAbsoluteBoneTransforms[i] = new Matrix[models[i].Bones.Count];
                models[i].CopyAbsoluteBoneTransformsTo(modelAbsoluteBoneTransforms[i]);
            }
            // A square shadow map with shadowMapWidthHeight pixels per side and no mipmaps, in
            // SurfaceFormat.Single, one 32-bit float channel that can hold a depth value per
            // texel, plus a 24-bit depth buffer for depth testing while the map is rendered.
            shadowRenderTarget = new RenderTarget2D(graphics.GraphicsDevice, shadowMapWidthHeight, shadowMapWidthHeight, false, SurfaceFormat.Single, DepthFormat.Depth24);
            sprite = Content.Load<Texture2D>("sprite1");
            ascii = Content.Load<Texture2D>("ascii");
            body_set = Content.Load<Texture2D>("body_set");
            yoko_line = Content.Load<Texture2D>("yoko_line");
            // With VertexColorEnabled, BasicEffect takes each pixel's color from the vertices, so
            // line primitives drawn with lineEffect need vertices that carry a color.
            lineEffect = new BasicEffect(graphics.GraphicsDevice);
            lineEffect.VertexColorEnabled = true;
        }
        // 一時停止
        private void BeginPause(bool UserInitiated)
        {
            // Setting paused is the method's whole effect; the music and timers are not touched
            // here.
            paused = true;
        }
        // 解除
        private void EndPause()
        {
            paused = false;
        }        
        /// <summary>
        /// Each call compares the wanted track with bgm_no, so a switch is armed only once per
        /// change of state, and repeated calls with the same state do nothing until playback is
        /// due.
        /// </summary>
        private void UpdateBGM()
        {
            //BGM管理、変更
            if (highspeed > 0)
            {
                // While highspeed is positive, this branch replaces every other check. wait is
                // armed to 60 * 5 - 1 = 299 instead of 0.001, so bgm6 starts after a much longer
                // gap.
                if (bgm_no != 6)//亜高速バトル
                {
                    bgmon = false;
                    player.PauseBGM();
                    bgm_no = 6;
                    wait = 60.0f * 5 - 1;
                }
            }
            else
            {
                // The title track is chosen only once maker_logo_life has reached 0, so the title
                // music does not begin while the maker logo is still counting down.
                if (title_screen > 0 && bgm_no != 90 && maker_logo_life == 0)//タイトル
                {
                    bgmon = false;
                    player.PauseBGM();
                    bgm_no = 90;
                    wait = 0.001f;
                }
                // Unlike the area checks after it, the shelter check does not require opening_demo
                // to be zero.
                if (main_screen && bgm_no != 9)//避難所
                {
                    if (stage == 1 || stage == 2 || stage == 3 || stage == 23)
                    {
                        bgmon = false;
                        player.PauseBGM();
                        bgm_no = 9;
                        wait = 0.001f;
                    }
                }
                // The checks run in order and none stops the others; if two fired in one call, the
                // later bgm_no would win, but the stage lists used here do not overlap.
                if (opening_demo == 0 && main_screen && bgm_no != 95)//ショッピングセンター
                {
                    if (stage == 4 || stage == 9 || stage == 16 || stage == 18)
                    {
                        bgmon = false;
                        player.PauseBGM();
                        bgm_no = 95;
                        wait = 0.001f;
                    }
                }
                if (opening_demo == 0 && main_screen && bgm_no != 7)//マンション
                {
                    if (stage == 13 || stage == 22 || stage == 28)
                    {
                        bgmon = false;
                        player.PauseBGM();
                        bgm_no = 7;
                        wait = 0.001f;
                    }
                }
                // Example: in stage 10 with teki_total 3 and bgm_no 4, this sets bgm_no to 2,
                // clears bgmon and sets wait to 0.001; once wait is 0, the play block starts bgm2.
                // When teki_total later drops to 0, the next check switches to 4.
                if (opening_demo == 0 && main_screen && teki_total > 0 && bgm_no != 2)//病院　バトル
                {
                    if (stage == 10 || stage == 19 || stage == 24)
                    {
                        bgmon = false;
                        player.PauseBGM();
                        bgm_no = 2;
                        wait = 0.001f;
                    }
                }
                // Track 4 is shared with city exploration, so moving between a hospital stage and
                // stage 25, 26 or 27 with no enemies keeps bgm_no at 4 and the music is not
                // restarted.
                if (opening_demo == 0 && main_screen && teki_total == 0 && bgm_no != 4)//病院 探索
                {
                    if (stage == 10 || stage == 19 || stage == 24)
                    {
                        bgmon = false;
                        player.PauseBGM();
                        bgm_no = 4;
                        wait = 0.001f;
                    }
                }
                if (opening_demo == 0 && main_screen && teki_total > 0 && bgm_no != 5)//市中　バトル
                {
                    if (stage == 25 || stage == 26 || stage == 27)
                    {
                        bgmon = false;
                        player.PauseBGM();
                        bgm_no = 5;
                        wait = 0.001f;
                    }
                }
                if (opening_demo == 0 && main_screen && teki_total == 0 && bgm_no != 4)//市中 探索
                {
                    if (stage == 25 || stage == 26 || stage == 27)
                    {
                        bgmon = false;
                        player.PauseBGM();
                        bgm_no = 4;
                        wait = 0.001f;
                    }
                }
                if (opening_demo == 0 && main_screen && teki_total > 0 && bgm_no != 10)//警察等　バトル
                {
                    if (stage == 5 || stage == 7 || stage == 11 || stage == 17 || stage == 20)
                    {
                        bgmon = false;
                        player.PauseBGM();
                        bgm_no = 10;
                        wait = 0.001f;
                    }
                }
                if (opening_demo == 0 && main_screen && teki_total == 0 && bgm_no != 8)//警察等　探索
                {
                    if (stage == 5 || stage == 7 || stage == 11 || stage == 17 || stage == 20)
                    {
                        bgmon = false;
                        player.PauseBGM();
                        bgm_no = 8;
                        wait = 0.001f;
                    }
                }
                // Track 2 is shared with hospital battles, so moving between a hospital stage and
                // one of these stages during battle keeps bgm_no at 2 and the music is not
                // restarted.
                if (opening_demo == 0 && main_screen && teki_total > 0 && bgm_no != 2)//(黄色)　バトル
                {
                    if (stage == 6 || stage == 8 || stage == 12 || stage == 14 || stage == 15 || stage == 21)
                    {
                        bgmon = false;
                        player.PauseBGM();
                        bgm_no = 2;
                        wait = 0.001f;
                    }
                }
                if (opening_demo == 0 && main_screen && teki_total == 0 && bgm_no != 3)//(黄色) 探索
                {
                    if (stage == 6 || stage == 8 || stage == 12 || stage == 14 || stage == 15 || stage == 21)
                    {
                        bgmon = false;
                        player.PauseBGM();
                        bgm_no = 3;
                        wait = 0.001f;
                    }
                }
            }

            // This is an exact float comparison: a wait of 0.001 is not zero, and this method
            // never counts wait down, so playback holds until wait is made exactly 0.
            if (bgmon == false && wait == 0)
            {
                // Each branch pauses before PlayBGM. bgm_no 90, 95 and 11 map to named tracks, and
                // the others map to "bgm" followed by the number.
                if (bgm_no == 90)
                {
                    player.PauseBGM();
                    player.PlayBGM("bgm_title2");
                }
                if (bgm_no == 95)
                {
                    player.PauseBGM();
                    player.PlayBGM("bgm_safe");
                }
                if (bgm_no == 1)
                {
                    player.PauseBGM();
                    player.PlayBGM("bgm1");
                }
                if (bgm_no == 2)
                {
                    player.PauseBGM();
                    player.PlayBGM("bgm2");
                }
                if (bgm_no == 3)
                {
                    player.PauseBGM();
                    player.PlayBGM("bgm3");
                }
                if (bgm_no == 4)
                {
                    player.PauseBGM();
                    player.PlayBGM("bgm4");
                }
                if (bgm_no == 5)
                {
                    player.PauseBGM();
                    player.PlayBGM("bgm5");
                }
                if (bgm_no == 6)
                {
                    player.PauseBGM();
                    player.PlayBGM("bgm6");
                }
                if (bgm_no == 7)
                {
                    player.PauseBGM();
                    player.PlayBGM("bgm7");
                }
                if (bgm_no == 8)
                {
                    player.PauseBGM();
                    player.PlayBGM("bgm8");
                }
                if (bgm_no == 9)
                {
                    player.PauseBGM();
                    player.PlayBGM("bgm9");
                }
                if (bgm_no == 10)
                {
                    player.PauseBGM();
                    player.PlayBGM("bgm10");
                }
                if (bgm_no == 11)
                {
                    player.PauseBGM();
                    player.PlayBGM("bgm_asa");
                }
                // bgmon is set true even when no branch matched, so a bgm_no without a track
                // leaves the music stopped until a state check assigns a new number.
                bgmon = true;
            }
        }
    }
}
