/*
 * Plays rounds with Session's stick and trigger. Person 0 is the wanted target: a head shot on
 * them wins and carries the score into the next level, while shooting anyone else or running out
 * the shot clock loses. The facts also cover pause, levels cycling with growing crowds and with
 * vehicles, and Hardcore unlocking at level 30. Crowd computes the expected head count from the
 * stage's walkways.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using static Head_Shot_2.Tests.ProfileTests;

namespace Head_Shot_2.Tests;

public class RoundTests
{
    /// <summary>
    /// Takes Y − X as each walkway's length and counts perScreen people per 1280 pixels, truncated,
    /// plus one. For example, walkways totalling 2560 pixels at 20 per screen give 1 + 40 = 41.
    /// </summary>
    static int Crowd(Session s, float perScreen)
    {
        List<Vector3> walkways = Session.Of<List<Vector3>>(s.Get<object>("Stage"), "Walkway");
        return 1 + (int)(walkways.Sum(w => w.Y - w.X) * perScreen / 1280);
    }

    [Fact]
    public void A_head_shot_wins_the_round_and_A_goes_on_to_the_next_level_with_the_score()
    {
        Session.Play(s =>
        {
            s.ToRound();
            Assert.Equal(1, s.Get<int>("Level"));
            Assert.Equal(Crowd(s, 20), s.People.Count);
            Texture2D wanted = Session.Of<Texture2D>(s.People[0], "Image");
            // Only person 0 wears the wanted image.
            Assert.All(s.People.Cast<object>().Skip(1), p => Assert.NotSame(wanted, Session.Of<Texture2D>(p, "Image")));
            // Level 1 has no vehicle.
            Assert.Empty(s.Get<System.Collections.IList>("Car"));

            object cell = s.Get<object>("Cell");
            s.Press(Session.A);
            Assert.True(Session.Of<bool>(cell, "Show"));
            float clock = s.Get<float>("Shoot_Timer");
            s.Frames(5);
            // The clock still runs while the cell is shown. With a variable time step it drops by
            // exactly one a frame, here 5 over 5 frames.
            Assert.Equal(clock - 5, s.Get<float>("Shoot_Timer"));
            s.Press(Session.A);
            Assert.False(Session.Of<bool>(cell, "Show"));

            // A zero offset aims at the centre of the target's head.
            s.Shoot(0, Vector2.Zero);
            Assert.Equal("Killer", s.Shot);
            // An accurate shot runs the slow-motion bullet before the win.
            Assert.True(s.Get<bool>("Slow_Mo_On"));
            Assert.False(s.Get<bool>("Win"));
            s.WaitFor(() => s.Get<bool>("Win"));
            // By the time Win is set, the slow motion has run down to 0.
            Assert.Equal(0, s.Get<float>("Slow_Mo"));
            Assert.Equal(100, s.Get<System.Collections.IList>("Blood").Count);
            s.WaitFor(() => s.Get<float>("Win_Level_Counter") == 0);
            int score = s.Get<int>("Player_Score");
            // A centred shot earns 850 to 1000 for accuracy. Level 1 starts from nothing, so the
            // score is just the two bonuses.
            Assert.InRange(s.Get<int>("Score_Bonus_Accuracy"), 850, 1000);
            Assert.Equal(s.Get<int>("Score_Bonus_Accuracy") + s.Get<int>("Score_Bonus_Time"), score);
            Assert.Equal(score.ToString("000000"), s.Get<string>("Show_Score"));

            // A goes on to level 2 and keeps the score.
            s.Press(Session.A);
            s.WaitFor(() => s.State == "Play" && s.Idle && s.Get<int>("Level") == 2);
            Assert.False(s.Get<bool>("Win"));
            Assert.Equal(score, s.Get<int>("Player_Score"));
            // Level 2 has the boat.
            Assert.Same(s.Get<Texture2D>("image_stage1boat"), Session.Of<Texture2D>(s.Get<System.Collections.IList>("Car").Cast<object>().Single(), "Image"));
        });
    }

    [Fact]
    public void Another_person_or_the_shot_clock_loses_and_an_off_centre_hit_wins_at_once_with_its_grade()
    {
        Session.Play(s =>
        {
            s.ToRound();
            // The last person can't be the target at index 0, and no later head can win the
            // overlap.
            s.Shoot(s.People.Count - 1, Vector2.Zero);
            Assert.True(s.Get<bool>("Lose"));
            Assert.Equal("Innocent", s.Shot);
            s.Press(Session.A);
            s.ToTitle();

            s.ToRound();
            s.Press(Session.A);
            s.Set("Shoot_Timer", 3f);
            // With the clock at 3 and one unit lost a frame, three frames run it out.
            s.Frames(3);
            Assert.True(s.Get<bool>("Lose"));
            Assert.Equal("Miss", s.Shot);
            s.Press(Session.A);
            s.ToTitle();

            s.ToRound();
            // Nine pixels below the head's centre is 27 of the circle's 42: accuracy about 15.
            s.Shoot(0, new Vector2(0, 9));
            // An off-centre hit skips the slow motion and wins at once.
            Assert.False(s.Get<bool>("Slow_Mo_On"));
            Assert.True(s.Get<bool>("Win"));
            float accuracy = s.Get<float>("Accuracy");
            Assert.InRange(accuracy, 10, 20);
            int bonus = s.Get<int>("Score_Bonus_Accuracy");
            // With an accuracy of 15, the bonus is 1000 × 15 / 42 = 357.14, truncated to 357.
            Assert.Equal((int)MathHelper.Lerp(0, 1000, accuracy / 42), bonus);
            float level = Math.Min(bonus + s.Get<float>("Shoot_Timer") - s.Get<int>("Score_Hesitation"), 1760);
            // The total is capped at 1760 and scaled to grades 0 to 17. For example, a total of
            // 880 gives 17 × 880 / 1760 = 8.5, truncated to grade 8.
            Assert.Equal((int)(17 * level / 1760), s.Get<int>("Grade"));
        });
    }

    [Fact]
    public void Start_pauses_and_resumes_a_round_and_a_result_screen_ignores_it()
    {
        Session.Play(s =>
        {
            s.ToRound();
            s.Press(Session.Start);
            Assert.True(s.Get<bool>("Pause"));
            Vector2 walker = Session.Of<Vector2>(s.People[1], "Position");
            s.Frames(10);
            // While paused, person 1 doesn't move.
            Assert.Equal(walker, Session.Of<Vector2>(s.People[1], "Position"));
            s.Press(Session.Start);
            Assert.False(s.Get<bool>("Pause"));
            s.Frames(2);
            // Two frames after resuming, person 1 has moved.
            Assert.NotEqual(walker, Session.Of<Vector2>(s.People[1], "Position"));

            s.FireAtNobody();
            Assert.True(s.Get<bool>("Lose"));
            s.Press(Session.Start);
            // On the lose screen, Start doesn't pause.
            Assert.False(s.Get<bool>("Pause"));
        });
    }

    [Fact]
    public void After_level_10_the_stages_repeat_with_five_more_people_up_to_50_and_vehicles_on_levels_4_and_9()
    {
        Session.Play(s =>
        {
            // Trial mode would stop play at level 5.
            Guide.IsTrialMode = false;
            s.ToMenu();
            foreach ((int level, int cars) in new[] { (4, 1), (9, 2) })
            {
                // ToRound starts the level after the one set; level 4 has one vehicle and level 9
                // has two.
                s.Set("Level", level - 1);
                s.ToRound();
                Assert.Equal(level, s.Get<int>("Level"));
                Assert.Equal(cars, s.Get<System.Collections.IList>("Car").Count);
                s.QuitRound();
            }
            s.Set("Level", 10);
            s.ToRound();
            Assert.Equal(1, s.Get<int>("Level"));
            Assert.Equal(25, s.Get<float>("Max_People"));
            // After level 10 the stages start again at level 1 with Max_People at 25, five more
            // than the 20 of the first cycle.
            Assert.Equal(Crowd(s, 25), s.People.Count);
            s.QuitRound();

            s.Set("Level", 10);
            s.Set("Max_People", 50f);
            s.ToRound();
            // A new cycle that starts from 50 stays at 50.
            Assert.Equal(50, s.Get<float>("Max_People"));
        });
    }

    [Fact]
    public void Winning_level_30_unlocks_and_saves_Hardcore_once_and_Hardcore_starts_at_level_30()
    {
        Session.Play(s =>
        {
            Guide.IsTrialMode = false;
            s.ToMenu();
            // Locked, Hardcore does nothing.
            s.Pick(1);
            s.Frames(20);
            Assert.Equal("Title", s.State);

            // Only the stage's Level field is moved, to 29, and the win below must then unlock
            // Hardcore.
            Session.SetOf(s.Get<object>("Stage"), "Level", 29);
            s.ToRound();
            s.Shoot(0, Vector2.Zero);
            s.WaitFor(() => s.Get<bool>("Hardcore_Unlocked"));
            // The save banner names the unlock.
            Assert.Equal("SAVING (HARDCORE MODE ULOCKED)", s.Get<string>("Save_Text"));
            s.WaitFor(() => s.Get<int>("SaveGameRequested") == 0);
            Assert.True(ReadSave(s).Hardcore_Unlocked);
            s.Press(Session.A);
            // A after the win starts no second save, so the unlock is saved only once.
            Assert.Equal(0, s.Get<int>("SaveGameRequested"));
            s.WaitFor(() => s.State == "Play" && s.Idle);
            s.QuitRound();

            // Item 1, now unlocked, starts Hardcore at stage level 30 with 35 people and a score
            // of 38000 already on the board.
            s.Pick(1);
            s.WaitFor(() => s.State == "Play" && s.Idle);
            Assert.Equal(30, Session.Of<int>(s.Get<object>("Stage"), "Level"));
            Assert.Equal(35, s.Get<float>("Max_People"));
            Assert.Equal(Crowd(s, 35), s.People.Count);
            Assert.Equal(38000, s.Get<int>("Player_Score"));
            Assert.Equal("038000", s.Get<string>("Show_Score"));
        });
    }
}
