/*
 * Relays a native cut callback to a managed callback chosen by an info query on the SelvatoI
 * handle, runs it with the native context and user action, and passes the action back through the
 * ref parameter. Returns 0, the query's nonzero status, -1 on abort, or a caught exception's
 * status.
 */
using System;

namespace ILOG.SELVATO
{
    public class CpxCutCallbackFunction : SelvatoStubs.CutCallbackFunction
    {
        public int CallIt(IntPtr xenv, IntPtr cbdata, int wherefrom, object cbhandle, ref int useraction)
        {
            try
            {
                SelvatoI selvato = (SelvatoI)cbhandle;
                int[] info = new int[1];
                int status = SelvatoStubs.CPXgetcallbackinfo(xenv, cbdata, wherefrom, 123, info);
                if (status != 0)
                {
                    return status;
                }
                CpxCutCallback callback = (CpxCutCallback)selvato.GetCallback(12, info[0]);
                // If no callback is found, useraction stays as given and 0 is returned.
                if (callback != null)
                {
                    callback.SetEnv(xenv);
                    callback.SetCBdata(cbdata);
                    callback.SetWherefrom(wherefrom);
                    // The action goes into a one-element array so the callback can change it, and
                    // the result is read back after Callmain.
                    int[] action = new int[1] { useraction };
                    callback.SetUserAction(action);
                    callback.Callmain();
                    useraction = callback.GetUserAction();
                    if (callback.IsAborted())
                    {
                        return -1;
                    }
                }
            }
            catch (ILOG.Concert.Exception e)
            {
                return ((CpxException)e).GetStatus();
            }
            return 0;
        }
    }
}
