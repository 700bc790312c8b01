// Stand-in for the Kactus application server: a plain WCF service behind IKNmParheWCF (src/Reference.cs)
// that keeps its data in memory, so that KNmParhe can run here. Start: mono KactusServer.exe PORT
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using KNmParheBD.ServiceReference;
namespace KactusServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class ServidorKactus : IKNmParheWCF
    {
        static readonly Dictionary<string, List<byte[]>> g_proveedores = new Dictionary<string, List<byte[]>>();
        static readonly Dictionary<string, object> g_params = new Dictionary<string, object>();
        string g_usuario, g_empresa;

        static void Main(string[] args)
        {
            string pStDireccion = "net.tcp://localhost:" + args[0] + "/KNmParheWCF";
            ServiceHost pHost = new ServiceHost(typeof(ServidorKactus));
            pHost.AddServiceEndpoint(typeof(IKNmParheWCF), new NetTcpBinding(SecurityMode.None), pStDireccion);
            pHost.Description.Behaviors.Add(new ManejadorFallas());
            pHost.Open();
            Console.WriteLine("Servidor Kactus escuchando en " + pStDireccion);
            Thread.Sleep(Timeout.Infinite);
        }

        void ValidarSesion()
        {
            if (g_usuario == null)
            {
                throw new FaultException("La sesion no ha ingresado al sistema");
            }
        }

        List<byte[]> Proveedor(string ProviderName)
        {
            ValidarSesion();
            if (!g_proveedores.ContainsKey(ProviderName))
            {
                throw new FaultException("Proveedor desconocido: " + ProviderName);
            }
            return g_proveedores[ProviderName];
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "El usuario es requerido";
                return 1;
            }
            g_usuario = (string)pDataIN[0];
            pDataOUT = new object[] { g_usuario };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ValidarSesion();
            lock (g_proveedores)
            {
                if (!g_proveedores.ContainsKey(ProviderName))
                {
                    g_proveedores[ProviderName] = new List<byte[]>();
                }
                g_proveedores[ProviderName].Add((byte[])Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            lock (g_proveedores)
            {
                IEnumerable<byte[]> pPaquetes = Proveedor(ProviderName);
                if (Count > 0)
                {
                    pPaquetes = pPaquetes.Take(Count);
                }
                RecsOut = pPaquetes.Count();
                return pPaquetes.SelectMany(p => p).ToArray();
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            ValidarSesion();
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            ValidarSesion();
            lock (g_proveedores)
            {
                return string.Join(",", g_proveedores.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            lock (g_proveedores)
            {
                Proveedor(ProviderName);
                object pParams;
                g_params.TryGetValue(ProviderName, out pParams);
                return pParams;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            ValidarSesion();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            lock (g_proveedores)
            {
                Proveedor(ProviderName);
                g_params[ProviderName] = Params;
            }
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            ValidarSesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            ValidarSesion();
            Console.WriteLine("ActualizarSalidas " + g_usuario + " " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = pArrPrograma.Select(p => (object)("/kactus/" + p + "?" + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            ValidarSesion();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ValidarSesion();
            g_empresa = (string)pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            ValidarSesion();
            pDataOUT = null;
            pStError = "";
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "La sentencia SQL es requerida";
                return 1;
            }
            pDataOUT = new object[] { g_empresa, pDataIN[0] };
            return 0;
        }
    }

    /// <summary>
    /// Las respuestas de falla de Mono no llevan RelatesTo; sin él el cliente no las asocia a su petición.
    /// </summary>
    public class ManejadorFallas : IServiceBehavior, IErrorHandler
    {
        public bool HandleError(Exception error)
        {
            return true;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            fault = Message.CreateMessage(version, MessageFault.CreateFault(new FaultCode("Receiver"), error.Message), null);
            fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
        }

        public void ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase host)
        {
            foreach (ChannelDispatcher pDespachador in host.ChannelDispatchers)
            {
                pDespachador.ErrorHandlers.Add(this);
            }
        }

        public void AddBindingParameters(ServiceDescription description, ServiceHostBase host, Collection<ServiceEndpoint> endpoints, BindingParameterCollection parameters)
        {
        }

        public void Validate(ServiceDescription description, ServiceHostBase host)
        {
        }
    }
}
