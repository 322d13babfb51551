/*
 * Groups an OPC server's program ID, its IP and a driver name with an OPCComm link that stays null
 * until assigned.
 */
using OpcDaNet;


namespace Zenrolor.Basic
{
    public class OPCDriver
    {
        public string serverProgID;//服务器名称
        public string serverip;//服务器IP

        public string DriverName;//驱动名称

        public OPCComm theSrv;//OPC通讯实体
        public OPCDriver()
        {
            serverProgID = "";
            serverip = "";
            DriverName = "";
            theSrv = null;
        }
    }
}
