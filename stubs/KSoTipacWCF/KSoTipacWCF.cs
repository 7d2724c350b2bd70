// Stand-in sencillo del servidor de aplicaciones Kactus, que aqui no se puede tener: un programa de consola
// que publica IKSoTipacWCF (Reference.cs) por net.tcp, una instancia por sesion. Cada respuesta sale de las
// entradas de la llamada y de la sesion; no hay base de datos detras.
#region Namespaces
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KSoTipacBD.ServiceReference;
#endregion

namespace KSoTipacWCF
{
    /// <summary>
    /// Servicio IKSoTipacWCF del stand-in: la sesion guarda el login y la empresa; los proveedores y los programas publicados son del servidor.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KSoTipacWCF : IKSoTipacWCF
    {
        static readonly Dictionary<string, object> g_proveedores = new Dictionary<string, object>();
        static readonly HashSet<string> g_publicados = new HashSet<string>();
        bool g_logueado;
        object g_empresa;

        #region Iniciar
        /// <summary>
        /// Publica el servicio en net.tcp://direccion/KSoTipacWCF.
        /// </summary>
        /// <param name="direccion">HOST:PUERTO donde escucha.</param>
        public static ServiceHost Iniciar(string direccion)
        {
            ServiceHost host = new ServiceHost(typeof(KSoTipacWCF));
            host.AddServiceEndpoint(typeof(IKSoTipacWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://" + direccion + "/KSoTipacWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            Console.WriteLine("KSoTipacWCF escuchando en " + Iniciar(args[0]).Description.Endpoints[0].Address);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
        #endregion

        private void Validar()
        {
            if (!g_logueado)
                throw new FaultException("La sesion no ha iniciado: ejecute ProgramLogin");
        }

        #region Midas
        /// <summary>
        /// MIDAS applies the delta to the provider's data and reports failed records through
        /// ErrorCount and the result. This stub just stores the delta as that provider's data,
        /// which AS_GetRecords later returns. It always gives zero errors and a null result.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Validar();
            lock (g_proveedores)
                g_proveedores[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        /// <summary>
        /// MIDAS packs up to Count records and sets RecsOut to how many it packed. Here Count,
        /// Options and CommandText are ignored and RecsOut is always 1.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Validar();
            object vDat;
            lock (g_proveedores)
                if (!g_proveedores.TryGetValue(ProviderName, out vDat))
                    throw new FaultException("Proveedor desconocido: " + ProviderName);
            RecsOut = 1;
            return vDat;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Validar();
            return Data[0];
        }

        /// <summary>
        /// MIDAS returns a variant array of provider names, but this stub returns them as one
        /// comma-joined string.
        /// </summary>
        public object AS_GetProviderNames()
        {
            Validar();
            lock (g_proveedores)
                return string.Join(",", g_proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Validar();
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Validar();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Validar();
            if (string.IsNullOrEmpty(CommandText))
                throw new FaultException("AS_Execute sin CommandText en " + ProviderName);
        }
        #endregion

        #region IKSoTipacWCF
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = string.IsNullOrEmpty(pDataIN[2] as string) ? "Falta el usuario"
                : string.IsNullOrEmpty(pDataIN[4] as string) ? "Falta la clave del usuario " + pDataIN[2] : null;
            if (pStError != null)
                return 1;
            g_logueado = true;
            g_empresa = Convert.ToInt64(pDataIN[3]);
            pDataOUT = new object[] { g_empresa, pDataIN[1] + "BD.xml", pDataIN[1] + ".xml" };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Validar();
            pDataOUT = new object[] { g_empresa }.Concat(pDataIN).ToArray();
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Validar();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Validar();
            lock (g_publicados)
                g_publicados.Add(pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Validar();
            lock (g_publicados)
                pDataOUT = pArrPrograma.Select(p => (object)(g_publicados.Contains(p as string) ? pStParams + "/" + p : "")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Validar();
            return pDataIN == null || pDataIN.Length == 0 ? 1 : 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Validar();
            g_empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Validar();
            pDataOUT = null;
            pStError = null;
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "La sentencia SQL esta vacia";
                return 1;
            }
            pDataOUT = new object[] { pDataIN[0] };
            return 0;
        }
        #endregion
    }
}
