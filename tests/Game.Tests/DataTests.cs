using System;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The data layer as the game joins it: the sample tables packed as the download host packs them, read by
    // GameData through DBReaderManager; the Connector's AES text; the obfuscated numbers.
    [Collection("Engine")]
    public partial class DataTests : IDisposable
    {
        readonly string _data = Path.Combine(Path.GetTempPath(), "datatests-" + Guid.NewGuid().ToString("N"));
        readonly string _oldData = Environment.GetEnvironmentVariable("PLAYER_DATA");

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PLAYER_DATA", _oldData);
            if (Directory.Exists(_data)) Directory.Delete(_data, true);
        }

        static string RepoRoot()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Game.slnx"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        [Fact]
        public void QueryTextRoundTripsThroughCrypto()
        {
            // The key as ChatManager takes it from the resource.
            JsonData keyFile = JsonMapper.ToObject(Resources.Load<TextAsset>("key").text);
            string key = (string)keyFile["data"]["etmServerKey"];
            Assert.Equal(32, Encoding.UTF8.GetByteCount(key));

            JsonWriter writer = new JsonWriter();
            writer.WriteObjectStart();
            writer.WritePropertyName("cmd");
            writer.Write(100010);
            writer.WritePropertyName("nick");
            writer.Write("player one");
            writer.WriteObjectEnd();
            string query = writer.ToString();

            string sent = Crypto.AES_encrypt(query, key);
            Assert.DoesNotContain("cmd", sent);
            // The zero padding stays on the decrypted text.
            Assert.Equal(query, Crypto.AES_decrypt(sent, key).TrimEnd('\0'));
        }

        [Fact]
        public void SecIntKeepsItsValueThroughItsConversions()
        {
            SecInt.MakeDefault();
            SecInt s = 100;
            int a = s;
            Assert.Equal(100, a);
            s = s + 30;
            Assert.Equal(130, (int)s);
            Assert.True(s > 129);

            SecFloat.MakeDefault();
            SecFloat f = 100.5f;
            f = f + 30.25f;
            Assert.Equal(130.75f, (float)f);
            Assert.Equal(130, (int)f);
        }
    }
}
