/*
 * Holds the settings for one Modbus RTU serial link (slave address, port name, baud rate, data
 * bits, stop bits, parity code and timeout) as plain properties whose Category and Description
 * attributes group and label them in a property grid. Setters store any value without range
 * checks, so a value outside the described ranges is kept as given.
 */
using System.ComponentModel;

namespace Zenrolor.Basic
{
    public class ModbusRTUInfo
    {
         /// <summary>
         /// The address is held as text rather than a number, so it keeps whatever string is set,
         /// even one that is not a number within 1-255.
         /// </summary>
         private string _rtuaddr = "1";
        private string _rtucom = "COM1";
        private uint _Baud = 9600;
        private uint _databit = 8;
        private uint _stopbit = 1;
        private uint _checkbit = 0;
        private int _timeout = 300;

        //RTU设备的地址
        [Category("设备地址"), Description("RTU设备的地址1-255")]
        public string RtuAddr
        {
            get { return _rtuaddr; }
            set { _rtuaddr = value; }
        }


        //使用的串口
        [Category("串口设置"), Description("串口号，如COM1")]
        public string ComPort
        {
            get { return _rtucom; }
            set { _rtucom = value; }
        }

        //波特率
        [Category("串口设置"), Description("串口波特率，如9600")]
        public uint BaudRate
        {
            get { return _Baud; }
            set { _Baud = value; }
        }


        //数据位数
        [Category("串口设置"), Description("数据位，如8")]
        public uint Databits
        {
            get { return _databit; }
            set { _databit = value; }
        }

        //停止位
        [Category("串口设置"), Description("停止位，如1")]
        public uint Stopbit
        {
            get { return _stopbit; }
            set { _stopbit = value; }
        }

        //奇偶校验位
        [Category("串口设置"), Description("奇偶校验位，0，None，1，Odd，2，Even")]
        public uint Parity
        {
            get { return _checkbit; }
            set { _checkbit = value; }
        }

        [Category("串口设置"), Description("通信超时时间，大于零，ms")]
        public int TimeOut
        {
            get { return _timeout; }
            set { _timeout = value; }
        }
    }
}
