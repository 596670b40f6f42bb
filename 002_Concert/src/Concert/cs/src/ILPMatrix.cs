namespace ILOG.CONCERT {

  /** <summary>
    * <c>ILPMatrix</c>: Modeling linear programming data
    * </summary> 
    *
   * An object that implements <c>ILPMatrix</c> functionality is
   * typically created in the context of a modeler. The
   * user has an opportunity to define one LP matrix corresponding to a
   * set <c>R</c> of IRange range
   * constraints and one or more objectives <c>K</c> defined by the
   * IMPModeler
   * methods <c>Add..()</c>.
   *
   * Each range constraint <c>i</c> in the set <c>R</c> of range
   * constraints has a pointer to the LP matrix created in the context
   * of a modeler. The set <c>S</c> is all ranges in <c>R</c> that
   * actually received at least one coefficient in some column
   * of the LP matrix.
   *
   * An LP matrix defines a coefficient for every element of the
   * Cartesian product <c>SxC</c>, where <c>C</c> is the set of columns
   * created in the context of the LP matrix of the entity being
   * modeled. This coefficient is numeric, with a default of 0.
   *
   * Similar to range conversion, each column in the set <c>C</c> of
   * columns has a pointer to the LP matrix created in the context of a
   * modeler.  The set <c>K'</c> is all the objectives (from the set
   * <c>K</c>) that actually receive at least one coefficient in some
   * column of the LP matrix.
   *
   * Methods are provided to modify the LP matrix.  Specifically,
   * AddRow both
   * adds the new range to the model and adds the new range to the set
   * of ranges defining this LP matrix. Similarly, the method
   * AddColumn both adds the
   * new column to the model and adds the new column to the set of
   * columns defining this LP matrix.
   *
   * <pre>
   * <b>
   * NOTE:</b> LP matrix terminology v. matrix term-----------------------------
   *
   * An important fine point to consider is the use of LP matrix
   * terminology versus the use of matrix terminology.  Matrices --
   * i.e. a physical two-dimensional structure with an element at
   * each <i>(i,j)</i> position -- are not supported in the Callable
   * Library.  Instead, the LP model-accessing library provides
   * <i>(i,j)</i> segments, which are only generated for non-zero
   * entries. In this sense, the LP matrix is sparse. Although sparse
   * matrices also exist as physical two-dimensional entities, the
   * notion of an LP model also includes vectors to specify column
   * bounds, objective coefficients, row bounds, and column types.
   *
   * The Extractable framework attempts to blur the distinction
   * between the logical LP matrix (i.e., the part specified in a
   * MPS/LP/SAV style interface) and the explicit two-dimensional
   * matrix concept.  References are consistent with a logical sparse
   * LP matrix.
   * </pre>
   *
    * @see IMPModeler#LPMatrix()
    * @see IMPModeler#LPMatrix(string)
    * @see IMPModeler#AddLPMatrix(string)
    * @see IMPModeler#AddLPMatrix()
   */
  public interface ILPMatrix : IConstraint, IIntExpr, INumExpr, IAddable, ICopyable {
    /** 
     * Number of ranges for this LP matrix.
     */
    int Nrows { get; }
    /** 
     * Number of columns for this LP matrix.
     */
    int Ncols { get; }
    /** 
     * Number of non-zeros for this LP matrix.
     */
    int NNZs { get; }
    
    /**
     * Get the constraint non-zeros of the columns of this LP matrix.
     */
    void GetCols (int begin, int num, int[][] ind, double[][] val);

    /// <summary>
    /// Row counterpart of GetCols: it fills bounds and the per-row column indices and values for
    /// num rows beginning at start.
    /// </summary>
    void GetRows (int start, int num, double[] lb, double[] ub,
                  int[][] ind, double[][] val);
    
    /**
     * <p><ul>
     * Function: Returns the value of a coefficient in the constraint
     * matrix.</ul>
     *
     * <ul>
     * Returns the value of the coefficient at the position specified by the
     * arguments <c>row</c> and <c>column</c>, which are indices of a row
     * and column, respectively.  Indices are zero-based.
     * </ul>
     *
     * <dt><b>Parameters:</b>
     * 
     * <dd><b>row:</b> Index of a row in
     * this LP matrix.

     * <dd><b>column:</b> Index of a column in
     * this LP matrix.
     *
     * <dt><b>Returns:</b>
     *
     * The value of the coefficient at position <c>row</c>,<c>column</c>.
     */
    double GetNZ (int row, int column);

    /** Returns the index in this LP matrix of the range given as an argument.
    * @param rng A range in this ILPMatrix.
    */
    int GetIndex (IRange rng);

    /** Returns the range at a particular index.   
    * @param i The position in the array of ranges of the ILPMatrix that the
    * requested range is in.   Indices are zero-based.
    */
    IRange GetRange (int i);
    /// <summary>
    /// Row-wise counterpart of GetRange, covering every range of this matrix.
    /// </summary>
    IRange[] Ranges { get; }
    /** Returns the index in this LP matrix of the particular variable.
    * @param var A numeric variable contained in this LP matrix.
    */
    int GetIndex (INumVar var);

    /** Returns the variable at a particular index.   
    * @param i The index in the array of columns of the ILPMatrix that the
    * requested numeric variable is in.   Indices are zero-based.
    */
    INumVar GetNumVar (int i);
    /// <summary>
    /// Column-wise counterpart of GetNumVar, covering every variable of this matrix.
    /// </summary>
    INumVar[] NumVars { get; }

    /** 
    * Use 
    * this method to add a new range (constraint) whose
    * lower bound is <c>lb</c> and whose upper bound is <c>ub</c> to this
    * ILPMatrix.  The coefficients are <c>val[j]</c> on the column at index <c>ind[j]</c>.
    * @see IMPModeler#AddLPMatrix(string) IMPModeler.AddLPMatrix(string)
    * @see IMPModeler#Range(double,double) IMPModeler.Range(double,double)
    * @see #AddColumn(INumVar,int[],double[]) ILPMatrix.AddColumn(INumVar,int[],double[])  
    */
    int AddRow (double lb, double ub, int[] ind, double[] val);
    /// <summary>
    /// Adds an existing range as a row, with no index or value arrays given.
    /// </summary>
    int AddRow (IRange rng);
    /** Use this method to add new ranges (constraints).
    * This method operates like the singleton version, <c>ILPMatrix.AddRow(IRange)</c>, except
    * that it adds a number of ranges (constraints) at once. The number of constraints inserted
    * is the length of the array <c>rng</c>. 
    * @see #AddRow(IRange) ILPMatrix.AddRow(IRange)
    */
    int AddRows (IRange[] rng);
    /** Use this method to add new ranges (constraints).
    * This method operates like the singleton version, <c>ILPMatrix.AddRow(IRange)</c>, except
    * that it adds a number of ranges (constraints) at once, and a subrange of the array <c>rng</c>.
    * The number of constraints inserted is <c>num</c>
    * @param rng The array of IRanges to be added. 
    * @param start The start position in the array of the first IRange to be added.  Indices are zero-based.
    * @param num The number of new ranges to be added. 
    * @see #AddRow(IRange) ILPMatrix.AddRow(IRange)
    */

    int AddRows (IRange[] rng, int start, int num);
    /** Use this method to add new ranges (constraints).  This method operates
    * like the singleton version, <c>ILPMatrix.AddRow(double,double,int[],double[])</c>,
    * except that it adds a number of ranges (constraints) at once. The
    * number of constraints inserted is the length of the array of lower
    * bounds (or upper bounds).
    * @param lb The array of lower bounds of the new IRanges to be added.
    * @param ub The array of upper bounds of the new IRanges to be added.
    * @param ind The array of arrays of the column indices (for each column in
    * val), relating values to specific columns. 
    * @param val The array of arrays of values of coefficients of each column
    * indexed by ind.  There are val.length rows added and they are parallel
    * to the array <c>lb</c> (or <c>ub</c>) of lower bounds (or upper bounds).
    * <p>
    * The arrays ind[] and val[] must have corresponding elements.
    * @see #AddRow(double,double,int[],double[]) ILPMatrix.AddRow(double,double,int[],double[])
    */
    int AddRows (double[] lb, double[] ub, int[][] ind, double[][] val);

    /// <summary>
    /// Column counterpart of AddRow: ind holds row indices, and val[j] is the coefficient in row
    /// ind[j].
    /// </summary>
    int AddColumn (INumVar var, int[] ind, double[] val);
  
    /// <summary>
    /// Adds the variable as a column with no coefficients given.
    /// </summary>
    int AddColumn (INumVar var);
    /// <summary>
    /// indices[k] and values[k] are the row entries for var[k], so all three arrays run in
    /// parallel.
    /// </summary>
    int AddCols (INumVar[] var,
                 int[][] indices,
                 double[][] values);
    int AddCols (INumVar[] var);
    /// <summary>
    /// Adds var[start] through var[start + num - 1]. For example, start 2 and num 3 add elements 2,
    /// 3 and 4.
    /// </summary>
    int AddCols (INumVar[] var, int start, int num);

    // remove functions
    void RemoveRow (int ind);
    /// <summary>
    /// Removes a contiguous block of num rows beginning at start. The array overloads take explicit
    /// row indices instead.
    /// </summary>
    void RemoveRows (int start, int num);
    void RemoveRows (int[] ind);
    /// <summary>
    /// Only ind[start] through ind[start + num - 1] are taken as the rows to remove.
    /// </summary>
    void RemoveRows (int[] ind, int start, int num);

    void RemoveColumn (int ind);                                 
    /// <summary>
    /// Column counterparts of the row removals, with the same block and index-array forms.
    /// </summary>
    void RemoveCols (int begin, int num);
    void RemoveCols (int[] ind);
    void RemoveCols (int[] ind, int start, int num);
    void Clear ();

    /// <summary>
    /// Write counterpart of GetNZ, taking a row and a column position in this matrix.
    /// </summary>
    void SetNZ (int rowind, int colind, double val);
    /// <summary>
    /// Three parallel arrays: entry k sets the coefficient at row rowind[k], column colind[k] to
    /// val[k].
    /// </summary>
    void SetNZs (int[] rowind, int[] colind, double[] val);
  }
}
