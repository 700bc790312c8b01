/*
 * Runs the stub Kactus server under mono on a loopback port chosen at construction. Construction
 * waits for the server's first stdout line, so the server is listening when it returns. Tests read
 * later lines through LeerLinea from the same redirected output. Reiniciar kills the process and
 * starts a new one on the same port.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
namespace KNmParheBD.Tests
{
    /// <summary>
    /// El servidor Kactus de stubs/KactusServer, corriendo con Mono en un puerto de loopback.
    /// </summary>
    public class Servidor : IDisposable
    {
        public readonly int Puerto;
        Process g_proceso;

        public Servidor()
        {
            Puerto = PuertoLibre();
            Iniciar();
        }

        void Iniciar()
        {
            // AppContext.BaseDirectory es tests/bin/{Configuracion}/net10.0/
            string pStConfiguracion = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            string pStExe = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/KactusServer/bin", pStConfiguracion, "net48/KactusServer.exe");
            g_proceso = Process.Start(new ProcessStartInfo("mono", "\"" + pStExe + "\" " + Puerto) { RedirectStandardOutput = true });
            // ReadLine gives null only when the server's output ends without printing a line,
            // which means it did not start.
            if (LeerLinea() == null)
            {
                throw new InvalidOperationException("El servidor Kactus no inicio en el puerto " + Puerto);
            }
        }

        public static int PuertoLibre()
        {
            TcpListener pListener = new TcpListener(IPAddress.Loopback, 0);
            pListener.Start();
            int pintPuerto = ((IPEndPoint)pListener.LocalEndpoint).Port;
            pListener.Stop();
            return pintPuerto;
        }

        public string LeerLinea()
        {
            return g_proceso.StandardOutput.ReadLine();
        }

        public void Reiniciar()
        {
            Dispose();
            Iniciar();
        }

        public void Dispose()
        {
            // Waiting for exit makes sure the old process has ended before Reiniciar starts
            // another on the same port.
            g_proceso.Kill();
            g_proceso.WaitForExit();
        }
    }
}
