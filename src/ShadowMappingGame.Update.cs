/*
 * Advances the whole game by one frame, with k (the frame's length in milliseconds) driving nearly
 * every piece of state. On first start it picks a storage device and loads the option and
 * key-config files. It then updates player status, scripted monologues, stage puzzles, enemy death
 * rewards, levelling, typed messages, screen transitions and model reloads. Most features are
 * float timers: 0 means idle, a tiny start value such as 0.001 arms them, each frame adds k, and
 * crossing a threshold resets or finishes them. ALL_STOP, paused, sub_screen and main_msg_time
 * gate most blocks, and the helper updates run in a fixed order between them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SkinnedModel;
using Microsoft.Xna.Framework.Storage;
using System.IO;
namespace ShadowMapping
{
    public partial class ShadowMappingGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Called once per frame by the framework. Blocks later in the method read values that
        /// earlier blocks set in the same frame, so moving a block can shift behaviour by one frame
        /// or break a handoff.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Every timer below advances by this value, so a threshold such as 3000 means three
            // seconds at any frame rate. At 60 fps k is about 16.7, so 3000 is reached after
            // roughly 180 frames.
            float k = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // The selector opens only after game start is allowed, the maker logo has finished
            // (maker_logo_life back at 0) and no request is pending. storege_select stays true
            // afterwards, so this opens at most once while that flag is set.
            if (!storege_select && gamekaishi_ok &&
                maker_logo_life == 0 && !GameSaveRequested)
            {
                storege_select = true;
                GameSaveRequested = true;
                // The selector runs asynchronously. result is polled on later frames instead of
                // blocking the update.
                result = StorageDevice.BeginShowSelector(null, null);
            }
            // Runs on the frame the selector completes. GameSaveRequested is cleared at the end of
            // this block, so it runs only once per request.
            if (GameSaveRequested && result.IsCompleted)
            {
                device = StorageDevice.EndShowSelector(result);
                // Only a connected device proceeds. A device that is non-null but disconnected
                // sets neither saveok nor CANTSAVE.
                if (device != null && device.IsConnected)
                {
                    saveok = true;
                    IAsyncResult r = device.BeginOpenContainer("UNDEAD_SYNDROME_EP2", null, null);
                    // Blocks this frame until the container is open. EndOpenContainer is called
                    // only after the wait handle signals.
                    r.AsyncWaitHandle.WaitOne();
                    // Get the game container
                    StorageContainer container = device.EndOpenContainer(r);
                    r.AsyncWaitHandle.Close();
                    string filename = "savedata";
                    // A missing settings file leaves every option field at its current value.
                    if (container.FileExists(filename))
                    {
                        Stream stream = container.OpenFile(filename, FileMode.Open);
                        BinaryReader br = new BinaryReader(stream);
                        // The file holds one length-prefixed string (BinaryReader.ReadString) of
                        // '|'-separated integers. Indices 0–5 are the six option values, 6–9 s_lv,
                        // 10–13 s_exp and 14–17 s_money, so 18 fields in this order make up the
                        // format. int.Parse throws on any non-numeric field.
                        string data2 = br.ReadString();
                        string[] setting = data2.Split('|');
                        save_option = int.Parse(setting[0]);

                        save_option2 = int.Parse(setting[1]);
                        save_option3 = int.Parse(setting[2]);
                        save_option4 = int.Parse(setting[3]);
                        save_option5 = int.Parse(setting[4]);
                        save_option6 = int.Parse(setting[5]);
                        s_lv[0] = int.Parse(setting[6]);
                        s_lv[1] = int.Parse(setting[7]);
                        s_lv[2] = int.Parse(setting[8]);
                        s_lv[3] = int.Parse(setting[9]);
                        s_exp[0] = int.Parse(setting[10]);
                        s_exp[1] = int.Parse(setting[11]);
                        s_exp[2] = int.Parse(setting[12]);
                        s_exp[3] = int.Parse(setting[13]);
                        s_money[0] = int.Parse(setting[14]);
                        s_money[1] = int.Parse(setting[15]);
                        s_money[2] = int.Parse(setting[16]);
                        s_money[3] = int.Parse(setting[17]);

                        // save_option packs two axis signs into its hundreds digit. Below 100 both
                        // signs are +1; 100–199 makes option_y_change -1; 200–299 makes
                        // option_x_change -1; 300–399 makes both -1. The hundreds are then
                        // stripped, leaving the sensitivity. For example, 305 gives y -1, x -1 and
                        // sensitivity 5. A value of 400 or more matches no branch: both change
                        // fields keep their old values and the raw number becomes the sensitivity.
                        if (save_option < 100)
                        {
                            option_y_change = 1;
                            option_x_change = 1;
                        }
                        else if (save_option >= 100 && save_option < 200)
                        {
                            option_y_change = -1;
                            option_x_change = 1;
                            save_option -= 100;
                        }
                        else if (save_option >= 200 && save_option < 300)
                        {
                            option_y_change = 1;
                            option_x_change = -1;
                            save_option -= 200;
                        }
                        else if (save_option >= 300 && save_option < 400)
                        {
                            option_y_change = -1;
                            option_x_change = -1;
                            save_option -= 300;
                        }
                        // The unpacked values are copied into the live option fields that the rest
                        // of the game reads.
                        option_rs_sensitivity = save_option;
                        option_vol = save_option2;
                        option_bgm_vol = save_option3;
                        option_language = save_option4;
                        option_config = save_option5;
                        option_new_gamedata = save_option6;
                        // Background music volume is the option scaled by 0.2, so an
                        // option_bgm_vol of 5 passes 1.0 to player.SetVolume.
                        player.SetVolume(option_bgm_vol * 0.2f);
                        stream.Close();

                    }


                    // The key config is 12 '|'-separated integers, each turned into a key through
                    // SetKeys. The field order from keyW to keyBack is the file format, so
                    // reordering these lines changes which action each stored key drives.
                    string filename2 = "keyconfig";
                    if (container.FileExists(filename2))
                    {
                        Stream stream = container.OpenFile(filename2, FileMode.Open);
                        BinaryReader br = new BinaryReader(stream);
                        string data2 = br.ReadString();
                        string[] setting = data2.Split('|');//int型に強制変換してます
                        keyW = SetKeys(int.Parse(setting[0]));
                        keyS = SetKeys(int.Parse(setting[1]));
                        keyA = SetKeys(int.Parse(setting[2]));
                        keyD = SetKeys(int.Parse(setting[3]));
                        keyLB = SetKeys(int.Parse(setting[4]));
                        keyRB = SetKeys(int.Parse(setting[5]));
                        keyOk = SetKeys(int.Parse(setting[6]));
                        keyCancel = SetKeys(int.Parse(setting[7]));
                        keyKI = SetKeys(int.Parse(setting[8]));
                        keyJump = SetKeys(int.Parse(setting[9]));
                        keyStart = SetKeys(int.Parse(setting[10]));
                        keyBack = SetKeys(int.Parse(setting[11]));
                        stream.Close();
                    }

                    // The container is disposed only after both files are read, because OpenFile
                    // needs it open.
                    container.Dispose();
                }
                else if (device == null)
                {
                    // No device chosen: CANTSAVE is set. The connected-device branch above is
                    // skipped entirely.
                    CANTSAVE = true;
                }
                // Cleared on every outcome so the completed result is not polled again next frame.
                GameSaveRequested = false;
            }



            // mousepointer_warning runs only in keyboard mode and only while nonzero. Resetting it
            // to 0 after 6000 ms also stops it, because the guard requires a nonzero value.
            if (!paused && main_screen && keyctrl && mousepointer_warning != 0 && sub_screen == 0 && ALL_STOP == 0 && ivt_time == 0)
            {
                mousepointer_warning += k;
                if (mousepointer_warning > 6000)
                {
                    mousepointer_warning = 0;
                }
            }

            // ashioto is the footstep timer. It runs 1.5 times faster while dash is set. At k =
            // 16.7 a step lands after about 30 frames walking (500 ms) or 20 frames dashing (about
            // 333 ms). Resetting to 0 stops it until ashioto is set above 0 again.
            if (!paused && main_screen && ashioto > 0)
            {
                if (dash)
                {
                    ashioto += k * 1.5f;
                }
                else
                {
                    ashioto += k;
                }
                if (ashioto > 500)
                {
                    // No step sound while jumping, falling, in the opening demo, under
                    // model_gravity or in highspeed. The timer still resets either way.
                    if (!jump_fg && opening_demo == 0 && !jump_rakka_fg && model_gravity == 0 && highspeed == 0)
                    {
                        // Every sound in this method uses volume option_vol * 0.1, so option 10
                        // plays at full volume, with pitch and pan left at 0.
                        se_ashioto.Play(option_vol * 0.1f, 0.0f, 0.0f);
                    }
                    ashioto = 0;
                }
            }



            // Regeneration: every 3000 ms of eligible play, hp rises by 5% of hpmax, capped at
            // hpmax. With hpmax 250 the gain is (int)12.5 = 12. When hpmax is below 20 the cast
            // yields 0, so no hp is regained. ijo 1 and 3, damage, grabs, messages and any lock
            // all pause it.
            if (!paused && main_screen && ijo != 1 && ijo != 3 && hp > 0 && dmgtime == 0 && sub_screen == 0 && opening_demo == 0 && main_msg_time == 0 && ivt_time == 0 && ALL_STOP == 0 && hp < hpmax && !tsukamareta)
            {
                hp_kaifuku += k;
                if (hp_kaifuku > 3000)
                {
                    hp_kaifuku = 0;
                    hp += (int)(hpmax * 0.05f);
                    if (hp > hpmax)
                    {
                        hp = hpmax;
                    }
                }
            }

            // Once armed, map_exit_time keeps counting up, capped at 99999 so the float stays
            // bounded.
            if (!paused && map_exit_time > 0 && map_exit_show && sub_screen == 0 && main_screen && main_msg_time == 0 && ALL_STOP == 0)
            {
                map_exit_time += k;
                if (map_exit_time > 99999)
                {
                    map_exit_time = 99999;
                }
            }
            // openeyes_time is a one-shot of about 300 ms.
            if (!paused && openeyes_time > 0 && sub_screen == 0 && main_screen && main_msg_time == 0 && ALL_STOP == 0)
            {
                openeyes_time += k;
                if (openeyes_time > 300)
                {
                    openeyes_time = 0;
                }
            }
            if (!paused && sub_screen == 0 && main_screen && main_msg_time == 0 && ALL_STOP == 0)
            {
                // countershot_time uses 0.001, not 0, as its idle value. The block runs only above
                // 0.001, and after 700 ms it drops back to 0.001, so it is started by setting any
                // value above that.
                if (countershot_time > 0.001f)
                {
                    countershot_time += k;
                    if (countershot_time > 700)
                    {
                        countershot_time = 0.001f;
                    }
                }
                // boss_jump runs for 1000 ms after being armed, then returns to 0.
                if (boss_jump > 0)
                {
                    boss_jump += k;
                    if (boss_jump > 1000)
                    {
                        boss_jump = 0;
                    }
                }
            }

            // Input is handled after the timers above and before the fall check and scripted
            // events, so those see this frame's input results.
            HandleInput(gameTime);

            // Falling below Y = -3000 kills the player outright. hp goes to 0, the game-over timer
            // starts (advanced further down), highspeed ends with its closing sound, and both ijo
            // fields are cleared.
            if (model_pos.Y < -3000 && hp > 0)
            {
                //世界が狂ったらゲーム終わり
                hp = 0;
                gameover_time = 0.001f;

                animationPlayer.StartClip(clip19);//ダイイング開始
                anim_ptn = 19;
                tsukamareta = false;

                if (highspeed > 0)
                {
                    se_highspeed_end.Play(option_vol * 0.1f, 0.0f, 0.0f);
                    highspeed = 0;
                }

                ijo = 0;
                ijo2 = 0;
            }

            if (main_screen)
            {
                // The empty branch leaves RT_press unchanged while the trigger is held, either
                // gamepad right trigger above 0.4 or right mouse in keyboard mode. RT_press is
                // cleared only once that input is released.
                if ((!keyctrl && gpState.Triggers.Right > 0.4) || (keyctrl && mouseState.RightButton == ButtonState.Pressed))
                { }
                else
                {
                    RT_press = false;
                }
            }

            // Stage 2 monologue, driven by ivtfg[5]: 0 starts, 1 waits, 2 shows line one, 3 waits,
            // 4 shows line two, 5 waits, 99 is done. g_sagyo is the script clock in ms. The outer
            // test on ivtfg[5] < 99 stops the script once it finishes, and it only starts once
            // ivtfg[59] is set.
            if (!paused && main_screen && stage == 2 && ivtfg[59] > 0 && ivtfg[5] < 99)
            {
                if (ivtfg[5] == 0)
                {
                    //ビール独白はじめるで  
                    ijo = 0;
                    // 0.001 arms the script clock. A value of 0 would read as not running to
                    // checks elsewhere that compare it with 0.
                    g_sagyo = 0.001f;
                    ivtfg[5] = 1;
                }
                if (ivtfg[5] > 0)
                {
                    // Re-assigned every frame because ivt_time is counted down by k further down
                    // in this method. Without this it would drain, and the player would regain
                    // control mid-script.
                    ivt_time = 9999;//操作不能
                    g_sagyo +=k;
                    // turn grows slowly to swing the view until cameraForward.Z lies between -1
                    // and -0.94, that is, facing roughly down -Z. Then turn is zeroed, which stops
                    // the swing.
                    turn += k * 0.000025f;//視点あわせ──────────────────────
                    if (cameraForward.Z > -1 && cameraForward.Z < -0.94f)
                    {
                        turn = 0;
                    }
                }
                if (ivtfg[5] == 1 && g_sagyo > 2000)
                {
                    ivtfg[5] = 2;

                    animationPlayer.StartClip(clip4);

                    if (option_language == 1)
                    {
                        main_msg = "ここは・・・！？";
                        main_msg2 = "";
                    }
                    else
                    {
                        main_msg = "Where am I?";
                        main_msg2 = "";
                    }
                    // 0.0001 starts the typewriter block further down at zero visible characters.
                    // man_msg false selects the se_msg_a blip.
                    main_msg_time = 0.0001f;
                    man_msg = false;
                }

                // While line one is showing, the clock is held at 2000. The 1500 ms gap to 3500
                // therefore starts counting only after the message is cleared.
                if (ivtfg[5] == 2 && g_sagyo > 2000)
                {
                    g_sagyo = 2000;
                }
                // main_msg becomes empty when the message is dismissed, which lets the script move
                // to its next wait state.
                if (ivtfg[5] == 2 && main_msg == "")
                {
                    ivtfg[5] = 3;
                }

                if (ivtfg[5] == 3 && g_sagyo > 3500)
                {
                    ivtfg[5] = 4;

                    if (option_language == 1)
                    {
                        main_msg = "ちゃんと答えて！";
                        main_msg2 = "";
                    }
                    else
                    {
                        main_msg = "That wasn't my question.";
                        main_msg2 = "";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = false;
                }

                if (ivtfg[5] == 4 && g_sagyo > 4000)
                {
                    g_sagyo = 4000;
                }
                if (ivtfg[5] == 4 && main_msg == "")
                {
                    ivtfg[5] = 5;
                }
                if (ivtfg[5] == 5 && g_sagyo > 5000)
                {
                    // 99 ends the script: the outer condition now fails. ivt_time 0 hands control
                    // back on this frame.
                    ivtfg[5] = 99;//終了
                    g_sagyo = 0;
                    ivt_time = 0f;//操作可能
                }
            }

            // Stage 1 version of the same state machine on ivtfg[6]. It has the same
            // 2000/3500/4000/5000 ms steps, but no camera swing and no ijo reset, and its first
            // message uses both lines.
            if (!paused && main_screen && stage == 1 && ivtfg[59] > 0 && ivtfg[6] < 99)
            {
                if (ivtfg[6] == 0)
                {
                    //ビール独白はじめるで
                    g_sagyo = 0.001f;
                    ivtfg[6] = 1;
                }
                if (ivtfg[6] > 0)
                {
                    ivt_time = 9999;//操作不能
                    g_sagyo += k;
                }
                if (ivtfg[6] == 1 && g_sagyo > 2000)
                {
                    ivtfg[6] = 2;

                    animationPlayer.StartClip(clip4);

                    if (option_language == 1)
                    {
                        main_msg = "どうしたらいいの？";
                        // main_msg2 is typed only after main_msg has fully appeared, as computed
                        // in the message block.
                        main_msg2 = "もうこれ以上進めないわ。";
                    }
                    else
                    {
                        main_msg = "I'm stuck here.";
                        main_msg2 = "What's the next step?";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = false;
                }

                if (ivtfg[6] == 2 && g_sagyo > 2000)
                {
                    g_sagyo = 2000;
                }
                if (ivtfg[6] == 2 && main_msg == "")
                {
                    ivtfg[6] = 3;
                }

                if (ivtfg[6] == 3 && g_sagyo > 3500)
                {
                    ivtfg[6] = 4;

                    if (option_language == 1)
                    {
                        main_msg = "私をここから出して！！";
                        main_msg2 = "";
                    }
                    else
                    {
                        main_msg = "Let me out of here!";
                        main_msg2 = "";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = false;
                }

                if (ivtfg[6] == 4 && g_sagyo > 4000)
                {
                    g_sagyo = 4000;
                }
                if (ivtfg[6] == 4 && main_msg == "")
                {
                    ivtfg[6] = 5;
                }

                if (ivtfg[6] == 5 && g_sagyo > 5000)
                {
                    ivtfg[6] = 99;//終了
                    g_sagyo = 0;
                    ivt_time = 0f;//操作可能
                }
            }

            // The per-system updates run in this fixed order, after input and scripts and before
            // the reward, levelling and screen-change logic below.
            UpdateCamera(gameTime);
            UpdateBGM();
            UpdateTeki(gameTime);
            UpdateTama(gameTime);
            UpdateStorm(gameTime);
            UpdateTekiTama(gameTime);
            UpdateHp(gameTime);
            // Picking is skipped while ALL_STOP is set and outside the main screen.
            if (ALL_STOP == 0 && main_screen)
            {
                UpdatePicking(gameTime);
            }
            // Game over: once dying has started (gameover_time > 0), 1000 ms later the game
            // returns to the title. Variables are reset, the map and enemy models are reloaded,
            // the projection is rebuilt, and enemy slot 0 gets the mons_g model walking.
            if (hp < 1 && gameover_time > 0)
            {
                //ハイスピードじゃないかな？
                if (highspeed > 0)
                {
                    se_highspeed_end.Play(option_vol * 0.1f, 0.0f, 0.0f);
                    highspeed = 0;
                }

                gameover_time += k;
                // The 1000 ms cover the dying clip19 started where death was detected.
                if (gameover_time > 1000)
                {
                    gameover_time = 0;
                    HensuSyokika(0);
                    title_screen = 1;

                    MapDataSet();
                    SetTekiModel();//タイトル画面でリロード

                    paused = false;
                    waittime = 0.3f;

                    // The float cast avoids integer division: 1280 / 720 would give 1 as ints but
                    // gives 1.78 here. The projection uses a 45° field of view with near plane 1
                    // and far plane 1000.
                    float aspectRatio = windowWidth / (float)windowHeight;
                    projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, aspectRatio, 1f, 1000f);

                    teki_model[0] = Content.Load<Model>("mons_g");
                    foreach (ModelMesh mesh in teki_model[0].Meshes)
                    {
                        foreach (ModelMeshPart part in mesh.MeshParts)
                        {
                            // Every skinned part gets its SkinnedEffect replaced by a
                            // CustomSkinnedEffect built on customEffect, after its parameters are
                            // copied across. Non-skinned parts keep their effect. Each model load
                            // in this method repeats this step.
                            if (part.Effect is SkinnedEffect)
                            {
                                SkinnedEffectExtension.CustomSkinnedEffect customSkinnedEffect = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);
                                customSkinnedEffect.CopyFromSkinnedEffect((SkinnedEffect)part.Effect);
                                part.Effect = customSkinnedEffect;
                            }
                        }
                    }
                    // The AnimationPlayer is built from the SkinningData stored in the model's
                    // Tag, so it must be recreated whenever the model is replaced.
                    skinningData = teki_model[0].Tag as SkinningData;
                    teki_animationPlayer[0] = new AnimationPlayer(skinningData);
                    teki_animationPlayer[0].StartClip(skinningData.AnimationClips["motion_02"]);//歩き開始
                }
            }


            // Saving waits 300 ms after saving_time is armed, then writes slot title_yubi_y and
            // closes the save screen. It then starts the bed scene: the player is placed at the
            // bed stand position, plays clip20, and is held for 3000 ms of ivt_time. bed_ivt makes
            // the ivt_time countdown restore the idle clip when it ends.
            if (saving_time > 0)
            {
                if (saving_time > 300)
                {
                    SaveData(title_yubi_y);
                    saving_time = 0;
                    save_screen = 0;
                    save_able = false;
                    ALL_STOP = 0;
                    title_yubi_y = 0;

                    bed_ivt = true;
                    ivt_time = 3000f;

                    model_pos = map_bed_standpos;
                    cameraForward = map_bed_standrot;

                    animationPlayer.StartClip(clip20);//寝るモーション
                }
                else
                {
                    saving_time += k;
                }
            }

            // Loading follows the same 300 ms delay and bed scene as saving. It swaps the player
            // model back to main only when the demo model is loaded.
            if (loading_time > 0)
            {
                if (loading_time > 300)
                {
                    LoadData(title_yubi_y);
                    loading_time = 0;
                    // The demo model's block near the end of this method loads only motion_01 to
                    // motion_22. Reloading main restores all 26 clips and replaces clip23 to
                    // clip26 with references from the new SkinningData.
                    if (opning_demo_modelfg)
                    {
                        currentModel = Content.Load<Model>("main");
                        foreach (ModelMesh mesh in currentModel.Meshes)
                        {
                            foreach (ModelMeshPart part in mesh.MeshParts)
                            {
                                if (part.Effect is SkinnedEffect)
                                {
                                    SkinnedEffectExtension.CustomSkinnedEffect customSkinnedEffect = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);
                                    customSkinnedEffect.CopyFromSkinnedEffect((SkinnedEffect)part.Effect);
                                    part.Effect = customSkinnedEffect;
                                }
                            }
                        }
                        opning_demo_modelfg = false;
                        skinningData = currentModel.Tag as SkinningData;
                        // boneTransforms is resized to the new model's bone count, and the
                        // animation player is rebuilt because it is bound to one SkinningData.
                        boneTransforms = new Matrix[skinningData.BindPose.Count];
                        animationPlayer = new AnimationPlayer(skinningData);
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
                    }
                    // Map and enemy models are set only after LoadData has restored the saved
                    // stage.
                    MapDataSet();
                    SetTekiModel();//読み込みして帰ってきた時に無限ロードしないようにして続ける

                    ALL_STOP = 0;
                    title_yubi_y = 0;
                    bed_ivt = true;
                    ivt_time = 3000f;

                    model_pos = map_bed_standpos;
                    cameraForward = map_bed_standrot;

                    animationPlayer.StartClip(clip20);//寝るモーション
                }
                else
                {
                    loading_time += k;
                }
            }

            // se_kabe_time is a 400 ms cooldown for the wall-bump sound, which is armed only when
            // this is 0 (see the collision block).
            if (se_kabe_time > 0)
            {
                se_kabe_time += k;
                if (se_kabe_time > 400)
                {
                    se_kabe_time = 0;
                }
            }

          //光の輪
            if (Ki_X_time > 0)
            {
                // Ki_X_time drives an 800 ms effect. Each frame it adds 10 particle pairs at a
                // random offset x from -15 to 14, used for both X and Z. One of each pair starts
                // 100 above the player and sinks 0.15 per ms; the other rises from the player's
                // height. At 800 ms they sit at -20 and 120.
                Ki_X_time += k;
                for (int i = 0; i < 10; i++)
                {
                    int x = random.Next(30);
                    x -= 15;

                    shootsmoke2Particles.AddParticle(model_pos + new Vector3(x, 100 - (Ki_X_time * 0.15f), x), new Vector3(0, 20, 0));
                    shootsmoke2Particles.AddParticle(model_pos + new Vector3(x, (Ki_X_time * 0.15f), x), new Vector3(0, -20, 0));
                }
                if (Ki_X_time > 800)
                {
                    Ki_X_time = 0;
                }

            }

            // 400 ms after return_AIM_anim is armed, the AIM clip14 is restarted, but only if
            // AIM_mode is still on.
            if (return_AIM_anim > 0f)
            {
                return_AIM_anim += k;
                if (return_AIM_anim > 400)
                {
                    return_AIM_anim = 0;
                    if (AIM_mode)
                    {
                        animationPlayer.StartClip2(clip14);//AIM
                    }
                }
            }

            // save_able is recomputed from false every frame. It becomes true only when the player
            // is strictly inside the box between bed_near and bed_far, whose .Y holds the Z bound.
            // A bed_near.X of 9999 marks a map with no bed. The box's orientation depends on which
            // of the four exact axis directions map_bed_standrot equals, so any other direction
            // never enables saving.
            save_able = false;
            if (main_screen && sub_screen == 0 && bed_near.X != 9999 && highspeed == 0)
            {
                // Facing -Z: X lies between bed_far.X and bed_near.X, and Z between bed_far.Y and
                // bed_near.Y. The other three cases swap which corner bounds each axis.
                if (map_bed_standrot == new Vector3(0, 0, -1) && model_pos.X > bed_far.X && model_pos.X < bed_near.X && model_pos.Z > bed_far.Y && model_pos.Z < bed_near.Y)
                {
                    save_able = true;
                }
                if (map_bed_standrot == new Vector3(0, 0, 1) && model_pos.X > bed_near.X && model_pos.X < bed_far.X && model_pos.Z > bed_near.Y && model_pos.Z < bed_far.Y)
                {
                    save_able = true;
                }
                if (map_bed_standrot == new Vector3(1, 0, 0) && model_pos.X > bed_near.X && model_pos.X < bed_far.X && model_pos.Z > bed_far.Y && model_pos.Z < bed_near.Y)
                {
                    save_able = true;
                }
                if (map_bed_standrot == new Vector3(-1, 0, 0) && model_pos.X > bed_far.X && model_pos.X < bed_near.X && model_pos.Z > bed_near.Y && model_pos.Z < bed_far.Y)
                {
                    save_able = true;
                }
            }
            // Walking out of the bed area while the save screen is open closes it and lifts
            // ALL_STOP.
            if (save_screen > 0 && !save_able)
            {
                save_screen = 0;
                ALL_STOP = 0;
            }
            if (title_screen > 0)
            {
                // titleBacktime loops from 0 to 900 ms while the title is shown.
                titleBacktime += k;
                if (titleBacktime > 900)
                {
                    titleBacktime = 0;
                }
            }

            //肉体つかみ
            if (!paused && main_msg_time == 0 && ALL_STOP == 0)
            {
                // tsukamareta is rebuilt every frame from the enemy flags. If several enemies grab
                // at once, the last slot in the array sets tsukamareta_teki_pos and
                // tsukamareta_teki_muki.
                tsukamareta = false;
                for (int i = 0; i < teki_show.Length; i++)
                {
                    if (teki_show[i])
                    {
                        if (teki_nowmoving[i] != 0 && sub_screen == 0)
                        {
                            // teki_nowmoving runs for 2000 ms once armed and is frozen while a sub
                            // screen is open.
                            teki_nowmoving[i] += k;
                            if (teki_nowmoving[i] > 2000)
                            {
                                teki_nowmoving[i] = 0;
                            }
                        }
                        if (teki_tsukamu[i] && teki_tsukamu_time[i] > 0)
                        {
                            tsukamareta = true;
                            tsukamareta_teki_pos = teki_pos[i];
                            tsukamareta_teki_muki = teki_muki[i];
                            if (sub_screen == 0)
                            {
                                // cameraForward is set to the grabbing enemy's teki_muki scaled by
                                // 3.141592, unless a sub screen is open.
                                cameraForward = teki_muki[i] * 3.141592f;
                            }



                            // This exact comparison is true only on the first grab frame, before
                            // the time has been advanced. The player is snapped to the enemy's X
                            // and Z and nudged 5 units along cameraForward.
                            if (teki_tsukamu_time[i] == 0.001f)
                            {
                                model_pos.X = teki_pos[i].X;
                                model_pos.Z = teki_pos[i].Z;
                                model_pos += cameraForward * 5;

                                anim_ptn = 22;
                                animationPlayer.StartClip2(clip22);//吸い込まれるアニメ
                            }
                            // If another clip replaced the grab animation, it is restarted each
                            // frame, except during the damage timer or after death.
                            if (anim_ptn != 22 || animationPlayer.CurrentClip != clip22)
                            {
                                if (dmgtime == 0 && hp > 0)
                                {
                                    animationPlayer.StartClip2(clip22);
                                    anim_ptn = 22;
                                }

                            }
                            if (sub_screen == 0)
                            {
                                // Turns the player to face the enemy: its Y rotation plus π.
                                model_Y_rot = teki_Y_rot[i] + 3.141592f;
                            }
                            teki_tsukamu_time[i] += k;
                            // Wraps to 0.002 instead of 0. The time stays positive, so the grab
                            // continues, and it can never match the 0.001 first-frame test again.
                            if (teki_tsukamu_time[i] > 999999)
                            {
                                teki_tsukamu_time[i] = 0.002f;
                            }

                            // The grab breaks when the pair drift more than 110 units apart or the
                            // enemy dies. Both set tsukamareta_LR to 6, which takes the same
                            // release path as tsukamareta_LR exceeding 5.
                            if (Vector3.Distance(teki_pos[i], model_pos) > 110)
                            {
                                tsukamareta_LR = 6;
                            }
                            if (teki_life[i] <= 0)
                            {
                                tsukamareta_LR = 6;
                            }

                            // Release clears the grab on both sides and arms dmgtime at 0.001,
                            // which starts the 1000 ms damage timer further down.
                            if (tsukamareta_LR > 5)
                            {
                                tsukamareta = false;
                                tsukamareta_LR = 0;
                                teki_tsukamu[i] = false;
                                teki_tsukamu_time[i] = 0f;
                                teki_nowmoving[i] = 0;
                                teki_atk_start[i] = 0;
                                tsukamareta_teki_pos = Vector3.Zero;
                                dmgtime = 0.001f;
                            }
                        }
                    }
                }
            }

            if (ALL_STOP == 0)
            {
                // hanyou_rot turns at 0.01 rad per ms (10 rad per second) and wraps at 2π.
                hanyou_rot += k * 0.01f;
                if (hanyou_rot >= 6.283184f)
                {
                    hanyou_rot -= 6.283184f;
                }
            }

            if (ALL_STOP == 0)
            {
                // hanyou_zoroone is a triangle wave between 0 and 1 at 0.001 per ms: 1 s per leg,
                // a 2 s period. The flag flips at each end, and the value is clamped so it never
                // overshoots.
                if (!hanyou_zeroone_onezero)
                {
                    hanyou_zoroone -= k * 0.001f;
                    if (hanyou_zoroone <= 0)
                    {
                        hanyou_zoroone = 0;
                        hanyou_zeroone_onezero = true;
                    }

                }
                else
                {
                    hanyou_zoroone += k * 0.001f;
                    if (hanyou_zoroone >= 1)
                    {
                        hanyou_zoroone = 1;
                        hanyou_zeroone_onezero = false;
                    }
                }

            }
            if (ALL_STOP == 0)
            {
                // Same wave at 0.003 per ms: about 333 ms per leg.
                if (!hanyou_zeroone_onezero_hi)
                {
                    hanyou_zoroone_hi -= k * 0.003f;
                    if (hanyou_zoroone_hi <= 0)
                    {
                        hanyou_zoroone_hi = 0;
                        hanyou_zeroone_onezero_hi = true;
                    }

                }
                else
                {
                    hanyou_zoroone_hi += k * 0.003f;
                    if (hanyou_zoroone_hi >= 1)
                    {
                        hanyou_zoroone_hi = 1;
                        hanyou_zeroone_onezero_hi = false;
                    }
                }

            }


            // Idle variation. While standing (anim_ptn 4) with stopanim_time armed, every 2000 ms
            // a roll of Next(6) picks clip7, clip8 or clip9 on 0, 1 or 2, and restarts clip4 on 3
            // to 5. So each pick has a 50% chance of a new pose. Once stopanim_ptn is nonzero, no
            // further picks happen until it is reset.
            if (hp > 0 && !AIM_kirikae && !AIM_mode && ijo == 0 && ijo2 == 0 && stopanim_time != 0 && ALL_STOP == 0 && opening_demo == 0 && !tsukamareta && highspeed == 0)
            {
                stopanim_time += k;//ずっとジッとしてると別の種類の構えになる
                if (stopanim_time > 2000)
                {
                    // Reset to 0.001 rather than 0 so the timer keeps running for the next 2000 ms
                    // window.
                    stopanim_time = 0.001f;
                    if (anim_ptn == 4 && stopanim_ptn == 0)
                    {
                        int x = random.Next(6);
                        if (x == 0)
                        {
                            animationPlayer.StartClip(clip7);
                            stopanim_ptn = 1;
                        }
                        else if (x == 1)
                        {
                            animationPlayer.StartClip(clip8);
                            stopanim_ptn = 2;
                        }
                        else if (x == 2)
                        {
                            animationPlayer.StartClip(clip9);
                            stopanim_ptn = 3;
                        }
                        else
                        {
                            animationPlayer.StartClip2(clip4);
                            stopanim_ptn = 0;
                        }
                    }

                }
            }
            // Any animation other than idle stops the idle timer. Something must arm stopanim_time
            // again (as the stage change below does) before variations resume.
            if (anim_ptn != 4)
            {
                stopanim_time = 0;
                stopanim_ptn = 0;
            }
            if (highspeed == 0 && animationPlayer.CurrentClip == clip)
            {
                // The running clip falls back to idle once the left stick is centred. In keyboard
                // mode (keyctrl), WASD must also be released; otherwise key state is ignored.
                if (gpState.ThumbSticks.Left.Y == 0 && gpState.ThumbSticks.Left.X == 0 && (!keyctrl || (!keyState.IsKeyDown(keyW) && !keyState.IsKeyDown(keyS) && !keyState.IsKeyDown(keyA) && !keyState.IsKeyDown(keyD))))
                {
                    animationPlayer.StartClip(clip4);
                }

            }
            // Sideways aim-walk clips 12 and 13 end when the stick's X is zero, and forward/back
            // clips 11 and 15 when its Y is zero. Either returns to the AIM stand clip14.
            if (animationPlayer.CurrentClip == clip12 || animationPlayer.CurrentClip == clip13)
            {
                if (gpState.ThumbSticks.Left.X == 0 && (!keyctrl || (!keyState.IsKeyDown(keyW) && !keyState.IsKeyDown(keyS) && !keyState.IsKeyDown(keyA) && !keyState.IsKeyDown(keyD))))
                {
                    animationPlayer.StartClip(clip14);
                }
            }
            if (animationPlayer.CurrentClip == clip11 || animationPlayer.CurrentClip == clip15)
            {
                if (gpState.ThumbSticks.Left.Y == 0 && (!keyctrl || (!keyState.IsKeyDown(keyW) && !keyState.IsKeyDown(keyS) && !keyState.IsKeyDown(keyA) && !keyState.IsKeyDown(keyD))))
                {
                    animationPlayer.StartClip(clip14);
                }
            }

            // When both flags are set on the same frame, AIM is switched off and the aim sound
            // latch is reset.
            if (AIM_kirikae && AIM_mode)
            {
                AIM_kirikae = false;
                AIM_mode = false;
                AIM_sound = false;
            }
            // Running out of ki forces AIM off and returns to the idle clip.
            if (ki <= 0)
            {
                if (AIM_mode || AIM_kirikae)
                {
                    AIM_kirikae = false;
                    AIM_mode = false;
                    AIM_sound = false;
                    animationPlayer.StartClip(clip4);
                    anim_ptn = 4;
                }
            }

            // After a collision, syototsu_shita clears after 40 ms. The wall sound plays only if
            // its 400 ms cooldown is idle. The cooldown is armed even when the sound is suppressed
            // during the logo, demo or save screen.
            if (syototsu_shita && syototsu_shita_time > 0)
            {

                syototsu_shita_time += k;
                if (syototsu_shita_time > 40)
                {
                    syototsu_shita = false;
                    syototsu_shita_time = 0;
                    if (se_kabe_time == 0)
                    {
                        se_kabe_time = 0.001f;
                        if (maker_logo_life == 0 && opening_demo == 0 && save_screen == 0)
                        {
                            se_kabe.Play(option_vol * 0.1f, 0.0f, 0.0f);
                        }
                    }
                }
            }

            if (sub_screen == 0 && ki > 0 && ALL_STOP == 0 && ijo != 2 && ijo != 3 && opening_demo == 0 && animationPlayer.CurrentClip == clip10)//汎用AIM＋汎用気弾エフェクトパーティクル
            {
                // TimeSpan.Milliseconds is the 0–999 millisecond component, not the total; a clip
                // time of 1.2 s reads as 200.
                if (animationPlayer.CurrentTime.Milliseconds > 400)
                {
                    // AIM_sound latches so the aim sound plays once per charge. It is reset
                    // wherever AIM is switched off.
                    if (!AIM_sound)
                    {
                        AIM_sound = true;
                        se_aim.Play(option_vol * 0.1f, 0.0f, 0.0f);
                    }

                    // next limits this to one particle per frame, however many explosion_show
                    // slots are free. No particle is added when all slots are in use.
                    bool next = false;
                    for (int i = 0; i < explosion_show.Length; i++)
                    {
                        if (!next && !explosion_show[i])
                        {
                            next = true;
                            // The particle is placed 5 units ahead on the flat forward axis, 9 to
                            // the left (negative cameraRight) and 45 up.
                            shootsmokeParticles.AddParticle(model_pos + (flatFront * 5) + (cameraRight * -9) + new Vector3(0, 45, 0), new Vector3(0, 0, 0));
                        }
                    }
                }
            }

            // While aiming, one particle per frame sits 14 ahead, 4 left and 45 up. It is
            // suppressed during clip16 and clip17 and whenever the player is grabbed or under ijo
            // 2 or 3.
            if (hp > 0 && !tsukamareta && sub_screen == 0 && ki > 0 && AIM_mode && ki > 0 && ALL_STOP == 0 && ijo != 2 && ijo != 3 && animationPlayer.CurrentClip != clip16 && animationPlayer.CurrentClip != clip17)
            {
                shootsmoke2Particles.AddParticle(model_pos + (flatFront * 14) + (cameraRight * -4) + new Vector3(0, 45, 0), new Vector3(0, 0, 0));

            }

            if (main_screen && fadein == 0 && ALL_STOP == 0 && opening_demo == 0)
            {
                //煙パーティクル前面だけ出るようにする（enableZone
                fog_smooke += k;
                if (fog_smooke > 2000)
                {
                    smokePlume2Particles.AddParticle(model_pos + new Vector3(0, 0, 0) + (cameraForward * 20) + RandomPointOnCircle(), new Vector3(0, 0, 0));
                    smokePlume2Particles.AddParticle(model_pos + new Vector3(0, 0, 0) + (cameraForward * 20) + RandomPointOnCircle(), new Vector3(0, 0, 0));
                    smokePlume2Particles.AddParticle(model_pos + new Vector3(0, 0, 0) + (cameraForward * 20) + RandomPointOnCircle(), new Vector3(0, 0, 0));
                    fog_smooke = 0;
                }
            }


            if (ALL_STOP == 0)//敵気弾発射＋汎用気弾エフェクトパーティクル
            {
                for (int i = 0; i < teki_show.Length; i++)
                {
                    // The charge particle appears only while the enemy's shoot start value is
                    // still exactly 0.0001 (its armed value) and its model is playing teki_clip2.
                    // Type 7 enemies are skipped, and type 11 emits 25 units ahead along its
                    // teki_muki.
                    if (teki_show[i] && teki_no[i] != 7 && teki_shoot[i] && teki_shoot_waittime[i] > 0 && teki_shoot_start[i] == 0.0001f && teki_animationPlayer[i].CurrentClip == teki_clip2[teki_modelno[i]])
                    {
                        if (teki_no[i] == 11)
                        {
                            shootsmoke2Particles.AddParticle(teki_pos[i] + (teki_muki[i] * 25) + new Vector3(0, 40, 0), new Vector3(0, 0, 0));
                        }
                        else
                        {
                            shootsmoke2Particles.AddParticle(teki_pos[i] + new Vector3(0, 40, 0), new Vector3(0, 0, 0));

                        }

                    }
                }
                // Boss shot effects live 1200 ms. Particles are emitted only during the first 400
                // ms, while rotation grows 0.3 per ms and scale 0.007 per ms, reaching scale 8.4
                // at the end before everything resets to zero.
                for (int i = 0; i < bossshot_effect_time.Length; i++)
                {
                    if (bossshot_effect_time[i] > 0)
                    {
                        bossshot_effect_time[i] += k;

                        if (bossshot_effect_time[i] < 400)
                        {
                            shootsmokeParticles.AddParticle(bossshot_effect_pos[i] + new Vector3(0, -10, 0), new Vector3(0, 5, 0));
                            shootsmokeParticles.AddParticle(bossshot_effect_pos[i], new Vector3(0, 0, 0));
                        }
                        boss_effect_rot[i] += k * 0.3f;
                        boss_effect_scale[i] += k * 0.007f;
                        if (bossshot_effect_time[i] > 1200)
                        {
                            bossshot_effect_time[i] = 0;

                            bossshot_effect_pos[i] = Vector3.Zero;
                            boss_effect_rot[i] = 0;
                            boss_effect_scale[i] = 0;
                        }
                    }
                }


            }

            if (!paused && main_screen && sub_screen == 0 && ALL_STOP == 0)
            {
                // noencount holds one cooldown per stage, counting only for stages other than the
                // current one. 999999 and 1999999 are values that never advance. Others return to
                // 0 after 60000 ms.
                for (int i = 0; i < noencount.Length; i++)
                {
                    if (stage != i && noencount[i] > 0 && noencount[i] != 999999 && noencount[i] != 1999999)
                    {
                        noencount[i] += k;
                        if (noencount[i] > 60000)
                        {
                            noencount[i] = 0;
                        }
                    }
                }
            }
            // On stage 4 before ivtfg[59] is set, the message timer is re-armed whenever it
            // returns to 0; the same applies while ivtfg[58] is 99.
            if (stage == 4 && main_msg_time == 0 && ivtfg[59] == 0)
            {
                main_msg_time = 0.1f;
            }
            if (ivtfg[58] == 99 && main_msg_time == 0)
            {
                main_msg_time = 0.1f;
            }
            if (!paused && stage == 13)
            {
                // Stage 13 has three pzl_A entries. An entry with a lower target (pzl_A_nextY)
                // sinks at 0.015 per ms, stopping at the target or at 10. Otherwise it rises back
                // at 0.006 per ms to 100 while its pzl_A_time is idle. Sinking from 100 to 10
                // takes 6000 ms; rising back takes 15000 ms.
                for (int i = 0; i < 3; i++)
                {
                    if (pzl_A_nextY[i] != 0 && pzl_A_nextY[i] < pzl_A_pos[i].Y && pzl_A_pos[i].Y > 10)
                    {
                        pzl_A_pos[i].Y -= k * 0.015f;
                        // Reaching the target clamps to it and clears pzl_A_nextY to 0. 0 means no
                        // target, so the rise branch takes over.
                        if (pzl_A_nextY[i] > pzl_A_pos[i].Y)
                        {
                            pzl_A_pos[i].Y = pzl_A_nextY[i];
                            pzl_A_nextY[i] = 0;
                        }
                        // Touching the floor of 10 plays the set sound and arms pzl_A_time, which
                        // holds the entry down.
                        if (pzl_A_pos[i].Y <= 10)
                        {
                            se_pzl_a_set.Play(option_vol * 0.1f, 0.0f, 0.0f);
                            pzl_A_pos[i].Y = 10;
                            pzl_A_time[i] = 0.001f;
                        }
                    }
                    else if (pzl_A_pos[i].Y < 100 && pzl_A_time[i] == 0)
                    {
                        pzl_A_pos[i].Y += k * 0.006f;
                        if (pzl_A_pos[i].Y > 100)
                        {
                            pzl_A_pos[i].Y = 100;
                        }
                    }
                    // A held entry is released after 5000 ms with a sound, by zeroing pzl_A_time.
                    // 9999 is a locked value that never advances.
                    if (pzl_A_time[i] > 0 && pzl_A_time[i] != 9999)
                    {
                        pzl_A_time[i] += k;
                        if (pzl_A_time[i] > 5000)
                        {
                            se_pzl_a_outup.Play(option_vol * 0.1f, 0.0f, 0.0f);
                            pzl_A_time[i] = 0;
                        }
                    }
                }
                // The exact comparison works because 10 is only ever written by the clamp above.
                // When all three are down together, they are locked at 9999 and ivtfg[50] is set.
                if (pzl_A_pos[0].Y == 10 && pzl_A_pos[1].Y == 10 && pzl_A_pos[2].Y == 10)
                {
                    pzl_A_time[0] = 9999;
                    pzl_A_time[1] = 9999;
                    pzl_A_time[2] = 9999;
                    ivtfg[50] = 1;
                }
            }

            // Ring effects last 1000 ms.
            for (int i = 0; i < ring_effect_time.Length; i++)
            {
                if (ring_effect_time[i] > 0)
                {
                    ring_effect_time[i] += k;
                    if (ring_effect_time[i] > 1000)
                    {
                        ring_effect_time[i] = 0f;
                    }
                }
            }

            for (int i = 0; i < shootsmokeparticlesconc_time.Length; i++)
            {
                if (shootsmokeparticlesconc_time[i] != 0)
                {
                    shootsmokeparticlesconc_time[i] += k;

                    if (shootsmokeparticlesconc_time[i] > 3000)
                    {
                        shootsmokeparticlesconc_time[i] = 0;
                    }
                    else
                    {
                        // Three concentration calls per frame, with second arguments shrinking as
                        // time passes: (3000 − t) / 30, / 10 and / 5. At t = 1500 these are 50,
                        // 150 and 300, and all reach 0 at 3000 ms.
                        shootsmokeParticlesConcentration(shootsmokeparticlesconc_pos[i], (3000 - (int)shootsmokeparticlesconc_time[i]) / 30);
                        shootsmokeParticlesConcentration(shootsmokeparticlesconc_pos[i], (3000 - (int)shootsmokeparticlesconc_time[i]) / 10);
                        shootsmokeParticlesConcentration(shootsmokeparticlesconc_pos[i], (3000 - (int)shootsmokeparticlesconc_time[i]) / 5);

                    }
                }
            }
            // Stage 11 is solved when a live type 1 enemy and a live type 8 enemy are both below Y
            // = -8, each inside its own 54-unit XZ square. Both must be found in the same frame.
            if (stage == 11 && ivtfg[54] < 3)
            {
                bool type1InPit = false;
                bool type8InPit = false;
                for (int i = 0; i < teki_show.Length; i++)
                {
                    if (teki_show[i] && teki_life[i] > 0 && teki_pos[i].Y < -8)
                    {
                        if (teki_no[i] == 1 && teki_pos[i].X > -74 && teki_pos[i].X < -20 && teki_pos[i].Z > 298 && teki_pos[i].Z < 352)
                        {
                            type1InPit = true;
                        }
                        if (teki_no[i] == 8 && teki_pos[i].X > -12 && teki_pos[i].X < 42 && teki_pos[i].Z > 252 && teki_pos[i].Z < 306)
                        {
                            type8InPit = true;
                        }
                    }
                }
                if (type1InPit)
                {
                    if (type8InPit)
                    {
                        se_pzl_b_set.Play(option_vol * 0.1f, 0.0f, 0.0f);
                        // Solving sets ivtfg[54] to 3, which also ends the zero-reward rule in the
                        // death code below. It removes every live enemy and starts light cylinders
                        // in the first two idle slots, one over each square's centre.
                        ivtfg[54] = 3;
                        for (int i = 0; i < teki_show.Length; i++)
                        {
                            if (teki_show[i] && teki_life[i] > 0)
                            {
                                teki_pos[i] = new Vector3(0, 0, 0);
                                teki_show[i] = false;
                                teki_life[i] = 0;
                            }
                        }
                        teki_total = 0;
                        int setcount = 0;
                        for (int i = 0; i < lightcylinder_time.Length; i++)
                        {
                            if (lightcylinder_time[i] == 0 && setcount < 2)
                            {
                                setcount++;
                                lightcylinder_time[i] = 0.001f;
                                if (setcount == 1)
                                {
                                    lightcylinder_pos[i] = new Vector3(-47, -24, 325);
                                }
                                if (setcount == 2)
                                {
                                    lightcylinder_pos[i] = new Vector3(15, -24, 279);
                                }
                            }
                        }
                    }
                }
            }
            // Light cylinders last 1000 ms; the timeout cylinder below does the same.
            for (int i = 0; i < lightcylinder_time.Length; i++)
            {
                if (lightcylinder_time[i] != 0)
                {
                    lightcylinder_time[i] += k;
                    if (lightcylinder_time[i] > 1000)
                    {
                        lightcylinder_time[i] = 0;
                    }
                }
            }
            if (pzl_b_lightcylinder_time != 0)
            {
                pzl_b_lightcylinder_time += k;
                if (pzl_b_lightcylinder_time > 1000)
                {
                    pzl_b_lightcylinder_time = 0;
                }
            }
            if (!paused && stage == 14)
            {
                // Stage 14 panel puzzle, active until ivtfg[51], [52] and [53] hold 1, 3 and 2.
                // Three panels lie at X 332–356 and Z -282..-258, 58..82 and 398..422, centred on
                // Z -270, 70 and 410. Standing on one picks up its value. Reaching a different
                // panel within 2800 ms swaps the two values.
                if (ivtfg[51] != 1 || ivtfg[52] != 3 || ivtfg[53] != 2)
                {
                    if (pzl_B_time > 0)
                    {
                        pzl_B_time += k;
                        // While a value is carried, three particles per frame rise around the
                        // player, and their velocity spread grows with pzl_B_time.
                        shootsmokeParticles.AddParticle(model_pos + new Vector3(-15, 5, -15) + RandomPoint(30, 20, 30), new Vector3(-1f, 1f, -1f) + RandomPoint(4, 3, 4) * pzl_B_time * 0.002f);
                        shootsmokeParticles.AddParticle(model_pos + new Vector3(-15, 5, -15) + RandomPoint(30, 20, 30), new Vector3(-1f, 1f, -1f) + RandomPoint(4, 3, 4) * pzl_B_time * 0.001f);
                        shootsmokeParticles.AddParticle(model_pos + new Vector3(-15, 5, -15) + RandomPoint(30, 20, 30), new Vector3(-1f, 1f, -1f) + RandomPoint(4, 3, 4) * pzl_B_time * 0.003f);
                        if (!pzl_B_end)
                        {
                            if (model_pos.X >= 332 && model_pos.X <= 356)
                            {
                                // Dropping onto another panel gives the source panel the target's
                                // old value and the target the carried one. For example, with [51]
                                // = 2 and [52] = 1, carrying from 51 to 52 leaves [51] = 1 and
                                // [52] = 2.
                                if (pzl_B_ger_panel != 51)
                                {

                                    if (model_pos.Z >= -282 && model_pos.Z <= -258)
                                    {
                                        ivtfg[pzl_B_ger_panel] = ivtfg[51];
                                        ivtfg[51] = pzl_B_getcolor;

                                        pzl_B_end = true;
                                        se_pzl_b_set.Play(option_vol * 0.1f, 0.0f, 0.0f);
                                        pzl_B_time = 0;
                                        pzl_B_getcolor = 0;
                                        pzl_B_ger_panel = 0;
                                        // The loop has no break, so every idle concentration slot
                                        // starts at the same panel centre.
                                        for (int i = 0; i < shootsmokeparticlesconc_time.Length; i++)
                                        {
                                            if (shootsmokeparticlesconc_time[i] == 0)
                                            {
                                                shootsmokeparticlesconc_time[i] = 0.001f;
                                                shootsmokeparticlesconc_pos[i] = new Vector3(344, 0, -270);
                                            }
                                        }

                                    }
                                }
                                if (pzl_B_ger_panel != 52)
                                {
                                    if (model_pos.Z >= 58 && model_pos.Z <= 82)
                                    {
                                        ivtfg[pzl_B_ger_panel] = ivtfg[52];
                                        ivtfg[52] = pzl_B_getcolor;

                                        pzl_B_end = true;
                                        se_pzl_b_set.Play(option_vol * 0.1f, 0.0f, 0.0f);
                                        pzl_B_time = 0;
                                        pzl_B_getcolor = 0;
                                        pzl_B_ger_panel = 0;
                                        for (int i = 0; i < shootsmokeparticlesconc_time.Length; i++)
                                        {
                                            if (shootsmokeparticlesconc_time[i] == 0)
                                            {
                                                shootsmokeparticlesconc_time[i] = 0.001f;
                                                shootsmokeparticlesconc_pos[i] = new Vector3(344, 0, 70);
                                            }
                                        }

                                    }
                                }
                                if (pzl_B_ger_panel != 53)
                                {
                                    if (model_pos.Z >= 398 && model_pos.Z <= 422)
                                    {
                                        ivtfg[pzl_B_ger_panel] = ivtfg[53];
                                        ivtfg[53] = pzl_B_getcolor;

                                        pzl_B_end = true;
                                        se_pzl_b_set.Play(option_vol * 0.1f, 0.0f, 0.0f);
                                        pzl_B_time = 0;
                                        pzl_B_getcolor = 0;
                                        pzl_B_ger_panel = 0;
                                        for (int i = 0; i < shootsmokeparticlesconc_time.Length; i++)
                                        {
                                            if (shootsmokeparticlesconc_time[i] == 0)
                                            {
                                                shootsmokeparticlesconc_time[i] = 0.001f;
                                                shootsmokeparticlesconc_pos[i] = new Vector3(344, 0, 410);
                                            }
                                        }

                                    }
                                }
                            }
                        }
                        // Carrying for more than 2800 ms drops the pickup with the timeout sound
                        // and lights pzl_b_lightcylinder_time.
                        if (pzl_B_time > 2800)
                        {
                            pzl_B_time = 0;
                            pzl_B_getcolor = 0;
                            pzl_B_ger_panel = 0;
                            se_pzl_b_timeout.Play(option_vol * 0.1f, 0.0f, 0.0f);
                            pzl_b_lightcylinder_time = 0.001f;
                        }
                    }
                    // pzl_B_end blocks a new pickup until the player leaves every panel area. The
                    // released zones are each panel square widened by 12 units: X 320–368 and Z
                    // -294..-246, 46..94 and 386..434. Outside those bands, or in the gaps between
                    // them, the block clears.
                    if (pzl_B_end)
                    {
                        if (model_pos.X < 320 || model_pos.X > 368)
                        {
                            pzl_B_end = false;
                        }
                        else if (model_pos.Z < -294 || model_pos.Z > 434)
                        {
                            pzl_B_end = false;
                        }
                        else if (model_pos.Z > -246 && model_pos.Z < 46)
                        {
                            pzl_B_end = false;
                        }
                        else if (model_pos.Z > 94 && model_pos.Z < 386)
                        {
                            pzl_B_end = false;
                        }
                    }
                    // A pickup needs an idle timer and no pending pzl_B_end, so one cannot start
                    // while a value is carried or on the panel just used.
                    if (pzl_B_time == 0 && !pzl_B_end && model_pos.X >= 332 && model_pos.X <= 356)
                    {
                        if (model_pos.Z >= -282 && model_pos.Z <= -258)
                        {
                            pzl_B_time = 0.001f;
                            pzl_B_getcolor = ivtfg[51];
                            pzl_B_ger_panel = 51;
                            se_pzl_b_start.Play(option_vol * 0.1f, 0.0f, 0.0f);

                            // Every idle light cylinder slot starts at this panel's centre; the
                            // same happens for the other two panels.
                            for (int i = 0; i < lightcylinder_time.Length; i++)
                            {
                                if (lightcylinder_time[i] == 0)
                                {
                                    lightcylinder_time[i] = 0.001f;
                                    lightcylinder_pos[i] = new Vector3(344, 0, -270);
                                }
                            }
                        }
                        if (model_pos.Z >= 58 && model_pos.Z <= 82)
                        {
                            pzl_B_time = 0.001f;
                            pzl_B_getcolor = ivtfg[52];
                            pzl_B_ger_panel = 52;
                            se_pzl_b_start.Play(option_vol * 0.1f, 0.0f, 0.0f);
                            for (int i = 0; i < lightcylinder_time.Length; i++)
                            {
                                if (lightcylinder_time[i] == 0)
                                {
                                    lightcylinder_time[i] = 0.001f;
                                    lightcylinder_pos[i] = new Vector3(344, 0, 70);
                                }
                            }
                        }
                        if (model_pos.Z >= 398 && model_pos.Z <= 422)
                        {
                            pzl_B_time = 0.001f;
                            pzl_B_getcolor = ivtfg[53];
                            pzl_B_ger_panel = 53;
                            se_pzl_b_start.Play(option_vol * 0.1f, 0.0f, 0.0f);

                            for (int i = 0; i < lightcylinder_time.Length; i++)
                            {
                                if (lightcylinder_time[i] == 0)
                                {
                                    lightcylinder_time[i] = 0.001f;
                                    lightcylinder_pos[i] = new Vector3(344, 0, 410);
                                }
                            }
                        }
                    }
                }
            }

            if (stage == 20 && ivtfg[55] < 2)
            {
                // Stage 20 is solved when pzl_D entries 0, 1 and 2 sit within 5 units of Z 230,
                // 200 and 170 while the player stands in the 40 × 40 square around X -161, Z 192.
                // It checks every frame until ivtfg[55] reaches 2.
                if (pzl_D_pos[0].Z > 225 && pzl_D_pos[0].Z < 235 &&
                    pzl_D_pos[1].Z > 195 && pzl_D_pos[1].Z < 205 &&
                    pzl_D_pos[2].Z > 165 && pzl_D_pos[2].Z < 175 &&
                    model_pos.X > -181 && model_pos.X < -141 && model_pos.Z > 172 && model_pos.Z < 212
                    )
                {

                    se_pzl_b_set.Play(option_vol * 0.1f, 0.0f, 0.0f);
                    ivtfg[55] = 2;

                    for (int i = 0; i < lightcylinder_time.Length; i++)
                    {
                        if (lightcylinder_time[i] == 0)
                        {
                            lightcylinder_time[i] = 0.001f;
                            lightcylinder_pos[i] = new Vector3(-161, 128, 192);
                        }
                    }

                }

                // An armed pzl_D entry moves along Z at 0.01 per ms for 1000 ms, about 10 units
                // per activation. It bounces between 170 and 290, flipping pzl_D_return at each
                // end.
                for (int i = 0; i < pzl_D_pos.Length; i++)
                {
                    if (pzl_D_time[i] > 0)
                    {
                        if (!pzl_D_return[i])
                        {
                            pzl_D_pos[i].Z += k * 0.01f;
                            if (pzl_D_pos[i].Z > 290)
                            {
                                pzl_D_pos[i].Z = 290;

                                pzl_D_return[i] = true;
                            }
                        }
                        else
                        {
                            pzl_D_pos[i].Z -= k * 0.01f;
                            if (pzl_D_pos[i].Z < 170)
                            {
                                pzl_D_pos[i].Z = 170;

                                pzl_D_return[i] = false;
                            }
                        }
                        pzl_D_time[i] += k;
                        if (pzl_D_time[i] >= 1000)
                        {
                            pzl_D_time[i] = 0;
                        }
                    }
                }
            }


            for (int i = 0; i < teki_show.Length; i++)
            {
                // Defeat sequence: the falling clip plays until OneUpdate reports it finished or
                // 400 ms pass. Type 7 counts as finished at once and never touches its animation
                // player.
                if (teki_taoreru_time[i] > 0)
                {
                    teki_taoreru_time[i] += k;
                    bool owari;
                    if (teki_no[i] != 7)
                    {
                        owari = teki_animationPlayer[i].OneUpdate(gameTime.ElapsedGameTime, true, Matrix.CreateRotationY(teki_Y_rot[i]) * Matrix.CreateTranslation(teki_pos[i]));
                    }
                    else
                    {
                        owari = true;
                    }

                    if (owari || teki_taoreru_time[i] > 400)
                    {
                        teki_taoreru_time[i] = 0;
                        if (teki_no[i] != 7)
                        {
                            teki_animationPlayer[i].StartClip(teki_clip7[teki_modelno[i]]);
                        }

                        // The floating exp popup takes the first idle slot. It shows 0 when
                        // teki_getexe_maxlv is below the player's lv and is projected to screen
                        // space from the enemy's position. With no idle slot, no popup appears,
                        // but exp is still awarded below.
                        bool next = false;
                        for (int j = 0; j < get_exp.Length; j++)
                        {
                            if (get_exp_time[j] == 0 && !next)
                            {
                                next = true;
                                if (teki_getexe_maxlv[i] < lv)
                                {
                                    get_exp[j] = 0;
                                }
                                else
                                {
                                    get_exp[j] = teki_exp[i];
                                }

                                get_exp_time[j] = 0.0001f;
                                get_exp_atk_pos[j] = teki_pos[i];
                                Viewport viewport = GraphicsDevice.Viewport;
                                get_exp_pos[j] = viewport.Project(get_exp_atk_pos[j], projection, view, Matrix.Identity);
                            }
                        }
                        // Exp is granted only while the player's lv does not exceed the enemy's
                        // teki_getexe_maxlv, matching the popup above.
                        if (teki_getexe_maxlv[i] >= lv)
                        {
                            exp += teki_exp[i];
                        }

                        teki_life[i] = 0;
                        // Next(teki_gold + 1) rolls 0 to teki_gold inclusive. luk above 6, 7 and 8
                        // each add a reroll that keeps the best result, so luk 9 takes the maximum
                        // of four rolls.
                        teki_shitai_gold[i] = random.Next(teki_gold[i] + 1);
                        if (luk > 6)
                        {
                            int gold = random.Next(teki_gold[i] + 1);
                            if (gold > teki_shitai_gold[i])
                            {
                                teki_shitai_gold[i] = gold;
                            }
                        }
                        if (luk > 7)
                        {
                            int gold = random.Next(teki_gold[i] + 1);
                            if (gold > teki_shitai_gold[i])
                            {
                                teki_shitai_gold[i] = gold;
                            }
                        }
                        if (luk > 8)
                        {
                            int gold = random.Next(teki_gold[i] + 1);
                            if (gold > teki_shitai_gold[i])
                            {
                                teki_shitai_gold[i] = gold;
                            }
                        }
                        // Enemies defeated on stage 11 before its puzzle is solved drop neither
                        // gold nor items.
                        if (stage == 11 && ivtfg[54] < 3)
                        {
                            teki_shitai_gold[i] = 0;
                        }
                        // 99 is the no-item value and stays unless the roll below hits 1.
                        teki_shitai_item[i] = 99;


                        // An item drops when l is 1. With luk above 8 that is Next(2), a 1-in-2
                        // chance. Otherwise it is Next(11 − luk): 1 in 11 at luk 0, 1 in 3 at luk
                        // 8.
                        int l = 0;
                        if (luk > 8)
                        {
                            l = random.Next(2);
                        }
                        else
                        {
                            l = random.Next(11 - luk);
                        }


                        if (l == 1)
                        {
                            teki_shitai_item[i] = teki_item[i];
                        }
                        if (stage == 11 && ivtfg[54] < 3)
                        {
                            teki_shitai_item[i] = 99;
                        }

                        teki_shitai_time[i] = 0.001f;
                    }
                }

                //damage
                if (teki_damage[i] > 0 && teki_life[i] > 0)
                {
                    teki_damage[i] += k;
                    bool owari;
                    if (teki_no[i] != 7)
                    {
                        owari = teki_animationPlayer[i].OneUpdate(gameTime.ElapsedGameTime, true, Matrix.CreateRotationY(teki_Y_rot[i]) * Matrix.CreateTranslation(teki_pos[i]));
                    }
                    else
                    {
                        owari = false;
                    }
                    if (teki_no[i] == 5)
                    {
                        if (owari || teki_damage[i] > 400)
                        {
                            teki_damage[i] = 0;
                            teki_animationPlayer[i].StartClip(teki_clip[teki_modelno[i]]);

                            teki_no[i] = 1;
                            teki_moveptn[i] = 1;

                        }
                    }
                    else
                    {
                        if (owari || teki_damage[i] > 600)
                        {
                            teki_damage[i] = 0;
                            if (teki_no[i] != 7)
                            {
                                teki_animationPlayer[i].StartClip(teki_clip[teki_modelno[i]]);
                            }
                        }
                    }

                }





            }


            if (ALL_STOP == 0)
            {
                // Projectiles freeze while ALL_STOP is set.
                UpdateProjectiles(gameTime);
            }

            int levelupcount = 0;
            // A level is gained when exp strictly exceeds nextlv[lv], up to lv 20. The levelup
            // latch allows one level per latch. Gains are random: hpmax +10..24, kimax +3..7, atk
            // +1..3, def +1..3, kept in old_para.
            if (lv < 20 && nextlv[lv] < exp)
            {
                levelupcount = 1;
            }

            if (!levelup && levelupcount == 1)
            {
                levelup = true;
                se_levelup.Play(option_vol * 0.1f, 0.0f, 0.0f);
                old_para[0] = random.Next(15) + 10;
                old_para[1] = random.Next(5) + 3;
                old_para[2] = random.Next(3) + 1;
                old_para[3] = random.Next(3) + 1;
                lv++;
                hpmax += old_para[0];
                kimax += old_para[1];
                atk += old_para[2];
                def += old_para[3];
            }
            // exp is capped at 99999 after the level check.
            if (exp > 99999)
            {
                exp = 99999;
            }

            if (camera_dis_ls == 1)
            {
                // camera_dis_time eases toward 0 (mode 1) or 50 (mode 2) at 0.1 per ms, so a full
                // swing takes 500 ms.
                camera_dis_time -= k * 0.1f;
                if (camera_dis_time <= 0)
                {
                    camera_dis_time = 0;
                }
            }
            if (camera_dis_ls == 2)
            {
                camera_dis_time += k * 0.1f;
                if (camera_dis_time >= 50)
                {
                    camera_dis_time = 50;
                }
            }



            // highspeed drains one ki every 100 ms, 10 per second. At zero it plays the empty
            // sound and clamps ki at 0; highspeed itself is not cleared here.
            if (main_screen && highspeed > 0 && !paused)
            {
                highspeed += k;
                if (highspeed > 100)
                {
                    highspeed = 0.001f;
                    ki--;

                    if (ki <= 0)
                    {
                        se_ki_zero.Play(option_vol * 0.1f, 0.0f, 0.0f);
                        ki = 0;
                    }
                }
            }
            // dmgtime runs 1000 ms. If hp reached 0 during it, the idle clip4 is held for the rest
            // of the window and dying starts at the end.
            if (main_screen && dmgtime != 0)
            {
                dmgtime += k;
                if (dmgtime > 1000)
                {
                    dmgtime = 0;
                    if (hp < 1 && gameover_time == 0)
                    {
                        hp = 0;
                        gameover_time = 0.001f;

                        animationPlayer.StartClip(clip19);//ダイイング開始
                        anim_ptn = 19;
                        ijo = 0;
                        ijo2 = 0;
                    }
                }
                else if (hp < 1 && anim_ptn != 4)//それまでお立ち台
                {

                    animationPlayer.StartClip(clip4);
                    anim_ptn = 4;
                }

            }
            if (dame_msg_timer > 0)
            {
                // Both damage message timers last 2000 ms.
                dame_msg_timer += k;
                if (dame_msg_timer >= 2000)
                {
                    dame_msg_timer = 0;
                }
            }
            if (dame_msg_timer2 > 0)
            {
                dame_msg_timer2 += k;
                if (dame_msg_timer2 >= 2000)
                {
                    dame_msg_timer2 = 0;
                }
            }

            if (se_dame_play_time > 0)
            {
                // se_dame_play_time is a 150 ms cooldown for the damage sound.
                se_dame_play_time += k;
                if (se_dame_play_time > 150)
                {
                    se_dame_play_time = 0;
                }
            }

            if (get_item_timer > 0)
            {
                get_item_timer += k;
                if (get_item_timer >= 5000)
                {
                    get_item_timer = 0;
                }
            }


            if (sub_screen == 0 && shop_screen == 0 && !paused && main_msg_time == 0 && ALL_STOP == 0)
            {
                // ki regenerates by 1 every 5000 ms up to kimax. ijo2 1 or 3 forces ki to 0
                // instead.
                if (ijo2 != 1 && ijo2 != 3 && kimax > ki)//キ
                {
                    ki_timer += k;
                    if (ki_timer >= 5000)
                    {
                        ki_timer = 0;
                        ki += 1;
                        if (ki > kimax)
                        {
                            ki = kimax;
                        }
                    }
                }
                if (ijo2 == 1 || ijo2 == 3)
                {
                    ki = 0;
                }
            }

            if (sub_screen == 0 && shop_screen == 0 && !paused && main_msg_time == 0 && ALL_STOP == 0)
            {
                // ijo2 2 or 3 runs a 12000 ms timer, after which 2 becomes 0 and 3 becomes 1. Each
                // poison tick below adds 4000 to sleep_time, shortening the wait.
                if (ijo2 == 2 || ijo2 == 3)//眠り
                {

                    sleep_time += k;
                    if (sleep_time > 12000)
                    {
                        sleep_time = 0;
                        if (ijo2 == 2)
                        {
                            ijo2 = 0;
                        }
                        if (ijo2 == 3)
                        {
                            ijo2 = 1;
                        }
                    }
                }
            }


            if (get_gold_timer > 0)
            {
                get_gold_timer += k;
                if (get_gold_timer >= 5000)
                {
                    get_gold_timer = 0;
                }
            }

            //睡眠開始文字
            if (ijo_start_timer > 0)
            {
                // The status text is re-projected 30 units above the player each frame so it
                // follows the camera. It clears after 3000 ms.
                ijo_start_timer += k;
                Viewport viewport = GraphicsDevice.Viewport;
                ijo_start_pos = viewport.Project(model_pos + new Vector3(0, 30, 0), projection, view, Matrix.Identity);
                if (ijo_start_timer >= 3000)
                {
                    ijo_start_timer = 0;
                    ijo_start = 0;
                    ijo2_start = 0;
                }
            }
            // ki_stock_show is true only while both this 5000 ms timer and the Ki_X_time effect
            // are active. Whenever the timer is 0 it is forced false.
            if (msg_usedkey_timer > 0)
            {
                if (Ki_X_time > 0)
                {
                    ki_stock_show = true;
                }
                msg_usedkey_timer += k;
                if (msg_usedkey_timer >= 5000)
                {
                    msg_usedkey_timer = 0;
                    ki_stock_show = false;
                }
            }
            if (msg_usedkey_timer == 0)
            {
                ki_stock_show = false;
            }


            if (!paused && sub_screen == 0 && main_msg_time == 0 && save_screen == 0 && ALL_STOP == 0 && shop_screen == 0)//毒
            {
                // Each status timer is zeroed while its status is absent, so a new poison,
                // paralysis or curse always starts counting from 0.
                if (ijo != 1 && ijo != 3)
                {
                    doku_time = 0;
                }


                if (ijo != 2 && ijo != 3)
                {
                    mahi_time = 0;
                }
                if (ijo2 != 1 && ijo2 != 3)
                {
                    curse_time = 0;
                }
                if (ijo == 1 || ijo == 3)
                {
                    if (!ending_fg)
                    {
                        // Poison deals hpmax / 14 (integer division; 17 for hpmax 250) every 3000
                        // ms. Nothing is dealt while ending_fg is set. The popup and sound need a
                        // free my_dmg slot; the hp loss does not.
                        doku_time += k;
                        if (doku_time > 3000)
                        {
                            doku_time = 0;
                            hp -= hpmax / 14;

                            bool next = false;
                            for (int i = 0; i < my_dmg.Length; i++)
                            {
                                if (!next && my_dmg_time[i] == 0)
                                {
                                    se_doku.Play(option_vol * 0.1f, 0.0f, 0.0f);
                                    next = true;
                                    my_dmg[i] = hpmax / 14;
                                    my_dmg_time[i] = 0.0001f;
                                }
                            }
                            sleep_time = sleep_time + 4000;//眠り
                            // Death by poison starts the dying clip and game-over timer here,
                            // without waiting for the damage timer.
                            if (hp < 1 && gameover_time == 0)
                            {
                                hp = 0;
                                gameover_time = 0.001f;

                                animationPlayer.StartClip(clip19);//ダイイング開始
                                ijo = 0;
                                ijo2 = 0;
                            }
                        }
                    }
                }
                // ijo 2 or 3 runs a 12000 ms timer, after which 2 becomes 0 and 3 becomes 1, so
                // poison outlasts it.
                if (ijo == 2 || ijo == 3)
                {
                    mahi_time += k;
                    if (mahi_time > 12000)
                    {
                        mahi_time = 0;
                        if (ijo == 2)
                        {
                            ijo = 0;
                        }
                        if (ijo == 3)
                        {
                            ijo = 1;
                        }
                    }
                }

            }
            //画面座標計算
            if (shitai_fg != 99)
            {
                Viewport viewport = GraphicsDevice.Viewport;
                shitai_screenpos = viewport.Project(teki_pos[shitai_fg] + new Vector3(0, 10, 0), projection, view, Matrix.Identity);
            }

            if (main_screen && ALL_STOP == 0 && main_msg_time > 0)//テキストメッセージ
            {
                // Typewriter effect at 0.015 characters per ms, i.e. 15 per second. The visible
                // counts are computed before and after adding k, and a blip plays when either line
                // gains a character. That gives at most one blip per line per frame.
                old_main_msgLen = (int)(main_msg_time * 0.015f);
                old_main_msgLen2 = 0;
                if (old_main_msgLen > main_msg.Length)
                {
                    old_main_msgLen = main_msg.Length;
                }
                if (main_msg2.Length > 0 && old_main_msgLen == main_msg.Length)
                {
                    // Line two starts only once line one is complete, and its count is the total
                    // minus line one's length. With lines of 15 and 21 characters, line one fills
                    // at 1000 ms and line two at 2400 ms.
                    old_main_msgLen2 = (int)(main_msg_time * 0.015f) - old_main_msgLen;
                    if (old_main_msgLen2 > main_msg2.Length)
                    {
                        old_main_msgLen2 = main_msg2.Length;
                    }
                }

                main_msg_time += k;
                int msglen = (int)(main_msg_time * 0.015f);
                int msglen2 = 0;
                if (msglen > main_msg.Length)
                {
                    msglen = main_msg.Length;
                }
                if (main_msg2.Length > 0 && msglen == main_msg.Length)
                {
                    msglen2 = (int)(main_msg_time * 0.015f) - msglen;
                    if (msglen2 > main_msg2.Length)
                    {
                        msglen2 = main_msg2.Length;
                    }
                }

                if (msglen > old_main_msgLen)
                {
                    if (!man_msg)
                    {
                        se_msg_a.Play(option_vol * 0.1f, 0.0f, 0.0f);
                    }
                    else
                    {
                        se_msg_b.Play(option_vol * 0.1f, 0.0f, 0.0f);
                    }
                }
                if (main_msg2.Length > 0 && msglen == main_msg.Length && msglen2 > old_main_msgLen2)
                {
                    if (!man_msg)
                    {
                        se_msg_a.Play(option_vol * 0.1f, 0.0f, 0.0f);
                    }
                    else
                    {
                        se_msg_b.Play(option_vol * 0.1f, 0.0f, 0.0f);
                    }
                }

                // Capped at 20000 ms (300 characters' worth) so the float stays bounded while a
                // message waits to be dismissed.
                if (main_msg_time > (20000))
                {
                    main_msg_time = (20000);
                }
            }

            //ジャンプ
            if (!paused && main_screen && ALL_STOP == 0 && jump_time != 0)//ジャンプ
            {
                // The jump rises at a rate chosen by jump_time after adding k. It climbs 0.5 per
                // ms up to 80 ms, then 0.3, 0.15, 0.1 and 0.05 per ms at the 140, 280, 340 and 380
                // ms bounds, after which the fall flag is set. The full climb is about 40 + 18 +
                // 21 + 6 + 2 = 87 units.
                jump_time += k;
                if (jump_time < 80)
                {
                    model_pos.Y += k * 0.5f;
                }
                else if (jump_time < 140)
                {
                    model_pos.Y += k * 0.3f;
                }
                else if (jump_time < 280)
                {
                    model_pos.Y += k * 0.15f;
                }
                else if (jump_time < 340)
                {
                    model_pos.Y += k * 0.1f;
                }
                else if (jump_time < 380)
                {
                    model_pos.Y += k * 0.05f;
                }
                else
                {
                    jump_rakka_fg = true;
                }
            }
            if (sub_screen == 0 && shop_screen == 0 && !paused && main_msg_time == 0 && ALL_STOP == 0)
            {
                // Once encounters are running, UpdateTekiEncount runs every 300 ms. While
                // encount_count is 0 it runs every frame.
                if (encount_count > 0)
                {
                    encount_timer += k;
                    if (encount_timer > 300)
                    {
                        UpdateTekiEncount(gameTime);
                        encount_timer = 0;
                    }
                }
                else if (encount_count == 0)
                {
                    encount_timer = 0;
                    UpdateTekiEncount(gameTime);
                }
            }
            if (encount_count > 0)
            {
                // On stages 25 to 27 the stage number itself indexes ivtfg. The flag is set once
                // every enemy is gone after encounters began.
                if (stage == 25 || stage == 26 || stage == 27)
                {
                    if (teki_total == 0 && ivtfg[stage] == 0)
                    {
                        ivtfg[stage] = 1;
                    }
                }
            }
            //---------------------------------------------------

            //ダメージ表示など表示管理
            for (int i = 0; i < dmgscore.Length; i++)
            {
                if (dmgscore_time[i] > 0)
                {
                    // These popups time in seconds, not ms. Damage numbers rise 180 px per second
                    // from their re-projected world point for 0.7 s, about 126 px.
                    dmgscore_time[i] += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    Viewport viewport = GraphicsDevice.Viewport;
                    dmgscore_pos[i] = viewport.Project(dmgscore_atk_pos[i], projection, view, Matrix.Identity);
                    dmgscore_pos[i].Y -= dmgscore_time[i] * 180;

                    if (dmgscore_time[i] >= 0.7f)
                    {
                        dmgscore_time[i] = 0;
                        dmgscore_weakness_hit[i] = false;
                    }
                }
            }
            for (int i = 0; i < my_dmg.Length; i++)
            {
                if (my_dmg_time[i] > 0)
                {
                    my_dmg_time[i] += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    Viewport viewport = GraphicsDevice.Viewport;
                    my_dmg_pos[i] = viewport.Project(model_pos + new Vector3(0, 30, 0), projection, view, Matrix.Identity);
                    // The player's own damage number is anchored 30 units above model_pos, so it
                    // follows the player.
                    my_dmg_pos[i].Y -= my_dmg_time[i] * 180;

                    if (my_dmg_time[i] >= 0.7f)
                    {
                        my_dmg_time[i] = 0;
                    }
                }
            }

            for (int i = 0; i < get_exp.Length; i++)
            {
                if (get_exp_time[i] > 0)
                {
                    get_exp_time[i] += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    Viewport viewport = GraphicsDevice.Viewport;
                    get_exp_pos[i] = viewport.Project(get_exp_atk_pos[i], projection, view, Matrix.Identity);
                    // Exp popups rise 70 px per second for 2 s, about 140 px.
                    get_exp_pos[i].Y -= get_exp_time[i] * 70;

                    if (get_exp_time[i] >= 2.0f)
                    {
                        get_exp_time[i] = 0;
                    }
                }
            }
            if (!paused && main_screen && ivt_time != 0)
            {
                ivt_time -= k;
                // ivt_time counts down in ms and is zeroed on death.
                if (ivt_time <= 0 || hp <= 0)//死んだら当然ムテキ終わる
                {
                    ivt_time = 0;
                }
            }
            // Ends the bed scene started by save, load or game start by returning to the idle
            // clip.
            if (bed_ivt && ivt_time == 0)
            {
                bed_ivt = false;
                animationPlayer.StartClip(clip4);//立ちモーション
                anim_ptn = 4;
            }
            if (gamestart_time > 0)
            {
                // ALL_STOP is held for the 300 ms before the game starts.
                ALL_STOP = 1;
                if (gamestart_time > 300)
                {
                    if (stage == 1)
                    {
                        // Stage 1 takes reset mode 0, other stages mode 4, and stage 1 also skips
                        // SetTekiModel below.
                        HensuSyokika(0);
                    }
                    else
                    {
                        HensuSyokika(4);//だいたい4
                    }
                    ItemSPAbilities();
                    title_screen = 0;
                    main_screen = true;
                    gamestart_time = 0;
                    MapDataSet();
                    if (stage != 1)
                    {
                        SetTekiModel();
                    }
                    ALL_STOP = 0;
                    // Outside the opening demo, the full main model with 26 clips is loaded and
                    // the bed scene begins.
                    if (opening_demo == 0)
                    {
                        currentModel = Content.Load<Model>("main");
                        foreach (ModelMesh mesh in currentModel.Meshes)
                        {
                            foreach (ModelMeshPart part in mesh.MeshParts)
                            {
                                if (part.Effect is SkinnedEffect)
                                {
                                    SkinnedEffectExtension.CustomSkinnedEffect customSkinnedEffect = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);
                                    customSkinnedEffect.CopyFromSkinnedEffect((SkinnedEffect)part.Effect);
                                    part.Effect = customSkinnedEffect;
                                }
                            }
                        }
                        opning_demo_modelfg = false;
                        skinningData = currentModel.Tag as SkinningData;
                        boneTransforms = new Matrix[skinningData.BindPose.Count];
                        animationPlayer = new AnimationPlayer(skinningData);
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

                        bed_ivt = true;
                        ivt_time = 3000f;

                        model_pos = map_bed_standpos;
                        cameraForward = map_bed_standrot;

                        animationPlayer.StartClip(clip20);//寝るモーション

                    }
                    else if (opening_demo > 0)
                    {
                        // The demo model fills only clip to clip22, so clip23 to clip26 keep
                        // whatever they held before. opning_demo_modelfg tells the load and
                        // stage-2 paths to swap back to main.
                        currentModel = Content.Load<Model>("main_demo");
                        foreach (ModelMesh mesh in currentModel.Meshes)
                        {
                            foreach (ModelMeshPart part in mesh.MeshParts)
                            {
                                if (part.Effect is SkinnedEffect)
                                {
                                    SkinnedEffectExtension.CustomSkinnedEffect customSkinnedEffect = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);
                                    customSkinnedEffect.CopyFromSkinnedEffect((SkinnedEffect)part.Effect);
                                    part.Effect = customSkinnedEffect;
                                }
                            }
                        }
                        opning_demo_modelfg = true;
                        skinningData = currentModel.Tag as SkinningData;
                        boneTransforms = new Matrix[skinningData.BindPose.Count];
                        animationPlayer = new AnimationPlayer(skinningData);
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

                        animationPlayer.StartClip(clip21);//オープニング用
                        anim_ptn=4;
                    }
                }
                else
                {
                    gamestart_time += k;
                }
            }

            if (stage == 2 && ivtfg[3] == 0)
            {
                // Crossing X = 275 on stage 2 starts a 2000 ms wait, moving ivtfg[3] from 1 to 2.
                // State 2 is handled on that same frame by the block after it.
                if (model_pos.X > 275)
                {
                    ivtfg[3] = 1;
                    realtoNM = 0;
                }
            }

            if (ivtfg[3] == 1)
            {
                realtoNM += k;
                if (realtoNM >= 2000)
                {
                    realtoNM = 0;
                    ivtfg[3] = 2;
                }
            }

            // This runs once, moving to 3. It starts the clear transition through exit 2, faces
            // the player toward +X and reloads the main model in place of any demo model.
            if (ivtfg[3] == 2)
            {
                ivtfg[3] = 3;
                clear_screen = 0.001f;
                cameraForward = new Vector3(1, 0, 0);
                get_exit = 2;
                currentModel = Content.Load<Model>("main");
                foreach (ModelMesh mesh in currentModel.Meshes)
                {
                    foreach (ModelMeshPart part in mesh.MeshParts)
                    {
                        if (part.Effect is SkinnedEffect)
                        {
                            SkinnedEffectExtension.CustomSkinnedEffect customSkinnedEffect = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);
                            customSkinnedEffect.CopyFromSkinnedEffect((SkinnedEffect)part.Effect);
                            part.Effect = customSkinnedEffect;
                        }
                    }
                }
                opning_demo_modelfg = false;
                skinningData = currentModel.Tag as SkinningData;
                boneTransforms = new Matrix[skinningData.BindPose.Count];
                animationPlayer = new AnimationPlayer(skinningData);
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
            }
            if (clear_screen != 0)//クリア演出
            {
                // The stage change waits 300 ms under ALL_STOP. posno is taken from
                // map_exit_startposno before HensuSyokika and MapDataSet run, and map_startpos is
                // read after them, so the order of these lines matters.
                ALL_STOP = 1;
                if (clear_screen > 300)
                {
                    before_stage = stage;
                    stage = map_exit_startstage[get_exit];
                    int posno = map_exit_startposno[get_exit];
                    HensuSyokika(2);
                    MapDataSet();
                    SetTekiModel();
                    animationPlayer.StartClip(clip4);//アーウェイト
                    anim_ptn = 4;
                    stopanim_time = 0.001f;
                    stopanim_ptn = 0;
                    clear_screen = 0;

                    encount_count = 0;
                    encount_timer = 0;
                    model_pos = map_startpos[posno];

                    // after_exit_se 1 to 3 plays the matching arrival sound once and then resets.
                    if (after_exit_se == 1)
                    {
                        se_exit1b.Play(option_vol * 0.1f, 0.0f, 0.0f);
                        after_exit_se = 0;
                    }
                    else if (after_exit_se == 2)
                    {
                        se_exit2b.Play(option_vol * 0.1f, 0.0f, 0.0f);
                        after_exit_se = 0;
                    }
                    else if (after_exit_se == 3)
                    {
                        se_exit3b.Play(option_vol * 0.1f, 0.0f, 0.0f);
                        after_exit_se = 0;
                    }

                    ALL_STOP = 0;
                }
                else
                {
                    clear_screen += k;
                }
            }


            #region フェードイン、アウト
            // fadein changes only while it lies in (0, 4500]. With fadein_f set it counts up and
            // stops once past 4500; otherwise it counts down to 0.
            if (fadein > 0 && fadein <= 4500)
            {
                if (fadein_f)
                {
                    fadein += k;
                }
                if (!fadein_f)
                {
                    fadein -= k;
                    if (fadein < 0)
                    {
                        fadein = 0;
                    }
                }
            }
            #endregion

            if (maker_logo_life != 0)//メーカーロゴ描写
            {
                // The logo sound plays once, at 300 ms. At 3000 ms the logo texture is dropped and
                // maker_logo_life returns to 0, which also lets the storage selector at the top
                // open.
                if (maker_logo_life >= 300 && !maker_logo_se)
                {
                    se_msd.Play(option_vol * 0.1f, 0.0f, 0.0f);
                    maker_logo_se = true;
                }
                maker_logo_life += k;
                if (maker_logo_life > 3000)
                {
                    maker_logo_life = 0;
                    maker_logo = null;
                }
            }

            // onoff flips every 800 ms (a 1.6 s cycle) and onoff_hi every 80 ms. Both run even
            // while paused.
            onoff_timer += k;
            if (onoff_timer > 800)
            {
                onoff_timer = 0;
                if (onoff)
                {
                    onoff = false;
                }
                else
                {
                    onoff = true;
                }
            }
            onoff_hi_timer += k;
            if (onoff_hi_timer > 80)
            {
                onoff_hi_timer = 0;
                if (onoff_hi)
                {
                    onoff_hi = false;
                }
                else
                {
                    onoff_hi = true;
                }

            }
            // hanyo360 turns 0.002 rad per ms, a full circle in about 3.14 s.
            hanyo360 += k * 0.002f;

            if (hanyo360 >= 6.283184f)
            {
                hanyo360 -= 6.283184f;
            }

            if (waittime > 0)
            {
                // waittime and pausetime count down in seconds. waittime is clamped at 0;
                // pausetime simply stops once it is no longer positive.
                waittime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (waittime < 0)
                {
                    waittime = 0;
                }
            }
            if (typeofinplant_time > 0 && typeofinplant_time < 30)
            {
                // From its 0.001 start, typeofinplant_time climbs 0.08 per ms and reaches its cap
                // of 30 in about 375 ms.
                typeofinplant_time += k * 0.08f;
                if (typeofinplant_time > 30)
                {
                    typeofinplant_time = 30;
                }
            }
            if (wait != 0)
            {
                // wait is a 300 ms one-shot once armed.
                wait += k;
                if (wait > 300)
                {
                    wait = 0;
                }
            }
            if (pausetime > 0)
            {
                pausetime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            // Lets the framework run its own per-frame update after all game state has changed.
            base.Update(gameTime);
        }
    }
}
