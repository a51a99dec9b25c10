/*
 * Compares Builder_package output byte for byte with hand-built packets for two data, address and
 * type cases.
 */
using System.Text;
using Xunit;

namespace UpdateInternet.Tests
{
    public class PackageTests
    {
        //组包：KLB、4位地址、0000、4位类型、4位长度、数据、KLE、两位大写十六进制校验（字节和模256）
        [Theory]
        [InlineData("W", 1, 0, "KLB0001000000000001WKLE0E")]        //校验和小于0x10，保留前导0
        [InlineData("M,", 9999, 54, "KLB9999000000540002M,KLE5D")]
        public void Builder_package_frames_data_with_checksum(string data, int address, int type, string expected)
        {
            // Address 1 becomes "0001", type 0 becomes "0000" and length 1 becomes "0001".
            byte[] package = new SendData().Builder_package(Encoding.ASCII.GetBytes(data), address, type);
            Assert.Equal(expected, Encoding.ASCII.GetString(package));
        }
    }
}
