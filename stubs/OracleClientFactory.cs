/*
 * Stand-in for the unmanaged Oracle.DataAccess client, which no registry serves: it hands on to
 * the managed provider of package odp.net.managed.
 */
using System.Data.Common;

namespace Oracle.DataAccess.Client
{
    /// <summary>
    /// Oracle provider factory, served by Oracle.ManagedDataAccess.
    /// </summary>
    public static class OracleClientFactory
    {
        public static readonly DbProviderFactory Instance = Oracle.ManagedDataAccess.Client.OracleClientFactory.Instance;
    }
}
