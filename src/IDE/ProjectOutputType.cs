namespace IDE
{
    /// <summary>
    /// 项目的输出类型
    /// The values must stay equal to IDE.Src.CompilerMode: ExpandableParameter compares
    /// (int)PrjOutputType with (int)CompilerMode.Mode_lib_Compiler (1).
    /// </summary>
    public enum ProjectOutputType
    {
        CCS = 0,    //CCS可执行文件
        LIB = 1     //库文件
    }
}
