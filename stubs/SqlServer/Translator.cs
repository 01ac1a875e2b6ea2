// Part of the SQL Server stand-in (see README.md): turns one T-SQL statement (DML or DDL) into the MariaDB SQL that
// does the same, with what SQL Server would tell about the columns it returns.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// Translate copies the tokens of one statement and appends an End token, so looking ahead past
    /// the last token finds End instead of running off the list. It then picks a translation by the
    /// leading keywords. Each handler rewrites its own clauses and passes expressions to Emit,
    /// which backtick-quotes quoted or dotted names, rewrites known functions, system variables and
    /// CAST/CONVERT, and copies other tokens through. A SELECT also works out the SQL Server column
    /// types for the reply, and the catalog answers OBJECT_ID and COL_LENGTH while the statement is
    /// translated.
    /// </summary>
    interface ICatalog
    {
        bool ObjectExists(string name);

        bool ColumnExists(string table, string column);
    }

    sealed class Translation
    {
        public List<string> Statements = new List<string>();
        public string Kind;                 // SELECT, INSERT, UPDATE, DELETE or DDL
        public bool ReturnsRows;
        public List<string> ColumnTypes;    // SQL Server types of the select list, null where MariaDB's own type stands
        public List<string> AssignTo;       // SELECT @a = ...: the variables that take the values
    }

    sealed class Translator
    {
        private static readonly HashSet<string> ClauseWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "FROM", "WHERE", "GROUP", "HAVING", "ORDER", "UNION", "FOR", "OPTION" };

        private readonly List<Token> _t;
        private readonly ICatalog _catalog;

        private Translator(List<Token> tokens, ICatalog catalog)
        {
            _t = new List<Token>(tokens);
            _t.Add(new Token { Kind = TokenKind.End, Text = string.Empty, Value = string.Empty });
            _catalog = catalog;
        }

        public static Translation Translate(List<Token> tokens, ICatalog catalog)
        {
            return new Translator(tokens, catalog).TranslateStatement();
        }

        /// <summary>
        /// An expression of IF, SET, DECLARE or RETURN, as the select list of a MariaDB SELECT.
        /// </summary>
        public static string TranslateExpression(List<Token> tokens, ICatalog catalog)
        {
            var translator = new Translator(tokens, catalog);
            return translator.Emit(0, tokens.Count);
        }

        private int Count
        {
            get { return _t.Count - 1; }
        }

        private Translation TranslateStatement()
        {
            var result = new Translation();
            var first = _t[0];
            result.Kind = first.Value.ToUpperInvariant();

            if (first.Is("SELECT") || first.Is("WITH"))
                TranslateSelectStatement(result);
            else if (first.Is("INSERT"))
                TranslateInsert(result);
            else if (first.Is("UPDATE"))
                result.Statements.Add(TranslateUpdate());
            else if (first.Is("DELETE"))
                result.Statements.Add(TranslateDelete());
            else if (first.Is("CREATE") && Find("TABLE", 0, 3) >= 0)
                TranslateCreateTable(result);
            else if (first.Is("ALTER") && _t[1].Is("TABLE"))
                result.Statements.Add(TranslateAlterTable());
            else if (first.Is("CREATE") && Find("INDEX", 0, 4) >= 0)
                result.Statements.Add(TranslateCreateIndex());
            else if (first.Is("DROP") && _t[1].Is("INDEX"))
                result.Statements.Add(TranslateDropIndex());
            else if (first.Is("DROP") && _t[1].Is("TABLE"))
                result.Statements.Add(TranslateDropTable());
            else if (first.Is("TRUNCATE") || first.Is("CREATE") || first.Is("DROP") || first.Is("ALTER"))
                result.Statements.Add(Emit(0, Count));
            else
                throw new SqlError(102, string.Format("Incorrect syntax near '{0}'.", first.Text));

            if (result.Kind != "SELECT" && result.Kind != "INSERT" && result.Kind != "UPDATE" && result.Kind != "DELETE")
                result.Kind = "DDL";
            return result;
        }

        #region SELECT

        private void TranslateSelectStatement(Translation result)
        {
            result.Kind = "SELECT";
            int select = _t[0].Is("WITH") ? FindAtDepth0("SELECT", 0, Count) : 0;
            int itemsStart, itemsEnd;
            string limit;
            var head = ReadSelectHead(select, out itemsStart, out limit);
            itemsEnd = FindClause(itemsStart, Count);

            var items = SplitTopLevel(itemsStart, itemsEnd);
            var assign = items.Count > 0 && items.All(r => _t[r.Item1].Kind == TokenKind.Variable && _t[r.Item1 + 1].Kind == TokenKind.Symbol &&
                (_t[r.Item1 + 1].Text == "=" || _t[r.Item1 + 1].Text == "+=")) && items.Count > 0;

            var sql = new StringBuilder();
            if (select > 0)
                sql.Append(Emit(0, select)).Append(' ');
            sql.Append(head);

            if (assign)
            {
                result.AssignTo = items.Select(r => _t[r.Item1].Value).ToList();
                sql.Append(string.Join(", ", items.Select(r => Emit(r.Item1 + 2, r.Item2))));
            }
            else
            {
                sql.Append(Emit(itemsStart, itemsEnd));
                result.ColumnTypes = items.Select(r => ColumnType(r.Item1, r.Item2)).ToList();
            }

            sql.Append(' ').Append(Emit(itemsEnd, Count));
            if (limit != null)
                sql.Append(" LIMIT ").Append(limit);

            result.ReturnsRows = result.AssignTo == null;
            result.Statements.Add(sql.ToString());
        }

        /// <summary>
        /// SELECT [ALL|DISTINCT] [TOP n]: the head to write, where the select list starts, and the LIMIT for TOP.
        /// </summary>
        private string ReadSelectHead(int select, out int itemsStart, out string limit)
        {
            var head = new StringBuilder("SELECT ");
            int i = select + 1;
            if (_t[i].Is("DISTINCT") || _t[i].Is("ALL"))
            {
                head.Append(_t[i].Value.ToUpperInvariant()).Append(' ');
                i++;
            }
            limit = null;
            if (_t[i].Is("TOP"))
            {
                i++;
                if (_t[i].IsSymbol("("))
                {
                    int close = FindClose(i);
                    limit = Emit(i + 1, close);
                    i = close + 1;
                }
                else
                {
                    limit = Emit(i, i + 1);
                    i++;
                }
            }
            itemsStart = i;
            return head.ToString();
        }

        /// <summary>
        /// The type SQL Server gives a select item, where MariaDB would give another.
        /// </summary>
        private string ColumnType(int start, int end)
        {
            // drop the alias
            if (end - start >= 3 && _t[end - 2].Is("AS"))
                end -= 2;
            else if (end - start >= 2 && _t[end - 1].IsName && !_t[end - 1].Is("END") && !_t[end - 2].IsSymbol(".") && !_t[end - 2].Is("CASE"))
                end -= 1;

            while (_t[start].IsSymbol("(") && FindClose(start) == end - 1)
            {
                start++;
                end--;
            }

            var first = _t[start];
            if (end - start == 1)
            {
                if (first.Kind == TokenKind.Number && !first.Value.Contains(".") && !first.Value.Contains("e") && !first.Value.Contains("E"))
                    return long.Parse(first.Value, CultureInfo.InvariantCulture) > int.MaxValue ? "bigint" : "int";
                if (first.Kind == TokenKind.SystemVariable && (first.Value.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase)))
                    return "decimal(38,0)";
                if (first.Kind == TokenKind.SystemVariable)
                    return "int";
                return null;
            }
            if (first.IsName && _t[start + 1].IsSymbol("(") && FindClose(start + 1) == end - 1)
            {
                switch (first.Value.ToUpperInvariant())
                {
                    case "COUNT":
                        return "int";
                    case "SCOPE_IDENTITY":
                        return "decimal(38,0)";
                    case "CAST":
                        return TypeText(FindAtDepth0("AS", start + 2, end - 1) + 1, end - 1);
                    case "CONVERT":
                        return TypeText(start + 2, SplitTopLevel(start + 2, end - 1)[0].Item2);
                    case "ISNULL":
                    case "COALESCE":
                        // Both take the type of their first argument. SQL Server does this for
                        // ISNULL, but types COALESCE by the highest-precedence type among all its
                        // arguments.
                        return ColumnType(start + 2, SplitTopLevel(start + 2, end - 1)[0].Item2);
                    case "YEAR":
                    case "MONTH":
                    case "DAY":
                        return "int";
                }
            }
            if (first.Is("CASE"))
            {
                var results = new List<string>();
                int depth = 0;
                for (int i = start; i < end; i++)
                {
                    if (_t[i].IsSymbol("(")) depth++;
                    if (_t[i].IsSymbol(")")) depth--;
                    if (depth == 0 && (_t[i].Is("THEN") || _t[i].Is("ELSE")))
                    {
                        int j = i + 1;
                        while (j < end && !(_t[j].Is("WHEN") || _t[j].Is("ELSE") || _t[j].Is("END")))
                            j++;
                        results.Add(ColumnType(i + 1, j));
                    }
                }
                if (results.Count > 0 && results.All(r => r == results[0]))
                    return results[0];
            }
            return null;
        }

        #endregion

        #region INSERT, UPDATE, DELETE

        private void TranslateInsert(Translation result)
        {
            int i = 1;
            if (_t[i].Is("INTO"))
                i++;
            int nameEnd = NameEnd(i);
            var target = new StringBuilder("INSERT INTO ").Append(Emit(i, nameEnd));
            i = nameEnd;
            if (_t[i].IsSymbol("("))
            {
                int close = FindClose(i);
                target.Append(' ').Append(Emit(i, close + 1));
                i = close + 1;
            }
            if (_t[i].Is("DEFAULT") && _t[i + 1].Is("VALUES"))
            {
                result.Statements.Add(target + " () VALUES ()");
                return;
            }
            result.Statements.Add(target + " " + Emit(i, Count));
        }

        private string TranslateUpdate()
        {
            int i = 1;
            string limit = null;
            if (_t[i].Is("TOP"))
            {
                int close = FindClose(i + 1);
                limit = Emit(i + 2, close);
                i = close + 1;
            }
            int targetStart = i;
            int nameEnd = NameEnd(i);
            var targetParts = NameParts(i, nameEnd);
            string target = targetParts[targetParts.Count - 1];
            i = nameEnd;
            if (!_t[i].Is("SET"))
                throw new SqlError(102, string.Format("Incorrect syntax near '{0}'.", _t[i].Text));
            int set = i;
            int from = FindAtDepth0("FROM", set + 1, Count);
            int where = FindAtDepth0("WHERE", from >= 0 ? from : set + 1, Count);
            int option = FindAtDepth0("OPTION", set + 1, Count);
            int end = option >= 0 ? option : Count;
            int assignEnd = from >= 0 ? from : where >= 0 ? where : end;

            var sql = new StringBuilder("UPDATE ");
            string qualifier = null;
            if (from >= 0)
            {
                int sourcesEnd = where >= 0 ? where : end;
                sql.Append(Emit(from + 1, sourcesEnd));
                qualifier = AliasOf(target, from + 1, sourcesEnd);
            }
            else
                sql.Append(Emit(targetStart, nameEnd));

            sql.Append(" SET ");
            var assignments = SplitTopLevel(set + 1, assignEnd).Select(r =>
            {
                string assignment = Emit(r.Item1, r.Item2);
                bool plainColumn = _t[r.Item1].IsName && _t[r.Item1 + 1].IsSymbol("=");
                return qualifier != null && plainColumn ? Quote(qualifier) + "." + assignment : assignment;
            });
            sql.Append(string.Join(", ", assignments));
            if (where >= 0)
                sql.Append(' ').Append(Emit(where, end));
            if (limit != null)
                sql.Append(" LIMIT ").Append(limit);
            return sql.ToString();
        }

        private string TranslateDelete()
        {
            int i = 1;
            string limit = null;
            if (_t[i].Is("TOP"))
            {
                int close = FindClose(i + 1);
                limit = Emit(i + 2, close);
                i = close + 1;
            }
            if (_t[i].Is("FROM"))
                i++;
            int nameEnd = NameEnd(i);
            string target = Emit(i, nameEnd);
            int from = _t[nameEnd].Is("FROM") ? nameEnd : -1;
            var sql = new StringBuilder();
            if (from >= 0)
            {
                var parts = NameParts(i, nameEnd);
                int where = FindAtDepth0("WHERE", from + 1, Count);
                string alias = AliasOf(parts[parts.Count - 1], from + 1, where >= 0 ? where : Count) ?? parts[parts.Count - 1];
                sql.Append("DELETE ").Append(Quote(alias)).Append(' ').Append(Emit(from, Count));
            }
            else
                sql.Append("DELETE FROM ").Append(target).Append(' ').Append(Emit(nameEnd, Count));
            if (limit != null)
                sql.Append(" LIMIT ").Append(limit);
            return sql.ToString();
        }

        /// <summary>
        /// The alias by which a table of a FROM list is known to the statement.
        /// </summary>
        private string AliasOf(string target, int start, int end)
        {
            for (int i = start; i < end; i++)
            {
                if (!_t[i].IsName || ClauseWords.Contains(_t[i].Value))
                    continue;
                int nameEnd = NameEnd(i);
                var parts = NameParts(i, nameEnd);
                string table = parts[parts.Count - 1];
                int aliasIndex = _t[nameEnd].Is("AS") ? nameEnd + 1 : nameEnd;
                string alias = _t[aliasIndex].IsName && !IsJoinWord(_t[aliasIndex]) ? _t[aliasIndex].Value : null;
                if (string.Equals(alias, target, StringComparison.OrdinalIgnoreCase))
                    return alias;
                if (string.Equals(table, target, StringComparison.OrdinalIgnoreCase))
                    return alias ?? table;
                i = nameEnd - 1;
            }
            return null;
        }

        private static bool IsJoinWord(Token token)
        {
            foreach (var word in new[] { "JOIN", "INNER", "LEFT", "RIGHT", "OUTER", "CROSS", "FULL", "ON", "WHERE", "WITH", "GROUP", "ORDER" })
                if (token.Is(word))
                    return true;
            return false;
        }

        #endregion

        #region DDL

        private void TranslateCreateTable(Translation result)
        {
            int table = Find("TABLE", 0, 3) + 1;
            int nameEnd = NameEnd(table);
            string tableName = Emit(table, nameEnd);
            int open = nameEnd;
            int close = FindClose(open);
            var definitions = new List<string>();
            var versionColumns = new List<string>();
            var identityColumns = new List<string>();
            var keyColumns = new List<string>();

            foreach (var part in SplitTopLevel(open + 1, close))
            {
                int i = part.Item1;
                var first = _t[i];
                if (first.Is("CONSTRAINT") || first.Is("PRIMARY") || first.Is("UNIQUE") || first.Is("CHECK"))
                {
                    var constraint = TranslateTableConstraint(part.Item1, part.Item2);
                    if (_t[part.Item1].Is("CONSTRAINT") ? _t[part.Item1 + 2].Is("PRIMARY") : first.Is("PRIMARY"))
                        keyColumns.AddRange(ConstraintColumns(part.Item1, part.Item2));
                    definitions.Add(constraint);
                    continue;
                }

                string column = first.Value;
                bool identity, version, primaryKey;
                definitions.Add(TranslateColumnDefinition(part.Item1, part.Item2, out identity, out version, out primaryKey));
                if (identity) identityColumns.Add(column);
                if (version) versionColumns.Add(column);
                if (primaryKey) keyColumns.Add(column);
            }

            foreach (var column in identityColumns.Where(c => !keyColumns.Any(k => string.Equals(k, c, StringComparison.OrdinalIgnoreCase))))
                definitions.Add(string.Format("KEY ({0})", Quote(column)));

            result.Statements.Add(string.Format("CREATE TABLE {0} ({1}) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4", tableName, string.Join(", ", definitions)));

            string bareName = _t[nameEnd - 1].Value;
            foreach (var column in versionColumns)
            {
                foreach (var timing in new[] { "INSERT", "UPDATE" })
                    result.Statements.Add(string.Format(
                        "CREATE TRIGGER {0} BEFORE {1} ON {2} FOR EACH ROW SET NEW.{3} = UNHEX(LPAD(HEX(NEXTVAL(`__rowversion`)), 16, '0'))",
                        Quote(bareName + "__" + column + "_" + timing.ToLowerInvariant()), timing, tableName, Quote(column)));
            }
        }

        private string TranslateColumnDefinition(int start, int end, out bool identity, out bool version, out bool primaryKey)
        {
            identity = version = primaryKey = false;
            var sql = new StringBuilder(Quote(_t[start].Value)).Append(' ');
            int i = start + 1;
            int typeEnd = _t[i + 1].IsSymbol("(") ? FindClose(i + 1) + 1 : i + 1;
            string type = TypeText(i, typeEnd);
            version = type == "timestamp" || type == "rowversion";
            sql.Append(version ? "BINARY(8) NOT NULL DEFAULT 0x0000000000000000" : ColumnTypeOf(type));
            i = typeEnd;
            while (i < end)
            {
                var token = _t[i];
                if (token.Is("IDENTITY"))
                {
                    identity = true;
                    sql.Append(" AUTO_INCREMENT");
                    // The seed and increment in parentheses are skipped, so numbering follows
                    // MariaDB's AUTO_INCREMENT rather than the seed and step SQL Server would use,
                    // such as those of IDENTITY(100,10).
                    i = _t[i + 1].IsSymbol("(") ? FindClose(i + 1) + 1 : i + 1;
                }
                else if (token.Is("NOT") && _t[i + 1].Is("NULL"))
                {
                    if (!version) sql.Append(" NOT NULL");
                    i += 2;
                }
                else if (token.Is("NULL"))
                {
                    if (!version) sql.Append(" NULL");
                    i++;
                }
                else if (token.Is("CONSTRAINT"))
                    i += 2;
                else if (token.Is("DEFAULT"))
                {
                    int valueEnd = i + 1;
                    if (_t[valueEnd].IsSymbol("("))
                        valueEnd = FindClose(valueEnd) + 1;
                    else
                        valueEnd++;
                    sql.Append(" DEFAULT ").Append(DefaultValue(i + 1, valueEnd));
                    i = valueEnd;
                }
                else if (token.Is("PRIMARY"))
                {
                    primaryKey = true;
                    sql.Append(" PRIMARY KEY");
                    i += 2;
                    if (_t[i].Is("CLUSTERED"))
                        i++;
                }
                else if (token.Is("UNIQUE"))
                {
                    sql.Append(" UNIQUE");
                    i++;
                    if (_t[i].Is("CLUSTERED"))
                        i++;
                }
                else if (token.Is("COLLATE"))
                    i += 2;
                else
                    throw new SqlError(102, string.Format("Incorrect syntax near '{0}'.", token.Text));
            }
            return sql.ToString();
        }

        private string DefaultValue(int start, int end)
        {
            while (_t[start].IsSymbol("(") && FindClose(start) == end - 1)
            {
                start++;
                end--;
            }
            if (_t[start].Is("GETDATE"))
                return "CURRENT_TIMESTAMP(3)";
            if (end - start == 1 && (_t[start].Kind == TokenKind.Number || _t[start].Kind == TokenKind.String))
                return Emit(start, end);
            if (end - start == 2 && _t[start].IsSymbol("-"))
                return Emit(start, end);
            return "(" + Emit(start, end) + ")";
        }

        private string TranslateTableConstraint(int start, int end)
        {
            var sql = new StringBuilder();
            int i = start;
            if (_t[i].Is("CONSTRAINT"))
            {
                sql.Append("CONSTRAINT ").Append(Quote(_t[i + 1].Value)).Append(' ');
                i += 2;
            }
            for (; i < end; i++)
            {
                var token = _t[i];
                if (token.Is("CLUSTERED") || token.Is("ASC") || token.Is("DESC"))
                    continue;
                if (token.Is("WITH") && _t[i + 1].IsSymbol("("))
                {
                    i = FindClose(i + 1);
                    continue;
                }
                if (token.Is("ON") && !_t[i - 1].IsSymbol(")") || token.Is("ON") && (_t[i + 1].Is("PRIMARY") || _t[i + 1].Value == "PRIMARY"))
                {
                    i++;
                    continue;
                }
                if (token.IsSymbol("("))
                {
                    int close = FindClose(i);
                    sql.Append('(').Append(string.Join(", ", SplitTopLevel(i + 1, close).Select(r => Quote(_t[r.Item1].Value)))).Append(')');
                    i = close;
                    continue;
                }
                sql.Append(Emit(i, i + 1)).Append(' ');
            }
            return sql.ToString().Trim();
        }

        private List<string> ConstraintColumns(int start, int end)
        {
            int open = start;
            while (open < end && !_t[open].IsSymbol("("))
                open++;
            if (open >= end)
                return new List<string>();
            return SplitTopLevel(open + 1, FindClose(open)).Select(r => _t[r.Item1].Value).ToList();
        }

        private string TranslateAlterTable()
        {
            int nameEnd = NameEnd(2);
            string table = Emit(2, nameEnd);
            int i = nameEnd;
            var sql = new StringBuilder("ALTER TABLE ").Append(table).Append(' ');
            if (_t[i].Is("ADD"))
            {
                var parts = SplitTopLevel(i + 1, Count);
                var clauses = new List<string>();
                foreach (var part in parts)
                {
                    var first = _t[part.Item1];
                    if (first.Is("CONSTRAINT") && FindAtDepth0("DEFAULT", part.Item1, part.Item2) == part.Item1 + 2)
                    {
                        int forIndex = FindAtDepth0("FOR", part.Item1, part.Item2);
                        clauses.Add(string.Format("ALTER COLUMN {0} SET DEFAULT {1}", Quote(_t[forIndex + 1].Value), DefaultValue(part.Item1 + 3, forIndex)));
                    }
                    else if (first.Is("CONSTRAINT") || first.Is("PRIMARY") || first.Is("UNIQUE") || first.Is("CHECK"))
                        clauses.Add("ADD " + TranslateTableConstraint(part.Item1, part.Item2));
                    else
                    {
                        bool identity, version, primaryKey;
                        clauses.Add("ADD COLUMN " + TranslateColumnDefinition(part.Item1, part.Item2, out identity, out version, out primaryKey));
                    }
                }
                return sql.Append(string.Join(", ", clauses)).ToString();
            }
            if (_t[i].Is("ALTER") && _t[i + 1].Is("COLUMN"))
            {
                bool identity, version, primaryKey;
                return sql.Append("MODIFY COLUMN ").Append(TranslateColumnDefinition(i + 2, Count, out identity, out version, out primaryKey)).ToString();
            }
            if (_t[i].Is("DROP") && _t[i + 1].Is("COLUMN"))
                return sql.Append(string.Join(", ", SplitTopLevel(i + 2, Count).Select(r => "DROP COLUMN " + Quote(_t[r.Item1].Value)))).ToString();
            if (_t[i].Is("DROP") && _t[i + 1].Is("CONSTRAINT"))
                return sql.Append("DROP CONSTRAINT ").Append(Quote(_t[i + 2].Value)).ToString();
            return sql.Append(Emit(i, Count)).ToString();
        }

        private string TranslateCreateIndex()
        {
            int index = Find("INDEX", 0, 4);
            bool unique = _t[1].Is("UNIQUE");
            string name = Quote(_t[index + 1].Value);
            int on = index + 2;
            int nameEnd = NameEnd(on + 1);
            int open = nameEnd;
            int close = FindClose(open);
            var columns = SplitTopLevel(open + 1, close).Select(r => Quote(_t[r.Item1].Value));
            return string.Format("CREATE {0}INDEX {1} ON {2} ({3})", unique ? "UNIQUE " : string.Empty, name, Emit(on + 1, nameEnd), string.Join(", ", columns));
        }

        private string TranslateDropIndex()
        {
            int i = 2;
            if (_t[i].Is("IF") && _t[i + 1].Is("EXISTS"))
                i += 2;
            int nameEnd = NameEnd(i);
            if (_t[nameEnd].Is("ON"))
                return string.Format("DROP INDEX {0} ON {1}", Quote(_t[i].Value), Emit(nameEnd + 1, NameEnd(nameEnd + 1)));
            var parts = NameParts(i, nameEnd);
            return string.Format("DROP INDEX {0} ON {1}", Quote(parts[parts.Count - 1]), Quote(parts[parts.Count - 2]));
        }

        private string TranslateDropTable()
        {
            int i = 2;
            bool ifExists = _t[i].Is("IF") && _t[i + 1].Is("EXISTS");
            if (ifExists)
                i += 2;
            var names = SplitTopLevel(i, Count).Select(r => Emit(r.Item1, r.Item2)).ToList();
            return string.Format("DROP TABLE {0}{1}", ifExists ? "IF EXISTS " : string.Empty, string.Join(", ", names));
        }

        /// <summary>
        /// A T-SQL column type as a MariaDB column type.
        /// </summary>
        public static string ColumnTypeOf(string type)
        {
            string name = type, args = null;
            int paren = type.IndexOf('(');
            if (paren >= 0)
            {
                name = type.Substring(0, paren);
                args = type.Substring(paren + 1, type.Length - paren - 2);
            }
            switch (name)
            {
                case "int": case "integer": return "INT";
                case "bigint": return "BIGINT";
                case "smallint": return "SMALLINT";
                case "tinyint": return "TINYINT UNSIGNED";
                case "bit": return "TINYINT(1)";
                case "decimal": case "numeric": return args == null ? "DECIMAL(18,0)" : "DECIMAL(" + args + ")";
                case "money": return "DECIMAL(19,4)";
                case "smallmoney": return "DECIMAL(10,4)";
                case "float": return "DOUBLE";
                case "real": return "FLOAT";
                case "datetime": return "DATETIME(3)";
                case "datetime2": return "DATETIME(6)";
                case "smalldatetime": return "DATETIME";
                case "date": return "DATE";
                case "time": return "TIME(6)";
                case "char": case "nchar": return "CHAR(" + (args ?? "1") + ")";
                case "varchar": case "nvarchar": case "sysname":
                    if (args == null) return "VARCHAR(" + (name == "sysname" ? "128" : "1") + ")";
                    if (args == "max" || int.Parse(args, CultureInfo.InvariantCulture) > 2000) return "LONGTEXT";
                    return "VARCHAR(" + args + ")";
                case "text": case "ntext": case "xml": return "LONGTEXT";
                case "binary": return "BINARY(" + (args ?? "1") + ")";
                case "varbinary": return args == null || args == "max" ? "LONGBLOB" : "VARBINARY(" + args + ")";
                case "image": return "LONGBLOB";
                case "uniqueidentifier": return "CHAR(36)";
                default: throw new SqlError(2715, string.Format("Column, parameter, or variable: Cannot find data type {0}.", name));
            }
        }

        #endregion

        #region expressions

        /// <summary>
        /// Writes the tokens of [start, end) as MariaDB SQL.
        /// </summary>
        private string Emit(int start, int end)
        {
            var sql = new StringBuilder();
            int i = start;
            while (i < end)
            {
                var token = _t[i];

                if (token.Is("SELECT"))
                {
                    int scopeEnd = SelectScopeEnd(i, end);
                    int itemsStart;
                    string limit;
                    Append(sql, ReadSelectHead(i, out itemsStart, out limit).TrimEnd());
                    Append(sql, Emit(itemsStart, scopeEnd));
                    if (limit != null)
                        Append(sql, "LIMIT " + limit);
                    i = scopeEnd;
                    continue;
                }

                if (token.IsSymbol("("))
                {
                    int close = FindClose(i);
                    Append(sql, "(" + Emit(i + 1, close) + ")");
                    i = close + 1;
                    continue;
                }

                if (token.Is("COLLATE"))
                {
                    // COLLATE and its collation name are dropped from expressions, so a comparison
                    // uses its operands' own MariaDB collation, not the one named.
                    i += 2;
                    continue;
                }

                if (token.Kind == TokenKind.Word && _t[i + 1].IsSymbol("(") && !IsKeywordBeforeParen(token))
                {
                    int close = FindClose(i + 1);
                    string function = Function(token.Value.ToUpperInvariant(), i + 2, close);
                    if (function != null)
                    {
                        Append(sql, function);
                        i = close + 1;
                        continue;
                    }
                }

                if (token.IsName || (token.IsSymbol(".") && _t[i + 1].IsSymbol(".")))
                {
                    int nameEnd = NameEnd(i);
                    var parts = NameParts(i, nameEnd);
                    if (token.Kind == TokenKind.Word && nameEnd == i + 1)
                        Append(sql, token.Value);
                    else
                        Append(sql, string.Join(".", parts.Select(Quote)));
                    i = nameEnd;
                    continue;
                }

                switch (token.Kind)
                {
                    case TokenKind.String:
                        Append(sql, StringLiteral(token.Value));
                        break;
                    case TokenKind.Binary:
                        Append(sql, token.Value.Length == 0 ? "X''" : "0x" + token.Value);
                        break;
                    case TokenKind.SystemVariable:
                        Append(sql, SystemVariable(token.Value));
                        break;
                    case TokenKind.Symbol:
                        Append(sql, token.Text == "!<" ? ">=" : token.Text == "!>" ? "<=" : token.Text);
                        break;
                    default:
                        Append(sql, token.Text);
                        break;
                }
                i++;
            }
            return sql.ToString();
        }

        private static bool IsKeywordBeforeParen(Token token)
        {
            foreach (var word in new[] { "IN", "EXISTS", "VALUES", "AS", "ON", "AND", "OR", "NOT", "WHERE", "FROM", "JOIN", "THEN", "ELSE", "WHEN", "INTO", "SELECT", "TABLE", "KEY", "OVER", "BY" })
                if (token.Is(word))
                    return true;
            return false;
        }

        private static void Append(StringBuilder sql, string text)
        {
            if (sql.Length > 0 && text.Length > 0)
            {
                char last = sql[sql.Length - 1], next = text[0];
                if (!(last == '(' || next == '(' || next == ')' || next == ',' || last == '.' || next == '.'))
                    sql.Append(' ');
            }
            sql.Append(text);
        }

        private string Function(string name, int start, int end)
        {
            var args = start == end ? new List<Tuple<int, int>>() : SplitTopLevel(start, end);
            Func<int, string> arg = n => Emit(args[n].Item1, args[n].Item2);
            switch (name)
            {
                case "ISNULL": return string.Format("IFNULL({0}, {1})", arg(0), arg(1));
                case "GETDATE": return "NOW(3)";
                // SCOPE_IDENTITY and @@IDENTITY read the same variable. The difference SQL Server
                // makes between them, where identity values made by triggers count only for
                // @@IDENTITY, is not kept.
                case "SCOPE_IDENTITY": return "@__identity";
                case "DATEADD":
                    {
                        string unit = DatePart(_t[args[0].Item1].Value);
                        if (unit == "MILLISECOND")
                            return string.Format("TIMESTAMPADD(MICROSECOND, ({0}) * 1000, {1})", arg(1), arg(2));
                        return string.Format("TIMESTAMPADD({0}, {1}, {2})", unit, arg(1), arg(2));
                    }
                case "CONVERT":
                    {
                        int typeEnd = args[0].Item2;
                        return Convert(TypeText(args[0].Item1, typeEnd), args[1].Item1, args[1].Item2, args.Count > 2 ? int.Parse(arg(2), CultureInfo.InvariantCulture) : (int?)null);
                    }
                case "CAST":
                    {
                        int asIndex = FindAtDepth0("AS", start, end);
                        return Convert(TypeText(asIndex + 1, end), start, asIndex, null);
                    }
                case "OBJECT_ID":
                    {
                        var objectName = _t[args[0].Item1].Value;
                        objectName = objectName.Substring(objectName.LastIndexOf('.') + 1).Trim('[', ']');
                        // Gives 1 or NULL by whether the catalog knows the last part of the name,
                        // while SQL Server's OBJECT_ID returns the object's id number; only
                        // existence tests such as IS NULL come out the same.
                        return _catalog.ObjectExists(objectName) ? "1" : "NULL";
                    }
                case "COL_LENGTH":
                    {
                        var table = _t[args[0].Item1].Value;
                        table = table.Substring(table.LastIndexOf('.') + 1).Trim('[', ']');
                        // Gives 1 or NULL, where SQL Server's COL_LENGTH returns the column's
                        // defined length in bytes; only a null test comes out the same.
                        return _catalog.ColumnExists(table, _t[args[1].Item1].Value) ? "1" : "NULL";
                    }
                default:
                    return null;
            }
        }

        private static string DatePart(string part)
        {
            switch (part.ToLowerInvariant())
            {
                case "year": case "yy": case "yyyy": return "YEAR";
                case "quarter": case "qq": case "q": return "QUARTER";
                case "month": case "mm": case "m": return "MONTH";
                case "dayofyear": case "dy": case "y": case "day": case "dd": case "d": case "weekday": case "dw": case "w": return "DAY";
                case "week": case "wk": case "ww": return "WEEK";
                case "hour": case "hh": return "HOUR";
                case "minute": case "mi": case "n": return "MINUTE";
                case "second": case "ss": case "s": return "SECOND";
                case "millisecond": case "ms": return "MILLISECOND";
                default: throw new SqlError(155, string.Format("'{0}' is not a recognized datepart option.", part));
            }
        }

        /// <summary>
        /// CAST / CONVERT: a string literal is converted here as SQL Server converts it, anything else by MariaDB.
        /// </summary>
        private string Convert(string type, int start, int end, int? style)
        {
            string name = type.Contains("(") ? type.Substring(0, type.IndexOf('(')) : type;
            if (end - start == 1 && _t[start].Kind == TokenKind.String)
                return StringLiteralAs(name, type, _t[start].Value, style);

            string value = Emit(start, end);
            switch (name)
            {
                case "int": case "bigint": case "smallint": case "tinyint":
                    return string.Format("CAST({0} AS SIGNED)", value);
                case "bit":
                    return string.Format("(CAST({0} AS DECIMAL(38,10)) <> 0)", value);
                case "decimal": case "numeric":
                    return string.Format("CAST({0} AS {1})", value, ColumnTypeOf(type));
                case "money": case "smallmoney":
                    return string.Format("CAST({0} AS DECIMAL(19,4))", value);
                case "float": case "real":
                    return string.Format("CAST({0} AS DOUBLE)", value);
                case "datetime": case "datetime2": case "smalldatetime":
                    // Only styles 103 and 112 change how a string is read as a date, and any other
                    // style falls back to a plain CAST. SQL Server reads by each style it defines,
                    // so with 101 it takes 01/02/2020 as January 2.
                    if (style == 103) return string.Format("STR_TO_DATE({0}, '%d/%m/%Y')", value);
                    if (style == 112) return string.Format("STR_TO_DATE({0}, '%Y%m%d')", value);
                    return string.Format("CAST({0} AS DATETIME(3))", value);
                case "date":
                    return string.Format("CAST({0} AS DATE)", value);
                case "varchar": case "nvarchar": case "char": case "nchar": case "text": case "ntext": case "sysname":
                    {
                        string format = DateStyle(style);
                        if (format != null)
                            return string.Format("DATE_FORMAT({0}, '{1}')", value, format);
                        string length = type.Contains("(") ? type.Substring(type.IndexOf('(') + 1).TrimEnd(')') : "30";
                        return length == "max" ? string.Format("CAST({0} AS CHAR)", value) : string.Format("LEFT(CAST({0} AS CHAR), {1})", value, length);
                    }
                case "uniqueidentifier":
                    return string.Format("CAST({0} AS CHAR(36))", value);
                case "varbinary": case "binary":
                    return string.Format("CAST({0} AS BINARY)", value);
                default:
                    throw new SqlError(243, string.Format("Type {0} is not a defined system type.", name));
            }
        }

        private static string DateStyle(int? style)
        {
            switch (style)
            {
                case 101: return "%m/%d/%Y";
                case 103: return "%d/%m/%Y";
                case 104: return "%d.%m.%Y";
                case 105: return "%d-%m-%Y";
                case 108: return "%H:%i:%s";
                case 112: return "%Y%m%d";
                case 23: return "%Y-%m-%d";
                case 120: return "%Y-%m-%d %H:%i:%s";
                // Style 126 here puts a space between date and time, where SQL Server puts a T. %f
                // writes six fractional digits, where SQL Server's 121 and 126 write three for
                // datetime.
                case 121: case 126: return "%Y-%m-%d %H:%i:%s.%f";
                default: return null;
            }
        }

        private static string StringLiteralAs(string name, string type, string text, int? style)
        {
            string trimmed = text.Trim();
            switch (name)
            {
                case "int": case "bigint": case "smallint": case "tinyint":
                    {
                        if (trimmed.Length == 0)
                            return "0";
                        long number;
                        if (!long.TryParse(trimmed, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out number))
                            throw new SqlError(245, string.Format("Conversion failed when converting the varchar value '{0}' to data type {1}.", text, name));
                        return number.ToString(CultureInfo.InvariantCulture);
                    }
                case "bit":
                    if (trimmed.Equals("true", StringComparison.OrdinalIgnoreCase)) return "1";
                    if (trimmed.Equals("false", StringComparison.OrdinalIgnoreCase) || trimmed.Length == 0) return "0";
                    decimal bit;
                    if (decimal.TryParse(trimmed, NumberStyles.Float, CultureInfo.InvariantCulture, out bit))
                        return bit != 0 ? "1" : "0";
                    throw new SqlError(245, string.Format("Conversion failed when converting the varchar value '{0}' to data type bit.", text));
                case "money": case "smallmoney": case "float": case "real": case "decimal": case "numeric":
                    {
                        if (trimmed.Length == 0 && (name == "money" || name == "smallmoney" || name == "float" || name == "real"))
                            return "0";
                        decimal number;
                        // The target's precision and scale are not applied. For example, '1.239'
                        // as decimal(10,2) gives 1.239 here but 1.24 in SQL Server, and a money
                        // literal likewise keeps more than four places.
                        if (!decimal.TryParse(trimmed, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                            throw new SqlError(8114, string.Format("Error converting data type varchar to {0}.", name));
                        return number.ToString(CultureInfo.InvariantCulture);
                    }
                case "datetime": case "datetime2": case "smalldatetime": case "date":
                    {
                        if (trimmed.Length == 0)
                            return "'1900-01-01 00:00:00.000'";
                        // A literal is read only in these layouts, and with style 103 only as
                        // day/month/year. Others, such as '2 Jan 2020' or '01/02/2020' under style
                        // 101, raise error 241 here, though SQL Server reads them.
                        var formats = style == 103 ? new[] { "dd/MM/yyyy", "dd/MM/yyyy HH:mm:ss" }
                            : new[] { "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss" };
                        DateTime date;
                        if (!DateTime.TryParseExact(trimmed, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                            throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
                        // The value is always written with three fractional digits, so datetime2
                        // digits past the millisecond, which SQL Server keeps, are dropped. Nor is
                        // datetime rounded to SQL Server's 1/300-second steps.
                        return "'" + date.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
                    }
                case "varchar": case "nvarchar": case "char": case "nchar":
                    {
                        string length = type.Contains("(") ? type.Substring(type.IndexOf('(') + 1).TrimEnd(')') : "30";
                        if (length != "max" && text.Length > int.Parse(length, CultureInfo.InvariantCulture))
                            text = text.Substring(0, int.Parse(length, CultureInfo.InvariantCulture));
                        return StringLiteral(text);
                    }
                default:
                    return StringLiteral(text);
            }
        }

        private static string StringLiteral(string value)
        {
            return "'" + value.Replace("\\", "\\\\").Replace("'", "''") + "'";
        }

        private static string SystemVariable(string name)
        {
            switch (name.ToUpperInvariant())
            {
                case "@@IDENTITY": return "@__identity";
                case "@@ROWCOUNT": return "@__rowcount";
                // Any system variable other than these two raises error 137 here, while SQL Server
                // supplies many others, such as @@TRANCOUNT and @@ERROR.
                default: throw new SqlError(137, string.Format("Must declare the scalar variable \"{0}\".", name));
            }
        }

        #endregion

        #region token helpers

        private string TypeText(int start, int end)
        {
            var text = new StringBuilder();
            for (int i = start; i < end; i++)
                text.Append(_t[i].Kind == TokenKind.QuotedName ? _t[i].Value : _t[i].Text);
            return text.ToString().ToLowerInvariant().Replace(" ", string.Empty);
        }

        private int Find(string word, int start, int end)
        {
            for (int i = start; i < Math.Min(end, Count); i++)
                if (_t[i].Is(word))
                    return i;
            return -1;
        }

        private int FindAtDepth0(string word, int start, int end)
        {
            int depth = 0;
            for (int i = start; i < end; i++)
            {
                if (_t[i].IsSymbol("(")) depth++;
                else if (_t[i].IsSymbol(")")) depth--;
                else if (depth == 0 && _t[i].Is(word)) return i;
            }
            return -1;
        }

        private int FindClose(int open)
        {
            int depth = 0;
            for (int i = open; i < Count; i++)
            {
                if (_t[i].IsSymbol("(")) depth++;
                if (_t[i].IsSymbol(")") && --depth == 0) return i;
            }
            throw new SqlError(102, "Incorrect syntax near '('.");
        }

        /// <summary>
        /// Where the select list of a SELECT ends: at the first clause keyword at its level.
        /// </summary>
        private int FindClause(int start, int end)
        {
            int depth = 0;
            for (int i = start; i < end; i++)
            {
                if (_t[i].IsSymbol("(")) depth++;
                else if (_t[i].IsSymbol(")")) depth--;
                else if (depth == 0 && _t[i].Kind == TokenKind.Word && ClauseWords.Contains(_t[i].Value)) return i;
            }
            return end;
        }

        private int SelectScopeEnd(int start, int end)
        {
            int depth = 0;
            for (int i = start + 1; i < end; i++)
            {
                if (_t[i].IsSymbol("(")) depth++;
                else if (_t[i].IsSymbol(")")) depth--;
                else if (depth == 0 && _t[i].Is("UNION")) return i;
            }
            return end;
        }

        private List<Tuple<int, int>> SplitTopLevel(int start, int end)
        {
            var parts = new List<Tuple<int, int>>();
            int depth = 0, caseDepth = 0, partStart = start;
            for (int i = start; i < end; i++)
            {
                if (_t[i].IsSymbol("(")) depth++;
                else if (_t[i].IsSymbol(")")) depth--;
                else if (_t[i].Is("CASE")) caseDepth++;
                else if (_t[i].Is("END") && caseDepth > 0) caseDepth--;
                else if (depth == 0 && _t[i].IsSymbol(","))
                {
                    parts.Add(Tuple.Create(partStart, i));
                    partStart = i + 1;
                }
            }
            if (end > partStart)
                parts.Add(Tuple.Create(partStart, end));
            return parts;
        }

        /// <summary>
        /// The end of a (possibly dotted) name that starts at start.
        /// </summary>
        private int NameEnd(int start)
        {
            int i = start;
            if (_t[i].IsName)
                i++;
            while (_t[i].IsSymbol("."))
            {
                i++;
                if (_t[i].IsName || _t[i].IsSymbol("*"))
                    i++;
            }
            return i;
        }

        /// <summary>
        /// The parts of a dotted name, without the schema dbo; catalog..table gives catalog.table.
        /// </summary>
        private List<string> NameParts(int start, int end)
        {
            var parts = new List<string>();
            for (int i = start; i < end; i++)
            {
                if (_t[i].IsSymbol("."))
                {
                    if (i + 1 < end && _t[i + 1].IsSymbol("."))
                        continue;
                    continue;
                }
                parts.Add(_t[i].Kind == TokenKind.Symbol ? _t[i].Text : _t[i].Value);
            }
            if (parts.Count >= 2 && parts[parts.Count - 2].Equals("dbo", StringComparison.OrdinalIgnoreCase))
                parts.RemoveAt(parts.Count - 2);
            return parts;
        }

        private static string Quote(string name)
        {
            return name == "*" ? name : "`" + name.Replace("`", "``") + "`";
        }

        #endregion
    }
}
