using System;

namespace UpdateInternet
{
    //扫描设置属性 
    public class ScanSet : Attribute
    {
        /// <summary>
        /// Every setting except DisplayName is held as text, so callers must parse numbers such as
        /// width, height and ports themselves.
        /// </summary>
        String scanName;//扫描方式名称
        String scanMode;//扫描模式  【 1/2/4显示 】
        String newLine;//折行方式 
        String wind;//扫描方向
        String scanRowCount;//每区行数
        /// <summary>
        /// This holds the polarity label that defaults to "正极性"; DataPolarity is
        /// a separate field defaulting to "0".
        /// </summary>
        String polarity;//点相关  【 数据极性 】
        String secondWind;//靠长线分区
        String decode;//译码方式
        String mirror;//镜像方式
        String split;//多幕屏统一层叠  【 拆分方式 】
        /// <summary>
        /// Never set by the constructor, so DisplayName stays null until a caller assigns it.
        /// </summary>
        byte[] displayName;//多幕屏统一层叠名
        String width;//子屏宽
        String height;//子屏高
        String lineblank;//行间隔
        String color;//色彩级
        String point;//观察点
        String lineAdjust;//点行调整
        String dataPolarity;//数据极性
        String isSend;//显像面板的状态（发送/未发送）
        String isspot;//数据是否已经点阵变换

        String scanIndex;//扫描下标
        /// <summary>
        /// The four Is* send flags have no constructor default and start as null, unlike IsSend and
        /// Isspot, which start as "0".
        /// </summary>
        String isCardInfo;//是否发送控制卡参数
        String isServerInfo;// 开启组播服务器是否发送
        /// <summary>
        /// Also left null by the constructor, so a caller reading it must allow for null.
        /// </summary>
        String isAlteServerInfo;// 修改组播服务器串口   
        String isMirror;  //	设置接受卡镜像服务器串口
        String serverIp1;// 服务器IP地址1
        String serverPort1;//服务器端口1
        String serverIp2;// 服务器IP地址2
        String serverPort2;// 服务器端口2
        /// <summary>
        /// 扫描名称
        /// </summary>
        public String ScanName
        {
            set { scanName = value; }
            get { return scanName; }
        }
        /// <summary>
        /// 扫描模式
        /// </summary>
        public String ScanMode
        {
            set { scanMode = value; }
            get { return scanMode; }
        }
        /// <summary>
        /// 折行方式
        /// </summary>
        public String Newline
        {
            set { newLine = value; }
            get { return newLine; }
        }
        /// <summary>
        /// 扫描方向
        /// </summary>
        public String Wind
        {
            set { wind = value; }
            get { return wind; }
        }
        /// <summary>
        /// //每区扫描行数
        /// </summary>
        public String ScanRowCount
        {
            set { scanRowCount = value; }
            get { return scanRowCount; }
        }
        /// <summary>
        /// 数据极性
        /// </summary>
        public String STR
        {
            set { polarity = value; }
            get { return polarity; }
        }
        /// <summary>
        /// 靠长线分区
        /// </summary>
        public String SecondWind
        {
            set { secondWind = value; }
            get { return secondWind; }
        }
        /// <summary>
        /// 译码方式
        /// </summary>
        public String Decode
        {
            set { decode = value; }
            get { return decode; }
        }
        public String Mirror
        {
            set { mirror = value; }
            get { return mirror; }
        }
        /// <summary>
        /// 是否拆分
        /// </summary>
        public String Split
        {
            set { split = value; }
            get { return split; }
        }
        /// <summary>
        /// 参数状态
        /// </summary>
        public byte[] DisplayName
        {
            // The array reference is stored and returned as is, so changes a caller makes to it
            // are seen through this property.
            set { displayName = value; }
            get { return displayName; }
        }
        /// <summary>
        /// 宽度
        /// </summary>
        public String Width
        {
            set { width = value; }
            get { return width; }
        }
        /// <summary>
        /// 高度
        /// </summary>
        public String Height
        {
            set { height = value; }
            get { return height; }
        }
        /// <summary>
        /// 行间隔
        /// </summary>
        public String Lineblank
        {
            set { lineblank = value; }
            get { return lineblank; }
        }
        /// <summary>
        /// 色彩级
        /// </summary>
        public String Color
        {
            set { color = value; }
            get { return color; }
        }
        /// <summary>
        /// 观察点
        /// </summary>
        public String Point
        {
            set { point = value; }
            get { return point; }
        }
        /// <summary>
        /// //搜索行调整
        /// </summary>
        public String LineAdjust
        {
            set { lineAdjust = value; }
            get { return lineAdjust; }
        }
        /// <summary>
        /// 数据极性
        /// </summary>
        public String DataPolarity
        {
            set { dataPolarity = value; }
            get { return dataPolarity; }
        }
        /// <summary>
        /// 发送状态
        /// </summary>
        public String IsSend
        {
            set { isSend = value; }
            get { return isSend; }
        }
        /// <summary>
        /// 是否已经点阵变换
        /// </summary>
        public String Isspot
        {
            set { isspot = value; }
            get { return isspot; }
        }
        /// <summary>
        /// 扫描下表
        /// </summary>
        public String ScanIndex
        {
            set { scanIndex = value; }
            get { return scanIndex; }
        }

        /// <summary>
        /// 服务器IP1
        /// </summary>
        public String ServerIp1
        {
            set { serverIp1 = value; }
            get { return serverIp1; }
        }
        /// <summary>
        /// 服务器端口1
        /// </summary>
        public String ServerPort1
        {
            set { serverPort1 = value; }
            get { return serverPort1; }
        }
        /// <summary>
        /// 服务器IP2
        /// </summary>
        public String ServerIp2
        {
            set { serverIp2 = value; }
            get { return serverIp2; }
        }
        /// <summary>
        /// 服务器端口2
        /// </summary>
        public String ServerPort2
        {
            set { serverPort2 = value; }
            get { return serverPort2; }
        }
        /// <summary>
        /// 是否开启串口信息发送
        /// </summary>
        public String IsCardInfo
        {
            set { isCardInfo = value; }
            get { return isCardInfo; }
        }
        /// <summary>
        /// 是否开启控制卡服务器信息发送
        /// </summary>
        public String IsServerInfo
        {
            set { isServerInfo = value; }
            get { return isServerInfo; }
        }
        /// <summary>
        /// 是否修改服务器端口号
        /// </summary>
        public String IsAlteServerInfo
        {
            set { isAlteServerInfo = value; }
            get { return isAlteServerInfo; }
        }
        /// <summary>
        /// 是否设置接受卡镜像服务器串口
        /// </summary>
        public String IsMirror
        {
            set { isMirror = value; }
            get { return isMirror; }
        }

        //初始化模式
        public ScanSet()
        {
            // Defaults describe one preset: a 64x32 single-colour P10 panel with 1/4 scan, 16 rows
            // per zone and 8-column wrapping.
            scanName = "[1]P10单色公版";
            scanMode = "1/4扫描";
            newLine = "8列折行";
            wind = "下蛇形";
            scanRowCount = "每区16行";
            polarity = "正极性";
            secondWind = "否";
            decode = "无";
            mirror = "正常";
            split = "否";
            // Width and height are text, so "64" and "32" must be parsed before any size
            // arithmetic.
            width = "64";
            height = "32";
            // These four start as empty strings, not null, so callers can concatenate or compare
            // them without a null check.
            lineblank = "";
            color = "";
            point = "";
            lineAdjust = "";
            // Flag-like fields use "0" as their cleared state; IsSend at "0" means the panel has
            // not been sent yet.
            dataPolarity = "0";
            isSend = "0";
            isspot = "0";
            serverPort1 = "0";
            serverPort2 = "0";
            serverIp1 = "0.0.0.0";
            serverIp2 = "0.0.0.0";
            // Index "0" selects the first scan entry, which pairs with the "[1]" preset named
            // above.
            scanIndex = "0";
        }
    }
}
