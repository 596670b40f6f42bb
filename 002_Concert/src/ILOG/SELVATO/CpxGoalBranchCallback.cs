/*
 * Runs goal-based search inside the branch callback. It finds the goal node for the current search
 * node, solves that node's goals, and turns each surviving child into a native branch whose user
 * data is the child, so a later call can recover it through GetNodeData. Nodes that are fathomed,
 * fail CheckLimits or fail their goals are pruned. Global cuts gathered from the node and its
 * children go to the SelvatoI along with this thread's number.
 */
using System;
using System.Collections;

namespace ILOG.SELVATO {
using ILOG.Concert;
using ILOG.SELVATO;

public class CpxGoalBranchCallback : Selvato.BranchCallback {
  internal SelvatoI _selvato;
  public CpxGoalBranchCallback(SelvatoI selvato) { _selvato = selvato; }
  public override void Main() { 
    Selvato.NodeId id = GetNodeId();
    CpxNode node = null;
    // Node id 0 is treated as the root; other nodes are found through the data attached when they
    // were branched on.
    if (id._id == 0) {
      node = _selvato.GetRootNode();
    } else {
      Object data = GetNodeData();
      if (data != null && data is CpxNode) {
	node = (CpxNode) data;
      }
    }
    if (node != null) {
      node.SetBranchCallback((CpxBranchCallback) cb, id._id);
      ArrayList globalCuts = new ArrayList();
      globalCuts.AddRange(node.GetGlobalCuts());      
      if (node.IsFathomed() || !node.CheckLimits()) {
	Prune();
      } else {
	node.PrepareToBranch();
	node.Solve();
	globalCuts.AddRange(node.GetGlobalCuts());
	if (node.IsFail()) {
	  Prune();
	} else {
	  int nfail = 0;
	  if (node.GetNNewNodes() > 0) {
	    double objVal = 0.0;
	    objVal = GetObjValue();
	    for (int k = 0; k < node.GetNNewNodes(); ++k) {
	      CpxNode nnd = node.GetNewNodes()[k];
	      globalCuts.AddRange(nnd.GetGlobalCuts());
	      if (!nnd.IsFail()) {
		// Each child inherits its parent's cuts, and its cut list is cast element by element, so
		// it must hold only IRange objects.
		nnd.GetCuts().AddRange(node.GetCuts());
		ILOG.Concert.IRange[] nndcuts = 
		  new ILOG.Concert.IRange[nnd.GetCuts().Count];
		for(int i = 0; i < nndcuts.Length; ++i ) {
		  nndcuts[i] = (ILOG.Concert.IRange) nnd.GetCuts()[i];
		}
		// A child whose estimate is Infinity uses the current node's objective value as its branch
		// estimate.
		if (nnd.GetEstimate() != SelvatoI.Infinity) {
		  nnd._nId = MakeBranch(nndcuts, 
					nnd.GetEstimate(), nnd);
		} else {
		  nnd._nId = MakeBranch(nndcuts, objVal, nnd);
		}
	      } else {
		nfail++;
	      }
	    }
	    node.DelNewNodes();
	  }
	  if ( (nfail != 0) && (nfail == node.GetNNewNodes()) ) {
	    Prune();
	  }
	}
      }
      if (globalCuts.Count > 0) {
	int threadNo = GetMyThreadNum();
	_selvato.AddGlobalCuts(globalCuts, threadNo);
      }
    }
  }
} // CpxGoalBranchCallback
  
}
