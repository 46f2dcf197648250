using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Game.Tests
{
    // The start path as a user walks it: the player (the README's start command) runs the game on the engine
    // stand-in against the server stand-in, fed the user's commands.
    public class StartPathTests : IDisposable
    {
        readonly string _data = Path.Combine(Path.GetTempPath(), "startpath-" + Guid.NewGuid().ToString("N"));

        public void Dispose() { if (Directory.Exists(_data)) Directory.Delete(_data, true); }

        string Play(string commands)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
            info.ArgumentList.Add("--data");
            info.ArgumentList.Add(_data);
            using Process p = Process.Start(info);
            var error = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(120000), "the player did not stop");
            return output + error.Result;
        }

        [Fact]
        public void NewPlayerRegistersAndReachesVillageThenLogsInAgainWithoutRegistering()
        {
            string first = Play("wait 5; click OkClick; wait 10; click Exit; wait 5; click mButtonRegister; " +
                "type mInputNick Alice; wait 1; click mButtonRegister; wait 5; click 0; wait 1; click mButtonCreateHero; " +
                "wait 10; click OkClick; wait 30; click OnTouchScreen; wait 30; show");
            Assert.Contains("scene: introStory", first);
            // with no nickname typed, the screen keeps its register button off
            Assert.Contains("'mButtonRegister' takes no clicks now", first);
            Assert.Contains("scene: village", first);
            Assert.Contains("txtNick  \"Alice\"", first);
            Assert.Contains("nosLv2  <ui_base_status_lv_1>", first);
            Assert.Contains("noGold  \"0\"", first);

            string second = Play("wait 20; click OnTouchScreen; wait 20; show");
            Assert.DoesNotContain("scene: register", second);
            Assert.Contains("scene: village", second);
            Assert.Contains("txtNick  \"Alice\"", second);
        }
    }
}
