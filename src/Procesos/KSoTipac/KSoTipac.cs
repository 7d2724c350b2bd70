/*
 * Exposes the KSoTipacBD operations to COM clients and forwards each call to a WCF channel typed
 * as IKSoTipacWCF. Incoming COM variants are turned into the object[] shapes the contract expects,
 * and WCF failures become COMException. Set_Appserver must run first, because it creates the
 * channel in com and stores the server addresses. ProgramLogin stores its input, so
 * InicializaServer can later rebuild the channel and repeat that login from the saved state. After
 * a lost connection some methods reconnect and retry once, while others only report the fixed
 * re-login Message.
 */
#region Namespaces
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

//Librerias Adicionales
using KactusDiscovery;
using KSoTipacBD.ServiceReference;
#endregion

namespace KSoTipacBD
{
    #region InterfaceProccess 
    /// <summary>
    /// Define la interfaz del componente KSoTipacBD, por este medio los procesos que se comunican con la capa de datos.
    /// </summary>
    [ComVisible(true)]
    [Guid("1C96A46D-2832-45DF-9986-2CB12A0B1012")]
    public interface IKSoTipac
    {
        /// <summary>
        /// Ip donde se encuentr el o los servidores de aplicaciones.
        /// </summary>
        /// <param name="valueA">Ip del servidor de aplicaciones.</param>
        /// <param name="valueB">Ip del servidor de aplicaciones de respaldo.</param>
        void Set_Appserver(string valueA, string valueB);

        /// <summary>
        /// Valida el login desde el solicitante.
        /// </summary>
        /// <param name="p_data_in">Array de 6 posiciones, [0] = StCodProgCia, [1] = StCodProg, [2] = StCodUsuaLogi, [3] = StCodUsuaCia, [4] = StPassUsua, [5] = StVersionPrograma.</param>
        /// <param name="p_data_out">Array de 3 posiciones, [0] = NmCodCia = long, [1] = NmArchXMLBD = string, [2] = NmArchXML = string.</param>
        /// <param name="p_txtError">Retorna un texto con el error del programa.</param>
        /// <returns>Devuelve un integer indicando (0=Se realizo con exito, 1=Se presento un error).</returns>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        /// <summary>
        /// Proceso generico de la aplicacion, aqui entran los procesos de la aplicacion como: seleccion, grabar
        /// </summary>
        /// <param name="pDataIN">Arreglo que viene del solicitante.</param>
        /// <param name="pDataOUT">Retorna un arreglo con las respuestos.</param>
        /// <returns>Devuelve un integer indicando (0=Se realizo con exito, 1=Se presento un error).</returns>
        int Generic(object pDataIN, out object pDataOUT);

        /// <summary>
        /// Funcion para traer la fecha y hora del servidor
        /// </summary>
        /// <returns>Fecha y Hora del servidor</returns>
        DateTime BuscarFechaServidor();

        /// <summary>
        /// Cargar en la carpeta del servidor el programa enviado
        /// </summary>
        /// <param name="pStCodProg">Codigo del programa</param>
        void ActualizarSalidas(string pStCodProg);

        /// <summary>
        /// Retorna el path del programa
        /// </summary>
        /// <param name="pArrPrograma">Arreglo de programas a buscar los paths</param>
        /// <param name="pStParams">Parametros de acceso para la busqueda</param>
        /// <param name="pStTipUsua">Tipo de usuario que realiza la busqueda</param>
        /// <param name="pStCodUsua">Codigo del usuario</param>
        /// <param name="pDataOUT">Arreglo de todos los programas con paths</param>
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        /// <summary>
        /// Generar los RMT para el mensaje
        /// </summary>
        /// <param name="pDataIN">Parametros para generar los RMT</param>
        /// <returns>Codigo de la operacion</returns>
        int GenerarRMT(object pDataIN);

        /// <summary>
        /// Asigna la empresa seleccionada de la lista
        /// </summary>
        /// <param name="pDataIN">Empresa seleccionada de la lista</param>
        void AsignaEmpresa(object pDataIN);
        /// <summary>
        /// Ejecturar una sentencia SQL cuando se valida el codigo del programa
        /// </summary>
        /// <param name="pDataIN">Data con el StSQLStat[0] = sentencia</param>
        /// <param name="pDataOUT">Retorna el resultado de la sentencia</param>
        /// <param name="pStError">Error de la ejecucion de la sentencia</param>
        /// <returns></returns>
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
    #endregion

    #region Classes
    /// <summary>
    /// AutoDual generates a dual class interface, so both late-bound and early-bound COM clients
    /// reach every public member. COM clients create the object through the ProgId.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("6F8F8809-8E2A-4524-8243-74C3EEDBCF11")]
    [ProgId("KSoTipacBD.KSoTipac")]
    public class KSoTipac : IKSoTipac, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Channel to the service, null until Set_Appserver runs. Before that, every call hits a
        /// NullReferenceException inside its try, and the general catch reports it as a
        /// COMException.
        /// </summary>
        private IKSoTipacWCF com;
        /// <summary>
        /// Last input passed to ProgramLogin, kept so InicializaServer can send the same login
        /// again on a new channel.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Output of the repeated login; it is only held so the out argument has a target.
        /// </summary>
        object g_data_out;
        /// <summary>
        /// Error text of the repeated login, used as the COMException message when that login
        /// returns 1.
        /// </summary>
        string g_Txterror;
        /// <summary>
        /// Main and backup addresses saved by Set_Appserver, reused when the channel is rebuilt.
        /// </summary>
        string g_valueA;
        string g_valueB;
        /// <summary>
        /// Appended to the exception type name when a call times out or loses its connection,
        /// telling the user to log in again.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        #region Constructor/Destructor
        /// <summary>
        /// COM activation needs a public parameterless constructor. The object has no channel until
        /// Set_Appserver is called.
        /// </summary>
        public KSoTipac()
        {
        }
        #endregion

        #region InicializaServer
        /// <summary>
        /// Rebuilds the session after a failure: a new channel to the saved addresses, then the
        /// saved login. If that login returns 1, a COMException with its text is thrown, so the
        /// retry that follows in the caller never runs.
        /// </summary>
        private void InicializaServer()
        {
            // Set_Appserver aborts the current channel before replacing it, so the broken channel
            // is dropped.
            Set_Appserver(g_valueA, g_valueB);
            // ProgramLogin returns 1 instead of throwing when the server is still unreachable or
            // times out, so that case also ends in this exception.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }
        #endregion

        /// <summary>
        /// Ip donde se encuentr el o los servidores de aplicaciones.
        /// </summary>
        /// <param name="valueA">Ip del servidor de aplicaciones.</param>
        /// <param name="valueB">Ip del servidor de aplicaciones de respaldo.</param>
        public void Set_Appserver(string valueA, string valueB)
        {
            // Saved before the channel is built, so later reconnects always use the same address
            // pair.
            g_valueA = valueA;
            g_valueB = valueB;
            // Both the main and the backup address go to ServiceWrapper, and only its Channel is
            // kept.
            ServiceWrapper<IKSoTipacWCF> service = new ServiceWrapper<IKSoTipacWCF>(valueA, valueB);
            // The old channel is aborted, not closed. Abort ends it at once and works even when it
            // is faulted. The cast works because WCF proxy channels implement IClientChannel.
            if (com != null)
                ((IClientChannel)com).Abort();
            com = service.Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        #region Dispose
        /// <summary>
        /// A faulted channel cannot be closed gracefully, because Close throws in that state, so it
        /// is aborted instead. Otherwise Close ends the session normally.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            { 
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else ((IClientChannel)com).Close(); 
            }
        }
        #endregion

        #region Midas

        /// <summary>
        /// Forwards the call and turns a null result into DBNull.Value, so the COM caller receives
        /// a Null variant instead of an empty one.
        /// </summary>
        public Object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {
            try
            {
                object vDat;
                vDat = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (vDat == null)
                    return System.DBNull.Value;
                else
                    return vDat;
            }
            catch (System.ServiceModel.FaultException err)
            {
                // FaultException derives from CommunicationException, so this catch must stay
                // before the next one. Otherwise server-reported errors would trigger a reconnect.
                // The server's message is passed through unchanged.
                throw new COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                // Connection lost: the session is rebuilt and the call is repeated once with the
                // same arguments. An exception thrown inside this catch is not handled by the
                // sibling catches, so a second failure reaches the caller as it is.
                InicializaServer();        
                object vDat;
                vDat = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (vDat == null)
                    return System.DBNull.Value;
                else
                    return vDat;
            }
            catch (TimeoutException err)
            {
                // TimeoutException is not a CommunicationException, so it needs its own catch. The
                // session is rebuilt for the next call, but this call is not repeated; the caller
                // gets the type name followed by Message.
                InicializaServer();        
                throw new COMException(err.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                // The type name and message are joined with no separator, for example
                // "System.InvalidCastException" directly followed by the cast error text.
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Normalizes the arguments before calling. A null CommandText becomes "". A DBNull Params
        /// becomes "" and is then wrapped in a one-element array; any other non-array value is
        /// wrapped the same way. For example, Params = 5 gives {5}, DBNull gives {""}, and an
        /// existing object[] is passed as is.
        /// </summary>
        public Object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object Params, ref Object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";

            if (Params is System.DBNull)
                Params = "";

            object[] Params2;
            if (Params is object[] && !(Params is System.DBNull))
                Params2 = (object[])Params;
            else
            {
                Params2 = new object[1];
                Params2[0] = Params;
            }
            try
            {
                object vAux = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
                // The caller's Params always comes back as an empty string. Whatever the service
                // writes into Params2 stays in this method.
                Params = "";
                return vAux;
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                // Reconnect and one retry, reusing the Params2 array already built.
                InicializaServer();        
                object vAux = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
                Params = "";
                return vAux;
            }
            catch (TimeoutException err)
            {
                // A timeout here also rebuilds the session and repeats the call once, with the
                // same arguments.
                InicializaServer();        
                object vAux = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
                Params = "";
                return vAux;
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// DBNull becomes {""}, and any other value is cast to object[]. The cast sits outside the
        /// try, so a value that is not an array throws InvalidCastException straight to the caller,
        /// without the COMException wrapping.
        /// </summary>
        public Object AS_DataRequest(string ProviderName, object Data)
        {
            object[] Data2;
            if (!(Data is System.DBNull))
                Data2 = (object[])Data;
            else
            {
                Data2 = new object[1];
                Data2[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, Data2);
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                // Connection lost: reconnect and one retry. A timeout is reported with Message,
                // with no reconnect.
                InicializaServer();        
                return com.AS_DataRequest(ProviderName, Data2);
            }
            catch (TimeoutException err)
            {
                throw new COMException(err.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Takes no arguments, so nothing is normalized. It follows the same pattern: reconnect and
        /// one retry after a lost connection, and only a report on timeout.
        /// </summary>
        public Object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                InicializaServer();        
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException err)
            {
                throw new COMException(err.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed by reference, so changes made by the service reach the caller.
        /// Failures are handled as in AS_GetProviderNames.
        /// </summary>
        public Object AS_GetParams(string ProviderName, ref Object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                InicializaServer();        
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException err)
            {
                throw new COMException(err.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Row and RequestType go to the service unchanged, with no array conversion. OwnerData is
        /// passed by reference, and failures are handled as in AS_GetParams.
        /// </summary>
        public Object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref Object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                InicializaServer();        
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException err)
            {
                throw new COMException(err.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Never reconnects. A lost connection is reported with the WCF message itself, and a
        /// timeout with Message. Params and OwnerData are passed by reference to the service.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new COMException(err.Message);
            }
            catch (TimeoutException err)
            {
                throw new COMException(err.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }
        #endregion
        
        #region IKSoTipac

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call, so InicializaServer always repeats the most recent
                // attempt, even one that failed.
                g_data_in = p_data_in;
                object[] p_dataOUT2;
                // If p_data_in is not an object[], the cast throws InvalidCastException, which the
                // last catch turns into a COMException with just the message.
                int vdata = com.ProgramLogin((object[])p_data_in, out p_dataOUT2, out p_txtError);
                p_data_out = p_dataOUT2;
                return vdata;
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                // An unreachable server is reported like a rejected login: return value 1, the
                // message in p_txtError and a boxed 0 in p_data_out instead of an array.
                // InicializaServer relies on this return value instead of an exception.
                p_data_out = 0;
                p_txtError = err.Message;
                return 1;
            }
            catch (TimeoutException err)
            {
                p_data_out = 0;
                p_txtError = err.Message;
                return 1;
            }
            catch (Exception err)
            {
                throw new COMException(err.Message);
            }
        }

        /// <summary>
        /// A DBNull input becomes {""}, and any other value is cast outside the try, so a value
        /// that is not an array throws InvalidCastException unwrapped. This method never
        /// reconnects: a lost connection and a timeout both end with Message, so the caller must
        /// log in again.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pDataIN2;
            if (pDataIN is System.DBNull)
            {
                pDataIN2 = new object[1];
                pDataIN2[0] = "";
            }
            else
                pDataIN2 = (object[])pDataIN;
            try
            {
                object[] pDataOUT2;

                int vdata = com.Generic(pDataIN2, out pDataOUT2);
                pDataOUT = pDataOUT2;
                return vdata;
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException  err)
            {
                throw new COMException(err.GetType().FullName + Message);
            }
            catch (TimeoutException err)
            {
                throw new COMException(err.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// From here on, messages put two spaces between the type name and the text. Any channel
        /// failure is reported without a reconnect.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException err)
            {
                throw new COMException(err.GetType().FullName + "  " + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + "  " + err.Message);
            }
        }

        /// <summary>
        /// Passes the program code to the service as a plain string. Failures are reported as in
        /// BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException err)
            {
                throw new COMException(err.GetType().FullName + "  " + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + "  " + err.Message);
            }
        }

        /// <summary>
        /// The program array is cast inside the try, so a value that is not an array becomes a
        /// COMException. The service's object[] result is returned through the object out
        /// parameter.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pDataTemp;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataTemp);
                pDataOUT = pDataTemp;
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException err)
            {
                throw new COMException(err.GetType().FullName + "  " + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + "  " + err.Message);
            }
        }

        /// <summary>
        /// The result code comes straight from the service. A value that is not an array is cast
        /// inside the try and reported as a COMException.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException err)
            {
                throw new COMException(err.GetType().FullName + "  " + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + "  " + err.Message);
            }
        }

        /// <summary>
        /// Same casting and error handling as GenerarRMT, with no result.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException err)
            {
                throw new COMException(err.GetType().FullName + "  " + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + "  " + err.Message);
            }
        }

        /// <summary>
        /// A lost connection rebuilds the session and repeats the query once with the same input. A
        /// timeout rebuilds the session but only reports Message.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] p_dataOUT2;
            int vdata;

            try
            {
                // pStError is filled by the service call itself. On the exception paths it stays
                // unassigned, because each of those either throws or comes from the retry.
                vdata = com.EjecutarSQL((object[])pDataIN, out p_dataOUT2, out pStError);
                pDataOUT = p_dataOUT2;
                return vdata;
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                vdata = com.EjecutarSQL((object[])pDataIN, out p_dataOUT2, out pStError);
                pDataOUT = p_dataOUT2;
                return vdata; 
            }
            catch (TimeoutException err)
            {
                InicializaServer();
                throw new COMException(err.GetType().FullName + "  " + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + "  " + err.Message);
            }
        }

        #endregion
    }
    #endregion
}
