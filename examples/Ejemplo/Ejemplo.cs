// Ejemplo: hace lo que hace un cliente Kactus (Delphi) por COM. Uso: Ejemplo.exe SERVIDOR RESPALDO USUARIO CLAVE
#region Namespaces
using System;
using KSoTipacBD;
#endregion

namespace Ejemplo
{
    class Ejemplo
    {
        static int Main(string[] args)
        {
            KSoTipac kactus = new KSoTipac();
            kactus.Set_Appserver(args[0], args[1]);
            object vDataOUT;
            string vTxtError;
            // A result of 1 means the login failed and vTxtError holds the reason; on success
            // vDataOUT holds an object array.
            if (kactus.ProgramLogin(new object[] { "KACTUS", "KSOEJEMP", args[2], "1", args[3], "1.0" }, out vDataOUT, out vTxtError) == 1)
            {
                Console.WriteLine("Error: " + vTxtError);
                return 1;
            }
            object[] vLogin = (object[])vDataOUT;
            Console.WriteLine("Empresa: " + vLogin[0] + ", XML: " + vLogin[1] + ", " + vLogin[2]);
            Console.WriteLine("Fecha del servidor: " + kactus.BuscarFechaServidor());
            kactus.Generic(new object[] { "SELECT", args[2] }, out vDataOUT);
            Console.WriteLine("Generic: " + string.Join(", ", (object[])vDataOUT));

            // KSoTipac also implements the MIDAS IAppServer interface, so the same connection
            // serves the provider calls.
            Midas.IAppServer midas = kactus;
            int vErrores, vRegistros;
            object vOwnerData = null, vParams = DBNull.Value;
            // The delta is sent before AS_GetRecords, which reads from the same provider.
            midas.AS_ApplyUpdates("dspUsuarios", "usuario " + args[2], 0, out vErrores, ref vOwnerData);
            // A Count of -1 asks MIDAS for all records.
            Console.WriteLine("AS_GetRecords: " + midas.AS_GetRecords("dspUsuarios", -1, out vRegistros, 0, null, ref vParams, ref vOwnerData));
            // Dispose closes the connection, and calls on kactus fail after it.
            kactus.Dispose();
            return 0;
        }
    }
}
