/*
 * Holds constants and mutable fields for receiving one framed serial message, with no logic of its
 * own: numbered states for each frame part, a count per part, the head and trail markers, and
 * fields for progress and decoded values.
 */
using System.IO.Ports;

namespace UpdateInternet
{
    public class ReceiveDate
    {
        /// <summary>
        /// Codes 0 to 8 follow frame order from waiting to verify; fail and succeed use 0xfe and
        /// 0xff, outside that run.
        /// </summary>
        public const int COM_RECEIVE_WAIT = 0;
        public const int COM_RECEIVE_HEAD = 1;
        public const int COM_RECEIVE_DESADDR = 2;
        public const int COM_RECEIVE_SRCADDR = 3;
        public const int COM_RECEIVE_DATATYPE = 4;
        public const int COM_RECEIVE_LENGTH = 5;
        public const int COM_RECEIVE_DATACONT = 6;
        public const int COM_RECEIVE_TRAIL = 7;
        public const int COM_RECEIVE_VERIFY = 8;
        public const int COM_RECEIVE_FAIL = 0xfe;
        public const int COM_RECEIVE_SUCCEED = 0xff;

        /// <summary>
        /// Head and trail counts equal the three-character markers; fixed parts total 3+4+4+4+4+3+2
        /// = 24.
        /// </summary>
        public const int RS232_RECEIVE_HEAD_SUM = 3;
        public const int RS232_RECEIVE_DESADDR_SUM = 4;
        public const int RS232_RECEIVE_SOURCEADDR_SUM = 4;
        public const int RS232_RECEIVE_DATATYPE_SUM = 4;
        public const int RS232_RECEIVE_LENGTH_SUM = 4;
        public const int RS232_RECEIVE_TRAIL_SUM = 3;
        public const int RS232_RECEIVE_VERIFY_SUM = 2;
        public const int RECEIVE_BUFFER_Sum = 200;

        public const string Str_RS232_HEAD = "KLB";
        public const string Str_RS232_TRAIL = "KLE";

        public int rec_Numb_verify_Sum;
        public int rec_verify;
        public int rec_desaddr;
        public int rec_sourceaddr;
        public int data_couter;
        public int rec_couter;
        /// <summary>
        /// Meant to hold one of the COM_RECEIVE_ codes.
        /// </summary>
        public int rec_state;
        public int rec_type;
        public char[] rcv_buf;
        public string strReadDate;
        public byte[] byte_rcv_buf;
    }
}
