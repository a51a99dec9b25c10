using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace UpdateInternet.Tests
{
    //启动升级卡替身，测试结束时关闭
    public class CardFixture : IDisposable
    {
        public const string Port = "18600";
        private Process card;

        public CardFixture()
        {
            card = Process.Start(new ProcessStartInfo("mono", "CardStub.exe " + Port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Path.GetDirectoryName(new Uri(typeof(CardFixture).Assembly.CodeBase).LocalPath)
            });
            card.StandardOutput.ReadLine();   //替身绑定端口后才开始测试
        }

        public void Dispose()
        {
            card.Kill();
        }
    }

    //网络方式(commsty 1)下的每个操作，对本机的升级卡替身
    public class NetworkTests : IClassFixture<CardFixture>
    {
        private const string IP = "127.0.0.1";
        private const string Port = CardFixture.Port;
        private SendData sendData = new SendData();

        [Fact]
        public void Upload_then_read_back_gives_the_last_block()
        {
            char[] text = new char[1300];
            for (int i = 0; i < text.Length; i++) text[i] = (char)('A' + i % 26);
            string path = Path.Combine(Path.GetTempPath(), "upgrade.bin");
            File.WriteAllText(path, new string(text));

            Assert.True(sendData.Bol_Para_Set("", 9600, 1, 1, Path.GetDirectoryName(path), "upgrade.bin", 1, IP, Port));
            Assert.True(sendData.Bol_Info_Read("", 9600, 1, 1, 1, IP, Port, "upgrade.bin"));
            Assert.Equal(new string(text, 1024, 276), sendData.AllData);
        }

        [Fact]
        public void Save_parameters_is_accepted()
        {
            Assert.True(sendData.Bol_Save_Act_Parameter("", 9600, 1, 1, 1, IP, Port));
        }

        [Fact]
        public void Updated_MAC_shows_in_card_type_and_empty_MAC_is_refused()
        {
            Assert.True(sendData.Bol_Update_MAC("", 9600, 1, 1, 1, IP, Port, "11-22-33-44-55-66"));
            Assert.True(sendData.Bol_Card_Type("", 9600, 1, 1, 1, IP, Port));
            Assert.Equal("UPGRADE-CARD,11-22-33-44-55-66", sendData.AllData);
            Assert.False(sendData.Bol_Update_MAC("", 9600, 1, 1, 1, IP, Port, ""));
        }
    }
}
