// Stand-in for the RedirectDll library: one command line of an RtRedirector's list.
namespace RedirectDll
{
    public class Command
    {
        /// <summary>
        /// 要运行的程序路径
        /// </summary>
        public string Cmd { get; set; }

        /// <summary>
        /// 命令行参数
        /// </summary>
        public string Arguments { get; set; }

        /// <summary>
        /// 为true时该命令失败也继续执行后面的命令，且不算整体失败
        /// </summary>
        public bool IgnoreErr { get; set; }
    }
}
