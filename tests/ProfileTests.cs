/*
 * Covers profile sign-in and the save file. The helpers write and read SaveGameData as XML at
 * Session.SaveFile and build ten-row tables, and they are internal static so that the other test
 * classes import them with using static. The facts check that Start signs a profile in and writes
 * a blank save, and that an existing save is loaded while an unreadable one is reported. They also
 * cover the quit dialog in a round, the trial stop at level 5, and a lost pad holding the round.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace Head_Shot_2.Tests;

public class ProfileTests
{
    internal static void WriteSave(Session s, Game1.SaveGameData data)
    {
        // File.Create fails when the folder is missing, so the folder is made first.
        Directory.CreateDirectory(Path.GetDirectoryName(s.SaveFile));
        using (FileStream file = File.Create(s.SaveFile)) new XmlSerializer(typeof(Game1.SaveGameData)).Serialize(file, data);
    }

    internal static Game1.SaveGameData ReadSave(Session s)
    {
        using (FileStream file = File.OpenRead(s.SaveFile)) return (Game1.SaveGameData)new XmlSerializer(typeof(Game1.SaveGameData)).Deserialize(file);
    }

    /// <summary>
    /// Takes at least ten scores, in the order given and unsorted; rows are named Player 0 to
    /// Player 9 with levels 1 to 10.
    /// </summary>
    internal static Game1.SaveGameData Table(params int[] scores)
    {
        Game1.SaveGameData data = new Game1.SaveGameData();
        for (int a = 0; a < 10; a++) data.Score[a] = new score { Name = "Player " + a, Score = scores[a], Level = a + 1 };
        return data;
    }

    /// <summary>
    /// As a tuple, a row compares its three fields by value rather than comparing score objects.
    /// </summary>
    internal static (string, int, int) Row(score row) => (row.Name, row.Score, row.Level);

    [Fact]
    public void Start_signs_a_profile_in_and_saves_blank_scores_then_Back_returns_to_press_start()
    {
        Session.Play(s =>
        {
            s.ToTitle();
            // Before Start there is no save yet.
            Assert.False(File.Exists(s.SaveFile));
            s.Press(Session.Start);
            s.WaitFor(() => s.InMenu);
            Assert.Equal(0, s.Get<int>("Primary_Pad"));
            // Start on pad one makes pad 0 the primary pad, and ShowSignIn names its profile after
            // the OS user.
            Assert.Equal(Environment.UserName, Gamer.SignedInGamers[PlayerIndex.One].Gamertag);
            Game1.SaveGameData saved = ReadSave(s);
            // A new save holds ten blank rows of eight dots, each with score 0 and level 0.
            Assert.All(saved.Score, row => Assert.Equal(("........", 0, 0), Row(row)));
            Assert.False(saved.Hardcore_Unlocked);
            // Another profile signing in on the pad takes its place and loads the save again.
            Gamer.SignedInGamers.Pads[0] = new SignedInGamer { Gamertag = "Other" };
            s.WaitFor(() => s.Get<string>("Primary_Player_Name") == "Other" && s.InMenu);
            s.Press(Session.Back);
            // Back from the menu returns to press start.
            Assert.True(s.Get<bool>("Press_Start"));
        });
    }

    [Fact]
    public void An_existing_save_is_read_into_the_tables()
    {
        Game1.SaveGameData data = Table(9000, 8000, 7000, 6000, 5000, 4000, 3000, 2000, 1000, 500);
        // Non-default values for Hardcore and the accuracy record make their loading visible.
        data.Hardcore_Unlocked = true;
        data.Most_Accurate_Shot = 950;
        data.Most_Accurate_Name = "Eagle";
        Session.Play(s =>
        {
            s.ToMenu();
            score[] table = s.Get<score[]>("Score");
            Assert.Equal(data.Score.Select(Row), table.Select(Row));
            Assert.True(s.Get<bool>("Hardcore_Unlocked"));
            Assert.Equal(950, s.Get<int>("Most_Accurate_Shot"));
            // The display strings are built from the loaded table.
            Assert.Equal("009000", s.Get<string[]>("Highscores_Display")[0]);
        }, s => WriteSave(s, data));
    }

    [Fact]
    public void An_unreadable_save_resets_the_data_and_shows_FILE_CORRUPT_at_press_start()
    {
        Session.Play(s =>
        {
            s.ToTitle();
            s.Press(Session.Start);
            // Text that isn't XML makes the load fail. The game stays at press start with
            // DataLoaded false and shows FILE CORRUPT in a message box.
            s.WaitFor(() => s.Printed.Contains("FILE CORRUPT"));
            Assert.True(s.Get<bool>("Press_Start"));
            Assert.False(s.Get<bool>("DataLoaded"));
            // The failed load leaves every score at 0.
            Assert.All(s.Get<score[]>("Score"), row => Assert.Equal(0, row.Score));
            // An empty line answers the dialog, and the game stays on the title.
            s.Answer("");
            s.WaitFor(() => !s.Asking);
            Assert.Equal("Title", s.State);
        }, s =>
        {
            Directory.CreateDirectory(Path.GetDirectoryName(s.SaveFile));
            File.WriteAllText(s.SaveFile, "not a save");
        });
    }

    [Fact]
    public void Back_in_a_round_asks_to_quit_Keep_Playing_plays_on_and_the_second_button_returns_to_the_title()
    {
        Session.Play(s =>
        {
            s.ToRound();
            s.Press(Session.Back);
            s.WaitFor(() => s.Printed.Contains("QUIT GAME?"));
            // BeginShowMessageBox numbers the buttons from 1.
            Assert.Contains("1. Keep Playing", s.Printed);
            Assert.Contains("2. Return To Title Screen", s.Printed);
            // The Guide opened mid-round, so the round is paused behind it.
            Assert.True(s.Get<bool>("Pause"));
            // 1 picks button index 0, Keep Playing.
            s.Answer("1");
            s.WaitFor(() => !s.Asking);
            s.Frames(20);
            Assert.Equal("Play", s.State);
            Assert.True(s.Idle);
            s.Press(Session.Start);
            // The pause outlives the dialog, and only Start clears it.
            Assert.False(s.Get<bool>("Pause"));

            s.Press(Session.Back);
            // Three pieces after the split mean the prompt has been printed twice.
            s.WaitFor(() => s.Printed.Split("QUIT GAME?").Length == 3);
            s.Answer("2");
            s.ToTitle();
            // 2 picks Return To Title Screen, which sets Level back to 0.
            Assert.Equal(0, s.Get<int>("Level"));
        });
    }

    [Fact]
    public void In_trial_mode_level_5_stops_play_and_B_asks_for_a_LIVE_profile()
    {
        Session.Play(s =>
        {
            s.ToMenu();
            // ToRound starts the level after the one set, so 4 leads to level 5, where trial mode
            // stops play.
            s.Set("Level", 4);
            s.ToRound();
            Assert.Equal(5, s.Get<int>("Level"));
            s.Press(Session.A);
            // A, which otherwise shows the cell, does nothing here.
            Assert.False(Session.Of<bool>(s.Get<object>("Cell"), "Show"));
            s.Press(Session.B);
            s.WaitFor(() => s.Printed.Contains("A LIVE profile is also required"));
            // ShowMarketplace prints a line naming the marketplace, so this line's absence shows
            // it was never called.
            Assert.DoesNotContain("marketplace", s.Printed);
            s.Answer("");
        });
    }

    [Fact]
    public void A_pad_lost_mid_round_shows_CONTROLLER_DISCONNECTED_and_holds_the_game_until_answered()
    {
        Session.Play(s =>
        {
            s.ToRound();
            // Detaching the virtual pad is how a pad is lost mid-round.
            s.Unplug();
            s.WaitFor(() => s.Printed.Contains("CONTROLLER 1 DISCONNECTED"));
            Vector2 walker = Session.Of<Vector2>(s.People[1], "Position");
            s.Frames(30);
            // Person 1 stands still for 30 frames, so the round is held while the dialog is up.
            Assert.Equal(walker, Session.Of<Vector2>(s.People[1], "Position"));
            s.Answer("");
            // Answered, the round runs a frame, finds the pad still gone, and asks again.
            s.WaitFor(() => s.Printed.Split("DISCONNECTED").Length == 3);
            s.Answer("");
        });
    }
}
