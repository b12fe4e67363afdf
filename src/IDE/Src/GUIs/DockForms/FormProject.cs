/*
 * Shows every open project as a tree of folders and files, rebuilt from scratch whenever the
 * project manager raises its event. Each node's Tag gives its kind: a Project at the root, a
 * ProjectFolder for folders, and the file path string for files. Context menus, double-click and
 * the remove handlers all branch on that Tag type. A rebuild remembers which nodes the user
 * collapsed, keyed by project or folder path, and expands everything else. Most menu actions go to
 * the main form. Removals go through the project manager and then rebuild the tree, while opening
 * a file raises OnFileOperation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace IDE.Src.GUIs.DockForms
{
    /// <summary>
    /// 项目窗口：已打开的项目 -> 文件夹 -> 文件
    /// </summary>
    public class FormProject : Form
    {
        #region 成员
        private FormMain _mainForm;
        private TreeView treeViewProject;
        private ContextMenuStrip contextMenuProject;
        private ContextMenuStrip contextMenuFolder;
        private ContextMenuStrip contextMenuFile;
        private ToolStripMenuItem menuSetActive;
        private ToolStripMenuItem menuAddFile;
        private ToolStripMenuItem menuAddFolder;
        private ToolStripMenuItem menuCloseProject;
        private ToolStripMenuItem menuProjectProperties;
        private ToolStripMenuItem menuRemoveFolder;
        private ToolStripMenuItem menuOpenFile;
        private ToolStripMenuItem menuRemoveFile;
        /// <summary>
        /// Bold version of the tree font that marks the current project; it is created once, in the
        /// constructor.
        /// </summary>
        private Font _boldFont;
        #endregion

        /// <summary>
        /// 文件操作（双击文件时ActionType为OPEN，Files为该文件）
        /// </summary>
        public event EventHandler<IDEFileActionEventArgs> OnFileOperation;

        #region 构造函数
        public FormProject(FormMain f, string title)
        {
            _mainForm = f;
            InitializeComponent();
            this.Text = title;
            // Needs the tree from InitializeComponent, so it must come after it.
            _boldFont = new Font(treeViewProject.Font, FontStyle.Bold);
            // Subscribed last, once the tree and the font exist, because the handler rebuilds the
            // tree.
            _mainForm.PrjManager.OnProjectManagerEvent += new EventHandler<IDEFileActionEventArgs>(PrjManager_OnProjectManagerEvent);
        }

        private void InitializeComponent()
        {
            this.treeViewProject = new TreeView();
            this.contextMenuProject = new ContextMenuStrip();
            this.contextMenuFolder = new ContextMenuStrip();
            this.contextMenuFile = new ContextMenuStrip();
            this.menuSetActive = new ToolStripMenuItem();
            this.menuAddFile = new ToolStripMenuItem();
            this.menuAddFolder = new ToolStripMenuItem();
            this.menuCloseProject = new ToolStripMenuItem();
            this.menuProjectProperties = new ToolStripMenuItem();
            this.menuRemoveFolder = new ToolStripMenuItem();
            this.menuOpenFile = new ToolStripMenuItem();
            this.menuRemoveFile = new ToolStripMenuItem();
            this.SuspendLayout();

            // 项目右键菜单
            this.menuSetActive.Text = "设为活动项目";
            this.menuSetActive.Click += new EventHandler(menuSetActive_Click);
            this.menuAddFile.Text = "添加文件...";
            this.menuAddFile.Click += new EventHandler(menuAddFile_Click);
            this.menuAddFolder.Text = "添加文件夹...";
            this.menuAddFolder.Click += new EventHandler(menuAddFolder_Click);
            this.menuCloseProject.Text = "关闭项目";
            this.menuCloseProject.Click += new EventHandler(menuCloseProject_Click);
            this.menuProjectProperties.Text = "属性";
            this.menuProjectProperties.Click += new EventHandler(menuProjectProperties_Click);
            this.contextMenuProject.Items.AddRange(new ToolStripItem[] {
                this.menuSetActive,
                new ToolStripSeparator(),
                this.menuAddFile,
                this.menuAddFolder,
                new ToolStripSeparator(),
                this.menuCloseProject,
                new ToolStripSeparator(),
                this.menuProjectProperties});

            // 文件夹右键菜单
            this.menuRemoveFolder.Text = "移除文件夹";
            this.menuRemoveFolder.Click += new EventHandler(menuRemoveFolder_Click);
            this.contextMenuFolder.Items.Add(this.menuRemoveFolder);

            // 文件右键菜单
            this.menuOpenFile.Text = "打开";
            this.menuOpenFile.Click += new EventHandler(menuOpenFile_Click);
            this.menuRemoveFile.Text = "从项目中移除";
            this.menuRemoveFile.Click += new EventHandler(menuRemoveFile_Click);
            this.contextMenuFile.Items.Add(this.menuOpenFile);
            this.contextMenuFile.Items.Add(this.menuRemoveFile);

            this.treeViewProject.Dock = DockStyle.Fill;
            this.treeViewProject.HideSelection = false;
            this.treeViewProject.NodeMouseClick += new TreeNodeMouseClickEventHandler(treeViewProject_NodeMouseClick);
            this.treeViewProject.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(treeViewProject_NodeMouseDoubleClick);

            this.ClientSize = new Size(300, 400);
            this.Controls.Add(this.treeViewProject);
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 项目的芯片改变后更新项目节点的文字
        /// </summary>
        public void OnChipNameChanged(Project p)
        {
            TreeNode node = FindProjectNode(p);
            if (node != null)
            {
                // Only the matching root node's text changes; nothing is rebuilt, and a project
                // not in the tree is ignored.
                node.Text = GetProjectNodeText(p);
            }
        }
        #endregion

        #region 树的生成
        /// <summary>
        /// 按项目管理器中的项目重新生成整棵树，保留用户折叠的节点
        /// </summary>
        private void RebuildTree()
        {
            ProjectManager manager = _mainForm.PrjManager;
            // Collected before Clear, because clearing the nodes loses their expand state.
            HashSet<string> collapsed = new HashSet<string>();
            CollectCollapsed(treeViewProject.Nodes, collapsed);

            // BeginUpdate and EndUpdate keep the tree from redrawing while every node is replaced.
            treeViewProject.BeginUpdate();
            treeViewProject.Nodes.Clear();
            for (int i = 0; i < manager.ProjectList.Count; i++)
            {
                Project prj = manager.ProjectList[i];
                TreeNode prjNode = new TreeNode(GetProjectNodeText(prj));
                prjNode.Tag = prj;
                if (prj == manager.CurProject)
                {
                    // Only the current project is bold; the others keep the default font.
                    prjNode.NodeFont = _boldFont;
                }
                // Sub-folders are added before files, so folders are listed first under every
                // node.
                AddFolderNodes(prjNode, prj.RootFolder);
                treeViewProject.Nodes.Add(prjNode);
            }
            // New nodes start collapsed, so expanding all but the remembered ones leaves newly
            // added projects and folders open.
            ExpandNodes(treeViewProject.Nodes, collapsed);
            treeViewProject.EndUpdate();
        }

        private void AddFolderNodes(TreeNode parent, ProjectFolder folder)
        {
            if (folder == null)
            {
                return;
            }
            for (int i = 0; i < folder.SubFolderList.Count; i++)
            {
                ProjectFolder sub = folder.SubFolderList[i];
                TreeNode folderNode = new TreeNode(GetShortName(sub.FolderPath));
                folderNode.Tag = sub;
                AddFolderNodes(folderNode, sub);
                parent.Nodes.Add(folderNode);
            }
            for (int i = 0; i < folder.FileList.Count; i++)
            {
                TreeNode fileNode = new TreeNode(GetShortName(folder.FileList[i]));
                fileNode.Tag = folder.FileList[i];
                fileNode.ToolTipText = folder.FileList[i];
                parent.Nodes.Add(fileNode);
            }
        }

        private void CollectCollapsed(TreeNodeCollection nodes, HashSet<string> collapsed)
        {
            foreach (TreeNode node in nodes)
            {
                // Leaf nodes are skipped because their expand state means nothing.
                if (node.Nodes.Count > 0 && !node.IsExpanded)
                {
                    collapsed.Add(GetNodeKey(node));
                }
                // Recurses under collapsed nodes as well, so a collapsed folder inside a collapsed
                // project is also remembered.
                CollectCollapsed(node.Nodes, collapsed);
            }
        }

        private void ExpandNodes(TreeNodeCollection nodes, HashSet<string> collapsed)
        {
            foreach (TreeNode node in nodes)
            {
                // Mirror of CollectCollapsed: any node with children whose key was not recorded is
                // expanded.
                if (node.Nodes.Count > 0 && !collapsed.Contains(GetNodeKey(node)))
                {
                    node.Expand();
                }
                ExpandNodes(node.Nodes, collapsed);
            }
        }

        /// <summary>
        /// Keys are built from paths rather than node objects, so the state survives a rebuild that
        /// creates new nodes. The prefixes keep a project and a folder with the same path apart,
        /// and other nodes fall back to FullPath, the chain of displayed texts.
        /// </summary>
        private static string GetNodeKey(TreeNode node)
        {
            Project prj = node.Tag as Project;
            if (prj != null)
            {
                return "P:" + prj.ProjectPath;
            }
            ProjectFolder folder = node.Tag as ProjectFolder;
            if (folder != null)
            {
                return "F:" + folder.FolderPath;
            }
            return "N:" + node.FullPath;
        }

        private static string GetProjectNodeText(Project p)
        {
            // A project file named demo.prj on a chip named X is shown as "demo [X]", or just
            // "demo" when no chip is set.
            string name = Path.GetFileNameWithoutExtension(GetShortName(p.ProjectPath));
            if (p.CurChip != null)
            {
                return string.Format("{0} [{1}]", name, p.CurChip.Name);
            }
            return name;
        }

        /// <summary>
        /// 路径最后一段（项目文件中的路径可能用\分隔）
        /// </summary>
        private static string GetShortName(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return "";
            }
            // Trailing separators are trimmed so that "src\lib\" gives "lib". With no separator,
            // LastIndexOfAny returns -1 and the whole string is kept.
            string p = path.TrimEnd('\\', '/');
            return p.Substring(p.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
        }

        private TreeNode FindProjectNode(Project p)
        {
            foreach (TreeNode node in treeViewProject.Nodes)
            {
                // Matches by reference against the Tag set in RebuildTree.
                if (node.Tag == p)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// 节点所属的项目
        /// </summary>
        private static Project GetNodeProject(TreeNode node)
        {
            // Climbs to the root, whose Tag is the project; a null node gives null.
            while (node != null && node.Parent != null)
            {
                node = node.Parent;
            }
            return node == null ? null : node.Tag as Project;
        }

        /// <summary>
        /// 文件节点所在的项目文件夹
        /// </summary>
        private static ProjectFolder GetFileFolder(TreeNode fileNode, Project prj)
        {
            // A file directly under a project has the project node as its parent, whose Tag is not
            // a folder, so the root folder is used.
            ProjectFolder folder = fileNode.Parent == null ? null : fileNode.Parent.Tag as ProjectFolder;
            return folder ?? prj.RootFolder;
        }
        #endregion

        #region 事件处理
        private void PrjManager_OnProjectManagerEvent(object sender, IDEFileActionEventArgs e)
        {
            RebuildTree();
        }

        private void treeViewProject_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            // Selecting the node first makes SelectedProject and the menu handlers act on the node
            // that was right-clicked.
            treeViewProject.SelectedNode = e.Node;
            ContextMenuStrip menu;
            if (e.Node.Tag is Project)
            {
                menu = contextMenuProject;
            }
            else if (e.Node.Tag is ProjectFolder)
            {
                menu = contextMenuFolder;
            }
            else
            {
                // Any Tag that is neither a project nor a folder, including file path strings,
                // gets the file menu.
                menu = contextMenuFile;
            }
            // e.Location is in tree coordinates, which is why the tree is passed as the owner.
            menu.Show(treeViewProject, e.Location);
        }

        private void treeViewProject_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A string Tag marks a file node; double-clicking a project or folder only expands or
            // collapses it.
            if (e.Button == MouseButtons.Left && e.Node.Tag is string)
            {
                OpenFile(e.Node);
            }
        }

        /// <summary>
        /// 请求主窗口打开文件节点对应的文件
        /// </summary>
        private void OpenFile(TreeNode fileNode)
        {
            Project prj = GetNodeProject(fileNode);
            IDEFileActionEventArgs e = new IDEFileActionEventArgs();
            // Describes a completed, successful open of exactly one file, the node's path.
            e.ActionType = IDEFileActionType.OPEN;
            e.ActionCycle = IDEActionCycle.AFTER;
            e.Success = true;
            e.Project = prj;
            // Both the project and its path are null when the node's root is not tagged with a
            // project.
            e.ProjectPath = prj == null ? null : prj.ProjectPath;
            e.Files = new List<string>() { (string)fileNode.Tag };
            if (OnFileOperation != null)
            {
                OnFileOperation(this, e);
            }
        }

        private Project SelectedProject
        {
            get
            {
                TreeNode node = treeViewProject.SelectedNode;
                return node == null ? null : GetNodeProject(node);
            }
        }

        private void menuSetActive_Click(object sender, EventArgs e)
        {
            Project prj = SelectedProject;
            if (prj != null)
            {
                _mainForm.PrjManager.SetCurProject(prj);
            }
        }

        private void menuAddFile_Click(object sender, EventArgs e)
        {
            Project prj = SelectedProject;
            if (prj == null)
            {
                return;
            }
            //文件总是添加到当前项目
            if (prj != _mainForm.PrjManager.CurProject)
            {
                // DoAddFile takes no project, so the selected project is made current first.
                _mainForm.PrjManager.SetCurProject(prj);
            }
            _mainForm.DoAddFile();
        }

        private void menuAddFolder_Click(object sender, EventArgs e)
        {
            // The project is passed directly, so unlike adding files the current project does not
            // change; it may be null when nothing is selected.
            _mainForm.DoAddFolder(SelectedProject);
        }

        private void menuCloseProject_Click(object sender, EventArgs e)
        {
            Project prj = SelectedProject;
            if (prj != null)
            {
                _mainForm.DoCloseProject(prj);
            }
        }

        private void menuProjectProperties_Click(object sender, EventArgs e)
        {
            Project prj = SelectedProject;
            if (prj != null)
            {
                _mainForm.DoProjectProperties(prj);
            }
        }

        private void menuRemoveFolder_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode node = treeViewProject.SelectedNode;
                Project prj = SelectedProject;
                // On a project or file node the Tag is not a ProjectFolder, so nothing is removed.
                ProjectFolder folder = node == null ? null : node.Tag as ProjectFolder;
                if (prj == null || folder == null)
                {
                    return;
                }
                // The folder is handed over through the project's file manager for that folder.
                _mainForm.PrjManager.RemoveFolder(prj, prj.GetFileManager(folder));
                prj.Changed(true);
                // The tree is rebuilt right after removal; if an exception is thrown, it is not
                // rebuilt.
                RebuildTree();
            }
            catch (Exception ex)
            {
                // Failures go to the IDE error output with the stack trace, and the message is
                // shown in a box.
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void menuOpenFile_Click(object sender, EventArgs e)
        {
            TreeNode node = treeViewProject.SelectedNode;
            if (node != null && node.Tag is string)
            {
                OpenFile(node);
            }
        }

        private void menuRemoveFile_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode node = treeViewProject.SelectedNode;
                Project prj = SelectedProject;
                if (prj == null || node == null || !(node.Tag is string))
                {
                    return;
                }
                // The file is removed from its parent folder, or from the root folder for
                // top-level files. The project is marked changed only when RemoveFile reports
                // success, but the tree is rebuilt either way.
                if (_mainForm.PrjManager.RemoveFile(prj, (string)node.Tag, prj.GetFileManager(GetFileFolder(node, prj))))
                {
                    prj.Changed(true);
                }
                RebuildTree();
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        #endregion
    }
}
