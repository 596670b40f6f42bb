namespace ILOG.CONCERT {

  /** <summary>
   * An object that implements <c>IMPModeler</c> is an object with the
   * following properties:
   *   * It is a factory for creating objects from the following classes: <list>
   *  <item> IConversion
   *  <item> ILPMatrix
   *  <item> INumVar
   *  <item> IIntVar
   *  <item> ISemiContVar
   *  <item> IObjective
   *  <item> IRange
   *  <item> ISOS1
   *  <item> ISOS2</list>
   * This <c>IMPModeler</c> is the owner of the created entities.
   * </summary>
   */
  public interface IMPModeler : IModeler, IModel, IAddable, ICopyable {
    // removal routines
    void Delete (ICopyable obj);
    /// <summary>
    /// Deletes every object in the array. The overload below limits this to num elements beginning
    /// at start.
    /// </summary>
    void Delete (ICopyable [] obj);
    void Delete (ICopyable [] obj, int start, int num);
  

    /** 
    * Creates a minimization objective function, IObjective, for this IMPModeler object.
    */
    IObjective Minimize ();

    /** 
    * Creates a minimization objective function, IObjective, for this IMPModeler object,
    * referred to by the name specified in the argument <c>name</c>.
    * @param name A string that names the objective object, IObjective, created by this method. 
    */
    IObjective Minimize (string name);

    /** Creates a maximization objective function, IObjective, for this IMPModeler object.*/
    IObjective Maximize ();

    /** 
    * Creates a maximization objective function, IObjective, for this IMPModeler object,
    * referred to by the name specified in the argument <c>name</c>.
    * @param name A string that names the objective object, IObjective, created by this method. 
    */
    IObjective Maximize (string name);

    /** 
    * Creates an objective function, IObjective, for this IMPModeler object, defined by
    * its arguments.
    * @param sense One of the two enumerated values <c>ObjectiveSense.Minimize</c> or
    * <c>ObjectiveSense.Maximize</c>.
    * 
    * @see #Range(double,double) IMPModeler.Range(double,double)
    * @see #Range(double,double,string) IMPModeler.Range(double,double,string) 
    * @see #Minimize()  IMPModeler.Minimize()
    * @see #Maximize()  IMPModeler.Maximize()
    * @see #Maximize(string) IMPModeler.Maximize(string)*/
    IObjective Objective (ObjectiveSense sense);

    /** 
    * Creates an objective function, IObjective, for this IMPModeler object, defined by
    * its arguments.
    * @param sense One of the two enumerated values <c>ObjectiveSense.Minimize</c> or
    * <c>ObjectiveSense.Maximize</c>.
    * @param name A string that names the objective object, IObjective, created by this method. 
    * @see #Range(double,double) IMPModeler.Range(double,double)
    * @see #Range(double,double,string) IMPModeler.Range(double,double,string) 
    * @see #Minimize()  IMPModeler.Minimize()
    * @see #Maximize()  IMPModeler.Maximize()
    * @see #Maximize(string) IMPModeler.Maximize(string)*/
    IObjective Objective (ObjectiveSense sense, string name);

    /// <summary>
    /// Like Minimize, but the objective is also added to the model, as AddLPMatrix is to LPMatrix.
    /// </summary>
    IObjective AddMinimize ();
    IObjective AddMinimize (string name);

    IObjective AddMaximize ();
    IObjective AddMaximize (string name);

    /// <summary>
    /// Like Objective, but the created objective is also added to the model.
    /// </summary>
    IObjective AddObjective (ObjectiveSense sense);
    IObjective AddObjective (ObjectiveSense sense, string name);
  

    /// <summary>
    /// Creates a range with bounds lb and ub and adds it to the model. Range below only creates it.
    /// </summary>
    IRange AddRange (double lb, double ub);
    IRange AddRange (double lb, double ub, string name);

    IRange Range (double lb, double ub);
    IRange Range (double lb, double ub, string name);

    /** 
    * Creates a numeric variable, INumVar, for this IMPModeler object with bounds
    * that lie in the interval [lb,ub], type type, and with the topology obtained
    * from the column object pointed to by the argument <c>column</c>.
    * The name <c>name</c> is given to the variable. Use
    * the <c>And</c> method of the Column class to attach a column
    * to each range/objective that is to receive a coefficient of
    * this variable.
    * @see Column
    */
    INumVar NumVar (Column column, double lb, double ub,
                          NumVarType type, string name);
    /// <summary>
    /// Same as the overload above, without a name.
    /// </summary>
    INumVar NumVar (Column column, double lb, double ub,
                          NumVarType type);

    /// <summary>
    /// The single lb, ub and type apply to every column. One variable is created per column in
    /// cols, and name gives one name each.
    /// </summary>
    INumVar [] NumVarArray (ColumnArray cols,
                                   double lb, double ub,
                                   NumVarType type, string [] name);
    INumVar [] NumVarArray (ColumnArray cols,
                                   double lb, double ub,
                                   NumVarType type);
    /// <summary>
    /// Per-variable forms: lb[i], ub[i] and type[i] belong to the i-th column of cols.
    /// </summary>
    INumVar [] NumVarArray (ColumnArray cols,
                                   double [] lb, double [] ub,
                                   NumVarType [] type);
    INumVar [] NumVarArray (ColumnArray cols,
                                   double [] lb, double [] ub,
                                   NumVarType [] type, string [] name);

                          
    /// <summary>
    /// Forms without a NumVarType argument, otherwise matching those above.
    /// </summary>
    INumVar NumVar (Column column,
                          double lb, double ub, string name);
    INumVar NumVar (Column column, double lb, double ub);


    INumVar [] NumVarArray (ColumnArray cols,
                                   double lb, double ub, string [] name);
    INumVar [] NumVarArray (ColumnArray cols,
                                   double lb, double ub);
    INumVar [] NumVarArray (ColumnArray cols,
                                   double [] lb, double [] ub);
    INumVar [] NumVarArray (ColumnArray cols,
                                   double [] lb, double [] ub, string [] name);
    
    /// <summary>
    /// Integer-bounded forms returning IIntVar. Their bounds are int rather than double.
    /// </summary>
    IIntVar IntVar (Column column,
                          int lb, int ub, string name);
    IIntVar IntVar (Column column,
                          int lb, int ub);

    IIntVar [] IntVarArray (ColumnArray cols,
                                   int lb, int ub, string [] name);
    IIntVar [] IntVarArray (ColumnArray cols,
                                   int lb, int ub);
    IIntVar [] IntVarArray (ColumnArray cols,
                                   int [] lb, int [] ub);
    IIntVar [] IntVarArray (ColumnArray cols,
                                   int [] lb, int [] ub, string [] name);

    /// <summary>
    /// Boolean variables take no bounds argument at all.
    /// </summary>
    IIntVar BoolVar (Column column);
    IIntVar BoolVar (Column column, string name);

    IIntVar [] BoolVarArray (ColumnArray cols);
    IIntVar [] BoolVarArray (ColumnArray cols, string [] name);
    
    /// <summary>
    /// sclb is the semi-continuous lower bound exposed as ISemiContVar.SemiContLB. These forms take
    /// no column, so no range or objective receives a coefficient from this call.
    /// </summary>
    ISemiContVar SemiContVar (double sclb, double ub,
                                    NumVarType type);
    ISemiContVar SemiContVar (double sclb, double ub,
                                    NumVarType type, string name);
    ISemiContVar SemiContVar (Column column, double sclb, double ub,
                                    NumVarType type);
    ISemiContVar SemiContVar (Column column, double sclb, double ub,
                                    NumVarType type, string name);

    /// <summary>
    /// Creates n variables with no columns. The scalar forms share sclb, ub and type across all n.
    /// </summary>
    ISemiContVar [] SemiContVarArray (int n,
                                           double sclb, double ub,
                                           NumVarType type, string [] name);
    ISemiContVar [] SemiContVarArray (int n,
                                           double sclb, double ub,
                                           NumVarType type);
    /// <summary>
    /// Array forms: sclb[i], ub[i] and type[i] describe the i-th variable.
    /// </summary>
    ISemiContVar [] SemiContVarArray (int n,
                                           double[] sclb, double[] ub,
                                           NumVarType[] type, string [] name);
    ISemiContVar [] SemiContVarArray (int n,
                                           double [] sclb, double [] ub,
                                           NumVarType [] type);
    /// <summary>
    /// Column-based forms: the number of variables follows cols instead of an n argument.
    /// </summary>
    ISemiContVar [] SemiContVarArray (ColumnArray cols,
                                           double sclb, double ub,
                                           NumVarType type, string [] name);
    ISemiContVar [] SemiContVarArray (ColumnArray cols,
                                           double sclb, double ub,
                                           NumVarType type);
    ISemiContVar [] SemiContVarArray (ColumnArray cols,
                                           double [] sclb, double [] ub,
                                           NumVarType [] type);
    ISemiContVar [] SemiContVarArray (ColumnArray cols,
                                           double [] sclb, double [] ub,
                                           NumVarType [] type, string [] name);
    /// <summary>
    /// points are breakpoints and slopes the gradients between them. a and fa pin the function's
    /// value fa at a.
    /// </summary>
    INumExpr PiecewiseLinear (INumExpr expr, double [] points,
                                    double [] slopes, double a, double fa);

    /// <summary>
    /// Subrange form: num points are read from points beginning at startPoints, and slopes are read
    /// beginning at startSlopes.
    /// </summary>
    INumExpr PiecewiseLinear (INumExpr expr, double [] points,
                                    int startPoints, int num,
                                    double [] slopes, int startSlopes,
                                    double a, double fa);
    
    
    /**
     * Creates a conversion extractable <c>IConversion</c> for this
     * <c>IMPModeler</c> that converts the numeric variable <c>var</c>
     * to type <c>type</c>.
     */
    IConversion Conversion (INumVar var,
                                  NumVarType type);
    /**
     * Creates a conversion extractable <c>IConversion</c> for this
     * <c>IMPModeler</c> that converts the numeric variable <c>var</c>
     * to type <c>type</c>.  Take <c>name</c> as the name of the conversion
     * extractable.
     * @param name The name of the conversion extractable.
     */
    IConversion Conversion (INumVar var,
                                  NumVarType type, string name);

    /**
     * Creates a conversion extractable that converts the variables
     * in the <c>var</c> array to type <c>type</c>.
     */
    IConversion Conversion (INumVar[] var,
                                  NumVarType type);

    /**
     * Creates a conversion extractable that converts the variables
     * in the <c>var</c> array to type <c>type</c>.  The conversion
     * extractable is referred to by <c>name</c>.
     * @param name The name of the conversion extractable.
     */
    IConversion Conversion (INumVar [] var,
                                  NumVarType type, string name);
    /**
     * Creates a conversion extractable that converts each variable
     * <c>var</c>[i] to type <c>type</c>[i].
     */
    IConversion Conversion (INumVar [] var,
                                  NumVarType [] type);

    /**
     * Creates a conversion extractable that converts each variable
     * <c>var</c>[i] to type <c>type</c>[i].  The conversion
     * extractable is referred to by <c>name</c>.
     * @param name The name of the conversion extractable.
     */
    IConversion Conversion (INumVar [] var,
                                  NumVarType [] type,
                                  string name);

  /** 
    * Creates an LP matrix object, ILPMatrix, for this IMPModeler object and adds
    * it to the model. */
    ILPMatrix AddLPMatrix ();

    /** 
    * Creates an LP matrix object, ILPMatrix, referenced by the name in <c>name</c>
    * for this IMPModeler object and adds the object to the
    * model.
    * @param name The string that refers to the LP matrix object to be returned.
    */
    ILPMatrix AddLPMatrix (string name);

    /** Creates an LP matrix object, for this IMPModeler object.*/
    
    ILPMatrix LPMatrix ();

    /** Creates an LP matrix object for this IMPModeler object, referenced
    * by the name in <c>name</c>.
    * @param name The string that refers to the LP matrix object to be returned.
    */
    ILPMatrix LPMatrix (string name);

    /// <summary>
    /// var[i] is paired with val[i]. The Add form also adds the set to the model, following the
    /// AddLPMatrix and LPMatrix pattern.
    /// </summary>
    ISOS1 AddSOS1 (INumVar [] var, double [] val);
    /// <summary>
    /// Uses var and val from start through start + num - 1. For example, start 0 and num 2 take the
    /// first two pairs.
    /// </summary>
    ISOS1 AddSOS1 (INumVar [] var, double [] val, int start, int num);

    ISOS1 AddSOS1 (INumVar [] var, double [] val, string name);
    ISOS1 AddSOS1 (INumVar [] var, double [] val, int start, int num,
                         string name);

    /// <summary>
    /// Same pairing and subrange rules as AddSOS1, creating an ISOS2.
    /// </summary>
    ISOS2 AddSOS2 (INumVar [] var, double [] val);
    ISOS2 AddSOS2 (INumVar [] var, double [] val, int start, int num);

    ISOS2 AddSOS2 (INumVar [] var, double [] val, string name);
    ISOS2 AddSOS2 (INumVar [] var, double [] val, int start, int num,
                         string name);

    /// <summary>
    /// Creates the set without adding it to the model. See AddSOS1 for the adding form.
    /// </summary>
    ISOS1 SOS1 (INumVar [] var, double [] val);
    ISOS1 SOS1 (INumVar [] var, double [] val, int start, int num);

    ISOS1 SOS1 (INumVar [] var, double [] val, string name);
    ISOS1 SOS1 (INumVar [] var, double [] val, int start, int num,
                      string name);

    ISOS2 SOS2 (INumVar [] var, double [] val);
    ISOS2 SOS2 (INumVar [] var, double [] val, int start, int num);

    ISOS2 SOS2 (INumVar [] var, double [] val, string name);
    ISOS2 SOS2 (INumVar [] var, double [] val, int start, int num,
                      string name);


    /**
     * Creates a <c>Column</c> object that adds the new variable to the
     * range <c>rng</c> with coefficient <c>val</c>.
     * @see Column
     * @see #ColumnArray(IRange,double[],int,int) IMPModeler.ColumnArray(IRange,double[],int,int)
     */
    Column Column (IRange rng, double val);

    /**
     * Creates a <c>ColumnArray</c> object that adds the new variables to the
     * range <c>rng</c>.  The specified coefficients are stored in the array <c>val</c>.
     * @see ColumnArray
     * @see #ColumnArray(IRange,double[],int,int) IMPModeler.ColumnArray(IRange,double[],int,int)
     */
    ColumnArray ColumnArray (IRange rng, double [] val);
    
    /**
     * Creates a <c>ColumnArray</c> object that adds <c>num</c> new variables to the
     * range <c>rng</c>, with coefficients taken from the array <c>val</c>
     * starting at index <c>start</c>.
     * @see ColumnArray
     * @see #ColumnArray(IRange,double[]) IMPModeler.ColumnArray(IRange,double[])
     */
    ColumnArray ColumnArray (IRange rng, double [] val,
                                   int start, int num);

    /**
     * Creates a <c>Column</c> object that adds the new variable to
     * the objective function <c>obj</c> with coefficient <c>val</c>.
     * @see Column
     * @see #ColumnArray(IObjective,double[],int,int) IMPModeler.ColumnArray(IObjective,double[],int,int)
     */
    Column Column (IObjective obj, double val);

    /**
     * Creates a <c>ColumnArray</c> object that adds the new variables
     * to the objective function <c>obj</c> with coefficients <c>val</c>.
     * @see ColumnArray
     * @see #ColumnArray(IObjective,double[],int,int)
     */
    ColumnArray ColumnArray (IObjective obj, double [] val);
    
    /**
     * Creates a <c>ColumnArray</c> object that adds <c>num</c> new variables
     * to the objective function <c>obj</c>, with coefficients taken from
     * <c>val</c> starting at index <c>start</c>.
     * @see ColumnArray
     * @see #ColumnArray(IObjective,double[])
     */
    ColumnArray ColumnArray (IObjective obj, double [] val,
                                   int start, int num);

    /**
     * Creates a <c>Column</c> object that adds a column to the LP
     * matrix <c>lp</c>.  The column created is empty.
     * @see Column
     * @see #ColumnArray(IRange,double[],int,int) IMPModeler.ColumnArray(IRange,double[],int,int)
     */
    Column Column (ILPMatrix lp);
    
    /**
     * Creates a <c>Column</c> object that adds a column to the LP
     * matrix <c>lp</c>.  The column adds coefficients stored in the array <c>val</c>
     * to the rows specified by the positions in the array
     * <c>ind</c>.
     * @see Column
     * @see #ColumnArray(IRange,double[],int,int) IMPModeler.ColumnArray(IRange,double[],int,int)
     */
    Column Column (ILPMatrix lp, int [] ind, double [] val);
    

    /**
     * Creates a <c>Column</c> object that adds a column to the LP
     * matrix <c>lp</c>.  The column adds coefficients stored in the array <c>val</c>
     * to the rows specified by the positions in the array
     * <c>ind</c> from start to start+num.
     * @see Column
     * @see #ColumnArray(IRange,double[],int,int) IMPModeler.ColumnArray(IRange,double[],int,int)
     */
    Column Column (ILPMatrix lp, int [] ind, double [] val,
                         int start, int num);

    /**
     * Creates a <c>ColumnArray</c> object that adds the <c>num</c>
     * columns to the LP matrix <c>lp</c>.
     * @param num Specifies the number of columns to be created.
     * @param ind Specifies indices of elements to be entered into the matrix defined by <c>lp</c>
     * @param val Specifies values of elements to be entered into the matrix defined by <c>lp</c>
     * @see ColumnArray
     * @see #ColumnArray(IRange,double[],int,int) IMPModeler.ColumnArray(IRange,double[],int,int)
     */
    ColumnArray ColumnArray (ILPMatrix lp, int num,
                                   int [][] ind, double [][] val);

    /**
     * Creates a <c>ColumnArray</c> object that adds the <c>num</c>
     * newly created columns to the LP matrix <c>lp</c>.
     * @param num Specifies the number of columns to be created.
     * @see ColumnArray
     * @see #ColumnArray(IRange,double[],int,int) IMPModeler.ColumnArray(IRange,double[],int,int)
     */
    ColumnArray ColumnArray (ILPMatrix lp, int num);
    
    void AddToExpr (IObjective obj, INumExpr expr);
    /// <summary>
    /// Three argument orders for the same product val * var1 * var2.
    /// </summary>
    INumExpr Prod (double val, INumVar var1, INumVar var2);
    INumExpr Prod (INumVar var1, double val, INumVar var2);
    INumExpr Prod (INumVar var1, INumVar var2, double val);

    /// <summary>
    /// Both argument orders set the coefficient of var in obj to val.
    /// </summary>
    void SetLinearCoef (IObjective obj, double val, INumVar var);
    void SetLinearCoef (IObjective obj, INumVar var, double val);
    /// <summary>
    /// val and var are parallel: val[i] becomes the coefficient of var[i].
    /// </summary>
    void SetLinearCoefs (IObjective obj, double [] val, INumVar [] var);
    void SetLinearCoefs (IObjective obj, INumVar [] var, double [] val);
    /// <summary>
    /// Subrange form: only indices start through start + num - 1 of both arrays are used. For
    /// example, start 1 and num 2 set pairs 1 and 2.
    /// </summary>
    void SetLinearCoefs (IObjective obj,
                               double [] val, INumVar [] var,
                               int start, int num);
    void SetLinearCoefs (IObjective obj,
                               INumVar [] var, double [] val,
                               int start, int num);
    

    /// <summary>
    /// Range counterparts of the objective methods above, with the same argument orders and
    /// parallel-array rules.
    /// </summary>
    void AddToExpr (IRange rng, INumExpr expr);
    void SetLinearCoef (IRange rng, double val, INumVar var);
    void SetLinearCoef (IRange rng, INumVar var, double val);
    void SetLinearCoefs (IRange rng, double [] val, INumVar [] var);
    void SetLinearCoefs (IRange rng, INumVar [] var, double [] val);
    void SetLinearCoefs (IRange rng, double [] val, INumVar [] var,
                               int start, int num);
    void SetLinearCoefs (IRange rng, INumVar [] var, double [] val,
                               int start, int num);
  }
}
