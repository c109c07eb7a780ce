/*
 * Finds every conditional opening that starts with startToken and ends at the next ']'. Each one
 * is recorded with its whole text, the given endToken, and any operator and compared value inside
 * it; endToken itself is never searched for. An opening with no closing ']' ends the scan and
 * keeps those already found.
 */
using System;
using System.Collections.Generic;
using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews.Tokens
{
    /// <summary>The conditional blocks of a template: startToken + field [operator value] + "]" ... endToken.</summary>
    public class TokenExpressions
    {
        /// <summary>
        /// "!=" is tried before "=" so "Type!=News" yields operator "!=" rather than "=" with the
        /// "!" left behind.
        /// </summary>
        private static readonly string[] Operators = { "!=", "=" };

        public TokenExpressions(string html, string startToken, string endToken)
        {
            ExpressionTokenList = new List<ExpressionInfo>();
            int start = html.IndexOf(startToken, StringComparison.Ordinal);
            while (start != -1)
            {
                int end = html.IndexOf(']', start + startToken.Length);
                if (end == -1)
                {
                    break;
                }
                string token = html.Substring(start, end + 1 - start);
                // For startToken "[IF:" and "[IF:Type=News]", the token is the whole text and the
                // expression is "Type=News", giving operator "=" and value "News"; without an
                // operator, both stay empty.
                string expression = token.Substring(startToken.Length, token.Length - startToken.Length - 1);
                ExpressionInfo info = new ExpressionInfo { Token = token, EndToken = endToken, Operator = string.Empty, Value = string.Empty };
                foreach (string op in Operators)
                {
                    int position = expression.IndexOf(op, StringComparison.Ordinal);
                    if (position != -1)
                    {
                        info.Operator = op;
                        info.Value = expression.Substring(position + op.Length);
                        break;
                    }
                }
                ExpressionTokenList.Add(info);
                start = html.IndexOf(startToken, end, StringComparison.Ordinal);
            }
        }

        public List<ExpressionInfo> ExpressionTokenList { get; private set; }
    }
}
