// Stand-in for WebMatrix.Data (Microsoft's Microsoft.AspNet.WebPages.Data, not served here; Mono's copy
// types the query results as object). Written from the pages' calls: a connection through the
// DbProviderFactories entry that providerName names, queries with positional parameters @0, @1...,
// and rows whose columns read as members.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Dynamic;
using System.Linq;

namespace WebMatrix.Data {
    public class Database {
        private readonly DbProviderFactory _factory;
        private readonly string _connectionString;

        private Database(DbProviderFactory factory, string connectionString) {
            _factory = factory;
            _connectionString = connectionString;
        }

        public static Database OpenConnectionString(string connectionString, string providerName) {
            return new Database(DbProviderFactories.GetFactory(providerName), connectionString);
        }

        public IEnumerable<dynamic> Query(string commandText, params object[] args) {
            return Run(commandText, args, command => {
                var rows = new List<dynamic>();
                using (var reader = command.ExecuteReader()) {
                    var columns = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToList();
                    while (reader.Read()) {
                        var values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        rows.Add(new DynamicRecord(columns, values));
                    }
                }
                return rows;
            });
        }

        public dynamic QuerySingle(string commandText, params object[] args) {
            return Query(commandText, args).FirstOrDefault();
        }

        public dynamic QueryValue(string commandText, params object[] args) {
            return Run(commandText, args, command => DynamicRecord.FromDb(command.ExecuteScalar()));
        }

        /// <summary>
        /// Each call opens and closes a connection of its own, while the library's Database is
        /// disposable and keeps its connection open until it is disposed.
        /// </summary>
        private T Run<T>(string commandText, object[] args, Func<DbCommand, T> read) {
            using (var connection = _factory.CreateConnection()) {
                connection.ConnectionString = _connectionString;
                connection.Open();
                using (var command = connection.CreateCommand()) {
                    command.CommandText = commandText;
                    for (int i = 0; i < args.Length; i++) {
                        var parameter = command.CreateParameter();
                        parameter.ParameterName = "@" + i;
                        parameter.Value = args[i] ?? DBNull.Value;
                        command.Parameters.Add(parameter);
                    }
                    return read(command);
                }
            }
        }
    }

    public class DynamicRecord : DynamicObject {
        private readonly IList<string> _columns;
        private readonly object[] _values;

        internal DynamicRecord(IList<string> columns, object[] values) {
            _columns = columns;
            _values = values;
        }

        public IList<string> Columns {
            get { return _columns; }
        }

        public object this[string name] {
            get { return FromDb(_values[_columns.IndexOf(name)]); }
        }

        internal static object FromDb(object value) {
            return value == DBNull.Value ? null : value;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result) {
            int index = _columns.IndexOf(binder.Name);
            result = index < 0 ? null : FromDb(_values[index]);
            return index >= 0;
        }
    }
}
