/*
 * Stand-in for OpcDaNet's OPC DA client: the OPC server is a host that is not here, and
 * Zenrolor.Basic only names the type (OPCDriver.theSrv).
 */
namespace OpcDaNet
{
    /// <summary>
    /// OPC通讯实体（空的替身）.
    /// </summary>
    public class OPCComm
    {
    }
}
