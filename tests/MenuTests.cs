/*
 * Checks the title menu while the game is in trial mode. Its seven items wrap at both ends,
 * whether moved by the d-pad or a held stick. Item 5 toggles the music. Item 6 asks through a
 * console dialog, and it drops out of the menu once Guide.IsTrialMode is false, leaving six items.
 */
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace Head_Shot_2.Tests;

public class MenuTests
{
    [Fact]
    public void In_trial_the_menu_holds_seven_items_and_wraps_at_both_ends_one_item_a_push()
    {
        Session.Play(s =>
        {
            s.ToMenu();
            // Six pushes from item 0 reach item 6, the last.
            for (int a = 1; a <= 6; a++)
            {
                s.Press(Session.Down);
                Assert.Equal(a, s.Get<int>("Menu_Selection"));
            }
            // Down from the last item wraps to 0, and Up from 0 wraps back to 6.
            s.Press(Session.Down);
            Assert.Equal(0, s.Get<int>("Menu_Selection"));
            s.Press(Session.Up);
            Assert.Equal(6, s.Get<int>("Menu_Selection"));
            // The stick held down for many frames moves one item, as the d-pad does.
            s.Stick(0, 1);
            s.Frames(20);
            s.Stick(0, 0);
            s.Frames(1);
            // Twenty frames of full stick must move a single item, here from 6 around to 0.
            Assert.Equal(0, s.Get<int>("Menu_Selection"));
            s.Stick(0, -1);
            s.Frames(20);
            s.Stick(0, 0);
            s.Frames(1);
            Assert.Equal(6, s.Get<int>("Menu_Selection"));
        });
    }

    [Fact]
    public void Music_turns_the_music_off_and_on()
    {
        Session.Play(s =>
        {
            s.ToMenu();
            s.Pick(5);
            // Music starts on, so the A pressed inside Pick turns it off; the selection stays on
            // 5, so a second A turns it back on.
            Assert.False(s.Get<bool>("Music_Is_On"));
            s.Press(Session.A);
            Assert.True(s.Get<bool>("Music_Is_On"));
        });
    }

    [Fact]
    public void Unlock_Full_Game_asks_for_a_LIVE_profile_and_goes_when_trial_mode_ends()
    {
        Session.Play(s =>
        {
            s.ToMenu();
            s.Pick(6);
            s.WaitFor(() => s.Printed.Contains("A LIVE profile is also required"));
            // An empty line picks the focused button and closes the dialog.
            s.Answer("");
            s.WaitFor(() => !s.Asking);
            // Ending trial mode while the menu is showing takes the unlock item away.
            Guide.IsTrialMode = false;
            s.Frames(1);
            Assert.Equal(0, s.Get<int>("Menu_Selection"));
            s.Press(Session.Up);
            // The selection falls back from 6 to 0, and Up now wraps to 5, so only six items
            // remain.
            Assert.Equal(5, s.Get<int>("Menu_Selection"));
            s.Press(Session.Down);
            Assert.Equal(0, s.Get<int>("Menu_Selection"));
        });
    }
}
