/*
 * KNmComli is a COM-visible object that passes each call from COM clients on to the WCF contract
 * IKNmComliWCF through the channel held in com. Set_Appserver must run first to store the server
 * and service names and build that channel. ProgramLogin keeps its input in g_data_in, so
 * InicializaServer can rebuild the channel and log in again after a communication failure. Some
 * methods retry once after that rebuild, while the others wrap the failure in a COMException,
 * often using the fixed Message text. Dispose closes the channel, or aborts it if it has faulted.
 */
using KNmComliBD.ServiceReference;
using KactusDiscovery;
using Midas;
using System;
using System.Runtime.InteropServices;
namespace KNmComliBD
{
    /// <summary>
    /// AutoDual exposes every public member as a dual interface, and the ProgId lets late-bound COM
    /// clients create the object by name.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("515812C8-7F1B-4AB8-A409-03C4EC7BC22D")]
    [ProgId("KNmComliBD.KNmComli")]
    [ComVisible(true)]
    public class KNmComli : IKNmComli, IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs, so any call made before that fails inside its try block
        /// and reaches the generic catch as a NullReferenceException.
        /// </summary>
        private IKNmComliWCF com;
        /// <summary>
        /// The last login input, which InicializaServer replays after a reconnect.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receive the outputs of the replayed login; g_Txterror becomes the COMException text when
        /// that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Remembered by Set_Appserver so InicializaServer can build the same channel again.
        /// </summary>
        private string g_servidor;
        private string g_servicio;
        /// <summary>
        /// A null result becomes DBNull.Value, so the COM caller receives a database null and not
        /// an empty reference.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    result = DBNull.Value;
                }
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // FaultException derives from CommunicationException, so this catch must stay
                // ahead of the next one; server-side faults are passed through as they are and
                // never cause a reconnect.
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Rebuild the channel and log in again, then retry once; an exception from this
                // retry is thrown inside the catch block, so the later catch clauses do not handle
                // it and it reaches the caller unwrapped.
                this.InicializaServer();
                object result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    result = DBNull.Value;
                }
                return result;
            }
            catch (TimeoutException ex2)
            {
                // On a timeout the channel is rebuilt but the call is not retried; the error text
                // is the exception type name followed directly by Message, with no separator.
                this.InicializaServer();
                throw new COMException(ex2.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Normalises the COM arguments before the call: a null CommandText becomes an empty
        /// string, and Params is turned into the object[] the contract requires.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] pParams;
            // For example, Params = 5 is sent as {5}, and a DBNull Params is sent as {""}, because
            // it first becomes "".
            if (Params is object[])
            {
                pParams = (object[])Params;
            }
            else
            {
                pParams = new object[1];
                pParams[0] = Params;
            }
            try
            {
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                // The caller's Params always comes back as "", so any values the service wrote
                // into pParams are dropped.
                Params = "";
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                // Unlike AS_ApplyUpdates, a timeout here also reconnects and retries once.
                this.InicializaServer();
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// The cast runs before the try block, so a Data value that is neither DBNull nor object[]
        /// throws InvalidCastException without a COMException wrapper; a null Data is passed on as
        /// a null array.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] pData;
            if (!(Data is DBNull))
            {
                pData = (object[])Data;
            }
            else
            {
                pData = new object[1];
                pData[0] = "";
            }
            object result;
            try
            {
                result = this.com.AS_DataRequest(ProviderName, pData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                result = this.com.AS_DataRequest(ProviderName, pData);
            }
            catch (TimeoutException ex2)
            {
                // Timeouts here neither reconnect nor retry.
                throw new COMException(ex2.GetType().FullName + this.Message);
            }
            catch (Exception ex3)
            {
                throw new COMException(ex3.GetType().FullName + ex3.Message);
            }
            return result;
        }
        /// <summary>
        /// Follows the same pattern: a communication failure reconnects and retries once, and every
        /// other failure becomes a COMException.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException ex2)
            {
                throw new COMException(ex2.GetType().FullName + this.Message);
            }
            catch (Exception ex3)
            {
                throw new COMException(ex3.GetType().FullName + ex3.Message);
            }
        }
        /// <summary>
        /// Reconnects and retries once on a communication failure; OwnerData is passed by reference
        /// through both attempts.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex2)
            {
                throw new COMException(ex2.GetType().FullName + this.Message);
            }
            catch (Exception ex3)
            {
                throw new COMException(ex3.GetType().FullName + ex3.Message);
            }
        }
        /// <summary>
        /// Same pattern as AS_GetParams, with Row and RequestType forwarded unchanged.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex2)
            {
                throw new COMException(ex2.GetType().FullName + this.Message);
            }
            catch (Exception ex3)
            {
                throw new COMException(ex3.GetType().FullName + ex3.Message);
            }
        }
        /// <summary>
        /// Never reconnects; a communication failure is reported with its own message only, and com
        /// keeps the same channel for later calls.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex2)
            {
                throw new COMException(ex2.Message);
            }
            catch (TimeoutException ex3)
            {
                throw new COMException(ex3.GetType().FullName + this.Message);
            }
            catch (Exception ex4)
            {
                throw new COMException(ex4.GetType().FullName + ex4.Message);
            }
        }
        /// <summary>
        /// p_data_in is stored before the call, so InicializaServer replays it even when this login
        /// fails; a non-array input throws InvalidCastException inside the try and returns as a
        /// COMException carrying only its message.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                this.g_data_in = p_data_in;
                object[] array;
                int result = this.com.ProgramLogin((object[])p_data_in, out array, out p_txtError);
                p_data_out = array;
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex2)
            {
                // Communication and timeout failures do not throw: they return 0, set p_data_out
                // to the boxed integer 0 and put the exception message in p_txtError.
                // InicializaServer throws only on a return of 1, so a replayed login that ends
                // here lets its caller go on to its retry.
                p_data_out = 0;
                p_txtError = ex2.Message;
                return 0;
            }
            catch (TimeoutException ex3)
            {
                p_data_out = 0;
                p_txtError = ex3.Message;
                return 0;
            }
            catch (Exception ex4)
            {
                throw new COMException(ex4.Message);
            }
        }
        /// <summary>
        /// A DBNull input is sent as {""}; any other value is cast outside the try block, so a
        /// non-array fails with an unwrapped InvalidCastException.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pData_IN;
            if (pDataIN is DBNull)
            {
                pData_IN = new object[1];
                pData_IN[0] = "";
            }
            else
            {
                pData_IN = (object[])pDataIN;
            }
            int result;
            try
            {
                object[] array;
                result = this.com.Generic(pData_IN, out array);
                pDataOUT = array;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex2)
            {
                // Communication failures get the fixed Message text here instead of the
                // exception's own text, and no reconnect happens.
                throw new COMException(ex2.GetType().FullName + this.Message);
            }
            catch (TimeoutException ex3)
            {
                throw new COMException(ex3.GetType().FullName + this.Message);
            }
            catch (Exception ex4)
            {
                throw new COMException(ex4.GetType().FullName + ex4.Message);
            }
            return result;
        }
        /// <summary>
        /// This method and the next four never reconnect; their error text puts two spaces between
        /// the exception type name and the message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex3)
            {
                throw new COMException(ex3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex4)
            {
                throw new COMException(ex4.GetType().FullName + "  " + ex4.Message);
            }
        }
        /// <summary>
        /// Sends the program code to the service, and its failures are handled the same way as in
        /// BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex3)
            {
                throw new COMException(ex3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex4)
            {
                throw new COMException(ex4.GetType().FullName + "  " + ex4.Message);
            }
        }
        /// <summary>
        /// The cast is inside the try block, so a non-array pArrPrograma becomes a COMException;
        /// pDataOUT is set only on success, since every catch throws.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] array;
                this.com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out array);
                pDataOUT = array;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex3)
            {
                throw new COMException(ex3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex4)
            {
                throw new COMException(ex4.GetType().FullName + "  " + ex4.Message);
            }
        }
        /// <summary>
        /// Returns the service's integer result unchanged; a non-array input becomes a
        /// COMException.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return this.com.GenerarRMT((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex3)
            {
                throw new COMException(ex3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex4)
            {
                throw new COMException(ex4.GetType().FullName + "  " + ex4.Message);
            }
        }
        /// <summary>
        /// Same handling as GenerarRMT, with no result returned.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                this.com.AsignaEmpresa((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex3)
            {
                throw new COMException(ex3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex4)
            {
                throw new COMException(ex4.GetType().FullName + "  " + ex4.Message);
            }
        }
        /// <summary>
        /// Like AS_ApplyUpdates: a communication failure reconnects and retries once, while a
        /// timeout reconnects and then throws.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] array;
                int result = this.com.EjecutarSQL((object[])pDataIN, out array, out pStError);
                pDataOUT = array;
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Rebuild and log in again before the retry, which reuses the same input array and
                // out parameters.
                this.InicializaServer();
                object[] array;
                int result = this.com.EjecutarSQL((object[])pDataIN, out array, out pStError);
                pDataOUT = array;
                return result;
            }
            catch (TimeoutException ex3)
            {
                this.InicializaServer();
                throw new COMException(ex3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + ex2.Message);
            }
        }
        /// <summary>
        /// The channel must be rebuilt before the login, because ProgramLogin calls through com.
        /// Going through the wrapper means communication failures during the replayed login return
        /// 0 instead of throwing.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(this.g_servidor, this.g_servicio);
            if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
            {
                // A login result of 1 stops the reconnect, and the server's error text is reported
                // to the COM caller.
                throw new COMException(this.g_Txterror);
            }
        }
        /// <summary>
        /// Stores the server and service names first so InicializaServer can rebuild from them
        /// later, then replaces com with a new channel from ServiceWrapper.
        /// </summary>
        public void Set_Appserver(string servidor, string servicio)
        {
            this.g_servidor = servidor;
            this.g_servicio = servicio;
            this.com = new ServiceWrapper<IKNmComliWCF>(servidor, servicio).Channel;
        }
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Fixed user-facing text about an inactivity timeout, used as the COMException text for
        /// timeouts and for some communication failures.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        public void Dispose() 
        {
            if (com != null)
            {
                // Relies on the WCF channel proxy also implementing IClientChannel. A faulted
                // channel is aborted because Close would throw on it; any other state is closed
                // normally.
                System.ServiceModel.IClientChannel channel = (System.ServiceModel.IClientChannel)com;
                if (channel.State == System.ServiceModel.CommunicationState.Faulted)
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
    /// <summary>
    /// The members COM clients reach through this interface; the AS_ methods are exposed through
    /// IAppServer instead.
    /// </summary>
    [ComVisible(true)]
    [Guid("2BB2F3FF-81AC-466E-8A0D-A2D68C426631")]
    public interface IKNmComli
    {
        /// <summary>
        /// Must be called before any other member so the channel exists.
        /// </summary>
        void Set_Appserver(string servidor, string servicio);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
