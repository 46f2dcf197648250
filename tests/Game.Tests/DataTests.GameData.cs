using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // GameData is not in the build yet (src/Game.csproj excludes it with the files it needs): this file is left out
    // of the test project until it is (Game.Tests.csproj).
    public partial class DataTests
    {
        [Fact]
        public void GameDataReadsTheSampleTablesFromTheDownloadedDataBundle()
        {
            PlayerLoop.Reset();
            Environment.SetEnvironmentVariable("PLAYER_DATA", _data);
            // Where Patcher saves the bundles it downloads.
            string download = Path.Combine(_data, "download");
            Directory.CreateDirectory(download);
            File.WriteAllBytes(Path.Combine(download, DBReaderManager.DATA_BUNDLE + ".unity3d"),
                GameServer.BundlePacker.PackFolder(Path.Combine(RepoRoot(), "stubs", "GameServer", "cdn", "data")));

            GameData data = GameData.Instance;
            data.Load();
            for (int i = 0; i < 300 && !data.isLoaded; i++) PlayerLoop.Frame(1f / 30);

            Assert.True(data.isLoaded);
            Assert.Equal("Swordsman", data.mHeros.GetHero(1).name);
            Assert.Equal(320, data.mHeros.GetHero(1).baseHp);
            Assert.Equal(103, data.mMerEvo.Get(101).evoMerInfoNo);
            Assert.Equal("0", data.mSkillUpCost.GetSkillCost(1001).productCodeByLv[0]);
            Assert.NotNull(data.mStages.GetStage(12));
            Assert.Null(data.mStages.GetStage(13));
        }
    }
}
