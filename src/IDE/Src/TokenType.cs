/*
 * Lists token kinds. Each punctuation kind notes the character it stands for beside it. TK_None is
 * 0, so it is the value of a TokenType field that was never set.
 */
namespace IDE.Src
{
    /// <summary>
    /// 命令参数展开时的词法单元类型
    /// </summary>
    public enum TokenType
    {
        TK_None,
        TK_ValueToken,              //数字
        TK_WordSToken,              //单词
        TK_StrDataKn,               //'字符串'
        TK_AddEndponitStrForeach,
        TK_AddEndponitStr,
        TK_GetFiles,
        TK_GetFolders,
        TK_StrCat,
        TK_StrReplace,
        TK_CommentKn,               // ;
        TK_DouSymTKn,               // ,
        TK_DoorlarsKn,              // $
        TK_LParen,                  // (
        TK_RParen,                  // )
        TK_ColontKn,                // :
        TK_AssignTKn,               // =
        TK_DoubleMMKn               // "
    }
}
