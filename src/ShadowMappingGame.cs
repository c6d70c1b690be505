/*
 * Declares the per-instance state of an XNA Game subclass: fixed window and shadow-map sizes,
 * references to loaded content such as models, textures, effects, fonts and sound effects, and
 * many scalar flags, timers, counters and arrays. Because the class is partial, every field here
 * is visible to every part of ShadowMappingGame, and the values persist from one frame to the
 * next. Arrays given a size in their declaration exist from construction. Arrays and references
 * declared without an initializer are null until assigned. Several groups of arrays share a
 * length, so one index picks matching entries across a group.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.IO.IsolatedStorage;
using SkinnedModel;
using BloomPostprocess;
using Microsoft.Xna.Framework.Audio;
using Particles3DSample;
#endregion

namespace ShadowMapping
{
    public partial class ShadowMappingGame : Microsoft.Xna.Framework.Game

    {

        //影マッピングに必要なステータス
        private const int shadowMapWidthHeight = 4096;

        ///////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////
        //ウィンドウサイズ
        private const int windowWidth = 1280;
        /// <summary>
        /// The window is 1280 by 720, so an aspect ratio taken from these two constants is 1280 /
        /// 720 = 1.777..., which is 16:9. The shadow-map size above is a separate square of 4096 by
        /// 4096 (16,777,216 texels) and does not follow the window size.
        /// </summary>
        private const int windowHeight = 720;
        ///////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////

        //ゲーム開始フラグ
        bool gamekaishi_ok = false;
        //ブルーム処理の準備
        BloomComponent bloom;
        //ブルーム処理の強度や照度のすきま値を変更する
        int bloomSettingsIndex = 0;
        //ダッシュF
        bool dash = false;
        //セーブできないF
        bool CANTSAVE;

        Effect customEffect;

        /// <summary>
        /// In XNA the GraphicsDeviceManager has to be created while the Game is being constructed,
        /// before Initialize runs. A Game that gets one later has no graphics device to work with.
        /// </summary>
        GraphicsDeviceManager graphics;

        bool fureta_exit = false;


        //スプライトの描写の準備
        SpriteBatch spriteBatch;
        //メッセージウィンドウ用文字想定
        string main_msg;
        string main_msg2;
        //始まって３秒間で消すアレ
        float main_msg_time;
        //前回の文字の長さ
        float old_main_msgLen;
        float old_main_msgLen2;
        //人間型メッセージ窓だす
        bool man_msg;
        //エンディング用フラグ
        bool ending_fg = false;
        //どんだけ実際の秒数を遅らせるか
        float realtoNM = 7.0f;
        //ほかの光源も作る？
        bool orther_light = false;
        //他の光源の位置
        Vector3 orther_light_pos;
        //LINE用　点
        Texture2D linePoint;
        //LINEの置き場所
        Rectangle lineDrawArea;
        //LINEのサイズ
        Rectangle lineSrcArea;
        //Lineの開始点
        Vector2 lineCenter;
        //左右反転とかする
        SpriteEffects lineSpEffect;
        //骨格たぬきでアニメによる骨のゆがみ
        Matrix[] boneTransforms;
        //敵のアニメの姿勢を記録する
        Matrix[] teki_boneTransforms = new Matrix[8];
        //骨格たぬきモデルへの参照
        SkinningData skinningData;
        // for Skinned PPModel ここから

        //スキン付きシェーダーへの参照 
        Effect test_effect;
        //スクロールバー
        Texture2D sprite;
        //文字いっぱい
        Texture2D ascii;
        //立ち絵
        Texture2D body_set;
        //しましま線
        Texture2D yoko_line;
        //メニューの背景
        Texture2D menu_back;
        Texture2D menu_back2;
        Texture2D menu_back3;
        Texture2D title;
        Texture2D keys;
        Texture2D howtoplay;
        //タイトル画面の背景時間
        TimeSpan titleBackUpdateTime;
        float titleBacktime;
        //どっかだなんそく用
        float g_sagyo;
        float g_sagyo2;
        float g_sagyo3;
        float g_sagyo4;
        //どっか
        Vector3 g_sagyovec;
        //オープニングのモデル移動
        bool opning_demo_modelfg;
        int teki_total;
        /// <summary>
        /// noencount is indexed by stage, so it holds one entry for each stage 0 to 28.
        /// </summary>
        float[] noencount = new float[29];
        Vector3 tsukamareta_teki_pos;
        Vector3 tsukamareta_teki_muki;
        int tsukamareta_LR;
        //足音
        float ashioto;
        float hp_kaifuku;


        Model[] giseisya;
        Model qsys_msg1;
        Model qsys_msg2;
        Model qsys_msg3;
        Model qsys_msg2_hide;
        Model qsys_msg3_hide;
        Model qsys_msg_r;
        Model ending_msg_0;
        Model ending_msg_1;
        Model ending_msg_2;
        Model ending_msg_here;
        //ぱずる用Aのリング位置（画面表示する）
        Vector3[] pzl_A_pos = new Vector3[3];
        /// <summary>
        /// pzl_A_pos, pzl_A_time and pzl_A_nextY each hold 3 entries, so an index from 0 to 2
        /// selects matching entries in all three. Index 3 throws IndexOutOfRangeException.
        /// </summary>
        float[] pzl_A_time = new float[3];
        float[] pzl_A_nextY = new float[3];

        /// <summary>
        /// shootsmokeparticlesconc_time and shootsmokeparticlesconc_pos are both 20 long, so an
        /// entry's time and position sit at the same index, 0 to 19.
        /// </summary>
        float[] shootsmokeparticlesconc_time = new float[20];
        Vector3[] shootsmokeparticlesconc_pos = new Vector3[20];

        /// <summary>
        /// lightcylinder_pos and lightcylinder_time are parallel 20-entry arrays.
        /// pzl_b_lightcylinder_pos and pzl_b_lightcylinder_time are a single pair held outside
        /// them, so a loop over the arrays does not reach that pair.
        /// </summary>
        Vector3[] lightcylinder_pos = new Vector3[20];
        float[] lightcylinder_time = new float[20];
        Vector3 pzl_b_lightcylinder_pos;
        float pzl_b_lightcylinder_time;

        Model pzl_B_red;
        Model pzl_B_green;
        Model pzl_B_blue;
        float pzl_B_time;
        bool pzl_B_end;
        int pzl_B_getcolor;
        int pzl_B_ger_panel;

        Model lightcylinder;


        //ぱずる用Dボーナスリング
        Vector3[] pzl_D_pos = new Vector3[9];
        /// <summary>
        /// pzl_D_time and pzl_D_return match pzl_D_pos at 9 entries each, indices 0 to 8. The bools
        /// start false and the floats start at 0.
        /// </summary>
        float[] pzl_D_time = new float[9];
        bool[] pzl_D_return = new bool[9];

        //エンディングのメッセージで〜す用
        bool RT_press;
        float Ki_X_time;
        //ゲームオーバー用修正
        float gameover_time;
        //オープニングのデモに使用する
        float opening_demo;
        //半陽子がビッグバンに使われた
        float hanyou_rot;
        /// <summary>
        /// hanyou_zoroone and hanyou_zoroone_hi each sit beside a bool of similar name,
        /// hanyou_zeroone_onezero and hanyou_zeroone_onezero_hi. The floats start at 0 and the
        /// bools start false.
        /// </summary>
        float hanyou_zoroone;
        bool hanyou_zeroone_onezero;
        float hanyou_zoroone_hi;
        bool hanyou_zeroone_onezero_hi;
        //ゾーン全部止めて、Gパッ取るヤツ差し込んだ用
        float ALL_STOP;
        //ｾｰﾌﾞ、ﾛｰﾄﾞが終わったら次に行く様に猶予時間を作る
        float saving_time;
        float loading_time;
        float gamestart_time;
        //カードキー
        int KI_nokori;

        //スプライトのフォントの準備
        SpriteFont font;
        SpriteFont font2;
        //プレイヤー初期化_for skinning
        ShadowMappingGame.Player player;
        //BGM
        int bgm_no;
        //BGMガガガがｰと鳴らない対策
        bool bgmon;
        float wait;

        //自動攻撃用Button
        bool jump_fg;
        float jump_time;
        //注視攻撃
        bool jump_rakka_fg;
        bool jump_press;
        //注視用
        float se_dame_play_time;
        //戻りのアニメーション用修正
        float return_AIM_anim;
        //ゲームの保存と読み込みのお時間
        bool save_able = false;
        int save_screen = 0;
        /// <summary>
        /// s_lv, s_exp and s_money each hold 4 entries, one per save slot, and must be read and
        /// written at the same index.
        /// </summary>
        int[] s_lv = new int[4];
        int[] s_exp = new int[4];
        int[] s_money = new int[4];
        /// <summary>
        /// GameSaveRequested and saveok start false. path is a string, so it is null until
        /// assigned.
        /// </summary>
        bool GameSaveRequested = false;
        bool storege_select;
        string path;
        /// <summary>
        /// An IAsyncResult lets its IsCompleted be polled each frame without blocking. This field
        /// stays null until an asynchronous call's result is stored in it.
        /// </summary>
        IAsyncResult result;
        /// <summary>
        /// StorageDevice is a reference type, so device is null until a device is assigned to it.
        /// </summary>
        Microsoft.Xna.Framework.Storage.StorageDevice device;
        bool saveok;
        //たぬきのアニメ修正
        float mada_dame_time;
        float mada_dame_time2;
        /// <summary>
        /// The effect groups have different lengths. The bossshot_effect pair holds 5, the
        /// ring_effect pair holds 32, and the four storm arrays hold 20. Each group is indexed only
        /// within its own bound: ring index 31 is valid, but bossshot index 5 is not.
        /// </summary>
        float[] bossshot_effect_time = new float[5];
        float[] ring_effect_time = new float[32];
        Vector3[] bossshot_effect_pos = new Vector3[5];
        Vector3[] ring_effect_pos = new Vector3[32];
        Vector3[] storm_pos = new Vector3[20];
        float[] storm_size = new float[20];
        float[] storm_life = new float[20];
        bool[] storm_show = new bool[20];
        //パーティクルを噴射
        private ParticleSystem explosionParticles;
        /// <summary>
        /// Each ParticleSystem reference is null until assigned.
        /// </summary>
        private ParticleSystem explosionSmokeParticles;
        private ParticleSystem projectileTrailParticles;
        private ParticleSystem smokePlumeParticles;
        private ParticleSystem smokePlume2Particles;
        private ParticleSystem shootsmokeParticles;
        private ParticleSystem shootsmoke2Particles;
        private ParticleSystem fireParticles;
        /// <summary>
        /// projectiles has no list yet, so Add or foreach on it throws NullReferenceException until
        /// a List&lt;Projectile&gt; is created.
        /// </summary>
        private List<Projectile> projectiles;
        /// <summary>
        /// timeToNextProjectile starts at TimeSpan.Zero rather than at a positive interval. A
        /// countdown checked against zero is therefore already due on its first check.
        /// </summary>
        private TimeSpan timeToNextProjectile = TimeSpan.Zero;
        /// <summary>
        /// One Random created with the field gives one continuing sequence. On .NET Framework, new
        /// Random objects made in quick succession are seeded from the clock and can repeat the
        /// same sequence.
        /// </summary>
        private Random random = new Random();
        //インベントリ実装用
        float typeofinplant_time;
        /// <summary>
        /// noencount, takara_para, takara_pos, takara_angle and takara_item all have 29 rows. A
        /// stage value can index them directly only while it stays within 0 to 28.
        /// </summary>
        int stage;//今いるフィールド番号
        /// <summary>
        /// ivtfg has 99 entries, indices 0 to 98, and all start at 0. An index of 99 or more falls
        /// outside it.
        /// </summary>
        int[] ivtfg = new int[99];//アイテム購入可否フラグ
        //倉庫保管可否フラグ
        float ivt_time;
        //HPかKI回復可否かフラグ
        bool bed_ivt;
        bool syototsu_shita;
        float syototsu_shita_time;
        //アイムに切り替えタイミングが迷子だよ
        bool AIM_kirikae;
        bool AIM_mode;
        bool AIM_sound;
        /// <summary>
        /// The option_ and save_option fields are plain ints starting at 0. Their declarations
        /// enforce no range.
        /// </summary>
        int option_y_change;
        int option_x_change;
        int option_rs_sensitivity;
        int option_vol;
        int option_bgm_vol;
        int option_language;
        int option_config;
        int option_new_gamedata;
        int save_option;
        int save_option2;
        int save_option3;
        int save_option4;
        int save_option5;
        int save_option6;
        bool option_changed;
        bool option_quit;
        //カメラの情報を受け取る変数
        Vector3 cameraPosition;
        Vector3 cameraForward;
        Vector3 cameraRight;
        Vector3 flatFront;
        //カメラの位置を地表から少し持ち上げて敵キャラとぶつけない処理
        float camera_dis;
        float camera_dis_time;
        int camera_dis_ls;
        /// <summary>
        /// cameraFrustum is null until a BoundingFrustum is built. A BoundingFrustum keeps its own
        /// copy of the Matrix it was given, so it does not follow later changes to a view or
        /// projection matrix unless its Matrix is set again.
        /// </summary>
        BoundingFrustum cameraFrustum;
        Texture2D maker_logo;
        float fog_smooke;
        /// <summary>
        /// The teki_ arrays from here on are declared without a size, so each is null until
        /// allocated. Nothing in the declarations ties their lengths together. Reading teki_pos[i]
        /// alongside teki_life[i] works only if both were allocated long enough for i.
        /// </summary>
        Model[] teki_model;
        int[] stage_teki;
        Vector3[] teki_pos;
        float[] teki_posYbk;
        Vector3[] teki_muki;
        int[] teki_moveptn;
        Vector3[] teki_shoot_muki;
        bool[] teki_show;
        int[] teki_life;
        int[] teki_lifemax;
        int[] teki_exp;
        int[] teki_gold;
        int[] teki_item;
        int[] teki_atk;
        int[] teki_def;
        int[] teki_no;
        float[] teki_Y_rot;
        int[] teki_tamastock;
        bool[] teki_shoot;
        float[] teki_shoot_waittime;
        float[] teki_shoot_waittimemax;
        float[] teki_nowmoving;
        int[] teki_kinshi_moveptn;
        float[] teki_kinshi_time;
        //敵弾による怯み
        float[] teki_damage;
        bool[] teki_tsukamu;
        float[] teki_tsukamu_time;
        float[] teki_rotate;
        float[] teki_gravity;
        Vector3[] teki_Right;
        float[] teki_speed;
        int[] teki_modelno;
        int[] teki_movetype;//敵の歩き方
        int[] teki_ijoatk;
        int[] teki_ijoatk2;
        float[] teki_shitai_time;
        int[] teki_shitai_gold;
        int[] teki_shitai_item;
        float[] teki_taoreru_time;
        float[] teki_atk_start;
        float[] teki_shoot_start;
        Vector3[] teki_weakness;//弱点オフセット
        int[] teki_weakness_bone_index;//弱点ボーン
        bool[] teki_kabe;
        int[] teki_getexe_maxlv;//敵をやっつけたときにどれだけ経験値を得られるか
        /// <summary>
        /// boss_life is the one enemy-related int array here with a fixed size, so it exists from
        /// construction with every entry at 0.
        /// </summary>
        int[] boss_life = new int[10];//最大通常5個ボスは10個に限る
        int countershot_weakness;//弱点付近にしょっとするとカウンタじゃー
        int countershot_count;//１マガジンの最大カウントを行う
        float countershot_time;//カウンターが発動して攻撃力ＵＰする時間
        float boss_jump;//ボスがジャンプしたらのぶんきてるずバク
        float encount_timer;
        int encount_count;
        /// <summary>
        /// hp_show, hp_point, hp_pos, hp_who and hp_life are also unsized and null until allocated.
        /// Like the teki_ arrays, they line up by index only if each is allocated long enough.
        /// </summary>
        bool[] hp_show;
        float[] hp_point;
        Vector2[] hp_pos;
        int[] hp_who;
        float[] hp_life;
        int shitai_fg;
        Vector3 shitai_screenpos;

        //ステータス計算ぺぺぺ
        int lv;
        /// <summary>
        /// All the status ints start at 0. Until hpmax and kimax are assigned, any integer ratio
        /// taken against them divides by zero. In C#, integer division by zero throws
        /// DivideByZeroException, while float division gives NaN or infinity.
        /// </summary>
        int hp;
        int exp;
        int hpmax;
        int ki;
        int kimax;
        int atk;
        int def;
        int luk;
        int ijo;
        int ijo2;
        int money;

        //移動速度ＵＰ
        float highspeed;
        bool over_limit_show;
        /// <summary>
        /// nextlv and old_para are unsized and null until allocated.
        /// </summary>
        int[] nextlv;
        int[] old_para;
        bool levelup;
        /// <summary>
        /// The soubi_item_ arrays come in two sets, plain and ending in b, each covering hp, ki,
        /// atk, def and luk. Both sets are null until allocated, and nothing here makes them the
        /// same length.
        /// </summary>
        int[] soubi_item;
        int[] soubi_kanou;
        int[] soubi_item_hp_plus;
        int[] soubi_item_ki_plus;
        int[] soubi_item_atk_plus;
        int[] soubi_item_def_plus;
        int[] soubi_item_luk_plus;
        int[] soubi_item_hp_plusb;
        int[] soubi_item_ki_plusb;
        int[] soubi_item_atk_plusb;
        int[] soubi_item_def_plusb;
        int[] soubi_item_luk_plusb;
        /// <summary>
        /// Each of the six anti_ and powerup ints has a _bui counterpart, twelve ints in all, each
        /// starting at 0.
        /// </summary>
        int anti_venom;
        int anti_paralysis;
        int anti_curse;
        int anti_sleep;
        int shot_powerup;
        int speedup;
        int anti_venom_bui;
        int anti_paralysis_bui;
        int anti_curse_bui;
        int anti_sleep_bui;
        int shot_powerup_bui;
        int speedup_bui;
        int soubi_kanou_head;
        int soubi_kanou_body;
        int soubi_kanou_handR;
        int soubi_kanou_handL;
        /// <summary>
        /// hpmax_before through luk_before are five ints named after hpmax, kimax, atk, def and
        /// luk. As value types, they keep whatever was last stored in them and do not follow later
        /// changes to those fields.
        /// </summary>
        int hpmax_before;
        int kimax_before;
        int atk_before;
        int def_before;
        int luk_before;
        bool showbody;
        bool para_before_show;

        int body_set_head;
        int body_set_body1;
        int body_set_body2;
        int body_set_handR;
        int body_set_handL;
        bool tsukamareta;

        //ズーム機能のきりかえ用
        float ki_timer;

        int ijo_start;

        int ijo2_start;

        float ijo_start_timer;
        Vector3 ijo_start_pos;
        //インベントリのゆびゆび君
        int yubi_ichi;
        //クイックメニューの選択先
        //０＝いどうしない
        //１装備
        //２インベント
        //３セーブ
        int sel_imp;
        //レンタルルーム
        Vector2 bed_near;
        /// <summary>
        /// bed_near and bed_far start as Vector2.Zero.
        /// </summary>
        Vector2 bed_far;
        //購入アイテムとフラグの数をきめる。
        int[] shozihin;
        /// <summary>
        /// shozihin, shozihin_soubi and shohin are unsized and null until allocated.
        /// </summary>
        int[] shozihin_soubi;
        int[] shohin;
        Vector3 shonin_pos;
        bool shonin_talkable;

        int quantity;//1こ買うとき

        int over_limit;
        //アイテムリストの個数をいれる
        int yubi_y;
        int yubi_y_sub;

        int itemlist_start;
        int itemlist_end;

        int item_effect;
        //Option画面の指ゆびのカーソル位置
        int option_yubi_y;
        //Title画面の指の位置
        int title_yubi_y;
        //ダメージ、腹減り起動用
        float dmgtime;

        //効果音
        SoundEffect se_msd;
        SoundEffect se_updown;
        SoundEffect se_ok;
        SoundEffect se_cansel;
        SoundEffect se_teki_shot;
        SoundEffect se_shot;
        SoundEffect se_shot_dmg;
        SoundEffect se_msg_a;
        SoundEffect se_msg_b;
        SoundEffect se_dame;
        SoundEffect se_doku;
        SoundEffect se_plugin;
        SoundEffect se_protect;
        SoundEffect se_menu;
        SoundEffect se_start;
        SoundEffect se_kaifuku;
        SoundEffect se_exit;
        SoundEffect se_ijo;
        SoundEffect se_item_used;
        SoundEffect se_ki_zero;
        SoundEffect se_levelup;
        SoundEffect se_exit1;
        SoundEffect se_exit2;
        SoundEffect se_exit3;
        SoundEffect se_exit1b;
        SoundEffect se_exit2b;
        SoundEffect se_exit3b;
        SoundEffect se_hazusu;
        SoundEffect se_item_get;
        SoundEffect se_suteru;
        SoundEffect se_x_change;
        SoundEffect se_aim;
        SoundEffect se_teki_dmg;
        SoundEffect se_teki_taosu;
        SoundEffect se_teki_taosu2;
        SoundEffect se_dmg;
        SoundEffect se_ivt1;
        SoundEffect se_kabe;
        SoundEffect se_shoping;
        SoundEffect se_korobu;
        //パズルの効果音
        SoundEffect se_pzl_a_outup;
        SoundEffect se_pzl_a_set;
        SoundEffect se_pzl_b_timeout;
        SoundEffect se_pzl_b_start;
        SoundEffect se_pzl_b_set;
        //効果音ｘ05-23もろもろ
        SoundEffect se_ufo;
        SoundEffect se_highspeed_end;
        SoundEffect se_weakness_hit;
        SoundEffect se_ashioto;
        float se_kabe_time;
        // for Skinned PPModel ここまで

        // キーコンフィグ　ここから
        GamePadState gpState;
        bool keyctrl = false;
        /// <summary>
        /// A KeyboardState made with new has no keys down. IsKeyDown on keyState therefore returns
        /// false for every key until a state from Keyboard.GetState is stored.
        /// </summary>
        KeyboardState keyState = new KeyboardState();
        /// <summary>
        /// Keys is an enum whose zero value is Keys.None, so each binding from keyW to keyBack
        /// reads as Keys.None until assigned.
        /// </summary>
        Keys keyW;
        Keys keyS;
        Keys keyA;
        Keys keyD;
        Keys keyLB;
        Keys keyRB;
        Keys keyOk;
        Keys keyCancel;
        Keys keyKI;
        Keys keyJump;
        Keys keyStart;
        Keys keyBack;
        //デフォの場合はそのまま、キーコンの時はキーコン画面に差し替える
        bool keyconfig;
        bool keyconfig_return;
        /// <summary>
        /// selkeys and selkeysOLD both hold 19 entries, one per CheckKeys index 0..18, so one can
        /// be copied into the other element by element without a bounds mismatch.
        /// </summary>
        bool[] selkeys = new bool[19];
        bool[] selkeysOLD = new bool[19];
        int keyconfig_yazi;
        float mousepointer_warning;
        /// <summary>
        /// A default MouseState has every button Released and its position at (0, 0).
        /// </summary>
        MouseState mouseState;
        /// <summary>
        /// mouse_pos and mouse_posOLD both start at Vector2.Zero, so their difference is zero until
        /// one of them is updated.
        /// </summary>
        Vector2 mouse_pos;
        Vector2 mouse_posOLD;
        float mouse_time;
        // キーコンフィグ　ここまで

        // border ここから
        //パドコネ、キーボコネ

        int ActiveGP;
        /// <summary>
        /// paused and pausedForGuide start false, and pausetime starts at 0.
        /// </summary>
        bool paused;
        bool pausedForGuide;
        float pausetime;
        // border ここまで

        float maker_logo_life;
        bool maker_logo_se;


        // 以下モデル系

        // シーンに表示される3Dモデル
        Matrix viewMatrix;
        /// <summary>
        /// A default Matrix is all zeros, not Matrix.Identity. A zero matrix maps every point to
        /// the origin, so viewMatrix and projectionMatrix need real values before use. The same
        /// holds for world, view, projection, projection_sub and lightViewProjection further down.
        /// </summary>
        Matrix projectionMatrix;
        /// <summary>
        /// models and modelAbsoluteBoneTransforms are null until allocated.
        /// modelAbsoluteBoneTransforms is jagged, one Matrix[] per model, so each inner array can
        /// match its own model. Model.CopyAbsoluteBoneTransformsTo needs an array at least
        /// Bones.Count long.
        /// </summary>
        Model[] models;
        // 各モデルの姿勢
        Matrix[][] modelAbsoluteBoneTransforms;
        // 各モデルのワールド変換
        Matrix[] modelWorldTransforms;


        string pickedModelName;

        // 選択したサーフェス
        VertexPositionColor[] pickedTriangle;
        // ラインを描く
        BasicEffect lineEffect;

        //めっしゅ変型中
        bool handylight_on;
        bool testmode1;
        Vector3 testmode1_vec;
        Vector3 testmode1_vecb;
        Vector3 testmode1_vecc;
        Vector3 testmode1_vecd;
        Vector3 testmode1_vece;
        Vector3 testmode1_vecf;
        Vector3 testmode1_vecg;
        Vector3 testmode1_vech;
        Vector3 testmode1_veci;
        Vector3 testmode1_vecj;
        //ハンミョン用
        float onoff_timer;
        bool onoff;
        float onoff_hi_timer;
        bool onoff_hi;
        float hanyo360;

        //メイン画面か地図画面かを処理する
        bool main_screen;

        int sub_screen;
        int title_screen;
        int shop_screen;

        float clear_screen;
        float waittime;

        //ふぃーるど脱出関係変数
        Model[] map_exit;
        /// <summary>
        /// map_exit, map_exit_pos, map_exit_startposno, map_exit_startstage, map_startpos,
        /// map_exit_se and map_exit_door are unsized and null until allocated.
        /// </summary>
        Vector3[] map_exit_pos;
        bool map_exit_show;
        float map_exit_time;
        float openeyes_time;

        int[] map_exit_startposno;
        int[] map_exit_startstage;
        Vector3[] map_startpos;
        int[] map_exit_se;
        bool map_notesc;
        Vector3 map_bed_standpos;
        Vector3 map_bed_standrot;
        //行き止まりＳＥ
        int after_exit_se;
        //たぬきが一つ前にいた番号を保存する
        int before_stage;
        int[] map_exit_door;
        int get_exit;
        //扉開いた時
        bool open_wait;
        //使ったカード情報
        int msg_usedkey;
        float msg_usedkey_timer;
        //地図を開けたか否か
        bool ki_stock_show;

        //フェードイン
        Model fade;
        Model msg1;
        Model msg2;
        Model msg3;
        Model msg4;
        Model msg5;
        Model msg6;
        Model msg_sns; //Map2、Map10あたりの
        Model teki12face;
        Model test8;
        //文字後から出プリ
        Model msg_kabe_red;
        Model msg_minagoroshi;
        Model msg_degochi;
        //angkor2-007
        Model boss_rakugaki; //ボス落書きアルファ
        Model boss_rakugaki_sumi; //ボス落書き墨
        Model kabe_red;
        Model kabe_red0;
        Model box_demo_alpha;//開始地点の光
        Model box_demo_bed;
        Model chimamire_hand; //ちまみれの手のひら
        Model kekkon;
        //8月23日制バージン１関連モデル（影なしで光らせたい）
        Model kanban;
        /// <summary>
        /// fadein starts at 0 and fadein_f starts false.
        /// </summary>
        float fadein; //フェードイン用
        bool fadein_f; //敵の起動を遅らせる
        Model boss_effect;
        /// <summary>
        /// boss_effect_rot and boss_effect_scale have 20 entries each, all starting at 0.
        /// Matrix.CreateScale(0) collapses everything to a single point, so a scale entry needs a
        /// nonzero value to give visible size.
        /// </summary>
        float[] boss_effect_rot = new float[20];
        float[] boss_effect_scale = new float[20];
        Model hocho;
        Model hocho2;
        Model ufo_core;
        Model ufo_core_alpha;
        Model ufo_body;
        Model ufo_parts;
        Model effect_ki_rcv;   //回復モデル影なしなも
        Model storm;

        // 光の向き、光源の位置
        Vector3 lightDir;
        /// <summary>
        /// lightDir and lightPosition start as Vector3.Zero. A zero vector has length 0 and cannot
        /// be normalized into a direction. Matrix.CreateLookAt also needs its eye and target to
        /// differ.
        /// </summary>
        Vector3 lightPosition;

        Model gridModel;

        Model boxModel;


        Model shadowonly; //影モデル透明

        Model black_sphere; //ブラックホール用黒モデル球体

        Model testModel;
        Model sora1;

        // 宝箱モデル
        Model takara_open;
        Model takara_close;




        //0＝場所ではなくレア(例ノーマルが1ハイパーが2の様に0以外を指定)
        int[,] takara_para = new int[29, 3];
        //さらに製作者キャラの座標の定義
        Vector3[,] takara_pos = new Vector3[29, 3];
        //推宝物箱の回転する値
        float[,] takara_angle = new float[29, 3];
        /// <summary>
        /// One row per stage 0 to 28 and one column per chest, the same shape as takara_para,
        /// takara_pos and takara_angle, so a loop bound taken from one of them covers this one.
        /// </summary>
        int[,] takara_item = new int[29, 3];

        //boolで開封を管理(0開封可非表示、1開封可開封済み、2表示不可非表示)
        int takara_openable;

        //右下から表示するメッセージ窓用
        Vector2 screen_msg_pos;
        //ダメージ音をＭＩＸ
        float dame_msg_timer;
        float dame_msg_timer2;
        int get_item;
        float get_item_timer;
        int get_gold;
        float get_gold_timer;

        // ここからアニメーションうごき用

        // 何といっても回転用行列しかできる事なし

        Matrix turnMatrix;

        // 現在表示中のモデル
        Model currentModel;


        // 骨格メソッドで必要
        // コンテンツによってモデルのアニメーションを制御する
        AnimationPlayer animationPlayer;
        //敵キャラのアニメプレイヤー配列
        AnimationPlayer[] teki_animationPlayer;
        AnimationClip[] teki_clip;
        AnimationClip[] teki_clip2;
        AnimationClip[] teki_clip3;
        AnimationClip[] teki_clip4;
        AnimationClip[] teki_clip5;
        AnimationClip[] teki_clip6;
        AnimationClip[] teki_clip7;
        AnimationClip[] teki_clip8;

        //マスターデーターを呼ぶやつ
        AnimationClip clip;
        //たぬきアニメ
        AnimationClip clip2;
        AnimationClip clip3;
        AnimationClip clip4;
        AnimationClip clip5;
        AnimationClip clip6;
        AnimationClip clip7;
        AnimationClip clip8;
        AnimationClip clip9;
        AnimationClip clip10;
        AnimationClip clip11;
        AnimationClip clip12;
        AnimationClip clip13;
        AnimationClip clip14;
        AnimationClip clip15;
        AnimationClip clip16;
        AnimationClip clip17;
        AnimationClip clip18;
        AnimationClip clip19;
        AnimationClip clip20;
        AnimationClip clip21;
        AnimationClip clip22;
        AnimationClip clip23;
        AnimationClip clip24;
        AnimationClip clip25;
        AnimationClip clip26;

        int anim_ptn;
        float stopanim_time;
        int stopanim_ptn;

        Vector3 test_cross_pos;

        /////////////////////////////////////////回転とかの物の始動位置



        // 現在選択中の３Ｄモデル
        Vector3 testpos = new Vector3(0, 0, 0);//バーチャのカメラを適当に回します
        float model_Y_rot;
        Vector3 model_pos;//プレイヤー位置には3ぴプレイヤーに絡んでtests
        float model_gravity;


        // 発砲した弾の位置と動き
        Vector3[] tama_pos;
        /// <summary>
        /// The tama_ arrays are unsized and null until allocated. Their entries line up by index
        /// only if every array is allocated long enough.
        /// </summary>
        Vector3[] tama_muki;
        bool[] tama_show;
        float[] tama_life;
        int[] tama_type;
        Vector3[] tama_dis;
        bool[] tama_dis_check;
        //敵が発生した弾
        Vector3[] teki_tama_pos;
        /// <summary>
        /// The teki_tama_ arrays, including teki_tama_atk, teki_tama_ijoatk and teki_tama_ijoatk2
        /// below, are likewise null until allocated and only line up by index when all are long
        /// enough.
        /// </summary>
        Vector3[] teki_tama_muki;
        bool[] teki_tama_show;
        float[] teki_tama_life;
        Vector3[] teki_tama_dis;
        bool[] teki_tama_dis_check;
        //敵が発生した弾のステータス
        int[] teki_tama_atk;
        int[] teki_tama_ijoatk;
        int[] teki_tama_ijoatk2;
        //弱点付近の攻撃力半増し出力
        Vector3[] dmgscore_pos;
        /// <summary>
        /// dmgscore_pos, dmgscore_atk_pos, dmgscore_time, dmgscore and dmgscore_weakness_hit are
        /// unsized here, as are the get_exp_ and my_dmg_ arrays that follow.
        /// </summary>
        Vector3[] dmgscore_atk_pos;
        float[] dmgscore_time;
        int[] dmgscore;
        bool[] dmgscore_weakness_hit;
        //経験値を出力
        Vector3[] get_exp_pos;
        Vector3[] get_exp_atk_pos;
        float[] get_exp_time;
        int[] get_exp;
        //たぬきが受けたダメージを表示
        Vector3[] my_dmg_pos;
        float[] my_dmg_time;
        int[] my_dmg;
        //のどのくさみ→発作
        float doku_time;
        //毒　即死
        float mahi_time;
        //ねむい状態
        float sleep_time;
        //呪いによって弾が重い
        float curse_time;


        /// <summary>
        /// The explosion_ and smoke_ arrays are null until allocated. Each group of three lines up
        /// by index only when allocated with enough length.
        /// </summary>
        Vector3[] explosion_pos;
        bool[] explosion_show;
        float[] explosion_life;
        Vector3[] smoke_pos;
        bool[] smoke_show;
        float[] smoke_life;

        /// <summary>
        /// shoot_waittime and shoot_waittimeMax both start at 0.
        /// </summary>
        float shoot_waittime;
        float shoot_waittimeMax;
        // 弾の発砲用の変数
        bool debugtest;

        // マシンガン中の回転用の変数
        float turn;
        // 影用のもの

        RenderTarget2D shadowRenderTarget;

        // 各モデルに必要なワールド変換、ビュー変換、射影変換用の行列
        Matrix world;

        Matrix view;

        Matrix projection;

        Matrix projection_sub;

        /// <summary>
        /// XNA multiplies row vectors from the left, so a combined light matrix is formed as view *
        /// projection. Reversing the order gives a different matrix.
        /// </summary>
        Matrix lightViewProjection;
    }
}
