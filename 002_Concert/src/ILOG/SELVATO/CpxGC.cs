/*
 * Base for general constraints that are also boolean variables in 0..1 and that reach the solver
 * through a CpxRange built by the subclass's MakeRange. Constraint installation is counted in
 * _gcCnt. The first InstallCon attaches the SelvatoI and installs the range, and the matching last
 * UninstallCon removes it. On the variable side the constraint takes the range's variable index.
 * The range reference is dropped once the range is installed neither as a variable nor as a
 * constraint.
 */
using System;
using ILOG.Concert;
using ILOG.SELVATO;

namespace ILOG.SELVATO
{
	/// <summary>
	/// An abstract class for all the general constraints.
	/// </summary>
	[Serializable]
	public abstract class CpxGC : CpxSubVar, IConstraint, System.Runtime.Serialization.ISerializable
	{
		private int _gcCnt = 0;
		[NonSerialized]
		private CpxRange _range = null;

		internal abstract int GetGCExtractedType();
		
		internal CpxGC(String name):base(0.0, 1.0, NumVarType.Bool, name) { }

		internal override void InstallCon(SelvatoI cpx) {
			_gcCnt++;
			cpx.CheckSelvatoI(this);
			if(_gcCnt == 1) {
				SetSelvatoI(cpx);
				InstallGC(cpx);
			}
		}

		protected CpxRange GetGCRange()
		{
			return _range;
		}

		internal virtual CpxRange MakeRange(SelvatoI cm)
		{
			throw new UnsupportedExpressionException(this);
		}

		/// <summary>
		/// The range is created lazily here too, so either install path can come first. Copying its
		/// variable index makes this constraint and its range refer to the same variable.
		/// </summary>
		internal override void InstallVar(SelvatoModeler cm) {
			if(_range == null) {
				_range = MakeRange(cm.GetSelvatoI());
			}
			if(_range != null) {
				CpxSubVar[] variables = { _range };
				cm.GetSelvatoI().UseVars(variables, 0, 1, true);
				_varIndex = _range._varIndex;
			}
		}

		internal override void UninstallVar(SelvatoModeler cm) {
			if(_range != null) {
				_range.UninstallVar(cm);
				if(!_range.IsInstalledCon())
					_range = null;
			}
		}

		internal bool IsInstalledCon()
		{
			return IsInstalledExt();
		}
		
		internal override void UninstallCon() {
			_gcCnt--;
			if(_gcCnt == 0) {
				UninstallGC();
				SetSelvatoI(null);
			}
		}

		internal virtual void UninstallGC() {
			if(_range != null) {
				_range.UninstallCon();
				if(!_range.IsInstalledVar())
					_range = null;
			}
		}

		internal virtual void InstallGC(SelvatoI cpx) {
			if(_range == null) {
				_range = MakeRange(cpx);
			}
			if(_range != null) {
				_range.InstallCon(cpx);
			}
		}

		internal virtual SelvatoIndex GetGCIndex() {
			if(_range != null)
				return _range.GetIndex();
			return null;
		}

		internal virtual void DoSerialization(System.Runtime.Serialization.SerializationInfo serInfo, System.Runtime.Serialization.StreamingContext streamContext)
		{
			/* do nothing  */
			
		}

		/// <summary>
		/// While attached, the constraint is detached for the duration of DoSerialization and then
		/// reattached. For example, a count of 3 is forced to 1, UninstallCon drops it to 0,
		/// serialization runs, InstallCon raises it back to 1, and the saved 3 is restored. Concert
		/// exceptions surface as IOException.
		/// </summary>
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo serInfo, System.Runtime.Serialization.StreamingContext streamContext)
		{
			SelvatoI cpx = GetSelvatoI();
			if ( cpx != null ) 
			{
				int n = _gcCnt;
				try 
				{
					if(n > 0) 
					{
						_gcCnt = 1;
						UninstallCon();
					}
					try 
					{
						DoSerialization(serInfo, streamContext);
					}
					finally 
					{
						if(n > 0) 
							InstallCon(cpx);
					}
				}
				catch (ILOG.Concert.Exception exc) 
				{
					throw new System.IO.IOException(exc.Message, exc);
				}
				_gcCnt = n;
			}
			else 
			{
				DoSerialization(serInfo, streamContext);
			}
		}

		public CpxGC(System.Runtime.Serialization.SerializationInfo info,
						System.Runtime.Serialization.StreamingContext ctxt) : base() {    }
	}
}
