/*
 * Holds one external command: a name, a program path, an option string and an IgnoreErr flag that
 * starts false. ToString puts all four on one newline-terminated line.
 */
namespace IDE.Src
{
    /// <summary>
    /// 编译或调试前后执行的一个外部命令
    /// </summary>
    public class IdeAction
    {
        public string Name { get; set; }
        public string CommandPath { get; set; }
        public string Option { get; set; }
        public bool IgnoreErr { get; set; }

        public IdeAction()
        {
            IgnoreErr = false;
        }

        public override string ToString()
        {
            return string.Format("Action:Name:{0} CommandPath:{1} Option:{2} IgnoreErr:{3}\n", Name, CommandPath, Option, IgnoreErr);
        }
    }
}
