/*
 * Collects the communication settings from the window (serial port and baud rate, or IP and port,
 * plus card address and delay) and passes them to one shared SendData object on each button click.
 * The outcome is written to the result box. The constructor must fill the port list and select a
 * baud rate before any click, because every handler reads those controls through the properties
 * below.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;

namespace UpdateInternet
{
    /// <summary>
    /// 主窗口：所有操作都通过同一个SendData对象与升级卡通信，每次调用传入窗口中当前的通信参数。
    /// </summary>
    public partial class Form1 : Form
    {
        private SendData sendData = new SendData();   //与升级卡通信的对象

        public Form1()
        {
            InitializeComponent();
            cmbPort.Items.AddRange(SerialPort.GetPortNames());   //列出本机串口
            // Selecting the first entry (9600) means BaudRate's Int32.Parse gets a number even if
            // the user never opens the list. Because cmbBaud is a DropDownList, its text can only
            // be one of the listed rates.
            cmbBaud.SelectedIndex = 0;
        }

        //通信方式 0:串口 1:网络
        private int Commsty
        {
            // rdoSerial starts checked, so the default is 0 unless the network button has been
            // chosen.
            get { return rdoNet.Checked ? 1 : 0; }
        }

        private int BaudRate
        {
            get { return Int32.Parse(cmbBaud.Text); }
        }

        private int CardAddress
        {
            // The designer limits numAddress to 0..9999, so the address always fits in four
            // decimal digits.
            get { return (int)numAddress.Value; }
        }

        private int DelaySeconds
        {
            // numDelay keeps the NumericUpDown default range of 0..100 and starts at 3.
            get { return (int)numDelay.Value; }
        }

        //在结果框中追加操作名称、结果和返回的数据
        private void ShowResult(string name, bool result, string data)
        {
            // For example, ShowResult("升级", true, "") appends "升级 成功\r\n". An empty data string
            // adds no trailing space.
            txtResult.AppendText(name + " " + (result ? "成功" : "失败") + (data == "" ? "" : " " + data) + "\r\n");
        }

        //选择升级文件
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                txtFile.Text = openFileDialog1.FileName;
            }
        }

        //升级
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            if (txtFile.Text == "")
            {
                MessageBox.Show("请先选择升级文件");
                return;
            }
            // The chosen path is split, so SendData gets the folder and the bare file name as
            // separate arguments.
            bool result = sendData.Bol_Para_Set(cmbPort.Text, BaudRate, CardAddress, DelaySeconds,
                Path.GetDirectoryName(txtFile.Text), Path.GetFileName(txtFile.Text), Commsty, txtIP.Text, txtPort.Text);
            ShowResult("升级", result, "");
        }

        //读取信息
        private void btnRead_Click(object sender, EventArgs e)
        {
            bool result = sendData.Bol_Info_Read(cmbPort.Text, BaudRate, CardAddress, DelaySeconds, Commsty, txtIP.Text, txtPort.Text,
                txtReadName.Text);
            // AllData is shown only when the call succeeded; on failure nothing is appended after
            // the result word.
            ShowResult("读取信息", result, result ? sendData.AllData : "");
        }

        //查询卡类型
        private void btnCardType_Click(object sender, EventArgs e)
        {
            bool result = sendData.Bol_Card_Type(cmbPort.Text, BaudRate, CardAddress, DelaySeconds, Commsty, txtIP.Text, txtPort.Text);
            ShowResult("查询卡类型", result, result ? sendData.AllData : "");
        }

        //保存参数
        private void btnSave_Click(object sender, EventArgs e)
        {
            bool result = sendData.Bol_Save_Act_Parameter(cmbPort.Text, BaudRate, CardAddress, DelaySeconds, Commsty, txtIP.Text, txtPort.Text);
            ShowResult("保存参数", result, "");
        }

        //更新MAC
        private void btnMac_Click(object sender, EventArgs e)
        {
            bool result = sendData.Bol_Update_MAC(cmbPort.Text, BaudRate, CardAddress, DelaySeconds, Commsty, txtIP.Text, txtPort.Text,
                txtMac.Text);
            ShowResult("更新MAC", result, "");
        }
    }
}
