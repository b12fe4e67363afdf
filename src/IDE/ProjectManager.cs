/*
 * Keeps the list of open projects and the current one, and reports every change through
 * OnProjectManagerEvent with an IDEFileActionEventArgs whose ActionCycle is AFTER. Opening runs
 * OpenProject, then AddProject, then SetCurProject, so one open raises OPEN, ADD_PROJECT and then
 * ACTIVE_PROJECT_CHANGED in that order. Projects are matched by path after ToLower on both sides,
 * and a path may be open only once. File operations delegate to Project and raise an event only
 * when the project reports a change, except RemoveFolder, which raises one whenever the project is
 * non-null.
 */
using System;
using System.Collections.Generic;
using IDE.Src;

namespace IDE
{
    /// <summary>
    /// 项目管理器
    /// </summary>
    public class ProjectManager
    {
        /// <summary>
        /// 当前项目
        /// </summary>
        public Project CurProject { get; private set; }

        /// <summary>
        /// 当前已打开的项目清单
        /// </summary>
        public List<Project> ProjectList { get; private set; }

        /// <summary>
        /// 项目管理事件
        /// </summary>
        public event EventHandler<IDEFileActionEventArgs> OnProjectManagerEvent;

        public ProjectManager()
        {
            // CurProject stays null until a project is added.
            this.ProjectList = new List<Project>();
        }

        /// <summary>
        /// 打开项目
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public Project OpenProject(string path) 
        {
            // Project.Open runs before any duplicate check, and the OPEN event fires before
            // AddProject; if the path is already open, AddProject throws after listeners have
            // already seen OPEN, and the project is not added to the list.
            Project p = new Project();
            p.Open(path);
            p.OwnerManager = this;
            IDEFileActionEventArgs e = new IDEFileActionEventArgs();
            e.ActionType = IDEFileActionType.OPEN;
            e.Success = true;
            e.Project = p;
            e.ProjectPath = path;
            e.ActionCycle = IDEActionCycle.AFTER;
            if (this.OnProjectManagerEvent != null)
                this.OnProjectManagerEvent(this, e);
            this.AddProject(p);
            return p;
        }

        /// <summary>
        /// 查找项目
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public Project FindProject(string path)
        {
            // Linear scan of lower-cased paths, so C:\A.prj and c:\a.prj match; returns the first
            // hit, or null.
            for (int i = 0; i < this.ProjectList.Count; i++)
            {
                if (this.ProjectList[i].ProjectPath.ToLower() == path.ToLower())
                {
                    return this.ProjectList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 添加已打开的项目
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public bool AddProject(Project project) 
        {
            // A duplicate path throws instead of returning false, so whenever this method returns,
            // the result is true. After ADD_PROJECT the new project is made current through its
            // path.
            if (this.FindProject(project.ProjectPath) != null)
                throw new Exception(string.Format("项目[{0}]已经被打开",project.ProjectPath));
            project.OwnerManager = this;
            this.ProjectList.Add(project);

            IDEFileActionEventArgs e = new IDEFileActionEventArgs();
            e.ActionType = IDEFileActionType.ADD_PROJECT;
            e.Success = true;
            e.Project = project;
            e.ProjectPath = project.ProjectPath;
            e.ActionCycle = IDEActionCycle.AFTER;
            if (this.OnProjectManagerEvent != null)
                this.OnProjectManagerEvent(this, e);
            //添加之后设置当前项目
            this.SetCurProject(project.ProjectPath);
            return true;
        }

        /// <summary>
        /// 关闭当前项目
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public bool CloseProject(Project project) 
        {
            // Nothing changes when Project.Close returns false. CLOSE_PROJECT fires after removal
            // from the list; then an empty list clears CurProject without any event, and if the
            // closed project was current the last one in the list becomes current, e.g. closing
            // current B from [A, B, C] makes C current. SetCurProject skips both changes while
            // debugging.
            if (project.Close()) {
                this.ProjectList.Remove(project);
                IDEFileActionEventArgs e = new IDEFileActionEventArgs();
                e.ActionType = IDEFileActionType.CLOSE_PROJECT;
                e.Success = true;
                e.Project = project;
                e.ProjectPath = project.ProjectPath;
                e.ActionCycle = IDEActionCycle.AFTER;
                if (this.OnProjectManagerEvent != null)
                    this.OnProjectManagerEvent(this, e);
                //设置当前项目: 关闭的是当前项目时, 最后打开的项目成为当前项目
                if (this.ProjectList.Count == 0)
                    this.SetCurProject((Project)null);
                else if (this.CurProject == project)
                    this.SetCurProject(this.ProjectList[this.ProjectList.Count - 1]);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 关闭当前项目
        /// </summary>
        /// <param name="prjPath">待关闭的项目路径</param>
        /// <returns></returns>
        public bool CloseProject(string prjPath)
        {
            // An unknown path returns false without closing anything.
            Project p = this.FindProject(prjPath);
            if (p != null) {
                if (this.CloseProject(p)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 添加文件到项目中
        /// </summary>
        /// <param name="prj"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool AddFile(Project prj, string filePath, FileManager fm = null)
        {
            // ADD_FILE carries the single added path in Files; nothing fires when either argument
            // is null or Project.AddFile reports failure.
            bool result = false;
            if (prj != null && filePath != null)
            {
                result = prj.AddFile(filePath, fm);
                if (result)
                {
                    //触发File添加事件
                    IDEFileActionEventArgs e = new IDEFileActionEventArgs();
                    e.ActionType = IDEFileActionType.ADD_FILE;
                    e.Success = true;
                    e.Project = prj;
                    e.ProjectPath = prj.ProjectPath;
                    e.ActionCycle = IDEActionCycle.AFTER;
                    e.Files = new List<string>() { filePath };
                    if (this.OnProjectManagerEvent != null)
                        this.OnProjectManagerEvent(this, e);
                }
            }
            return result;
        }
        
        /// <summary>
        /// 移除文件从项目中
        /// </summary>
        /// <param name="prj"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool RemoveFile(Project prj, string filePath, FileManager fm = null)
        {
            bool result = false;
            if (prj != null && filePath != null)
            {
                // Unlike ADD_FILE, the REMOVE_FILE event does not set Files.
                result = prj.RemoveFile(filePath, fm);
                if (result)
                {
                    //触发File移除事件
                    IDEFileActionEventArgs e = new IDEFileActionEventArgs();
                    e.ActionType = IDEFileActionType.REMOVE_FILE;
                    e.Success = true;
                    e.Project = prj;
                    e.ProjectPath = prj.ProjectPath;
                    e.ActionCycle = IDEActionCycle.AFTER;
                    if (this.OnProjectManagerEvent != null)
                        this.OnProjectManagerEvent(this, e);
                }
            }
            return result;
        }
        
        /// <summary>
        /// 移除所有文件
        /// </summary>
        /// <param name="prj"></param>
        /// <returns></returns>
        public bool RemoveAllFile(Project prj)
        {
            // Null for both filters asks Project.RemoveAllFile for every file; success means at
            // least one document was removed, and the REMOVE_ALL event lists their paths. A
            // project with no files gives false and no event.
            bool result = false;
            List<IDEDocument> removedFiles = null;
            if (prj != null)
            {
                //Remove all
                removedFiles = prj.RemoveAllFile(null, null);
                if (removedFiles.Count > 0)
                    result = true;
                if (result)
                {
                    //触发Remove all
                    IDEFileActionEventArgs e = new IDEFileActionEventArgs();
                    e.ActionType = IDEFileActionType.REMOVE_ALL;
                    e.Success = true;
                    e.Project = prj;
                    e.ProjectPath = prj.ProjectPath;
                    e.ActionCycle = IDEActionCycle.AFTER;
                    e.Files = new List<string>();
                    for (int i = 0; i < removedFiles.Count; i++)
                    {
                        e.Files.Add(removedFiles[i].Path);
                    }
                    if (this.OnProjectManagerEvent != null)
                        this.OnProjectManagerEvent(this, e);
                }
            }

            return result;
        }

        /// <summary>
        /// 移除文件夹
        /// </summary>
        /// <param name="prj"></param>
        /// <param name="fm"></param>
        /// <returns></returns>
        public bool RemoveFolder(Project prj, FileManager fm)
        {
            // The FileManager is passed as the filter. REMOVE_FOLDER fires and true is returned
            // even when no file was removed; only a null project gives false.
            bool result = false;
            List<IDEDocument> removedFiles = null;
            if (prj != null)
            {
                //强制Remove
                removedFiles = prj.RemoveAllFile(fm, null);
                //触发Remove all
                IDEFileActionEventArgs e = new IDEFileActionEventArgs();
                e.ActionType = IDEFileActionType.REMOVE_FOLDER;
                e.Success = true;
                e.Project = prj;
                e.ProjectPath = prj.ProjectPath;
                e.ActionCycle = IDEActionCycle.AFTER;
                e.Files = new List<string>();
                for (int i = 0; i < removedFiles.Count; i++)
                {
                    e.Files.Add(removedFiles[i].Path);
                }
                if (this.OnProjectManagerEvent != null)
                    this.OnProjectManagerEvent(this, e);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 设置当前项目
        /// </summary>
        /// <param name="prjPath">当前项目的路径</param>
        public void SetCurProject(string prjPath)
        {
            // An unknown path resolves to null, which clears CurProject without raising an event.
            this.SetCurProject(this.FindProject(prjPath));
        }

        /// <summary>
        /// 设置当前项目
        /// </summary>
        /// <param name="prj">当前项目</param>
        public void SetCurProject(Project prj)
        {
            //如果正在调试不允许设置当前项目
            if (Program.mainForm.Debuger != null
                && Program.mainForm.Debuger.Debugging) {
                return;
            }
            // Reached only when no debug session is running. A null prj clears the current project
            // silently, while a non-null prj raises ACTIVE_PROJECT_CHANGED even if it was already
            // current.
            this.CurProject = prj;
            if (prj != null)
            {
                IDEFileActionEventArgs e = new IDEFileActionEventArgs();
                e.ActionType = IDEFileActionType.ACTIVE_PROJECT_CHANGED;
                e.Success = true;
                e.Project = prj;
                e.ProjectPath = prj.ProjectPath;
                e.ActionCycle = IDEActionCycle.AFTER;
                if (this.OnProjectManagerEvent != null)
                    this.OnProjectManagerEvent(this, e);
            }
        }

        public void ProjectChanged(Project prj, bool change)
        {
            if (prj != null)
            {
                // Only forwards the change flag to listeners as Param with PROJECT_CHANGED; no
                // manager state is altered.
                IDEFileActionEventArgs e = new IDEFileActionEventArgs();
                e.ActionType = IDEFileActionType.PROJECT_CHANGED;
                e.Success = true;
                e.Project = prj;
                e.ProjectPath = prj.ProjectPath;
                e.ActionCycle = IDEActionCycle.AFTER;
                e.Param = change;
                if (this.OnProjectManagerEvent != null)
                    this.OnProjectManagerEvent(this, e);
            }
        }

        /// <summary>
        /// 通过文件路径，查找已打开的项目
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>null 未查找到，不为null 找到项目</returns>
        public Project GetProjectByFilePath(string filePath)
        {
            // Asks each open project for all its documents with null filters and compares
            // lower-cased paths; the first project in list order that holds the file wins, and
            // null means no open project has it.
            Project p = null;
            //开始遍历，根据当前打开项目的数量
            for (int i = 0; i < this.ProjectList.Count; i++)
            {
                List<IDEDocument> files = this.ProjectList[i].GetFiles(null, null, null);
                for (int j = 0; j < files.Count; j++)
                {
                    if (filePath.ToLower() == files[j].Path.ToLower())
                        return this.ProjectList[i];
                }
            }
            return p;
        }
    }
}
