/*
 * A small recursive-descent parser that evaluates one function-call expression such as
 * $StrCat('a','b') and returns its string result. NextToken scans FuncStringSrc from CurPos.
 * GetExpandString reads one token and either returns a quoted literal or sends a known function
 * keyword to its Do method. Each Do method checks punctuation with MatchToken and reads every
 * argument through GetExpandString, so an argument may be a quoted string or a nested call. The
 * only state is CurPos and CurToken: FuncStringSrc must be set before parsing, and after
 * GetExpandString returns, CurPos marks the end of the consumed text.
 */
using System;
using System.Collections.Generic;

namespace IDE.Src
{
    public class FuncPrameterExpandParser
    {
        public string FuncStringSrc
        {
            get;
            set;
        }

        public Project CurProject
        {
            get;
            set;
        }


        /// <summary>
        /// Index of the next character to scan. After a full parse it equals the number of
        /// characters the call took from the start of FuncStringSrc.
        /// </summary>
        public int CurPos
        {
            get;
            set;
        }

        private Token CurToken
        {
            get;
            set;
        }

        public FuncPrameterExpandParser()
        {
            CurToken = null;
            CurPos = 0;

        }

        public void Reset()
        {
            CurToken = null;
            CurPos = 0;
        }

        /// <summary>
        /// At or past the end of the source it returns a TK_None token without moving. Otherwise it
        /// skips whitespace and reads one of the following: a digit run, a letter-or-digit word, a
        /// quoted literal, or one punctuation character. A word gets a keyword type only when its
        /// text matches exactly, case included.
        /// </summary>
        public Token NextToken()
        {
            Token token = new Token();

            if (CurPos < FuncStringSrc.Length)
            {
                while (Char.IsWhiteSpace(FuncStringSrc[CurPos]))
                {
                    CurPos++;
                }
                //如果是数字
                if (Char.IsDigit(FuncStringSrc[CurPos]))
                {
                    int start_pos = CurPos;
                    while (Char.IsDigit(FuncStringSrc[CurPos]))
                    {
                        CurPos++;
                    }
                    token.Value = FuncStringSrc.Substring(start_pos, CurPos - start_pos);
                    token.Type = TokenType.TK_ValueToken;
                    return token;
                }
                //如果是字母滞后跟数字字母
                if (Char.IsLetter(FuncStringSrc[CurPos]))
                {
                    int start_pos = CurPos;
                    while (Char.IsLetterOrDigit(FuncStringSrc[CurPos]))
                    {
                        CurPos++;
                    }
                    token.Value = FuncStringSrc.Substring(start_pos, CurPos - start_pos);
                    token.Type = TokenType.TK_WordSToken;
                    switch (token.Value)
                    {
                        case "AddEndponitStrForeach":
                            token.Type = TokenType.TK_AddEndponitStrForeach;
                            break;
                        case "GetFiles":
                            token.Type = TokenType.TK_GetFiles;
                            break;
                        case "GetFolders":
                            token.Type = TokenType.TK_GetFolders;
                            break;
                        case "StrCat":
                            token.Type = TokenType.TK_StrCat;
                            break;
                        case "StrReplace":
                            token.Type = TokenType.TK_StrReplace;
                            break;
                        case "AddEndponitStr":
                            token.Type = TokenType.TK_AddEndponitStr;
                            break;
                    }
                    return token;
                }
                // Quoted literals have no escapes, so the text ends at the next single quote and
                // may contain commas, parentheses or ';'. Without a closing quote the scan runs
                // past the end and throws.
                if (FuncStringSrc[CurPos] == '\'')
                {
                    CurPos++;
                    int start_pos = CurPos;
                    while (FuncStringSrc[CurPos] != '\'')
                    {
                        CurPos++;
                    }
                    token.Value = FuncStringSrc.Substring(start_pos, CurPos - start_pos);
                    token.Type = TokenType.TK_StrDataKn;
                    CurPos++;
                    return token;
                }
                //符号
                switch (FuncStringSrc[CurPos])
                {
                    case ';':
                        token.Type = TokenType.TK_CommentKn;
                        token.Value = ";";
                        break;
                    case ',':
                        token.Type = TokenType.TK_DouSymTKn;
                        token.Value = ",";
                        break;
                    case '$':
                        token.Type = TokenType.TK_DoorlarsKn;
                        token.Value = "$";
                        break;
                    case '(':
                        token.Type = TokenType.TK_LParen;
                        token.Value = "(";
                        break;
                    case ')':
                        token.Type = TokenType.TK_RParen;
                        token.Value = ")";
                        break;
                    case ':':
                        token.Type = TokenType.TK_ColontKn;
                        token.Value = ":";
                        break;
                    case '=':
                        token.Type = TokenType.TK_AssignTKn;
                        token.Value = "=";
                        break;
                    case '"':
                        token.Type = TokenType.TK_DoubleMMKn;
                        token.Value = "\"";
                        break;
                    default:
                        break;
                }
                // Every single-character case, matched or not, advances by one, so an unknown
                // character is consumed as a TK_None token.
                CurPos++;
            }
            return token;
        }

        /// <summary>
        /// A '$' token is skipped by recursing, so "$StrCat(...)" and "StrCat(...)" parse alike.
        /// Any other token, such as a number, a plain word or stray punctuation, is consumed and
        /// yields "".
        /// </summary>
        public String GetExpandString()
        {
            string res = "";
            CurToken = NextToken();
            if (CurToken.Type == TokenType.TK_AddEndponitStrForeach)
            {
                res = DoAddEndponitStrForeach();
            }
            else if (CurToken.Type == TokenType.TK_GetFiles)
            {
                res = DoGetFiles();
            }
            else if (CurToken.Type == TokenType.TK_StrDataKn)
            {
                res = CurToken.Value;
            }
            else if (CurToken.Type == TokenType.TK_DoorlarsKn)
            {
                res = GetExpandString();
            }
            else if (CurToken.Type == TokenType.TK_GetFolders)
            {
                res = DoGetFolders();
            }
            else if (CurToken.Type == TokenType.TK_StrCat)
            {
                res = DoStrCat();
            }
            else if (CurToken.Type == TokenType.TK_StrReplace)
            {
                res = DoStrReplace();
            }
            else if (CurToken.Type == TokenType.TK_AddEndponitStr)
            {
                res = DoAddEndponitStr();
            }
            return res;
        }

        /// <summary>
        /// The arguments are (parent, para, endpoint) but the result is parent + endpoint + para,
        /// e.g. ('-I','src','=') gives "-I=src".
        /// </summary>
        private string DoAddEndponitStr()
        {
            string strRet = "";

            //(
            MatchToken(TokenType.TK_LParen);

            string strParent = GetExpandString();
            //,
            MatchToken(TokenType.TK_DouSymTKn);
            string strPara = GetExpandString();
            //,
            MatchToken(TokenType.TK_DouSymTKn);

            string strEndpoint = GetExpandString();
            //)
            MatchToken(TokenType.TK_RParen);
            strRet = strRet + strParent + strEndpoint + strPara;
            return strRet;
        }


        /// <summary>
        /// Takes (before, para, source, separator, endpoint) and splits the source on the first
        /// character of the separator. Each non-empty piece becomes before + piece + para +
        /// endpoint, e.g. ('-I','','a;;b',';',' ') gives "-Ia -Ib ". An empty separator throws
        /// IndexOutOfRangeException.
        /// </summary>
        private string DoAddEndponitStrForeach()
        {
            string strRet = "";

            //(
            MatchToken(TokenType.TK_LParen);

            string strBefore = GetExpandString();
            //,
            MatchToken(TokenType.TK_DouSymTKn);
            string strPara = GetExpandString();
            //,
            MatchToken(TokenType.TK_DouSymTKn);

            string strSrc = GetExpandString();
            //,
            MatchToken(TokenType.TK_DouSymTKn);
            string strSeparator = GetExpandString();
            //,
            MatchToken(TokenType.TK_DouSymTKn);

            string strEndpoint = GetExpandString();

            //)
            MatchToken(TokenType.TK_RParen);

            string[] strArray = strSrc.Split(strSeparator[0]);

            for (int i = 0; i < strArray.Length; i++)
            {
                if (strArray[i].Length > 0)
                    strRet = strRet + strBefore + strArray[i] + strPara + strEndpoint;
            }
            return strRet;
        }

        /// <summary>
        /// Joins the Path of each document that CurProject.GetFiles returns for the spec, with the
        /// connector after every path, the last included. With no project the arguments are still
        /// consumed and "" is returned.
        /// </summary>
        private string DoGetFiles()
        {
            string strRet = "";
            //(
            MatchToken(TokenType.TK_LParen);

            string strSpec = GetExpandString();
            //,
            MatchToken(TokenType.TK_DouSymTKn);

            string strConnector = GetExpandString();

            //)
            MatchToken(TokenType.TK_RParen);

            if (CurProject != null)
            {
                string strFile = "";
                List<IDEDocument> fileList = CurProject.GetFiles(strSpec, null, null);
                for (int j = 0; j < fileList.Count; j++)
                {
                    strFile = strFile + fileList[j].Path + strConnector;
                }
                strRet = strFile;
            }
            return strRet;
        }


        /// <summary>
        /// Applies the same joining rule to CurProject.GetDirectories, with the connector after
        /// every folder.
        /// </summary>
        private string DoGetFolders()
        {
            string strRet = "";
            //(
            MatchToken(TokenType.TK_LParen);

            string strConnector = GetExpandString();

            //)
            MatchToken(TokenType.TK_RParen);

            if (CurProject != null)
            {
                string strFolder = "";
                List<string> folderList = CurProject.GetDirectories(null, null);
                for(int i=0;i<folderList.Count;i++)
                {
                    strFolder =strFolder + folderList[i] + strConnector;
                    }

                strRet = strFolder;
            }

            return strRet;
        }


        /// <summary>
        /// Concatenates exactly two arguments; longer joins need nesting, e.g.
        /// StrCat('a',StrCat('b','c')).
        /// </summary>
        private string DoStrCat()
        {

            //(
            MatchToken(TokenType.TK_LParen);

            string strPara1 = GetExpandString();
            //,
            MatchToken(TokenType.TK_DouSymTKn);

            string strPara2 = GetExpandString();

            //)
            MatchToken(TokenType.TK_RParen);

            return strPara1 + strPara2;
        }


        /// <summary>
        /// The argument order is (old, new, text): occurrences of the first in the third are
        /// replaced by the second. An empty first argument makes String.Replace throw
        /// ArgumentException.
        /// </summary>
        private string DoStrReplace()
        {

            //(
            MatchToken(TokenType.TK_LParen);

            string strPara1 = GetExpandString();
            //,
            MatchToken(TokenType.TK_DouSymTKn);

            string strPara2 = GetExpandString();
            //,
            MatchToken(TokenType.TK_DouSymTKn);
            string strPara3 = GetExpandString();

            //)
            MatchToken(TokenType.TK_RParen);

            strPara3 = strPara3.Replace(strPara1, strPara2);

            return strPara3;
        }


        /// <summary>
        /// Consumes the next token and throws if its type differs, which aborts the whole
        /// expansion. The message shows the token's value, which is "None" at end of input or for
        /// an unknown character.
        /// </summary>
        private void MatchToken(TokenType tkType)
        {
            CurToken = NextToken();
            if (CurToken.Type != tkType)
            {
                throw new Exception(string.Format("非预期的命令参数:{0}", CurToken.Value));
            }
        }
    }
}
