/*
 * Runs a request/reply exchange with a device over either a serial port or UDP. Each public Bol_
 * operation opens the chosen transport, frames its payload with Builder_package and hands it to
 * SendPackage, which sends, waits and resends at most twice more. Replies arrive on another
 * thread, through the SerialPort DataReceived handler ReadComm or the Listern thread for UDP. Both
 * feed the same byte-by-byte state machine, which fills the shared receivebuff. Callers judge
 * success by reading receivebuff's state, reply type and data after SendPackage returns, so
 * Receiveinit must run before each send to clear the previous reply. Every operation closes its
 * transport before it returns.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using System.Net.Sockets;
using System.Net;

namespace UpdateInternet
{
    public class SendData
    {
        /// <summary>
        /// Caps the data length a reply may declare (the LENGTH state rejects anything above it)
        /// and sizes the receive arrays. It is also the chunk step in Bol_Info_Read and the inner
        /// loop bound in Bol_Para_Set.
        /// </summary>
        public const int BUFFER_SIZE = 512;
        /// <summary>
        /// The only link between the sending side and the receiving side: ReadComm or Listern
        /// writes it from their own threads, while Delay and the Bol_ operations poll it on the
        /// calling thread.
        /// </summary>
        public ReceiveDate receivebuff;       //串口接收数据结构
        public SerialPort sp_Send;            //声明一个串口对象

        /// <summary>
        /// Chunk size for uploads. Because it equals BUFFER_SIZE, the inner loop in Bol_Para_Set
        /// fills exactly one chunk before the send condition fires.
        /// </summary>
        private int Send_Max_Length = 512;//发送包最大长度

        //系统启动以来的毫秒数
        private static UInt32 GetTickCount()
        {
            // Environment.TickCount turns negative after it wraps. Casting to UInt32 lets Delay
            // subtract in unsigned arithmetic, so elapsed time stays right across the wrap: start
            // 0xFFFFFF00, now 0x00000100 gives 0x200 = 512 ms.
            return (UInt32)Environment.TickCount;
        }

        #region Internet新添加的变量
        /// <summary>
        /// Holds one UDP datagram: 512 data bytes plus 24 bytes of framing. Listern parses only the
        /// first recv bytes, so leftovers from a longer earlier datagram do no harm.
        /// </summary>
        public byte[] buffer1 = new byte[BUFFER_SIZE + 24];   //一整包应答：包头、地址、类型、长度19字节，数据，包尾和校验5字节
        /// <summary>
        /// Static, so it is shared by every SendData instance. Each Bol_ operation sets it on the
        /// UDP path, and SendPackage sends every request to it.
        /// </summary>
        private static System.Net.IPEndPoint point;    //远程主机的IP和端口
        /// <summary>
        /// Rebuilt by each UDP SendPackage call from the Port text and any local address. Listern
        /// passes a copy of it as the initial endpoint to ReceiveFrom.
        /// </summary>
        private static System.Net.IPEndPoint Iep;         //本地用于监听的端口
        private static UdpClient udp = new UdpClient();        //UDP的实例
        /// <summary>
        /// Sends the UDP requests and is the socket Listern receives on. It is closed at the end of
        /// every UDP operation, so each operation creates a new one before it sends.
        /// </summary>
        private static Socket soc = null;
        public Socket workSocket = null;
        public StringBuilder sb = new StringBuilder();
        /// <summary>
        /// Holds the most recent listener thread. SendPackage replaces it on every send and resend,
        /// so the cleanup in each operation only sees the last one started.
        /// </summary>
        Thread thread;
        /// <summary>
        /// Text of the reply data. Bol_Info_Read concatenates every chunk into it, and
        /// Bol_Card_Type stores the single reply in it.
        /// </summary>
        public string AllData = "";
        /// <summary>
        /// Byte data for the caller. Bol_Para_Set stores the whole uploaded file here.
        /// Bol_Info_Read and Bol_Card_Type store the receive buffer of the last reply.
        /// </summary>
        public byte[] ChData;
        #endregion
        /// <summary>
        /// Subscribes ReadComm once. Each Bol_ operation removes the handler and adds it back,
        /// which leaves exactly one subscription, so every received byte is parsed a single time.
        /// </summary>
        public SendData()
        {
            //创建相关对象
            receivebuff = new ReceiveDate();           //实例化结构体
            sp_Send = new SerialPort();                //实例化串口对象
            // Each Bol_ operation later raises these buffer sizes to 6096 and changes the timeouts
            // before it opens the port, so these values only matter if the port is opened some
            // other way.
            sp_Send.WriteBufferSize = 4096;            //设置发送缓冲区大小
            sp_Send.ReadBufferSize = 4096;             //设置接收缓冲区大小
            sp_Send.WriteTimeout = 3000;              //设置超时时间防止死锁
            sp_Send.ReadTimeout = 3000;               //设置超时时间防止死锁
            sp_Send.DataReceived += new SerialDataReceivedEventHandler(ReadComm);//关联中断函数
        }

        //串口接收变量初始化
         private void Receiveinit()
        {
            // Allocates fresh arrays rather than clearing the old ones. A reference taken earlier,
            // such as ChData in Bol_Info_Read, therefore keeps the previous reply's bytes after
            // the next send.
            receivebuff.rec_Numb_verify_Sum = 0;  //包校验值
            // rec_verify and rec_type build up digit by digit in the state machine, and its WAIT
            // restart does not zero them. They must be cleared here before each request, or a
            // reply type like 5000 would be added onto the old value.
            receivebuff.rec_verify = 0;           //校验计数
            receivebuff.rec_desaddr = 0;          //设备目的地址
            receivebuff.rec_sourceaddr = 0;       //设备来源地址
            receivebuff.data_couter = 0;          //数据计数
            receivebuff.rec_couter = 0;           //接收计数
            // WAIT makes the next received byte start a fresh frame; the parser moves to the
            // header state on that same byte.
            receivebuff.rec_state = ReceiveDate.COM_RECEIVE_WAIT;            //接收状态
            receivebuff.rec_type = 0;             //接数据类型
            receivebuff.rcv_buf = new char[BUFFER_SIZE];   //字符数组串口接收缓冲区
            receivebuff.byte_rcv_buf = new byte[BUFFER_SIZE];//字节数组串口接收缓冲区
            receivebuff.strReadDate = "";   //数据
        }

        //延迟函数
        private void Delay(int idelaytime)
        {
            // Busy-waits for up to idelaytime milliseconds, calling DoEvents so the form keeps
            // painting. Other UI handlers can run during the wait, because the receive handlers
            // report into receivebuff.
            UInt32 a = GetTickCount();
            while (GetTickCount() - a < idelaytime)
            {
                Application.DoEvents();
                // Leaves as soon as a receive thread marks a valid packet. A reply after 300 ms of
                // a 5000 ms wait therefore ends the wait at about 300 ms.
                if (receivebuff.rec_state == ReceiveDate.COM_RECEIVE_SUCCEED) break;  //接收到正确包返回；
            }

        }

        //打开串口函数
        public bool Open_Comm(string strComm, int iBaudRate)
        {
            try
            {
                // Baud rate and port name must be set before Open. Open throws when the port is
                // missing or in use, which the catch turns into a message box and false.
                sp_Send.BaudRate = iBaudRate;     //设置波特率
                sp_Send.PortName = strComm;       //设置串口
                sp_Send.Open();                   //设备串口
            }
            catch
            {
                MessageBox.Show("串口被占用或串口不存在，请检查计算机硬件");
                return false;
            }
            // A second check after Open: a port that stays closed without throwing is also
            // reported as a failure.
            if (!sp_Send.IsOpen)  //打开不成功
            {
                MessageBox.Show("串口被占用或串口不存在，请检查计算机硬件");
                return false;
            }
           
            return true;
        }

        //关闭串口
        private void Close_Comm()
        {
            // Guarded so that calling it after a failed open, as the Bol_ operations do, does
            // nothing.
            if (sp_Send.IsOpen)
            {
                sp_Send.Close();   //关闭串口
            }
        }

        //字节转换为字符串
        public string ToHexString(byte[] bytes)
        {
            // Writes two lowercase hex digits per byte: {0x0A, 0xFF} gives "0aff". Null input
            // gives an empty string.
            string hexString = string.Empty;
            if (bytes != null)
            {
                StringBuilder strB = new StringBuilder();

                for (int i = 0; i < bytes.Length; i++)
                {
                    strB.Append(bytes[i].ToString("x2"));
                }
                hexString = strB.ToString();
            }
            return hexString;
        }

        #region //升级卡初始化
        public bool Bol_Para_Set(string strComm, int iBautRate, int address, int delay, string filepath, string fileName,
                                 int commsty, string IP, string Port)
        {
             // Uploads a file in chunks. Each chunk is the file name padded or cut to 16 bytes, a
             // 4-byte little-endian offset, then up to 512 file bytes, framed as packet type 0 and
             // expecting reply type 5000. The first failed reply closes the transport and returns
             // false. A commsty of 0 means serial; any other value takes the UDP setup, though
             // cleanup only runs for exactly 1.
             if (commsty == 0)
            {
                // Removing before adding keeps exactly one ReadComm subscription, however many
                // operations ran before.
                sp_Send.DataReceived -= new SerialDataReceivedEventHandler(ReadComm);//先去掉已关联的中断函数，只保留一个
                sp_Send.DataReceived += new SerialDataReceivedEventHandler(ReadComm);//关联中断函数
                sp_Send.WriteBufferSize = 6096;            //设置发送缓冲区大小
                sp_Send.ReadBufferSize = 6096;             //设置接收缓冲区大小
                sp_Send.WriteTimeout = 5000;              //设置超时时间防止死锁
                sp_Send.ReadTimeout = 5000;               //设置超时时间防止死锁
                if (!Open_Comm(strComm, iBautRate))//打开端口
                {
                    Close_Comm();
                    return false;   //打开失败直接返回
                }
            }
             else
             {
                 // The lookup only supplies an address array; its first slot is replaced by the
                 // parsed IP text, so the target is IP:Port. A bad IP or non-numeric Port throws
                 // here, outside any catch.
                 IPHostEntry ipHost = Dns.GetHostEntry(Dns.GetHostName());
                 ipHost.AddressList[0] = IPAddress.Parse(IP);        //获得IP的字节
                 point = new IPEndPoint(ipHost.AddressList[0], Int32.Parse(Port));    //设置远程主机IP和端口
                 soc = new Socket(point.Address.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                 // This thread is not started here. SendPackage assigns and starts a new listener
                 // for each send.
                 thread = new Thread(new ThreadStart(Listern));//创建新线程
                 
             }
            // Byte offset of the current chunk in the file, sent with every chunk: 0, 512, 1024
            // and so on.
            int strAddress = 0;//地址计数
            byte[] strAddrBuf = new byte[4];   //地址数组先将int32型的数据放在4个byte的数组里
            // The whole file is read into memory at once; the folder and name are joined with a
            // backslash.
            FileStream fileP = File.OpenRead(filepath + "\\" + fileName);   //打开文件读取文件内容并保存在数组中
            int ilength = (int)fileP.Length;    //获取文件长度
            byte[] buffP = new byte[fileP.Length];
            fileP.Read(buffP, 0, ilength);
            fileP.Close();

            // The loop below appends '0' until the name's encoded byte count reaches 16: "fw.bin"
            // (6 bytes) becomes "fw.bin0000000000". Names of 16 bytes or more are left as they
            // are.
            int i, j;

            //判断文件名长度
            for (i = 16 - Encoding.Default.GetByteCount(fileName), j = 0; j < i; j++)
                fileName = fileName + "0";

            //将文件名转化为字节，文件名部分固定16字节，超长部分截去
            byte[] buffName = new byte[16];
            // Takes exactly the first 16 encoded bytes, so a 20-byte name loses its last 4. The
            // padding above makes sure there are at least 16 to copy.
            Array.Copy(Encoding.Default.GetBytes(fileName), buffName, 16);

            byte[] buff;               //待发送数组最后一次使用
            byte[] strDataBuf;         //从文件中读取的数据大小

            // Each send buffer is the 20-byte name and offset header plus one chunk. A file
            // shorter than one chunk gets buffers sized to the whole file, but only the remainder
            // section below uses them.
            if (buffP.Length >= Send_Max_Length)
            {
                buff = new byte[Send_Max_Length + 20];
                strDataBuf = new byte[Send_Max_Length];
            }
            else
            {
                buff = new byte[buffP.Length + 20];
                strDataBuf = new byte[buffP.Length];
            }
            // Index of the next file byte to copy. It runs across both loops, so the remainder
            // section starts where the full chunks stopped.
            int Addcounter = 0; //地址计数器
            // Sends every full 512-byte chunk. For a 1300-byte file, 1300 / 512 = 2 chunks go out
            // at offsets 0 and 512, and the remaining 276 bytes go out in the section below at
            // offset 1024.
            for (int ii = 0; ii < ilength / Send_Max_Length; ii++)
            {
                //发送一包数据内容
                for (int j1 = 0; j1 < BUFFER_SIZE; j1++)
                {
                    strDataBuf[j1] = buffP[Addcounter];
                    Addcounter++;

                    // Fires on the last byte of a chunk, when strDataBuf is full, and turns it
                    // into one packet.
                    if (j1 == Send_Max_Length - 1)
                    {
                        buffName.CopyTo(buff, 0);
                        // Little-endian split of the offset: 1024 = 0x400 gives bytes 00 04 00 00.
                        strAddrBuf[0] = (byte)(strAddress & 0x000000ff);
                        strAddrBuf[1] = (byte)((strAddress >> 8) & 0x000000ff);
                        strAddrBuf[2] = (byte)((strAddress >> 16) & 0x000000ff);
                        strAddrBuf[3] = (byte)((strAddress >> 24) & 0x000000ff);
                        strAddrBuf.CopyTo(buff, buffName.Length);
                        // Data always starts at byte 20, after the 16-byte name and the 4-byte
                        // offset.
                        strDataBuf.CopyTo(buff, 20);
                        // Clears the previous chunk's reply so the check below only sees the
                        // answer to this chunk.
                        Receiveinit();//每发送一次数据包初始化接收控制参数
                        // Type 0 is written as "0000" in the packet header.
                        byte[] DataBuff = Builder_package(buff, address, 0);
                        SendPackage(strComm, iBautRate, DataBuff, address, 5000, delay, commsty, IP, Port);
                        // The return value of SendPackage is ignored. Success is read straight
                        // from receivebuff: a valid packet whose type is 5000.
                        if ((receivebuff.rec_type != 5000 || receivebuff.rec_state != ReceiveDate.COM_RECEIVE_SUCCEED))//发送得到应答校验是否正确
                        {
                            if (commsty == 0)
                            {
                                if (sp_Send.IsOpen)
                                {
                                    sp_Send.Close();
                                }
                            }
                            else if (commsty == 1)
                            {
                                // Cleanup for UDP: stop the listener if it is still waiting, then
                                // close the shared socket.
                                if (thread.ThreadState == ThreadState.Running)
                                {
                                    thread.Abort();
                                }
                                soc.Close();  
                            }

                            return false;
                        }
                    }
                }
                // Moves the offset to the next chunk once the inner loop has sent this one.
                strAddress = strAddress + Send_Max_Length;
            }

            // Remainder packet. When the file length is an exact multiple of 512, or the file is
            // empty, the remainder is 0 and a 20-byte packet with no data is still sent at the
            // final offset.
            buff = new byte[ilength % Send_Max_Length + 20];
            strDataBuf = new byte[ilength % Send_Max_Length];
            // Runs one step past the remainder so that a zero remainder still reaches the send
            // branch at jj == 0.
            for (int jj = 0; jj < ilength % Send_Max_Length + 1; jj++)
            {
                // With a zero remainder there is nothing to copy, so only the index moves.
                if (ilength % Send_Max_Length != 0) strDataBuf[jj] = buffP[Addcounter];

                Addcounter++;

                // With remainder r, the first test fires at jj == r - 1 (the last data byte). The
                // second covers r == 0 at jj == 0.
                if ((jj == ilength % Send_Max_Length - 1) || (jj == ilength % Send_Max_Length)) //最后一包数据处理
                {
                    // Pushes jj past the loop bound so the loop ends after this packet is sent.
                    jj = ilength % Send_Max_Length + 1;

                    buffName.CopyTo(buff, 0);
                    strAddrBuf[0] = (byte)(strAddress & 0x000000ff);
                    strAddrBuf[1] = (byte)((strAddress >> 8) & 0x000000ff);
                    strAddrBuf[2] = (byte)((strAddress >> 16) & 0x000000ff);
                    strAddrBuf[3] = (byte)((strAddress >> 24) & 0x000000ff);
                    strAddrBuf.CopyTo(buff, buffName.Length);
                    strDataBuf.CopyTo(buff, 20);
                    Receiveinit();   //每发送一次数据包初始化接收控制参数
                    // Exposes the full file contents to the caller; this is set before the last
                    // packet goes out.
                    this.ChData = buffP;
                    byte[] DataBuff = Builder_package(buff, address, 0);
                    SendPackage(strComm, iBautRate, DataBuff, address, 5000, delay, commsty, IP, Port);
                    if ((receivebuff.rec_type != 5000 || receivebuff.rec_state != ReceiveDate.COM_RECEIVE_SUCCEED))//发送得到应答校验是否正确
                    {
                        if (commsty == 0)
                        {
                            if (sp_Send.IsOpen)
                            {
                                sp_Send.Close();
                            }
                        }
                        else if (commsty == 1)
                        {
                            if (thread.ThreadState == ThreadState.Running)
                            {
                                thread.Abort();
                            }
                            soc.Close();  
                        }
                        return false;
                    }
                }
            }

            // Normal end: every chunk was acknowledged, so the transport is released and the
            // upload reports success.
            if (commsty == 0)
            {
                if (sp_Send.IsOpen)
                {
                    sp_Send.Close();
                }
            }
            else if (commsty == 1)
            {
                if (thread.ThreadState == ThreadState.Running)
                {
                    thread.Abort();
                }
                soc.Close();  
            }

            return true;
        }
        #endregion

        #region //读取信息
        public bool Bol_Info_Read(string strComm, int iBautRate, int address, int delay, int commsty, string IP, string Port,string fileName)
        {
            // Reads stored data back in 512-byte steps. Each request carries only the padded
            // 16-byte name and a 4-byte offset, is framed as type 1 and expects reply type 5001.
            // Reply data is appended to AllData until a reply holds less than 512 characters.
            if (commsty == 0)
            {
                sp_Send.DataReceived -= new SerialDataReceivedEventHandler(ReadComm);//先去掉已关联的中断函数，只保留一个
                sp_Send.DataReceived += new SerialDataReceivedEventHandler(ReadComm);//关联中断函数
                sp_Send.WriteBufferSize = 6096;            //设置发送缓冲区大小
                sp_Send.ReadBufferSize = 6096;             //设置接收缓冲区大小
                sp_Send.WriteTimeout = 5000;              //设置超时时间防止死锁
                sp_Send.ReadTimeout = 5000;               //设置超时时间防止死锁
                if (!Open_Comm(strComm, iBautRate))//打开端口
                {
                    Close_Comm();
                    return false;   //打开失败直接返回
                }
            }
            else
            {
                
                // Same UDP target setup as the upload: the endpoint becomes the parsed IP and
                // Port.
                IPHostEntry ipHost = Dns.GetHostEntry(Dns.GetHostName());
                ipHost.AddressList[0] = IPAddress.Parse(IP);        //获得IP的字节
                point = new IPEndPoint(ipHost.AddressList[0], Int32.Parse(Port));    //设置远程主机IP和端口
                soc = new Socket(point.Address.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                thread = new Thread(new ThreadStart(Listern));//创建新线程

                 }

            int strAddress = 0;//地址计数
            byte[] strAddrBuf = new byte[4];   //地址数组先将int32型的数据放在4个byte的数组里

            // 判断文件名长度
            int i, j;
            // Pads the name with '0' to 16 encoded bytes, exactly as in the upload, so both
            // operations name the same stored file.
            for (i = 16 - Encoding.Default.GetByteCount(fileName), j = 0; j < i; j++)
                fileName = fileName + "0";

            //将文件名转化为字节，文件名部分固定16字节，超长部分截去
            byte[] buffName = new byte[16];
            Array.Copy(Encoding.Default.GetBytes(fileName), buffName, 16);

            byte[] buff;               //待发送数组
            byte[] DataBuff;

            // Acts only as a loop flag; any nonzero value keeps the loop going, and it is set to 0
            // once the short last reply arrives.
            int rlength = BUFFER_SIZE;   //每次读取数据的大小
            AllData = "";

            while (rlength != 0)
            {
                // A fresh 20-byte request each pass: name in bytes 0 to 15, offset in bytes 16 to
                // 19, and no data.
                buff = new byte[20];
                Receiveinit();   //每发送一次数据包初始化接收控制参数
                buffName.CopyTo(buff, 0);   //读取除0地址以外的数据
             
                strAddrBuf[0] = (byte)(strAddress & 0x000000ff);
                strAddrBuf[1] = (byte)((strAddress >> 8) & 0x000000ff);
                strAddrBuf[2] = (byte)((strAddress >> 16) & 0x000000ff);
                strAddrBuf[3] = (byte)((strAddress >> 24) & 0x000000ff);
                strAddrBuf.CopyTo(buff, buffName.Length);
                // The header's data length field is "0020" because only the name and offset are
                // sent.
                DataBuff = Builder_package(buff, address, 1);    //组成数据包

                // Any reply other than a valid type 5001 packet ends the read with false, and the
                // data gathered so far stays in AllData.
                SendPackage(strComm, iBautRate, DataBuff, address, 5001, delay, commsty, IP, Port);
                if (receivebuff.rec_type != 5001 || receivebuff.rec_state != ReceiveDate.COM_RECEIVE_SUCCEED)   //发送得到应答校验是否正确
                {
                    if (commsty == 0)
                    {
                        if (sp_Send.IsOpen)
                        {
                            sp_Send.Close();
                        }
                    }
                    else if (commsty == 1)
                    { 
                        if (thread.ThreadState == ThreadState.Running)
                        {
                            thread.Abort();
                        }
                        soc.Close();  
                    }
                    return false;
                }
                // ChData is replaced on each pass and holds only the last reply. AllData gathers
                // the data of every reply, so after the loop it holds all the data read.
                ChData = receivebuff.byte_rcv_buf;
                AllData = AllData + receivebuff.strReadDate;
                // A reply shorter than BUFFER_SIZE marks the end. For 1100 stored bytes the
                // replies hold 512, 512 and 76 characters, so three requests go out, at offsets 0,
                // 512 and 1024.
                if (receivebuff.strReadDate.Length < BUFFER_SIZE)
                {
                    rlength = 0;
                }

                // The next request asks for the following 512-byte block.
                strAddress = strAddress + BUFFER_SIZE;
            }

            if (commsty == 0)
            {
                if (sp_Send.IsOpen)
                {
                    sp_Send.Close();
                }
            }
            else if (commsty == 1)
            {
                if (thread.ThreadState == ThreadState.Running)
                {
                    thread.Abort();
                }
                soc.Close();  
            }


            return true;
        }
#endregion

        #region //查询升级卡类型
        public bool Bol_Card_Type(string strComm, int iBautRate, int address, int delay, int commsty, string IP, string Port)
        {
            // Sends the text payload "M," as packet type "0054" and succeeds only on a valid type
            // 5054 reply. The reply's data is copied to ChData and AllData before the transport is
            // closed.
            if (commsty == 0)
            {
                sp_Send.DataReceived -= new SerialDataReceivedEventHandler(ReadComm);//先去掉已关联的中断函数，只保留一个
                sp_Send.DataReceived += new SerialDataReceivedEventHandler(ReadComm);//关联中断函数
                sp_Send.WriteBufferSize = 6096;            //设置发送缓冲区大小
                sp_Send.ReadBufferSize = 6096;             //设置接收缓冲区大小
                sp_Send.WriteTimeout = 5000;              //设置超时时间防止死锁
                sp_Send.ReadTimeout = 5000;               //设置超时时间防止死锁
                if (!Open_Comm(strComm, iBautRate))//打开端口
                {
                    Close_Comm();
                    return false;   //打开失败直接返回
                }
            }
            else
            {
                // Same UDP target setup as the other operations; bad IP or Port text throws here.
                IPHostEntry ipHost = Dns.GetHostEntry(Dns.GetHostName());
                ipHost.AddressList[0] = IPAddress.Parse(IP);        //获得IP的字节
                point = new IPEndPoint(ipHost.AddressList[0], Int32.Parse(Port));    //设置远程主机IP和端口
                soc = new Socket(point.Address.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                thread = new Thread(new ThreadStart(Listern));//创建新线程
            }
            Receiveinit();
            // For address 5 the packet is "KLB0005" + "0000" + "0054" + "0002" + "M," + "KLE",
            // followed by two checksum characters.
            String buff = Builder_package("M,", address, "0054");
            SendPackage(strComm, iBautRate, buff, address, 5054, delay, commsty, IP, Port);
            // Only the type and validity are checked; the reply's content is handed to the caller
            // without being inspected.
            if (receivebuff.rec_type == 5054 && receivebuff.rec_state == ReceiveDate.COM_RECEIVE_SUCCEED)
            {
                ChData = receivebuff.byte_rcv_buf;
                AllData = receivebuff.strReadDate;
                if (commsty == 0)
                {
                    if (sp_Send.IsOpen)
                    {
                        sp_Send.Close();
                    }
                }
                else if (commsty == 1)
                {
                    if (thread.ThreadState == ThreadState.Running)
                    {
                        thread.Abort();
                    }
                    soc.Close();  
                }
                return true;
            }

            else
            {
                if (commsty == 0)
                {
                    if (sp_Send.IsOpen)
                    {
                        sp_Send.Close();
                    }
                }
                else if (commsty == 1)
                {
                    if (thread.ThreadState == ThreadState.Running)
                    {
                        thread.Abort();
                    }
                    soc.Close();  
                }
                return false;
            }

        }
        #endregion

        #region//保存Act参数
        /// <summary>
        /// 保存参数
        /// </summary>
        /// <param name="strComm">端口号</param>
        /// <param name="iBautRate">波特率</param>
        /// <param name="iscr">查询地址</param>
        /// <param name="delay">延迟时间</param>
        /// <returns></returns>
        public bool Bol_Save_Act_Parameter(string strComm, int iBautRate, int iscr, int delay, int commsty, string IP, string Port)
        {
            // Asks the device to save, using shorter 3000 ms port timeouts than the other
            // operations. Success needs a valid type 5052 reply whose first data byte is 0x30, the
            // ASCII digit '0'.
            if (commsty == 0)
            {
                sp_Send.DataReceived -= new SerialDataReceivedEventHandler(ReadComm);//先去掉已关联的中断函数，只保留一个
                sp_Send.DataReceived += new SerialDataReceivedEventHandler(ReadComm);//关联中断函数
                sp_Send.WriteBufferSize = 6096;            //设置发送缓冲区大小
                sp_Send.ReadBufferSize = 6096;             //设置接收缓冲区大小
                sp_Send.WriteTimeout = 3000;              //设置超时时间防止死锁
                sp_Send.ReadTimeout = 3000;               //设置超时时间防止死锁
                if (!Open_Comm(strComm, iBautRate))//打开端口
                {
                    Close_Comm();
                    return false;   //打开失败直接返回
                }
            }
            else
            {
                
                IPHostEntry ipHost = Dns.GetHostEntry(Dns.GetHostName());
                ipHost.AddressList[0] = IPAddress.Parse(IP);        //获得IP的字节
                point = new IPEndPoint(ipHost.AddressList[0], Int32.Parse(Port));    //设置远程主机IP和端口
                soc = new Socket(point.Address.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                thread = new Thread(new ThreadStart(Listern));//创建新线程

            }
            Receiveinit();
            // The payload is the text "SAVE_DISPLAY", framed as type "0052" for device address
            // iscr.
            String buff = Builder_package("SAVE_DISPLAY", iscr, "0052");
            SendPackage(strComm, iBautRate, buff, iscr, 5052, delay, commsty, IP, Port);
            // The first-byte test follows the state test, so it reads a reply that has already
            // passed the length check of at least one data byte.
            if (receivebuff.rec_type == 5052 && receivebuff.rec_state == ReceiveDate.COM_RECEIVE_SUCCEED && receivebuff.byte_rcv_buf[0] == 0x30)
            {
                if (commsty == 0)
                {
                    if (sp_Send.IsOpen)
                    {
                        sp_Send.Close();
                    }
                }
                else if (commsty == 1)
                {
                    if (thread.ThreadState == ThreadState.Running)
                    {
                        thread.Abort();
                    }
                    soc.Close();  
                }
                return true;
            }

            else
            {
                if (commsty == 0)
                {
                    if (sp_Send.IsOpen)
                    {
                        sp_Send.Close();
                    }
                }
                else if (commsty == 1)
                {
                    if (thread.ThreadState == ThreadState.Running)
                    {
                        thread.Abort();
                    }

                    soc.Close();  
                }
                return false;
            }
        }
#endregion

        //计算字符串长度返回字符串
        private string Change_length(int a, string mm)
        {
            // Makes a field exactly four characters wide: a is the digit count of mm. For counts 1
            // to 4 it left-pads with '0', so "7" gives "0007".
            string temp = "";
            switch (a)  //判断参数
            {
                case 0: temp = "0000"; break;
                case 1: temp = "000" + mm; break;
                case 2: temp = "00" + mm; break;
                case 3: temp = "0" + mm; break;
                case 4: temp = mm; break;
            }
            // Reached when a is above 4. Only the first four characters are kept, so an address of
            // 12345 is sent as "1234".
            if (temp == "") temp = mm.Substring(0, 4);  //假如都不存在就取mm的最大值
            return temp;
        }

        //组包函数 参数一发送数据内容 参数二升级卡地址 参数三包类型  返回组完的包
        private string Builder_package(string strdate, int iaddress, string itype)
        {
            // Builds a text packet: "KLB", a 4-digit address, "0000", the 4-character type, a
            // 4-digit data length, the data, "KLE", then two uppercase hex checksum characters.
            string straddress = iaddress.ToString();
            int ilength = straddress.Length;
            string straddress1 = Change_length(ilength, straddress);
            int ilength_1 = strdate.Length;
            string slength = ilength_1.ToString();
            int ilength_2 = slength.Length;
            string slength1 = Change_length(ilength_2, slength);
            string DataPackage;

            DataPackage = "KLB" + straddress1 + "0000" + itype + slength1 + strdate + "KLE";
            byte checksum = 0;
            // The checksum is the sum of every character so far, truncated to a byte. Chars are
            // added as their UTF-16 values, then the cast keeps the low 8 bits: a sum of 0x1AB
            // becomes 0xAB.
            for (int i = 0; i < DataPackage.Length; i++) checksum = (byte)(checksum + DataPackage[i]);   //计算校验
            string tempcheck = Convert.ToString(checksum, 16);    //转换成16进制
            int tempchecklen = tempcheck.Length;
            string tempcheck1;
            // Convert.ToString on a byte gives one or two lowercase hex digits. A single digit
            // such as "a" (checksum 10) becomes "0A".
            if (tempchecklen == 1)  //当进制转换只有一位的时候前面补0
            {
                tempcheck = tempcheck.Substring(0, 1);
                tempcheck1 = "0";
                for (int i = 0; i < tempcheck.Length; i++)
                {
                    if (tempcheck[i] == 'a') tempcheck1 = tempcheck1 + "A";
                    else if (tempcheck[i] == 'b') tempcheck1 = tempcheck1 + "B";
                    else if (tempcheck[i] == 'c') tempcheck1 = tempcheck1 + "C";
                    else if (tempcheck[i] == 'd') tempcheck1 = tempcheck1 + "D";
                    else if (tempcheck[i] == 'e') tempcheck1 = tempcheck1 + "E";
                    else if (tempcheck[i] == 'f') tempcheck1 = tempcheck1 + "F";
                    else tempcheck1 = tempcheck1 + tempcheck[i];
                }
            }
            else
            {
                // Two digits are always the whole string here, since a byte never needs more; "ab"
                // becomes "AB".
                tempcheck = tempcheck.Substring(tempchecklen - 2, 2);
                tempcheck1 = "";
                for (int i = 0; i < tempcheck.Length; i++)
                {
                    if (tempcheck[i] == 'a') tempcheck1 = tempcheck1 + "A";
                    else if (tempcheck[i] == 'b') tempcheck1 = tempcheck1 + "B";
                    else if (tempcheck[i] == 'c') tempcheck1 = tempcheck1 + "C";
                    else if (tempcheck[i] == 'd') tempcheck1 = tempcheck1 + "D";
                    else if (tempcheck[i] == 'e') tempcheck1 = tempcheck1 + "E";
                    else if (tempcheck[i] == 'f') tempcheck1 = tempcheck1 + "F";
                    else tempcheck1 = tempcheck1 + tempcheck[i];
                }
            }
            // The checksum is appended after "KLE", so it covers the header, data and trailer but
            // not itself.
            DataPackage = DataPackage + tempcheck1;
            return DataPackage;
        }
        
        public byte[] Get_Byte(string str)  //字符串转换成字节数组
        {
            // Each char is cast to a byte, keeping only its low 8 bits; ASCII text maps one to
            // one.
            byte[] iPackage = new byte[str.Length];                     //创建字符数组存放组成的包
            for (int i = 0; i < str.Length; i++) iPackage[i] = (byte)str[i];    //复制给数组
            return iPackage;        //返回组好的字符包便于发送
        }
        //组包函数 参数一发送数据内容 参数二升级卡地址 参数三包类型  返回组完的包
        public byte[] Builder_package(byte[] strdate, int iaddress, int itype)
        {
            // Builds the byte packet. It has the same layout as the text version: a 19-byte header
            // of "KLB", 4-digit address, "0000", 4-digit type and 4-digit length, then the data,
            // "KLE" and two hex checksum bytes.
            byte[] strB= Get_Byte("KLB");          //包头部
            byte[] strB_address = Get_Byte(Change_length(iaddress.ToString().Length,iaddress.ToString()));  //地址部分
            byte[] address = Get_Byte("0000");
            byte[] data_type = Get_Byte(Change_length(itype.ToString().Length,itype.ToString()));
            byte[] strE = Get_Byte("KLE");
            // The length field counts the data bytes, so a 532-byte upload chunk is labelled
            // "0532".
            byte[] strB_length = Get_Byte(Change_length(strdate.Length.ToString().Length,strdate.Length.ToString()));
            // Total size is 19 header bytes + data + 5 trailer bytes: a 532-byte chunk gives a
            // 556-byte packet.
            byte[] strDataPackage = new byte[strB.Length + strB_address.Length + address.Length + data_type.Length + strB_length.Length + strdate.Length + 5];
            strB.CopyTo(strDataPackage, 0);
            strB_address.CopyTo(strDataPackage, strB.Length);
            address.CopyTo(strDataPackage,strB.Length+strB_address.Length);
            data_type.CopyTo(strDataPackage, strB.Length + strB_address.Length+address.Length);
            strB_length.CopyTo(strDataPackage, strB.Length + strB_address.Length+address.Length+data_type.Length);
            strdate.CopyTo(strDataPackage, strB.Length + strB_address.Length+address.Length+data_type.Length + strB_length.Length);
            // "KLE" goes 5 bytes from the end, leaving the last 2 bytes for the checksum
            // characters.
            strE.CopyTo(strDataPackage, strDataPackage.Length - 5);
            byte checksum = 0;

            // The sum runs over the whole array, but the last two checksum slots are still zero at
            // this point, so they add nothing.
            for (int i = 0; i < strDataPackage.Length; i++) checksum =(byte)( checksum + strDataPackage[i]);   //计算校验
            string tempcheck = Convert.ToString(checksum, 16);    //转换成16进制
            int tempchecklen = tempcheck.Length;
            string tempcheck1;
            if (tempchecklen == 1)  //当进制转换只有一位的时候前面补0
            {
                tempcheck = tempcheck.Substring(0, 1);
                tempcheck1 = "0";
                for (int i = 0; i < tempcheck.Length; i++)
                {
                    if (tempcheck[i] == 'a') tempcheck1 = tempcheck1 + "A";
                    else if (tempcheck[i] == 'b') tempcheck1 = tempcheck1 + "B";
                    else if (tempcheck[i] == 'c') tempcheck1 = tempcheck1 + "C";
                    else if (tempcheck[i] == 'd') tempcheck1 = tempcheck1 + "D";
                    else if (tempcheck[i] == 'e') tempcheck1 = tempcheck1 + "E";
                    else if (tempcheck[i] == 'f') tempcheck1 = tempcheck1 + "F";
                    else tempcheck1 = tempcheck1 + tempcheck[i];
                }
            }
            else
            {
                tempcheck = tempcheck.Substring(tempchecklen - 2, 2);
                tempcheck1 = "";
                for (int i = 0; i < tempcheck.Length; i++)
                {
                    if (tempcheck[i] == 'a') tempcheck1 = tempcheck1 + "A";
                    else if (tempcheck[i] == 'b') tempcheck1 = tempcheck1 + "B";
                    else if (tempcheck[i] == 'c') tempcheck1 = tempcheck1 + "C";
                    else if (tempcheck[i] == 'd') tempcheck1 = tempcheck1 + "D";
                    else if (tempcheck[i] == 'e') tempcheck1 = tempcheck1 + "E";
                    else if (tempcheck[i] == 'f') tempcheck1 = tempcheck1 + "F";
                    else tempcheck1 = tempcheck1 + tempcheck[i];
                }
            }
            byte[] check_byte=Get_Byte(tempcheck1);
            // The two ASCII checksum characters fill the final two bytes.
            check_byte.CopyTo(strDataPackage, strDataPackage.Length - 2);
            return strDataPackage;
        }

#region//发送一包数据并处理应答
        //发送一包数据并处理应答
        private bool SendPackage(string strComm, int iBautRate, string strData, int address, int iDatatype, int delay, int commsty, 
                                string IP, string Port)
        {
            // Sends a text packet. The serial path writes it and waits; the UDP path sends it on
            // soc, starts a listener thread and waits. Either way it checks receivebuff and
            // resends at most twice, so at most three sends are made. Callers re-check receivebuff
            // themselves.
            byte[] buff = new byte[strData.Length];
            // Each char becomes one byte (low 8 bits), matching how Builder_package summed the
            // checksum.
            for (int i = 0; i < strData.Length; i++) buff[i] = (byte)strData[i];
            if (commsty == 0)   //使用串口
            {
                // Clears any earlier reply so the checks below only see the answer to this send.
                Receiveinit();   //初始化接收控制参数
                sp_Send.ReadTimeout = delay * 1000;  //设置发送延时
                sp_Send.Write(buff, 0, buff.Length);  //发送数据

                // Waits up to delay seconds; Delay returns early once ReadComm marks a valid
                // packet.
                Delay(delay * 1000);  //延时函数，可以在延时过程时可以处理其它事件

                // Trace: if i = 1 fails, resend; if i = 2 fails, resend; if i = 3 fails, return
                // false. The loop never falls through, because i = 3 always returns.
                for (int i = 1; i <= 3; i++)
                {
                    // A reply counts only if it is a valid packet, declares data, has a first data
                    // character other than '1' and carries the expected reply type.
                    if (receivebuff.rec_state != ReceiveDate.COM_RECEIVE_SUCCEED || receivebuff.data_couter == 0 || receivebuff.rcv_buf[0] == '1' || receivebuff.rec_type != iDatatype)
                    {
                        if (i == 3) return false;

                        Receiveinit();   //初始化接收控制参数
                        sp_Send.ReadTimeout = delay * 1000;  //设置发送延时
                        sp_Send.Write(buff, 0, buff.Length);  //发送数据

                        Delay(delay * 1000);  //延时函数，可以在延时过程时可以处理其它事件
                    }
                    else return true;   //数据发送正确
                }
                return false;
            }
            else
            {
                try
                {
                    Receiveinit();   //初始化接收控制参数
                    // The local endpoint listens on the same port number as the remote Port, on
                    // any local address.
                    Iep = new IPEndPoint(IPAddress.Any, Int32.Parse(Port));    //设置本地IP和端口用于监听
                    Socket socket = new Socket(point.Address.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                    socket.Bind(Iep);    //getanswer的UDP监听

                    // Gives Listern's blocking ReceiveFrom a limit of delay seconds. On timeout it
                    // throws a SocketException, which Listern catches and returns from.
                    soc.ReceiveTimeout = delay * 1000;//设置socket的接收时间变量

                    soc.SendTo(buff, point);         //将数据发送到指定的IP，端口
                    // A new listener per send, since each Listern call handles a single datagram
                    // and then ends.
                    thread = new Thread(new ThreadStart(Listern));//每包应答用一个新线程
                    thread.Start();//启动线程，线程监听UDP应答

                    // Waits two seconds longer than the socket timeout, so the listener has time
                    // to give up before the check runs.
                    Delay((delay + 2) * 1000);//延时函数必须，在此期间返回应答
                    for (int i = 1; i <= 3; i++)
                    {
                        // Same acceptance rules as the serial path.
                        if (receivebuff.rec_state != ReceiveDate.COM_RECEIVE_SUCCEED || receivebuff.data_couter == 0 || receivebuff.rcv_buf[0] == '1' || receivebuff.rec_type != iDatatype)
                        {
                            if (i != 3)
                            {
                                Receiveinit();   //初始化接收控制参数
                                soc.SendTo(buff, SocketFlags.None, point);
                                thread = new Thread(new ThreadStart(Listern));//重发后用新线程监听应答
                                thread.Start();
                                Delay((delay + 2) * 1000);
                            }
                            else
                            {
                                socket.Close();
                                return false;
                            }
                        }
                        else
                        {
                            socket.Close();
                            return true;
                        }
                    }
                }
                catch (Exception ee) { MessageBox.Show(ee.Message); }
                // Reached after an exception, which has already been shown in a message box.
                return false;
            }
        }


        //发送一包数据并处理应答
        private bool SendPackage(string strComm, int iBautRate, byte[] buff, int address, int iDatatype, int delay, int commsty,
                                string IP, string Port)//参数为字节数组
        {
            // The byte-array form of the text overload above, with identical send, wait and retry
            // logic; the bytes are sent exactly as built.
            if (commsty == 0)
            {
                Receiveinit();   //初始化接收控制参数
                sp_Send.ReadTimeout = delay * 1000;  //设置发送延时
                sp_Send.Write(buff, 0, buff.Length);  //发送数据
                Delay(delay * 1000);  //延时函数，可以在延时过程时可以处理其它事件

                for (int i = 1; i <= 3; i++)
                {
                    // Accepts only a valid packet with data, a first data character other than '1'
                    // and the expected type. Otherwise it resends, up to three sends in all.
                    if (receivebuff.rec_state != ReceiveDate.COM_RECEIVE_SUCCEED || receivebuff.data_couter == 0 || receivebuff.rcv_buf[0] == '1' || receivebuff.rec_type != iDatatype)
                    {
                        if (i == 3) return false;

                        Receiveinit();   //初始化接收控制参数
                        sp_Send.ReadTimeout = delay * 1000;  //设置发送延时 
                        sp_Send.Write(buff, 0, buff.Length);  //发送数据

                        Delay(delay * 1000);  //延时函数，可以在延时过程时可以处理其它事件
                    }
                    else return true;   //数据发送正确
                }
                return false;
            }
            else
            {
                try
                {
                    Receiveinit();   //初始化接收控制参数
                    // Listens on any local address at the remote port number, as in the text
                    // overload.
                    Iep = new IPEndPoint(IPAddress.Any, Int32.Parse(Port));    //设置本地IP和端口用于监听
                    Socket socket = new Socket(point.Address.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                    socket.Bind(Iep);    //getanswer的UDP监听

                    // Bounds Listern's ReceiveFrom to delay seconds; the extra two seconds in
                    // Delay below let it time out first.
                    soc.ReceiveTimeout = delay * 1000;//设置socket的接收时间变量

                    soc.SendTo(buff, point);         //将数据发送到指定的IP，端口
                    thread = new Thread(new ThreadStart(Listern));//每包应答用一个新线程
                    thread.Start();//启动线程，线程监听UDP应答

                    Delay((delay + 2) * 1000);//延时函数必须，在此期间返回应答
                    for (int i = 1; i <= 3; i++)
                    {
                        // At i = 3 a still-invalid reply closes the local socket and gives up.
                        if (receivebuff.rec_state != ReceiveDate.COM_RECEIVE_SUCCEED || receivebuff.data_couter == 0 || receivebuff.rcv_buf[0] == '1' || receivebuff.rec_type != iDatatype)
                        {
                            if (i != 3)
                            {
                                Receiveinit();   //初始化接收控制参数
                                soc.SendTo(buff, SocketFlags.None, point);
                                thread = new Thread(new ThreadStart(Listern));//重发后用新线程监听应答
                                thread.Start();
                                Delay((delay + 2) * 1000);
                            }
                            else
                            {
                                socket.Close();
                                return false;
                            }
                        }
                        else
                        {
                            socket.Close();
                            return true;
                        }
                    }
                }
                catch (Exception ee) { MessageBox.Show(ee.Message); }
                // Reached only after an exception, which has already been shown in a message box.
                return false;
            }
        }
#endregion
        //串口接收中断函数
        private void ReadComm(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on the SerialPort event thread. A byte that arrives after the port is closed is
            // ignored.
            if (sp_Send.IsOpen == false) return;   //串口未打开不处理
            char Rec_Data;          //单字节接收缓冲
            long Rec_counter = 0;   //每次读入串口中缓冲区的字节数
            // Takes only the bytes already buffered. Later bytes raise the event again, and the
            // parser state in receivebuff carries across calls, so a frame may be split over
            // several events.
            Rec_counter = sp_Send.BytesToRead;//读取串口接收到的字节数量  

            for (; Rec_counter != 0; Rec_counter--)  //依次取串口缓冲区数据
            {
                // ReadByte returns 0 to 255 here, since the count came from BytesToRead, so the
                // char always holds one byte value.
                Rec_Data = (char)(sp_Send.ReadByte());//通过串口读取一字节数据
                // Starting a frame clears the counters and sum, then falls through to the header
                // check with this same byte.
                if (receivebuff.rec_state == ReceiveDate.COM_RECEIVE_WAIT)
                {
                    receivebuff.rec_state = ReceiveDate.COM_RECEIVE_HEAD;
                    receivebuff.rec_couter = 0;
                    receivebuff.rec_Numb_verify_Sum = 0;
                    receivebuff.data_couter = 0;
                    receivebuff.rec_desaddr = 0;       //设备目的地址
                    receivebuff.rec_sourceaddr = 0;    //设备来源地址
                }

                switch (receivebuff.rec_state)   //according status machine receive
                {
                    // Once a frame has failed or succeeded, every further byte is dropped until
                    // Receiveinit sets the state back to WAIT before the next send.
                    case ReceiveDate.COM_RECEIVE_FAIL:     //proceeding identify
                        continue;
                    case ReceiveDate.COM_RECEIVE_SUCCEED:	 //Package disposal and wait for the next package of data

                        continue;
                    case ReceiveDate.COM_RECEIVE_HEAD:     //package headers identify
                        {
                            // On a mismatch the byte is dropped and the next byte restarts the
                            // header match from its first character.
                            if (Rec_Data != ReceiveDate.Str_RS232_HEAD[receivebuff.rec_couter]) receivebuff.rec_state = ReceiveDate.COM_RECEIVE_WAIT;
                            else
                            {
                                receivebuff.rec_Numb_verify_Sum = receivebuff.rec_Numb_verify_Sum + Rec_Data;//依次加包头数值
                                receivebuff.rec_couter++;
                                if (receivebuff.rec_couter >= ReceiveDate.RS232_RECEIVE_HEAD_SUM)         //package headers is correct
                                {
                                    receivebuff.rec_state = ReceiveDate.COM_RECEIVE_DESADDR;
                                    receivebuff.rec_couter = 0;
                                }
                            }
                            break;
                        }
                    case ReceiveDate.COM_RECEIVE_DESADDR:     //identify meter address
                        {
                            receivebuff.rec_Numb_verify_Sum = receivebuff.rec_Numb_verify_Sum + Rec_Data; //依次加地址数值
                            // Address digits are read as decimal: "0012" gives 0, 1, 12, 12 over
                            // the four bytes.
                            receivebuff.rec_desaddr = receivebuff.rec_desaddr * 10 + Rec_Data - 48;
                            receivebuff.rec_couter++;
                            if (receivebuff.rec_couter >= ReceiveDate.RS232_RECEIVE_DESADDR_SUM)
                            {
                                // Only a destination address of 0 is accepted; any other value
                                // discards the frame and waits for a new header.
                                if (receivebuff.rec_desaddr == 0)
                                {
                                    receivebuff.rec_state = ReceiveDate.COM_RECEIVE_SRCADDR;
                                    receivebuff.rec_couter = 0;
                                }
                                else
                                {

                                    receivebuff.rec_state = ReceiveDate.COM_RECEIVE_WAIT;       //01 address returning data is wrong

                                    receivebuff.rec_couter = 0;
                                }
                            }
                            break;
                        }
                    case ReceiveDate.COM_RECEIVE_SRCADDR:     //identify meter address
                        {
                            receivebuff.rec_Numb_verify_Sum = receivebuff.rec_Numb_verify_Sum + Rec_Data; //依次加地址数值
                            receivebuff.rec_sourceaddr = receivebuff.rec_sourceaddr * 10 + Rec_Data - 48;
                            receivebuff.rec_couter++;
                            if (receivebuff.rec_couter >= ReceiveDate.RS232_RECEIVE_SOURCEADDR_SUM)
                            {
                                receivebuff.rec_state = ReceiveDate.COM_RECEIVE_DATATYPE;
                                receivebuff.rec_couter = 0;
                            }
                            break;
                        }
                    case ReceiveDate.COM_RECEIVE_DATATYPE:	  //identify data type 
                        {
                            receivebuff.rec_Numb_verify_Sum = receivebuff.rec_Numb_verify_Sum + Rec_Data;//依次加包类型数值
                            // The reply type builds up the same way: "5000" gives 5, 50, 500,
                            // 5000. This relies on Receiveinit having zeroed rec_type.
                            receivebuff.rec_type = receivebuff.rec_type * 10 + Rec_Data - 48;
                            receivebuff.rec_couter++;
                            if (receivebuff.rec_couter >= ReceiveDate.RS232_RECEIVE_DATATYPE_SUM)
                            {
                                receivebuff.rec_state = ReceiveDate.COM_RECEIVE_LENGTH;
                                receivebuff.rec_couter = 0;
                            }
                            break;
                        }
                    case ReceiveDate.COM_RECEIVE_LENGTH:         //identify data length 
                        {
                            receivebuff.rec_Numb_verify_Sum = receivebuff.rec_Numb_verify_Sum + Rec_Data;//依次加长度值
                            receivebuff.data_couter = receivebuff.data_couter * 10 + Rec_Data - 48;
                            receivebuff.rec_couter++;
                            if (receivebuff.rec_couter >= ReceiveDate.RS232_RECEIVE_LENGTH_SUM)
                            {
                                // The declared length must be between 1 and BUFFER_SIZE, so a
                                // reply with no data or one too big for the arrays is dropped.
                                if (receivebuff.data_couter <= 0 || receivebuff.data_couter > BUFFER_SIZE)
                                {
                                    receivebuff.rec_state = ReceiveDate.COM_RECEIVE_WAIT;   //length does not fit the receive buffer
                                }
                                else
                                {
                                    receivebuff.rec_state = ReceiveDate.COM_RECEIVE_DATACONT;
                                }
                                receivebuff.rec_couter = 0;
                            }
                            break;
                        }
                    case ReceiveDate.COM_RECEIVE_DATACONT:     //recieve data 
                        {
                            receivebuff.rec_Numb_verify_Sum = receivebuff.rec_Numb_verify_Sum + Rec_Data;//数据依次校验和
                            // The post-increment stores the byte at the current index, and the
                            // char store then uses index - 1 to fill the same slot.
                            receivebuff.byte_rcv_buf[receivebuff.rec_couter++] = System.Convert.ToByte(Rec_Data);
                            receivebuff.rcv_buf[receivebuff.rec_couter - 1] = Rec_Data;
                            receivebuff.strReadDate = receivebuff.strReadDate + Rec_Data;
                            // When the declared count is reached, the parser moves on to the
                            // trailer.
                            if (receivebuff.rec_couter == receivebuff.data_couter)
                            {
                                receivebuff.rec_state = ReceiveDate.COM_RECEIVE_TRAIL;
                                receivebuff.rec_couter = 0;
                            }
                            break;
                        }
                    case ReceiveDate.COM_RECEIVE_TRAIL:     //case identify package end identifier
                        {
                            // The trailer is matched character by character like the header; a
                            // mismatch discards the frame.
                            if (Rec_Data != ReceiveDate.Str_RS232_TRAIL[receivebuff.rec_couter]) receivebuff.rec_state = ReceiveDate.COM_RECEIVE_WAIT;
                            else
                            {
                                receivebuff.rec_Numb_verify_Sum = receivebuff.rec_Numb_verify_Sum + Rec_Data;//依次加结尾标示数值
                                receivebuff.rec_couter++;
                                if (receivebuff.rec_couter >= ReceiveDate.RS232_RECEIVE_TRAIL_SUM)
                                {
                                    receivebuff.rec_state = ReceiveDate.COM_RECEIVE_VERIFY;
                                    receivebuff.rec_couter = 0;
                                }
                            }
                            break;
                        }
                    case ReceiveDate.COM_RECEIVE_VERIFY:     //CASE identify verify value
                        {
                            // Hex digits build up 4 bits at a time in either case: "3F" gives 3,
                            // then 3 * 16 + 15 = 63.
                            receivebuff.rec_verify = receivebuff.rec_verify << 4;
                            if ((Rec_Data <= '9') && (Rec_Data >= '0')) receivebuff.rec_verify = receivebuff.rec_verify + Rec_Data - 48;
                            else if ((Rec_Data <= 'f') && (Rec_Data >= 'a')) receivebuff.rec_verify = receivebuff.rec_verify + Rec_Data - 97 + 10;
                            else if ((Rec_Data <= 'F') && (Rec_Data >= 'A')) receivebuff.rec_verify = receivebuff.rec_verify + Rec_Data - 65 + 10;
                            else receivebuff.rec_state = ReceiveDate.COM_RECEIVE_WAIT;
                            receivebuff.rec_couter++;
                            if (receivebuff.rec_couter >= ReceiveDate.RS232_RECEIVE_VERIFY_SUM)
                            {
                                // The sum covers the header, addresses, type, length, data and
                                // trailer, but not the checksum. Taking it mod 256 matches the
                                // byte-sized checksum the device sends.
                                if ((receivebuff.rec_Numb_verify_Sum % 256) == receivebuff.rec_verify)
                                {
                                    receivebuff.rec_state = ReceiveDate.COM_RECEIVE_SUCCEED;
                                }
                                else receivebuff.rec_state = ReceiveDate.COM_RECEIVE_FAIL;
                                receivebuff.rec_couter = 0;
                            }
                            break;
                        }
                    default:
                        {
                            // An unknown state resets the parser so the next byte starts a new
                            // frame.
                            receivebuff.rec_state = ReceiveDate.COM_RECEIVE_WAIT;
                            break;
                        }
                }
            }
        }


        #region //Internet新加的包处理和线程函数
        /// <summary>
        /// Reads a single datagram into buffer1 and runs the bytes received through the same
        /// state machine as ReadComm. Bytes after a finished packet are skipped because state 0xff
        /// ignores them.
        /// </summary>
        private void Listern()
        {
            // A copy of Iep is passed by ref; ReceiveFrom writes the sender into this local, so
            // Iep itself is unchanged.
            EndPoint epSender = Iep;    //设置远程主机点为发送者端点
            int recv;
            // Blocks until one datagram arrives or soc's ReceiveTimeout runs out. A timeout
            // returns without touching receivebuff, so SendPackage sees no valid packet and
            // resends.
            try { recv = soc.ReceiveFrom(buffer1, ref epSender); }
            catch (SocketException) { return; }   //超时没有应答，由SendPackage判定失败
            // An empty datagram leaves the parser as it was.
            if (recv != 0)
            {
                char Rec_Data;
                for (int i = 0; i < recv; )
                {
                    Rec_Data = (char)buffer1[i];//通过UDP读取数据
                    i++;
                    // As in ReadComm, a new frame starts on this same byte with the counters
                    // cleared.
                    if (receivebuff.rec_state == ReceiveDate.COM_RECEIVE_WAIT)   //数据处理待完后，再继续运行
                    {
                        receivebuff.rec_state = ReceiveDate.COM_RECEIVE_HEAD;
                        receivebuff.rec_couter = 0;
                        receivebuff.rec_Numb_verify_Sum = 0;
                        receivebuff.data_couter = 0;
                        receivebuff.rec_desaddr = 0;       //设备目的地址
                        receivebuff.rec_sourceaddr = 0;    //设备来源地址
                    }
                    switch (receivebuff.rec_state)   //根据状态机接收包
                    {
                        case ReceiveDate.COM_RECEIVE_FAIL:     //继续处理数据
                            continue;
                        case ReceiveDate.COM_RECEIVE_SUCCEED:	 //数据处理待完后，再继续运行
                            continue;
                        case ReceiveDate.COM_RECEIVE_HEAD:     //包头判定
                            {
                                // A header mismatch drops the byte; parsing restarts at the next
                                // byte of the datagram.
                                if (Rec_Data != ReceiveDate.Str_RS232_HEAD[receivebuff.rec_couter]) receivebuff.rec_state = ReceiveDate.COM_RECEIVE_WAIT;
                                else
                                {
                                    receivebuff.rec_Numb_verify_Sum = receivebuff.rec_Numb_verify_Sum + Rec_Data;//依次加包头数值
                                    receivebuff.rec_couter++;
                                    if (receivebuff.rec_couter >= ReceiveDate.RS232_RECEIVE_HEAD_SUM)         //判定包头正确
                                    {
                                        receivebuff.rec_state = ReceiveDate.COM_RECEIVE_DESADDR;
                                        receivebuff.rec_couter = 0;
                                    }
                                }
                                break;
                            }
                        case ReceiveDate.COM_RECEIVE_DESADDR:     //得到目的地址
                            {
                                receivebuff.rec_Numb_verify_Sum = receivebuff.rec_Numb_verify_Sum + Rec_Data; //依次加地址数值
                                // Decimal digits, as in ReadComm; only destination 0 is accepted
                                // further down.
                                receivebuff.rec_desaddr = receivebuff.rec_desaddr * 10 + Rec_Data - 48;
                                receivebuff.rec_couter++;
                                if (receivebuff.rec_couter >= ReceiveDate.RS232_RECEIVE_DESADDR_SUM)
                                {
                                    if (receivebuff.rec_desaddr == 0)
                                    {
                                        receivebuff.rec_state = ReceiveDate.COM_RECEIVE_SRCADDR;
                                        receivebuff.rec_couter = 0;
                                    }
                                    else
                                    {

                                        receivebuff.rec_state = ReceiveDate.COM_RECEIVE_WAIT;       //01地址返回数据错误

                                        receivebuff.rec_couter = 0;
                                    }
                                }
                                break;
                            }
                        case ReceiveDate.COM_RECEIVE_SRCADDR:     //得到来源地址
                            {
                                receivebuff.rec_Numb_verify_Sum = receivebuff.rec_Numb_verify_Sum + Rec_Data; //依次加地址数值
                                receivebuff.rec_sourceaddr = receivebuff.rec_sourceaddr * 10 + Rec_Data - 48;
                                receivebuff.rec_couter++;
                                if (receivebuff.rec_couter >= ReceiveDate.RS232_RECEIVE_SOURCEADDR_SUM)
                                {
                                    receivebuff.rec_state = ReceiveDate.COM_RECEIVE_DATATYPE;
                                    receivebuff.rec_couter = 0;
                                }
                                break;
                            }
                        case ReceiveDate.COM_RECEIVE_DATATYPE:	  //确定包类型
                            {
                                receivebuff.rec_Numb_verify_Sum = receivebuff.rec_Numb_verify_Sum + Rec_Data;//依次加包类型数值
                                // Builds the reply type from decimal digits; SendPackage compares
                                // the result with the expected value, such as 5000.
                                receivebuff.rec_type = receivebuff.rec_type * 10 + Rec_Data - 48;
                                receivebuff.rec_couter++;
                                if (receivebuff.rec_couter >= ReceiveDate.RS232_RECEIVE_DATATYPE_SUM)
                                {
                                    receivebuff.rec_state = ReceiveDate.COM_RECEIVE_LENGTH;
                                    receivebuff.rec_couter = 0;
                                }
                                break;
                            }
                        case ReceiveDate.COM_RECEIVE_LENGTH:         //得到数据响应内容长度
                            {
                                receivebuff.rec_Numb_verify_Sum = receivebuff.rec_Numb_verify_Sum + Rec_Data;//依次加长度值
                                receivebuff.data_couter = receivebuff.data_couter * 10 + Rec_Data - 48;
                                receivebuff.rec_couter++;
                                if (receivebuff.rec_couter >= ReceiveDate.RS232_RECEIVE_LENGTH_SUM)
                                {
                                    // Rejects a declared length of 0 or more than 512 before any
                                    // data is stored.
                                    if (receivebuff.data_couter <= 0 || receivebuff.data_couter > BUFFER_SIZE)
                                    {
                                        receivebuff.rec_state = ReceiveDate.COM_RECEIVE_WAIT;   //长度超出接收缓冲区
                                    }
                                    else
                                    {
                                        receivebuff.rec_state = ReceiveDate.COM_RECEIVE_DATACONT;
                                    }
                                    receivebuff.rec_couter = 0;
                                }
                                break;
                            }
                        case ReceiveDate.COM_RECEIVE_DATACONT:     //接收数据内容
                            {
                                receivebuff.rec_Numb_verify_Sum = receivebuff.rec_Numb_verify_Sum + Rec_Data;//数据依次校验和
                                // Index order differs from ReadComm, but both arrays receive each
                                // byte at the same position.
                                receivebuff.byte_rcv_buf[receivebuff.rec_couter] = System.Convert.ToByte(Rec_Data);
                                receivebuff.rcv_buf[receivebuff.rec_couter++] = Rec_Data;
                                receivebuff.strReadDate = receivebuff.strReadDate + Rec_Data;//构成字符串
                                if (receivebuff.rec_couter == receivebuff.data_couter)
                                {
                                    receivebuff.rec_state = ReceiveDate.COM_RECEIVE_TRAIL;
                                    receivebuff.rec_couter = 0;
                                }
                                break;
                            }
                        case ReceiveDate.COM_RECEIVE_TRAIL:     //判定包结束标志
                            {
                                if (Rec_Data != ReceiveDate.Str_RS232_TRAIL[receivebuff.rec_couter]) receivebuff.rec_state = ReceiveDate.COM_RECEIVE_WAIT;
                                else
                                {
                                    receivebuff.rec_Numb_verify_Sum = receivebuff.rec_Numb_verify_Sum + Rec_Data;//依次加结尾标示数值
                                    receivebuff.rec_couter++;
                                    if (receivebuff.rec_couter >= ReceiveDate.RS232_RECEIVE_TRAIL_SUM)
                                    {
                                        receivebuff.rec_state = ReceiveDate.COM_RECEIVE_VERIFY;
                                        receivebuff.rec_couter = 0;
                                    }
                                }
                                break;
                            }
                        case ReceiveDate.COM_RECEIVE_VERIFY:     //,判定校验值
                            {
                                // Builds the checksum from two hex digits, as in ReadComm.
                                receivebuff.rec_verify = receivebuff.rec_verify << 4;
                                if ((Rec_Data <= '9') && (Rec_Data >= '0')) receivebuff.rec_verify = receivebuff.rec_verify + Rec_Data - 48;
                                else if ((Rec_Data <= 'f') && (Rec_Data >= 'a')) receivebuff.rec_verify = receivebuff.rec_verify + Rec_Data - 97 + 10;
                                else if ((Rec_Data <= 'F') && (Rec_Data >= 'A')) receivebuff.rec_verify = receivebuff.rec_verify + Rec_Data - 65 + 10;
                                else receivebuff.rec_state = ReceiveDate.COM_RECEIVE_WAIT;
                                receivebuff.rec_couter++;
                                if (receivebuff.rec_couter >= ReceiveDate.RS232_RECEIVE_VERIFY_SUM)
                                {
                                    // A frame becomes SUCCEED only when the checksum matches.
                                    // Delay watches for that state to end its wait early.
                                    if ((receivebuff.rec_Numb_verify_Sum % 256) == receivebuff.rec_verify)
                                    {
                                        receivebuff.rec_state = ReceiveDate.COM_RECEIVE_SUCCEED;
                                    }
                                    else receivebuff.rec_state = ReceiveDate.COM_RECEIVE_FAIL;
                                    receivebuff.rec_couter = 0;
                                }
                                break;
                            }
                        default:
                            {
                                receivebuff.rec_state = ReceiveDate.COM_RECEIVE_WAIT;
                                break;
                            }
                    }
                }
            }
        }
        #endregion

        //更新MAC地址函数
        /// <summary>
        /// 更新MAC地址
        /// </summary>
        /// <param name="strComm">端口号</param>
        /// <param name="iBautRate">波特率</param>
        /// <param name="iscr">查询地址</param>
        /// <param name="delay">延迟时间</param>
        /// <returns></returns>
        public bool Bol_Update_MAC(string strComm, int iBautRate, int iscr, int delay, int commsty, string IP, string Port,
                                                                                              string MacStr)
        {
            // Sends "M" + MacStr + "," as packet type "0053" and succeeds only on a valid type
            // 5053 reply whose first data byte is 0x30. It uses 3000 ms port timeouts like the
            // save operation.
            if (commsty == 0)
            {
                sp_Send.DataReceived -= new SerialDataReceivedEventHandler(ReadComm);//先去掉已关联的中断函数，只保留一个
                sp_Send.DataReceived += new SerialDataReceivedEventHandler(ReadComm);//关联中断函数
                sp_Send.WriteBufferSize = 6096;            //设置发送缓冲区大小
                sp_Send.ReadBufferSize = 6096;             //设置接收缓冲区大小
                sp_Send.WriteTimeout = 3000;              //设置超时时间防止死锁
                sp_Send.ReadTimeout = 3000;               //设置超时时间防止死锁
                if (!Open_Comm(strComm, iBautRate))//打开端口
                {
                    Close_Comm();
                    return false;   //打开失败直接返回
                }
            }
            else
            {
                // Same UDP target setup: the endpoint becomes the parsed IP and Port.
                IPHostEntry ipHost = Dns.GetHostEntry(Dns.GetHostName());
                ipHost.AddressList[0] = IPAddress.Parse(IP);        //获得IP的字节
                point = new IPEndPoint(ipHost.AddressList[0], Int32.Parse(Port));    //设置远程主机IP和端口
                soc = new Socket(point.Address.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                thread = new Thread(new ThreadStart(Listern));//创建新线程

            }
            Receiveinit();
            // For MacStr "AABBCCDDEEFF" the data is "MAABBCCDDEEFF," with 14 characters, so the
            // length field reads "0014".
            String buff = Builder_package("M"+MacStr+",", iscr, "0053");
            SendPackage(strComm, iBautRate, buff, iscr, 5053, delay, commsty, IP, Port);
            // The reply must be a valid type 5053 packet whose first data byte is '0'; anything
            // else is reported as failure after the transport is closed.
            if (receivebuff.rec_type == 5053 && receivebuff.rec_state == ReceiveDate.COM_RECEIVE_SUCCEED&&receivebuff.byte_rcv_buf[0] == 0x30)
            {
                if (commsty == 0)
                {
                    if (sp_Send.IsOpen)
                    {
                        sp_Send.Close();
                    }
                }
                else if (commsty == 1)
                {
                    if (thread.ThreadState == ThreadState.Running)
                    {
                        thread.Abort();
                    }
                    soc.Close();  
                }
                return true;
            }

            else
            {
                if (commsty == 0)
                {
                    if (sp_Send.IsOpen)
                    {
                        sp_Send.Close();
                    }
                }
                else if (commsty == 1)
                {
                    if (thread.ThreadState == ThreadState.Running)
                    {
                        thread.Abort();
                    }
                    soc.Close();  
                }
                return false;
            }
        }
    }
}
