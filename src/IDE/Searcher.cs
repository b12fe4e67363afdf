/*
 * Plain-text find for the editor: SearchParam carries the options, Searcher turns the search text
 * into an escaped regular expression and scans ContentString line by line, and each hit goes to a
 * caller-supplied handler as SearcherEventArgs. ContentString must be set before SearchAllInFile
 * or SearchNextInFile, whose filePath argument is only passed through to the events. Searcher also
 * keeps SearchItem entries, one per file path, with a current index that SearchNextItem cycles
 * through. MatchedCount grows with every reported hit and is not cleared by any search method.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace IDE
{
    /// <summary>
    /// 搜索参数
    /// </summary>
    public class SearchParam
    {
        //查找什么东西
        public string FindWhatString { get; set; }

        public string ReplaceString { get; set; }

        public bool MatchCase { get; set; }

        public bool SearchUp { get; set; }

        public bool MatchWholeWord { get; set; }

        public string FindType { get; set; }

        public string LookIn { get; set; }
    }

    public class SearcherEventArgs : EventArgs
    {
        /// <summary>
        /// LineNum is 1-based; StartPos and EndPos are 0-based columns within LineString, EndPos
        /// being StartPos plus the length of the search text.
        /// </summary>
        public int LineNum { get; set; }
        public int StartPos { get; set; }
        public int EndPos { get; set; }
        public string LineString { get; set; }
        public string FilePath { get; set; }
        public SearchParam Param { get; set; }
        public SearcherEventArgs()
        {
        }
        public SearcherEventArgs(int line,int spos,int epos,string filePath,string lineStr,SearchParam param)
        {
            this.LineNum = line;
            this.StartPos = spos;
            this.EndPos = epos;
            this.LineString = lineStr;
            this.FilePath = filePath;
            this.Param = param;
        }
    }

    public class SearchItem
    {
        public int CurRow { get; set; }         //当前item行号
        public int CurCol { get; set; }         //当前item列号
        public string FilePath { get; set; }    //搜索文件
        public int ID { get; set; }             //搜索ID号
    }

    //搜索
    public class Searcher
    {
        /// <summary>
        /// Each item's ID is the list count at the moment AddSearchItem adds it, so IDs run 0, 1, 2
        /// in insertion order and FindItem(int) finds an item by its position.
        /// </summary>
        public List<SearchItem> ItemList { get; private set; }

        //当前是第几个搜索项
        public int CurItemID { get; private set; }

        public string ContentString { get; set; }

        public int MatchedCount { get; set; }

        public int MaxItem { get; set; }

        public Searcher()
        {
            this.MatchedCount = 0;
            this.ItemList = new List<SearchItem>();
        }

        /// <summary>
        /// 搜索下一项
        /// </summary>
        public void SearchNextItem()
        {
            // Wraps to 0 after the last item; with an empty list CurItemID stays 0.
            this.CurItemID++;
            if (this.CurItemID >= this.ItemList.Count)
                this.CurItemID = 0;
        }

        /// <summary>
        /// 查找搜索项目
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public SearchItem FindItem(int id)
        {
            for (int i = 0; i < this.ItemList.Count; i++) {
                if (this.ItemList[i].ID == id) {
                    return this.ItemList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 查找搜索项目
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public SearchItem FindItem(string fileName)
        {
            for (int i = 0; i < this.ItemList.Count; i++)
            {
                if (this.ItemList[i].FilePath.ToLower() == fileName.ToLower())
                {
                    return this.ItemList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 获取当前搜索项目
        /// </summary>
        /// <returns></returns>
        public SearchItem GetCurItem()
        {
            // IDs start at 0, so this returns null only when no item matches, such as with an
            // empty list.
            return this.FindItem(this.CurItemID);
        }

        public void SetCurItem(string fileName)
        {
            // Path match ignores case; an unknown file leaves the current item unchanged.
            SearchItem item = this.FindItem(fileName);
            if (item != null)
            {
                this.CurItemID = item.ID;
            }
        }

        /// <summary>
        /// 添加搜索项目
        /// </summary>
        /// <param name="path"></param>
        public void AddSearchItem(string path)
        {
            SearchItem item = new SearchItem();
            item.ID = this.ItemList.Count;
            item.FilePath = path;
            this.ItemList.Add(item);
        }

        //全部搜索
        public void SearchAllInFile(string filePath,SearchParam param, EventHandler<SearcherEventArgs> eventHandler)
        {
            // A null or empty search text or path returns without any event. Regex.Escape makes
            // the text literal and whole-word mode wraps it in \b anchors, so "a.b" becomes a\.b
            // and then \ba\.b\b.
            if (param == null || filePath == null || filePath == "" ||
                param.FindWhatString == null || param.FindWhatString == "")
                return;
            // Lines are split on '\n' only, so a '\r' at a line end stays part of LineString.
            string[] lines = this.ContentString.Split('\n');

            //查找规则表达式
            string strPattern = Regex.Escape(param.FindWhatString);
            if(param.MatchWholeWord)
                strPattern = string.Format(@"\b{0}\b",strPattern);

            //匹配方式
            RegexOptions options = RegexOptions.None;
            if (!param.MatchCase)  // true if case-sensitive
            {
                options |= RegexOptions.IgnoreCase;
            } 
            
            //开始匹配
            for (int i = 0; i < lines.GetLength(0); i++)
            {
                MatchCollection matches = Regex.Matches(lines[i],strPattern,options);
                for (int j = 0; j < matches.Count; j++)
                {
                    // Matches within a line never overlap: "aa" in "aaaa" is reported at columns 0
                    // and 2 only.
                    int startPos = matches[j].Index;
                    this.MatchedCount++;
                    if (eventHandler != null)
                        eventHandler(null, new SearcherEventArgs(i + 1, startPos, startPos + param.FindWhatString.Length,filePath,lines[i],param));
                }
            }
        }

        //查找下一个
        public bool SearchNextInFile(string filePath,SearchParam param, int row,int col, EventHandler<SearcherEventArgs> eventHandler)
        {
            // Searches from 0-based (row, col) and reports only the first hit found; invalid
            // arguments or a row past the last line return false without an event.
            if (param == null || filePath == null || filePath == "" ||
                param.FindWhatString == null || param.FindWhatString == "")
                return false;
            if (row < 0 || col < 0)
                return false;
            string[] lines = this.ContentString.Split('\n');
            if (row >= lines.Length)
                return false;
            //开始查找
            int curRow = row;
            int curCol = col;
            //查找规则表达式
            string strPattern = Regex.Escape(param.FindWhatString);
            if (param.MatchWholeWord)
                strPattern = string.Format(@"\b{0}\b", strPattern);

            //匹配方式
            RegexOptions options = RegexOptions.None;
            if (!param.MatchCase)  // true if case-sensitive
            {
                options |= RegexOptions.IgnoreCase;
            } 

            // There is no wrap-around; running past either end returns false. Searching up scans
            // only the text left of curCol and takes the last match there; if there is none, the
            // previous line is scanned whole. Searching down scans from curCol on and adds col to
            // the match index, so col 4 and a match at 2 in the substring give column 6; later
            // lines are scanned from column 0. A col beyond the line length makes Substring throw.
            while (true)
            {
                if (param.SearchUp)
                {
                    string s = lines[curRow].Substring(0,curCol);
                    MatchCollection matches = Regex.Matches(s, strPattern, options);
                    if (matches.Count > 0)
                    {
                        int startPos = matches[matches.Count - 1].Index;
                        if (eventHandler != null)
                            eventHandler(null,
                                new SearcherEventArgs(curRow + 1, startPos, startPos + param.FindWhatString.Length, filePath, lines[curRow], param));
                        curCol = startPos;
                        this.MatchedCount++;
                        return true;
                    }
                    curRow--;
                    if (curRow < 0)
                        return false;
                    curCol = lines[curRow].Length;
                    col = curCol;
                }
                else
                {
                    if (curRow > (lines.GetLength(0) - 1))
                        return false;
                    string s = lines[curRow].Substring(curCol);
                    MatchCollection matches = Regex.Matches(s, strPattern, options);
                    if (matches.Count > 0)
                    {
                        int startPos = matches[0].Index + col;
                        if (eventHandler != null)
                            eventHandler(null,
                                new SearcherEventArgs(curRow + 1, startPos, startPos + param.FindWhatString.Length, filePath, lines[curRow], param));
                        curCol += param.FindWhatString.Length;
                        this.MatchedCount++;
                        return true;
                    }
                    curRow++;
                    curCol = 0;
                    // Resetting col as well keeps the offset added to later match indexes correct
                    // on the new line.
                    col = 0;
                }
            }
        }

        //是否含有
        public bool HasString(string filePath,SearchParam param)
        {
            // Reads the whole file with the system default encoding and reports whether any match
            // exists under the same escape, whole-word and case rules as the search methods. Here
            // param and its FindWhatString must be non-null, and an empty search text matches any
            // file.
            string text = null;
            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(fs, Encoding.Default);
            text = sr.ReadToEnd();
            sr.Close();
            fs.Close();

            string strPattern = Regex.Escape(param.FindWhatString);
            if (param.MatchWholeWord)
                strPattern = string.Format(@"\b{0}\b", strPattern);

            //匹配方式
            RegexOptions options = RegexOptions.None;
            if (!param.MatchCase)  // true if case-sensitive
            {
                options |= RegexOptions.IgnoreCase;
            }

            //开始匹配
            MatchCollection matches = Regex.Matches(text, strPattern, options);
            if (matches.Count > 0)
            {
                return true;
            }
            return false;
        }

        //是否含有
        public bool HasString(StringBuilder sb, SearchParam param)
        {
            // Same test as the file overload, applied to the builder's current text.
            string text = sb.ToString();

            string strPattern = Regex.Escape(param.FindWhatString);
            if (param.MatchWholeWord)
                strPattern = string.Format(@"\b{0}\b", strPattern);

            //匹配方式
            RegexOptions options = RegexOptions.None;
            if (!param.MatchCase)  // true if case-sensitive
            {
                options |= RegexOptions.IgnoreCase;
            }

            //开始匹配
            MatchCollection matches = Regex.Matches(text, strPattern, options);
            if (matches.Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
