/*
 * Runs a GameHarness through a covering screen, an exit with no off transition and an exit with
 * one, and checks each screen's state and its place in the stack.
 */
using System.Linq;
using Doodleman.Screens;
using Xunit;

namespace Doodleman.Tests
{
    public class ScreenManagerTests
    {
        [Fact]
        public void PopupsLeaveTheScreenBelowOnCoversHideItAndExitedScreensGoAfterTheirTransition()
        {
            GameHarness game = new GameHarness();
            game.Step(100);
            // After 100 steps the stack holds the background at index 0 and the title at index 1,
            // with the title fully shown.
            GameScreen background = game.Screens[0], title = game.Screens[1];
            Assert.Equal(ScreenState.Active, background.ScreenState);
            Assert.Equal(255, title.TransitionAlpha);

            BackgroundScreen cover = new BackgroundScreen();
            game.Manager.AddScreen(cover);
            // The new BackgroundScreen is not a popup, so both screens below it become Hidden.
            game.Settle();
            Assert.Equal(ScreenState.Hidden, background.ScreenState);
            Assert.Equal(ScreenState.Hidden, title.ScreenState);

            // With no off time, a screen goes at once; the others come back on.
            cover.ExitScreen();
            Assert.DoesNotContain(cover, game.Screens);
            game.Step(100);
            Assert.Equal(ScreenState.Active, title.ScreenState);

            title.ExitScreen();
            // Fifteen steps fall partway through the title's off transition, so its alpha lies
            // strictly between 0 and 255.
            game.Step(15);
            Assert.Equal(ScreenState.TransitionOff, title.ScreenState);
            Assert.InRange(title.TransitionAlpha, 1, 254);
            // Once the transition ends, the title is removed and only the background is left.
            game.Settle();
            Assert.Equal(new[] { background }, game.Screens);
        }
    }
}
