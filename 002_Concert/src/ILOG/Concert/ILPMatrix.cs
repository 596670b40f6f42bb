/*
 * Declares a constraint held as a sparse matrix, with rows tied to IRange objects and columns tied
 * to INumVar objects, each reachable by an int index in both directions. Rows and columns can be
 * added from raw bound, index and value arrays or from existing ranges and variables, removed one
 * at a time, as a block or by an index array, and single coefficients read or written by row and
 * column position.
 */
namespace ILOG.Concert {
    public interface ILPMatrix : IConstraint, IIntExpr, INumExpr, ICopyable, IAddable {
        int Nrows {
            get;
        }
        int Ncols {
            get;
        }
        int NNZs {
            get;
        }
        void GetCols(int begin, int num, int[][] ind, double[][] val);
        void GetRows(int start, int num, double[] lb, double[] ub, int[][] ind, double[][] val);
        double GetNZ(int row, int column);
        int GetIndex(IRange rng);
        IRange GetRange(int i);
        IRange[] Ranges {
            get;
        }
        int GetIndex(INumVar @var);
        INumVar GetNumVar(int i);
        INumVar[] NumVars {
            get;
        }
        int AddRow(double lb, double ub, int[] ind, double[] val);
        /// <summary>
        /// The raw-array overloads take index and coefficient arrays as jagged arrays, one inner
        /// array per row.
        /// </summary>
        int AddRows(double[] lb, double[] ub, int[][] ind, double[][] val);
        int AddRow(IRange rng);
        int AddRows(IRange[] rng);
        int AddRows(IRange[] rng, int start, int num);
        void RemoveRow(int ind);
        void RemoveRows(int start, int num);
        void RemoveRows(int[] ind);
        void RemoveRows(int[] ind, int start, int num);
        int AddColumn(INumVar @var, int[] ind, double[] val);
        int AddColumn(INumVar @var);
        int AddCols(INumVar[] @var, int[][] indices, double[][] values);
        int AddCols(INumVar[] @var);
        int AddCols(INumVar[] @var, int start, int num);
        void RemoveColumn(int ind);
        void RemoveCols(int begin, int num);
        void RemoveCols(int[] ind);
        void RemoveCols(int[] ind, int start, int num);
        void Clear();
        void SetNZ(int rowind, int colind, double val);
        /// <summary>
        /// Takes three arrays giving the row, column and value of each coefficient.
        /// </summary>
        void SetNZs(int[] rowind, int[] colind, double[] val);
    }
}
