/*
 * Negation as a general constraint. It wraps one constraint viewed as a subvariable. When
 * installed, it is represented by a range over the single-term expression 1 * _base, built with 0
 * in both numeric arguments and sharing this constraint's SelvatoI and variable index.
 */
using System;
using ILOG.Concert;

namespace ILOG.SELVATO
{
	/// <summary>
	/// Class that represent a not.
	/// </summary>
	[Serializable]
	public class CpxNot : CpxGC
	{
		internal CpxSubVar _base;
		
		/// <summary>
		/// tbase must be a CpxSubVar, or the cast throws.
		/// </summary>
		public CpxNot(SelvatoI cpxi, IConstraint tbase, String name) : base(name)
		{
			_base = (CpxSubVar)tbase;
		}
		
		internal override CpxRange MakeRange(SelvatoI cpxi)
		{
			CpxLinearNumExpr lie = new CpxLinearNumExpr(null, null, 0, 0, 0d);
			lie.AddTerm(_base, 1);
			CpxRange range = new CpxRange(null, 0, lie, 0, GetName());
			range.SetSelvatoI(GetSelvatoI());
			range._varIndex = _varIndex;
			return range;
		}

		internal override int GetGCExtractedType()
		{
            return 3;
		}
		
		internal override void RemoveVars(SelvatoIndex mark)
		{
			_base.RemoveVars(mark);
		}

		public override String ToString() {
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("IloNot ");
			if(GetName() != null) {
				sb.Append(GetName());
			}
			sb.Append(" {");
			sb.Append(_base);
			sb.Append("}");
			return sb.ToString();
		}

		public override ILOG.Concert.ICopyable MakeClone(ILOG.Concert.CloneManager copy)
		{
			throw new System.NotSupportedException("Copies of not not supported");
		}

		/// <summary>
		/// Writes _base under the key "_base", which the deserializing constructor below reads
		/// back, so the two keys must stay in sync.
		/// </summary>
		internal override void DoSerialization(System.Runtime.Serialization.SerializationInfo serInfo,
						       System.Runtime.Serialization.StreamingContext streamContext) {
			base.DoSerialization(serInfo, streamContext);
			serInfo.AddValue("_base", _base);
		}

		public CpxNot(System.Runtime.Serialization.SerializationInfo info,
								System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) {
												_base = (CpxSubVar) info.GetValue("_base", typeof(CpxSubVar));
											}
	}
}
