// Stand-in for the ZGuiDoc editor library: the text area of an EditorControl (Editor.ActiveTextAreaControl).
namespace ZGuiDoc
{
    public class TextAreaControl
    {
        public TextArea TextArea { get; private set; }

        public TextAreaControl(EditorControl editor)
        {
            TextArea = new TextArea(editor);
        }
    }
}
