namespace ILOG.SELVATO {
	using System;

	using ILOG.Concert;

	[Serializable]
	public abstract class CpxSubVar : CpxNumVar {
		private int     _refCnt;
		private bool _duringInstall;


		// End
		internal override void End() {
			// Setting the count to 1 lets a single UserUninstall drop it to zero and run the full
			// teardown.
			if (_refCnt > 0) {
				// if our refCnt was > 0, then the var has probably been uninstalled
				// already through user calls to uninstall, so don't uninstall again.
				_refCnt = 1;
				UserUninstall(_cplexi.Modeler);
			}
			base.End();
		}

		// constructors
		protected internal CpxSubVar()
			: base(0.0, 0.0, NumVarType.Float, null) {}

		protected internal CpxSubVar(double lb, double ub, NumVarType type, string name)
			: base(lb, ub, type, name) {}

		// increment reference count
		public virtual void UserInstall(SelvatoModeler modeler) {
			// if called during install or uninstall we should do nothing
			if (_duringInstall) {
				return;
			}
			_refCnt++;
			// Only the first reference installs the variable; _registerAdd and the flag are
			// restored even if InstallVar throws.
			if (!_duringInstall && _refCnt == 1) {
				modeler.GetSelvatoI()._registerAdd += 1;
				_duringInstall = true;
				try {
					InstallVar(modeler);
				}
				finally {
					modeler.GetSelvatoI()._registerAdd -= 1;
					_duringInstall = false;
				}
			}
		}

		internal virtual void IncrementRefCnt() {
			_refCnt++;
		}

		internal virtual void IncrementRefCnt(int num) {
			_refCnt += num;
		}

		internal virtual void InstallVar(SelvatoModeler selvato) {
			throw new Selvato.UnknownObjectException(this);
		}


		// decrement reference count
		public virtual void UserUninstall(SelvatoModeler modeler) {
			// if called during install or uninstall we should do nothing
			if (_duringInstall) {
				return;
			}
			_refCnt--;
			// Only the last release uninstalls the variable and deletes its column.
			if (!_duringInstall && _refCnt == 0) {
				modeler.GetSelvatoI()._registerAdd += 1;
				_duringInstall = true;
				try {
					UninstallVar(modeler);
					if (_varIndex != null) {
						GetSelvatoI().DelColumn(_varIndex);
						_varIndex = null;
					}
				}
				finally {
					modeler.GetSelvatoI()._registerAdd -= 1;
					_duringInstall = false;
				}
			}
		}

		internal virtual void UninstallVar(SelvatoModeler selvato) {
			throw new Selvato.UnknownObjectException(this);
		}

		// inherit javadoc
		internal override void RemoveVars(SelvatoIndex mark) {
			RemoveVarsFromSubVar(mark);
		}

		internal virtual void RemoveVarsFromSubVar(SelvatoIndex mark) {
			throw new NotSupportedException("CpxSubVar.removeVarsFromSubVar not implemented");
		}

		internal virtual void RemoveVarsFromSubExpr(CpxNumExpr[] bases,
			SelvatoIndex mark) {
			for (int i = 0; i < bases.Length; ++i) {
				// remove variable indices marked as tmps
				if (bases[i] is CpxLinearExpr) {
					((CpxLinearExpr) bases[i]).RemoveVars(mark);
				}else if (bases[i] is CpxNumVar) {
					// Indices are compared by reference; a variable carrying the mark is replaced
					// by the constant 0.
					if (((CpxNumVar) bases[i]).GetVarIndex() == mark) {
						bases[i] = new CpxConstExpr(0.0);
					}
					if (bases[i] is CpxSubVar) {
						((CpxSubVar) bases[i]).RemoveVarsFromSubVar(mark);
					}
				}else if (!(bases[i] is CpxConstExpr)) {
					// unsupported new expr type
					throw new ILOG.Concert.Exception(
						"removeVarsFromSubExpr Not implemented");
				}
			}
		}
	}
}
