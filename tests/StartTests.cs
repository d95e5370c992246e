/*
 * Drives the game through the Session harness to check startup: it begins in Load with a 1280x720
 * back buffer, has its textures and font loaded by Splash, then moves on to Title, where Back
 * exits.
 */
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Head_Shot_2.Tests;

public class StartTests
{
    [Fact]
    public void Start_loads_everything_shows_the_splash_then_the_title_and_Back_exits()
    {
        Session.Play(s =>
        {
            Assert.Equal("Load", s.State);
            Assert.Equal(1280, s.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(720, s.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            s.WaitFor(() => s.State == "Splash");
            Assert.All(s.Get<Texture2D[]>("People"), Assert.NotNull);
            Assert.All(s.Get<Texture2D[]>("image_covers"), Assert.NotNull);
            Assert.NotNull(s.Get<Texture2D>("image_bullethole"));
            Assert.NotNull(s.Get<SpriteFont>("Font_Large"));
            int splash = 0;
            // Counts predicate checks until Title appears, which bounds how long the splash stays
            // up.
            s.WaitFor(() => { splash++; return s.State == "Title"; });
            Assert.InRange(splash, 120, 160);
            s.ToTitle();
            Assert.True(s.Get<bool>("Press_Start"));
            // Press_Start must already be set, so Back is pressed on the title screen.
            s.Press(Session.Back);
            Assert.True(s.Exited);
        });
    }
}
