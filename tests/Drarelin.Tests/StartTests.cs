/*
 * Checks that a fresh Game sits in StateInit with the splash screen showing the translated loading
 * text.
 */
using Xunit;

namespace Drarelin.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheStartReachesStateInitBehindTheSplashScreen()
        {
            using (var game = new Game())
            {
                // The screen is read once, so both checks see the same frame.
                string screen = game.Screen;
                Assert.Contains("state: StateInit", screen);
                Assert.True(GameController.instance.uiManager.splashscreen.gameObject.activeInHierarchy);
                Assert.Contains(LangStringExtensions.Translate("Chargement"), screen);
            }
        }
    }
}
