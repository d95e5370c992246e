/*
 * Runs a sniper game on a fixed 1280×720 screen that moves between Load, Splash, Title, Help,
 * Highscores, the MIROVIA cover carousel and Play, as chosen by State. Update reads pads and calls
 * one *_Nav method for the current State, and Draw calls the matching *_Draw method and then
 * FadeScreen. FadeScreen switches State to TargetState when the screen is fully black and runs
 * that state's Init method. In Play, Person_Move hit-tests the crosshair to set Scope.Target,
 * Play_Nav turns a trigger pull into a win or a loss, and Win_Init scores the shot. Check_Profile,
 * LoadData and SaveData move highscores and the Hardcore unlock between Score and an XML save
 * file, and Save_Game only starts a countdown that ends in SaveData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;

namespace Head_Shot_2
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Pending message box. Error_Call fills it and Error_Show, which runs at the start of
        /// every Update, opens and closes it. While Error.Show is set, Update skips all navigation.
        /// </summary>
        error Error = new error();
        /// <summary>
        /// Carousel state for the MIROVIA screen: the selected cover index, the slide and zoom
        /// timers, and the thumbnail slot width and scale that MIROVIA_Init sets.
        /// </summary>
        InputState MIROVIA = new InputState();
        /// <summary>
        /// Pad state read most recently by a *_Nav method. Play_Draw reads its left trigger too, so
        /// drawing uses the state from the last Update rather than reading the pad again.
        /// </summary>
        GamePadState Control;
        Texture2D[] image_covers = new Texture2D[18];
        /// <summary>
        /// State picks the screen to run and draw. TargetState holds the next screen until
        /// FadeScreen reaches full black. State starts at Load, so the first frames draw only
        /// LOADING.
        /// </summary>
        state State = state.Load, TargetState;
        SpriteFont Font, Font_Large;
        /// <summary>
        /// When false, Check_Profile returns at once, so no sign-in is asked for and no save file
        /// is touched.
        /// </summary>
        bool Uses_Data = true;
        /// <summary>
        /// DataLoaded and StorageDeviceSelected track LoadData's progress through device selection
        /// and file reading. Signed_In and Primary_Player_Name let Check_Profile notice when the
        /// profile changes. New_Highscore and Highscore_Entered drive name entry after a lost
        /// round.
        /// </summary>
        bool DataLoaded, StorageDeviceSelected = false, New_Highscore, Highscore_Entered, Signed_In;
        StorageDevice storagedevice;
        /// <summary>
        /// iasyncresult belongs to the storage device selector and SaveData reuses it.
        /// Keyboard_Result belongs to highscore name entry and is null whenever no name entry is
        /// pending.
        /// </summary>
        IAsyncResult iasyncresult, Keyboard_Result;
        FileStream filestream;
        StorageContainer container;
        /// <summary>
        /// File_Name names both the storage container and the "&lt;File_Name&gt;.sav" file inside
        /// it, so LoadData and SaveData must keep using the same value.
        /// </summary>
        string File_Name = "HS2_Save", Primary_Player_Name;
        /// <summary>
        /// Frames left on the save banner. Save_Game sets it to 120, and Update counts it down only
        /// on frames with no fade, message box or Guide. SaveData runs when the count reaches 1, so
        /// the write happens on the 120th counted frame. Title, Highscores and Play wait while it
        /// is non-zero.
        /// </summary>
        int SaveGameRequested;
        /// <summary>
        /// Staging copy of the save data. XmlSerializer reads into it and writes from it, and
        /// Load_Set and Save_Set copy values between it and the live fields.
        /// </summary>
        SaveGameData savegamedata = new SaveGameData();
        /// <summary>
        /// Layout of the save file for XmlSerializer, which writes its public fields as XML
        /// elements and needs the parameterless constructor to read them back.
        /// </summary>
        [Serializable]
        public class SaveGameData
        {
            public bool Hardcore_Unlocked;
            public int Most_Accurate_Shot;
            public string Most_Accurate_Name;
            /// <summary>
            /// Ten slots to match the game's Score array, because Save_Set and Load_Set copy by
            /// index up to Score.Length. Init_Game fills the slots with objects before any copy
            /// writes into them.
            /// </summary>
            public score[] Score = new score[10];
        }
        /// <summary>
        /// XACT category named "Music". The Music menu item sets its volume to 0 or 1, which
        /// silences music cues without stopping them.
        /// </summary>
        AudioCategory Volume;
        AudioEngine MyAudioEngine;
        WaveBank MyWaveBank;
        SoundBank MySoundBank;
        /// <summary>
        /// Long-running cues. A cue that has been stopped is replaced with a fresh one from GetCue
        /// before it is played again, as in Init_Title and Win_Init.
        /// </summary>
        Cue Music, Voice, Ambient, Wind;
        Texture2D image_title, image_help, image_box, image_control_lb, image_mirovia_bar, image_mirovia_back, image_mirovia_arrow, image_mirovia_controls, image_mirovia_logo, image_mirovia_coin,
            image_control_a, image_control_b, image_control_x, image_control_y, image_control_back;
        /// <summary>
        /// Captions for the MIROVIA carousel, indexed like image_covers, so both arrays must hold
        /// 18 entries.
        /// </summary>
        string[] Titles = {"Head Shot", "Head Shot 2", "War: The Card Game Advanced", "Advanced Rock Paper Scissors", "Arrow Run", "Bed Time Nursery Rhymes", "Blow", "Cassie's Corner",
                              "Drop Zone", "Who Did I Date Last Night?", "Hotel Danger", "Johnny's Minefield", "Johnny's Skydiving Lessons", "Reef Rave", "The Drinking Game", "The Headsman",
                              "Wacky Water Fun", "Mirror"};
        /// <summary>
        /// Edge-detect flags. Each is set when its button is acted on and cleared when the button
        /// is released, so holding a button acts only once.
        /// </summary>
        bool Back_Pressed, A_Pressed, B_Pressed;
        /// <summary>
        /// Primary_Pad is the index, 0 to 3, of the pad that pressed Start, and every later screen
        /// reads only that pad. Fade is the alpha, 0 to 255, of the black overlay. FadeTarget is
        /// 255 while fading out and 0 otherwise. Splash_Counter counts frames on the splash screen.
        /// </summary>
        int Primary_Pad, Fade, FadeTarget, Splash_Counter;
        /// <summary>
        /// Press_Start is true while the title waits for Start and false once a pad has claimed the
        /// game. Music_Is_On mirrors the Music category volume.
        /// </summary>
        bool Press_Start = true, Music_Is_On = true;
        /// <summary>
        /// Pulse drives the title animations. Coin holds the spinning coin's angle in degrees and
        /// stays within 0 to 359.
        /// </summary>
        float Pulse = 0, Coin = 0;
        /// <summary>
        /// Number of Update calls before Load does the heavy content loading. With 3, the first two
        /// calls only count down, so the LOADING text is drawn before loading blocks.
        /// </summary>
        int Load_Wait = 3;
        Color Text_Color = Color.Black;

        bool RT_Pressed, LT_Pressed;
        /// <summary>
        /// Stage holds the two background layers, the walkways people walk on and Stage.Level, the
        /// level number shown to the player. Scope holds the crosshair position, the hit person's
        /// index, the shot result and the death-animation counters.
        /// </summary>
        stage Stage = new stage();
        scope Scope = new scope();
        bool Win, Lose, Pause, Start_Pressed, Move_Pressed;
        /// <summary>
        /// I_Bought_Game records the trial state last seen, so Check_Trial reacts to a purchase
        /// once. Hardcore_Unlocked is saved and gates the Hardcore menu item.
        /// </summary>
        bool I_Bought_Game, Slow_Mo_On, Hardcore_Unlocked;
        /// <summary>
        /// Phone panel that slides in from below to show the target, the result or the level and
        /// score. Cell.Y eases toward Cell.Target_Y.
        /// </summary>
        CellPhone Cell = new CellPhone();
        /// <summary>
        /// Crowd textures, loaded from People1 to People43. Every person is positioned with the
        /// origin taken from People[0].
        /// </summary>
        Texture2D[] People = new Texture2D[43];
        /// <summary>
        /// Level runs from 1 to 10 and picks the stage layout, then wraps to 1. Stage.Level keeps
        /// counting for display, scores and the Hardcore check.
        /// </summary>
        int Level, Player_Score;
        /// <summary>
        /// Top ten scores, kept sorted from highest to lowest. The last slot holds the lowest
        /// score, which a new score has to beat to enter.
        /// </summary>
        score[] Score = new score[10];
        int Menu_Selection;
        /// <summary>
        /// Text and name scale for each highscore row, cached by Highscores_Init, so the Highscores
        /// screen only measures names when it is opened or the data loads.
        /// </summary>
        string[] Highscores_Display = new string[10];
        float[] Highscores_Scale = new float[10];
        /// <summary>
        /// Title_Nav acts on the index, so the order matters. The first six items show when the
        /// game is bought, and all seven show in trial.
        /// </summary>
        string[] Menu_Items = {"Play", "Hardcore", "How To Play", "Highscores", "Copper Coin Studio", "Music", "Unlock Full Game"};
        /// <summary>
        /// Eighteen grades indexed 0 to 17. Grade comes from Lerp(0, 17, ...) truncated, so index
        /// 17 is reached only by a perfect score.
        /// </summary>
        string[] Grades = {"F-", "F", "F+", "E-", "E", "E+", "D-", "D", "D+", "C-", "C", "C+", "B-", "B", "B+", "A-", "A", "A+"};
        /// <summary>
        /// Scale, Scale_Min and Scale_Factor zoom the front layer, people, cars and blood. The "2"
        /// set zooms the back layer. Each Scale_Factor equals 1 divided by its Scale_Min, and all
        /// positions are stored in screen coordinates at Scale_Min.
        /// </summary>
        float Scale, Scale_Min, Scale_Factor,
            Scale2, Scale_Min2, Scale_Factor2;
        /// <summary>
        /// Parts of the level score. Score_Bonus_Accuracy and both Most_Accurate values are in
        /// tenths of a percent, from 0 to 1000, and are divided by 10 for display.
        /// </summary>
        int Score_Bonus_Accuracy, Score_Bonus_Time, Score_Level, Score_Hesitation, Grade, Most_Accurate_Shot, Most_Accurate_Current;
        /// <summary>
        /// Slow-motion countdown. Slow_Mo starts at Slow_Mo_Max and falls by Slow_Inc, and Slow_Inc
        /// grows by 5% each frame, so the bullet accelerates toward the target.
        /// </summary>
        float Slow_Mo_Max = 300, Slow_Mo, Slow_Inc;
        /// <summary>
        /// Frames of the red flash after a losing shot. The overlay fades in as Miss_Counter falls
        /// to 0.
        /// </summary>
        float Miss_Counter_Max = 60, Miss_Counter;
        /// <summary>
        /// Frames left to shoot once the phone has shown the target. Shoot_Timer_Max is set to 1200
        /// in Init_Title.
        /// </summary>
        float Shoot_Timer, Shoot_Timer_Max;
        /// <summary>
        /// Frames of the end-of-round sequence. The score lines and sounds are keyed to fixed
        /// values of this counter.
        /// </summary>
        float Win_Level_Counter_Max = 300, Win_Level_Counter;
        /// <summary>
        /// Max_People is the crowd density per 1280 walkway pixels. Accuracy runs from 0 to 42,
        /// where 42 means the crosshair is on the exact centre of the head zone.
        /// </summary>
        float Max_People, Accuracy;
        float Bullet_Rotation;
        /// <summary>
        /// Title and Highscores background zoom. It starts at 0.75 and eases toward 0.5.
        /// </summary>
        float Back_Zoom;
        string Most_Accurate_Name;

        /// <summary>
        /// Person[0] is the target to kill. Any other index is a bystander, and shooting one loses
        /// the round.
        /// </summary>
        List<person> Person;
        List<blood> Blood;
        List<Vehicle> Car;
        Vector2 Man_Origin;
        /// <summary>
        /// Wound_Position is the crosshair position when the aim test last passed, and blood and
        /// the bullet hole start there. Laser_Position is where the red sight is drawn on the
        /// person aimed at.
        /// </summary>
        Vector2 Wound_Position, Laser_Position;
        Texture2D image_cellphone, image_cellphone_small, image_cellphone_green, image_scope, image_death, image_blood, image_killer, image_scope_open, image_cellphone_red, image_cellphone_red2,
            image_unlock, image_menu_pointer, image_highscores, image_bullet, image_sight, image_title_scope, image_bullethole;
        
        Texture2D image_stage10back, image_stage10front, image_stage1back, image_stage1boat, image_stage1front, image_stage2back, image_stage2front,
            image_stage3back, image_stage3front, image_stage4back, image_stage4front, image_stage5back, image_stage5car1, image_stage5car2, image_stage5car3, image_stage5front,
            image_stage6back, image_stage6front, image_stage7frontandback, image_stage8back, image_stage8front, image_stage9frontandback;
        
        /// <summary>
        /// Show_Score holds Player_Score padded to six digits for the phone panel. Save_Text is the
        /// message on the save banner.
        /// </summary>
        string Show_Score, Save_Text;
        /// <summary>
        /// Asks for a 1280×720 back buffer, which all the hard-coded screen coordinates assume.
        /// GamerServicesComponent is required for the Guide and Gamer calls used throughout.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";

            Components.Add(new GamerServicesComponent(this));


        }

        protected override void Initialize()
        {
            // The XACT engine, wave bank and sound bank are read from files under Content by path,
            // not through the content pipeline. All cue lookups below depend on these three files.
            MyAudioEngine = new AudioEngine("Content\\audio.xgs");
            MyWaveBank = new WaveBank(MyAudioEngine, "Content\\Wave Bank.xwb");
            MySoundBank = new SoundBank(MyAudioEngine, "Content\\Sound Bank.xsb");
            Volume = MyAudioEngine.GetCategory("Music");
            Music = MySoundBank.GetCue("track0");
            Voice = MySoundBank.GetCue("sniper_intro");
            Ambient = MySoundBank.GetCue("ambient");
            Wind = MySoundBank.GetCue("wind");
            
            base.Initialize();
        }


        protected override void LoadContent()
        {
            // Only the small font is loaded here, so Draw can show LOADING at once. Load loads the
            // rest after Load_Wait runs out.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            Font = Content.Load<SpriteFont>("Font");
        }

        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Each frame, Error_Show handles any pending message box first. Navigation, profile checks
        /// and the save countdown then run only when no message box or Guide is up and no fade is
        /// in progress. The coin spin, the Guide pause and the audio engine update run on every
        /// frame.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            if (Error.Show) Error_Show();
            if (!Error.Show && !Guide.IsVisible)
            {
                // Input is ignored until both Fade and FadeTarget are 0, so no screen reacts to
                // presses during either half of a fade.
                if (Fade == 0 && FadeTarget == 0)
                {
                    // Profile and trial checks run before the screen logic, so a sign-out or
                    // purchase is seen in the same frame the screen acts.
                    Check_Profile();
                    Check_Trial();
                    if (State == state.Load) Load();
                    else if (State == state.Splash) Splash_Nav();
                    else if (State == state.Title) Title_Nav();
                    else if (State == state.Highscores) Highscores_Nav();
                    else if (State == state.MIROVIA) MIROVIA_Nav();
                    else if (State == state.Help) Help_Nav();
                    else Play_Nav();
                    // Countdown trace: Save_Game sets 120, and on the first counted frame the
                    // value becomes 119. On the frame the value is 1, SaveData runs and the value
                    // drops to 0. Play_Nav checks for exactly 120 right after calling Save_Game,
                    // before this first decrement.
                    if (SaveGameRequested > 0)
                    {
                        if (SaveGameRequested == 1) SaveData();
                        SaveGameRequested--;
                    }
                }
            }
            // The coin spins only on the two screens that draw it. It advances one degree per
            // frame and goes back to 0 at 360.
            if (State == state.Splash || State == state.MIROVIA)
            {
                Coin++;
                if (Coin == 360) Coin = 0;
            }
            // Opening the Guide mid-round pauses the round and its audio. Only Start in Play_Nav
            // unpauses it, so the player returns to a paused game.
            if (Guide.IsVisible && State == state.Play && !Pause && !Win && !Lose)
            {
                if (Music.IsPlaying) Music.Pause();
                if (Ambient.IsPlaying) Ambient.Pause();
                if (Wind.IsPlaying) Wind.Pause();
                Pause = true;
            }
            // The XACT engine is updated on every frame, including frames blocked by a message box
            // or the Guide, so cues keep advancing and stopping.
            MyAudioEngine.Update();
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the current screen, then the save and loading banners, then advances the fade.
        /// Because FadeScreen runs here, State changes and the Init_* methods they trigger happen
        /// during Draw, between spriteBatch.Begin and End.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // The origin is half the text width and half the height of "0", which centres the text
            // on (640, 360). The same centring pattern recurs in the DrawString calls below.
            if (State == state.Load) spriteBatch.DrawString(Font, "LOADING", new Vector2(640, 360), Color.White, 0, new Vector2(Font.MeasureString("LOADING").X / 2, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
            else if (State == state.Title) Title_Draw();
            else if (State == state.Highscores) Highscores_Draw();
            else if (State == state.Splash) Splash_Draw();
            else if (State == state.MIROVIA) MIROVIA_Draw();
            else if (State == state.Help) Help_Draw();
            else Play_Draw();
            // The save banner is drawn over whatever screen is showing for the whole countdown.
            if (SaveGameRequested > 0)
            {
                spriteBatch.Draw(image_mirovia_bar, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_mirovia_bar.Width / 2, image_mirovia_bar.Height / 2), 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, Save_Text, new Vector2(640, 362), Color.White, 0, new Vector2(Font.MeasureString(Save_Text).X / 2, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
            }
            // This LOADING bar covers any screen once a pad has pressed Start but DataLoaded is
            // still false, including during play if Check_Profile clears DataLoaded after a
            // storage device is removed.
            if (!Press_Start && !DataLoaded)
            {
                spriteBatch.Draw(image_mirovia_bar, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_mirovia_bar.Width / 2, image_mirovia_bar.Height / 2), 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, "LOADING", new Vector2(640, 362), Color.White, 0, new Vector2(Font.MeasureString("LOADING").X / 2, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
            }
            // FadeScreen runs before the overlay so the overlay uses this frame's Fade value.
            FadeScreen();
            // Black rectangle with alpha Fade. It reaches fully opaque at Fade 255, when the state
            // swap happens behind it.
            if (Fade > 0) spriteBatch.Draw(image_box, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, Fade));
            spriteBatch.End();
            base.Draw(gameTime);
        }
        /// <summary>
        /// Trace with Load_Wait 3: the first call lowers it to 2 and the second to 1, and the third
        /// call reaches 0 and loads everything. Init_Game then prepares the score objects and
        /// FadeTo sends the game to the splash screen. Load_Wait stays at 0, but State leaves Load
        /// once the fade ends, so the loads run only once the fade completes.
        /// </summary>
        void Load()
        {
            if (Load_Wait > 0) Load_Wait--;
            if (Load_Wait == 0)
            {
                Font_Large = Content.Load<SpriteFont>("Font_Large");
                image_title = Content.Load<Texture2D>("title");
                image_help = Content.Load<Texture2D>("help");
                image_box = Content.Load<Texture2D>("box");
                image_control_a = Content.Load<Texture2D>("control_a");
                image_control_b = Content.Load<Texture2D>("control_b");
                image_control_x = Content.Load<Texture2D>("control_x");
                image_control_y = Content.Load<Texture2D>("control_y");
                image_control_lb = Content.Load<Texture2D>("control_lb");
                image_control_back = Content.Load<Texture2D>("back");
                image_mirovia_bar = Content.Load<Texture2D>("MIROVIA/mirovia_bar");
                image_mirovia_back = Content.Load<Texture2D>("MIROVIA/mirovia_back");
                image_mirovia_arrow = Content.Load<Texture2D>("MIROVIA/mirovia_arrow");
                image_mirovia_controls = Content.Load<Texture2D>("MIROVIA/mirovia_controls");
                image_mirovia_coin = Content.Load<Texture2D>("MIROVIA/mirovia_coin");
                image_mirovia_logo = Content.Load<Texture2D>("MIROVIA/mirovia_logo");
                image_stage10back = Content.Load<Texture2D>("stage10back");
                image_stage10front = Content.Load<Texture2D>("stage10front");
                image_stage1back = Content.Load<Texture2D>("stage1back");
                image_stage1boat = Content.Load<Texture2D>("stage1boat");
                image_stage1front = Content.Load<Texture2D>("stage1front");
                image_stage2back = Content.Load<Texture2D>("stage2back");
                image_stage2front = Content.Load<Texture2D>("stage2front");
                image_stage3back = Content.Load<Texture2D>("stage3back");
                image_stage3front = Content.Load<Texture2D>("stage3front");
                image_stage4back = Content.Load<Texture2D>("stage4back");
                image_stage4front = Content.Load<Texture2D>("stage4front");
                image_stage5back = Content.Load<Texture2D>("stage5back");
                image_stage5car1 = Content.Load<Texture2D>("stage5car1");
                image_stage5car2 = Content.Load<Texture2D>("stage5car2");
                image_stage5car3 = Content.Load<Texture2D>("stage5car3");
                image_stage5front = Content.Load<Texture2D>("stage5front");
                image_stage6back = Content.Load<Texture2D>("stage6back");
                image_stage6front = Content.Load<Texture2D>("stage6front");
                image_stage7frontandback = Content.Load<Texture2D>("stage7frontandback");
                image_stage8back = Content.Load<Texture2D>("stage8back");
                image_stage8front = Content.Load<Texture2D>("stage8front");
                image_stage9frontandback = Content.Load<Texture2D>("stage9frontandback");
                image_cellphone = Content.Load<Texture2D>("cellphone");
                image_cellphone_small = Content.Load<Texture2D>("cellphone_small");
                image_cellphone_green = Content.Load<Texture2D>("cellphone_green");
                image_cellphone_red = Content.Load<Texture2D>("cellphone_red");
                image_cellphone_red2 = Content.Load<Texture2D>("cellphone_red2");
                image_blood = Content.Load<Texture2D>("blood");
                image_scope = Content.Load<Texture2D>("scope");
                image_scope_open = Content.Load<Texture2D>("scope_open");
                image_killer = Content.Load<Texture2D>("killer");
                image_unlock = Content.Load<Texture2D>("unlock");
                image_menu_pointer = Content.Load<Texture2D>("menu_pointer");
                image_highscores = Content.Load<Texture2D>("highscores");
                image_bullet = Content.Load<Texture2D>("bullet");
                image_sight = Content.Load<Texture2D>("sight");
                image_title_scope = Content.Load<Texture2D>("title_scope");
                image_bullethole = Content.Load<Texture2D>("bullethole");
                // People textures are numbered from 1 and covers from 0 with the form "cover (n)".
                // Both loops take their counts from the array lengths, 43 and 18.
                for (int a = 0; a < People.Length; a++) People[a] = Content.Load<Texture2D>("People" + (a + 1).ToString());
                for (int a = 0; a < image_covers.Length; a++) image_covers[a] = Content.Load<Texture2D>("MIROVIA/cover (" + a.ToString() + ")");
                // A single origin, half of People[0]'s size, is used for every person in the hit
                // test and when drawing. The People textures are therefore treated as all the same
                // size.
                Man_Origin = new Vector2(People[0].Width / 2, People[0].Height / 2);

                Init_Game();
                FadeTo(state.Splash);
            }
        }
        /// <summary>
        /// Creates the score objects in both Score arrays, which CreateData, Load_Set and Save_Set
        /// write into field by field. Then it starts the ambient loop for the whole session.
        /// </summary>
        void Init_Game()
        {
            // The starting trial state, so Check_Trial can detect a later purchase.
            if (Guide.IsTrialMode) I_Bought_Game = false; else I_Bought_Game = true;
            for (int a = 0; a < Score.Length; a++) { Score[a] = new score(); savegamedata.Score[a] = new score(); }
            Ambient.Play();
        }
        /// <summary>
        /// Resets a run to its starting values when the title is entered. Level 0 and Stage.Level 0
        /// make the next Init_Level start at level 1, or at Stage.Level 30 when Hardcore has raised
        /// Stage.Level to 29 first.
        /// </summary>
        void Init_Title()
        {
            Most_Accurate_Current = 0;
            Back_Zoom = 0.75f;
            Player_Score = 0;
            Level = 0;
            Stage.Level = 0;
            Shoot_Timer_Max = 1200;
            Max_People = 20;
            // Wind and Music are stopped and fetched again, because a stopped cue cannot be played
            // a second time.
            Wind.Stop(AudioStopOptions.Immediate);
            Wind = MySoundBank.GetCue("wind");
            Music.Stop(AudioStopOptions.Immediate);
            Music = MySoundBank.GetCue("track0");
            // The intro line plays only if the last one has finished, so returning to the title
            // while it still plays does not restart it.
            if (!Voice.IsPlaying)
            {
                Voice = MySoundBank.GetCue("sniper_intro");
                Voice.Play();
            }
            // A round pauses Ambient while the phone music plays. Resuming here restores it on the
            // title.
            if (Ambient.IsPaused) Ambient.Resume();
            Menu_Selection = 0;
            State = state.Title;

        }
        /// <summary>
        /// Sets up one round. It clears the win, loss, pause and score parts, moves to the next
        /// level and stage, builds that stage's walkways and crowd, hides the phone, creates the
        /// vehicles and enters Play. It runs from FadeScreen when Play is reached, either from the
        /// title or after a win.
        /// </summary>
        void Init_Level()
        {
            Win = false;
            Lose = false;
            Slow_Mo_On = false;
            Pause = false;
            Highscore_Entered = false;
            Score_Bonus_Accuracy = 0;
            Score_Bonus_Time = 0;
            Score_Level = 0;
            Score_Hesitation = 0;
            // Refreshes Show_Score for the phone before the round starts, since Player_Score may
            // have changed in Title_Nav or Win_Init.
            Update_Player_Score();
            Win_Level_Counter = Win_Level_Counter_Max;
            Level++;
            Stage.Level++;
            // In trial mode, reaching level 5 plays the trial message. Play_Nav stops the round at
            // level 5 and Play_Draw shows the unlock panel.
            if (Guide.IsTrialMode && Level == 5) MySoundBank.PlayCue("sniper_trial");
            // Wrap trace: after level 10, Level becomes 11, so it resets to 1 and Max_People rises
            // by 5, for example from 20 to 25, up to a maximum of 50. Stage.Level keeps counting
            // to 11, 12 and so on.
            if (Level == 11)
            {
                Level = 1;
                if (Max_People < 50) Max_People += 5;
            }
            // Restores the shot timer, the red-flash counter and the scope. The death counters go
            // back to their maximums so the killer's shrink can play again.
            Shoot_Timer = Shoot_Timer_Max;
            Miss_Counter = Miss_Counter_Max;
            Scope.Shot = ShotResult.None;
            Scope.Position = new Vector2(640, 360);
            Scope.Death_Counter = Scope.Death_Counter_Max;
            Scope.Killer_Counter = Scope.Killer_Counter_Max;
            Scope.Drop = 0.01f;
            // The front layer's minimum zoom is 0.5, so Scale_Factor is 2. All walkway, person and
            // car positions are in screen coordinates at this zoom.
            Scale_Min = 0.5f;
            Scale = Scale_Min;
            Scale_Factor = 1 / Scale_Min;
            // Levels 1, 2, 3, 6, 9 and 10 give the back layer a larger minimum of 0.625, with a
            // factor of 1.6. Fully zoomed, the front grows from 0.5 to 1, twice its size, while
            // the back grows from 0.625 to 1, only 1.6 times. The back therefore moves less, which
            // gives depth. Levels 4, 5, 7 and 8 zoom both layers the same.
            if (Level == 1)
            {
                Scale_Min2 = Scale_Min * 1.25f;
                Scale2 = Scale_Min2;
                Scale_Factor2 = 1 / Scale_Min2;
            }
            if (Level == 2)
            {
                Scale_Min2 = Scale_Min * 1.25f;
                Scale2 = Scale_Min2;
                Scale_Factor2 = 1 / Scale_Min2;
            }
            if (Level == 3)
            {
                Scale_Min2 = Scale_Min * 1.25f;
                Scale2 = Scale_Min2;
                Scale_Factor2 = 1 / Scale_Min2;
            }
            if (Level == 4)
            {
                Scale_Min2 = Scale_Min;
                Scale2 = Scale_Min2;
                Scale_Factor2 = 1 / Scale_Min2;
            }
            if (Level == 5)
            {
                Scale_Min2 = Scale_Min;
                Scale2 = Scale_Min2;
                Scale_Factor2 = 1 / Scale_Min2;
            }
            if (Level == 6)
            {
                Scale_Min2 = Scale_Min * 1.25f;
                Scale2 = Scale_Min2;
                Scale_Factor2 = 1 / Scale_Min2;
            }
            if (Level == 7)
            {
                Scale_Min2 = Scale_Min;
                Scale2 = Scale_Min2;
                Scale_Factor2 = 1 / Scale_Min2;
            }
            if (Level == 8)
            {
                Scale_Min2 = Scale_Min;
                Scale2 = Scale_Min2;
                Scale_Factor2 = 1 / Scale_Min2;
            }
            if (Level == 9)
            {
                Scale_Min2 = Scale_Min * 1.25f;
                Scale2 = Scale_Min2;
                Scale_Factor2 = 1 / Scale_Min2;
            }
            if (Level == 10)
            {
                Scale_Min2 = Scale_Min * 1.25f;
                Scale2 = Scale_Min2;
                Scale_Factor2 = 1 / Scale_Min2;
            }
            Stage.Position = new Vector2(640, 360);

            // Each walkway is a Vector3 of left X, right X and height Y, in screen coordinates. It
            // is built from two points on the stage image at the same height, each passed through
            // Find_Point. Subtracting half a person's height places the points at people's
            // centres, so people stand on the drawn ground. People walk between X and Y at height
            // Z.
            Stage.Walkway = new List<Vector3>();
            Vector2 A, B;
            if (Level == 1)
            {
                Stage.Image_Back = image_stage6back;
                Stage.Image_Front = image_stage6front;
                A = new Vector2(286, 894 - People[0].Height / 2);
                B = new Vector2(2274, 894 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                // The walkway keeps A's height. B gets the same input height and is used only for
                // its X.
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
            }
            if (Level == 2)
            {
                Stage.Image_Back = image_stage1back;
                Stage.Image_Front = image_stage1front;
                A = new Vector2(286, 830 - People[0].Height / 2);
                B = new Vector2(2274, 830 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
            }
            if (Level == 3)
            {
                Stage.Image_Back = image_stage3back;
                Stage.Image_Front = image_stage3front;
                A = new Vector2(286, 1134 - People[0].Height / 2);
                B = new Vector2(1640, 1134 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
                A = new Vector2(1666, 494 - People[0].Height / 2);
                B = new Vector2(2274, 494 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
            }
            // Level 4 uses one combined picture as Image_Back and sets no front image. Play_Draw
            // skips the front layer on levels 4 and 8, so the front image left from an earlier
            // level is never drawn.
            if (Level == 4)
            {
                Stage.Image_Back = image_stage9frontandback;
                A = new Vector2(286, 1252 - People[0].Height / 2);
                B = new Vector2(2274, 1252 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
            }
            if (Level == 5)
            {
                Stage.Image_Back = image_stage2back;
                Stage.Image_Front = image_stage2front;
                A = new Vector2(286, 656 - People[0].Height / 2);
                B = new Vector2(2274, 656 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
                A = new Vector2(286, 1160 - People[0].Height / 2);
                B = new Vector2(2274, 1160 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
            }
            if (Level == 6)
            {
                Stage.Image_Back = image_stage10back;
                Stage.Image_Front = image_stage10front;
                A = new Vector2(811, 624 - People[0].Height / 2);
                B = new Vector2(1749, 624 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
                A = new Vector2(643, 954 - People[0].Height / 2);
                B = new Vector2(1917, 954 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
                A = new Vector2(475, 1290 - People[0].Height / 2);
                B = new Vector2(2085, 1290 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
            }
            if (Level == 7)
            {
                Stage.Image_Back = image_stage4back;
                Stage.Image_Front = image_stage4front;
                A = new Vector2(286, 646 - People[0].Height / 2);
                B = new Vector2(2258, 646 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
                A = new Vector2(286, 950 - People[0].Height / 2);
                B = new Vector2(2258, 950 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
            }
            // Six walkways in two columns, with a gap between image X 1080 and 1480 where no one
            // walks, on three heights.
            if (Level == 8)
            {
                Stage.Image_Back = image_stage7frontandback;
                A = new Vector2(286, 548 - People[0].Height / 2);
                B = new Vector2(1080, 548 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
                A = new Vector2(1480, 548 - People[0].Height / 2);
                B = new Vector2(2274, 548 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
                A = new Vector2(286, 930 - People[0].Height / 2);
                B = new Vector2(1080, 930 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
                A = new Vector2(1480, 930 - People[0].Height / 2);
                B = new Vector2(2274, 930 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
                A = new Vector2(286, 1316 - People[0].Height / 2);
                B = new Vector2(1080, 1316 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
                A = new Vector2(1480, 1316 - People[0].Height / 2);
                B = new Vector2(2274, 1316 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
            }
            if (Level == 9)
            {
                Stage.Image_Back = image_stage5back;
                Stage.Image_Front = image_stage5front;
                A = new Vector2(286, 542 - People[0].Height / 2);
                B = new Vector2(2274, 542 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
                A = new Vector2(286, 1224 - People[0].Height / 2);
                B = new Vector2(2274, 1224 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
            }
            if (Level == 10)
            {
                Stage.Image_Back = image_stage8back;
                Stage.Image_Front = image_stage8front;
                A = new Vector2(286, 438 - People[0].Height / 2);
                B = new Vector2(2274, 438 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
                A = new Vector2(286, 724 - People[0].Height / 2);
                B = new Vector2(2274, 724 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
                A = new Vector2(286, 1006 - People[0].Height / 2);
                B = new Vector2(2274, 1006 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
                A = new Vector2(286, 1288 - People[0].Height / 2);
                B = new Vector2(2274, 1288 - People[0].Height / 2);
                A = Find_Point(A);
                B = Find_Point(B);
                Stage.Walkway.Add(new Vector3(A.X, B.X, A.Y));
            }
            // Crowd size is the total walkway width times Max_People divided by 1280. For example,
            // one walkway 994 pixels wide with Max_People 20 gives (int)(994 × 0.015625) = 15
            // people, created in addition to the target.
            float Total_Size = 0;
            float Pop = Max_People / 1280;
            for (int a = 0; a < Stage.Walkway.Count; a++)
            {
                Total_Size += Stage.Walkway[a].Y - Stage.Walkway[a].X;
            }
            Crowd_Create((int)(Total_Size * Pop));
            Cell.Target_Aquired = false;
            Cell.Show = false;
            // The phone starts below the screen, one phone height plus 72 pixels down, and stays
            // hidden until A is pressed.
            Cell.Target_Y = image_cellphone.Height + 72;
            Cell.Y = Cell.Target_Y;
            Blood = new List<blood>();
            Car = new List<Vehicle>();
            // Level 2 gets a boat at speed 1 and level 9 gets two cars at speed 10. Every other
            // level passes 5, but Car_Create only adds a vehicle for level 4, so the other levels
            // have none.
            if (Level == 2) Car_Create(1);
            else if (Level == 9) Car_Create(10);
            else Car_Create(5);
            State = state.Play;
        }
        /// <summary>
        /// The splash lasts 120 frames, then fades to the title. The counter keeps rising past 120
        /// and is never reset, so FadeTo is called only once.
        /// </summary>
        void Splash_Nav()
        {
            Splash_Counter++;
            if (Splash_Counter == 120) FadeTo(state.Title);
        }
        void Splash_Draw()
        {
            // The coin spins behind the still logo, both centred on the screen.
            spriteBatch.Draw(image_mirovia_coin, new Vector2(640, 360), null, Color.White, MathHelper.ToRadians(Coin), new Vector2(image_mirovia_coin.Width / 2, image_mirovia_coin.Height / 2), 1, SpriteEffects.None, 0);
            spriteBatch.Draw(image_mirovia_logo, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_mirovia_logo.Width / 2, image_mirovia_logo.Height / 2), 1, SpriteEffects.None, 0);
        }
        /// <summary>
        /// Works in two phases. While Press_Start is true, any pad's Start claims the game and any
        /// pad's Back exits. Once a profile is signed in and its data loaded, only Primary_Pad
        /// drives the menu, and nothing happens while a save is pending. The background zoom and
        /// Pulse advance in both phases.
        /// </summary>
        void Title_Nav()
        {


            if (Press_Start)
            {

                // Back must be released on all four pads before Start or Back is read again.
                // Otherwise the Back press that left the menu would exit the game in the next
                // frame.
                if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Released && GamePad.GetState(PlayerIndex.Two).Buttons.Back == ButtonState.Released &&
                    GamePad.GetState(PlayerIndex.Three).Buttons.Back == ButtonState.Released && GamePad.GetState(PlayerIndex.Four).Buttons.Back == ButtonState.Released)
                {
                    Back_Pressed = false;
                }
                if (!Back_Pressed)
                {
                    // Pads are checked in order from 0 to 3, and the first one holding Start
                    // becomes Primary_Pad. A Back on an earlier pad in the same frame exits before
                    // a later Start is seen.
                    for (int a = 0; a < 4; a++)
                    {
                        Control = GamePad.GetState((PlayerIndex)a);
                        if (Control.Buttons.Start == ButtonState.Pressed)
                        {
                            // Clears the in-memory scores and resets the profile flags, so
                            // Check_Profile starts sign-in and loading again. The previous
                            // profile's scores are not shown meanwhile.
                            CreateData();
                            Signed_In = false;
                            DataLoaded = false;
                            StorageDeviceSelected = false;
                            Press_Start = false;
                            Primary_Pad = a;
                            MySoundBank.PlayCue("click");
                            break;
                        }
                        if (Control.Buttons.Back == ButtonState.Pressed) this.Exit();
                    }

                }
            }

            else if (Signed_In && DataLoaded && SaveGameRequested == 0)
            {
                // From here on, only the claiming pad is read.
                Control = GamePad.GetState((PlayerIndex)Primary_Pad);

                // Move_Pressed is cleared only when the D-pad is released and the stick's Y is
                // exactly 0, so each push moves the selection by one item.
                if (Control.DPad.Down == ButtonState.Released && Control.DPad.Up == ButtonState.Released && Control.ThumbSticks.Left.Y == 0) Move_Pressed = false;
                if (Control.Buttons.A == ButtonState.Released) A_Pressed = false;
                if (Control.DPad.Down == ButtonState.Pressed || Control.ThumbSticks.Left.Y < 0)
                {
                    if (!Move_Pressed)
                    {
                        Menu_Selection++;
                        // The wrap points match the item count in Draw_Main_Menu: six items when
                        // the game is bought, seven in trial.
                        if ((Guide.IsTrialMode && Menu_Selection == 7) || (!Guide.IsTrialMode && Menu_Selection == 6)) Menu_Selection = 0;
                        MySoundBank.PlayCue("move");
                        Move_Pressed = true;
                    }
                }
                else if (Control.DPad.Up == ButtonState.Pressed || Control.ThumbSticks.Left.Y > 0)
                {
                    if (!Move_Pressed)
                    {
                        Menu_Selection--;
                        // Moving up from the first item wraps to the last visible one: index 6 in
                        // trial and 5 when bought.
                        if (Menu_Selection == -1)
                        {
                            if (Guide.IsTrialMode) Menu_Selection = 6; else Menu_Selection = 5;
                        }
                        MySoundBank.PlayCue("move");
                        Move_Pressed = true;
                    }

                }
                else if (Control.Buttons.A == ButtonState.Pressed)
                {
                    if (!A_Pressed)
                    {
                        // The selected index decides the action. Play, Help, Highscores and
                        // MIROVIA only start a fade, and the next screen's Init runs when the fade
                        // is full.
                        if (Menu_Selection == 0)
                        {
                            Voice.Stop(AudioStopOptions.Immediate);
                            FadeTo(state.Play);
                        }
                        else if (Menu_Selection == 1)
                        {
                            // Hardcore starts from Stage.Level 29 with Max_People 35 and
                            // Player_Score 38000. Init_Level then moves Level from 0 to 1 and
                            // Stage.Level to 30. While locked, A only plays the click sound.
                            if (Hardcore_Unlocked)
                            {
                                Stage.Level = 29;
                                Max_People = 35;
                                Player_Score = 38000;
                                Voice.Stop(AudioStopOptions.Immediate);
                                FadeTo(state.Play);
                            }
                        }
                        else if (Menu_Selection == 2)
                        {
                            FadeTo(state.Help);
                        }
                        else if (Menu_Selection == 3)
                        {
                            FadeTo(state.Highscores);
                        }
                        else if (Menu_Selection == 4)
                        {
                            Voice.Stop(AudioStopOptions.Immediate);
                            FadeTo(state.MIROVIA);
                        }
                        else if (Menu_Selection == 5)
                        {
                            // The toggle changes only the category volume. Music cues keep playing
                            // at volume 0, so they are audible again as soon as the volume goes
                            // back to 1.
                            if (Music_Is_On)
                            {
                                Music_Is_On = false;
                                Volume.SetVolume(0);
                            }
                            else
                            {
                                Music_Is_On = true;
                                Volume.SetVolume(1);
                            }
                        }
                        else if (Menu_Selection == 6)
                        {
                            // The marketplace opens only for a signed-in LIVE profile on
                            // Primary_Pad that is allowed to buy content. Otherwise a message
                            // explains what is needed.
                            if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] != null && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].IsSignedInToLive && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Privileges.AllowPurchaseContent)
                            {
                                MySoundBank.PlayCue("click");
                                Guide.ShowMarketplace((PlayerIndex)Primary_Pad);
                            }
                            else
                            {
                                Error_Call((PlayerIndex)Primary_Pad, "MESSAGE FOR PLAYER " + (Primary_Pad + 1), "A signed in gamer profile is required to unlock the full game.  A LIVE profile is also required.  There are no profiles currently signed in, or the profile is not signed in to LIVE.", new List<string> { "Ok" }, MessageBoxIcon.Alert);
                            }
                        }
                        // This click plays for every A press that is acted on, in addition to any
                        // click from the branches above.
                        MySoundBank.PlayCue("click");
                        A_Pressed = true;
                    }
                }
                else if (Control.Buttons.Back == ButtonState.Pressed)
                {
                    // Back returns to the "PRESS START" phase, where a different pad can claim the
                    // game. Back_Pressed makes that phase wait until Back is released on all four
                    // pads.
                    Press_Start = true;
                    MySoundBank.PlayCue("click");
                    Back_Pressed = true;
                }
            }
            // Each frame closes 1/500 of the gap to 0.5. From 0.75, the first step gives 0.7495,
            // and the zoom approaches 0.5 gradually without passing it.
            Back_Zoom += (0.5f - Back_Zoom) / 500;
            Pulse += 0.1f;
            // Pulse is used both as degrees for the scope rotation and as radians inside Math.Sin.
            // The wrap at 360 serves only the rotation. Sin is not continuous across it: 360 is not
            // a multiple of 2π, so the wrap leaves a small jump in the pulse.
            if (Pulse >= 360) Pulse -= 360;
        }
        /// <summary>
        /// Draws the zoomed level-1 background, the rotating scope, the title art, then either the
        /// start prompt or the menu, and the Back hint, whose label depends on the phase.
        /// </summary>
        void Title_Draw()
        {
            spriteBatch.Draw(image_stage6back, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_stage6back.Width / 2, image_stage6back.Height / 2), Back_Zoom, SpriteEffects.None, 0);
            spriteBatch.Draw(image_title_scope, new Vector2(815, 200), null, Color.White, MathHelper.ToRadians(Pulse), new Vector2(image_title_scope.Width / 2, image_title_scope.Height / 2), 1, SpriteEffects.None, 0);
            spriteBatch.Draw(image_title, Vector2.Zero, Color.White);

            // The prompt's scale pulses between 0.70 and 0.80 around 0.75.
            if (Press_Start) spriteBatch.DrawString(Font, "PRESS START", new Vector2(425, 292), Text_Color, 0, new Vector2(Font.MeasureString("PRESS START").X / 2, Font.MeasureString("0").Y / 2), 0.75f + (float)Math.Sin(Pulse) / 20, SpriteEffects.None, 0);
            else if(Signed_In && DataLoaded && SaveGameRequested == 0) Draw_Main_Menu();
            spriteBatch.Draw(image_control_back, new Vector2(128, 648 - image_control_back.Height / 2), null, Color.White, 0, new Vector2(0, image_control_back.Height / 2), 1, SpriteEffects.None, 0);
            if (Press_Start) spriteBatch.DrawString(Font, "EXIT", new Vector2(128 + image_control_back.Width + 5, 648 - image_control_back.Height / 2 + 3), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.7f, SpriteEffects.None, 0);
            else spriteBatch.DrawString(Font, "NEW PROFILE", new Vector2(128 + image_control_back.Width + 5, 648 - image_control_back.Height / 2 + 3), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.7f, SpriteEffects.None, 0);
        }
        /// <summary>
        /// Back only works once no save is pending. After a new highscore this screen is reached
        /// while the save banner still counts down, and it can only be left once the save has run.
        /// </summary>
        void Highscores_Nav()
        {
            Control = GamePad.GetState((PlayerIndex)Primary_Pad);
            if (Control.Buttons.Back == ButtonState.Pressed && SaveGameRequested == 0)
            {
                FadeTo(state.Title);
                MySoundBank.PlayCue("click");
                Back_Pressed = true;
            }
            Back_Zoom += (0.5f - Back_Zoom) / 500;
        }
        /// <summary>
        /// Draws ten rows 42 pixels apart starting at Y 255. Names are right-aligned at X 540,
        /// scores centred at 640 and levels left-aligned at 740, which matches the column headings.
        /// </summary>
        void Highscores_Draw()
        {
            spriteBatch.Draw(image_stage10back, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_stage10back.Width / 2, image_stage10back.Height / 2), Back_Zoom, SpriteEffects.None, 0);
            spriteBatch.Draw(image_highscores, new Vector2(640, 72), null, Color.White, 0, new Vector2(image_highscores.Width / 2, 0), 1, SpriteEffects.None, 0);
            // The record is stored in tenths of a percent, so 857 displays as "85.7%". It is shown
            // only once a record above 0 exists.
            if (Most_Accurate_Shot > 0) spriteBatch.DrawString(Font_Large, "Most Accurate Shot: " + Most_Accurate_Name + " " + (Most_Accurate_Shot / 10.0f) + "%", new Vector2(640, 157), Color.DarkBlue, 0, new Vector2(Font_Large.MeasureString("Most Accurate Shot: " + Most_Accurate_Name + " " + (Most_Accurate_Shot / 10.0f) + "%").X / 2, 0), 0.5f, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font_Large, "NAME", new Vector2(540, 213), Color.Maroon, 0, new Vector2(Font_Large.MeasureString("NAME").X, Font_Large.MeasureString("0").Y / 2), 0.6f, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font_Large, "SCORE", new Vector2(640, 213), Color.Maroon, 0, new Vector2(Font_Large.MeasureString("SCORE").X / 2, Font_Large.MeasureString("0").Y / 2), 0.6f, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font_Large, "LEVEL", new Vector2(740, 213), Color.Maroon, 0, new Vector2(0, Font_Large.MeasureString("0").Y / 2), 0.6f, SpriteEffects.None, 0);
            for (int a = 0; a < Score.Length; a++)
            {
                spriteBatch.DrawString(Font_Large, Score[a].Name, new Vector2(540, a * 42 + 255), Color.Black, 0, new Vector2(Font_Large.MeasureString(Score[a].Name).X, Font_Large.MeasureString("0").Y / 2), Highscores_Scale[a], SpriteEffects.None, 0);
                spriteBatch.DrawString(Font_Large, Highscores_Display[a], new Vector2(640, a * 42 + 255), Color.Black, 0, new Vector2(Font_Large.MeasureString(Highscores_Display[a]).X / 2, Font_Large.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font_Large, Score[a].Level.ToString(), new Vector2(740, a * 42 + 255), Color.Black, 0, new Vector2(0, Font_Large.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
            }
            // The Back hint is hidden while the save counts down, matching Highscores_Nav, where
            // Back is ignored then.
            if (SaveGameRequested == 0)
            {
                spriteBatch.Draw(image_control_back, new Vector2(1152 - image_control_back.Width, 648 - image_control_back.Height / 2), null, Color.White, 0, new Vector2(0, image_control_back.Height / 2), 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, "BACK", new Vector2(1152 - image_control_back.Width - 5 - Font.MeasureString("BACK").X * 0.75f, 648 - image_control_back.Height / 2 + 2), Color.Black, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
            }
        }
        void Highscores_Init()
        {
            for (int a = 0; a < Score.Length; a++)
            {
                // Scores show padded to six digits, as Update_Player_Score pads Player_Score.
                Highscores_Display[a] = Score[a].Score.ToString("000000");
                // Names are drawn right-aligned at X 540 at the columns' 0.75, made smaller where
                // a long name would cross the left margin at X 128.
                Highscores_Scale[a] = Math.Min(0.75f, (540 - 128) / Font_Large.MeasureString(Score[a].Name).X);
            }
        }
        /// <summary>
        /// Starts at the middle cover, index 18 / 2 = 9. Each thumbnail slot is 1152 / 18 = 64
        /// pixels wide, and thumbnails are drawn at 64 / 1280 = 0.05.
        /// </summary>
        void MIROVIA_Init()
        {
            MIROVIA.Image = image_covers.Length / 2;
            MIROVIA.Width = 1152 / image_covers.Length;
            MIROVIA.Scale = MIROVIA.Width / 1280f;
        }
        /// <summary>
        /// Covers slide one position per move. A move sets Move_Duration to Duration_Max and then
        /// adds Move_Speed to Move_Amount each frame until the duration is used up, and only then
        /// does Image change. Back, A and B handle zoom and leaving. The zoom timer runs on every
        /// frame.
        /// </summary>
        void MIROVIA_Nav()
        {
            Control = GamePad.GetState((PlayerIndex)Primary_Pad);
            if (Control.Buttons.Back == ButtonState.Released) Back_Pressed = false;
            if (Control.Buttons.A == ButtonState.Released) MIROVIA.A_Pressed = false;
            if (Control.Buttons.B == ButtonState.Released) MIROVIA.B_Pressed = false;
            // The index changes only when Move_Duration lands exactly on 0. Duration_Max must
            // therefore be a multiple of both Speed_Dpad and Speed_LS, or the slide would pass
            // zero without moving to the next cover.
            if (MIROVIA.Move_Duration > 0)
            {
                MIROVIA.Move_Duration -= Math.Abs(MIROVIA.Move_Speed);
                MIROVIA.Move_Amount += MIROVIA.Move_Speed;
                if (MIROVIA.Move_Duration == 0)
                {
                    // A negative speed slides the covers left and brings in the next cover, Image
                    // + 1. A positive speed brings in the previous one. Both wrap around the ends
                    // of the list.
                    if (MIROVIA.Move_Speed < 0)
                    {
                        MIROVIA.Image++;
                        if (MIROVIA.Image > image_covers.Length - 1) MIROVIA.Image = 0;
                    }
                    else
                    {
                        MIROVIA.Image--;
                        if (MIROVIA.Image < 0) MIROVIA.Image = image_covers.Length - 1;
                    }
                    MIROVIA.Move_Amount = 0;
                }
            }
            else MIROVIA.Move_Amount = 0;
            // A new slide starts only when the cover is not zoomed and no slide is running, so
            // holding the D-pad moves one cover per completed slide.
            if (Control.DPad.Left == ButtonState.Pressed)
            {
                if (MIROVIA.Zoom_Timer == 0 && MIROVIA.Move_Duration == 0)
                {
                    MIROVIA.Move_Duration = MIROVIA.Duration_Max;
                    MIROVIA.Move_Speed = MIROVIA.Speed_Dpad;
                    MIROVIA.Move_Amount = 0;
                    MySoundBank.PlayCue("nav");
                }
            }
            else if (Control.DPad.Right == ButtonState.Pressed)
            {
                if (MIROVIA.Zoom_Timer == 0 && MIROVIA.Move_Duration == 0)
                {
                    MIROVIA.Move_Duration = MIROVIA.Duration_Max;
                    MIROVIA.Move_Speed = -MIROVIA.Speed_Dpad;
                    MIROVIA.Move_Amount = 0;
                    MySoundBank.PlayCue("nav");
                }
            }
            else if (Control.ThumbSticks.Left.X != 0)
            {
                if (MIROVIA.Zoom_Timer == 0 && MIROVIA.Move_Duration == 0)
                {
                    if (Control.ThumbSticks.Left.X < 0)
                    {
                        MIROVIA.Move_Duration = MIROVIA.Duration_Max;
                        MIROVIA.Move_Speed = MIROVIA.Speed_LS;
                        MIROVIA.Move_Amount = 0;
                        MySoundBank.PlayCue("nav");
                    }
                    if (Control.ThumbSticks.Left.X > 0)
                    {
                        MIROVIA.Move_Duration = MIROVIA.Duration_Max;
                        MIROVIA.Move_Speed = -MIROVIA.Speed_LS;
                        MIROVIA.Move_Amount = 0;
                        MySoundBank.PlayCue("nav");
                    }
                }
            }
            else if (Control.Buttons.Back == ButtonState.Pressed)
            {
                // Back first closes a zoomed cover. It leaves for the title only when fully
                // unzoomed, so it never leaves partway through the zoom-out.
                if (!Back_Pressed)
                {
                    if (MIROVIA.Move_Duration == 0 && MIROVIA.Is_Zoomed) MIROVIA.Is_Zoomed = false;
                    else if (MIROVIA.Zoom_Timer == 0) FadeTo(state.Title);
                    MySoundBank.PlayCue("click");
                    Back_Pressed = true;
                }
            }
            else if (Control.Buttons.A == ButtonState.Pressed)
            {
                // A toggles the zoom. Zooming in restarts the timer from 0, so the enlarge
                // animation plays from the row position.
                if (MIROVIA.Move_Duration == 0 && !MIROVIA.A_Pressed)
                {
                    if (!MIROVIA.Is_Zoomed)
                    {
                        MIROVIA.Is_Zoomed = true;
                        MIROVIA.Zoom_Timer = 0;
                    }
                    else MIROVIA.Is_Zoomed = false;
                    MySoundBank.PlayCue("click");
                    MIROVIA.A_Pressed = true;
                }
            }
            else if (Control.Buttons.B == ButtonState.Pressed)
            {
                if (MIROVIA.Move_Duration == 0 && !MIROVIA.B_Pressed && MIROVIA.Is_Zoomed)
                {
                    MIROVIA.Is_Zoomed = false;
                    MySoundBank.PlayCue("click");
                    MIROVIA.B_Pressed = true;
                }
            }
            // The zoom timer climbs to Zoom_Timer_Max while zoomed and falls back to 0 otherwise,
            // so the enlarged cover animates both in and out.
            if (MIROVIA.Is_Zoomed)
            {
                if (MIROVIA.Zoom_Timer < MIROVIA.Zoom_Timer_Max) MIROVIA.Zoom_Timer++;
            }
            else if (MIROVIA.Zoom_Timer > 0) MIROVIA.Zoom_Timer--;
        }
        
        /// <summary>
        /// Draws the background, the coin and logo, the title bar with the selected cover's
        /// caption, the sliding cover row, the selected cover on top, the thumbnail strip with its
        /// arrow, the control hints and, while zooming, the enlarged cover.
        /// </summary>
        void MIROVIA_Draw()
        {
            int Y = 300;
            int Y2 = 154;
            spriteBatch.Draw(image_mirovia_back, Vector2.Zero, Color.White);
            spriteBatch.Draw(image_mirovia_coin, new Vector2(640, 467), null, Color.White, MathHelper.ToRadians(Coin), new Vector2(image_mirovia_coin.Width / 2, image_mirovia_coin.Height / 2), 1, SpriteEffects.None, 0);
            spriteBatch.Draw(image_mirovia_logo, new Vector2(640, 467), null, Color.White, 0, new Vector2(image_mirovia_logo.Width / 2, image_mirovia_logo.Height / 2), 1, SpriteEffects.None, 0);
            spriteBatch.Draw(image_mirovia_bar, new Vector2(640 - image_mirovia_bar.Width / 2, 72), Color.White);
            spriteBatch.DrawString(Font, Titles[MIROVIA.Image], new Vector2(640, 72 + image_mirovia_bar.Height / 2 + 2), Color.White, 0, new Vector2(Font.MeasureString(Titles[MIROVIA.Image]).X / 2, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
            // Cover a sits at X 640 + (a − Image) × Duration_Max + Move_Amount, so Duration_Max is
            // also the spacing between covers. Scale falls with distance from the centre: 0.25 −
            // 0.0001 × offset, for example 0.23 at 200 pixels.
            for (int a = 0; a < image_covers.Length; a++)
            {
                if (MIROVIA.Move_Duration > 0)
                {
                    // During a slide, the outgoing cover shrinks from 0.3 to its side scale and
                    // the incoming neighbour grows from its side scale to 0.3, both driven by
                    // Move_Duration / Duration_Max going from 1 to 0.
                    if (a == MIROVIA.Image) spriteBatch.Draw(image_covers[a], new Vector2(640 + a * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount, Y), null, Color.White, 0, new Vector2(image_covers[a].Width / 2, image_covers[a].Height / 2), MathHelper.Lerp(0.25f - 0.0001f * Math.Abs(640 + a * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount - 640), 0.3f, (float)MIROVIA.Move_Duration / MIROVIA.Duration_Max), SpriteEffects.None, 0);
                    else if (MIROVIA.Move_Amount < 0 && a == MIROVIA.Image + 1) spriteBatch.Draw(image_covers[a], new Vector2(640 + a * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount, Y), null, Color.White, 0, new Vector2(image_covers[a].Width / 2, image_covers[a].Height / 2), MathHelper.Lerp(0.3f, 0.25f - 0.0001f * Math.Abs(640 + a * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount - 640), (float)MIROVIA.Move_Duration / MIROVIA.Duration_Max), SpriteEffects.None, 0);
                    else if (MIROVIA.Move_Amount > 0 && a == MIROVIA.Image - 1) spriteBatch.Draw(image_covers[a], new Vector2(640 + a * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount, Y), null, Color.White, 0, new Vector2(image_covers[a].Width / 2, image_covers[a].Height / 2), MathHelper.Lerp(0.3f, 0.25f - 0.0001f * Math.Abs(640 + a * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount - 640), (float)MIROVIA.Move_Duration / MIROVIA.Duration_Max), SpriteEffects.None, 0);
                    else spriteBatch.Draw(image_covers[a], new Vector2(640 + a * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount, Y), null, Color.White, 0, new Vector2(image_covers[a].Width / 2, image_covers[a].Height / 2), 0.25f - 0.0001f * Math.Abs(640 + a * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount - 640), SpriteEffects.None, 0);
                }
                else spriteBatch.Draw(image_covers[a], new Vector2(640 + a * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount, Y), null, Color.White, 0, new Vector2(image_covers[a].Width / 2, image_covers[a].Height / 2), 0.25f - 0.0001f * Math.Abs(640 + a * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount - 640), SpriteEffects.None, 0);
            }
            // When no slide is running, the selected cover is drawn again at 0.3 over the row, so
            // it stands out above its neighbours.
            if (MIROVIA.Move_Duration == 0)spriteBatch.Draw(image_covers[MIROVIA.Image], new Vector2(640, Y), null, Color.White, 0, new Vector2(image_covers[MIROVIA.Image].Width / 2, image_covers[MIROVIA.Image].Height / 2), 0.3f, SpriteEffects.None, 0);
            else
            {
                int Next_Image;
                if (MIROVIA.Move_Speed < 0) Next_Image = MIROVIA.Image + 1; else Next_Image = MIROVIA.Image - 1;                
                // The neighbour index wraps the same way as Image in MIROVIA_Nav, so the incoming
                // cover is drawn even across the ends of the list.
                if (Next_Image < 0) Next_Image = image_covers.Length - 1;
                if (Next_Image > image_covers.Length - 1) Next_Image = 0;
                spriteBatch.Draw(image_covers[Next_Image], new Vector2(640 + Next_Image * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount, Y), null, Color.White, 0, new Vector2(image_covers[Next_Image].Width / 2, image_covers[Next_Image].Height / 2), MathHelper.Lerp(0.3f, 0.25f - 0.0001f * Math.Abs(640 + Next_Image * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount - 640), (float)MIROVIA.Move_Duration / MIROVIA.Duration_Max), SpriteEffects.None, 0);
            }
            // Thumbnails run left to right from X 64, 64 pixels apart. The arrow sits under the
            // selected thumbnail's centre.
            for (int a = 0; a < image_covers.Length; a++)
            {
                spriteBatch.Draw(image_covers[a], new Vector2(64 + a * MIROVIA.Width, Y2), null, Color.White, 0, new Vector2(0, image_covers[a].Height / 2), MIROVIA.Scale, SpriteEffects.None, 0);
            }
            spriteBatch.Draw(image_mirovia_arrow, new Vector2(64 + image_covers[0].Width / 2 * MIROVIA.Scale + MIROVIA.Image * MIROVIA.Width, Y2 + image_covers[0].Height / 2 * MIROVIA.Scale), null, Color.LightGreen, 0, new Vector2(image_mirovia_arrow.Width / 2, 0), 1, SpriteEffects.None, 0);
            spriteBatch.Draw(image_mirovia_controls, new Vector2(640, 648 - image_mirovia_controls.Height), null, Color.White, 0, new Vector2(image_mirovia_controls.Width / 2, 0), 1, SpriteEffects.None, 0);
            spriteBatch.Draw(image_control_back, new Vector2(128, 648 - image_control_back.Height / 2), null, Color.White, 0, new Vector2(0, image_control_back.Height / 2), 1, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font, "BACK", new Vector2(128 + image_control_back.Width + 5, 648 - image_control_back.Height / 2 + 2), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
            // While zooming, the selected cover moves from its row position to the screen centre
            // and grows from 0.3 to full size as the zoom timer rises.
            if(MIROVIA.Zoom_Timer > 0) spriteBatch.Draw(image_covers[MIROVIA.Image], Vector2.Lerp(new Vector2(640, Y), new Vector2(640, 360), MIROVIA.Zoom_Timer / MIROVIA.Zoom_Timer_Max), null, Color.White, 0, new Vector2(image_covers[MIROVIA.Image].Width / 2, image_covers[MIROVIA.Image].Height / 2), MathHelper.Lerp(0.3f, 1f, MIROVIA.Zoom_Timer / MIROVIA.Zoom_Timer_Max), SpriteEffects.None, 0);
            
        }
        /// <summary>
        /// Handles one frame of a round. Start pauses. Unless paused or stopped at the trial level,
        /// the left trigger zooms and slows aiming, A shows the phone or ends the round, and the
        /// right trigger fires once. After firing, people, cars, the phone, the shot timer and
        /// blood move, and the end-of-round and slow-motion counters run. Back opens the quit
        /// dialog while the round is undecided.
        /// </summary>
        void Play_Nav()
        {
            Control = GamePad.GetState((PlayerIndex)Primary_Pad);
            // A disconnected pad with a signed-in profile shows a message box. Update then stops
            // calling Play_Nav until the box is closed.
            if (!Control.IsConnected && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] != null) Error_Call((PlayerIndex)Primary_Pad, "CONTROLLER " + (Primary_Pad + 1) + " DISCONNECTED", "Your Xbox 360 Controller has become disconnected!", new List<string> { "Ok" }, MessageBoxIcon.Alert);
            if (Control.Buttons.Start == ButtonState.Released) Start_Pressed = false;
            // Start toggles pause and the three looping cues only while the round is undecided.
            // After a win or loss, Start does nothing.
            if (Control.Buttons.Start == ButtonState.Pressed && !Start_Pressed && !Win && !Lose)
            {
                if (!Pause)
                {
                    if (Music.IsPlaying) Music.Pause();
                    if (Ambient.IsPlaying) Ambient.Pause();
                    if (Wind.IsPlaying) Wind.Pause();
                    Pause = true;
                }
                else
                {
                    if (Music.IsPaused) Music.Resume();
                    if (Ambient.IsPaused) Ambient.Resume();
                    if (Wind.IsPaused) Wind.Resume();
                    Pause = false;
                }
                MySoundBank.PlayCue("click");
                Start_Pressed = true;
            }
            if (!Pause)
            {
                // In trial mode, level 5 is a stop screen: no aiming, shooting or movement, and
                // only B for the marketplace.
                if (!Guide.IsTrialMode || (Guide.IsTrialMode && Level < 5))
                {
                    if (!Slow_Mo_On)
                    {
                        // The load sound plays once per pull of the left trigger, when it first
                        // leaves 0.
                        if (Control.Triggers.Left == 0) LT_Pressed = false;
                        if (Control.Triggers.Left > 0 && !LT_Pressed)
                        {
                            MySoundBank.PlayCue("load");
                            LT_Pressed = true;
                        }
                        // The trigger sets both the zoom and the aim speed. At half trigger the
                        // front scale is 0.75 and full stick moves the crosshair 5.875 pixels per
                        // frame. At full trigger the scale is 1 and the speed 1.75.
                        Scale = MathHelper.Lerp(Scale_Min, 1, Control.Triggers.Left);
                        Scale2 = MathHelper.Lerp(Scale_Min2, 1, Control.Triggers.Left);
                        Scope.Position += new Vector2(Control.ThumbSticks.Left.X, -Control.ThumbSticks.Left.Y) * MathHelper.Lerp(10, 1.75f, Control.Triggers.Left);
                        Scope.Position = new Vector2(MathHelper.Clamp(Scope.Position.X, 0, 1280), MathHelper.Clamp(Scope.Position.Y, 0, 720));
                    }

                    if (Control.Buttons.A == ButtonState.Released) A_Pressed = false;
                    // Highscore_Entered keeps this block running every frame without A, so the
                    // name entry and save steps below continue after the keyboard closes.
                    if ((Control.Buttons.A == ButtonState.Pressed && !A_Pressed) || Highscore_Entered)
                    {
                        if (!Win && !Lose)
                        {
                            // The first A shows the phone with the target and sets Target_Aquired,
                            // which starts the shot timer and the hesitation count, switches to
                            // the phone music and pauses Ambient. Later presses only show or hide
                            // the phone.
                            if (!Cell.Show)
                            {
                                if (!Cell.Target_Aquired)
                                {
                                    if (MyMath.GetRandomInteger(0, 1) == 0)
                                        MySoundBank.PlayCue("sniper_cell1");
                                    else
                                        MySoundBank.PlayCue("sniper_cell2");
                                    Music.Play();
                                    Ambient.Pause();
                                }
                                Cell.Target_Aquired = true;
                                Cell.Show = true;
                                Cell.Target_Y = 0;
                                MySoundBank.PlayCue("beep");
                            }
                            else
                            {
                                Cell.Show = false;
                                Cell.Target_Y = image_cellphone.Height + 72;
                            }
                        }
                        else
                        {
                            // A after a win goes to the next level, and Init_Level runs when the
                            // fade is full. Check_Hardcore also runs here.
                            if (Win)
                            {
                                Check_Hardcore();
                                FadeTo(state.Play);
                            }
                            else
                            {
                                // Loss flow: the first pass decides whether the score or shot
                                // qualifies and opens the keyboard. While the Guide is up, Update
                                // skips this method. The next pass reads the name and stores it.
                                // One frame later, New_Highscore resets to false, which triggers
                                // the save and the fade to Highscores. Without a qualifying
                                // result, A fades straight to the title.
                                if (Keyboard_Result == null)
                                {
                                    New_Highscore = false;
                                    if (!Highscore_Entered && (Player_Score > Score[Score.Length - 1].Score || Most_Accurate_Current > Most_Accurate_Shot))
                                    {
                                        Highscore_Entered = true;
                                        New_Highscore = true;
                                    }
                                }
                                
                                if (!New_Highscore && Highscore_Entered)
                                {
                                    Highscore_Entered = false;
                                    Save_Game("SAVING");
                                }
                                if (New_Highscore)
                                {
                                    if (Keyboard_Result == null)
                                    {
                                        try
                                        {
                                            // The default name is the profile's gamertag, or
                                            // "Player " followed by the 0-based pad index when no
                                            // profile is signed in.
                                            if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] == null)
                                                Keyboard_Result = Guide.BeginShowKeyboardInput((PlayerIndex)Primary_Pad, "NEW HIGHSCORE!", "Enter Name", "Player " + Primary_Pad, null, null);
                                            else Keyboard_Result = Guide.BeginShowKeyboardInput((PlayerIndex)Primary_Pad, "NEW HIGHSCORE!", "Enter Name", Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Gamertag, null, null);
                                        }
                                        catch
                                        {
                                            // If the keyboard cannot open, this clears the flag.
                                            // The next A press checks again and retries.
                                            Highscore_Entered = false;
                                        }
                                    }
                                    else
                                    {
                                        if (Keyboard_Result.IsCompleted)
                                        {
                                            string Name = Guide.EndShowKeyboardInput(Keyboard_Result);
                                            // EndShowKeyboardInput gives null when the keyboard is
                                            // cancelled, and the same default name is used then.
                                            if (Name == null)
                                            {
                                                if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] == null) Name = "Player " + Primary_Pad;
                                                else Name = Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Gamertag;
                                            }
                                            // Names are cut to 15 characters. Highscores_Init
                                            // still shrinks long names to fit the column.
                                            if (Name.Length > 15) Name = Name.Remove(15, Name.Length - 15);
                                            if (Most_Accurate_Current > Most_Accurate_Shot)
                                            {
                                                Most_Accurate_Shot = Most_Accurate_Current;
                                                Most_Accurate_Name = Name;
                                            }
                                            // The new score replaces the lowest entry, and the
                                            // list is sorted from highest score to lowest. The
                                            // record shot is updated separately, so either result
                                            // alone qualifies.
                                            if (Player_Score > Score[Score.Length - 1].Score)
                                            {
                                                Score[Score.Length - 1].Name = Name;
                                                Score[Score.Length - 1].Score = Player_Score;
                                                Score[Score.Length - 1].Level = Stage.Level;
                                                List<score> SortedList = new List<score>();
                                                for (int b = 0; b < Score.Length; b++) SortedList.Add(Score[b]);
                                                SortedList.Sort((s1, s2) => s2.Score.CompareTo(s1.Score));
                                                for (int b = 0; b < Score.Length; b++) Score[b] = SortedList[b];
                                            }
                                            Keyboard_Result = null;
                                        }
                                    }
                                }
                                // After a save request this frame the game goes to Highscores,
                                // where the countdown finishes. With no new highscore it goes to
                                // the title.
                                if (!New_Highscore || SaveGameRequested == 120)
                                {
                                    if (SaveGameRequested == 120) FadeTo(state.Highscores);
                                    else
                                    {
                                        FadeTo(state.Title);
                                        MySoundBank.PlayCue("click");
                                    }
                                }
                            }
                        }
                        A_Pressed = true;
                    }
                    // The trigger is read only while no shot has been taken, so each round allows
                    // exactly one shot.
                    if (Scope.Shot == ShotResult.None)
                    {
                        if (Control.Triggers.Right == 0) RT_Pressed = false;
                        if (Control.Triggers.Right > 0 && !RT_Pressed)
                        {
                            // Any result other than index 0 loses: -1 is a miss, and any other
                            // index is a bystander. Both show the red phone and play their own
                            // voice line.
                            if (Scope.Target == -1 || Scope.Target != 0)
                            {
                                Lose = true;
                                if (Scope.Target == -1) Scope.Shot = ShotResult.Miss; else Scope.Shot = ShotResult.Innocent;
                                Cell.Target_Aquired = true;
                                Cell.Show = true;
                                Cell.Target_Y = 0;
                                if (Scope.Shot == ShotResult.Innocent) MySoundBank.PlayCue("sniper_person"); else MySoundBank.PlayCue("sniper_bad2");
                            }
                            else
                            {
                                // Accuracy 30 or more, meaning within 4 pixels of the head zone's
                                // centre, triggers the slow-motion bullet before the win. Slow_Inc
                                // is reset in both branches, so the slow-motion timing always
                                // starts from 0.01.
                                if (Accuracy >= 30)
                                {
                                    Slow_Mo_On = true;
                                    Slow_Mo = Slow_Mo_Max;
                                    Slow_Inc = 0.01f;
                                }
                                else
                                {
                                    Slow_Mo_On = false;
                                    Slow_Mo = 0;
                                    Slow_Inc = 0.01f;
                                }
                                // Grade trace with Shoot_Timer_Max 1200: perfect is (1000 + 1200)
                                // × 0.8 = 1760. Accuracy 36 gives 857, plus 900 frames left, minus
                                // a hesitation of 60, gives 1697. That makes 17 × 1697 / 1760 =
                                // 16.39, which truncates to 16, "A". The sum is clamped, so large
                                // hesitation gives F- rather than a negative index.
                                float Shoot_Perfect = (1000 + Shoot_Timer_Max) * 0.8f;
                                float Current_Score = MathHelper.Lerp(0, 1000, Accuracy / 42) + Shoot_Timer - Score_Hesitation;
                                Current_Score = MathHelper.Clamp(Current_Score, 0, Shoot_Perfect);
                                Grade = (int)MathHelper.Lerp(0, 17, Current_Score / Shoot_Perfect);
                                Scope.Shot = ShotResult.Killer;
                                // Without slow motion the win is scored at once. With it, Win_Init
                                // runs when Slow_Mo reaches 0 further down.
                                if (!Slow_Mo_On) Win_Init();
                            }
                            // The phone music ends with the shot and a fresh cue is fetched for
                            // the next round. Ambient returns, and Wind plays only during slow
                            // motion.
                            Music.Stop(AudioStopOptions.Immediate);
                            Music = MySoundBank.GetCue("track0");
                            Ambient.Resume();
                            if (Slow_Mo_On)
                            {
                                MySoundBank.PlayCue("sniper_slow");
                                Wind.Play();
                            }
                            else MySoundBank.PlayCue("sniper");
                            RT_Pressed = true;
                        }
                    }
                    Person_Move();
                    Car_Move();
                    // The red flash counter falls only after a loss.
                    if (Lose && Miss_Counter > 0) Miss_Counter--;
                    // The phone closes 1/5 of the remaining gap each frame. A gap of 300 becomes
                    // 240, then 192, and so on.
                    Cell.Y += (Cell.Target_Y - Cell.Y) / 5;
                    // The shot timer runs only between seeing the target and firing. Reaching 0
                    // counts as a miss and uses its own voice line.
                    if (Scope.Shot == ShotResult.None && Cell.Target_Aquired && Shoot_Timer > 0)
                    {
                        Shoot_Timer--;
                        if (Shoot_Timer == 0)
                        {
                            Lose = true;
                            Scope.Shot = ShotResult.Miss;
                            Cell.Target_Aquired = true;
                            Cell.Show = true;
                            Cell.Target_Y = 0;
                            MySoundBank.PlayCue("sniper_bad1");
                        }
                    }
                    Blood_Move();
                }
                else
                {
                    if (Control.Buttons.B == ButtonState.Released) B_Pressed = false;
                    // At the trial stop, B offers the purchase under the same profile conditions
                    // as the title menu.
                    if (Control.Buttons.B == ButtonState.Pressed && !B_Pressed)
                    {
                        if (Control.Buttons.B == ButtonState.Pressed && !Guide.IsVisible && Guide.IsTrialMode)
                        {
                            if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] != null && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].IsSignedInToLive && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Privileges.AllowPurchaseContent)
                            {
                                MySoundBank.PlayCue("click");
                                Guide.ShowMarketplace((PlayerIndex)Primary_Pad);
                            }
                            else
                            {
                                Error_Call((PlayerIndex)Primary_Pad, "MESSAGE FOR PLAYER " + (Primary_Pad + 1), "A signed in gamer profile is required to unlock the full game.  A LIVE profile is also required.  There are no profiles currently signed in, or the profile is not signed in to LIVE.", new List<string> { "Ok" }, MessageBoxIcon.Alert);
                            }
                        }
                        B_Pressed = true;
                    }
                }
                // Counts the end-of-round sequence down from 300. At 30 the phone score is
                // refreshed and the Hardcore check runs. After a win, a score sound plays at 150,
                // 120, 90, 60 and 30, the same marks at which Play_Draw reveals each line.
                if ((Win || Lose) && Win_Level_Counter > 0)
                {
                    Win_Level_Counter--;
                    if (Win_Level_Counter == 30)
                    {
                        Update_Player_Score();
                        Check_Hardcore();
                    }
                    if (Win && (Win_Level_Counter == 30 || Win_Level_Counter == 60 || Win_Level_Counter == 90 || Win_Level_Counter == 120 || Win_Level_Counter == 150)) MySoundBank.PlayCue("score");
                }
                // The step grows by 5% each frame: 0.01 × (1.05^n − 1) / 0.05 reaches 300 after
                // about 150 frames. Scale follows Slow_Mo from Scale_Min up to 5, so the view
                // flies in on the target as the bullet arrives.
                if (Slow_Mo_On)
                {
                    if (Slow_Mo > 0)
                    {
                        Slow_Mo -= Slow_Inc;
                        Slow_Inc *= 1.05f;
                        if (Slow_Mo <= 0)
                        {
                            Slow_Mo = 0;
                            Win_Init();
                        }
                    }
                    Scale = MathHelper.Lerp(5, Scale_Min, Slow_Mo / Slow_Mo_Max);
                    Scale2 = MathHelper.Lerp(5, Scale_Min2, Slow_Mo / Slow_Mo_Max);
                    // The bullet spins 10 degrees per frame, with the angle wrapped by
                    // WrapAngle360.
                    Bullet_Rotation += 10;
                    Bullet_Rotation = MyMath.WrapAngle360(Bullet_Rotation);
                }
            }
            // Back raises the quit dialog only while the round is undecided, paused or not.
            // Error_Show fades to the title if "Return To Title Screen", button index 1, is
            // chosen.
            if (!Win && !Lose)
            {
                if (Control.Buttons.Back == ButtonState.Released) Back_Pressed = false;
                if (Control.Buttons.Back == ButtonState.Pressed && !Back_Pressed)
                {
                    Error_Call((PlayerIndex)Primary_Pad, "WARNING", "QUIT GAME?", new List<string> { "Keep Playing", "Return To Title Screen" }, MessageBoxIcon.Warning);
                    MySoundBank.PlayCue("click");
                    Back_Pressed = true;
                }
            }
        }
        /// <summary>
        /// Draws back to front: the back layer, people, blood, vehicles, the front layer, the win
        /// dimming or red flash, the scope mask or slow-motion bullet, the phone, the shot timer
        /// bar, the trial panel and the score text. When paused, everything is replaced by a grey
        /// PAUSE screen.
        /// </summary>
        void Play_Draw()
        {
            if (!Pause)
            {
                // Every world sprite is drawn at Scope.Position with origin (Scope.Position −
                // topLeft) × factor, which zooms the scene around the crosshair by Scale /
                // Scale_Min. At Scale equal to Scale_Min, the back layer's top-left lands at (640,
                // 360) − (1280, 720) × Scale_Min2: (0, 0) for 0.5 and (−160, −90) for 0.625.
                spriteBatch.Draw(Stage.Image_Back, Scope.Position, null, Color.White, 0, (Scope.Position - (Stage.Position - new Vector2(1280, 720) / Scale_Factor2)) * Scale_Factor2, Scale2, SpriteEffects.None, 0);

                Person_Draw();
                Blood_Draw();
                Car_Draw();
                
                if (Level != 8 && Level != 4) spriteBatch.Draw(Stage.Image_Front, Scope.Position, null, Color.White, 0, (Scope.Position - (Stage.Position - new Vector2(1280, 720) / Scale_Factor)) * Scale_Factor, Scale, SpriteEffects.None, 0);

                // After a win, the screen dims from clear to alpha 200 as Win_Level_Counter falls
                // from 300 to 0.
                if (Win) spriteBatch.Draw(image_box, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, (int)MathHelper.Lerp(200, 0, Win_Level_Counter / Win_Level_Counter_Max)));
                // After a miss or a bystander hit, a red overlay rises from clear to opaque over
                // the 60 frames of Miss_Counter.
                if (Scope.Shot == ShotResult.Innocent || Scope.Shot == ShotResult.Miss) spriteBatch.Draw(image_box, new Rectangle(0, 0, 1280, 720), new Color(255, 0, 0, (int)MathHelper.Lerp(255, 0, Miss_Counter / Miss_Counter_Max)));

                if (!Slow_Mo_On)
                {
                    // With the left trigger released, the open-scope frame is drawn. Any pull
                    // switches to the closed scope plus four black rectangles that hide everything
                    // farther than Scope.Width from the crosshair. The rectangles extend 25 pixels
                    // past each screen edge.
                    if (Control.Triggers.Left == 0) spriteBatch.Draw(image_scope_open, Scope.Position, null, Color.White, 0, new Vector2(image_scope_open.Width / 2, image_scope_open.Height / 2), 1, SpriteEffects.None, 0);
                    else
                    {
                        spriteBatch.Draw(image_scope, Scope.Position, null, Color.White, 0, new Vector2(image_scope.Width / 2, image_scope.Height / 2), 1, SpriteEffects.None, 0);
                        spriteBatch.Draw(image_box, new Rectangle(-25, -25, (int)(Scope.Position.X - Scope.Width + 25), 770), Color.Black);
                        spriteBatch.Draw(image_box, new Rectangle(-25, -25, 1330, (int)(Scope.Position.Y - Scope.Width + 25)), Color.Black);
                        spriteBatch.Draw(image_box, new Rectangle((int)(Scope.Position.X + Scope.Width), -25, (int)(1280 - (Scope.Position.X + Scope.Width) + 25), 770), Color.Black);
                        spriteBatch.Draw(image_box, new Rectangle(-25, (int)(Scope.Position.Y + Scope.Width), 1330, (int)(720 - (Scope.Position.Y + Scope.Width) + 25)), Color.Black);
                    }
                }
                else if (Slow_Mo > 0) spriteBatch.Draw(image_bullet, Vector2.Lerp(Scope.Position, new Vector2(Scope.Position.X, 648 - image_bullet.Height / 2), Slow_Mo / Slow_Mo_Max), null, Color.White, MathHelper.ToRadians(Bullet_Rotation), new Vector2(image_bullet.Width / 2, image_bullet.Height / 2), MathHelper.Lerp(0.25f, 1f, Slow_Mo / Slow_Mo_Max), SpriteEffects.None, 0);
                // The phone is drawn on the side away from the crosshair, the left when aiming
                // right of centre, so it does not cover the target.
                if (Scope.Position.X > 640)
                {
                    if (!Cell.Show) spriteBatch.Draw(image_cellphone_small, new Vector2(128, 648 - image_cellphone_small.Height), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                    if (Cell.Target_Aquired)
                    {
                        // Red after hitting a bystander or missing with time left, the second red
                        // after the timer ran out, the target picture while undecided, and green
                        // after a win.
                        if (Scope.Shot == ShotResult.Innocent || (Scope.Shot == ShotResult.Miss && Shoot_Timer > 0)) spriteBatch.Draw(image_cellphone_red, new Vector2(128, 648 - image_cellphone_red.Height + Cell.Y), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                        else if (Scope.Shot == ShotResult.Miss) spriteBatch.Draw(image_cellphone_red2, new Vector2(128, 648 - image_cellphone_red2.Height + Cell.Y), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                        else if (!Win)
                        {
                            spriteBatch.Draw(image_cellphone, new Vector2(128, 648 - image_cellphone.Height + Cell.Y), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);

                            spriteBatch.Draw(Person[0].Image, new Vector2(128 + image_cellphone.Width / 2 + 50, 648 - image_cellphone.Height / 2 + Cell.Y), null, Color.White, 0, new Vector2(Person[0].Image.Width / 2, Person[0].Image.Height / 2), 1, SpriteEffects.None, 0);
                            spriteBatch.Draw(image_killer, new Vector2(128 + image_cellphone.Width / 2 - 50, 648 - image_cellphone.Height / 2 + Cell.Y), null, Color.White, 0, new Vector2(image_killer.Width / 2, image_killer.Height / 2), 1, SpriteEffects.None, 0);

                        }
                        else if (!Lose) spriteBatch.Draw(image_cellphone_green, new Vector2(128, 648 - image_cellphone_green.Height + Cell.Y), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                    }
                    spriteBatch.DrawString(Font, "LEVEL " + Stage.Level, new Vector2(128 + image_cellphone.Width / 2, 648 - image_cellphone.Height + 30 + Cell.Y), Color.White, 0, new Vector2(Font.MeasureString("LEVEL " + Stage.Level).X / 2, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                    spriteBatch.DrawString(Font, Show_Score, new Vector2(128 + image_cellphone.Width / 2, 623 + Cell.Y), Color.White, 0, new Vector2(Font.MeasureString(Show_Score).X / 2, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                }
                else
                {
                    if (!Cell.Show) spriteBatch.Draw(image_cellphone_small, new Vector2(1152 - image_cellphone_small.Width, 648 - image_cellphone_small.Height), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                    if (Cell.Target_Aquired)
                    {
                        if (Scope.Shot == ShotResult.Innocent || (Scope.Shot == ShotResult.Miss && Shoot_Timer > 0)) spriteBatch.Draw(image_cellphone_red, new Vector2(1152 - image_cellphone_red.Width, 648 - image_cellphone_red.Height + Cell.Y), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                        else if (Scope.Shot == ShotResult.Miss) spriteBatch.Draw(image_cellphone_red2, new Vector2(1152 - image_cellphone_red2.Width, 648 - image_cellphone_red2.Height + Cell.Y), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                        else if (!Win)
                        {
                            spriteBatch.Draw(image_cellphone, new Vector2(1152 - image_cellphone.Width, 648 - image_cellphone.Height + Cell.Y), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                            spriteBatch.Draw(Person[0].Image, new Vector2(1152 - image_cellphone.Width / 2 + 50, 648 - image_cellphone.Height / 2 + Cell.Y), null, Color.White, 0, new Vector2(Person[0].Image.Width / 2, Person[0].Image.Height / 2), 1, SpriteEffects.None, 0);
                            spriteBatch.Draw(image_killer, new Vector2(1152 - image_cellphone.Width / 2 - 50, 648 - image_cellphone.Height / 2 + Cell.Y), null, Color.White, 0, new Vector2(image_killer.Width / 2, image_killer.Height / 2), 1, SpriteEffects.None, 0);
                        }
                        else if (!Lose) spriteBatch.Draw(image_cellphone_green, new Vector2(1152 - image_cellphone_green.Width, 648 - image_cellphone_green.Height + Cell.Y), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                    }
                    spriteBatch.DrawString(Font, "LEVEL " + Stage.Level, new Vector2(1152 - image_cellphone.Width / 2, 648 - image_cellphone.Height + 30 + Cell.Y), Color.White, 0, new Vector2(Font.MeasureString("LEVEL " + Stage.Level).X / 2, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                    spriteBatch.DrawString(Font, Show_Score, new Vector2(1152 - image_cellphone.Width / 2, 621 + Cell.Y), Color.White, 0, new Vector2(Font.MeasureString(Show_Score).X / 2, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                }
                // The shot timer bar sits in the half of the screen away from the crosshair. Its
                // fill is 1020 × Shoot_Timer / Shoot_Timer_Max pixels, for example 510 at 600 of
                // 1200, and fades from green to red.
                if (Scope.Shot == ShotResult.None && Cell.Target_Aquired && Shoot_Timer > 0)
                {
                    if (Scope.Position.Y >= 360)
                    {
                        spriteBatch.Draw(image_box, new Rectangle(128, 72, 1024, 24), Color.Black);
                        spriteBatch.Draw(image_box, new Rectangle(130, 74, (int)MathHelper.Lerp(0, 1020, Shoot_Timer / Shoot_Timer_Max), 20), Color.Lerp(Color.Red, Color.LightGreen, Shoot_Timer / Shoot_Timer_Max));
                    }
                    else
                    {
                        spriteBatch.Draw(image_box, new Rectangle(128, 624, 1024, 24), Color.Black);
                        spriteBatch.Draw(image_box, new Rectangle(130, 626, (int)MathHelper.Lerp(0, 1020, Shoot_Timer / Shoot_Timer_Max), 20), Color.Lerp(Color.Red, Color.LightGreen, Shoot_Timer / Shoot_Timer_Max));
                    }
                }
                // In trial mode, level 5 shows the unlock panel over the stage, matching the gate
                // in Play_Nav.
                if (Guide.IsTrialMode && Level == 5)
                {
                    spriteBatch.Draw(image_mirovia_bar, new Vector2(640 - image_mirovia_bar.Width / 2, 360 - image_mirovia_bar.Height / 2), Color.White);
                    spriteBatch.Draw(image_unlock, new Vector2(640 - image_unlock.Width / 2, 360 - image_unlock.Height / 2), Color.White);
                }
                if (Win || Lose)
                {
                    if (Win)
                    {
                        // Each score line appears when Win_Level_Counter reaches its mark, 30
                        // frames apart, so the totals are revealed one by one.
                        if(Win_Level_Counter <= 150) spriteBatch.DrawString(Font_Large, "SPEED", new Vector2(128, 72), Color.White, 0, Vector2.Zero, 0.65f, SpriteEffects.None, 0);
                        if (Win_Level_Counter <= 150) spriteBatch.DrawString(Font_Large, "+" + Score_Bonus_Time, new Vector2(475, 72), Color.LightGreen, 0, Vector2.Zero, 0.65f, SpriteEffects.None, 0);
                        if (Win_Level_Counter <= 120) spriteBatch.DrawString(Font_Large, "ACCURACY", new Vector2(128, 112), Color.White, 0, Vector2.Zero, 0.65f, SpriteEffects.None, 0);
                        if (Win_Level_Counter <= 120) spriteBatch.DrawString(Font_Large, (Score_Bonus_Accuracy/10f) + "%", new Vector2(475, 112), Color.LightGreen, 0, Vector2.Zero, 0.65f, SpriteEffects.None, 0);
                        if (Win_Level_Counter <= 90) spriteBatch.DrawString(Font_Large, "HESITATION", new Vector2(128, 152), Color.White, 0, Vector2.Zero, 0.65f, SpriteEffects.None, 0);
                        if (Win_Level_Counter <= 90) spriteBatch.DrawString(Font_Large, "-" + Score_Hesitation, new Vector2(475, 152), Color.LightCoral, 0, Vector2.Zero, 0.65f, SpriteEffects.None, 0);
                        if (Win_Level_Counter <= 60) spriteBatch.DrawString(Font_Large, "LEVEL SCORE", new Vector2(128, 192), Color.White, 0, Vector2.Zero, 0.65f, SpriteEffects.None, 0);
                        if (Win_Level_Counter <= 60) spriteBatch.DrawString(Font_Large, Score_Level + " " + Grades[Grade], new Vector2(475, 192), Color.Gray, 0, Vector2.Zero, 0.65f, SpriteEffects.None, 0);
                        if (Win_Level_Counter <= 30) spriteBatch.DrawString(Font_Large, "TOTAL SCORE", new Vector2(128, 232), Color.White, 0, Vector2.Zero, 0.65f, SpriteEffects.None, 0);
                        if (Win_Level_Counter <= 30) spriteBatch.DrawString(Font_Large, Player_Score.ToString(), new Vector2(475, 232), Color.White, 0, Vector2.Zero, 0.65f, SpriteEffects.None, 0);
                    }
                    else
                    {
                        // After a loss, only the final score appears, from frame 240 onward.
                        if (Win_Level_Counter <= 240) spriteBatch.DrawString(Font_Large, "FINAL SCORE " + Player_Score, new Vector2(128, 72), Color.White, 0, Vector2.Zero, 0.65f, SpriteEffects.None, 0);
                    }
                }
            }
            else
            {
                spriteBatch.Draw(image_box, new Rectangle(0, 0, 1280, 720), Color.Gray);
                spriteBatch.DrawString(Font, "PAUSE", new Vector2(640, 360), Color.White, 0, new Vector2(Font.MeasureString("PAUSE").X / 2, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
            }
        }
        /// <summary>
        /// Scores a hit on the target. The time bonus is the frames left on the shot timer and the
        /// accuracy bonus maps Accuracy 0–42 onto 0–1000, for example 36 → 857. The level score
        /// shown also subtracts Score_Hesitation, while Player_Score adds only accuracy and time.
        /// Called once per win, either straight from the shot or at the end of slow motion.
        /// </summary>
        void Win_Init()
        {
            Win = true;
            // A hundred blood drops burst from the crosshair position at the moment of the hit.
            for (int a = 0; a < 100; a++) Blood_Create(Wound_Position);
            Cell.Target_Aquired = true;
            Cell.Show = true;
            Cell.Target_Y = 0;
            Score_Bonus_Time = (int)Shoot_Timer;
            Score_Bonus_Accuracy = (int)MathHelper.Lerp(0, 1000, Accuracy / 42);
            // Keeps the best accuracy of this run, which Play_Nav compares with the saved record
            // after a loss.
            if (Score_Bonus_Accuracy > Most_Accurate_Current) Most_Accurate_Current = Score_Bonus_Accuracy;
            Score_Level = Score_Bonus_Time + Score_Bonus_Accuracy - Score_Hesitation;
            Player_Score += Score_Bonus_Accuracy + Score_Bonus_Time;
            Wind.Stop(AudioStopOptions.Immediate);
            Wind = MySoundBank.GetCue("wind");
            if (Slow_Mo_On) MySoundBank.PlayCue("wound");
            MySoundBank.PlayCue("scream");
            // One of three congratulation lines is picked at random.
            int Line = MyMath.GetRandomInteger(0, 2);
            if (Line == 0) MySoundBank.PlayCue("sniper_nice1");
            if (Line == 1) MySoundBank.PlayCue("sniper_nice2");
            if (Line == 2) MySoundBank.PlayCue("sniper_nice3");            
        }
        /// <summary>
        /// Also called at the 30-frame mark of the end sequence, so an unlock is saved whether or
        /// not the player presses A to continue.
        /// </summary>
        void Check_Hardcore()
        {
            // The unlock is saved once, the first time a round is won at Stage.Level 30. The call
            // at the 30-frame mark comes after a loss as well, which unlocks nothing.
            if (!Hardcore_Unlocked && Win && Stage.Level == 30)
            {
                Hardcore_Unlocked = true;
                Save_Game("SAVING (HARDCORE MODE ULOCKED)");
            }
        }
        /// <summary>
        /// Person[0] is created first and is the target. The loop adds number more bystanders. Each
        /// person gets a random walkway, a random X along it, a random speed to the left or right,
        /// and a texture.
        /// </summary>
        void Crowd_Create(int number)
        {
            Person = new List<person>();
            Person.Add(new person());
            int Walkway_Index = MyMath.GetRandomInteger(0, Stage.Walkway.Count - 1);
            Person[Person.Count - 1].Walkway = Stage.Walkway[Walkway_Index];
            Person[Person.Count - 1].Position = new Vector2(MyMath.GetRandomInteger((int)Stage.Walkway[Walkway_Index].X, (int)Stage.Walkway[Walkway_Index].Y), Stage.Walkway[Walkway_Index].Z);
            int Image;
            float Speed = MyMath.Lerp(0.1f, 1.5f);
            if (MyMath.GetRandomInteger(0, 1) == 0) Person[Person.Count - 1].Direction = new Vector2(Speed, 0);
            else Person[Person.Count - 1].Direction = new Vector2(-Speed, 0);
            Person[Person.Count - 1].Image = People[MyMath.GetRandomInteger(0, People.Length - 1)];
            for (int a = 0; a < number; a++)
            {
                Person.Add(new person());
                Walkway_Index = MyMath.GetRandomInteger(0, Stage.Walkway.Count - 1);
                Person[Person.Count - 1].Walkway = Stage.Walkway[Walkway_Index];
                Person[Person.Count - 1].Position = new Vector2(MyMath.GetRandomInteger((int)Stage.Walkway[Walkway_Index].X, (int)Stage.Walkway[Walkway_Index].Y), Stage.Walkway[Walkway_Index].Z);
                Speed = MyMath.Lerp(0.1f, 1.5f);
                if (MyMath.GetRandomInteger(0, 1) == 0) Person[Person.Count - 1].Direction = new Vector2(Speed, 0);
                else Person[Person.Count - 1].Direction = new Vector2(-Speed, 0);
                // Bystanders never share the target's texture, which keeps the target unique. This
                // loop needs at least two People textures to finish.
                do
                {
                    Image = MyMath.GetRandomInteger(0, People.Length - 1);
                } while (Person[0].Image == People[Image]);
                Person[Person.Count - 1].Image = People[Image];
            }
        }
        /// <summary>
        /// Moves people, plays the target's death animation after a kill, and hit-tests the
        /// crosshair. Scope.Target is reset to -1 and then set to the last person in list order
        /// whose head zone contains the crosshair, so when people overlap the one later in the list
        /// wins.
        /// </summary>
        void Person_Move()
        {
            Scope.Target = -1;
            for (int a = 0; a < Person.Count; a++)
            {
                // Once killed, the target stops walking. Its animation waits for slow motion to
                // end and then runs in two stages: the person sprite shrinks while fading over the
                // killer picture, then the killer picture sinks faster and faster until the thud.
                if (a == 0 && Scope.Shot == ShotResult.Killer)
                {
                    if (Slow_Mo == 0)
                    {
                        if (Scope.Death_Counter > 1)
                        {

                            // A new texture replaces the last one every frame of the shrink. Rows
                            // are copied from the top of the source, so the sprite loses its
                            // bottom rows as it sinks.
                            if (image_death != null) image_death.Dispose();
                            image_death = new Texture2D(GraphicsDevice, Person[0].Image.Width, (int)MathHelper.Lerp(0, Person[0].Image.Height, Scope.Death_Counter / Scope.Death_Counter_Max));
                            Color[] imageData = new Color[image_death.Width * image_death.Height];
                            Person[0].Image.GetData(0, new Rectangle(0, 0, image_death.Width, image_death.Height), imageData, 0, imageData.Length);
                            image_death.SetData(imageData);
                            Scope.Death_Counter--;
                        }
                        // The sink rate starts at Scope.Drop, which Init_Level sets to 0.01, and
                        // grows 10% per frame, so the fall accelerates.
                        if (Scope.Death_Counter == 1 && Scope.Killer_Counter > 1)
                        {
                            image_death.Dispose();
                            image_death = new Texture2D(GraphicsDevice, image_killer.Width, (int)MathHelper.Lerp(0, image_killer.Height, Scope.Killer_Counter / Scope.Killer_Counter_Max));
                            Color[] imageData = new Color[image_death.Width * image_death.Height];
                            image_killer.GetData(0, new Rectangle(0, 0, image_death.Width, image_death.Height), imageData, 0, imageData.Length);
                            image_death.SetData(imageData);
                            Scope.Killer_Counter -= Scope.Drop;
                            Scope.Drop *= 1.1f;
                            if (Scope.Killer_Counter <= 1) MySoundBank.PlayCue("thud");
                        }
                    }
                }
                else
                {
                    // People freeze during the slow-motion bullet and resume once Slow_Mo is 0.
                    if (!Slow_Mo_On || (Slow_Mo_On && Slow_Mo == 0)) Person[a].Position += Person[a].Direction;
                    // At either end of its walkway, a person is put back on the end point and
                    // turned around, so no one leaves the walkway.
                    if (Person[a].Position.X > Person[a].Walkway.Y)
                    {
                        Person[a].Position.X = Person[a].Walkway.Y;
                        Person[a].Direction *= -1;
                    }
                    if (Person[a].Position.X < Person[a].Walkway.X)
                    {
                        Person[a].Position.X = Person[a].Walkway.X;
                        Person[a].Direction *= -1;
                    }
                }
                if (Scope.Shot == ShotResult.None)
                {
                    // With Scale_Min 0.5, Laser_Position2 works out to 2 × (Position −
                    // Scope.Position). The test then reduces to the crosshair lying within 14
                    // pixels of a point 21.5 pixels above the person's position, in screen
                    // coordinates, whatever the zoom.
                    Vector2 Laser_Position2 = Man_Origin - (Scope.Position - (Person[a].Position - Man_Origin / Scale_Factor)) * Scale_Factor;
                    if (Vector2.Distance(Scope.Position, new Vector2(Person[a].Position.X, Person[a].Position.Y - (43 + 43 * Scale_Min)) + Laser_Position2) < 28 + 28 * Scale_Min)
                    {
                        Laser_Position = new Vector2(Person[a].Position.X, Person[a].Position.Y - 43 * Scale_Min);
                        // Accuracy is 42 minus three times that distance, so 42 is a dead centre
                        // and 0 is the edge. For example, 2 pixels off gives 36.
                        Accuracy = Math.Abs(Vector2.Distance(Scope.Position, new Vector2(Person[a].Position.X, Person[a].Position.Y - (43 + 43 * Scale_Min)) + Laser_Position2) - (28 + 28 * Scale_Min));
                        Wound_Position = Scope.Position;
                        Scope.Target = a;
                        // Each frame the target is in the sights after the phone has shown it adds
                        // a point of hesitation, which is taken off the level score and the grade.
                        if (Cell.Target_Aquired && a == 0) Score_Hesitation++;
                    }
                }
            }
        }
        /// <summary>
        /// Draws each person with the crosshair zoom. Whoever is under the crosshair before the
        /// shot is tinted light green. After a kill, the target is replaced by the stages of its
        /// death animation, and the red sight is drawn when fully zoomed.
        /// </summary>
        void Person_Draw()
        {
            for (int a = 0; a < Person.Count; a++)
            {
                if (a == 0)
                {
                    if (Scope.Shot == ShotResult.Killer)
                    {
                        if (Slow_Mo == 0)
                        {
                            if (image_death != null)
                            {

                                // Order matters: the killer picture goes down first, the
                                // shrinking, fading person sprite over it, then the bullet hole on
                                // top.
                                if (Scope.Death_Counter > 1)
                                {
                                    spriteBatch.Draw(image_killer, Scope.Position, null, Color.White, 0, (Scope.Position - (Person[a].Position - Man_Origin / Scale_Factor)) * Scale_Factor, Scale, SpriteEffects.None, 0);
                                    spriteBatch.Draw(image_death, Scope.Position, null, Color.Lerp(new Color(255, 255, 255, 0), Color.White, Scope.Death_Counter / Scope.Death_Counter_Max), 0, (Scope.Position - (new Vector2(Person[a].Position.X, Person[a].Position.Y + (Person[0].Image.Height - image_death.Height) / Scale_Factor) -
                                        new Vector2(image_death.Width / 2, Person[0].Image.Height / 2) / Scale_Factor)) * Scale_Factor, Scale, SpriteEffects.None, 0);
                                    spriteBatch.Draw(image_bullethole, Scope.Position, null, Color.White, 0, (Scope.Position - (Wound_Position - new Vector2(image_bullethole.Width / 2, image_bullethole.Height / 2) / Scale_Factor)) * Scale_Factor, Scale, SpriteEffects.None, 0);
                                }
                                else if (Scope.Killer_Counter > 1)
                                {
                                    spriteBatch.Draw(image_death, Scope.Position, null, Color.White, 0, (Scope.Position - (new Vector2(Person[a].Position.X, Person[a].Position.Y + (image_killer.Height - image_death.Height) / Scale_Factor) - new Vector2(image_death.Width / 2, image_killer.Height / 2) / Scale_Factor)) * Scale_Factor, Scale, SpriteEffects.None, 0);
                                    spriteBatch.Draw(image_bullethole, Scope.Position, null, Color.White, 0, (Scope.Position - (new Vector2(Wound_Position.X, Wound_Position.Y + (image_killer.Height - image_death.Height) / Scale_Factor) - new Vector2(image_bullethole.Width / 2, image_bullethole.Height / 2) / Scale_Factor)) * Scale_Factor, Scale, SpriteEffects.None, 0);
                                }
                            }
                        }
                        else spriteBatch.Draw(Person[a].Image, Scope.Position, null, Color.White, 0, (Scope.Position - (Person[a].Position - Man_Origin / Scale_Factor)) * Scale_Factor, Scale, SpriteEffects.None, 0);
                    }
                    else
                    {
                        if (Scope.Target == a && Scope.Shot == ShotResult.None) spriteBatch.Draw(Person[a].Image, Scope.Position, null, Color.LightGreen, 0, (Scope.Position - (Person[a].Position - Man_Origin / Scale_Factor)) * Scale_Factor, Scale, SpriteEffects.None, 0);
                        else spriteBatch.Draw(Person[a].Image, Scope.Position, null, Color.White, 0, (Scope.Position - (Person[a].Position - Man_Origin / Scale_Factor)) * Scale_Factor, Scale, SpriteEffects.None, 0);
                    }
                }
                else
                {
                    if (Scope.Target == a && Scope.Shot == ShotResult.None) spriteBatch.Draw(Person[a].Image, Scope.Position, null, Color.LightGreen, 0, (Scope.Position - (Person[a].Position - Man_Origin / Scale_Factor)) * Scale_Factor, Scale, SpriteEffects.None, 0);
                    else spriteBatch.Draw(Person[a].Image, Scope.Position, null, Color.White, 0, (Scope.Position - (Person[a].Position - Man_Origin / Scale_Factor)) * Scale_Factor, Scale, SpriteEffects.None, 0);
                }
            }
            // The sight shows only at full zoom with a target under the crosshair. Its alpha
            // alternates at random between full and half each frame, so it flickers.
            if (Scale == 1 && Scope.Shot == ShotResult.None && Scope.Target != -1)
            {
                if (MyMath.GetRandomInteger(0, 1) == 0) spriteBatch.Draw(image_sight, Scope.Position, null, Color.White, 0, (Scope.Position - (Laser_Position - new Vector2(image_sight.Width / 2, image_sight.Height / 2) / Scale_Factor)) * Scale_Factor, 1, SpriteEffects.None, 0);
                else spriteBatch.Draw(image_sight, Scope.Position, null, new Color(255, 255, 255, 128), 0, (Scope.Position - (Laser_Position - new Vector2(image_sight.Width / 2, image_sight.Height / 2) / Scale_Factor)) * Scale_Factor, 1, SpriteEffects.None, 0);
            }
        }
        /// <summary>
        /// Adds one drop at position, moving at an angle from −45 to 45 degrees with a speed of up
        /// to 8.
        /// </summary>
        void Blood_Create(Vector2 position)
        {
            Blood.Add(new blood());
            Blood[Blood.Count - 1].Position = position;
            Blood[Blood.Count - 1].Direction = MyMath.GetVector(MathHelper.ToRadians(MyMath.GetRandomInteger(-45, 45))) * MyMath.Lerp(0, 8);
        }
        /// <summary>
        /// Gravity adds 0.05 to each drop's downward speed every frame. A drop below Y 720 is
        /// removed, and a-- makes the loop recheck the index that now holds the next drop.
        /// </summary>
        void Blood_Move()
        {
            for (int a = 0; a < Blood.Count; a++)
            {
                Blood[a].Position += Blood[a].Direction;
                Blood[a].Direction += new Vector2(0, 0.05f);
                if (Blood[a].Position.Y > 720)
                {
                    Blood.RemoveAt(a);
                    a--;
                }
            }
        }
        /// <summary>
        /// Blood is drawn in the zoomed view like people, centred on each drop.
        /// </summary>
        void Blood_Draw()
        {
            for (int a = 0; a < Blood.Count; a++) spriteBatch.Draw(image_blood, Scope.Position, null, Color.Red, 0, (Scope.Position - (Blood[a].Position - new Vector2(image_blood.Width / 2, image_blood.Height / 2) / Scale_Factor)) * Scale_Factor, Scale, SpriteEffects.None, 0);
        }
        /// <summary>
        /// Adds the vehicles for the current Level. Each one randomly faces one way, starts just
        /// off the screen edge it enters from and waits 0 to 120 frames. Level 2 gets a boat at Y
        /// 720, level 9 gets a car on each of its two walkways and level 4 gets one car. No other
        /// level gets any.
        /// </summary>
        void Car_Create(int Car_Speed)
        {
            if (Level == 2)
            {
                Car.Add(new Vehicle());
                if (MyMath.GetRandomInteger(0, 1) == 0) Car[Car.Count - 1].Direction = Car_Speed;
                else Car[Car.Count - 1].Direction = -Car_Speed;
                Car[Car.Count - 1].Image = image_stage1boat;
                if (Car[Car.Count - 1].Direction == Car_Speed) Car[Car.Count - 1].Position.X = 0 - Car[Car.Count - 1].Image.Width / 2 * Scale_Min;
                else Car[Car.Count - 1].Position.X = 1280 + Car[Car.Count - 1].Image.Width / 2 * Scale_Min;
                Car[Car.Count - 1].Position.Y = 720;
                Car[Car.Count - 1].Wait = MyMath.GetRandomInteger(0, 120);
            }
            if (Level == 9)
            {
                Car.Add(new Vehicle());
                if (MyMath.GetRandomInteger(0, 1) == 0) Car[Car.Count - 1].Direction = Car_Speed;
                else Car[Car.Count - 1].Direction = -Car_Speed;
                int Image = MyMath.GetRandomInteger(0, 2);
                if (Image == 0) Car[Car.Count - 1].Image = image_stage5car1;
                if (Image == 1) Car[Car.Count - 1].Image = image_stage5car2;
                if (Image == 2) Car[Car.Count - 1].Image = image_stage5car3;
                if (Car[Car.Count - 1].Direction == Car_Speed) Car[Car.Count - 1].Position.X = 0 - Car[Car.Count - 1].Image.Width / 2 * Scale_Min;
                else Car[Car.Count - 1].Position.X = 1280 + Car[Car.Count - 1].Image.Width / 2 * Scale_Min;
                Car[Car.Count - 1].Position.Y = Stage.Walkway[0].Z + 60;
                Car[Car.Count - 1].Wait = MyMath.GetRandomInteger(0, 120);
                Car.Add(new Vehicle());
                if (MyMath.GetRandomInteger(0, 1) == 0) Car[Car.Count - 1].Direction = Car_Speed;
                else Car[Car.Count - 1].Direction = -Car_Speed;
                Image = MyMath.GetRandomInteger(0, 2);
                if (Image == 0) Car[Car.Count - 1].Image = image_stage5car1;
                if (Image == 1) Car[Car.Count - 1].Image = image_stage5car2;
                if (Image == 2) Car[Car.Count - 1].Image = image_stage5car3;
                if (Car[Car.Count - 1].Direction == Car_Speed) Car[Car.Count - 1].Position.X = 0 - Car[Car.Count - 1].Image.Width / 2 * Scale_Min;
                else Car[Car.Count - 1].Position.X = 1280 + Car[Car.Count - 1].Image.Width / 2 * Scale_Min;
                Car[Car.Count - 1].Position.Y = Stage.Walkway[1].Z + 60;
                Car[Car.Count - 1].Wait = MyMath.GetRandomInteger(0, 120);
            }
            if (Level == 4)
            {
                Car.Add(new Vehicle());
                if (MyMath.GetRandomInteger(0, 1) == 0) Car[Car.Count - 1].Direction = Car_Speed;
                else Car[Car.Count - 1].Direction = -Car_Speed;
                int Image = MyMath.GetRandomInteger(0, 2);
                if (Image == 0) Car[Car.Count - 1].Image = image_stage5car1;
                if (Image == 1) Car[Car.Count - 1].Image = image_stage5car2;
                if (Image == 2) Car[Car.Count - 1].Image = image_stage5car3;
                if (Car[Car.Count - 1].Direction == Car_Speed) Car[Car.Count - 1].Position.X = 0 - Car[Car.Count - 1].Image.Width / 2 * Scale_Min;
                else Car[Car.Count - 1].Position.X = 1280 + Car[Car.Count - 1].Image.Width / 2 * Scale_Min;
                Car[Car.Count - 1].Position.Y = Stage.Walkway[0].Z + 75;
                Car[Car.Count - 1].Wait = MyMath.GetRandomInteger(0, 120);
            }
        }
        /// <summary>
        /// Vehicles stop during the slow-motion bullet. Once a vehicle is more than half its scaled
        /// width past either edge, it may turn around, and cars may change picture, while the boat
        /// keeps its own. It is then placed off the edge it will enter from with a new random wait.
        /// </summary>
        void Car_Move()
        {
            if (!Slow_Mo_On || (Slow_Mo_On && Slow_Mo == 0))
            {
                for (int a = 0; a < Car.Count; a++)
                {
                    if (Car[a].Wait > 0) Car[a].Wait--;
                    else Car[a].Position.X += Car[a].Direction;
                    if (Car[a].Position.X > 1280 + Car[a].Image.Width / 2 * Scale_Min || Car[a].Position.X < 0 - Car[a].Image.Width / 2 * Scale_Min)
                    {
                        if (MyMath.GetRandomInteger(0, 1) == 0) Car[a].Direction *= -1;
                        if (Car[a].Image != image_stage1boat)
                        {
                            int Image = MyMath.GetRandomInteger(0, 2);
                            if (Image == 0) Car[a].Image = image_stage5car1;
                            if (Image == 1) Car[a].Image = image_stage5car2;
                            if (Image == 2) Car[a].Image = image_stage5car3;
                        }
                        if (Car[a].Direction > 0) Car[a].Position.X = 0 - Car[a].Image.Width / 2 * Scale_Min;
                        else Car[a].Position.X = 1280 + Car[a].Image.Width / 2 * Scale_Min;
                        Car[a].Wait = MyMath.GetRandomInteger(0, 120);
                    }
                }
            }
        }
        /// <summary>
        /// The origin is the bottom centre, so Position marks where the vehicle's bottom middle
        /// sits. Vehicles moving right are flipped horizontally, so the textures face left.
        /// </summary>
        void Car_Draw()
        {
            for (int a = 0; a < Car.Count; a++)
            {
                if (Car[a].Direction < 0) spriteBatch.Draw(Car[a].Image, Scope.Position, null, Color.White, 0, (Scope.Position - (Car[a].Position - new Vector2(Car[a].Image.Width / 2, Car[a].Image.Height) / Scale_Factor)) * Scale_Factor, Scale, SpriteEffects.None, 0);
                else spriteBatch.Draw(Car[a].Image, Scope.Position, null, Color.White, 0, (Scope.Position - (Car[a].Position - new Vector2(Car[a].Image.Width / 2, Car[a].Image.Height) / Scale_Factor)) * Scale_Factor, Scale, SpriteEffects.FlipHorizontally, 0);
            }
        }
        /// <summary>
        /// Turns a point on the stage image into screen coordinates at Scale_Min. The result is
        /// (640, 360) plus PointTo's vector from (1280, 720) toward the point, multiplied by the
        /// point's distance from (1280, 720) and by Scale_Min.
        /// </summary>
        Vector2 Find_Point(Vector2 position)
        {
            Vector2 Point = MyMath.PointTo(new Vector2(1280, 720), position);
            float Distance = (new Vector2(1280, 720) - position).Length();
            return new Vector2(640, 360) + Point * Distance * Scale_Min;
        }
        /// <summary>
        /// Pads Player_Score with leading zeros to six digits. For 38000, five characters are
        /// removed from "000000", which leaves "0" followed by "38000", giving "038000".
        /// </summary>
        void Update_Player_Score()
        {
            string Temp = Player_Score.ToString();
            int Temp_Length = Temp.Length;
            Show_Score = "000000";
            Show_Score = Show_Score.Remove(Show_Score.Length - Temp_Length, Temp_Length);
            Show_Score += Temp;
        }
        /// <summary>
        /// Back from any pad state leaves for the title. The fade blocks further input, so the
        /// press is handled once.
        /// </summary>
        void Help_Nav()
        {
            Control = GamePad.GetState((PlayerIndex)Primary_Pad);
            if (Control.Buttons.Back == ButtonState.Pressed)
            {
                FadeTo(state.Title);
                MySoundBank.PlayCue("click");
                Back_Pressed = true;
            }
        }
        void Help_Draw()
        {
            spriteBatch.Draw(image_help, Vector2.Zero, Color.White);
            spriteBatch.Draw(image_control_back, new Vector2(128, 648 - image_control_back.Height / 2), null, Color.White, 0, new Vector2(0, image_control_back.Height / 2), 1, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font, "BACK", new Vector2(128 + image_control_back.Width + 5, 648 - image_control_back.Height / 2 + 3), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.7f, SpriteEffects.None, 0);
        }
        /// <summary>
        /// Lists the items 40 pixels apart from Y 280. "Hardcore" shows its unlock condition and
        /// "Music" shows its state. The pointer beside the selected item sways by up to a pixel
        /// with Math.Sin(Pulse).
        /// </summary>
        void Draw_Main_Menu()
        {
            int X = 360, Spacer = 40, Y = 280;
            // Six items when bought and seven in trial. The count must match the wrap points in
            // Title_Nav.
            int Menu_Items_Number = 6;
            if (Guide.IsTrialMode) Menu_Items_Number++;
            for (int a = 0; a < Menu_Items_Number; a++)
            {
                spriteBatch.DrawString(Font, Menu_Items[a], new Vector2(X, a * Spacer + Y), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                if (Menu_Items[a] == "Hardcore")
                {
                    if (Hardcore_Unlocked) spriteBatch.DrawString(Font, Menu_Items[a], new Vector2(X, a * Spacer + Y), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                    else spriteBatch.DrawString(Font, Menu_Items[a] + " (Beat Level 30)", new Vector2(X, a * Spacer + Y), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);

                }
                else if (Menu_Items[a] == "Music")
                {
                    if (Music_Is_On) spriteBatch.DrawString(Font, Menu_Items[a] + " (on)", new Vector2(X, a * Spacer + Y), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                    else spriteBatch.DrawString(Font, Menu_Items[a] + " (off)", new Vector2(X, a * Spacer + Y), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                }
                else spriteBatch.DrawString(Font, Menu_Items[a], new Vector2(X, a * Spacer + Y), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                if (a == Menu_Selection) spriteBatch.Draw(image_menu_pointer, new Vector2(X - image_menu_pointer.Width - 5 + (float)Math.Sin(Pulse), a * Spacer + Y - image_menu_pointer.Height / 2), Color.White);
            }
        }
        /// <summary>
        /// Only records the target. FadeScreen raises Fade on later frames and makes the switch.
        /// </summary>
        void FadeTo(state next_state)
        {
            TargetState = next_state;
            FadeTarget = 255;
        }
        /// <summary>
        /// Fading out adds 15 per frame and reaches 255 in 17 frames. At 255 it sets State, runs
        /// the new state's Init and sets FadeTarget to 0. The second test then starts the fade-in
        /// in the same call, with 15 subtracted per frame down to 0. With both at 0, the second
        /// test keeps Fade at 0.
        /// </summary>
        void FadeScreen()
        {
            if (Fade < FadeTarget)
            {
                Fade += 15;
                if (Fade >= FadeTarget)
                {
                    Fade = FadeTarget;
                    State = TargetState;
                    // The Init methods run inside Draw, at the frame of full black, so their setup
                    // is hidden behind the overlay.
                    if (State == state.Title) Init_Title();
                    if (State == state.Highscores) Highscores_Init();
                    if (State == state.MIROVIA) MIROVIA_Init();
                    if (State == state.Play) Init_Level();
                    FadeTarget = 0;
                }
            }
            if (Fade >= FadeTarget)
            {
                Fade -= 15;
                if (Fade <= FadeTarget) Fade = FadeTarget;
            }
        }
        /// <summary>
        /// Only records the message. Error_Show opens it on the next Update in which the Guide is
        /// free.
        /// </summary>
        void Error_Call(PlayerIndex player, string title, string text, List<string> buttons, MessageBoxIcon alert)
        {
            Error.Player = player;
            Error.Show = true;
            Error.Requested = true;
            Error.Title = title;
            Error.Text = text;
            Error.Buttons = buttons;
            Error.Alert = alert;
        }
        /// <summary>
        /// Opens the recorded message box once the Guide is free. If the box cannot open, the
        /// request is dropped. When the box closes, its result is read and Error.Show is cleared,
        /// which lets Update run navigation again.
        /// </summary>
        void Error_Show()
        {
            if (Error.Show)
            {
                if (!Guide.IsVisible && Error.Requested)
                {
                    try
                    {
                        Error.Result = Guide.BeginShowMessageBox(Error.Player, Error.Title, Error.Text, Error.Buttons, 0, Error.Alert, null, null);
                        Error.Requested = false;
                    }
                    catch
                    {
                        Error.Show = false;
                    }
                }
                if (!Error.Requested && Error.Result.IsCompleted)
                {
                    int? Button = null;
                    // The quit dialog is recognised by its text, which must stay exactly "QUIT
                    // GAME?" as in Play_Nav. Button 1 is "Return To Title Screen".
                    if (Error.Text == "QUIT GAME?")
                    {
                        Button = Guide.EndShowMessageBox(Error.Result);
                        if (Button != null && Button == 1)
                        {
                            FadeTo(state.Title);
                        }
                    }
                    else Guide.EndShowMessageBox(Error.Result);
                    Error.Show = false;
                }
            }
        }
        /// <summary>
        /// Runs outside loading and splash. When the game stops being a trial, it records the
        /// purchase once. On the title the selection goes back to 0, because the menu loses its
        /// seventh item.
        /// </summary>
        void Check_Trial()
        {
            if (State != state.Load && State != state.Splash && !Guide.IsTrialMode && !I_Bought_Game)
            {
                I_Bought_Game = true;
                if (State == state.Title) Menu_Selection = 0;
            }
        }
        /// <summary>
        /// Called from Check_Profile on each frame until the data is loaded. The first call opens
        /// the storage device selector. When it completes, the container is opened and the save
        /// file is either created or read into savegamedata and copied to the live fields through
        /// Load_Set. A failure at each step resets flags so a later frame or a new Start tries
        /// again.
        /// </summary>
        void LoadData(SaveGameData data)
        {
            if (!Guide.IsVisible)
            {
                if (!StorageDeviceSelected)
                {
                    try
                    {
                        // StorageDeviceSelected marks that a selector has been opened. It stays
                        // set while the selector is up, so the selector is not reopened on each
                        // frame.
                        iasyncresult = Guide.BeginShowStorageDeviceSelector((PlayerIndex)Primary_Pad, null, null);
                        StorageDeviceSelected = true;
                    }
                    catch
                    {
                        Signed_In = false;
                        DataLoaded = false;
                        StorageDeviceSelected = false;
                        Press_Start = true;
                    }
                }
                if (StorageDeviceSelected && iasyncresult.IsCompleted)
                {
                    storagedevice = Guide.EndShowStorageDeviceSelector(iasyncresult);
                    // With no device chosen, nothing is loaded. DataLoaded is still set below, and
                    // Check_Profile clears it again on a later frame and the selector reopens.
                    if (storagedevice != null)
                    {
                        if (storagedevice.IsConnected)
                        {
                            try
                            {
                                container = storagedevice.OpenContainer(File_Name);
                            }
                            catch
                            {
                                // Clearing the flag skips the file work and leaves DataLoaded
                                // false, so the selector is shown again.
                                StorageDeviceSelected = false;
                            }
                            if (StorageDeviceSelected)
                            {
                                string Path = System.IO.Path.Combine(container.Path, File_Name + ".sav");
                                if (!File.Exists(Path))
                                {
                                    // The new file is created empty here. The save that Save_Game
                                    // requests writes it 120 counted frames later with
                                    // FileMode.Create.
                                    filestream = File.Open(Path, FileMode.CreateNew);
                                    CreateData();
                                    Save_Game("SAVING");
                                }
                                else
                                {
                                    try
                                    {
                                        filestream = File.Open(Path, FileMode.Open);
                                        XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
                                        // Load_Set copies the read values into Score,
                                        // Hardcore_Unlocked and the accuracy record, and refreshes
                                        // the highscore display.
                                        savegamedata = (SaveGameData)serializer.Deserialize(filestream);
                                        Load_Set();
                                    }
                                    catch
                                    {
                                        // An unreadable file resets the in-memory data and returns
                                        // to PRESS START with a message. The file stays on the
                                        // device, so the next attempt fails the same way until it
                                        // is removed.
                                        CreateData();
                                        Signed_In = false;
                                        DataLoaded = false;
                                        StorageDeviceSelected = false;
                                        Press_Start = true;
                                        Error_Call((PlayerIndex)Primary_Pad, "FILE CORRUPT", "The SAVE file has become corrupted.  Please use the Dashboard to remove the file named '" + File_Name + "' from the Storage Device.", new List<string> { "Ok" }, MessageBoxIcon.Alert);

                                    }
                                    
                                }
                                // Both the new-file and the read branches leave filestream open,
                                // so it is closed here, and the container is disposed with it.
                                filestream.Close();
                                container.Dispose();
                            }
                        }
                    }

                    // DataLoaded is set unless the container failed to open. With no device chosen,
                    // Check_Profile clears it again and retries on later frames.
                    if (StorageDeviceSelected) DataLoaded = true;
                }
            }
        }
        
        /// <summary>
        /// Runs from the save countdown. It writes only when Primary_Pad still has a signed-in
        /// profile, the device selector has finished and the chosen device is connected.
        /// FileMode.Create replaces the whole file with the values Save_Set copies in, and any
        /// failure shows a message.
        /// </summary>
        void SaveData()
        {
            if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] != null)
            {
                if (iasyncresult.IsCompleted)
                {
                    if (storagedevice != null)
                    {
                        if (storagedevice.IsConnected)
                        {
                            try
                            {
                                StorageContainer container = storagedevice.OpenContainer(File_Name);
                                string filePath = System.IO.Path.Combine(container.Path, File_Name + ".sav");
                                filestream = File.Open(filePath, FileMode.Create);
                                XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
                                Save_Set();
                                serializer.Serialize(filestream, savegamedata);
                                filestream.Close();
                                container.Dispose();
                            }
                            catch
                            {
                                Error_Call((PlayerIndex)Primary_Pad, "SAVE FAILED", "The SAVE file could not be written to the Storage Device.", new List<string> { "Ok" }, MessageBoxIcon.Alert);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Resets the in-memory scores to dotted names with score 0 and level 0, and clears the
        /// unlock and accuracy record. It does not touch the file until a save copies these values
        /// out.
        /// </summary>
        void CreateData()
        {
            for (int a = 0; a < Score.Length; a++)
            {
                Score[a].Name = "........";
                Score[a].Score = 0;
                Score[a].Level = 0;
            }
            Hardcore_Unlocked = false;
            Most_Accurate_Shot = 0;
            Most_Accurate_Name = "";
        }
        /// <summary>
        /// Copies the loaded save into the live fields. The loaded Score array must hold at least
        /// Score.Length entries.
        /// </summary>
        void Load_Set()
        {
            for (int a = 0; a < Score.Length; a++)
            {
                Score[a].Name = savegamedata.Score[a].Name;
                Score[a].Score = savegamedata.Score[a].Score;
                Score[a].Level = savegamedata.Score[a].Level;
            }
            Hardcore_Unlocked = savegamedata.Hardcore_Unlocked;
            Most_Accurate_Shot = savegamedata.Most_Accurate_Shot;
            Most_Accurate_Name = savegamedata.Most_Accurate_Name;
            // Rebuilds the cached highscore strings and name scales from the new data.
            Highscores_Init();
        }
        /// <summary>
        /// Copies the live fields into savegamedata just before it is serialised.
        /// </summary>
        void Save_Set()
        {
            for (int a = 0; a < Score.Length; a++)
            {
                savegamedata.Score[a].Name = Score[a].Name;
                savegamedata.Score[a].Score = Score[a].Score;
                savegamedata.Score[a].Level = Score[a].Level;
            }
            savegamedata.Hardcore_Unlocked = Hardcore_Unlocked;
            savegamedata.Most_Accurate_Shot = Most_Accurate_Shot;
            savegamedata.Most_Accurate_Name = Most_Accurate_Name;
        }
        /// <summary>
        /// Runs each frame after Start has been pressed, except while loading or on MIROVIA. It
        /// keeps a signed-in profile on Primary_Pad, asking for sign-in until there is one, and
        /// drives LoadData until the profile's data is loaded. If the storage device disappears, it
        /// sets loading to start over.
        /// </summary>
        void Check_Profile()
        {
            if (Uses_Data && !Press_Start && State != state.Load && State != state.MIROVIA)
            {
                // A missing profile, or a different gamertag on the same pad, drops any pending
                // save, the signed-in name and the loaded data, then opens sign-in. The new
                // profile's save is loaded afterwards.
                if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] == null || (Signed_In && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Gamertag != Primary_Player_Name))
                {
                    Signed_In = false;
                    SaveGameRequested = 0;
                    DataLoaded = false;
                    StorageDeviceSelected = false;
                    // Opens a one-pane sign-in that does not require LIVE. While it is up, Update
                    // skips this method.
                    Guide.ShowSignIn(1, false);
                }
                else
                {
                    if (!Signed_In)
                    {
                        Signed_In = true;
                        Primary_Player_Name = Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Gamertag;
                    }
                    // Loading repeats every frame until it finishes. A load that ended with no
                    // device chosen has storagedevice null, so the flags are cleared here and the
                    // selector opens again.
                    if (!DataLoaded) LoadData(savegamedata);
                    else if (storagedevice == null)
                    {
                        DataLoaded = false;
                        StorageDeviceSelected = false;
                    }
                }
                // Removing the storage device after loading clears DataLoaded. The LOADING bar
                // then shows and LoadData starts over with the selector.
                if (storagedevice != null && !storagedevice.IsConnected && DataLoaded)
                {
                    DataLoaded = false;
                    StorageDeviceSelected = false;
                }
            }
        }
        /// <summary>
        /// Only starts the save countdown and sets its banner text. SaveData does the writing 120
        /// counted frames later. Calling it again during a countdown restarts the count at 120.
        /// </summary>
        void Save_Game(string text)
        {
            SaveGameRequested = 120;
            Save_Text = text;
        }
    }
}
