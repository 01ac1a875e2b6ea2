// Part of the SQL Server stand-in (see README.md): reads a T-SQL batch into statements. Blocks, IF, variables and
// procedures are kept here; every other statement is a run of tokens that the Translator turns into MariaDB SQL.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SqlServerStandIn
{
    abstract class Statement { }

    sealed class Block : Statement { public List<Statement> Statements = new List<Statement>(); }

    sealed class IfStatement : Statement { public List<Token> Condition; public Statement Then; public Statement Else; }

    sealed class Declaration { public string Name; public string Type; public List<Token> Value; }

    sealed class DeclareStatement : Statement { public List<Declaration> Variables = new List<Declaration>(); }

    sealed class SetVariableStatement : Statement { public string Name; public string Operator; public List<Token> Value; }

    sealed class SetOptionStatement : Statement { public string Option; public bool On; }

    sealed class ReturnStatement : Statement { public List<Token> Value; }

    sealed class ExecArgument { public string Name; public List<Token> Value; }

    sealed class ExecStatement : Statement { public string ReturnVariable; public string Procedure; public List<ExecArgument> Arguments = new List<ExecArgument>(); public List<Token> Dynamic; }

    sealed class CreateProcedureStatement : Statement { public string Name; public string Definition; }

    sealed class SqlStatement : Statement { public List<Token> Tokens; }

    /// <summary>
    /// A stored procedure as it was created: its parameters and its body.
    /// </summary>
    sealed class ProcedureDefinition
    {
        public sealed class Parameter { public string Name; public string Type; public List<Token> Default; }

        public string Name;
        public List<Parameter> Parameters = new List<Parameter>();
        public Block Body;
    }

    sealed class Parser
    {
        private static readonly HashSet<string> StatementStarts = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "INSERT", "UPDATE", "DELETE", "DECLARE", "SET", "IF", "ELSE", "BEGIN", "END", "RETURN",
            "EXEC", "EXECUTE", "CREATE", "ALTER", "DROP", "TRUNCATE", "WITH", "OPEN", "FETCH", "CLOSE", "DEALLOCATE", "MERGE", "GO"
        };

        private readonly string _sql;
        private readonly List<Token> _tokens;
        private int _index;

        private Parser(string sql)
        {
            _sql = sql;
            _tokens = Lexer.Tokenize(sql);
        }

        public static Block ParseBatch(string sql)
        {
            var parser = new Parser(sql);
            var block = new Block();
            while (!parser.AtEnd)
            {
                var statement = parser.ParseStatement();
                if (statement != null)
                    block.Statements.Add(statement);
            }
            return block;
        }

        public static ProcedureDefinition ParseProcedure(string definition)
        {
            var parser = new Parser(definition);
            parser.ExpectWord("CREATE");
            parser.ExpectWord("PROCEDURE", "PROC");
            var procedure = new ProcedureDefinition { Name = parser.ReadObjectName() };
            bool parenthesised = parser.Current.IsSymbol("(");
            if (parenthesised)
                parser._index++;
            // A parameter marked OUTPUT or READONLY ends this loop and then fails at the AS check
            // with error 102, though SQL Server accepts such parameters.
            while (parser.Current.Kind == TokenKind.Variable)
            {
                var parameter = new ProcedureDefinition.Parameter { Name = parser.Next().Value };
                if (parser.Current.Is("AS"))
                    parser._index++;
                parameter.Type = parser.ReadType();
                if (parser.Current.IsSymbol("="))
                {
                    parser._index++;
                    parameter.Default = new List<Token> { parser.Next() };
                    if (parameter.Default[0].IsSymbol("-"))
                        parameter.Default.Add(parser.Next());
                }
                procedure.Parameters.Add(parameter);
                if (parser.Current.IsSymbol(","))
                    parser._index++;
            }
            if (parenthesised)
                parser.ExpectSymbol(")");
            // Only WITH RECOMPILE is skipped. Other procedure options, such as ENCRYPTION or
            // EXECUTE AS, fail at the AS check, unlike in SQL Server.
            while (parser.Current.Is("WITH") || parser.Current.Is("RECOMPILE") || parser.Current.IsSymbol(","))
                parser._index++;
            parser.ExpectWord("AS");
            procedure.Body = new Block();
            while (!parser.AtEnd)
            {
                var statement = parser.ParseStatement();
                if (statement != null)
                    procedure.Body.Statements.Add(statement);
            }
            return procedure;
        }

        private Token Current
        {
            get { return _tokens[_index]; }
        }

        private Token Peek(int offset)
        {
            return _tokens[Math.Min(_index + offset, _tokens.Count - 1)];
        }

        private bool AtEnd
        {
            get
            {
                while (Current.IsSymbol(";"))
                    _index++;
                return Current.Kind == TokenKind.End;
            }
        }

        private Token Next()
        {
            var token = Current;
            if (token.Kind != TokenKind.End)
                _index++;
            return token;
        }

        private void ExpectWord(params string[] words)
        {
            if (!words.Any(w => Current.Is(w)))
                throw Syntax();
            _index++;
        }

        private void ExpectSymbol(string symbol)
        {
            if (!Current.IsSymbol(symbol))
                throw Syntax();
            _index++;
        }

        private SqlError Syntax()
        {
            // This error takes the default severity 16, while SQL Server reports Msg 102 at level
            // 15.
            return new SqlError(102, string.Format("Incorrect syntax near '{0}'.", Current.Kind == TokenKind.End ? "end of batch" : Current.Text));
        }

        private Statement ParseStatement()
        {
            while (Current.IsSymbol(";"))
                _index++;

            var token = Current;
            if (token.Is("BEGIN"))
            {
                _index++;
                return ParseBlockUntil("END");
            }
            if (token.Is("IF"))
            {
                _index++;
                var statement = new IfStatement { Condition = ReadExpression() };
                statement.Then = ParseStatement();
                while (Current.IsSymbol(";"))
                    _index++;
                if (Current.Is("ELSE"))
                {
                    _index++;
                    statement.Else = ParseStatement();
                }
                return statement;
            }
            if (token.Is("DECLARE"))
                return ParseDeclare();
            if (token.Is("SET") && (Peek(1).Kind == TokenKind.Variable))
            {
                _index++;
                var statement = new SetVariableStatement { Name = Next().Value };
                var op = Next();
                // Only =, +=, -=, *= and /= are accepted here. SQL Server also allows %=, &=, |=
                // and ^=.
                if (op.Kind != TokenKind.Symbol || !(op.Text == "=" || op.Text == "+=" || op.Text == "-=" || op.Text == "*=" || op.Text == "/="))
                    throw Syntax();
                statement.Operator = op.Text;
                statement.Value = ReadExpression();
                return statement;
            }
            if (token.Is("SET"))
            {
                _index++;
                var statement = new SetOptionStatement { Option = Next().Value.ToUpperInvariant() };
                // Only an ON or OFF is kept. A value such as the number in SET ROWCOUNT, or the
                // level in SET TRANSACTION ISOLATION LEVEL, is read past and dropped.
                while (Current.Kind != TokenKind.End && !Current.IsSymbol(";") && !(Current.Kind == TokenKind.Word && StatementStarts.Contains(Current.Value)))
                {
                    var value = Next();
                    if (value.Is("ON") || value.Is("OFF"))
                    {
                        statement.On = value.Is("ON");
                        break;
                    }
                }
                return statement;
            }
            if (token.Is("RETURN"))
            {
                _index++;
                var value = IsExpressionStart(Current) ? ReadExpression() : null;
                return new ReturnStatement { Value = value };
            }
            if (token.Is("EXEC") || token.Is("EXECUTE"))
                return ParseExec();
            // Here CREATE PROCEDURE may follow other statements and takes the rest of the batch,
            // while SQL Server requires it to be the first statement of its batch (error 111).
            if (token.Is("CREATE") && (Peek(1).Is("PROCEDURE") || Peek(1).Is("PROC")))
            {
                _index += 2;
                var name = ReadObjectName();
                var definition = _sql.Substring(token.Position);
                _index = _tokens.Count - 1;
                return new CreateProcedureStatement { Name = name, Definition = definition };
            }

            return new SqlStatement { Tokens = ReadSqlStatement() };
        }

        private Block ParseBlockUntil(string end)
        {
            var block = new Block();
            while (true)
            {
                while (Current.IsSymbol(";"))
                    _index++;
                if (Current.Kind == TokenKind.End)
                    throw Syntax();
                if (Current.Is(end))
                {
                    _index++;
                    return block;
                }
                block.Statements.Add(ParseStatement());
            }
        }

        private Statement ParseDeclare()
        {
            _index++;
            var statement = new DeclareStatement();
            while (true)
            {
                if (Current.Kind != TokenKind.Variable)
                    throw Syntax();
                var declaration = new Declaration { Name = Next().Value };
                if (Current.Is("AS"))
                    _index++;
                // SQL Server supports table variables and cursors, and this stub rejects both with
                // a user error number.
                if (Current.Is("TABLE") || Current.Is("CURSOR"))
                    throw new SqlError(50000, "Table variables and cursors are not supported by this server.");
                declaration.Type = ReadType();
                if (Current.IsSymbol("="))
                {
                    _index++;
                    declaration.Value = ReadExpressionUntilComma();
                }
                statement.Variables.Add(declaration);
                if (!Current.IsSymbol(","))
                    return statement;
                _index++;
            }
        }

        private Statement ParseExec()
        {
            _index++;
            var statement = new ExecStatement();
            if (Current.IsSymbol("("))
            {
                _index++;
                statement.Dynamic = ReadExpressionUntilClose();
                return statement;
            }
            if (Current.Kind == TokenKind.Variable && Peek(1).IsSymbol("="))
            {
                statement.ReturnVariable = Next().Value;
                _index++;
            }
            // EXEC @name, which SQL Server runs by taking the procedure name from the variable,
            // fails here with error 102 because a variable is not a name token.
            statement.Procedure = ReadObjectName();
            while (IsExpressionStart(Current) || Current.Kind == TokenKind.Variable)
            {
                var argument = new ExecArgument();
                if (Current.Kind == TokenKind.Variable && Peek(1).IsSymbol("="))
                {
                    argument.Name = Next().Value;
                    _index++;
                }
                argument.Value = ReadExpressionUntilComma();
                statement.Arguments.Add(argument);
                if (!Current.IsSymbol(","))
                    break;
                _index++;
            }
            return statement;
        }

        public string ReadObjectName()
        {
            var parts = new List<string>();
            while (true)
            {
                if (!Current.IsName)
                    throw Syntax();
                parts.Add(Next().Value);
                if (!Current.IsSymbol("."))
                    break;
                _index++;
                while (Current.IsSymbol("."))
                    _index++;
            }
            // Server, database and schema parts are dropped, so db1.dbo.p and db2.sales.p both
            // give p, whereas SQL Server resolves each part.
            return parts[parts.Count - 1];
        }

        private string ReadType()
        {
            var type = Next();
            if (!type.IsName)
                throw Syntax();
            string text = type.Value;
            if (Current.IsSymbol("("))
            {
                var args = new List<string>();
                _index++;
                while (!Current.IsSymbol(")"))
                {
                    var part = Next();
                    if (part.Kind == TokenKind.End)
                        throw Syntax();
                    args.Add(part.Text);
                }
                _index++;
                text += "(" + string.Join(string.Empty, args) + ")";
            }
            return text;
        }

        private bool IsExpressionStart(Token token)
        {
            if (token.Kind == TokenKind.End)
                return false;
            if (token.Kind == TokenKind.Word)
                return !StatementStarts.Contains(token.Value);
            if (token.Kind == TokenKind.Symbol)
                return token.Text == "(" || token.Text == "-" || token.Text == "+" || token.Text == "~";
            return true;
        }

        private List<Token> ReadExpressionUntilComma()
        {
            var expression = new List<Token>();
            int depth = 0, caseDepth = 0;
            while (Current.Kind != TokenKind.End)
            {
                var token = Current;
                if (depth == 0 && (token.IsSymbol(",") || token.IsSymbol(")") || token.IsSymbol(";")))
                    break;
                if (depth == 0 && caseDepth == 0 && token.Kind == TokenKind.Word && StatementStarts.Contains(token.Value) && !token.Is("SELECT") && expression.Count > 0)
                    break;
                if (token.Is("CASE")) caseDepth++;
                if (token.Is("END") && caseDepth > 0) caseDepth--;
                if (token.IsSymbol("(")) depth++;
                if (token.IsSymbol(")")) depth--;
                expression.Add(Next());
            }
            return expression;
        }

        private List<Token> ReadExpressionUntilClose()
        {
            var expression = new List<Token>();
            int depth = 0;
            while (Current.Kind != TokenKind.End)
            {
                if (Current.IsSymbol("(")) depth++;
                if (Current.IsSymbol(")"))
                {
                    if (depth == 0)
                    {
                        _index++;
                        return expression;
                    }
                    depth--;
                }
                expression.Add(Next());
            }
            throw Syntax();
        }

        /// <summary>
        /// An expression of IF, SET or RETURN: up to the next statement at this level.
        /// </summary>
        private List<Token> ReadExpression()
        {
            var expression = new List<Token>();
            int depth = 0, caseDepth = 0;
            while (Current.Kind != TokenKind.End)
            {
                var token = Current;
                if (depth == 0 && token.IsSymbol(";"))
                    break;
                if (depth == 0 && caseDepth == 0 && token.Kind == TokenKind.Word && StatementStarts.Contains(token.Value) && expression.Count > 0)
                {
                    if (!(token.Is("SELECT") && expression.Count > 0 && expression[expression.Count - 1].IsSymbol("(")))
                        break;
                }
                if (token.Is("CASE")) caseDepth++;
                if (token.Is("END") && caseDepth > 0) caseDepth--;
                if (token.IsSymbol("(")) depth++;
                if (token.IsSymbol(")")) depth--;
                expression.Add(Next());
            }
            return expression;
        }

        /// <summary>
        /// A statement that MariaDB runs: up to the keyword that starts the next statement.
        /// </summary>
        private List<Token> ReadSqlStatement()
        {
            var statement = new List<Token>();
            var first = Current;
            int depth = 0, caseDepth = 0;
            bool sawSet = false, sawSource = false;
            while (Current.Kind != TokenKind.End)
            {
                var token = Current;
                if (depth == 0 && token.IsSymbol(";"))
                    break;
                if (depth == 0 && caseDepth == 0 && statement.Count > 0 && token.Kind == TokenKind.Word && StatementStarts.Contains(token.Value))
                {
                    var previous = statement[statement.Count - 1];
                    bool continues = false;
                    if (token.Is("SELECT"))
                        continues = previous.Is("UNION") || previous.Is("ALL") || (first.Is("INSERT") && !sawSource) || (first.Is("WITH") && !sawSource);
                    else if (token.Is("SET"))
                        continues = first.Is("UPDATE") && !sawSet;
                    else if (token.Is("WITH"))
                        continues = true;
                    else if (token.Is("END"))
                        continues = false;
                    else if (first.Is("CREATE") || first.Is("ALTER") || first.Is("DROP"))
                        continues = token.Is("SET") || token.Is("DROP") && first.Is("ALTER") || token.Is("ALTER") && first.Is("ALTER") && !sawSet;
                    if (!continues)
                        break;
                    if (token.Is("SELECT"))
                        sawSource = true;
                    if (token.Is("SET"))
                        sawSet = true;
                    if (token.Is("ALTER"))
                        sawSet = true;
                }
                if (token.Is("VALUES") && first.Is("INSERT"))
                    sawSource = true;
                if (token.Is("CASE")) caseDepth++;
                if (token.Is("END") && caseDepth > 0) caseDepth--;
                if (token.IsSymbol("(")) depth++;
                if (token.IsSymbol(")")) depth--;
                statement.Add(Next());
            }
            if (statement.Count == 0)
                throw Syntax();
            return statement;
        }
    }
}
