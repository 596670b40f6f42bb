/*
 * Lets a node callback inspect open nodes and choose the next one. Queries come in two forms: by
 * node number through node-info calls, and by id (the ById methods) through sequence-info calls
 * with the same codes. Choosing a node writes into the shared _nodeNum and _userAction arrays,
 * which must first be injected through SetNodeNum and SetUserAction.
 */
using ILOG.Concert;

namespace ILOG.SELVATO
{
	internal class CpxNodeCallback : CpxMIPCallback
	{
		internal long[] _nodeNum;
		internal int[] _userAction;

		internal void SetNodeNum(long[] nodeNum)
		{
			_nodeNum = nodeNum;
		}

		internal void SetUserAction(int[] userAction)
		{
			_userAction = userAction;
		}

		internal void SetUserAction(int uact)
		{
			_userAction[0] = uact;
		}

		internal override void Abort()
		{
			SetUserAction(1);
		}

		internal CpxNodeCallback(Selvato.Callback usercb) : base(usercb)
		{
		}

		internal override int GetCBType()
		{
			return Type.Node;
		}

		internal double GetDoubleNodeInfo(int which, long node)
		{
			// Uses the shared _doubleAux buffer, so element 0 is read right after the call.
			CALL(SelvatoStubs.CPXSgetcallbacknodeinfo(GetEnv(), GetCBdata(), GetWherefrom(), node, which, _doubleAux));
			return _doubleAux[0];
		}

		internal double GetDoubleSeqInfo(int which, long node)
		{
			CALL(SelvatoStubs.CPXSgetcallbackseqinfo(GetEnv(), GetCBdata(), GetWherefrom(), node, which, _doubleAux));
			return _doubleAux[0];
		}

		internal INumVar GetBranchVar(long node)
		{
			// A negative branch index yields null instead of a variable.
			int branchIndex = GetBranchIndex(node);
			if (branchIndex >= 0)
			{
				return GetNumVar(branchIndex);
			}

			return null;
		}

		internal INumVar GetBranchVarById(long node)
		{
			int branchIndexById = GetBranchIndexById(node);
			if (branchIndexById >= 0)
			{
				return GetNumVar(branchIndexById);
			}

			return null;
		}

		internal long GetNodeId(long node)
		{
			return GetLongNodeInfo(220, node);
		}

		internal double GetObjValue(long node)
		{
			return GetDoubleNodeInfo(205, node);
		}

		internal double GetEstimatedObjValue(long node)
		{
			return GetDoubleNodeInfo(203, node);
		}

		internal int GetDepth(long node)
		{
			return GetIntNodeInfo(204, node);
		}

		internal double GetInfeasibilitySum(long node)
		{
			return GetDoubleNodeInfo(201, node);
		}

		internal int GetNinfeasibilities(long node)
		{
			return GetIntNodeInfo(202, node);
		}

		internal void SelectNode(long node)
		{
			// Records the node number and sets user action 2. A later call overwrites the earlier
			// choice.
			_nodeNum[0] = node;
			_userAction[0] = 2;
		}

		internal int GetBranchIndex(long node)
		{
			return GetIntNodeInfo(207, node);
		}

		internal object GetNodeData(long node)
		{
			return GetObjectNodeInfo(210, node);
		}

		internal object SetNodeData(long node, object data)
		{
			object outObj = null;
			CALL(
				SelvatoStubs.CPXScallbacksetnodeuserhandle(GetEnv(), GetCBdata(), GetWherefrom(), node, data, ref outObj));
			return outObj;
		}

		internal long GetNodeNumber(long node)
		{
			return GetLongSeqInfo(221, node);
		}

		internal double GetObjValueById(long node)
		{
			return GetDoubleSeqInfo(205, node);
		}

		internal double GetEstimatedObjValueById(long node)
		{
			return GetDoubleSeqInfo(203, node);
		}

		internal int GetDepthById(long node)
		{
			return GetIntSeqInfo(204, node);
		}

		internal double GetInfeasibilitySumById(long node)
		{
			return GetDoubleSeqInfo(201, node);
		}

		internal int GetNinfeasibilitiesById(long node)
		{
			return GetIntSeqInfo(202, node);
		}

		internal void SelectNodeById(long node)
		{
			// The id is first converted to a node number, since _nodeNum holds node numbers.
			_nodeNum[0] = GetNodeNumber(node);
			_userAction[0] = 2;
		}

		internal int GetBranchIndexById(long node)
		{
			return GetIntSeqInfo(207, node);
		}

		internal object GetNodeDataById(long node)
		{
			return GetObjectSeqInfo(210, node);
		}

		public sealed override long GetCurrentNodeDepth()
		{
			// Always throws error 1811, reporting that there is no node context.
			throw new CpxException(1811, "Not in a node context");
		}
	}
}
