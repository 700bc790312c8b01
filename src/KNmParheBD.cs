/*
 * Acts as a COM-visible gateway that passes each call from a COM client, including the
 * Midas.IAppServer provider calls, on to a WCF channel in com. Where the service contract expects
 * arrays, it turns variant-style object arguments into object[]. Set_Appserver has to run first,
 * because it builds the channel and saves the server and service names. ProgramLogin saves its
 * input so that InicializaServer can later build a new channel and log in again with the same
 * data. When a CommunicationException occurs, AS_ApplyUpdates, AS_GetRecords, AS_DataRequest,
 * AS_GetProviderNames, AS_GetParams and AS_RowRequest call InicializaServer and retry once. Any
 * other failure is rethrown as a COMException, and a timeout carries the Message text. Dispose
 * closes the channel or aborts it, depending on its state.
 */
using System;
using System.Runtime.InteropServices;
using KactusDiscovery;
using KNmParheBD.ServiceReference;
using System.ServiceModel;
namespace KNmParheBD
{
    /// <summary>
    /// The COM contract that clients bind to. COM identifies the component by this GUID together
    /// with the class's GUID and ProgId, so changing any of them breaks clients that are already
    /// registered.
    /// </summary>
    [Guid("A76ECE05-6E34-4F6C-B40C-8EFC902CAB27")]
    [ComVisible(true)]
    public interface IKNmParhe
    {
        /// <summary>
        /// Must be called before any other member, because com stays null until it runs and every
        /// other method calls through it.
        /// </summary>
        void Set_Appserver(string pStServidor, string pStServicio);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
    /// <summary>
    /// AutoDual exposes the class members, including the IAppServer provider methods, through a
    /// dual interface, so both late-bound and early-bound COM clients can reach them.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true), System.Runtime.InteropServices.ClassInterfaceAttribute(ClassInterfaceType.AutoDual), System.Runtime.InteropServices.ProgId("KNmParheBD.KNmParhe"), GuidAttribute("CEFF12C5-4385-4BAD-97FE-4BA3978A51C0")] public class KNmParhe : IKNmParhe, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Added after the exception type name for timeouts. In the business methods it is also
        /// added for communication errors, so the user is told to log in again instead of seeing
        /// the raw WCF text.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// The service contract requires a session, and a new channel means a new session. That is
        /// why InicializaServer logs in again on every channel it creates.
        /// </summary>
        private KNmParheBD.ServiceReference.IKNmParheWCF com;
        /// <summary>
        /// g_data_in holds the most recent ProgramLogin input, which InicializaServer sends again.
        /// g_data_out receives the output of that repeated login.
        /// </summary>
        object g_data_in, g_data_out;
        /// <summary>
        /// Error text from the repeated login. It becomes the COMException message when that login
        /// returns a nonzero result.
        /// </summary>
        string g_Txterror;
        /// <summary>
        /// Server and service names from the last Set_Appserver call, reused when the connection is
        /// rebuilt.
        /// </summary>
        string g_servidor, g_servicio;

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object objDelta;


            try
            {
                objDelta = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, so the COM caller receives a Null variant
                // instead of Empty.
                if (objDelta == null)
                {
                    return DBNull.Value;
                }
                else
                {

                    return objDelta;
                }
            }

            catch (FaultException e)
            {
                // A service-side fault keeps its own message, with no type name in front.
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Rebuilds the channel, logs in again, and retries once. If the retry throws, the
                // sibling catch clauses do not catch it, so the WCF exception reaches the caller
                // as it is, not wrapped as a COMException.
                InicializaServer();
                objDelta = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objDelta == null)
                {
                    return DBNull.Value;
                }
                else
                {

                    return objDelta;
                }

            }
            catch (TimeoutException e)
            {

                // A timeout is not retried. The message is the type name, two spaces, then
                // Message.
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                // Other exceptions join the type name and the message with no separator, for
                // example "System.InvalidCastException" followed directly by the message text.
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {


            // A null CommandText is sent to the service as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }
            // A DBNull Params becomes "", and the wrap below then turns that into { "" }. An
            // existing object[] is passed on unchanged, and any other value is wrapped as a single
            // element.
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] objParams;
            // validacion que evita un error al momento de consultar cuando el parametro es NULL
            if (Params is object[] && !(Params is DBNull))
            {
                objParams = (object[])Params;
            }
            else
            {
                objParams = new object[] { Params };

            }

            object objDataset;
            try
            {
                // After a successful call the caller's Params is set to "". Whatever the service
                // wrote into objParams is not handed back.
                objDataset = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objParams, ref OwnerData);
                Params = "";
                return objDataset;
            }


            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The retry reuses the same objParams and OwnerData references as the failed
                // attempt.
                objDataset = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objParams, ref OwnerData);
                Params = "";
                return objDataset;

            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] objData;

            // Any non-DBNull Data is cast to object[] here, before the try block. A value that is
            // not an array therefore throws InvalidCastException directly to the caller, not as a
            // COMException.
            if (!(Data is System.DBNull))
            {
                objData = (object[])Data;
            }
            else
            {

                // A DBNull Data is sent to the service as { "" }.
                objData = new object[] { "" };
            }
            try
            {

                return this.com.AS_DataRequest(ProviderName, objData);

            }


            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, objData);

            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }
        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Same single reconnect-and-retry as the other provider methods. A second failure
                // propagates unwrapped.
                InicializaServer();
                return com.AS_GetProviderNames();

            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // OwnerData is passed by ref through both the first call and the retry, so the
                // service's value comes back to the caller.
                return com.AS_GetParams(ProviderName, ref OwnerData);

            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // Row is passed on as the caller's object, without conversion to an array.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Unlike the other provider methods, this one does not reconnect on communication errors.
        /// It reports them as a COMException carrying the raw message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // Params and OwnerData are passed by ref directly, so any values the service sends
                // back reach the caller.
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);

            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the cast, so the input is kept for InicializaServer even if the
                // cast or the login fails. This method never reconnects itself, so a failed login
                // inside InicializaServer ends in an exception instead of repeating.
                g_data_in = p_data_in;
                object[] objData = (object[])p_data_in;
                object[] pobjDataOUT;
                // The service's result is returned as is. InicializaServer treats any nonzero
                // value as a failed login.
                int pintResult = this.com.ProgramLogin(objData, out pobjDataOUT, out p_txtError);
                p_data_out = pobjDataOUT;
                return pintResult;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                if (((IClientChannel)com).State != CommunicationState.Opened)
                {
                    throw new COMException(e.Message);
                }
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {

                // A timeout does not throw. It returns 1, with p_data_out set to 0 and the timeout
                // message in p_txtError, so InicializaServer turns it into a COMException with
                // that text.
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }
        public int Generic(object pDataIN, out object pDataOUT)
        {

            object[] pdataIN;
            // A DBNull input is sent as { "" }. Any other value is cast before the try block, so a
            // value that is not an array throws InvalidCastException without being wrapped.
            if (pDataIN is System.DBNull)
            {
                pdataIN = new object[] { "" };
            }
            else
            {
                pdataIN = (object[])pDataIN;
            }


            int pintResult = 0;

            try
            {
                object[] pobjDataOUT;
                pintResult = com.Generic(pdataIN, out pobjDataOUT);
                pDataOUT = pobjDataOUT;
                return pintResult;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }

            catch (CommunicationException e)
            {
                // Communication errors are not retried here. The caller gets the type name
                // followed directly by Message, with no separator.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        public System.DateTime BuscarFechaServidor()
        {
            try
            {
                // No reconnect. Every failure except a service fault is reported as the type name,
                // two spaces, and either Message or the exception message.
                return this.com.BuscarFechaServidor();

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {

                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {

                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // Same error mapping as BuscarFechaServidor: a communication failure is presented
                // as an expired session, not retried.
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {

                throw new COMException(e.GetType().FullName + "  " + this.Message);

            }
            catch (TimeoutException e)
            {

                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast happens inside the try block, so input that is not an array becomes a
                // COMException such as "System.InvalidCastException  " followed by its message.
                object[] pobjArrPrograma = (object[])pArrPrograma;
                object[] pobjDataOUT;
                this.com.BuscarPathProgramaArreglo(pobjArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pobjDataOUT);
                pDataOUT = pobjDataOUT;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {

                throw new COMException(e.GetType().FullName + "  " + this.Message);

            }
            catch (TimeoutException e)
            {

                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        public int GenerarRMT(Object pDataIN)
        {
            try
            {
                // The service's integer result is passed back unchanged. Errors follow the same
                // mapping as BuscarPathProgramaArreglo.
                object[] pobjDataIN = (object[])pDataIN;
                return this.com.GenerarRMT(pobjDataIN);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {

                throw new COMException(e.GetType().FullName + "  " + this.Message);

            }
            catch (TimeoutException e)
            {

                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Input must be an object array. Otherwise the cast fails inside the try block and
                // is reported as a COMException.
                object[] pobjDataIN = (object[])pDataIN;
                this.com.AsignaEmpresa(pobjDataIN);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {

                throw new COMException(e.GetType().FullName + "  " + this.Message);

            }
            catch (TimeoutException e)
            {

                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pobjDataIN = (object[])pDataIN;
                object[] pobjDataOUT;
                // pStError and the return value come straight from the service. On an exception
                // the caller receives a COMException, not these outputs.
                int pintResult = this.com.EjecutarSQL(pobjDataIN, out pobjDataOUT, out pStError);
                pDataOUT = pobjDataOUT;
                return pintResult;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {

                throw new COMException(e.GetType().FullName + "  " + this.Message);

            }
            catch (TimeoutException e)
            {

                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// The order matters: Set_Appserver first creates a new channel from the saved names, and
        /// ProgramLogin then opens the new session on that channel using the saved login input.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_servicio);
            // A nonzero login result, including the 1 that ProgramLogin returns on timeout, aborts
            // the reconnect with the login's error text.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) != 0)
            {
                throw new COMException(g_Txterror);
            }
        }


        public void Set_Appserver(string pStServidor, string pStServicio)
        {
            // The names are saved before the channel is built, so a later reconnect uses them even
            // if building the channel throws.
            g_servidor = pStServidor; g_servicio = pStServicio;
            // Each call replaces com with a new channel made by ServiceWrapper from the two names.
            // The previous channel is not closed here.
            com = new ServiceWrapper<IKNmParheWCF>(pStServidor, pStServicio).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Método que destruye el objeto de conexión.
        /// </summary>
        public void Dispose()
        {
            // com is null if Set_Appserver was never called, and then there is nothing to release.
            if (com != null)
            {
                // In WCF a faulted channel cannot be closed gracefully, because Close would throw,
                // so it is aborted. A channel in any other state is closed normally.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
    }
}
