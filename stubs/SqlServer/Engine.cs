// Part of the SQL Server stand-in (see README.md): runs T-SQL batches and stored procedures on MariaDB for one
// client session: variables, IF, transactions and the procedures kept in the catalog's __procedures table.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace SqlServerStandIn
{
    sealed class Variable
    {
        public string Type;
        public object Value;
    }

    sealed class Column
    {
        public string Name;
        public string Type;     // SQL Server type: int, bigint, smallint, tinyint, bit, decimal(p,s), float, real, datetime, nvarchar(n|max), varbinary(n|max)
        public bool Nullable = true;
    }

    interface IResultSink
    {
        void Rows(List<Column> columns, IEnumerable<object[]> rows);
        void Done(string command, long? rowCount);
        void TransactionChanged(bool begun);
    }

    sealed class Engine : ICatalog
    {
        private enum Flow { Normal, Return }

        private sealed class Scope
        {
            public Dictionary<string, Variable> Variables = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);
            public int ReturnValue;
        }

        private readonly MySqlConnection _db;
        private readonly Dictionary<string, ProcedureDefinition> _procedures = new Dictionary<string, ProcedureDefinition>(StringComparer.OrdinalIgnoreCase);
        private object _identity = DBNull.Value;
        private long _rowCount;
        private int _transactionCount;
        private bool _noCount;

        public Engine(MySqlConnection db)
        {
            _db = db;
        }

        public bool InTransaction
        {
            get { return _transactionCount > 0; }
        }

        #region transactions (asked for by the client's transaction manager requests)

        public void BeginTransaction(IResultSink sink)
        {
            if (_transactionCount == 0)
            {
                NonQuery("START TRANSACTION");
                sink.TransactionChanged(true);
            }
            _transactionCount++;
        }

        public void Commit(IResultSink sink)
        {
            if (_transactionCount == 0)
                throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            if (--_transactionCount == 0)
            {
                NonQuery("COMMIT");
                sink.TransactionChanged(false);
            }
        }

        public void Rollback(IResultSink sink)
        {
            if (_transactionCount == 0)
                throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            _transactionCount = 0;
            NonQuery("ROLLBACK");
            sink.TransactionChanged(false);
        }

        /// <summary>
        /// The client gave the connection back to its pool: what it left open is undone.
        /// </summary>
        public void Reset()
        {
            // Only the open transaction, NOCOUNT and the last identity are reset; SQL Server's
            // connection reset also drops the session's temporary tables and restores its other
            // SET options.
            if (_transactionCount > 0)
                NonQuery("ROLLBACK");
            _transactionCount = 0;
            _noCount = false;
            _identity = DBNull.Value;
        }

        #endregion

        public void ExecuteBatch(string sql, Dictionary<string, Variable> parameters, IResultSink sink)
        {
            var block = Parser.ParseBatch(sql);
            var scope = new Scope();
            if (parameters != null)
                foreach (var parameter in parameters)
                    scope.Variables[parameter.Key] = parameter.Value;
            Run(block, scope, sink);
        }

        /// <returns>the procedure's return value</returns>
        public int ExecuteProcedure(string name, List<KeyValuePair<string, object>> arguments, IResultSink sink)
        {
            var procedure = GetProcedure(name);
            var scope = new Scope();
            for (int i = 0; i < procedure.Parameters.Count; i++)
            {
                var parameter = procedure.Parameters[i];
                int index = arguments.FindIndex(a => a.Key != null && string.Equals(NormalizeName(a.Key), parameter.Name, StringComparison.OrdinalIgnoreCase));
                // A positional argument is matched at any place, even after named ones, where SQL
                // Server rejects a positional argument that follows a named one.
                if (index < 0 && i < arguments.Count && arguments[i].Key == null)
                    index = i;
                object value;
                if (index >= 0)
                    value = arguments[index].Value;
                else if (parameter.Default != null)
                    value = Evaluate(parameter.Default, scope);
                else
                    throw new SqlError(201, string.Format("Procedure or function '{0}' expects parameter '{1}', which was not supplied.", procedure.Name, parameter.Name));
                scope.Variables[parameter.Name] = new Variable { Type = parameter.Type, Value = TSqlTypes.ConvertTo(value, parameter.Type) };
            }
            foreach (var argument in arguments.Where(a => a.Key != null))
                if (!procedure.Parameters.Any(p => string.Equals(p.Name, NormalizeName(argument.Key), StringComparison.OrdinalIgnoreCase)))
                    throw new SqlError(8145, string.Format("{0} is not a parameter for procedure {1}.", NormalizeName(argument.Key), procedure.Name));

            bool noCount = _noCount;
            try
            {
                Run(procedure.Body, scope, sink);
            }
            finally
            {
                _noCount = noCount;
            }
            return scope.ReturnValue;
        }

        private static string NormalizeName(string name)
        {
            return name.StartsWith("@") ? name : "@" + name;
        }

        #region statements

        private Flow Run(Statement statement, Scope scope, IResultSink sink)
        {
            if (statement is Block)
            {
                foreach (var inner in ((Block)statement).Statements)
                {
                    var flow = Run(inner, scope, sink);
                    if (flow != Flow.Normal)
                        return flow;
                }
                return Flow.Normal;
            }
            if (statement is IfStatement)
            {
                var ifStatement = (IfStatement)statement;
                if (IsTrue(ifStatement.Condition, scope))
                    return Run(ifStatement.Then, scope, sink);
                return ifStatement.Else == null ? Flow.Normal : Run(ifStatement.Else, scope, sink);
            }
            if (statement is DeclareStatement)
            {
                foreach (var declaration in ((DeclareStatement)statement).Variables)
                {
                    TSqlTypes.Check(declaration.Type);
                    object value = declaration.Value == null ? null : Evaluate(declaration.Value, scope);
                    scope.Variables[declaration.Name] = new Variable { Type = declaration.Type, Value = TSqlTypes.ConvertTo(value, declaration.Type) };
                }
                return Flow.Normal;
            }
            if (statement is SetVariableStatement)
            {
                var set = (SetVariableStatement)statement;
                var variable = GetVariable(scope, set.Name);
                var expression = set.Value;
                if (set.Operator != "=")
                {
                    expression = new List<Token> { new Token { Kind = TokenKind.Variable, Text = set.Name, Value = set.Name },
                        new Token { Kind = TokenKind.Symbol, Text = set.Operator.Substring(0, 1), Value = set.Operator.Substring(0, 1) },
                        new Token { Kind = TokenKind.Symbol, Text = "(", Value = "(" } };
                    expression.AddRange(set.Value);
                    expression.Add(new Token { Kind = TokenKind.Symbol, Text = ")", Value = ")" });
                }
                variable.Value = TSqlTypes.ConvertTo(Evaluate(expression, scope), variable.Type);
                _rowCount = 1;
                return Flow.Normal;
            }
            if (statement is SetOptionStatement)
            {
                var option = (SetOptionStatement)statement;
                // Only NOCOUNT has an effect; any other SET option is accepted and ignored, where
                // SQL Server applies it to the session.
                if (option.Option == "NOCOUNT")
                    _noCount = option.On;
                return Flow.Normal;
            }
            if (statement is ReturnStatement)
            {
                var value = ((ReturnStatement)statement).Value;
                scope.ReturnValue = value == null ? 0 : Convert.ToInt32(TSqlTypes.ConvertTo(Evaluate(value, scope), "int") ?? 0);
                return Flow.Return;
            }
            if (statement is ExecStatement)
            {
                RunExec((ExecStatement)statement, scope, sink);
                return Flow.Normal;
            }
            if (statement is CreateProcedureStatement)
            {
                var create = (CreateProcedureStatement)statement;
                var definition = Parser.ParseProcedure(create.Definition);
                bool exists = Scalar("SELECT COUNT(*) FROM `__procedures` WHERE name = @name", new Dictionary<string, object> { { "@name", definition.Name } }) is long count && count > 0;
                if (exists)
                    throw new SqlError(2714, string.Format("There is already an object named '{0}' in the database.", definition.Name));
                NonQuery("INSERT INTO `__procedures` (name, definition) VALUES (@name, @definition)",
                    new Dictionary<string, object> { { "@name", definition.Name }, { "@definition", create.Definition } });
                return Flow.Normal;
            }
            RunSql(((SqlStatement)statement).Tokens, scope, sink);
            return Flow.Normal;
        }

        private void RunExec(ExecStatement exec, Scope scope, IResultSink sink)
        {
            if (exec.Dynamic != null)
            {
                ExecuteBatch(Convert.ToString(Evaluate(exec.Dynamic, scope)), null, sink);
                return;
            }
            if (exec.Procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                var sql = Convert.ToString(Evaluate(exec.Arguments[0].Value, scope));
                var declarations = exec.Arguments.Count > 1 ? Convert.ToString(Evaluate(exec.Arguments[1].Value, scope)) : string.Empty;
                var inner = ParameterDeclarations(declarations);
                for (int i = 2; i < exec.Arguments.Count; i++)
                {
                    var argument = exec.Arguments[i];
                    string name = argument.Name ?? inner.Keys.ElementAt(i - 2);
                    inner[name].Value = TSqlTypes.ConvertTo(Evaluate(argument.Value, scope), inner[name].Type);
                }
                ExecuteBatch(sql, inner, sink);
                return;
            }

            var arguments = exec.Arguments.Select(a => new KeyValuePair<string, object>(a.Name, Evaluate(a.Value, scope))).ToList();
            var returnValue = ExecuteProcedure(exec.Procedure, arguments, sink);
            // Only the return value is passed back: variables passed as arguments are not updated
            // when the procedure ends, so OUTPUT parameters do not reach the caller as they would
            // in SQL Server.
            if (exec.ReturnVariable != null)
                GetVariable(scope, exec.ReturnVariable).Value = returnValue;
        }

        /// <summary>
        /// The parameter list of sp_executesql: "@p0 int,@p1 varchar(10)".
        /// </summary>
        public static Dictionary<string, Variable> ParameterDeclarations(string declarations)
        {
            var variables = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrWhiteSpace(declarations))
                return variables;
            var definition = Parser.ParseProcedure("CREATE PROCEDURE __declarations " + declarations + " AS RETURN");
            foreach (var parameter in definition.Parameters)
                variables[parameter.Name] = new Variable { Type = parameter.Type };
            return variables;
        }

        private void RunSql(List<Token> tokens, Scope scope, IResultSink sink)
        {
            var translation = Translator.Translate(tokens, this);

            long count = 0;
            for (int i = 0; i < translation.Statements.Count; i++)
            {
                bool last = i == translation.Statements.Count - 1;
                using (var command = Command(translation.Statements[i], scope))
                {
                    if (last && (translation.ReturnsRows || translation.AssignTo != null))
                    {
                        using (var reader = command.ExecuteReader())
                        {
                            if (translation.AssignTo != null)
                                count = Assign(reader, translation.AssignTo, scope);
                            else
                                count = Stream(reader, translation.ColumnTypes, sink);
                        }
                    }
                    else
                    {
                        count = command.ExecuteNonQuery();
                        if (translation.Kind == "INSERT" && command.LastInsertedId > 0)
                            _identity = (decimal)(command.LastInsertedId + Math.Max(count, 1) - 1);
                    }
                }
            }

            _rowCount = translation.Kind == "DDL" ? 0 : count;
            if (translation.Kind != "DDL" && translation.AssignTo == null)
                sink.Done(translation.Kind, _noCount ? (long?)null : count);
        }

        private long Stream(MySqlDataReader reader, List<string> hints, IResultSink sink)
        {
            var schema = reader.GetColumnSchema();
            var columns = new List<Column>();
            for (int i = 0; i < schema.Count; i++)
            {
                string hint = hints != null && hints.Count == schema.Count ? hints[i] : null;
                columns.Add(new Column
                {
                    Name = schema[i].ColumnName,
                    Type = hint ?? TSqlTypes.FromMariaDb(schema[i]),
                    Nullable = schema[i].AllowDBNull ?? true
                });
            }
            long count = 0;
            sink.Rows(columns, ReadRows(reader, columns, () => count++));
            return count;
        }

        private static IEnumerable<object[]> ReadRows(MySqlDataReader reader, List<Column> columns, Action counted)
        {
            while (reader.Read())
            {
                var values = new object[columns.Count];
                for (int i = 0; i < values.Length; i++)
                {
                    object value;
                    try
                    {
                        value = reader.GetValue(i);
                    }
                    catch (MySqlConversionException)
                    {
                        value = DBNull.Value;
                    }
                    values[i] = value is DBNull ? null : TSqlTypes.ConvertTo(value, columns[i].Type);
                }
                counted();
                yield return values;
            }
        }

        private long Assign(MySqlDataReader reader, List<string> targets, Scope scope)
        {
            long count = 0;
            while (reader.Read())
            {
                for (int i = 0; i < targets.Count; i++)
                {
                    var variable = GetVariable(scope, targets[i]);
                    variable.Value = TSqlTypes.ConvertTo(reader.IsDBNull(i) ? null : reader.GetValue(i), variable.Type);
                }
                count++;
            }
            return count;
        }

        private static Variable GetVariable(Scope scope, string name)
        {
            Variable variable;
            if (!scope.Variables.TryGetValue(name, out variable))
                throw new SqlError(137, string.Format("Must declare the scalar variable \"{0}\".", name));
            return variable;
        }

        #endregion

        #region expressions

        private bool IsTrue(List<Token> condition, Scope scope)
        {
            var value = Evaluate(condition, scope);
            if (value == null)
                return false;
            if (value is bool)
                return (bool)value;
            return Convert.ToDecimal(value, CultureInfo.InvariantCulture) != 0;
        }

        private object Evaluate(List<Token> expression, Scope scope)
        {
            if (expression.Count == 1)
            {
                var token = expression[0];
                if (token.Kind == TokenKind.String)
                    return token.Value;
                if (token.Kind == TokenKind.Number)
                    return TSqlTypes.NumberLiteral(token.Value);
                if (token.Kind == TokenKind.Variable)
                    return GetVariable(scope, token.Value).Value;
                if (token.Is("NULL"))
                    return null;
            }
            var sql = "SELECT " + Translator.TranslateExpression(expression, this);
            var value = ScalarIn(sql, scope);
            return value is DBNull ? null : value;
        }

        private object ScalarIn(string sql, Scope scope)
        {
            using (var command = Command(sql, scope))
                return command.ExecuteScalar();
        }

        #endregion

        #region MariaDB

        private MySqlCommand Command(string sql, Scope scope)
        {
            var command = new MySqlCommand(sql, _db) { CommandTimeout = 0 };
            foreach (Match match in Regex.Matches(sql, @"(?<!@)@[A-Za-z_#$][A-Za-z0-9_#$]*"))
            {
                string name = match.Value;
                if (command.Parameters.Contains(name))
                    continue;
                Variable variable;
                if (scope.Variables.TryGetValue(name, out variable))
                    command.Parameters.AddWithValue(name, TSqlTypes.ToMariaDb(variable.Value));
                else if (name.Equals("@__identity", StringComparison.OrdinalIgnoreCase))
                    command.Parameters.AddWithValue(name, _identity);
                else if (name.Equals("@__rowcount", StringComparison.OrdinalIgnoreCase))
                    command.Parameters.AddWithValue(name, _rowCount);
                else if (IsInsideString(sql, match.Index))
                    continue;
                else
                    throw new SqlError(137, string.Format("Must declare the scalar variable \"{0}\".", name));
            }
            return command;
        }

        private static bool IsInsideString(string sql, int index)
        {
            bool inside = false;
            for (int i = 0; i < index; i++)
                if (sql[i] == '\'')
                    inside = !inside;
            return inside;
        }

        private int NonQuery(string sql, Dictionary<string, object> parameters = null)
        {
            using (var command = new MySqlCommand(sql, _db) { CommandTimeout = 0 })
            {
                if (parameters != null)
                    foreach (var parameter in parameters)
                        command.Parameters.AddWithValue(parameter.Key, TSqlTypes.ToMariaDb(parameter.Value));
                return command.ExecuteNonQuery();
            }
        }

        private object Scalar(string sql, Dictionary<string, object> parameters)
        {
            using (var command = new MySqlCommand(sql, _db))
            {
                foreach (var parameter in parameters)
                    command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                return command.ExecuteScalar();
            }
        }

        private ProcedureDefinition GetProcedure(string name)
        {
            ProcedureDefinition procedure;
            if (_procedures.TryGetValue(name, out procedure))
                return procedure;
            var definition = Scalar("SELECT definition FROM `__procedures` WHERE name = @name", new Dictionary<string, object> { { "@name", name } }) as string;
            if (definition == null)
                throw new SqlError(2812, string.Format("Could not find stored procedure '{0}'.", name));
            procedure = Parser.ParseProcedure(definition);
            _procedures[name] = procedure;
            return procedure;
        }

        public bool ObjectExists(string name)
        {
            var parameters = new Dictionary<string, object> { { "@name", name } };
            return Convert.ToInt64(Scalar("SELECT (SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = DATABASE() AND table_name = @name) + " +
                "(SELECT COUNT(*) FROM `__procedures` WHERE name = @name)", parameters)) > 0;
        }

        public bool ColumnExists(string table, string column)
        {
            return Convert.ToInt64(Scalar("SELECT COUNT(*) FROM information_schema.columns WHERE table_schema = DATABASE() AND table_name = @table AND column_name = @column",
                new Dictionary<string, object> { { "@table", table }, { "@column", column } })) > 0;
        }

        #endregion
    }
}
