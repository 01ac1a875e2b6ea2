// Part of the SQL Server stand-in (see README.md): splits T-SQL text into tokens.
using System;
using System.Collections.Generic;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// Every BEGIN opens a block that ends at END, so BEGIN TRAN, BEGIN TRANSACTION and BEGIN TRY
    /// are read as blocks here, though SQL Server accepts them.
    /// </summary>
    enum TokenKind { Word, QuotedName, String, Number, Binary, Variable, SystemVariable, Symbol, End }

    sealed class Token
    {
        public TokenKind Kind;
        public string Text;      // as written
        public string Value;     // names without quotes, strings without quotes and doubled quotes
        public bool Unicode;     // N'...'
        public int Position;

        public bool Is(string word)
        {
            return Kind == TokenKind.Word && string.Equals(Value, word, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsSymbol(string symbol)
        {
            return Kind == TokenKind.Symbol && Text == symbol;
        }

        public bool IsName
        {
            get { return Kind == TokenKind.Word || Kind == TokenKind.QuotedName; }
        }

        public override string ToString()
        {
            return Text;
        }
    }

    static class Lexer
    {
        public static List<Token> Tokenize(string sql)
        {
            var tokens = new List<Token>();
            int i = 0;
            while (true)
            {
                while (i < sql.Length)
                {
                    if (char.IsWhiteSpace(sql[i]))
                        i++;
                    else if (sql[i] == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                    {
                        while (i < sql.Length && sql[i] != '\n')
                            i++;
                    }
                    else if (sql[i] == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
                    {
                        int depth = 0;
                        do
                        {
                            if (sql[i] == '/' && i + 1 < sql.Length && sql[i + 1] == '*') { depth++; i += 2; }
                            else if (sql[i] == '*' && i + 1 < sql.Length && sql[i + 1] == '/') { depth--; i += 2; }
                            else i++;
                        } while (depth > 0 && i < sql.Length);
                    }
                    else
                        break;
                }

                if (i >= sql.Length)
                {
                    tokens.Add(new Token { Kind = TokenKind.End, Text = string.Empty, Value = string.Empty, Position = i });
                    return tokens;
                }

                int start = i;
                char c = sql[i];
                var token = new Token { Position = start };

                if ((c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\'')
                {
                    token.Kind = TokenKind.String;
                    token.Unicode = true;
                    token.Value = ReadQuoted(sql, ref i, 1, '\'', '\'');
                }
                else if (c == '\'')
                {
                    token.Kind = TokenKind.String;
                    token.Value = ReadQuoted(sql, ref i, 0, '\'', '\'');
                }
                else if (c == '[')
                {
                    token.Kind = TokenKind.QuotedName;
                    token.Value = ReadQuoted(sql, ref i, 0, '[', ']');
                }
                else if (c == '"')
                {
                    token.Kind = TokenKind.QuotedName;
                    token.Value = ReadQuoted(sql, ref i, 0, '"', '"');
                }
                else if (c == '0' && i + 1 < sql.Length && (sql[i + 1] == 'x' || sql[i + 1] == 'X'))
                {
                    i += 2;
                    while (i < sql.Length && Uri.IsHexDigit(sql[i]))
                        i++;
                    token.Kind = TokenKind.Binary;
                    token.Value = sql.Substring(start + 2, i - start - 2);
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < sql.Length && char.IsDigit(sql[i + 1])))
                {
                    while (i < sql.Length && (char.IsDigit(sql[i]) || sql[i] == '.'))
                        i++;
                    if (i < sql.Length && (sql[i] == 'e' || sql[i] == 'E') && i + 1 < sql.Length && (char.IsDigit(sql[i + 1]) || sql[i + 1] == '-' || sql[i + 1] == '+'))
                    {
                        i += 2;
                        while (i < sql.Length && char.IsDigit(sql[i]))
                            i++;
                    }
                    token.Kind = TokenKind.Number;
                    token.Value = sql.Substring(start, i - start);
                }
                else if (c == '@')
                {
                    bool system = i + 1 < sql.Length && sql[i + 1] == '@';
                    i += system ? 2 : 1;
                    while (i < sql.Length && IsNameChar(sql[i]))
                        i++;
                    token.Kind = system ? TokenKind.SystemVariable : TokenKind.Variable;
                    token.Value = sql.Substring(start, i - start);
                }
                else if (IsNameStart(c))
                {
                    i++;
                    while (i < sql.Length && IsNameChar(sql[i]))
                        i++;
                    token.Kind = TokenKind.Word;
                    token.Value = sql.Substring(start, i - start);
                }
                else
                {
                    token.Kind = TokenKind.Symbol;
                    string two = i + 1 < sql.Length ? sql.Substring(i, 2) : null;
                    // Only these pairs form one symbol, so SQL Server's %=, &=, |= and ^= come out
                    // here as two symbols.
                    if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "!<" || two == "!>" ||
                        two == "+=" || two == "-=" || two == "*=" || two == "/=" || two == "::")
                        i += 2;
                    else
                        i++;
                    token.Value = sql.Substring(start, i - start);
                }

                token.Text = sql.Substring(start, i - start);
                tokens.Add(token);
            }
        }

        private static string ReadQuoted(string sql, ref int i, int prefix, char open, char close)
        {
            i += prefix + 1;
            var value = new StringBuilder();
            while (i < sql.Length)
            {
                if (sql[i] == close)
                {
                    if (i + 1 < sql.Length && sql[i + 1] == close)
                    {
                        value.Append(close);
                        i += 2;
                        continue;
                    }
                    i++;
                    return value.ToString();
                }
                value.Append(sql[i]);
                i++;
            }
            throw new SqlError(105, string.Format("Unclosed quotation mark after the character string '{0}'.", value));
        }

        /// <summary>
        /// '#' can't start a name here, so a temporary table such as #t lexes as the symbol '#' and
        /// then a word, while SQL Server allows '#' as a first character.
        /// </summary>
        private static bool IsNameStart(char c)
        {
            return char.IsLetter(c) || c == '_';
        }

        private static bool IsNameChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '#' || c == '$';
        }
    }

    /// <summary>
    /// An error as SQL Server reports it.
    /// </summary>
    sealed class SqlError : Exception
    {
        /// <summary>
        /// Callers that omit severity get 16, while SQL Server raises syntax errors such as 102 and
        /// 105 at level 15.
        /// </summary>
        public SqlError(int number, string message, byte severity = 16)
            : base(message)
        {
            Number = number;
            Severity = severity;
        }

        public int Number { get; private set; }

        public byte Severity { get; private set; }
    }
}
