// Stand-in for the ZGuiDoc editor library: the kinds of marks a line of the editor can carry.
namespace ZGuiDoc
{
    public enum LineMark
    {
        Breakpoint,     //断点
        PC,             //当前执行行
        Error,          //编译错误
        Warning         //编译警告
    }
}
