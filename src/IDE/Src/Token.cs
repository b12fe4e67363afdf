/*
 * Type and text of one lexer token. Both default to TK_None and "None", which is what NextToken
 * returns when nothing matches.
 */
using System;

namespace IDE.Src
{
    public class Token
    {
        public TokenType Type
        {
            get;
            set;
        }

        public string Value
        {
            get;
            set;
        }

        public Token()
        {
            Type = TokenType.TK_None;
            Value = "None";
        }
    }
}
