/*
 * Names one bound of a CpxNumVar, coded as 1 for lower and 2 for upper, and forwards name changes
 * to the variable itself.
 */
namespace ILOG.SELVATO {
	using ILOG.Concert;

	internal class CpxNumVarBound : CpxExtractable, INumVarBound {
		internal CpxNumVar _var;
		internal int _type;

		internal CpxNumVarBound(INumVar var, NumVarBoundType type) {
			_var = (CpxNumVar) var;
			// A type value of -1 selects the lower bound; any other value selects the upper bound.
			if (type.GetTypeValue() == -1) {
				_type = 1;
			}
			else                          {
				_type = 2;
			}
		}

		internal CpxNumVarBound(INumVar var, int type) {
			_var = (CpxNumVar) var;
			_type = type;
		}


		// GetVar()
		public virtual INumVar GetVar() {
			return _var;
		}

		public CpxNumVar GetCpxVar() {
			return _var;
		}

		public int GetCpxType() {
			return _type;
		}


		public virtual NumVarBoundType GetType() {
			// Any code other than 1 reads as Upper.
			if (_type == 1) {
				return NumVarBoundType.Lower;
			}
			return NumVarBoundType.Upper;
		}


		public INumVar Var {
			get {
				return GetVar();
			}
		}


		public NumVarBoundType Type {
			get {
				return GetType();
			}
		}

		// toString
		public override string ToString() {
			return GetType() + " bound of " + _var;
		}

		// GetName()
		public override string GetName() {
			return GetType() + " bound of " + _var.GetName();
		}

		// SetName()
		public override void SetName(string name) {
			_var.SetName(name);
		}

		// VisitChildren
		public void VisitChildren(ICopyableVisitor visitor) {}

		// MakeClone
		public override ICopyable MakeClone(CloneManager copy) {
			// The clone refers to the same variable, not to a clone of it.
			return new CpxNumVarBound(_var, _type);
		}
	}
}
