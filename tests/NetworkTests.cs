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

        //文件名超过16个字符，只发前16字节
        [Fact]
        public void Upload_then_read_back_gives_the_whole_file()
        {
            char[] text = new char[1300];
            for (int i = 0; i < text.Length; i++) text[i] = (char)('A' + i % 26);
            string path = Path.Combine(Path.GetTempPath(), "upgrade_card1.bin");
            File.WriteAllText(path, new string(text));

            Assert.True(sendData.Bol_Para_Set("", 9600, 1, 1, Path.GetDirectoryName(path), "upgrade_card1.bin", 1, IP, Port));
            Assert.True(sendData.Bol_Info_Read("", 9600, 1, 1, 1, IP, Port, "upgrade_card1.bin"));
            Assert.Equal(new string(text), sendData.AllData);
        }

        [Fact]
        public void Save_parameters_is_accepted_and_frees_the_local_port()
        {
            Assert.True(sendData.Bol_Save_Act_Parameter("", 9600, 1, 1, 1, IP, Port));
            //本地0.0.0.0上绑定的监听端口已关闭
            Assert.DoesNotContain("00000000:" + Int32.Parse(Port).ToString("X4"), File.ReadAllText("/proc/net/udp"));
        }

        //没有升级卡应答时返回失败，程序不退出
        [Fact]
        public void A_card_that_does_not_answer_fails()
        {
            // Nothing listens on 18601, so no answer ever arrives.
            Assert.False(sendData.Bol_Card_Type("", 9600, 1, 1, 1, IP, "18601"));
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
