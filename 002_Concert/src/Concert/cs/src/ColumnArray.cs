using System;

namespace ILOG.CONCERT {

    /**
     * %ILOG Concert objects
     *
     * The <c>ColumnArray</c> class is a primitive that can be
     * used by an application writer to add a number of new variables,
     * simultaneously, to the model.  It can be viewed as a special
     * kind of expression that represents a partial definition of a
     * set of numeric variables and their contribution to various
     * objects.  Concert Technology's method of adding variables to an
     * existing model requires that the user add the variables to
     * existing ranges or objectives as well as to all the LP matrices
     * that contain the corresponding columns.  All of this can be
     * represented by a single <c>ColumnArray</c> object and added
     * through a one-step operation.
     *
     * Two standard ways in which to create a column array are:
     *
     * * Start with a column array created by one of the
     *   IMPModeler.ColumnArray(...) methods; use <c>And</c> to add the set of
     *   columns to any number of ranges and objectives; and then use
     *   IMPModeler.NumVarArray(ColumnArray, double, double, NumVarType,
     *   string[]) to create the set of numeric variables along with
     *   their contribution to associated ranges, objectives and LP matrices.
     *
     * * Directly create a column array with objects already in the
     *   model. Then use the
     *   <c>IMPModeler.NumVarArray(ColumnArray, double, double, NumVarType, string[])</c> method to add the columns.  Use method
     *   <c>And</c> for more than one item in the same expression.
     *
     * @see Column
     */
    public abstract class ColumnArray {

        /**
         * This exception is thrown by the And method if the length of
         * the two column arrays are not the same. 
         */
        public class SizeMismatchException : Exception {
            /// <summary>
            /// Thrown only from the joining constructor when the two arrays differ in size. It
            /// carries no message.
            /// </summary>
            public SizeMismatchException() : base() {}
        } // end of class SizeMismatchException

        /// <summary>
        /// Every part of a join receives the same newvars array, so element i of each part
        /// contributes to newvars[i].
        /// </summary>
        public abstract void Install (INumVar[] newvars);
        
        /**
         * Returns the length of the column array.
         */
        internal abstract int GetSize();
        /// <summary>
        /// For a join this is the size of the left part, which the constructor has already made
        /// equal to the right part.
        /// </summary>
        public int Size {
          get { return GetSize();}
        }

        /**
         * If the receiver and parameter <c>columnArray</c> have the
         * same length, this method returns a link that joins the
         * associated ranges and objectives. That is, the first column
         * in the receiver is joined to the first element of
         * <c>columnArray</c>, and so on. 
         *
         * @param columnArray A column array to be joined. This column
         * must have the same length as the receiver. 
         */
        public virtual ColumnArray And (ColumnArray columnArray) {
            // Sizes are checked here, at join time, so a mismatch fails before anything is
            // installed. The receiver is not changed.
            return new Link (this, this, columnArray);
        }

        private class Link : ColumnArray {
            /// <summary>
            /// The first part installs before the second, on the same array.
            /// </summary>
            public override void Install (INumVar[] newvars) {
                _c1.Install (newvars);
                _c2.Install (newvars);
            }
            internal override int GetSize() {
              return _c1.GetSize();
            }
            internal Link (ColumnArray param_this, ColumnArray c1, ColumnArray c2) {
                _this = param_this;
                // The check comes before the fields are set, so a joined array of unequal parts
                // cannot exist. A null part throws NullReferenceException here instead of
                // SizeMismatchException.
                if (c1.GetSize() != c2.GetSize()) {
                    throw new SizeMismatchException ();
                }
                _c1 = c1;
                _c2 = c2;
            }
            private ColumnArray _this;
            internal ColumnArray _c1;
            internal ColumnArray _c2;
        }
    }
}
