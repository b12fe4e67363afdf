/*
 * Keeps the list of open FormDocument windows for the main form. It creates a form for a new
 * document, or reuses the form already showing a file. FindDocumentForm matches paths regardless
 * of case or separator style, and ShowDocument relies on it so that each file opens once.
 * OnDocumentFormOpened fires after a form is added, and OnAllDocumentFormClosed fires when a
 * removal leaves the list empty. GoForward and GoBackward move EditRollback.CurRollbackPoint
 * through RollBackList and show the file at the new point.
 */
using System;
using System.Collections.Generic;
using ZGuiDoc;

using System.Windows.Forms;

namespace IDE
{
    public class DocumentFormManager
    {
        /// <summary>
        /// Counts every new document for its title and is never reset, so numbers of closed
        /// documents are not reused: the first two titles are "Text - 0" and "Text - 1".
        /// </summary>
        private int newIndex = 0;

        public FormMain MainWindow;
        private List<FormDocument> documentFormList = new List<FormDocument>();
        /// <summary>
        /// Ordered navigation points that GoForward and GoBackward step through.
        /// </summary>
        public List<EditRollback> RollBackList { get; private set; }
        /// <summary>
        /// 已打开的文档窗体 (只读)
        /// </summary>
        public IList<FormDocument> DocumentForms { get { return documentFormList.AsReadOnly(); } }

        public event EventHandler OnAllDocumentFormClosed;
        public event EventHandler OnDocumentFormOpened;

        public DocumentFormManager(FormMain frm)
        {
            MainWindow = frm;
            RollBackList = new List<EditRollback>();
        }

        /// <summary>
        /// A call with no arguments binds to this overload rather than to the one with optional
        /// parameters, so this overload forwards explicit values.
        /// </summary>
        public FormDocument NewDocument()
        {
            return NewDocument(true, true);
        }
        /// <summary>
        /// 创建新文件
        /// </summary>
        /// <returns></returns>
        public FormDocument NewDocument(bool showIconBar=true, bool showLineNum = true)
        {
            // The form is listed before OnNewDocument runs and before the event fires, so handlers
            // already see it in DocumentForms.
            FormDocument documentForm = new FormDocument();
            documentForm.FormManager = this;
            documentForm.Editor.IsIconBarVisible = showIconBar;
            documentForm.Editor.ShowLineNumbers = showLineNum;
            documentFormList.Add(documentForm);
            documentForm.Text = String.Format("Text - {0}", newIndex++);
            documentForm.OnNewDocument();
            if(OnDocumentFormOpened != null)
            {
                OnDocumentFormOpened(this, new EventArgs());
            }
            return documentForm;
        }

        /// <summary>
        /// 加载保存过的文档
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public FormDocument ShowDocument(string filePath)
        {
            // ShowDocument(path) binds here rather than to the overload with optional parameters.
            return ShowDocument(filePath, true, true);
        }
        public FormDocument ShowDocument(string filePath, bool showIconBar = true, bool showLineNum = true)
        {
            // An already open form is reused and only brought to the front, so the icon bar and
            // line number options then have no effect.
            FormDocument documentForm = FindDocumentForm(filePath);
            if (documentForm == null)
            {
                documentForm = new FormDocument();
                documentForm.FormManager = this;
                documentForm.Editor.IsIconBarVisible = showIconBar;
                documentForm.Editor.ShowLineNumbers = showLineNum;
                // Loading runs before the form is listed, so an exception from LoadAndShowFile
                // leaves the list unchanged.
                documentForm.LoadAndShowFile(filePath);
                documentFormList.Add(documentForm);
                if (OnDocumentFormOpened != null)
                {
                    OnDocumentFormOpened(this, new EventArgs());
                }
            }
            documentForm.BringToFront();
            return documentForm;
        }

        /// <summary>
        /// 查找文件是否已经打开
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public FormDocument FindDocumentForm(string filePath)
        {
            if (filePath == null)
            {
                return null;
            }
            // Both paths have backslashes turned into slashes and are lowercased, so
            // "C:\Proj\Main.c" matches "c:/proj/main.c".
            for (int i = 0; i < documentFormList.Count; i++)
            {
                // Assumes every listed form has a non-null FilePath, including forms created by
                // NewDocument.
                // Linux下项目文件中的路径由"\\"拼接, 与'/'混用: 分隔符统一后比较
                if (documentFormList[i].FilePath.Replace('\\', '/').ToLower() == filePath.Replace('\\', '/').ToLower())
                {
                    return documentFormList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 移除文件
        /// </summary>
        /// <param name="filePath"></param>
        public void RemoveDocumentForm(string filePath)
        {
            // An unknown path gives null, which the other overload ignores.
            RemoveDocumentForm(FindDocumentForm(filePath));
        }

        public void RemoveDocumentForm(FormDocument docFrm)
        {
            if(docFrm != null)
            {
                documentFormList.Remove(docFrm);
                // The event fires whenever the list is empty after a non-null removal, even if
                // that form was not in the list.
                if (documentFormList.Count == 0)
                {
                    if (OnAllDocumentFormClosed != null)
                    {
                        OnAllDocumentFormClosed(this, new EventArgs());
                    }
                }
            }
            
        }

        /// <summary>
        /// 检查文件
        /// </summary>
        public void CheckReload()
        {
            for (int i = 0; i < documentFormList.Count; i++)
            {
                documentFormList[i].Reload();
            }
        }

        /// <summary>
        /// 关闭所有
        /// </summary>
        public void CloseAllForm()
        {
            // Counts down so that a form removing itself from the list while closing does not
            // shift the forms not yet visited.
            for (int i = documentFormList.Count - 1; i >= 0; i--)
            {
                documentFormList[i].Close();
            }
        }

        /// <summary>
        /// 跳转到下一个
        /// </summary>
        public void GoForward()
        {
            if(EditRollback.CurRollbackPoint == null)
            {
                return;
            }
            // The current point is found by reference; when it is the last entry or is not in the
            // list, nothing changes.
            for(int i=0;i<RollBackList.Count;i++)
            {
                if(EditRollback.CurRollbackPoint == RollBackList[i])
                {
                    int inext = i + 1;
                    if(inext < RollBackList.Count)
                    {
                        EditRollback.CurRollbackPoint = RollBackList[inext];
                        // Opens or reuses the form for that file and jumps to the recorded line
                        // and column.
                        this.ShowDocument(RollBackList[inext].FilePath).JumpTo(RollBackList[inext].Line, RollBackList[inext].Column);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 跳转到前一个
        /// </summary>
        public void GoBackward()
        {
            if (EditRollback.CurRollbackPoint == null)
            {
                return;
            }
            // Works like GoForward in reverse: at the first entry, or when the point is not in the
            // list, nothing changes.
            for (int i = 0; i < RollBackList.Count; i++)
            {
                if (EditRollback.CurRollbackPoint == RollBackList[i])
                {
                    int iprev = i - 1;
                    if (iprev >= 0)
                    {
                        EditRollback.CurRollbackPoint = RollBackList[iprev];
                        this.ShowDocument(RollBackList[iprev].FilePath).JumpTo(RollBackList[iprev].Line, RollBackList[iprev].Column);
                        break;
                    }
                }
            }
        }
    }
}
