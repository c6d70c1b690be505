/*
 * Holds the game's XACT audio wrapper, a wireframe rasterizer state and the save, load and
 * menu-drawing helpers. SaveData flattens position, stats, equipment, chest counts and item arrays
 * into one pipe-separated string in one of four slot files. It then updates that slot's summary
 * and has SaveOption rewrite the shared options file. LoadData reads the same fields back in the
 * same order and checks three stored sums against the loaded values before applying the position.
 * The drawing helpers tile regions of the menu and digit textures to make resizable windows and
 * right-aligned numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using SkinnedModel;
using SkinnedEffectExtension;
using Particles3DSample;

namespace ShadowMapping
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class ShadowMappingGame : Microsoft.Xna.Framework.Game
    {     
        /// <summary>
        /// Wraps one XACT engine with its wave and sound banks. Volume, Stop, Pause and Resume act
        /// on the Music category, while background music and sound effects are tracked as
        /// individual cues. The engine only advances when Update is called.
        /// </summary>
        public class Player
        {
            AudioEngine engine;
            WaveBank waveBank;
            SoundBank soundBank;
            AudioCategory category;
            float volume;

            /// <summary>
            /// The current background cue, or null before the first PlayBGM and after StopBGM.
            /// </summary>
            Cue bgm;

            // The last cue PlaySE started under each name, for StopSE.
            Dictionary<string, Cue> se = new Dictionary<string, Cue>();

            public Player(string name)
            {
                
                // Only the global settings file name varies; both banks always load from the same
                // fixed names under Content.
                engine = new AudioEngine(@"Content\" + name + ".xgs");
                waveBank = new WaveBank(engine, @"Content\Wave Bank.xwb");
                soundBank = new SoundBank(engine, @"Content\Sound Bank.xsb");

                // Every category-wide call below (volume, Stop, Pause, Resume) targets this Music
                // category only.
                category = engine.GetCategory("Music");

                volume = 1f;
                // Volume starts at 1 and is pushed to the category at once, so the stored value
                // and the engine agree from construction on.
                SetVolume(volume);
                
            } 


            public void Update()
            {
                engine.Update();
            }

            /// <summary>
            /// The value is clamped to 0..2 before it is stored. SetVolume(3) stores and applies 2,
            /// SetVolume(-1) applies 0, and GetVolume returns the clamped value.
            /// </summary>
            public void SetVolume(float volume)
            {
                //値のクランプ
                volume = MathHelper.Clamp(volume, 0f, 2f);
                this.volume = volume;
                category.SetVolume(volume);
            }

            public float GetVolume()
            {
                return (volume);
            }

            /// <summary>
            /// Acts on the category only; the bgm field keeps its reference, so StopBGM or PlayBGM
            /// can still stop that cue later.
            /// </summary>
            public void Stop()
            {
                //全ての音(BGM&SE)(非同期可)を止める(AudioStopOptions.Immediate(即時))
                category.Stop(AudioStopOptions.Immediate);
            }

            //全ての音(BGM&SE)(非同期可)
            public void Pause()
            {
                category.Pause();
            }

            public void Resume()
            {
                category.Resume();
            }

            public void PlayBGM(string name)
            {
                // GetCue returns a new cue each call. The earlier bgm, playing or paused by
                // PauseBGM, is stopped before it is replaced.
                StopBGM();
                bgm = soundBank.GetCue(name);
                bgm.Play();
            }

            /// <summary>
            /// Clearing bgm turns PauseBGM and ResumeBGM into no-ops until the next PlayBGM.
            /// </summary>
            public void StopBGM()
            {
                if (bgm != null)
                {
                    bgm.Stop(AudioStopOptions.Immediate);
                    bgm = null;
                }
            }

            //minimize, alt+tab
            public void PauseBGM()
            {
                if (bgm != null)
                {
                    bgm.Pause();
                }
            }

            //ゲームスタート
            public void ResumeBGM()
            {
                if (bgm != null)
                {
                    bgm.Resume();
                }
            }

            /// <summary>
            /// Each call creates and starts a new cue and records it under its name, replacing any
            /// earlier entry. An earlier cue with the same name keeps playing, but StopSE can no
            /// longer reach it; only the Cue returned here can stop it, for example through
            /// StopSE_kai.
            /// </summary>
            public Cue PlaySE(string name)
            {
                Cue cue = soundBank.GetCue(name);
                cue.Play();
                se[name] = cue;

                return (cue);
            }

            /// <summary>
            /// Stops the cue last recorded for the name and returns it, or returns null if the name
            /// was never played. The entry stays in the dictionary, so a repeat call stops the
            /// same, already-stopped cue again.
            /// </summary>
            public Cue StopSE(string name)
            {
                Cue cue;
                se.TryGetValue(name, out cue);

                if (cue != null)
                {
                    cue.Stop(AudioStopOptions.Immediate);
                }

                return (cue);
            }


            /// <summary>
            /// Stops a cue the caller kept from PlaySE; null is ignored.
            /// </summary>
            public void StopSE_kai(Cue cue_a)
            {
                if (cue_a != null)
                {
                    cue_a.Stop(AudioStopOptions.Immediate);
                }
            }

        }


        private static readonly string[] ModelFilenames =
        {
            "tripic" 
        };

        /// <summary>
        /// Shared state that draws triangle edges only and culls nothing, so back faces show as
        /// lines too.
        /// </summary>
        private static RasterizerState WireFrame = new RasterizerState()
        {
            FillMode = FillMode.WireFrame,
            CullMode = CullMode.None
        };

            /// <summary>
            /// Rewrites the options file only while option_changed is set. save_option packs the
            /// stick inversion into hundreds: 100 for y -1/x 1, 200 for y 1/x -1, 300 for both -1,
            /// and 0 otherwise, plus the sensitivity. Both axes inverted at sensitivity 5 gives
            /// 305.
            /// </summary>
            private void SaveOption()
            {
                if (option_changed)
                {
                    save_option = 0;

                    //config
                    if (option_y_change == -1 && option_x_change == 1)
                    {
                        save_option = 100;
                    }
                    if (option_y_change == 1 && option_x_change == -1)
                    {
                        save_option = 200;
                    }
                    if (option_y_change == -1 && option_x_change == -1)
                    {
                        save_option = 300;
                    }

                    save_option += option_rs_sensitivity;

                    save_option2 = option_vol;

                    save_option3 = option_bgm_vol;
                    save_option4 = option_language;
                    save_option5 = option_config;

                    save_option6 = option_new_gamedata;

                    // The flag is cleared before the storage check. With no connected device, the
                    // values above are computed but not written, and nothing is retried until
                    // option_changed is set again.
                    option_changed = false;

                    if (saveok == true && device.IsConnected)
                    {
                        IAsyncResult result = device.BeginOpenContainer("UNDEAD_SYNDROME_EP2", null, null);

                        // Waiting on the handle turns the asynchronous open into a blocking one,
                        // so EndOpenContainer has a finished result.
                        result.AsyncWaitHandle.WaitOne();

                        StorageContainer container = device.EndOpenContainer(result);

                        result.AsyncWaitHandle.Close();

                        //セーブするファイル名
                        string filename = "savedata";

                        if (container.FileExists(filename))
                        {
                            // Deleting first means OpenOrCreate starts from an empty file, so no
                            // bytes from a longer earlier write remain after the new string.
                            container.DeleteFile(filename);
                        }

                        Stream stream = container.OpenFile(filename, FileMode.OpenOrCreate);
                        BinaryWriter writer = new BinaryWriter(stream);

                        // Writes one length-prefixed string in BinaryWriter format with eighteen
                        // |-separated fields: the six option values, then s_lv, s_exp and s_money
                        // for slots 0 to 3.
                        writer.Write(save_option.ToString() + "|" + save_option2.ToString() + "|" + save_option3.ToString() + "|" + save_option4.ToString() + "|" + save_option5.ToString() + "|" + save_option6.ToString() + "|" + s_lv[0].ToString() + "|" + s_lv[1].ToString() + "|" + s_lv[2].ToString() + "|" + s_lv[3].ToString() + "|" + s_exp[0].ToString() + "|" + s_exp[1].ToString() + "|" + s_exp[2].ToString() + "|" + s_exp[3].ToString() + "|" + s_money[0].ToString() + "|" + s_money[1].ToString() + "|" + s_money[2].ToString() + "|" + s_money[3].ToString()); //保存する文字列

                        stream.Close();
                        container.Dispose();
                    }

                }

            }

            /// <summary>
            /// Writes slot datano when storage is available; 0 to 3 select savedata_1 to
            /// savedata_4. It then records the slot's lv, exp and money and makes SaveOption
            /// rewrite the options file. The summaries and option_new_gamedata change even when no
            /// device is connected.
            /// </summary>
            private void SaveData(int datano)
            {
                // Position and Y rotation are stored as tenths, truncated toward zero. X 12.37 is
                // saved as 123 and loads back as 12.3; -0.05 becomes 0.
                int model3DPos_X = ((int)(model_pos.X * 10.0f));
                int model3DPos_Y = ((int)(model_pos.Y * 10.0f));
                int model3DPos_Z = ((int)(model_pos.Z * 10.0f));

                int model3DRot_Y = ((int)(model_Y_rot * 10.0f));

                string takara_data = "";
                string ivtfg_data = "";
                string shz_dt = "";
                string soubi_dt = "";

                //2021/12/29 フラグ値の合計の算出
                int flags_goukei1 = hpmax + kimax + exp + def + luk + body_set_handL;
                // These three sums are appended as the last three fields, and LoadData recomputes
                // them from the loaded values. lv appears twice in the second sum, so a one-level
                // change moves it by 2.
                int flags_goukei2 = lv + lv + atk + money + model3DPos_X + body_set_head + body_set_body1;
                int flags_goukei3 = hpmax + lv + atk + def + luk + model3DPos_Y + model3DPos_Z + body_set_body2 + body_set_handR;

                // Chest counts are flattened row by row; a 2×3 array is written as
                // [0,0],[0,1],[0,2],[1,0],[1,1],[1,2]. Every value is followed by |, so the
                // segments join without extra separators.
                for (int i = 0; i < takara_para.GetLength(0); i++)
                {
                    for (int j = 0; j < takara_para.GetLength(1); j++)
                    {
                        takara_data += takara_para[i, j].ToString();
                        takara_data += "|";
                    }
                }

                for (int i = 0; i < ivtfg.Length; i++)//入手済みアイテム数に応じたFOR文の生成
                {
                    ivtfg_data += ivtfg[i].ToString();
                    ivtfg_data += "|";
                }
                
                // One loop fills both strings using shozihin.Length, so shozihin_soubi needs at
                // least that many entries. LoadData reads each array by its own length, so the
                // lengths must be equal for later fields such as stage to line up. All shozihin
                // values are written before all shozihin_soubi values.
                for (int i = 0; i < shozihin.Length; i++)
                {
                    shz_dt += shozihin[i].ToString();
                    shz_dt += "|";

                    soubi_dt += shozihin_soubi[i].ToString();
                    soubi_dt += "|";
                }

                option_new_gamedata = datano; //現在のセーブデータを上書きしますか の回答で代入

                if (saveok == true && device.IsConnected)
                {
                    IAsyncResult result = device.BeginOpenContainer("UNDEAD_SYNDROME_EP2", null, null);

                    result.AsyncWaitHandle.WaitOne();

                    StorageContainer container = device.EndOpenContainer(result);

                    result.AsyncWaitHandle.Close();

                    //セーブファイル名指定
                    string filename = "savedata_1";

                    // Values other than 0 to 3 keep the default name savedata_1.
                    if (datano == 0)
                    {
                        filename = "savedata_1";
                    }
                    if (datano == 1)
                    {
                        filename = "savedata_2";
                    }
                    if (datano == 2)
                    {
                        filename = "savedata_3";
                    }
                    if (datano == 3)
                    {
                        filename = "savedata_4";
                    }

                    //データが入っていたら破棄する
                    if (container.FileExists(filename))
                    {
                        container.DeleteFile(filename);
                    }

                    //新規にファイルを作る
                    Stream stream = container.OpenFile(filename, FileMode.OpenOrCreate);
                    // Field indexes: 0 to 2 are the position tenths and 3 the rotation tenths. 4
                    // to 18 hold lv, exp, hpmax, kimax, atk, def, luk, ijo, ijo2, money and the
                    // five body_set values. 19 and 20 are doku_time and curse_time, followed by
                    // the array segments, stage and the three sums. LoadData parses by these
                    // indexes.
                    BinaryWriter writer = new BinaryWriter(stream);

                    //必要な情報を文字列として保存する
                             writer.Write(model3DPos_X.ToString() + "|" +
                                          model3DPos_Y.ToString() + "|" +
                                          model3DPos_Z.ToString() + "|" +
                                          model3DRot_Y.ToString() + "|" +
                                          lv.ToString() + "|" +
                                          exp + "|" +
                                          hpmax.ToString() + "|" +
                                          kimax.ToString() + "|" +
                                          atk.ToString() + "|" +
                                          def.ToString() + "|" +
                                          luk.ToString() + "|" +
                                          ijo.ToString() + "|" +
                                          ijo2.ToString() + "|" +
                                          money.ToString() + "|" +
                                          body_set_head.ToString() + "|" +
                                          body_set_body1.ToString() + "|" +
                                          body_set_body2.ToString() + "|" +
                                          body_set_handR.ToString() + "|" +
                                          body_set_handL.ToString() + "|" +
                                          doku_time.ToString() + "|" +
                                          curse_time.ToString() + "|" +
                                          takara_data + 
                                          ivtfg_data + 
                                          shz_dt + 
                                          soubi_dt + 
                                          stage.ToString() + "|" +
                                          flags_goukei1.ToString() + "|" +
                                          flags_goukei2.ToString() + "|" +
                                          flags_goukei3.ToString()
                                          ); //保存する文字列

                    stream.Close();
                    container.Dispose();
                }

                // These run whether or not the file was written, so the slot summary shows the new
                // values either way.
                s_lv[datano] = lv;
                s_exp[datano] = exp;
                s_money[datano] = money;

                // Setting the flag makes SaveOption rewrite the options file now, carrying the new
                // slot summary and option_new_gamedata.
                option_changed = true;

                SaveOption();
            }

            /// <summary>
            /// Restores slot datano when storage is connected and the file exists; otherwise game
            /// state is left as it was. GameSaveRequested is cleared at the end in every case. A
            /// malformed or short file makes int.Parse or the array index throw partway through,
            /// after some fields have already been assigned.
            /// </summary>
            private void LoadData(int datano)
            {
                if (saveok && device.IsConnected)//このデータが接続されているか
                {
                    int load_mdx, load_mdy, load_mdz;

                    int flags_se_val = 0;
                    int flags_se_val_lv = 0;
                    int flags_se_val_mdz = 0;

                    IAsyncResult result = device.BeginOpenContainer("UNDEAD_SYNDROME_EP2", null, null);

                    result.AsyncWaitHandle.WaitOne();

                    StorageContainer container = device.EndOpenContainer(result);

                    result.AsyncWaitHandle.Close();

                    string filename = "savedata_1";

                    if (datano == 0)
                    {
                        filename = "savedata_1";
                    }
                    if (datano == 1)
                    {
                        filename = "savedata_2";
                    }
                    if (datano == 2)
                    {
                        filename = "savedata_3";
                    }
                    if (datano == 3)
                    {
                        filename = "savedata_4";
                    }

                    if (container.FileExists(filename))
                    {
                        Stream stream = container.OpenFile(filename, FileMode.Open);
                        BinaryReader reader = new BinaryReader(stream);

                        string data = reader.ReadString();

                        string[] values = data.Split('|');
                        load_mdx = int.Parse(values[0]);
                        load_mdy = int.Parse(values[1]);
                        load_mdz = int.Parse(values[2]);

                        int load_mdry = int.Parse(values[3]);

                        lv = int.Parse(values[4]);
                        exp = int.Parse(values[5]);
                        hpmax = int.Parse(values[6]);
                        // Current HP and KI are refilled to their loaded maximums.
                        hp = hpmax;
                        kimax = int.Parse(values[7]);
                        ki = kimax;
                        atk = int.Parse(values[8]);
                        def = int.Parse(values[9]);
                        luk = int.Parse(values[10]);
                        ijo = int.Parse(values[11]);
                        ijo2 = int.Parse(values[12]);
                        money = int.Parse(values[13]);
                        body_set_head = int.Parse(values[14]);
                        body_set_body1 = int.Parse(values[15]);
                        body_set_body2 = int.Parse(values[16]);
                        body_set_handR = int.Parse(values[17]);
                        body_set_handL = int.Parse(values[18]);
                        doku_time = float.Parse(values[19]);
                        curse_time = float.Parse(values[20]);

                        // i is the read cursor for the variable-length part. The array lengths
                        // come from the current arrays, so they must match the ones used when the
                        // file was written.
                        int i = 21;

                        //開封回数
                        for (int j = 0; j < takara_para.GetLength(0); j++)
                        {
                            for (int k = 0; k < takara_para.GetLength(1); k++)
                            {
                                takara_para[j, k] = int.Parse(values[i]);
                                i++;
                            }
                        }

                        //入手済みアイテム
                        for (int j = 0; j < ivtfg.Length; j++)
                        {
                            ivtfg[j] = int.Parse(values[i]);
                            i++;
                        }

                        //所持アイテム配列
                        for (int j = 0; j < shozihin.Length; j++)
                        {
                            shozihin[j] = int.Parse(values[i]);
                            i++;
                        }

                        //装備アイテム配列
                        for (int j = 0; j < shozihin_soubi.Length; j++)
                        {
                            shozihin_soubi[j] = int.Parse(values[i]);
                            i++;
                        }
                        // stage follows the four array segments, and the three stored sums come
                        // right after it.
                        stage = int.Parse(values[i]);
                        i++;

                        flags_se_val = 0;
                        flags_se_val_lv = 0;
                        flags_se_val_mdz = 0;


                        //不正なセーブロードのチェック　2021/12/29
                        //セーブ前、大きな数で現在最大HPや現在最大KI、経験値値更新できるバグ対策。

                        flags_se_val = int.Parse(values[i]); i++;
                        flags_se_val_lv = int.Parse(values[i]); i++;
                        flags_se_val_mdz = int.Parse(values[i]); i++;


                        // Because of the nesting, the reset runs only when all three sums differ
                        // from the recomputed ones; if any one matches, every loaded value is
                        // kept. The sums use load_mdx, load_mdy and load_mdz from the file, the
                        // same tenths SaveData added up.
                        if (flags_se_val != hpmax + kimax + exp + def + luk + body_set_handL) //body_set_handL追加 2023/05/02
                        {
                            if (flags_se_val_lv != lv + lv + atk + money + load_mdx + body_set_head + body_set_body1) //body_set_head & body_set_body1 追加 2023/05/02
                            {
                                if (flags_se_val_mdz != hpmax + lv + atk + def + luk + load_mdy + load_mdz + body_set_body2 + body_set_handR) //body_set_body2 & body_set_handR 追加 2023/05/02
                                {
                                   //テスト 初期値に戻す
                                    hpmax = 1;
                                    hp = hpmax;

                                    kimax = 1;
                                    ki = kimax;

                                    //フラグ値がセーブ前のフラグ値と異なる場合はお金・経験値をリセット
                                    money = 0;
                                    exp = 0;

                                    atk = 0;
                                    def = 0;
                                    luk = 0;
                                }
                            }
                        }
                        //不正ロード対策終わり

                        //アイテム装備効果(リセット→再反映)
                        ItemSPAbilities();

                        //モデル座標変更　ここに書くとロードに成功した時のみ設定変更
                        model_pos = new Vector3(load_mdx * 0.1f, load_mdy * 0.1f, load_mdz * 0.1f);


                        // The stream is opened and closed only on this path; a missing file opens
                        // nothing.
                        stream.Close();
                    }
                    // The container is disposed whether or not the slot file existed.
                    container.Dispose();
                }
                // Cleared on every path, including no connected device and a missing file.
                GameSaveRequested = false;
            }

            /// <summary>
            /// Draws a two-band window from menu_back: a 190-pixel left cap, width + 1 tiles of 130
            /// pixels from source x 32, and a 36-pixel right cap. The top band is 70 pixels tall
            /// and the bottom band 36. The right caps use s after the loop, which equals width + 1,
            /// so width 2 gives 190 + 3×130 + 36 = 616 pixels wide and 106 tall.
            /// </summary>
            private void MsgWindow(float sx, float sy, int width)
            {
                float s;
                spriteBatch.Draw(menu_back, new Vector2(0 + sx, 0 + sy), new Rectangle(0, 0, 190, 70), Color.White);//左上

                for (s = 0; s < width + 1; s++)
                {
                    spriteBatch.Draw(menu_back, new Vector2(190 + sx + s * 130.0f, 0 + sy), new Rectangle(32, 0, 130, 70), Color.White);
                }

                spriteBatch.Draw(menu_back, new Vector2(190 + sx + s * 130.0f, 0 + sy), new Rectangle(190, 0, 36, 70), Color.White);//右上

                spriteBatch.Draw(menu_back, new Vector2(0 + sx, 70 + sy), new Rectangle(0, 146, 190, 36), Color.White);//左下

                for (s = 0; s < width + 1; s++)
                {
                    spriteBatch.Draw(menu_back, new Vector2(190 + sx + s * 130.0f, 70 + sy), new Rectangle(32, 146, 130, 36), Color.White);
                }

                spriteBatch.Draw(menu_back, new Vector2(190 + sx + s * 130.0f, 70 + sy), new Rectangle(190, 146, 36, 36), Color.White);//右下

            }

            /// <summary>
            /// Taller variant with a 150-pixel top band, then height middle rows of 50 pixels, then
            /// a 150-pixel bottom band; the rows and the bottom band both come from source y 30. i
            /// holds the offset of the last middle row, so for height 3 the rows sit at 150, 200
            /// and 250 and the bottom band at 300, 450 pixels in all. For height 0 the bottom band
            /// starts at 200.
            /// </summary>
            private void MsgWindow(float sx, float sy, int width, int height)
            {
                float s;
                int i = 0;

                spriteBatch.Draw(menu_back, new Vector2(0 + sx, 0 + sy), new Rectangle(0, 0, 190, 150), Color.White);//左上

                for (s = 0; s < width + 1; s++)
                {
                    spriteBatch.Draw(menu_back, new Vector2(190 + sx + s * 130.0f, 0 + sy), new Rectangle(32, 0, 130, 150), Color.White);
                }

                spriteBatch.Draw(menu_back, new Vector2(190 + sx + s * 130.0f, 0 + sy), new Rectangle(190, 0, 36, 150), Color.White);//右上

                for (int h = 0; h < height; h++)
                {

                    spriteBatch.Draw(menu_back, new Vector2(0 + sx, 150 + sy + h * 50), new Rectangle(0, 30, 190, 50), Color.White);//左下

                    for (s = 0; s < width + 1; s++)
                    {
                        spriteBatch.Draw(menu_back, new Vector2(190 + sx + s * 130.0f, 150 + sy + h * 50), new Rectangle(32, 30, 130, 50), Color.White);
                    }

                    spriteBatch.Draw(menu_back, new Vector2(190 + sx + s * 130.0f, 150 + sy + h * 50), new Rectangle(190, 30, 36, 50), Color.White);//右下

                    i = h * 50;
                }

                spriteBatch.Draw(menu_back, new Vector2(0 + sx, 200 + sy + i), new Rectangle(0, 30, 190, 150), Color.White);//左下

                for (s = 0; s < width + 1; s++)
                {
                    spriteBatch.Draw(menu_back, new Vector2(190 + sx + s * 130.0f, 200 + sy + i), new Rectangle(32, 30, 130, 150), Color.White);
                }

                spriteBatch.Draw(menu_back, new Vector2(190 + sx + s * 130.0f, 200 + sy + i), new Rectangle(190, 30, 36, 150), Color.White);//右下

            }

            //ステータス用
            private void NumDrawRed(int numx, int numy, int num, int seiretsu)
            {
                // Draws num right to left in 22×42 glyphs from row y 45 of ascii, with digit d at
                // source x d×22. k ends as the digit count minus 1, so 345 gives 2. With seiretsu
                // > 0, k is capped at seiretsu and the last digit lands at numx + seiretsu×22,
                // right-aligning the number. For example, 345 with seiretsu 4 puts 5, 4 and 3 at
                // +88, +66 and +44, while seiretsu 1 draws only 45. With seiretsu 0 the number
                // simply starts at numx.
                int i;
                int k = 0;
                int j = 10;

                for (; num >= j; j *= 10)
                {
                    k++;
                }

                if (seiretsu > 0)
                {
                    if (seiretsu < k)
                    {
                        k = seiretsu;
                    }

                }
                
                numx += k * 22;

                if (seiretsu > 0)
                {
                    numx += (seiretsu - k) * 22;
                }

                for (i = 0; i <= k; i++)
                {
                    spriteBatch.Draw(ascii, new Vector2(numx, numy), new Rectangle(num % 10 * 22, 45, 22, 42), Color.White);
                    numx -= 22;
                    num /= 10;
                }
            }

        //アイテム説明用の赤い数字　2021/12/13
        private void NumDrawWeakness(int numx, int numy, int num, int seiretsu)
        {
            // Same layout as NumDrawRed at double size: 44×84 glyphs from row y 320 with a
            // 44-pixel step, so 345 with seiretsu 4 draws 5, 4 and 3 at +176, +132 and +88.
            int i;
            int k = 0;
            int j = 10;

            for (; num >= j; j *= 10)
            {
                k++;
            }

            if (seiretsu > 0)
            {
                if (seiretsu < k)
                {
                    k = seiretsu;
                }

            }

            numx += k * 44;//22 → 44　ちょっと横幅広くしたいから

            if (seiretsu > 0)
            {
                numx += (seiretsu - k) * 44;
            }

            for (i = 0; i <= k; i++)
            {
                spriteBatch.Draw(ascii, new Vector2(numx, numy), new Rectangle(num % 10 * 44, 320, 44, 84), Color.White);//赤い弱点数字用の配色
                numx -= 44;
                num /= 10;
            }
        }

    }
}
