namespace ILOG.CONCERT {

   /** 
    *  %ILOG Concert objects
    *
    *  The <c>Column</c> class is a primitive that can be used by an
    *  application writer to add a new variable to the model
    *  conveniently. It can be viewed as a special kind of expression
    *  that represents a partial definition of a numeric variable and
    *  its contribution to various objects.  Concert Technology's
    *  method of adding a variable to an existing model requires that
    *  the user add the variable to an existing range or objectives as
    *  well as to all the LP matrices that contain the corresponding
    *  column.  All of this can be represented by a single
    *  <c>Column</c> object and added through a one-step operation.
    *
    *  Two standard ways in which to create a column are:
    *
    *  * Start with a column created by one of the
    *    IMPModeler.Column(...) methods; use <c>And</c> to
    *    add the column to any number of ranges and objectives; and then use
    *    IMPModeler.NumVar(Column, double, double) to create the numeric
    *    variable along with its contribution to associated
    *    ranges, objectives and LP matrices.
    *
    *  * Directly create a column with objects already in the
    *    model. Then use the <c>IMPModeler.NumVar(Column, ...)</c>
    *    methods to add the column.  Use method <c>And</c> for
    *    more than one item in the same expression.
    *
    * @see ColumnArray
    */
    public abstract class Column {
        /// <summary>
        /// Applies this column's contribution to var. For a joined column, each part installs in
        /// turn on the same variable.
        /// </summary>
        public abstract void Install (INumVar var);

        /** 
         * Returns a new <c>Column</c> joining <c>this</c> to parameter
         * <c>column</c>; installing it installs both columns.
         *
         * @see Column
         * @see IMPModeler#LPMatrix(string) IMPModeler.LPMatrix(string)
         * @see IMPModeler#Range(double,double,string) IMPModeler.Range(double,double,string)
         * @see IMPModeler#Objective(ObjectiveSense,string) IMPModeler.Objective(ObjectiveSense,string)
         */
        public virtual Column And (Column column) {
            // The receiver is not changed; a new Link is returned. Chaining a.And(b).And(c) nests
            // to the left, so installation runs a, then b, then c.
            return new Link (this, this, column);
        }

        private class Link : Column {
            /// <summary>
            /// Left runs before right, which keeps the order in which the columns were joined. A
            /// null right is not rejected when joining and only fails here.
            /// </summary>
            public override void Install (INumVar var) {
                _left.Install (var);
                _right.Install (var);
            }
            internal Link (Column param_this, Column left, Column right) {
                _this = param_this;
                _left = left;
                _right = right;
            }
            private Column _this;
            internal Column _left;
            internal Column _right;
        }

    }
}
