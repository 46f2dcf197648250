using System;
using Xunit;

namespace Game.Tests
{
    // The start path as a user walks it: the player (the README's start command) runs the game on the engine
    // stand-in against the server stand-in, fed the user's commands.
    public class StartPathTests : IDisposable
    {
        readonly string _data = PlayerRun.NewFolder();

        public void Dispose() => PlayerRun.Delete(_data);

        [Fact]
        public void NewPlayerRegistersAndReachesVillageThenLogsInAgainWithoutRegistering()
        {
            string first = PlayerRun.Play(_data, "wait 5; click OkClick; wait 10; click Exit; wait 5; click mButtonRegister; " +
                "type mInputNick Alice; wait 1; click mButtonRegister; wait 5; click 0; wait 1; click mButtonCreateHero; " +
                "wait 10; click OkClick; wait 30; click OnTouchScreen; wait 30; show");
            Assert.Contains("scene: introStory", first);
            // with no nickname typed, the screen keeps its register button off
            Assert.Contains("'mButtonRegister' takes no clicks now", first);
            Assert.Contains("scene: village", first);
            Assert.Contains("txtNick  \"Alice\"", first);
            Assert.Contains("nosLv2  <ui_base_status_lv_1>", first);
            Assert.Contains("noGold  \"0\"", first);

            string second = PlayerRun.Play(_data, PlayerRun.ToVillage + "; show");
            Assert.DoesNotContain("scene: register", second);
            Assert.Contains("scene: village", second);
            Assert.Contains("txtNick  \"Alice\"", second);
        }
    }
}
