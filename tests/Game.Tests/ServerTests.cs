using System;
using System.IO;
using System.Net.Http;
using System.Text;
using LitJson;
using Xunit;

namespace Game.Tests
{
    // The server stand-in reached over HTTP as the Connector reaches it: the game's own Crypto on the
    // request and the answer, LitJson on the answer's text.
    public class ServerTests : IDisposable
    {
        const string Key = "0123456789abcdef0123456789abcdef";
        readonly string _root = Path.Combine(Path.GetTempPath(), "servertests-" + Guid.NewGuid().ToString("N"));
        readonly HttpClient _http = new HttpClient();

        public ServerTests()
        {
            string bundle = Path.Combine(_root, "cdn", "data");
            Directory.CreateDirectory(bundle);
            File.WriteAllText(Path.Combine(bundle, "hero_info.tsv"), "hero_info_no\tstatus\n1000\tY\n");
        }

        public void Dispose()
        {
            _http.Dispose();
            Directory.Delete(_root, true);
        }

        GameServer.Server Start()
        {
            var server = new GameServer.Server(Path.Combine(_root, "users"), Path.Combine(_root, "cdn"),
                "{\"data\":{\"etmServerKey\":\"" + Key + "\"}}");
            server.Start();
            return server;
        }

        JsonData Query(GameServer.Server server, string input)
        {
            var body = new ByteArrayContent(Encoding.UTF8.GetBytes(Crypto.AES_encrypt(input, Key)));
            var res = _http.PostAsync("http://127.0.0.1:" + server.Port + "/api", body).Result;
            string text = Crypto.AES_decrypt(res.Content.ReadAsStringAsync().Result, Key);
            return JsonMapper.ToObject(text);
        }

        static string Login(string id) =>
            "{\"cmd\":300,\"kakao_id\":\"" + id + "\",\"market\":1001,\"clan_id\":\"\",\"device\":0,\"device_pw\":0,\"shacode\":null}";

        [Fact]
        public void LoginOfUnknownIdAnswers404()
        {
            using (var server = Start())
                Assert.Equal(404, (int)Query(server, Login("nobody@gpgs"))["status"]);
        }

        [Fact]
        public void RegisteredPlayerLogsInAfterRestart()
        {
            using (var server = Start())
            {
                JsonData reg = Query(server, "{\"cmd\":310,\"kakao_id\":\"p1@gpgs\",\"nick\":\"Alba\",\"market\":1001,\"recommand_code\":\"\",\"device_uuid\":\"\"}");
                Assert.Equal(200, (int)reg["status"]);
                int userNo = (int)reg["data"]["user_no"];
                JsonData hero = Query(server, "{\"cmd\":515,\"kakao_id\":\"p1@gpgs\",\"user_no\":" + userNo + ",\"hero_info_no\":1000,\"clan_id\":\"\"}");
                Assert.Equal(200, (int)hero["status"]);
            }
            using (var server = Start())
            {
                JsonData login = Query(server, Login("p1@gpgs"));
                Assert.Equal(200, (int)login["status"]);
                Assert.Equal(1, (int)login["data"]["hero_count"]);
                string session = (string)login["data"]["session"];
                JsonData info = Query(server, "{\"cmd\":400,\"kakao_id\":\"p1@gpgs\",\"user_no\":" + (int)login["data"]["user_no"] + ",\"session\":\"" + session + "\"}");
                Assert.Equal("Alba", (string)info["data"]["nick"]);
            }
        }
    }
}
