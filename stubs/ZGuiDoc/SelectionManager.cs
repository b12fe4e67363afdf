// Stand-in for the ZGuiDoc editor library: the selection of a text area.
namespace ZGuiDoc
{
    public class SelectionManager
    {
        private EditorControl editor;

        public SelectionManager(EditorControl editor)
        {
            this.editor = editor;
        }

        /// <summary>
        /// 当前选中的文本
        /// </summary>
        public string SelectedText
        {
            get { return editor.SelectedText; }
        }
    }
}
