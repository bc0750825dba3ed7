// Stand-in: the IAppServer COM interface of the MIDAS (DataSnap) type library, through which a
// Delphi client calls its application server. On Windows it comes from an interop assembly
// imported from the vendor's midas library, which no package registry serves; this holds only
// the members that KSoRevotBD.KSoRevot implements, with the signatures it has for them.
using System.Runtime.InteropServices;

namespace Midas
{
    [ComVisible(true)]
    public interface IAppServer
    {
        #region IAppServer Members

        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData);

        object AS_DataRequest(string ProviderName, object Data);

        object AS_GetProviderNames();

        object AS_GetParams(string ProviderName, ref object OwnerData);

        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

        #endregion
    }
}
