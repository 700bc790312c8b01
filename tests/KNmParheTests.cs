/*
 * Drives KNmParhe against the in-memory server that the Servidor fixture starts once for the whole
 * class, much as a Delphi client would. Each test connects by service name KNmParheWCF on a
 * loopback port and logs in through ProgramLogin before the session calls that need it. The tests
 * check several things: results and out/ref values, that server faults and missing servers surface
 * as COMException, and that a timed-out login gives a nonzero result. They also check that a
 * restarted server is reached again after a single login, and that Dispose closes the channel.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;
namespace KNmParheBD.Tests
{
    /// <summary>
    /// Llama a KNmParhe como lo hace un cliente Delphi, contra el servidor Kactus de stubs/.
    /// </summary>
    public class KNmParheTests : IClassFixture<Servidor>
    {
        /// <summary>
        /// Every test in the class shares this server, and its providers are held in static state,
        /// so the tests keep their data apart by using different provider names.
        /// </summary>
        Servidor g_servidor;

        public KNmParheTests(Servidor pServidor)
        {
            g_servidor = pServidor;
        }

        /// <summary>
        /// This only sets the address. The test with no listening server expects it to return
        /// without error and the failure to come on the first call.
        /// </summary>
        static KNmParhe Conectar(int pintPuerto)
        {
            KNmParhe pParhe = new KNmParhe();
            pParhe.Set_Appserver("localhost:" + pintPuerto, "KNmParheWCF");
            return pParhe;
        }

        /// <summary>
        /// A login that does not return 0 fails the test here, before any session call runs.
        /// </summary>
        KNmParhe Ingresar(string pStUsuario)
        {
            KNmParhe pParhe = Conectar(g_servidor.Puerto);
            object pDataOUT;
            string pStError;
            Assert.Equal(0, pParhe.ProgramLogin(new object[] { pStUsuario }, out pDataOUT, out pStError));
            return pParhe;
        }

        [Fact]
        public void ProgramLoginSinServidorLanzaCOMException()
        {
            // PuertoLibre hands back a port that was just released, so nothing listens there.
            KNmParhe pParhe = Conectar(Servidor.PuertoLibre());
            Assert.Throws<COMException>(() => pParhe.ProgramLogin(new object[] { "ana" }, out _, out _));
        }

        [Fact]
        public void ProgramLogin()
        {
            KNmParhe pParhe = Conectar(g_servidor.Puerto);
            object pDataOUT;
            string pStError;
            Assert.Equal(0, pParhe.ProgramLogin(new object[] { "ana" }, out pDataOUT, out pStError));
            Assert.Equal(new object[] { "ana" }, (object[])pDataOUT);
            Assert.Equal(1, pParhe.ProgramLogin(new object[] { "" }, out pDataOUT, out pStError));
            Assert.Equal("El usuario es requerido", pStError);
            // un servidor que no responde: el ingreso vence y no se da por bueno
            TcpListener pMudo = new TcpListener(IPAddress.Loopback, 0);
            pMudo.Start();
            pParhe = Conectar(((IPEndPoint)pMudo.LocalEndpoint).Port);
            ((IContextChannel)typeof(KNmParhe).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pParhe)).OperationTimeout = TimeSpan.FromSeconds(1);
            // The timeout is expected to come back as a nonzero result, not as an exception.
            Assert.NotEqual(0, pParhe.ProgramLogin(new object[] { "ana" }, out pDataOUT, out pStError));
            pMudo.Stop();
        }

        [Fact]
        public void GuardaYLeeDataset()
        {
            KNmParhe pParhe = Ingresar("ana");
            object pOwnerData = null, pParams = DBNull.Value;
            int pintErrores, pintRegistros;
            // The stub returns null from AS_ApplyUpdates, and the caller sees it as DBNull.Value.
            Assert.Equal(DBNull.Value, pParhe.AS_ApplyUpdates("dataset", new byte[] { 1, 2 }, 0, out pintErrores, ref pOwnerData));
            Assert.Equal(0, pintErrores);
            // One package was stored, so the concatenated bytes equal it and the record count is
            // 1.
            Assert.Equal(new byte[] { 1, 2 }, pParhe.AS_GetRecords("dataset", -1, out pintRegistros, 0, null, ref pParams, ref pOwnerData));
            Assert.Equal(1, pintRegistros);
        }

        [Fact]
        public void LlamadasDeProveedor()
        {
            KNmParhe pParhe = Ingresar("ana");
            // AS_Execute stores these params on the server under the provider, and AS_GetParams
            // returns them.
            object pOwnerData = null, pParams = "p1";
            pParhe.AS_ApplyUpdates("proveedor", new byte[] { 1 }, 0, out _, ref pOwnerData);
            Assert.Contains("proveedor", ((string)pParhe.AS_GetProviderNames()).Split(','));
            pParhe.AS_Execute("proveedor", "UPDATE T", ref pParams, ref pOwnerData);
            Assert.Equal("p1", pParhe.AS_GetParams("proveedor", ref pOwnerData));
            Assert.Equal("fila", pParhe.AS_RowRequest("proveedor", "fila", 0, ref pOwnerData));
            // DBNull.Value reaches the server as an array whose items join to an empty string.
            Assert.Equal("", pParhe.AS_DataRequest("proveedor", DBNull.Value));
            Assert.Equal("a,b", pParhe.AS_DataRequest("proveedor", new object[] { "a", "b" }));
        }

        [Fact]
        public void LlamadasKactus()
        {
            KNmParhe pParhe = Ingresar("luis");
            object pDataOUT;
            string pStError;
            // DBNull.Value becomes a one-element array holding an empty string, so Generic counts
            // 1 and echoes it back.
            Assert.Equal(1, pParhe.Generic(DBNull.Value, out pDataOUT));
            Assert.Equal(new object[] { "" }, (object[])pDataOUT);
            // Client and server run on the same machine, so the server clock should be within a
            // minute of local time.
            Assert.InRange(pParhe.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            pParhe.ActualizarSalidas("NMPRO");
            // Reads the server's redirected stdout. After the startup line, ActualizarSalidas is
            // the only call that prints, so this is the next line.
            Assert.Equal("ActualizarSalidas luis NMPRO", g_servidor.LeerLinea());
            pParhe.BuscarPathProgramaArreglo(new object[] { "NM1", "NM2" }, "x=1", "U", "luis", out pDataOUT);
            Assert.Equal(new object[] { "/kactus/NM1?x=1", "/kactus/NM2?x=1" }, (object[])pDataOUT);
            Assert.Equal(3, pParhe.GenerarRMT(new object[] { 1, 2, 3 }));
            // The company is kept in the per-session server instance, and EjecutarSQL on the same
            // channel returns it first.
            pParhe.AsignaEmpresa(new object[] { "EMP01" });
            Assert.Equal(0, pParhe.EjecutarSQL(new object[] { "SELECT 1" }, out pDataOUT, out pStError));
            Assert.Equal(new object[] { "EMP01", "SELECT 1" }, (object[])pDataOUT);
            Assert.Equal(1, pParhe.EjecutarSQL(new object[] { "" }, out pDataOUT, out pStError));
            Assert.Equal("La sentencia SQL es requerida", pStError);
        }

        [Fact]
        public void FallaDelServidorLlegaComoCOMException()
        {
            KNmParhe pParhe = Ingresar("ana");
            object pOwnerData = null, pParams = "p1";
            // The server's FaultException text arrives unchanged as the COMException message.
            COMException pError = Assert.Throws<COMException>(() => pParhe.AS_Execute("desconocido", "", ref pParams, ref pOwnerData));
            Assert.Equal("Proveedor desconocido: desconocido", pError.Message);
        }

        [Fact]
        public void ReconectaEIngresaDeNuevo()
        {
            // Uses its own server so the restart does not disturb the shared fixture.
            Servidor pServidor = new Servidor();
            try
            {
                KNmParhe pParhe = Conectar(pServidor.Puerto);
                object pDataOUT, pOwnerData = null, pParams = DBNull.Value;
                string pStError;
                int pintErrores, pintRegistros;
                pParhe.ProgramLogin(new object[] { "ana" }, out pDataOUT, out pStError);
                // The restart loses the in-memory session and data on the same port. The next call
                // only succeeds if KNmParhe reconnects and logs in again, because the stub rejects
                // calls from a session that has not logged in.
                pServidor.Reiniciar();
                Assert.Equal(DBNull.Value, pParhe.AS_ApplyUpdates("reconexion", new byte[] { 7 }, 0, out pintErrores, ref pOwnerData));
                // The restarted server starts empty, so only the package just stored comes back.
                Assert.Equal(new byte[] { 7 }, pParhe.AS_GetRecords("reconexion", -1, out pintRegistros, 0, null, ref pParams, ref pOwnerData));
            }
            finally
            {
                pServidor.Dispose();
            }
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            KNmParhe pParhe = Ingresar("ana");
            pParhe.Dispose();
            // After Dispose, any further call is expected to throw COMException.
            Assert.Throws<COMException>(() => pParhe.BuscarFechaServidor());
        }
    }
}
