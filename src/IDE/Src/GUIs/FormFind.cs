/*
 * One Find/Replace window is reused: ShowFindDialog and ShowReplaceDialog switch the layout and
 * replaceMode. The buttons turn the current fields into a SearchParam and raise onFindWindowAction
 * with an action name, and the subscriber performs the search. Closing by the user only hides the
 * window, so the fields keep their values between uses. Nothing is raised while the find text is
 * empty or no handler is attached.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IDE.Src.GUIs
{
    /// <summary>
    /// 查找/替换窗口。按钮发出onFindWindowAction，由主窗口完成查找；关闭时只是隐藏
    /// </summary>
    public class FormFind : Form
    {
        #region 成员
        private const string LOOK_IN_DOCUMENT = "当前文档";
        private const string LOOK_IN_PROJECT = "当前项目";

        /// <summary>
        /// Decides the FindType and LookIn sent, and whether find next may become a project-wide
        /// search.
        /// </summary>
        private bool replaceMode = false;

        private Label labelFind;
        private TextBox textFind;
        private Label labelReplace;
        private TextBox textReplace;
        private CheckBox checkMatchCase;
        private CheckBox checkWholeWord;
        private GroupBox groupDirection;
        private RadioButton radioUp;
        private RadioButton radioDown;
        private Label labelLookIn;
        private ComboBox comboLookIn;
        private Button buttonFindNext;
        private Button buttonReplace;
        private Button buttonReplaceAll;
        private Button buttonClose;

        public event EventHandler<FindWindowActionEventArgs> onFindWindowAction;
        #endregion

        #region 构造函数
        public FormFind()
        {
            InitializeComponent();
            // A new window starts in the find layout.
            ShowFindDialog();
        }

        private void InitializeComponent()
        {
            this.labelFind = new Label();
            this.textFind = new TextBox();
            this.labelReplace = new Label();
            this.textReplace = new TextBox();
            this.checkMatchCase = new CheckBox();
            this.checkWholeWord = new CheckBox();
            this.groupDirection = new GroupBox();
            this.radioUp = new RadioButton();
            this.radioDown = new RadioButton();
            this.labelLookIn = new Label();
            this.comboLookIn = new ComboBox();
            this.buttonFindNext = new Button();
            this.buttonReplace = new Button();
            this.buttonReplaceAll = new Button();
            this.buttonClose = new Button();
            this.SuspendLayout();

            this.labelFind.AutoSize = true;
            this.labelFind.Location = new Point(12, 15);
            this.labelFind.Text = "查找内容:";

            this.textFind.Location = new Point(84, 12);
            this.textFind.Size = new Size(220, 21);

            this.labelReplace.AutoSize = true;
            this.labelReplace.Location = new Point(12, 42);
            this.labelReplace.Text = "替换为:";

            this.textReplace.Location = new Point(84, 39);
            this.textReplace.Size = new Size(220, 21);

            this.checkMatchCase.AutoSize = true;
            this.checkMatchCase.Text = "区分大小写";

            this.checkWholeWord.AutoSize = true;
            this.checkWholeWord.Text = "全字匹配";

            this.radioUp.Location = new Point(10, 18);
            this.radioUp.Size = new Size(52, 20);
            this.radioUp.Text = "向上";

            this.radioDown.Location = new Point(64, 18);
            this.radioDown.Size = new Size(52, 20);
            this.radioDown.Text = "向下";
            this.radioDown.Checked = true;

            this.groupDirection.Size = new Size(124, 46);
            this.groupDirection.Text = "方向";
            this.groupDirection.Controls.Add(this.radioUp);
            this.groupDirection.Controls.Add(this.radioDown);

            this.labelLookIn.AutoSize = true;
            this.labelLookIn.Text = "查找范围:";

            this.comboLookIn.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboLookIn.Size = new Size(120, 21);
            this.comboLookIn.Items.Add(LOOK_IN_DOCUMENT);
            this.comboLookIn.Items.Add(LOOK_IN_PROJECT);
            this.comboLookIn.SelectedIndex = 0;

            this.buttonFindNext.Location = new Point(316, 10);
            this.buttonFindNext.Size = new Size(90, 25);
            this.buttonFindNext.Text = "查找下一个";
            this.buttonFindNext.Click += new EventHandler(buttonFindNext_Click);

            this.buttonReplace.Location = new Point(316, 39);
            this.buttonReplace.Size = new Size(90, 25);
            this.buttonReplace.Text = "替换";
            this.buttonReplace.Click += new EventHandler(buttonReplace_Click);

            this.buttonReplaceAll.Location = new Point(316, 68);
            this.buttonReplaceAll.Size = new Size(90, 25);
            this.buttonReplaceAll.Text = "全部替换";
            this.buttonReplaceAll.Click += new EventHandler(buttonReplaceAll_Click);

            this.buttonClose.Size = new Size(90, 25);
            this.buttonClose.Text = "关闭";
            this.buttonClose.Click += new EventHandler(buttonClose_Click);

            this.Controls.Add(this.labelFind);
            this.Controls.Add(this.textFind);
            this.Controls.Add(this.labelReplace);
            this.Controls.Add(this.textReplace);
            this.Controls.Add(this.checkMatchCase);
            this.Controls.Add(this.checkWholeWord);
            this.Controls.Add(this.groupDirection);
            this.Controls.Add(this.labelLookIn);
            this.Controls.Add(this.comboLookIn);
            this.Controls.Add(this.buttonFindNext);
            this.Controls.Add(this.buttonReplace);
            this.Controls.Add(this.buttonReplaceAll);
            this.Controls.Add(this.buttonClose);
            this.AcceptButton = this.buttonFindNext;
            this.CancelButton = this.buttonClose;
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormClosing += new FormClosingEventHandler(FormFind_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region 公共函数
        public void ShowFindDialog()
        {
            SetLayout(false);
        }

        public void ShowReplaceDialog()
        {
            SetLayout(true);
        }

        public void SetFindDlgFindString(string s)
        {
            SetFindString(s);
        }

        public void SetReplaceDlgFindString(string s)
        {
            // Same as SetFindDlgFindString; the layout is switched separately by
            // ShowReplaceDialog.
            SetFindString(s);
        }
        #endregion

        #region 内部函数
        /// <summary>
        /// 查找：查找范围可选当前文档或当前项目；替换：只在当前文档中，多一行替换内容和两个替换按钮
        /// </summary>
        private void SetLayout(bool replace)
        {
            replaceMode = replace;
            this.Text = replace ? "替换" : "查找";
            labelReplace.Visible = replace;
            textReplace.Visible = replace;
            buttonReplace.Visible = replace;
            buttonReplaceAll.Visible = replace;
            labelLookIn.Visible = !replace;
            comboLookIn.Visible = !replace;

            // Options start below the find row, or below the replace row in replace mode. In find
            // mode, checkMatchCase sits at y 43 and comboLookIn at y 95.
            int top = replace ? 70 : 43;
            checkMatchCase.Location = new Point(12, top);
            checkWholeWord.Location = new Point(12, top + 24);
            groupDirection.Location = new Point(180, top - 4);
            labelLookIn.Location = new Point(12, top + 55);
            comboLookIn.Location = new Point(84, top + 52);
            // In find mode the hidden replace buttons free the second row, so close moves up to
            // it.
            buttonClose.Location = new Point(316, replace ? 97 : 39);
            this.ClientSize = new Size(418, 130);
        }

        /// <summary>
        /// 用编辑器中选中的单行文字作为查找内容
        /// </summary>
        private void SetFindString(string s)
        {
            // Empty or multi-line text keeps the previous search text, which is still selected and
            // focused for typing.
            if (!string.IsNullOrEmpty(s) && s.IndexOf('\n') < 0)
            {
                textFind.Text = s;
            }
            textFind.SelectAll();
            textFind.Focus();
        }

        private SearchParam GetSearchParam()
        {
            SearchParam param = new SearchParam();
            param.FindWhatString = textFind.Text;
            param.ReplaceString = textReplace.Text;
            param.MatchCase = checkMatchCase.Checked;
            param.MatchWholeWord = checkWholeWord.Checked;
            param.SearchUp = radioUp.Checked;
            param.FindType = replaceMode ? "Replace" : "Find";
            // Replace always works on the current document, whatever the hidden combo box shows.
            param.LookIn = replaceMode ? LOOK_IN_DOCUMENT : comboLookIn.Text;
            return param;
        }

        private void RaiseAction(string action)
        {
            // An empty search text is ignored without any message.
            if (textFind.Text == "")
            {
                return;
            }
            if (onFindWindowAction != null)
            {
                onFindWindowAction(this, new FindWindowActionEventArgs(action, GetSearchParam()));
            }
        }
        #endregion

        #region 事件
        private void buttonFindNext_Click(object sender, EventArgs e)
        {
            // "Current project" scope, only possible in find mode, sends FindInFiles instead of
            // FindNext.
            if (!replaceMode && comboLookIn.Text == LOOK_IN_PROJECT)
            {
                RaiseAction("FindInFiles");
            }
            else
            {
                RaiseAction("FindNext");
            }
        }

        private void buttonReplace_Click(object sender, EventArgs e)
        {
            RaiseAction("ReplaceNext");
        }

        private void buttonReplaceAll_Click(object sender, EventArgs e)
        {
            RaiseAction("ReplaceAll");
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// 用户关闭时只隐藏，下次还用这个窗口
        /// </summary>
        private void FormFind_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a user close is turned into Hide; other close reasons, such as the owner or
            // application closing, still close the form.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
        #endregion
    }
}
