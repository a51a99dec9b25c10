// 升级卡替身（stand-in）：这台机器上没有LED控制器的升级卡（一种设备，不在此重建）。
// 这个小控制台程序在本机127.0.0.1的UDP端口上按SendData的KLB...KLE包格式应答网络方式(commsty 1)的请求，
// 文件只存在内存中，供试用和测试。用法：mono CardStub.exe 端口 [卡类型名]
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace CardStub
{
    static class Program
    {
        static readonly Encoding Latin1 = Encoding.GetEncoding(28591);   //字节与字符一一对应

        static void Main(string[] args)
        {
            string typeName = args.Length > 1 ? args[1] : "UPGRADE-CARD";   //卡类型名
            string mac = "00-00-00-00-00-00";                                //当前MAC
            Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();   //文件名 -> 文件内容

            Socket soc = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            soc.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);   //与程序的监听端口共用端口号
            soc.Bind(new IPEndPoint(IPAddress.Loopback, Int32.Parse(args[0])));
            Console.WriteLine("升级卡替身在127.0.0.1:" + args[0] + "监听");

            byte[] buffer = new byte[4096];
            while (true)
            {
                EndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                int recv = soc.ReceiveFrom(buffer, ref sender);
                string package = Latin1.GetString(buffer, 0, recv);
                // 包格式：KLB 目的地址(4) 源地址(4) 类型(4) 长度(4) 数据 KLE 校验(2位十六进制，前面所有字节和模256)
                if (recv < 24 || !package.StartsWith("KLB") || package.Substring(recv - 5, 3) != "KLE") continue;
                int sum = 0;
                for (int i = 0; i < recv - 2; i++) sum += buffer[i];
                int address, type, length, verify;
                if (!Int32.TryParse(package.Substring(3, 4), out address) || !Int32.TryParse(package.Substring(11, 4), out type)
                    || !Int32.TryParse(package.Substring(15, 4), out length) || length != recv - 24
                    || !Int32.TryParse(package.Substring(recv - 2), System.Globalization.NumberStyles.HexNumber, null, out verify)
                    || verify != sum % 256) continue;   //校验错误不应答
                byte[] data = new byte[length];
                Array.Copy(buffer, 19, data, 0, length);

                string answer;
                if (type == 0 || type == 1)   //0:写入文件一包  1:读取文件一包；数据为16字节文件名和4字节低位在前的偏移
                {
                    string name = Latin1.GetString(data, 0, 16);
                    int offset = BitConverter.ToInt32(data, 16);
                    byte[] file;
                    files.TryGetValue(name, out file);
                    if (type == 0)
                    {
                        if (file == null || file.Length < offset + length - 20) Array.Resize(ref file, offset + length - 20);
                        Array.Copy(data, 20, file, offset, length - 20);
                        files[name] = file;
                        answer = "0";
                    }
                    else if (file == null || offset >= file.Length) answer = "1";   //此处没有数据，拒绝
                    else answer = Latin1.GetString(file, offset, Math.Min(512, file.Length - offset));
                }
                else if (type == 52) answer = "0";   //SAVE_DISPLAY
                else if (type == 53)   //"M" + MAC + ","
                {
                    string newMac = Latin1.GetString(data, 1, length - 2);
                    if (newMac == "") answer = "1";
                    else
                    {
                        mac = newMac;
                        answer = "0";
                    }
                }
                else if (type == 54) answer = typeName + "," + mac;   //"M,"：卡类型和MAC
                else continue;

                string reply = "KLB0000" + address.ToString("D4") + (5000 + type).ToString("D4") + answer.Length.ToString("D4") + answer + "KLE";
                sum = 0;
                foreach (byte b in Latin1.GetBytes(reply)) sum += b;
                soc.SendTo(Latin1.GetBytes(reply + (sum % 256).ToString("X2")), sender);   //应答发给请求的发送者
            }
        }
    }
}
