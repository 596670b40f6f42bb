/*
 * Represents a decision variable whose bounds and type are kept locally and sent to the engine
 * once the variable has a SelvatoI. Bounds are doubles clamped to ±SelvatoI.Infinity. Min and Max
 * are integer views of them, rounded inward. The type is one code byte, which a conversion set
 * through SetConversions can override. SetIndex attaches the column index and engine, and End,
 * SetName and the setters act on both. Mark and Unmark install and remove a TmpIndex, and while
 * _varIndex holds one, GetModelIndex reports the original index it wraps.
 */
namespace ILOG.SELVATO {
	using System;
	using System.Runtime.CompilerServices;
	using System.Text;

	using ILOG.Concert;

	[Serializable]
	public class CpxNumVar : CpxExtractable, CpxNumExpr, INumVar, IIntVar, IIntCollectionVar {
		internal double _lb;
		internal double _ub;
		/// <summary>
		/// Type code byte, either taken from _TypeByte or supplied raw by a constructor; GetVarType
		/// maps it back to a NumVarType.
		/// </summary>
		internal byte _type;
		[NonSerialized()] internal SelvatoIndex _varIndex;
		/// <summary>
		/// Conversion set by SetConversions; when non-null, GetConvType and GetCpxType report it
		/// instead of _type.
		/// </summary>
		private NumVarType _conv;

		/// <summary>
		/// GetTypeByte indexes this table by NumVarType.GetTypeValue(), so its order must follow
		/// those values.
		/// </summary>
		private static byte[] _TypeByte = new byte[] { (byte)'C',
                                                       (byte)'I',
                                                       (byte)'B'};

		// End
		internal override void End() {
			// Only a variable attached to an engine has a column to delete; clearing the index
			// afterwards makes a later call skip the deletion.
			if (GetSelvatoI() != null && _varIndex != null) {
				GetSelvatoI().DelColumn(_varIndex);
				_varIndex = null;
			}
			base.End();
		}

		// makeClone
		public override ICopyable MakeClone(CloneManager copy) {
			// The clone gets the same bounds, declared type and name from the clone manager's
			// modeler; a pending conversion is not carried over.
			return copy.Modeler.NumVar(GetLB(), GetUB(), GetVarType(),
				GetName());
		}

		internal virtual void RemoveVars(SelvatoIndex mark) {
			// Variables that hold sub-expressions, such as CpxSubVar, override this; a plain
			// variable has nothing to remove.
			throw new System.NotSupportedException("this should not happen");
		}

		// Accept
		public virtual object Accept(CpxExprVisitor v) {
			return v.VisitNumVar(this);
		}

		// SetName
		public override void SetName(string str) {
			base.SetName(str);
			// The column name is pushed to the engine only once the variable is installed and has
			// an index.
			if (IsInstalledExt() && _varIndex != null) {
				GetSelvatoI().SetColName(_varIndex, str);
			}
		}


		// GetLB
		public virtual double GetLB() {
			return _lb;
		}

		// getMin
		public virtual int GetMin() {
			// Rounds the lower bound up: 2.3 gives (int)(3.3 - 1e-10) = 3, 2.0 gives
			// (int)(2.9999999999) = 2, and -2.7 truncates toward zero to -2. Anything at or below
			// -Int32.MaxValue gives -Int32.MaxValue.
			if (_lb >= 0)
				return (int)(_lb + 1.0 - 1e-10);
			else if (_lb > -Int32.MaxValue)
				return (int)_lb;
			return -Int32.MaxValue;
		}

		// GetUB
		public virtual double GetUB() {
			return _ub;
		}

		public virtual int GetMax() {
			// Rounds the upper bound down: -2.3 gives (int)(-3.3 + 1e-10) = -3, and 2.7 truncates
			// to 2. Anything at or above Int32.MaxValue gives Int32.MaxValue.
			if (_ub < 0)
				return (int)(_ub - 1.0 + 1e-10);
			else if (_ub < Int32.MaxValue)
				return (int)_ub;
			return Int32.MaxValue;
		}

		// LB
		public double LB {
			get {
				return GetLB();
			}
			set {
				SetLB(value);
			}
		}


		public double UB {
			get {
				return GetUB();
			}
			set {
				SetUB(value);
			}
		}


		public int Min {
			get {
				return GetMin();
			}
			set {
				SetMin(value);
			}
		}


		public int Max {
			get {
				return GetMax();
			}
			set {
				SetMax(value);
			}
		}

		// GetVarType
		public virtual NumVarType GetVarType() {
			// Two codes map to Float and two to Int; every other byte, including the B stored for
			// Bool, falls through to Bool.
			if (_type == 'S' || _type == 'C')
				return NumVarType.Float;
			if (_type == 'N' || _type == 'I')
				return NumVarType.Int;

			return NumVarType.Bool;
		}


		public NumVarType Type {
			get {
				return GetVarType();
			}
		}

		// setLB
		public virtual void SetLB(double lb) {
			// Values at or below minus SelvatoI.Infinity are stored as exactly minus infinity,
			// which ToString prints as -infinity.
			if (lb <= - SelvatoI.Infinity) {
				_lb = - SelvatoI.Infinity;
			}
			else {
				_lb = lb;
			}
			if (GetSelvatoI() != null) {
				// The engine receives GetCpxLB(), which is the stored value unless a subclass
				// overrides it.
				GetSelvatoI().SetLB(_varIndex, GetCpxLB());
			}
		}


		public virtual void SetMin(int lb) {
			// Int32.MinValue and Int32.MinValue + 1 both mean unbounded below, which matches
			// GetMin never reporting less than -Int32.MaxValue.
			if (lb <= Int32.MinValue + 1) {
				SetLB(- SelvatoI.Infinity);
			}else   {
				SetLB(lb);
			}
		}


		public virtual void SetUB(double ub) {
			// Mirrors SetLB: values at or above SelvatoI.Infinity are stored as exactly infinity.
			if (ub >= SelvatoI.Infinity) {
				_ub = SelvatoI.Infinity;
			}
			else {
				_ub = ub;
			}
			if (GetSelvatoI() != null) {
				GetSelvatoI().SetUB(_varIndex, ub);
			}
		}


		public virtual void SetMax(int ub) {
			// Int32.MaxValue means unbounded above, the same value GetMax reports for an infinite
			// bound.
			if (ub >= Int32.MaxValue) {
				SetUB(SelvatoI.Infinity);
			} else   {
				SetUB(ub);
			}
		}

		/// <summary>
		/// Returns a string representation of this variable in the form
		/// <c>[min .. max]</c>, or the name of this variable if this variable has
		/// a name.
		/// </summary>
		/// <returns>
		/// The string representation of this object.
		/// </returns>
		public override string ToString() {
			if (GetName() != null) {
				return GetName();
			}
			StringBuilder sb = new StringBuilder();
			sb.Append('[');
			if (_lb <= - SelvatoI.Infinity) {
				sb.Append("-infinity");
			}
			else if (_type == 'C') {
				sb.Append(_lb);
			}
			else                   {
				sb.Append((long) _lb);
			}
			sb.Append("..");
			if (_ub >= SelvatoI.Infinity) {
				sb.Append("infinity");
			}
			else if (_type == 'C') {
				sb.Append(_ub);
			}
			else                   {
				sb.Append((long) _ub);
			}
			sb.Append(']');
			return sb.ToString();
		}

		protected internal CpxNumVar(double lb, double ub, NumVarType type,
			string name)
			: base(name) {
			_lb = lb;
			_ub = ub;
			_type = GetTypeByte(type);
		}

		protected internal CpxNumVar(Column col, double lb, double ub,
			NumVarType type, string name)
			: this(lb, ub, type, name) {
			// When a column is supplied, it installs the new variable right after its bounds and
			// type are set.
			if (col != null) {
				col.Install(this);
			}
		}

		protected internal CpxNumVar(Column col, double lb, double ub, byte type,
			string name)
			: base(name) {
			_lb = lb;
			_ub = ub;
			_type = type;
			if (col != null) {
				col.Install(this);
			}
		}

		internal virtual double GetCpxLB() {
			return _lb;
		}

		internal virtual double GetCpxUB() {
			return _ub;
		}

		internal virtual byte GetCpxType() {
			return GetConvType();
		}

		internal static byte GetTypeByte(NumVarType type) {
			return _TypeByte[type.GetTypeValue()];
		}

		internal virtual byte GetTypeByte() {
			return _type;
		}

		internal byte GetConvType() {
			// A pending conversion takes precedence over the declared type.
			if (_conv != null) {
				return GetTypeByte(_conv);
			}
			return this.GetTypeByte();
		}

		internal static void SetConversions(CpxConversion conv, CpxNumVar[] vars,
			NumVarType[] type) {
			if (vars.Length == 0) {
				return;
			}
			double[] cpxLB = new double[vars.Length];
			byte[] cpxType = new byte[vars.Length];
			SelvatoIndex[] cpxInd = new SelvatoIndex[vars.Length];
			for (int i = 0; i < vars.Length; i++) {
				// A non-null type array applies type[i] to vars[i] and sends the raw lower bound.
				// A null array clears each conversion, so GetCpxType falls back to the variable's
				// own type.
				if (type != null) {
					if ((vars[i])._conv != null) {
						// A variable may carry only one conversion at a time.
						throw new MultipleConversionException(vars[i]);
					}
					(vars[i])._conv = type[i];
					cpxType[i] = GetTypeByte(type[i]);
					cpxLB[i] = vars[i]._lb;
				}else   {
					(vars[i])._conv = null;
					cpxType[i] = vars[i].GetCpxType();
					cpxLB[i] = vars[i].GetCpxLB();
				}
				cpxInd[i] = (vars[i])._varIndex;
			}
			// Types are sent before lower bounds; without an engine, only the _conv fields change.
			if (conv.GetSelvatoI() != null) {
				conv.GetSelvatoI().SetTypes(cpxInd, cpxType);
				conv.GetSelvatoI().SetLBs(cpxInd, cpxLB);
			}
		}

		/// <summary>
		/// The index accessors are synchronized on the variable, so reads do not interleave with
		/// SetIndex, Mark or Unmark.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		internal virtual void SetIndex(SelvatoIndex ind, SelvatoI cpx) {
			if (cpx != null) {
				cpx.CheckSelvatoI(this);
			}
			_varIndex = ind;
			SetSelvatoI(cpx);
		}

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		internal virtual SelvatoIndex GetVarIndex() {
			return _varIndex;
		}

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		internal virtual int GetVarIndexValue() {
			// A variable with no index is unknown to the engine, so this throws rather than
			// returning a number.
			if (_varIndex == null) {
				throw new Selvato.UnknownObjectException(this);
			}
			return _varIndex._index;
		}

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		internal virtual SelvatoIndex GetOriginalIndex() {
			if (_varIndex == null) {
				throw new Selvato.UnknownObjectException(this);
			}
			// Meant for a marked variable, whose index is a TmpIndex wrapping the original one.
			return ((TmpIndex) _varIndex)._orig;
		}

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		internal virtual int GetModelIndex() {
			if (_varIndex == null) {
				throw new Selvato.UnknownObjectException(this);
			}
			// A marked variable reports its original index, so model-level callers see the same
			// number while it is marked.
			if (_varIndex is TmpIndex) {
				return ((TmpIndex) _varIndex)._orig._index;
			}
			return _varIndex._index;
		}

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		internal virtual bool IsMarked() {
			return _varIndex is TmpIndex;
		}

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		internal virtual void Mark(int i) {
			(new TmpIndex(i)).Install(this);
		}

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		internal virtual void Unmark() {
			// Only a TmpIndex is removed; a regular index is left as it is.
			if (_varIndex != null && _varIndex is TmpIndex) {
				((TmpIndex) _varIndex).Uninstall(this);
			}
		}
	}
}
