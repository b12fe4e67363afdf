namespace IDE.Src
{
    /// <summary>
    /// 编译输出模式,数值与ProjectOutputType一致(CCS = 0, LIB = 1)
    /// </summary>
    public enum CompilerMode
    {
        Mode_ccs_Compiler = 0,
        Mode_lib_Compiler = 1
    }
}
