// Stand-in de la interfaz de interop de la libreria de tipos MIDAS de Borland (midas.dll), que ningun
// registro de paquetes sirve: declara solo los miembros AS_ tal como KSoTipacBD.KSoTipac los implementa.
using System.Runtime.InteropServices;

namespace Midas
{
    /// <summary>
    /// Interfaz del servidor de aplicaciones MIDAS con la que los clientes Delphi acceden a los proveedores de datos.
    /// </summary>
    [ComVisible(true)]
    public interface IAppServer
    {
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData);

        object AS_DataRequest(string ProviderName, object Data);

        object AS_GetProviderNames();

        object AS_GetParams(string ProviderName, ref object OwnerData);

        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
    }
}
