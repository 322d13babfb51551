/*
 * Serializable settings for one serial device. Port, RTU address and line parameters default to
 * COM1, address "1", 9600 baud, 8 data bits, 1 stop bit and parity 0, with a refresh value of
 * 1000. The object also holds descriptive text and its own list of variables. The properties only
 * store values: nothing here checks them or opens a port.
 */
using System;
using System.Collections.Generic;

namespace Zenrolor.Basic
{
    [Serializable]
    public class DeviceManage
    {
        //Master settings
        private string _rtuaddr = "1";        //RTU Addr
        private string _rtucom = "COM1";      //RTU Com
        private int refreshtime = 1000;    //设备刷新时间
        private uint _Baud = 9600;             // Baud rate
        private uint _databit = 8;             // Data bits
        private uint _stopbit = 1;             // Stop bits
        private uint _checkbit = 0;           //检验位 
        //Other msg
        private string devivename;  //名称
        private string deviceaddr;      //modlink 地址
        private string devinfo;         //内容
        private string rename;          //备注
        
        
        //独立外部变量
        private List<Variable> varlist;

        /// <summary>
        /// Gives a non-null variable list and empty name, address and remark strings so callers can
        /// add and concatenate at once. Devinfo stays null.
        /// </summary>
        public DeviceManage()
        {
            AllVarList = new List<Variable>();
            DeviceName = "";
            DeviceAddr = "";
            Rename = "";
        }

        public string ComPort
        {
            get { return _rtucom; }
            set { _rtucom = value; }
        }

        public string RtuAddr
        {
            get { return _rtuaddr; }
            set { _rtuaddr = value; }
        }

        public uint BaudRate
        {
            get { return _Baud; }
            set { _Baud = value; }
        }

        public uint Databits
        {
            get { return _databit; }
            set { _databit = value; }
        }

        public uint Stopbit
        {
            get { return _stopbit; }
            set { _stopbit = value; }
        }
        public uint Parity
        {
            get { return _checkbit; }
            set { _checkbit = value; }
        }
        public string Devinfo
        {
            get { return devinfo; }
            set { devinfo = value; }
        }
        public string Rename
        {
            get { return rename; }
            set { rename = value; }
        }

        /// <summary>
        /// The setter accepts any list, null included, replacing the one made by the constructor.
        /// </summary>
        public List<Variable> AllVarList
        {
            get { return varlist; }
            set { varlist = value; }
        }
        public string DeviceName
        {
            get { return devivename; }
            set { devivename = value; }
        }

        public string DeviceAddr
        {
            get { return deviceaddr; }
            set { deviceaddr = value; }
        }
        
        public int RefreshTime
        {
            get { return refreshtime; }
            set { refreshtime = value; }
        }
    }
}
