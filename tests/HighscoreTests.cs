/*
 * Drives the game through Session to check the highscore table. A lost round whose score beats the
 * last row asks for a name on the console, sorts the row in and saves it. Separately, the
 * Highscores screen formats the rows of a save written before the game starts. That save comes
 * from the before argument of Session.Play, which runs ahead of the game.
 */
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using static Head_Shot_2.Tests.ProfileTests;

namespace Head_Shot_2.Tests;

public class HighscoreTests
{
    [Fact]
    public void A_lost_round_that_beats_the_table_takes_a_name_sorts_it_in_and_saves_else_returns_to_the_title()
    {
        // The before argument writes rows 9000 down to 500, so a score of 4210 beats the last row.
        Session.Play(s =>
        {
            s.ToRound();
            // Setting Player_Score directly gives the round a high score without playing levels,
            // and firing at nobody then loses it.
            s.Set("Player_Score", 4210);
            s.FireAtNobody();
            Assert.True(s.Get<bool>("Lose"));
            s.Press(Session.A);
            s.WaitFor(() => s.Printed.Contains("NEW HIGHSCORE!"));
            // The name dialog offers the OS user name as its default, printed in brackets.
            Assert.Contains("Enter Name [" + Environment.UserName + "]", s.Printed);
            s.Answer("Sharpshooter Sam!");
            // SaveGameRequested back at 0 means the save has finished, so the file read below
            // already holds the new row.
            s.WaitFor(() => s.State == "Highscores" && s.Get<int>("SaveGameRequested") == 0);
            score[] table = s.Get<score[]>("Score");
            // 4210 lands between 5000 and 4000 at index 5, and the old last row, 500, drops off.
            Assert.Equal(new[] { 9000, 8000, 7000, 6000, 5000, 4210, 4000, 3000, 2000, 1000 }, table.Select(row => row.Score));
            // The 17-character name is kept to its first 15 characters, and the row records level
            // 1, the level lost.
            Assert.Equal(("Sharpshooter Sa", 4210, 1), Row(table[5]));
            Assert.Equal("004210", s.Get<string[]>("Highscores_Display")[5]);
            Assert.Equal(("Sharpshooter Sa", 4210, 1), Row(ReadSave(s).Score[5]));

            s.Press(Session.Back);
            s.ToTitle();
            s.ToRound();
            s.FireAtNobody();
            s.Press(Session.A);
            s.ToTitle();
            // Splitting on the banner and skipping the first piece counts how often it was
            // printed; once means the second, fresh round went straight back to the title.
            Assert.Single(s.Printed.Split("NEW HIGHSCORE!").Skip(1));
        }, s => WriteSave(s, Table(9000, 8000, 7000, 6000, 5000, 4000, 3000, 2000, 1000, 500)));
    }

    [Fact]
    public void Highscores_shows_the_loaded_rows_padded_with_long_names_kept_in_the_margin_and_Back_returns()
    {
        // Scores of one to six digits show the zero padding at each width, and row 0 gets a wide
        // name of 15 W's.
        Game1.SaveGameData data = Table(123456, 80000, 7000, 600, 50, 4, 3, 2, 1, 0);
        data.Score[0].Name = "WWWWWWWWWWWWWWW";
        data.Most_Accurate_Shot = 987;
        data.Most_Accurate_Name = "Eagle";
        Session.Play(s =>
        {
            s.ToMenu();
            s.Pick(3);
            s.WaitFor(() => s.State == "Highscores" && s.Idle);
            Assert.Equal(new[] { "123456", "080000", "007000", "000600", "000050", "000004", "000003", "000002", "000001", "000000" }, s.Get<string[]>("Highscores_Display"));
            float[] scale = s.Get<float[]>("Highscores_Scale");
            float wide = s.Get<SpriteFont>("Font_Large").MeasureString(data.Score[0].Name).X * scale[0];
            // Row 0's scale must bring the wide name to between 400 and 412 pixels, with 0.01 of
            // slack for float rounding.
            Assert.InRange(wide, 400, 540 - 128 + 0.01f);
            // Every other row keeps the plain 0.75 scale.
            Assert.All(scale.Skip(1), a => Assert.Equal(0.75f, a));
            s.Press(Session.Back);
            s.ToTitle();
        }, s => WriteSave(s, data));
    }
}
