/*
 * Records a file path with a line and column as one navigation point; the static CurRollbackPoint
 * marks the point that DocumentFormManager steps from.
 */
namespace IDE
{
    public class EditRollback
    {
        public int Line { get; set; }
        public int Column { get; set; }
        public string FilePath { get; set; }

        public static EditRollback CurRollbackPoint{get;set;}

        public EditRollback() { 
        }
        public EditRollback(int line, int col, string path)
        {
            Line = line;
            Column = col;
            FilePath = path;
        }
    }
}
