/*
 * Stand-in for the interfaces of ICSharpCode.Data.Core, the database drivers' contract, which no
 * registry serves. Only the members that DataSourceFactory.GenerateDataSourceTree uses.
 */
using System.Collections.Generic;

namespace ICSharpCode.Data.Core.Interfaces
{
    /// <summary>
    /// 数据库驱动
    /// </summary>
    public interface IDatabaseDriver
    {
        IDatasource CreateNewIDatasource(string server, string userName, string password);

        void PopulateDatabases(IDatasource datasource);
    }

    /// <summary>
    /// 数据源（服务器）
    /// </summary>
    public interface IDatasource
    {
        IList<IDatabase> Databases { get; }
    }

    /// <summary>
    /// 数据库；ToString 为其名称.
    /// </summary>
    public interface IDatabase
    {
        IList<ITable> Tables { get; }

        IList<IView> Views { get; }

        IList<IProcedure> Procedures { get; }

        void LoadDatabase();
    }

    public interface ITable
    {
        string TableName { get; }

        IList<IColumn> Items { get; }
    }

    public interface IView
    {
        string Name { get; }

        IList<IColumn> Items { get; }
    }

    public interface IColumn
    {
        string Name { get; }
    }

    public interface IProcedure
    {
        string Name { get; }
    }
}
