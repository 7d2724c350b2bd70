#region Namespaces
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;
#endregion

namespace KSoTipacBD.Tests
{
    /// <summary>
    /// Un test por trabajo de KSoTipac, llamado como lo llama el cliente COM, contra el stand-in KSoTipacWCF publicado en este proceso.
    /// </summary>
    public class KSoTipacTests : IDisposable
    {
        const string Direccion = "127.0.0.1:8790";
        const string SinServidor = "127.0.0.1:8791";
        static ServiceHost g_host = KSoTipacWCF.KSoTipacWCF.Iniciar(Direccion);
        readonly List<KSoTipac> g_conexiones = new List<KSoTipac>();

        /// <summary>
        /// The connection is added to g_conexiones before the login, so Dispose closes it even if
        /// the login fails; the login result is ignored, so Conectar("") returns a connection whose
        /// login was refused.
        /// </summary>
        private KSoTipac Conectar(string pStClave = "secreto")
        {
            KSoTipac kactus = new KSoTipac();
            g_conexiones.Add(kactus);
            kactus.Set_Appserver(Direccion, Direccion);
            object vDataOUT;
            string vTxtError;
            kactus.ProgramLogin(new object[] { "KACTUS", "KSOPRUEB", "juan", "5", pStClave, "1.0" }, out vDataOUT, out vTxtError);
            return kactus;
        }

        /// <summary>
        /// Cierra las sesiones del test: bajo Mono el stand-in no abre mas de diez a la vez.
        /// </summary>
        public void Dispose()
        {
            g_conexiones.ForEach(k => k.Dispose());
        }

        [Fact]
        public void Set_Appserver_UsaElRespaldo_y_FallaSinNinguno()
        {
            KSoTipac kactus = new KSoTipac();
            kactus.Set_Appserver(SinServidor, Direccion);
            object vDataOUT;
            Assert.Equal("La sesion no ha iniciado: ejecute ProgramLogin", Assert.Throws<COMException>(() => kactus.Generic(new object[] { "x" }, out vDataOUT)).Message);
            // With neither address reachable, Set_Appserver itself throws.
            Assert.ThrowsAny<Exception>(() => kactus.Set_Appserver(SinServidor, "127.0.0.1:8792"));
        }

        [Fact]
        public void ProgramLogin_DevuelveEmpresaYArchivos_oElError()
        {
            KSoTipac kactus = new KSoTipac();
            kactus.Set_Appserver(Direccion, Direccion);
            object vDataOUT;
            string vTxtError;
            Assert.Equal(0, kactus.ProgramLogin(new object[] { "KACTUS", "KSOPRUEB", "juan", "5", "secreto", "1.0" }, out vDataOUT, out vTxtError));
            Assert.Equal(new object[] { 5L, "KSOPRUEBBD.xml", "KSOPRUEB.xml" }, (object[])vDataOUT);
            // An empty password gives 1 and the reason in vTxtError, with no exception.
            Assert.Equal(1, kactus.ProgramLogin(new object[] { "KACTUS", "KSOPRUEB", "juan", "5", "", "1.0" }, out vDataOUT, out vTxtError));
            Assert.Equal("Falta la clave del usuario juan", vTxtError);
        }

        [Fact]
        public void Generic_ConArreglo_y_ConDBNull()
        {
            KSoTipac kactus = Conectar();
            object vDataOUT;
            Assert.Equal(0, kactus.Generic(new object[] { "SELECT", 3 }, out vDataOUT));
            Assert.Equal(new object[] { 5L, "SELECT", 3 }, (object[])vDataOUT);
            Assert.Equal(0, kactus.Generic(DBNull.Value, out vDataOUT));
            Assert.Equal(new object[] { 5L, "" }, (object[])vDataOUT);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveElReloj()
        {
            Assert.InRange(Conectar().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_PublicaElPrograma_QueBuscarPathProgramaArregloEncuentra()
        {
            KSoTipac kactus = Conectar();
            kactus.ActualizarSalidas("KSOPUBLI");
            object vDataOUT;
            kactus.BuscarPathProgramaArreglo(new object[] { "KSOPUBLI", "KSONOPUB" }, "salidas", "A", "juan", out vDataOUT);
            // A path is the params value, a slash and the code; KSONOPUB was never published and
            // gives an empty string.
            Assert.Equal(new object[] { "salidas/KSOPUBLI", "" }, (object[])vDataOUT);
        }

        [Fact]
        public void GenerarRMT_ConYSinDatos()
        {
            KSoTipac kactus = Conectar();
            Assert.Equal(0, kactus.GenerarRMT(new object[] { "RMT", 1 }));
            Assert.Equal(1, kactus.GenerarRMT(new object[0]));
        }

        [Fact]
        public void AsignaEmpresa_SeVeEnGeneric()
        {
            KSoTipac kactus = Conectar();
            kactus.AsignaEmpresa(new object[] { 9L });
            object vDataOUT;
            kactus.Generic(new object[] { "x" }, out vDataOUT);
            Assert.Equal(9L, ((object[])vDataOUT)[0]);
        }

        [Fact]
        public void EjecutarSQL_DevuelveLaSentencia_oElError()
        {
            KSoTipac kactus = Conectar();
            object vDataOUT;
            string vStError;
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT 1" }, out vDataOUT, out vStError));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])vDataOUT);
            Assert.Equal(1, kactus.EjecutarSQL(new object[] { "" }, out vDataOUT, out vStError));
            Assert.Equal("La sentencia SQL esta vacia", vStError);
        }

        [Fact]
        public void Midas_LlamadasAS_y_FallaDelServidor()
        {
            Midas.IAppServer midas = Conectar();
            int vErrores, vRegistros;
            object vOwnerData = "dueno", vParams = DBNull.Value;
            Assert.Equal(DBNull.Value, midas.AS_ApplyUpdates("dspMidas", "delta", 0, out vErrores, ref vOwnerData));
            Assert.Equal(0, vErrores);
            // The test uses Contains and not Equal because the static table also holds providers
            // that other tests stored.
            Assert.Contains("dspMidas", ((string)midas.AS_GetProviderNames()).Split(','));
            Assert.Equal("delta", midas.AS_GetRecords("dspMidas", -1, out vRegistros, 0, null, ref vParams, ref vOwnerData));
            Assert.Equal(1, vRegistros);
            // Params passed as DBNull comes back as an empty string.
            Assert.Equal("", vParams);
            Assert.Equal("dueno", midas.AS_GetParams("dspMidas", ref vOwnerData));
            Assert.Equal("", midas.AS_DataRequest("dspMidas", DBNull.Value));
            Assert.Equal("fila", midas.AS_RowRequest("dspMidas", "fila", 0, ref vOwnerData));
            object vComando = "x";
            midas.AS_Execute("dspMidas", "UPDATE", ref vComando, ref vOwnerData);
            Assert.Equal("AS_Execute sin CommandText en dspMidas", Assert.Throws<COMException>(() => midas.AS_Execute("dspMidas", "", ref vComando, ref vOwnerData)).Message);
            Assert.Equal("Proveedor desconocido: dspNinguno", Assert.Throws<COMException>(() => midas.AS_GetRecords("dspNinguno", -1, out vRegistros, 0, "", ref vParams, ref vOwnerData)).Message);
        }

        [Fact]
        public void Reconexion_VuelveAEntrar_oDaElErrorDelLogin()
        {
            KSoTipac kactusMidas = Conectar(), kactusDelta = Conectar(), kactusSQL = Conectar(), kactusSinClave = Conectar("");
            int vErrores, vRegistros;
            object vOwnerData = null, vParams = DBNull.Value, vDataOUT;
            string vStError;
            ((Midas.IAppServer)kactusMidas).AS_ApplyUpdates("dspReconexion", "antes", 0, out vErrores, ref vOwnerData);
            // Restarting the host drops every open session, while the static provider table keeps
            // "antes".
            g_host.Close();
            g_host = KSoTipacWCF.KSoTipacWCF.Iniciar(Direccion);
            // Tras el tiempo de espera ni el delta ni la sentencia se reenvian; la sesion nueva queda para la siguiente llamada.
            Assert.Throws<COMException>(() => ((Midas.IAppServer)kactusDelta).AS_ApplyUpdates("dspReconexion", "despues", 0, out vErrores, ref vOwnerData));
            // Unlike the delta above, this read succeeds on its first call after the restart and
            // sees the data stored before it.
            Assert.Equal("antes", ((Midas.IAppServer)kactusMidas).AS_GetRecords("dspReconexion", -1, out vRegistros, 0, "", ref vParams, ref vOwnerData));
            // The first SQL call after the restart fails, and the next one succeeds on a new
            // session.
            Assert.Throws<COMException>(() => kactusSQL.EjecutarSQL(new object[] { "SELECT 2" }, out vDataOUT, out vStError));
            Assert.Equal(0, kactusSQL.EjecutarSQL(new object[] { "SELECT 2" }, out vDataOUT, out vStError));
            // This connection never logged in; after the restart its call fails with the login's
            // own error.
            Assert.Equal("Falta la clave del usuario juan", Assert.Throws<COMException>(() => kactusSinClave.EjecutarSQL(new object[] { "SELECT 3" }, out vDataOUT, out vStError)).Message);
        }

        [Fact]
        public void Dispose_CierraLaConexion()
        {
            KSoTipac kactus = Conectar();
            kactus.Dispose();
            object vDataOUT;
            // After Dispose, any call throws COMException.
            Assert.Throws<COMException>(() => kactus.Generic(new object[] { "x" }, out vDataOUT));
        }
    }
}
