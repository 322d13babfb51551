/*
 * Carries the connection settings for an OPC server as labelled property-grid fields: the server's
 * name, the IP of the machine it runs on, and a refresh interval that defaults to 1000.
 */
using System.ComponentModel;
using OpcDaNet;


namespace Zenrolor.Basic
{
    public class OPCServerInfo
    {
         private string _opcserverip = "";
      private string _opcservername = "";
     private int refreshTime = 1000;

        [Category("服务器名称"), Description("OPC服务器的名称")]
        public string OpcServerName
        {
            get { return _opcservername; }
            set { _opcservername = value; }
        }

        [Category("刷新时间"), Description("刷新时间")]
        public int RefreshTime
        {
            get { return refreshTime; }
            set { refreshTime = value; }
        }

        [Category("计算机IP"), Description("计算机IP地址")]
        public string SvrIP
        {
            get { return _opcserverip; }
            set { _opcserverip = value; }
        }
    }
}
