/*
 * Exposes a remote WCF service to COM clients. Each IAppServer and IKNmCetil call is forwarded
 * over the channel held in com, with variant arguments cast to object arrays and the results
 * passed back. Set_Appserver must run first to build the channel. ProgramLogin stores its input so
 * InicializaServer can later rebuild the channel and log in again. On a communication or timeout
 * error, some methods rebuild the session and retry once, while others return 0 with the error
 * text or raise a COMException. Dispose closes or aborts the channel.
 */
using System;

using System.Runtime.InteropServices;
using Midas;
using System.ServiceModel;

namespace KNmCetilBD
{
    /// <summary>
    /// AutoDual exposes every public member, including the IAppServer methods, through a dual class
    /// interface, and the ProgId is the name COM clients use to create the object.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("D910B74B-3AD9-451C-99E8-2683E5E48F18")]
    [ProgId("KNmCetilBD.KNmCetil")]

    public class KNmCetil : IKNmCetil, IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs. Every forwarding method calls through it inside its try
        /// block, so a call made earlier fails with NullReferenceException, which the general catch
        /// clause turns into a COMException.
        /// </summary>
        private ServiceReference.IKNmCetilWCF com = null;
        /// <summary>
        /// Input of the last ProgramLogin call, replayed by InicializaServer to log in on a new
        /// channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receive the output and error text of that replayed login; only g_Txterror is read, to
        /// build the exception when the login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Endpoint arguments of the last Set_Appserver call, reused by InicializaServer when it
        /// rebuilds the channel.
        /// </summary>
        private string g_server;
        private string g_port;
        /// <summary>
        /// Reported in place of the exception's own message when a timeout or communication error
        /// is not retried; it tells the user the inactivity time was exceeded and asks them to log
        /// in again.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        #region IAppServer Members

        /// <summary>
        /// Forwards the update delta. On CommunicationException or TimeoutException it rebuilds the
        /// channel and logged-in session through InicializaServer and sends the same call once
        /// more. The retry runs inside the catch clause, so an exception it raises is not handled
        /// by the clauses below and leaves the method as it is.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, so the COM caller gets a Null variant
                // instead of an empty reference.
                return ret == null ? DBNull.Value : ret;
            }
            catch (FaultException flt)
            {
                // FaultException derives from CommunicationException, so this clause has to stay
                // above that one. A fault sent by the service is reported with its own message and
                // never retried.
                throw new COMException(flt.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return ret == null ? DBNull.Value : ret;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return ret == null ? DBNull.Value : ret;
            }
            catch (Exception exp)
            {
                // Any other exception reaches COM as a COMException whose message is the exception
                // type name joined directly to its message, with no separator.
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        /// <summary>
        /// Normalises the COM arguments for the contract, which takes Params as object[]. A null
        /// CommandText becomes empty, and Params is sent as is when it is already an array,
        /// otherwise wrapped in a one-element array. For example, a DBNull Params becomes "" and is
        /// sent as { "" }, and a single value 5 is sent as { 5 }.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, String CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";

            if (Params is System.DBNull)
                Params = "";

            object[] pDataIN;
            if (Params is object[] && !(Params is System.DBNull))
            {
                pDataIN = (object[])Params;
            }
            else
            {
                pDataIN = new object[1] { Params };
            }
            try
            {
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pDataIN, ref OwnerData);

                // Params is reset to an empty string after the call, so values the service wrote
                // back into pDataIN are not returned to the caller.
                Params = "";
                return ret;
            }
            catch (FaultException flt)
            {
                throw new COMException(flt.Message);
            }
            catch (CommunicationException)
            {
                // Same single retry on a rebuilt session as in AS_ApplyUpdates, followed by the
                // same reset of Params.
                InicializaServer();
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pDataIN, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pDataIN, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        /// <summary>
        /// Data must be DBNull, which is sent as { "" }, or an object array. The cast runs before
        /// the try block, so any other value raises InvalidCastException directly rather than a
        /// COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] pDataIN;
            if (!(Data is System.DBNull))
            {
                pDataIN = (object[])Data;
            }
            else
            {
                pDataIN = new object[] { "" };
            }
            try
            {
                return com.AS_DataRequest(ProviderName, pDataIN);
            }
            catch (FaultException flt)
            {
                throw new COMException(flt.Message);
            }
            catch (CommunicationException)
            {
                // A communication error is retried once on a rebuilt session, but a timeout here
                // is not retried and is reported as its type name followed by the inactivity
                // message.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, pDataIN);
            }
            catch (TimeoutException texp)
            {
                throw new COMException(texp.GetType().FullName + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        /// <summary>
        /// Error handling matches AS_DataRequest: a retry only after a communication error, and
        /// timeouts are reported with the inactivity message.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException flt)
            {
                throw new COMException(flt.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException texp)
            {
                throw new COMException(texp.GetType().FullName + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        /// <summary>
        /// Same error handling as AS_GetProviderNames, with OwnerData passed by reference to and
        /// from the service.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException flt)
            {
                throw new COMException(flt.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException texp)
            {
                throw new COMException(texp.GetType().FullName + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        /// <summary>
        /// Same error handling as AS_GetProviderNames; Row is passed through without conversion.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException flt)
            {
                throw new COMException(flt.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException texp)
            {
                throw new COMException(texp.GetType().FullName + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        /// <summary>
        /// No error is retried here: a communication error is reported with its own message, and a
        /// timeout with the inactivity message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException flt)
            {
                throw new COMException(flt.Message);
            }
            catch (CommunicationException cexp)
            {
                throw new COMException(cexp.Message);
            }
            catch (TimeoutException texp)
            {
                throw new COMException(texp.GetType().FullName + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }
        #endregion

        /// <summary>
        /// Stores the login input before anything else, so InicializaServer can replay it later,
        /// then sends it as an object array. A non-array input fails the cast and is reported as a
        /// COMException. Communication and timeout errors are not retried or raised: the method
        /// returns 0, sets p_data_out to the boxed integer 0 and puts the error text in p_txtError.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] pDataIN = (object[])p_data_in;
                object[] pDataOUT;
                int ret = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;

                return ret;
            }
            catch (FaultException flt)
            {
                throw new COMException(flt.Message);
            }
            catch (CommunicationException cexp)
            {
                p_data_out = 0;
                p_txtError = cexp.Message;
                return 0;
            }
            catch (TimeoutException texp)
            {
                p_data_out = 0;
                p_txtError = texp.Message;
                return 0;
            }
            catch (Exception exp)
            {
                throw new COMException(exp.Message);
            }
        }

        /// <summary>
        /// Turns DBNull into { "" } and casts anything else to an object array outside the try
        /// block, as AS_DataRequest does. No error is retried, and communication and timeout errors
        /// both carry the inactivity message instead of their own.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] arg;
            if (pDataIN is DBNull)
            {
                arg = new object[] { "" };
            }
            else
            {
                arg = (object[])pDataIN;
            }
            
            try
            {
                object[] arg2;
                int ret = com.Generic(arg, out arg2);
                pDataOUT = arg2;
                return ret;
            }
            catch (FaultException flt)
            {
                throw new COMException(flt.Message);
            }
            catch (CommunicationException cexp)
            {
                throw new COMException(cexp.GetType().FullName + Message);
            }
            catch (TimeoutException texp)
            {
                throw new COMException(texp.GetType().FullName + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        /// <summary>
        /// Returns the service's date and time. Like the wrappers after it up to AsignaEmpresa, it
        /// never retries and reports communication and timeout errors as the exception type name,
        /// two spaces and the inactivity message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException flt)
            {
                throw new COMException(flt.Message);
            }
            catch (CommunicationException cexp)
            {
                throw new COMException(cexp.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException texp)
            {
                throw new COMException(texp.GetType().FullName + "  " + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }

        /// <summary>
        /// Forwards the program code and returns nothing; errors follow the same pattern as
        /// BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException flt)
            {
                throw new COMException(flt.Message);
            }
            catch (CommunicationException cexp)
            {
                throw new COMException(cexp.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException texp)
            {
                throw new COMException(texp.GetType().FullName + "  " + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }

        /// <summary>
        /// pArrPrograma must be an object array, and the service's output array is handed back
        /// through pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pDataIN = (object[])pArrPrograma;
                object[] pDataOUT2;
                com.BuscarPathProgramaArreglo(pDataIN, pStParams, pStTipUsua, pStCodUsua, out pDataOUT2);
                pDataOUT = pDataOUT2;
            }
            catch (FaultException flt)
            {
                throw new COMException(flt.Message);
            }
            catch (CommunicationException cexp)
            {
                throw new COMException(cexp.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException texp)
            {
                throw new COMException(texp.GetType().FullName + "  " + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result for the object-array input.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] dataIN = (object[])pDataIN;
                return com.GenerarRMT(dataIN);
            }
            catch (FaultException flt)
            {
                throw new COMException(flt.Message);
            }
            catch (CommunicationException cexp)
            {
                throw new COMException(cexp.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException texp)
            {
                throw new COMException(texp.GetType().FullName + "  " + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }

        /// <summary>
        /// Passes the object-array input to the service and returns nothing.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] dataIN = (object[])pDataIN;
                com.AsignaEmpresa(dataIN);
            }
            catch (FaultException flt)
            {
                throw new COMException(flt.Message);
            }
            catch (CommunicationException cexp)
            {
                throw new COMException(cexp.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException texp)
            {
                throw new COMException(texp.GetType().FullName + "  " + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }

        /// <summary>
        /// Retries once on a rebuilt session after a communication or timeout error. The handler
        /// casts the input again because variables declared in the try block are out of scope in
        /// the catch clauses.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] arg = (object[])pDataIN;
                object[] arg1;
                int ret = com.EjecutarSQL(arg, out arg1, out pStError);
                pDataOUT = arg1;
                return ret;
            }
            catch (FaultException flt)
            {
                throw new COMException(flt.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] arg = (object[])pDataIN;
                object[] arg1;
                int ret = com.EjecutarSQL(arg, out arg1, out pStError);
                pDataOUT = arg1;
                return ret;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] arg = (object[])pDataIN;
                object[] arg1;
                int ret = com.EjecutarSQL(arg, out arg1, out pStError);
                pDataOUT = arg1;
                return ret;
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }

        /// <summary>
        /// Communication and timeout errors are neither retried nor raised: as in ProgramLogin, it
        /// returns 0, sets pDataOut to the boxed integer 0 and passes the error message out in
        /// pStError.
        /// </summary>
        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] pData = (object[])pDataIn;
                object[] pDataO;
                int ret = com.Procesar(pData, out pDataO, out pStError);
                pDataOut = pDataO;
                return ret;
            }
            catch (FaultException flt)
            {
                throw new COMException(flt.Message);
            }
            catch (CommunicationException cexp)
            {
                pDataOut = 0;
                pStError = cexp.Message;
                return 0;
            }
            catch (TimeoutException texp)
            {
                pDataOut = 0;
                pStError = texp.Message;
                return 0;
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }

        /// <summary>
        /// Same retry-once handling as EjecutarSQL, recasting the input inside each handler.
        /// </summary>
        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] pIn = (object[])pDataIn;
                object[] pOut;
                int ret = com.Progreso(pIn, out pOut, out pStError);
                pDataOut = pOut;
                return ret;
            }
            catch (FaultException flt)
            {
                throw new COMException(flt.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] pIn = (object[])pDataIn;
                object[] pOut;
                int ret = com.Progreso(pIn, out pOut, out pStError);
                pDataOut = pOut;
                return ret;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] pIn = (object[])pDataIn;
                object[] pOut;
                int ret = com.Progreso(pIn, out pOut, out pStError);
                pDataOut = pOut;
                return ret;
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }

        /// <summary>
        /// Rebuilds the channel from the stored endpoint, which aborts the old channel, then
        /// replays the stored login so the new session is logged in before the caller retries its
        /// operation. The order matters because ProgramLogin calls through the new channel. A login
        /// result of 1 is raised as a COMException carrying the returned error text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_server, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);

            }
        }

        /// <summary>
        /// The endpoint arguments are kept so that InicializaServer can rebuild the same channel
        /// later. A channel made before is aborted first, so its session does not linger.
        /// </summary>
        public void Set_Appserver(string server, string port)
        {
            if (com != null)
                ((IClientChannel)com).Abort();
            g_server = server;
            g_port = port;
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKNmCetilWCF>(server, port).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Close on a faulted WCF channel throws, so a faulted channel is aborted and any other
        /// channel is closed gracefully. Nothing happens if Set_Appserver never ran.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
        }
    }
}
