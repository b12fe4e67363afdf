// Stand-in for the ZDockManager library: the panel along one edge of the main form that holds DockSites.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZDockManager
{
    /// <summary>
    /// Docks itself to its edge. Its sites are stacked across the edge (top to bottom in the
    /// left/right containers, left to right in the top/bottom ones) with splitters between them;
    /// a grip on the inner side resizes the container. Hidden when no site shows a window.
    /// </summary>
    public class DockContainer : Panel
    {
        private const int GripSize = 5;
        private const int SplitterSize = 4;
        private const int MinSize = 40;

        private DockDirectionType _edge;
        private List<DockSite> _sites = new List<DockSite>();
        private List<Splitter> _splitters = new List<Splitter>();
        private Panel _grip = new Panel();
        private bool _arrangePending;
        private Point _dragStart;
        private int _dragStartSize;
        private bool _dragging;

        internal DockContainer(DockDirectionType edge)
        {
            _edge = edge;
            Visible = false;

            #region 停靠边和调整大小的把手
            switch (edge)
            {
                case DockDirectionType.Left:
                    Dock = DockStyle.Left;
                    _grip.Dock = DockStyle.Right;
                    break;
                case DockDirectionType.Right:
                    Dock = DockStyle.Right;
                    _grip.Dock = DockStyle.Left;
                    break;
                case DockDirectionType.Top:
                    Dock = DockStyle.Top;
                    _grip.Dock = DockStyle.Bottom;
                    break;
                default:
                    Dock = DockStyle.Bottom;
                    _grip.Dock = DockStyle.Top;
                    break;
            }
            _grip.Width = GripSize;
            _grip.Height = GripSize;
            _grip.Cursor = IsVertical ? Cursors.VSplit : Cursors.HSplit;
            _grip.MouseDown += new MouseEventHandler(_grip_MouseDown);
            _grip.MouseMove += new MouseEventHandler(_grip_MouseMove);
            _grip.MouseUp += new MouseEventHandler(_grip_MouseUp);
            Controls.Add(_grip);
            #endregion
        }

        /// <summary>
        /// 左右两边的容器：站点上下排列，拖动把手改变宽度
        /// </summary>
        private bool IsVertical
        {
            get { return _edge == DockDirectionType.Left || _edge == DockDirectionType.Right; }
        }

        /// <summary>
        /// 添加一个站点；容器的厚度取各站点Size中较大的一个
        /// </summary>
        public void AddDockSite(DockSite ds)
        {
            ds.ParentContainer = this;
            if (IsVertical)
            {
                Width = Math.Max(_sites.Count == 0 ? 0 : Width, ds.Size.Width + GripSize);
            }
            else
            {
                Height = Math.Max(_sites.Count == 0 ? 0 : Height, ds.Size.Height + GripSize);
            }
            Splitter splitter = new Splitter();
            splitter.Width = SplitterSize;
            splitter.Height = SplitterSize;
            _sites.Add(ds);
            _splitters.Add(splitter);
            Controls.Add(splitter);
            Controls.Add(ds);
            UpdateSites();
        }

        /// <summary>
        /// 按站点是否还有显示的窗口重新排列；没有可显示的站点时隐藏容器
        /// </summary>
        internal void UpdateSites()
        {
            List<int> shown = new List<int>();
            for (int i = 0; i < _sites.Count; i++)
            {
                if (_sites[i].HasShownWindow)
                {
                    shown.Add(i);
                }
            }

            SuspendLayout();
            for (int i = 0; i < _sites.Count; i++)
            {
                bool siteShown = shown.Contains(i);
                bool isLast = shown.Count > 0 && shown[shown.Count - 1] == i;
                _sites[i].Visible = siteShown;
                _sites[i].Dock = isLast ? DockStyle.Fill : (IsVertical ? DockStyle.Top : DockStyle.Left);
                _splitters[i].Visible = siteShown && !isLast;
                _splitters[i].Dock = IsVertical ? DockStyle.Top : DockStyle.Left;
            }

            // 停靠按控件序号倒序进行：把手最先，然后依次为站点和其分隔条，最后一个站点填充剩余部分
            _grip.BringToFront();
            for (int i = 0; i < _sites.Count; i++)
            {
                _sites[i].BringToFront();
                _splitters[i].BringToFront();
            }
            if (shown.Count > 0)
            {
                _sites[shown[shown.Count - 1]].BringToFront();
            }

            Visible = shown.Count > 0;
            _arrangePending = true;
            ResumeLayout(true);
        }

        /// <summary>
        /// 站点变化后第一次有了大小时，把长度平均分给显示的站点
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            int length = IsVertical ? ClientSize.Height : ClientSize.Width;
            if (_arrangePending && length > 0)
            {
                _arrangePending = false;
                List<DockSite> shown = _sites.FindAll(s => s.HasShownWindow);
                if (shown.Count > 0)
                {
                    int each = (length - SplitterSize * (shown.Count - 1)) / shown.Count;
                    foreach (DockSite s in shown)
                    {
                        if (IsVertical)
                        {
                            s.Height = each;
                        }
                        else
                        {
                            s.Width = each;
                        }
                    }
                }
            }
            base.OnLayout(levent);
        }

        #region 拖动把手调整容器大小
        private void _grip_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            _dragging = true;
            _dragStart = Control.MousePosition;
            _dragStartSize = IsVertical ? Width : Height;
        }

        private void _grip_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_dragging)
            {
                return;
            }
            Point p = Control.MousePosition;
            int size;
            switch (_edge)
            {
                case DockDirectionType.Left:
                    size = _dragStartSize + p.X - _dragStart.X;
                    break;
                case DockDirectionType.Right:
                    size = _dragStartSize - p.X + _dragStart.X;
                    break;
                case DockDirectionType.Top:
                    size = _dragStartSize + p.Y - _dragStart.Y;
                    break;
                default:
                    size = _dragStartSize - p.Y + _dragStart.Y;
                    break;
            }
            int max = Parent == null ? size : (IsVertical ? Parent.ClientSize.Width : Parent.ClientSize.Height) - MinSize;
            size = Math.Max(MinSize, Math.Min(size, max));
            if (IsVertical)
            {
                Width = size;
            }
            else
            {
                Height = size;
            }
        }

        private void _grip_MouseUp(object sender, MouseEventArgs e)
        {
            _dragging = false;
        }
        #endregion
    }
}
