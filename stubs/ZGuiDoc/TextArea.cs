// Stand-in for the ZGuiDoc editor library: the text area inside a TextAreaControl.
namespace ZGuiDoc
{
    public class TextArea
    {
        public SelectionManager SelectionManager { get; private set; }

        public TextArea(EditorControl editor)
        {
            SelectionManager = new SelectionManager(editor);
        }
    }
}
