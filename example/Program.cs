/*
 * Runs one client session against the application server. It connects KNmParhe to args[0] under
 * the service name KNmParheWCF and logs in as args[1]. Only when login returns 0 does it store the
 * UTF-8 bytes of args[3] under provider args[2], read that provider back and print it with the
 * server date.
 */
using System;
using System.Text;
using KNmParheBD;
namespace Ejemplo
{
    /// <summary>
    /// Hace lo que hace un cliente Delphi: dotnet run --project example -- SERVIDOR:PUERTO USUARIO PROVEEDOR TEXTO
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            KNmParhe pParhe = new KNmParhe();
            pParhe.Set_Appserver(args[0], "KNmParheWCF");
            object pDataOUT, pOwnerData = null, pParams = DBNull.Value;
            string pStError;
            int pintResultado = pParhe.ProgramLogin(new object[] { args[1] }, out pDataOUT, out pStError);
            Console.WriteLine("ProgramLogin: " + pintResultado + " " + pStError);
            if (pintResultado == 0)
            {
                int pintErrores, pintRegistros;
                pParhe.AS_ApplyUpdates(args[2], Encoding.UTF8.GetBytes(args[3]), 0, out pintErrores, ref pOwnerData);
                // With the shown server stub, a Count of -1 is not above 0, so every package
                // stored under the provider comes back joined into one byte array.
                object pRegistros = pParhe.AS_GetRecords(args[2], -1, out pintRegistros, 0, null, ref pParams, ref pOwnerData);
                Console.WriteLine("AS_GetRecords: " + pintRegistros + " " + Encoding.UTF8.GetString((byte[])pRegistros));
                Console.WriteLine("BuscarFechaServidor: " + pParhe.BuscarFechaServidor());
            }
            pParhe.Dispose();
        }
    }
}
