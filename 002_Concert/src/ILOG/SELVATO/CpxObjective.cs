using System;
using System.Text;
using System.Reflection;
using System.Runtime.Serialization;

using ILOG.Concert;

namespace ILOG.SELVATO
{
	/// <summary> This class represents the objective function. This can be
	/// extracted to a problem using <code>SelvatoI#Set</code> and a
	/// feasibility problem can be treated as this class's sub-classes.
	///
	/// <para> See also <code>IMPObjective</code> and
	/// <code>IMPFeasibilityObjective</code>.
	/// </para>
	///
	/// </summary>
	[Serializable]
	public class CpxObjective:CpxAbstractObjective
	{
		internal CpxQLExpr _expr;

		public override ICopyable MakeClone(ILOG.Concert.CloneManager copy)
		{
			IModeler modeler = copy.Modeler;
			if(modeler is IMPModeler)
			{
				ILinearNumExpr objExpr = (ILinearNumExpr) copy.GetClone(_expr._lin);
				CpxQExpr qexpr = new CpxQuadNumExpr();
				for (int i = 0; i < _expr._quad.GetNum(); i++)
					qexpr.AddCoef((CpxNumVar) copy.GetClone(_expr._quad.GetNumVar1()[i]), (CpxNumVar) copy.GetClone(_expr._quad.GetNumVar2()[i]), _expr._quad.GetValues()[i]);
				CpxObjective objRes = (CpxObjective) modeler.Objective(_sense, objExpr, GetName());
				objRes._expr._quad = qexpr;
				return objRes;
			}
			else
			{
				return modeler.Objective(_sense, (INumExpr) copy.GetClone(GetExpr()), GetName());
			}
		}
		
		private void  ClearObj()
		{
			if (IsInstalledExt())
			{
				GetSelvatoI().SetObjective(GetSense(), 0, null, null, 0, null, null, null, 0.0);
			}
		}
		
		internal override void  End()
		{
			ClearObj();
            base.End();
		}
		
		public override void  SetName(System.String str)
		{
			base.SetName(str);
			if (IsInstalledExt())
				GetSelvatoI().SetObjName(str);
		}

		internal override void  RemoveVars(SelvatoIndex mark)
		{
			_expr._lin.RemoveVars(mark);
			_expr._quad.RemoveVars(mark);
		}
		
		internal override bool IsQO()
		{
			return ((_expr != null) && (_expr.GetQuadNum() > 0));
		}
		
		/// <summary> This method clones the expression and
		/// returns the copy. This method will make a clone of the
		/// expression.
		/// </summary>
		/// <returns> The clone expression.
		/// </returns>
		/// <seealso cref="IObjective.Expr"/>
		public virtual INumExpr GetExpr()
		{
			return _expr.MakeClone();
		}
		
		/// <summary> Set the objective's expression to the input numeric expression.
		/// If the expression contains any variable, the criterion does not
		/// extract this variable automatically even if this criterion has been
		/// extracted.
		///
		/// This method will make a clone of the input expression before it stores
		/// it. Therefore, for temporary expressions, it is more efficient to use
		/// <code>Property#Expr</code>.
		///
		/// </summary>
		/// <exception cref="Selvato.UnsupportedQException">This
		/// optimizer does not support non-linear expressions for objectives.
		/// Use <code>MPModeler</code> for modeling instead.
		/// </exception>
		/// <exception cref="System.NotSupportedException">The given objective's
		/// expression may contain only variables and arithmetic operations during
		/// the call to this method.
		/// </exception>
		/// <seealso cref="IObjective.Expr"/>
		public virtual void  SetExpr(INumExpr expr)
		{
			SelvatoI cpx = GetSelvatoI();

			UninstallCon();
			_expr.Clear();

			if(expr != null)
			{
				CpxQextractor visitor = new CpxQextractor(this);

				// if the expression visitor accepts it, then it extracts into _expr
				if(((CpxNumExpr) expr).Accept(visitor) == null)
					throw new System.NotSupportedException("CpxObjective for general expressions");

				_expr._lin.RemoveDuplicates();
				_expr._quad.RemoveDuplicates();
			}
			
			if (cpx != null)
				InstallCon(cpx);
		}
		
		public override INumExpr Expr
		{
			get
			{
				return GetExpr();
			}
			
			set
			{
				SetExpr(value);
			}
			
		}
		
		/// <summary> Set the coefficient of the variable in the objective function
		/// to the input value.  If the variable does not appear in the
		/// existing expression, then it is inserted.  If the
		/// supplied value is zero and the variable appears in the expression,
		/// then it is removed from the expression.
		///
		/// <para>
		/// This method will make a clone of the input expression before it stores
		/// it. Therefore, for temporary expressions, it is more efficient to use
		/// <code>Property#Expr</code>.
		/// </para>
		///
		/// </summary>
		/// <param name="val">   The coefficient .
		/// </param>
		/// <param name="var">   The variable for which the coefficient will be set.
		/// </param>
		/// <exception cref="System.NotSupportedException"> The given variable is not
		/// from this expression's environment.
		/// </exception>
		public virtual void  SetLinearCoef(double val, INumVar var)
		{
			SetLinearCoef(var, val);
		}
		
		
		/// <summary> Set the coefficient of the variable in the objective function
		/// to the input value.  If the variable does not appear in the
		/// existing expression, then it is inserted.  If the
		/// supplied value is zero and the variable appears in the expression,
		/// then it is removed from the expression.
		///
		///
		/// <para>
		/// This method will make a clone of the input expression before it stores
		/// it. Therefore, for temporary expressions, it is more efficient to use
		/// <code>Property#Expr</code>.
		/// </para>
		///
		/// </summary>
		/// <param name="ivar">   The variable for which the coefficient will be set.
		/// </param>
		/// <param name="val">   The coefficient .
		/// </param>
		/// <exception cref="System.NotSupportedException"> The given variable is not
		/// from this expression's environment.
		/// </exception>
		public virtual void  SetLinearCoef(INumVar ivar, double val)
		{
			CpxNumVar cvar = (CpxNumVar) ivar;

			int index = _expr._lin.Find(cvar);
			if (index < 0)
			{
				if (IsInstalledExt())
					GetSelvatoI().UseVar(cvar, true);
				if (val != 0.0)
					_expr._lin.AddCoef(cvar, val);
			}
			else if (val != 0.0)
				_expr._lin.SetCoef(index, val);
			else
				_expr._lin.Remove(index);

			if (IsInstalledExt())
				GetSelvatoI().SetObjCoef(cvar.GetVarIndex(), val);
		}
		
		
		/// <summary> Set the coefficient of the product of two variables which
		/// appears in the objective function
		/// to the input value.  If the variable does not appear in the
		/// existing expression, then it is inserted.  If the supplied
		/// value is zero and the variable appears in the expression, then it
		/// is removed from the expression.
		///
		/// <para>
		/// This method will make a clone of the input expression before it stores
		/// it. Therefore, for temporary expressions, it is more efficient to use
		/// <code>Property#Expr</code>.
		/// </para>
		///
		/// </summary>
		/// <param name="val">   The coefficient .
		/// </param>
		/// <param name="var1">  The first variable in the product term.
		/// </param>
		/// <param name="var2">  The second variable in the product term.
		/// </param>
		/// <exception cref="System.NotSupportedException"> Either of the given variables is
		/// not from this expression's environment.
		/// </exception>
		public virtual void  SetQuadCoef(double val, CpxNumVar var1, CpxNumVar var2)
		{
			int index = _expr._quad.FindSymmetricCoef(var1, var2, 0);
			if (index < 0)
			{
				/* var1*var2 was not found */
				if (val != 0.0)
				{
					/*add the new term */
					_expr._quad.AddCoef(var1, var2, val);
					if (IsInstalledExt())
					{
						if (_expr.GetQuadNum() > 1)
						{
							GetSelvatoI().UseVar(var1, true);
							if (var1 != var2)
								GetSelvatoI().UseVar(var2, true);
							GetSelvatoI().SetObjQCoef(var1.GetVarIndex(), var2.GetVarIndex(), val);
						}
						else
						{
							SelvatoI cpx = GetSelvatoI();
							UninstallCon();
							InstallCon(cpx);
						}
					}
				}
			}
			else
			{
				/* var1*var2 was found */
				if (val != 0.0)
				{
					/* replace the existing coefficient with val */
					_expr._quad.SetCoef(index, val);
					if (IsInstalledExt())
						GetSelvatoI().SetObjQCoef(var1.GetVarIndex(), var2.GetVarIndex(), val);
				}
				else
				{
					/* remove the coefficient val */
					_expr._quad.Remove(index);
					if (IsInstalledExt())
					{
						if (_expr.GetQuadNum() > 0)
						{
							GetSelvatoI().SetObjQCoef(var1.GetVarIndex(), var2.GetVarIndex(), 0.0);
							GetSelvatoI().UnUseVar(var1);
							if (var1 != var2)
								GetSelvatoI().UnUseVar(var2);
						}
						else
						{
							SelvatoI cpx = GetSelvatoI();
							UninstallCon();
							InstallCon(cpx);
						}
					}
				}
			}
		}
		
		
		/// <summary> Set the coefficient of an array of variables in the objective
		/// function to the input array of values.
		/// </summary>
		/// <param name="val">   The coefficients.
		/// </param>
		/// <param name="var">   The variables.
		/// </param>
		/// <seealso cref="SetLinearCoef(double,INumVar)"/>
		/// <seealso cref="SetLinearCoef(INumVar,double)"/>
		/// <seealso cref="SetLinearCoefs(double[],INumVar[])"/>
		/// <seealso cref="SetLinearCoefs(INumVar[],double[])"/>
		/// <seealso cref="SetLinearCoefs(double[],INumVar[],int,int)"/>
		public virtual void  SetLinearCoefs(double[] val, INumVar[] var)
		{
			SetLinearCoefs(var, val, 0, var.Length);
		}
		
		/// <summary> Set the coefficient of an array of variables in  the objective
		/// function to the input array of values.
		/// </summary>
		/// <param name="var">   The variables.
		/// </param>
		/// <param name="val">   The coefficients.
		/// </param>
		/// <seealso cref="SetLinearCoef(double,INumVar)"/>
		/// <seealso cref="SetLinearCoef(INumVar,double)"/>
		/// <seealso cref="SetLinearCoefs(double[],INumVar[])"/>
		/// <seealso cref="SetLinearCoefs(INumVar[],double[],int,int)"/>
		/// <seealso cref="SetLinearCoefs(double[],INumVar[],int,int)"/>
		public virtual void  SetLinearCoefs(INumVar[] var, double[] val)
		{
			SetLinearCoefs(var, val, 0, var.Length);
		}
		
		
		/// <summary> Set the coefficient of an array of variables in the objective
		/// function to the input array of values. The first
		/// variable and the first value are specified in the inputs; the number of
		/// variables and values is also
		/// specified.
		/// </summary>
		/// <param name="val">   The coefficients.
		/// </param>
		/// <param name="var">   The variables.
		/// </param>
		/// <param name="start"> The index within the array of the first variable to extract.
		/// </param>
		/// <param name="num">   The number of variables and coefficients to extract.
		/// </param>
		/// <seealso cref="SetLinearCoef(double,INumVar)"/>
		/// <seealso cref="SetLinearCoef(INumVar,double)"/>
		/// <seealso cref="SetLinearCoefs(double[],INumVar[])"/>
		/// <seealso cref="SetLinearCoefs(INumVar[],double[])"/>
		/// <seealso cref="SetLinearCoefs(INumVar[],double[],int,int)"/>
		public virtual void  SetLinearCoefs(double[] val, INumVar[] var, int start, int num)
		{
			SetLinearCoefs(var, val, start, num);
		}

		/// <summary> Sets the coefficient of an array of variables in the objective
		/// function to the input array of values. The first
		/// variable and the first value are specified in the inputs; the number of
		/// variables and values is also
		/// specified.
		/// </summary>
		/// <param name="var">   The variables.
		/// </param>
		/// <param name="val">   The coefficients.
		/// </param>
		/// <param name="start"> The index within the array of the first variable to extract.
		/// </param>
		/// <param name="num">   The number of variables and coefficients to extract.
		/// </param>
		/// <seealso cref="SetLinearCoef(double,INumVar)"/>
		/// <seealso cref="SetLinearCoef(INumVar,double)"/>
		/// <seealso cref="SetLinearCoefs(double[],INumVar[])"/>
		/// <seealso cref="SetLinearCoefs(INumVar[],double[])"/>
		/// <seealso cref="SetLinearCoefs(double[],INumVar[],int,int)"/>
		public virtual void  SetLinearCoefs(INumVar[] var, double[] val, int start, int num)
		{
			int i;
			_expr._lin.MarkVars();
			SelvatoIndex[] set_linear_array = new SelvatoIndex[start + num];
			int end = start + num;
			for (i = start; i < end; i++)
			{
				CpxNumVar v = (CpxNumVar) var[i];
				if (v.IsMarked())
				{
					_expr._lin.SetCoef(v.GetVarIndexValue(), val[i]);
					set_linear_array[i] = v.GetOriginalIndex();
				}
				else
				{
					if (IsInstalledExt())
					{
						GetSelvatoI().UseVar(v, true);
						set_linear_array[i] = v.GetVarIndex();
					}
					v.Mark(-1); // need to mark only if it is not already in terms
					_expr._lin.AddCoef(v, val[i]);
				}
			}
			_expr._lin.UnmarkVars();
			if (IsInstalledExt())
				GetSelvatoI().SetObjCoefs(set_linear_array, val, start, num);

			/* remove unnecessary zero coefs */
			double[] lval = _expr._lin.GetValues();
			CpxNumVar[] lvar = _expr._lin.GetNumVars();
			int lnum = _expr._lin.GetNum();
			end = 0;
			for (i = 0; i < lnum; i++)
			{
				if (lval[i] != 0.0)
				{
					lval[end] = lval[i];
					lvar[end] = lvar[i];
					end++;
				}
			}
			_expr._lin._num = end;
			for (i = end; i < lnum; i++)
				lvar[i] = null;
		}
		
		/// <summary> Add the input expression to the existing expression. It is efficient
		/// to use the subtraction operator in the input expression when extracting
		/// a new program into Cpxe or Selvato.
		///
		/// <para>
		/// This method will make a clone of the input expression before it stores
		/// it. Therefore, for temporary expressions, it is more efficient to use
		/// <code>Property#Expr</code>.
		/// </para>
		///
		/// </summary>
		/// <param name="expr">  expression to be added to the overall
		/// objective function.
		/// </param>
		/// <exception cref="NotSupportedException"> The input expression contains
		/// term(s) that cannot be extracted.
		/// </exception>
		public virtual void  AddToExpr(INumExpr expr)
		{
			SelvatoI cpx = GetSelvatoI();
			UninstallCon();

			CpxQextractor visitor = new CpxQextractor(this);
			if(((CpxNumExpr) expr).Accept(visitor) == null)
				throw new NotSupportedException("CpxObjective for general expressions");
			_expr._lin.RemoveDuplicates();

			if (cpx != null)
				InstallCon(cpx);
		}
		
		/// <summary> Sets a zero expression. Clears all linear, quadratic and all numbers
		/// in the objective.
		///
		/// </summary>
		/// <seealso cref="IObjective.Expr"/>
		private void  ClearExprInternal()
		{
			SelvatoI cpx = GetSelvatoI();
			UninstallCon();

			_expr._lin.Clear();
			_expr._quad.Clear();
			_expr._lin._const = 0.0;

			if (cpx != null)
				InstallCon(cpx);
		}

		public override void  ClearExpr()
		{
			ClearExprInternal();
		}

		/// <summary> Make a Column from a value for this objective function.
		///
		/// </summary>
		/// <param name="val">   The objective coefficient of the new variable.
		/// </param>
		/// <returns> The newly constructed Column.
		/// </returns>
		public virtual Column MakeColumn(double val)
		{
			return new ObjColumn(this, val);
		}
		
		/// <summary> Make a Column array from an array of values for this objective
		/// function.
		///
		/// </summary>
		/// <param name="val">   An array of objective coefficients.
		/// </param>
		/// <param name="start"> The index of the first value to use.
		/// </param>
		/// <param name="num">   The number of values to use.
		/// </param>
		/// <returns> The newly constructed ColumnArray.
		/// </returns>
		public virtual ColumnArray MakeColumnArray(double[] val, int start, int num)
		{
			return new ObjColumnArray(this, val, start, num);
		}

		// CpxObjective.ObjColumn
		private class ObjColumn : Column
		{
			internal CpxObjective _obj;
			internal double _val;
			
			internal ObjColumn(CpxObjective obj, double val)
			{
				_obj = obj;
				_val = val;
			}
			
			public override void  Install(INumVar var)
			{
				_obj.AddNewToExpr((CpxNumVar) var, _val);
			}
		}

		// CpxObjective.ObjColumnArray
		private class ObjColumnArray : ColumnArray
		{
			internal CpxObjective _obj;
			internal double[] _val;
			internal int _start;
			internal int _num;
			
			internal ObjColumnArray(CpxObjective obj, double[] val, int start, int num)
			{
				_obj = obj;
				_val = val;
				_start = start;
				_num = num;
			}
			
			override internal int GetSize()
			{
				return _num;
			}
			
			public override void  Install(INumVar[] ilovar)
			{
				double[] val = new double[_num];
				Array.Copy(_val, _start, val, 0, _num);
				
				_obj.AddNewToExpr(ilovar, val, 0, _num);
			}
		}
		
		
		private static readonly System.String UNSUPPORTED_MSG = "not supported for single objective";
		
		protected internal CpxObjective(ILOG.Concert.ObjectiveSense sense, CpxNumExpr expr , System.String name):base(sense, name)
		{
			_expr = new CpxQLNumExpr();
			if (expr != null)
				SetExpr(expr);
		}
		
		internal virtual void  DeleteColumn(CpxNumVar var)
		{
			_expr.Remove(var);
		}
		
		public virtual void  DeleteColumns(CpxNumVar[] var, int beg, int num)
		{
			int end = beg + num;
			int i;
			for (i = beg; i < end; i++) var[i].Mark(-1);
			_expr._lin.RemoveMarked();
			_expr._quad.RemoveMarked();
			for (i = beg; i < end; i++) var[i].Unmark();
		}
		
		internal virtual CpxNumVar[] GetVars()
		{
			int lin_num = _expr.GetLinearNum();
			int quad_num = _expr.GetQuadNum();
			CpxNumVar[] res = new CpxNumVar[lin_num + 2 * quad_num];
			if (lin_num > 0)
				Array.Copy(_expr.GetLinearVars(), 0, res, 0, lin_num);
			if (quad_num > 0)
			{
				Array.Copy(_expr.GetQuadVar1(), 0, res, lin_num, quad_num);
				Array.Copy(_expr.GetQuadVar2(), 0, res, lin_num + quad_num, quad_num);
			}
			return res;
		}
		
		# region State maintenance
		internal virtual void  AddNewToExpr(CpxNumVar var, double val)
		{
			_expr._lin.AddCoef(var, val);
			if (IsInstalledExt())
			{
				GetSelvatoI().UseVar(var, true);
				GetSelvatoI().SetObjCoef(var.GetVarIndex(), val);
			}
		}
		
		internal virtual void  AddNewToExpr(INumVar[] var, double[] val, int start, int num)
		{
			int end = start + num;
			CpxNumVar[] cvar = new CpxNumVar[end];
			for (int i = start; i < end; i++) cvar[i] = (CpxNumVar) var[i];
			_expr._lin.AddCoefs(cvar, val, start, num);
			if (IsInstalledExt())
			{
				GetSelvatoI().UseVars(cvar, start, num, true);
				SelvatoIndex[] index = new SelvatoIndex[end];
				for (int i = start; i < end; i++)
					index[i] = cvar[i].GetVarIndex();
				GetSelvatoI().SetObjCoefs(index, val, start, num);
			}
		}
		
		internal override void  InstallCon(SelvatoI cpx)
		{
			InstallCon(cpx, null);
		}
		
		
		internal virtual void  InstallCon(SelvatoI cpx, MultiObjArg multiObjArg)
		{
			bool multiObj = (multiObjArg != null);
			cpx.CheckSelvatoI(this);
			if (IsInstalledExt())
				return;
			
			/* install this environment variables */
			
			SetSelvatoI(cpx);
			CpxNumVar[] var = GetVars();
			if (var != null)
				cpx.UseVars(var, 0, var.Length, true);
			
			/* install this environment constriant rows and coefficients */
			
			int lnum = _expr._lin.GetNum();
			SelvatoIndex[] lvar = new SelvatoIndex[lnum];
			CpxNumVar[] vvar = _expr._lin.GetNumVars();
			for (int i = 0; i < lnum; i++)
			{
				lvar[i] = vvar[i].GetVarIndex();
			}
			int qnum = _expr._quad.GetNum();
			if (qnum > 0)
			{
				if (multiObj)
					throw new Selvato.UnsupportedQException(_expr);
				CpxNumVar[] qvar1 = _expr._quad.GetNumVar1();
				CpxNumVar[] qvar2 = _expr._quad.GetNumVar2();
				SelvatoIndex[] qind1 = new SelvatoIndex[qnum];
				SelvatoIndex[] qind2 = new SelvatoIndex[qnum];
				for (int i = 0; i < qnum; i++)
				{
					qind1[i] = qvar1[i].GetVarIndex();
					qind2[i] = qvar2[i].GetVarIndex();
				}
				cpx.SetObjective(GetSense(), lnum, lvar, _expr.GetLinearVals(), qnum, _expr.GetQuadVals(), qind1, qind2, _expr._lin._const);
			}
			else
			{
				if (multiObj)
					cpx.SetMultiObj(multiObjArg.num, lvar, _expr._lin.GetValues(), _expr._lin._const, multiObjArg.weight, multiObjArg.priority, multiObjArg.absTol, multiObjArg.relTol);
				else
					cpx.SetObjective(GetSense(), lnum, lvar, _expr._lin.GetValues(), 0, null, null, null, _expr._lin._const);
			}
		}
		
		internal override void  UninstallCon()
		{
			if (IsInstalledExt())
			{
				ClearObj();
				CpxNumVar[] var = GetVars();
				if (var != null)
				{
					GetSelvatoI().UnUseVars(var, 0, var.Length);
				}
				SetSelvatoI(null);
			}
		}

		internal sealed class MultiObjArg
		{
			internal int    num;
			internal double weight;
			internal int    priority;
			internal double absTol;
			internal double relTol;

			public MultiObjArg (int num, 
								double weight, 
								int priority,
								double absTol,
								double relTol)
			{
				this.num       = num;
				this.weight    = weight;
				this.priority  = priority;
				this.absTol    = absTol;
				this.relTol    = relTol;
			}
		}
#endregion
		
		public override System.String ToString()
		{
			System.Text.StringBuilder sbuf = new System.Text.StringBuilder();
			if (_sense == ObjectiveSense.Minimize)
				sbuf.Append("IloMinimize ");
			else
				sbuf.Append("IloMaximize ");
			if (GetName() != null) sbuf.Append(GetName());
			sbuf.Append(" : ");
			sbuf.Append(_expr._lin);
			for (int i = 0; i < _expr._quad._num; i++)
			{
				sbuf.Append(" ");
				double v = _expr._quad._val[i];
				if (v < 0.0)
					sbuf.Append(v);
				else
				{
					sbuf.Append("+");
					sbuf.Append(v);
				}
				sbuf.Append("*");
				sbuf.Append(_expr._quad._var1[i]);
				sbuf.Append("*");
				sbuf.Append(_expr._quad._var2[i]);
			}
			return sbuf.ToString();
		}
		
		
		public  void  GetObjectData(SerializationInfo serInfo, StreamingContext streamContext)
		{
			MemberInfo[] objDataMembers = System.Runtime.Serialization.FormatterServices.GetSerializableMembers(typeof(CpxExtractable));
			object[] objData = System.Runtime.Serialization.FormatterServices.GetObjectData(this, objDataMembers);
			serInfo.AddValue("BaseData", objData);
			
			if (_sense == ObjectiveSense.Minimize)
				serInfo.AddValue("_sense", 1);
			else
				serInfo.AddValue("_sense", -1);
			serInfo.AddValue("_expr", _expr);
		}
		public CpxObjective(SerializationInfo info, StreamingContext ctxt)
		{
			MemberInfo[] objDataMembers = System.Runtime.Serialization.FormatterServices.GetSerializableMembers(typeof(CpxExtractable));
			
			object[] objData = (object[]) info.GetValue("BaseData", typeof(object[]));
			System.Runtime.Serialization.FormatterServices.PopulateObjectMembers(this, objDataMembers, objData);
			
			int senseValue = (int) info.GetValue("_sense", typeof(int));
			
			if (senseValue > 0)
				_sense = ObjectiveSense.Minimize;
			else
				_sense = ObjectiveSense.Maximize;
			
			_expr = (CpxQLExpr) info.GetValue("_expr", typeof(CpxQLExpr));
		}
		public override double Constant
		{
			get
			{
				return _expr._lin._const;
			}
			
			set
			{
				SelvatoI cpx = GetSelvatoI();
				UninstallCon();
				_expr._lin._const = value;
				if (cpx != null)
					InstallCon(cpx);
			}
			
		}
		/* Return true if this objective function has multiple criteria */
		public override bool IsMultiCrit
		{
			get
			{
				return false; /* CpxObjective denotes single-criterion objective function */
			}
		}
		
		/* Get number of criteria in this objective function */    
		public override int NumCriteria
		{
			get
			{
				// This is a single-criterion objective function
				throw new System.NotSupportedException(UNSUPPORTED_MSG);
			}
		}
		
		/* Get i-th criteria (numerical expression) in this objective function */
		public override INumExpr GetCriterion(int i)
		{
			throw new System.NotSupportedException(UNSUPPORTED_MSG);
		}
	}
	
	internal sealed class CpxQextractor : CpxExprVisitor
	{
		internal CpxQLExpr _expr;
		internal CpxQTermExtractor _term;
		
		internal CpxQextractor(CpxObjective obj)
		{
			_expr = obj._expr;
			_term = new CpxQTermExtractor();
		}
		
		internal CpxQextractor()
		{
			_term = new CpxQTermExtractor();
			_expr = new CpxQLNumExpr();
		}
		
		public System.Object VisitNumVar(CpxNumVar var)
		{
			_expr._lin.AddCoef(var, 1.0);
			return this;
		}
		
		public System.Object VisitLinearExpr(CpxLinearExpr scalprod)
		{
			_expr._lin.AddCoefs(scalprod);
			_expr._lin._const += scalprod._const;
			return this;
		}
		
		public System.Object VisitNegative(CpxNegative neg)
		{
			System.Object res;
			CpxLinearExpr lsav = _expr._lin;
			CpxQExpr qsav = _expr._quad;
			_expr._lin = new CpxLinearNumExpr(null, null, 0, 0, 0.0);
			_expr._quad = new CpxQuadNumExpr();
			try
			{
				if ((res = neg.GetExpr().Accept(this)) == null)
				{
					_expr._lin = lsav;
					_expr._quad = qsav;
					return null;
				}
				_expr._lin.ScaleBy(- 1.0);
				_expr._quad.ScaleBy(- 1.0);
				lsav.AddCoefs(_expr._lin);
				qsav.AddCoefs(_expr._quad);
				lsav._const -= _expr._lin._const;
			}
			finally
			{
				_expr._lin = lsav;
				_expr._quad = qsav;
			}
			return this;
		}
		
		public System.Object VisitLinkedExpr(CpxLinkedExpr expr)
		{
			System.Object res = null;
			for (CpxLinkedExpr.Link e = expr.first; e != expr.last; e = e.next)
			{
				// skip from the beginning
				if ((res = e.expr.Accept(this)) == null)
					return null;
			}
			if (expr.last != null)
			{
				if ((res = expr.last.expr.Accept(this)) == null)
					return null;
			}
			return res;
		}
		
		public System.Object VisitQTerm(CpxQTerm q)
		{
			_expr._quad.AddCoef(q.GetVar1(), q.GetVar2(), q.GetVal());
			return this;
		}
		
		public System.Object VisitQExpr(CpxQExpr q)
		{
			_expr._quad.Add(q);
			return this;
		}
		
		// CpxQextractor.VisitQLExpr
		public System.Object VisitQLExpr(CpxQLExpr ql)
		{
			VisitLinearExpr(ql._lin);
			return VisitQExpr(ql._quad);
		}
		
		public System.Object VisitMult(CpxMult neg)
		{
			_term.Clear();
			if (neg.Accept(_term) != null)
			{
				_term.Install(_expr._lin, _expr._quad);
				return this;
			}
			
			System.Object res;
			CpxLinearExpr lsav = _expr._lin;
			
			CpxLinearExpr llin = new CpxLinearNumExpr(null, null, 0, 0, 0.0);
			CpxLinearExpr rlin = new CpxLinearNumExpr(null, null, 0, 0, 0.0);
			
			CpxQExpr qsav = _expr._quad;
			
			CpxQExpr lquad = new CpxQuadNumExpr();
			CpxQExpr rquad = new CpxQuadNumExpr();
			
			try
			{
				// silly if's to make sure that there are not more method calls than necessary
				_expr._lin = llin;
				_expr._quad = lquad;
				if ((res = neg.GetRight().Accept(this)) == null)
				{
					_expr._lin = lsav;
					_expr._quad = qsav;
					return null;
				}
				_expr._lin = rlin;
				_expr._quad = rquad;
				if ((res = neg.GetLeft().Accept(this)) == null)
				{
					_expr._lin = lsav;
					_expr._quad = qsav;
					return null;
				}
			}
			finally
			{
				_expr._lin = lsav;
				_expr._quad = qsav;
			}
			
			// simply handle exprs with simple const linear parts
			if (llin._const != 0.0)
			{
				rlin.ScaleBy(llin._const);
				_expr._lin.AddCoefs(rlin);
				rlin.ScaleBy(1 / llin._const);
				rquad.ScaleBy(llin._const);
				qsav.AddCoefs(rquad.GetNumVar1(), rquad.GetNumVar2(), rquad.GetValues(), 0, rquad.GetNum());
				rquad.ScaleBy(1 / llin._const);
				_expr._lin._const += llin._const * rlin._const;
			}
			
			if (llin.GetNum() > 0)
			{
				if (rquad.GetNum() > 0)
					return null; // quad disallowed
				if (rlin.GetNum() > 0)
				{
					// lin * lin ===> quad
					int ln = llin.GetNum();
					double[] vl = llin.GetValues();
					CpxNumVar[] vr = llin.GetNumVars();
					
					int rn = rlin.GetNum();
					double[] vrv = rlin.GetValues();
					CpxNumVar[] vrr = rlin.GetNumVars();
					
					int len = ln * rn;
					double[] nv = new double[len];
					CpxNumVar[] nv1 = new CpxNumVar[len];
					CpxNumVar[] nv2 = new CpxNumVar[len];
					
					int pos = 0;
					for (int i = 0; i < ln; i++)
						for (int j = 0; j < rn; j++)
						{
							nv[pos] = vl[i] * vrv[j];
							nv1[pos] = vr[i];
							nv2[pos] = vrr[j];
							++pos;
						}
					qsav.AddCoefs(nv1, nv2, nv, 0, len);
				}
				if (rlin._const != 0.0)
				{
					// lin * const  ==>  lin
					llin.ScaleBy(rlin._const);
					_expr._lin.AddCoefs(llin);
					llin.ScaleBy(1 / rlin._const);
				}
			}
			if (lquad.GetNum() > 0)
			{
				if (rquad.GetNum() > 0 || rlin.GetNum() > 0)
					return null;
				if (rlin._const != 0.0)
				{
					// quad * const ===> quad
					lquad.ScaleBy(rlin._const);
					_expr._quad.AddCoefs(lquad);
					lquad.ScaleBy(1 / rlin._const);
				}
			}
			
			return this;
		}
		
		public System.Object VisitConst(CpxConstExpr neg)
		{
			_expr._lin._const += neg.GetValue();
			return this;
		}
	}
	
	internal class CpxQTermExtractor : CpxExprVisitor
	{
		internal CpxNumVar var1; // this should be greater than  or equal to var2
		internal CpxNumVar var2;
		internal double val;
		
		internal CpxQTermExtractor()
		{
		}
		
		public virtual void Clear()
		{
			var1 = var2 = null;
			val = 1.0;
		}
		
		public virtual System.Object VisitNumVar(CpxNumVar var)
		{
			if (var1 == null)
				var1 = var;
			else if (var2 == null)
				var2 = var;
			else
				return null;
			return this;
		}
		
		public virtual System.Object VisitLinearExpr(CpxLinearExpr sc)
		{
			if (sc.GetNum() == 0)
				val *= sc._const;
			else
			{
				if (sc._const != 0.0 || sc.GetNum() != 1)
					return null;
				if (VisitNumVar(sc.GetNumVars()[0]) == null)
					return null;
				val *= sc.GetValues()[0];
			}
			return this;
		}
		
		public virtual System.Object VisitNegative(CpxNegative neg)
		{
			val *= - 1.0;
			return neg.GetExpr().Accept(this);
		}
		
		public virtual System.Object VisitLinkedExpr(CpxLinkedExpr expr)
		{
			// will not be done when creating a quad expression
			return null;
		}
		
		public virtual System.Object VisitMult(CpxMult neg)
		{
			if (neg.GetRight().Accept(this) != null)
				return neg.GetLeft().Accept(this);
			return null;
		}
		
		public virtual System.Object VisitQTerm(CpxQTerm q)
		{
			if (var1 != null || var2 != null)
				return null;
			var1 = q.GetVar1();
			var2 = q.GetVar2();
			val *= q.GetVal();
			return this;
		}
		
		public virtual System.Object VisitQExpr(CpxQExpr q)
		{
			if (q.GetNum() > 1)
				return null;
			if (q.GetNum() == 1)
			{
				// have to have either 0 or 1 quad terms
				if (var1 != null || var2 != null)
					return null;
				var1 = q.GetNumVar1()[0];
				var2 = q.GetNumVar2()[0];
				val *= q.GetValues()[0];
			}
			return this;
		}
		
		// CpxQTermExtractor.VisitQLExpr
		public virtual System.Object VisitQLExpr(CpxQLExpr ql)
		{
			if (VisitLinearExpr(ql._lin) != null)
				return VisitQExpr(ql._quad);
			return null;
		}
		
		public virtual System.Object VisitConst(CpxConstExpr neg)
		{
			val *= neg.GetValue();
			return this;
		}
		
		public virtual void Install(CpxLinearExpr linear, CpxQExpr quad)
		{
			if (var1 == null)
				if (var2 == null)
					linear._const += val;
				else
					linear.AddCoef(var2, val);
			else if (var2 == null)
				linear.AddCoef(var1, val);
			else
				quad.AddCoef(var1, var2, val);
		}
	}
}
