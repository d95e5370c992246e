/*
 * Checks two screens reached from the title menu. How To Play is item 2, and the MIROVIA cover
 * carousel is item 4. The carousel slides one cover a push or cover by cover while the stick is
 * held, wraps between covers 17 and 0, and zooms in and out. Back leaves either screen for the
 * title.
 */
using Xunit;

namespace Head_Shot_2.Tests;

public class ScreenTests
{
    [Fact]
    public void How_To_Play_shows_the_help_and_Back_returns_to_the_title()
    {
        Session.Play(s =>
        {
            s.ToMenu();
            s.Pick(2);
            s.WaitFor(() => s.State == "Help" && s.Idle);
            s.Press(Session.Back);
            s.ToTitle();
        });
    }

    [Fact]
    public void The_catalogue_slides_one_cover_a_push_wraps_at_both_ends_zooms_and_Back_returns()
    {
        Session.Play(s =>
        {
            s.ToMenu();
            s.Pick(4);
            s.WaitFor(() => s.State == "MIROVIA" && s.Idle);
            object carousel = s.Get<object>("MIROVIA");
            // Cover reads the current cover index, and Slid waits for Move_Duration to reach 0, so
            // each push lands after the last slide has ended.
            int Cover() => Session.Of<int>(carousel, "Image");
            void Slid() => s.WaitFor(() => Session.Of<int>(carousel, "Move_Duration") == 0);
            // The carousel opens on cover 9.
            Assert.Equal(9, Cover());
            s.Press(Session.Right);
            Slid();
            Assert.Equal(10, Cover());
            s.Press(Session.Left);
            Slid();
            Assert.Equal(9, Cover());
            // The stick held right slides on cover by cover, past the last to the first.
            s.Stick(1, 0);
            s.WaitFor(() => Cover() == 17);
            // Seeing 17 and then 0 shows the wrap from the last cover to the first.
            s.WaitFor(() => Cover() == 0);
            s.Stick(0, 0);
            Slid();
            // After the stick is let go, the slide already under way ends on cover 1.
            Assert.Equal(1, Cover());
            s.Press(Session.Left);
            Slid();
            s.Press(Session.Left);
            Slid();
            // Two Lefts from cover 1 wrap round to 17.
            Assert.Equal(17, Cover());

            // Each of A, B and Back must shrink a zoomed cover and leave the carousel open.
            foreach (int shrink in new[] { Session.A, Session.B, Session.Back })
            {
                s.Press(Session.A);
                // Zoom_Timer reaches 20 once the zoom has finished.
                s.WaitFor(() => Session.Of<float>(carousel, "Zoom_Timer") == 20);
                s.Press(shrink);
                Assert.False(Session.Of<bool>(carousel, "Is_Zoomed"));
                s.WaitFor(() => Session.Of<float>(carousel, "Zoom_Timer") == 0);
                Assert.Equal("MIROVIA", s.State);
            }
            // Back from an unzoomed carousel returns to the title.
            s.Press(Session.Back);
            s.ToTitle();
        });
    }
}
