/*
 * Bridges COM clients to a session-based WCF service: KIgRensavik implements the COM-visible
 * IKIgRensavik and IAppServer interfaces and forwards each call to the same-named operation on a
 * channel of IKIgRensavikWCF. Set_Appserver must run before any other call, since it stores the
 * host and port and creates the channel; ProgramLogin then logs in and keeps its input for later
 * reconnects. Arguments arrive as object and are cast or wrapped to the object[] the contract
 * expects, and array outputs go back as object. Failures become COMException, except that some
 * methods rebuild the channel, log in again through InicializaServer and repeat the call once,
 * while Procesar and ProgramLogin return 0 with the error text instead.
 */
namespace KIgRensavikBD
{
    using Midas;
    using System;
    using System.Runtime.InteropServices;
    using System.ServiceModel;

    /// <summary>
    /// COM contract for the operations that are not provider calls; every argument and output is
    /// typed object so COM callers can pass arrays, which the class casts to object[] before
    /// forwarding.
    /// </summary>
    [Guid("3277A9B7-F00E-49DE-9762-747FCBA2050A"), ComVisible(true)]
    public interface IKIgRensavik
    {
        /// <summary>
        /// Must be called before any other member; InicializaServer also calls it to rebuild the
        /// channel during a reconnect.
        /// </summary>
        void Set_Appserver(string host, string port);
        /// <summary>
        /// Returns the server's login result; on a lost connection or timeout it returns 0 and sets
        /// p_data_out to a boxed 0, which InicializaServer reads as a failed reconnect.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);
    }

    /// <summary>
    /// AutoDual exposes the class members to late-bound COM callers. IAppServer supplies the AS_
    /// provider calls, and the IKIgRensavik members are forwarded one-to-one to the WCF contract.
    /// </summary>
    [ProgId("KIgRensavikBD.KIgRensavik"), ClassInterface(ClassInterfaceType.AutoDual), Guid("164D10A2-C5C5-479A-A164-F21ECE0BA2A5"), ComVisible(true)]
    public class KIgRensavik : IKIgRensavik, IAppServer, IDisposable
    {
        /// <summary>
        /// WCF session channel, null until Set_Appserver runs, so any earlier call hits a
        /// NullReferenceException that the catch-all handler turns into a COMException.
        /// </summary>
        private ServiceReference.IKIgRensavikWCF com;
        /// <summary>
        /// Input of the most recent ProgramLogin call, replayed by InicializaServer when a
        /// reconnect needs a fresh login.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Output and error text of the login done by InicializaServer, read only there to decide
        /// whether the reconnect worked.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Host and port from the last Set_Appserver call, reused by InicializaServer to rebuild
        /// the channel.
        /// </summary>
        private string g_host;
        private string g_port;
        /// <summary>
        /// Fixed text appended after the exception type name when a timeout, and in some methods a
        /// communication failure, is reported instead of retried; the original exception message is
        /// dropped in those cases.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                // A null result is replaced by DBNull.Value so the COM caller receives a null
                // variant rather than an empty one.
                return this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData) ?? DBNull.Value;
            }
            catch (FaultException exception)
            {
                // FaultException derives from CommunicationException, so this handler must stay
                // above the next one; a fault reported by the server is passed on with its message
                // and never triggers a reconnect.
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects, logs in again and repeats the call once; the repeat runs outside the
                // try, so a second failure reaches the caller unwrapped, and a failed re-login
                // throws a COMException before the repeat happens.
                this.InicializaServer();
                return this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData) ?? DBNull.Value;
            }
            catch (TimeoutException)
            {
                // Unlike most methods here, a timeout is also handled by reconnecting and
                // repeating the call.
                this.InicializaServer();
                return this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData) ?? DBNull.Value;
            }
            catch (Exception exception2)
            {
                // Any other error, such as a null channel, is reported as the exception's full
                // type name followed directly by its message.
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] objArray;
            // DBNull stands for no data and is sent as the one-element array {""}. Any other value
            // must be an object[]: the cast runs before the try, so another type throws
            // InvalidCastException straight to the caller.
            if (!(Data is DBNull))
            {
                objArray = (object[]) Data;
            }
            else
            {
                objArray = new object[1];
                objArray[0] = "";
            }
            try
            {
                return this.com.AS_DataRequest(ProviderName, objArray);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_DataRequest(ProviderName, objArray);
            }
            catch (TimeoutException exception2)
            {
                // Timeouts are not retried here; the caller gets the type name followed by the
                // fixed Message text.
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // Params and OwnerData are passed by reference, so whatever the service writes
                // into them goes straight back to the COM caller.
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                // Communication failures are not retried in this method, unlike AS_DataRequest;
                // only the message is passed through.
                throw new COMException(exception2.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                // Same single reconnect-and-repeat as AS_DataRequest, with the repeat outside the
                // try.
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            object[] objArray;
            if (CommandText == null)
            {
                CommandText = "";
            }
            // Params is normalised to object[] for the contract: DBNull becomes "" and then {""},
            // an existing object[] is passed unchanged, and any other value v is sent as {v}.
            if (Params is DBNull)
            {
                Params = "";
            }
            if ((Params is object[]) && !(Params is DBNull))
            {
                objArray = (object[]) Params;
            }
            else
            {
                objArray = new object[1];
                objArray[0] = Params;
            }
            object obj2;
            try
            {
                obj2 = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArray, ref OwnerData);
                // After a successful call the caller's Params is reset to an empty string; the
                // array the service hands back through objArray is not copied into it.
                Params = "";
                return obj2;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // Communication failures and timeouts both reconnect and repeat the call once with
                // the same normalised arguments; a failure of the repeat propagates unwrapped.
                this.InicializaServer();
                obj2 = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArray, ref OwnerData);
                Params = "";
                return obj2;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                obj2 = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArray, ref OwnerData);
                Params = "";
                return obj2;
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                // Same single reconnect-and-repeat as AS_GetParams; timeouts are reported, not
                // retried.
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                // Here and in AsignaEmpresa, BuscarPathProgramaArreglo, BuscarFechaServidor and
                // GenerarRMT, neither communication failures nor timeouts are retried; both report
                // the type name, two spaces and the fixed Message.
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // The cast is inside the try, so an argument that is not an object[] comes back as
                // a COMException naming InvalidCastException.
                object[] objArray = (object[]) pDataIN;
                this.com.AsignaEmpresa(objArray);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] objArray;
                object[] objArray2 = (object[]) pArrPrograma;
                this.com.BuscarPathProgramaArreglo(objArray2, pStParams, pStTipUsua, pStCodUsua, out objArray);
                // The contract's object[] output is handed back to COM as a plain object.
                pDataOUT = objArray;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] objArray;
            object[] objArray2;
            try
            {
                // The cast is repeated in each retry branch because objArray is only assigned here
                // inside the try.
                objArray = (object[]) pDataIN;
                int num = this.com.EjecutarSQL(objArray, out objArray2, out pStError);
                pDataOUT = objArray2;
                return num;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects, logs in again and repeats once with the same input; pDataOUT and
                // pStError then come from the repeated call.
                this.InicializaServer();
                objArray = (object[]) pDataIN;
                int num2 = this.com.EjecutarSQL(objArray, out objArray2, out pStError);
                pDataOUT = objArray2;
                return num2;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                objArray = (object[]) pDataIN;
                int num3 = this.com.EjecutarSQL(objArray, out objArray2, out pStError);
                pDataOUT = objArray2;
                return num3;
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + exception2.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] objArray;
            // DBNull input is sent as {""}; other input is cast before the try, so a value that is
            // not an object[] throws InvalidCastException unwrapped.
            if (pDataIN is DBNull)
            {
                objArray = new object[] { "" };
            }
            else
            {
                objArray = (object[]) pDataIN;
            }
            try
            {
                object[] objArray2;
                int num = this.com.Generic(objArray, out objArray2);
                pDataOUT = objArray2;
                return num;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                // No reconnect in this method: communication failures and timeouts are both
                // reported with the fixed Message, with no space after the type name.
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] objArray = (object[]) pDataIN;
                // The service's integer result is returned unchanged; any failure is raised, never
                // returned as a code.
                return this.com.GenerarRMT(objArray);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] objArray;
                object[] objArray2 = (object[]) pDataIn;
                int num = this.com.Procesar(objArray2, out objArray, out pStError);
                pDataOut = objArray;
                return num;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                // Communication failures and timeouts are not raised: the method returns 0, puts a
                // boxed 0 in pDataOut and the exception message in pStError, so the caller sees
                // them only through these values.
                pDataOut = 0;
                pStError = exception2.Message;
                return 0;
            }
            catch (TimeoutException exception3)
            {
                pDataOut = 0;
                pStError = exception3.Message;
                return 0;
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            object[] objArray;
            object[] objArray2;
            try
            {
                objArray = (object[]) pDataIn;
                int num = this.com.Progreso(objArray, out objArray2, out pStError);
                pDataOut = objArray2;
                return num;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // Same single reconnect-and-repeat as EjecutarSQL, used for both communication
                // failures and timeouts.
                this.InicializaServer();
                objArray = (object[]) pDataIn;
                int num2 = this.com.Progreso(objArray, out objArray2, out pStError);
                pDataOut = objArray2;
                return num2;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                objArray = (object[]) pDataIn;
                int num3 = this.com.Progreso(objArray, out objArray2, out pStError);
                pDataOut = objArray2;
                return num3;
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + exception2.Message);
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                object[] objArray;
                // Stored before the cast and the call, so even a login that fails, or whose input
                // is not an object[], replaces the data InicializaServer will replay.
                this.g_data_in = p_data_in;
                object[] objArray2 = (object[]) p_data_in;
                int num = this.com.ProgramLogin(objArray2, out objArray, out p_txtError);
                p_data_out = objArray;
                return num;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                // A boxed 0 in p_data_out marks a lost connection; for example, a reconnect whose
                // login times out leaves g_data_out as int 0, and InicializaServer throws with the
                // timeout message.
                p_data_out = 0;
                p_txtError = exception2.Message;
                return 0;
            }
            catch (TimeoutException exception3)
            {
                p_data_out = 0;
                p_txtError = exception3.Message;
                return 0;
            }
            catch (Exception exception4)
            {
                // Unlike the other methods, only the message is kept here, without the exception
                // type name.
                throw new COMException(exception4.Message);
            }
        }

        public void Set_Appserver(string host, string port)
        {
            this.g_host = host;
            this.g_port = port;
            // The new wrapper is built before the old channel is touched, so if building it
            // throws, the current channel stays in place.
            KactusDiscovery.ServiceWrapper<ServiceReference.IKIgRensavikWCF> wrapper = new KactusDiscovery.ServiceWrapper<ServiceReference.IKIgRensavikWCF>(host, port);
            // The previous channel, often faulted, is aborted so that its connection is released.
            if (this.com != null)
            {
                ((IClientChannel) this.com).Abort();
            }
            // Every call replaces the channel, and since the contract requires sessions, the new
            // channel carries a new session with no earlier login on it.
            this.com = wrapper.Channel;
        }

        /// <summary>
        /// Rebuilds the channel from the stored Set_Appserver arguments and logs in again with the
        /// data kept by the last ProgramLogin call. If no login has run yet, g_data_in is null and
        /// the login call passes null on to the server. A login result of 1, or a login that lost
        /// the connection, is treated as failure and raised with its error text.
        /// </summary>
        private void InicializaServer()
        {
            // The channel is replaced before the login, so both the login and the caller's
            // repeated call run on the new channel.
            this.Set_Appserver(this.g_host, this.g_port);
            // This goes through the public ProgramLogin, so a communication or timeout failure
            // here returns 0, with 0 in place of the server's data.
            if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1 || this.g_data_out is int)
            {
                // Raised inside the caller's catch block, so the caller's repeat is skipped and
                // this COMException reaches the COM client; after a timed-out login, g_Txterror
                // holds the timeout message.
                throw new COMException(this.g_Txterror);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public void Dispose()
        {
            if (this.com != null)
            {
                // Close on a faulted channel would throw, so a faulted channel is aborted instead;
                // com is not cleared afterwards.
                if (((IClientChannel) this.com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel) this.com).Abort();
                }
                else
                {
                    ((ICommunicationObject) this.com).Close();
                }
            }
        }
    }
}
