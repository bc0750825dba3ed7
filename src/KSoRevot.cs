/*
 * Exposes a WCF session service to COM clients. KSoRevot implements the COM interface and the
 * Midas IAppServer calls, and forwards each one to a channel that Set_Appserver builds from an
 * address and a service name. Set_Appserver must run before any other call, because every member
 * goes through that channel. Server faults come back as COMException. For some calls, a
 * communication or timeout failure rebuilds the channel, replays the last ProgramLogin input and
 * retries the call once; the other calls report the failure with an inactivity message. Dispose
 * closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;


namespace KSoRevotBD
{
    /// <summary>
    /// AutoDual gives COM clients a class interface with both early-bound and dispatch access; the
    /// ProgId and Guid are the names under which COM registration exposes the class.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual), ProgId("KSoRevotBD.KSoRevot"), ComVisible(true), Guid("C5AD7E14-F2E1-48FC-A3ED-23C82D6671CA")]
    public class KSoRevot : IKSoRevot, Midas.IAppServer, IDisposable
    {

        #region Private Vars

        /// <summary>
        /// Channel proxy for the session contract; it is null until Set_Appserver runs and is
        /// replaced on every reconnect.
        /// </summary>
        private KSoRevotBD.ServiceReference.IKSoRevotWCF com;
        /// <summary>
        /// Last input passed to ProgramLogin, kept so InicializaServer can log in again with the
        /// same data after the channel is rebuilt.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// These receive the outputs of that replayed login; the error text becomes the
        /// COMException message when the replayed login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Address and service name from the last Set_Appserver call, reused by InicializaServer to
        /// build a fresh channel.
        /// </summary>
        private string g_direccion, g_servicio;

        /// <summary>
        /// User-facing text saying the inactivity time was exceeded and asking the user to log in
        /// again. It follows the exception type name when a call gives up after a communication or
        /// timeout failure, e.g. "System.TimeoutException" then this text, with or without two
        /// spaces between them depending on the method.
        /// </summary>
        private string Message = @"El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        #endregion

        #region Constructors

        /// <summary>
        /// COM activation uses this parameterless constructor; no channel exists until
        /// Set_Appserver is called.
        /// </summary>
        public KSoRevot()
        {
        }

        #endregion

        #region  Utilitarios
        /// <summary>
        /// Reconnect step used by the retrying calls: it rebuilds the channel from the stored
        /// address and service, then replays the stored login input. Only a login result of 1
        /// raises a COMException here. ProgramLogin turns communication and timeout failures into a
        /// result of 0, so those failures do not stop the caller's retry.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_direccion, g_servicio);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }

        }
              

        /// <summary>
        /// The endpoint is stored before the channel is created, so InicializaServer can repeat
        /// this step later with the same values.
        /// </summary>
        public void Set_Appserver(string pStDireccion, string pStServicio)
        {
            g_direccion = pStDireccion;
            g_servicio = pStServicio;
            // Each call makes a new channel and aborts the old one, which may be faulted or hung; the
            // contract requires a session, so any server-side state tied to the old channel is not
            // carried over and a new login is needed.
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            // ServiceWrapper builds the typed proxy from the address and service name; every later
            // call goes through this channel.
            com = new ServiceWrapper<ServiceReference.IKSoRevotWCF>(pStDireccion, pStServicio).Channel;

            
        }      

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        #endregion


        #region " Implementación Interfaz IDisposable "
        /// <summary>
        /// In WCF, Close on a faulted channel throws, so a faulted channel is aborted instead of
        /// closed.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
            
        }
        #endregion

        #region IAppServer Members

        /// <summary>
        /// Forwards the update delta; a communication or timeout failure triggers one reconnect and
        /// one repeat of the call.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object result;
            try
            {
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so server-reported faults
                // are caught first and reported as COMException without reconnecting.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The repeated call sits outside the try, so if it fails again its exception
                // reaches the COM caller untranslated.
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
            }
            catch (TimeoutException)
            {
                InicializaServer();
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
            // A null reply is returned to COM as DBNull.Value rather than as a null reference.
            return result ?? DBNull.Value;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null command text is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }
            // Params must travel as object[]. DBNull becomes "" and any non-array value is wrapped
            // in a one-element array: DBNull gives {""}, 5 gives {5}, and an existing object[] is
            // passed unchanged.
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] paramList = Params as object[];
            if (paramList == null)
            {
                paramList = new object[] { Params };
            }

            object result;
            try
            {
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramList, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramList, ref OwnerData);
            }
            catch (TimeoutException)
            {
                InicializaServer();
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramList, ref OwnerData);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
            // Whatever parameters the server returned in paramList are dropped; on success the
            // caller's Params always comes back as an empty string.
            Params = "";
            return result;
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] dataList;
            // DBNull becomes a one-element array holding "". Any other value must already be
            // object[]; because the cast runs before the try, a mismatch raises
            // InvalidCastException directly rather than a COMException.
            if (Data is DBNull)
            {
                dataList = new object[] { "" };
            }
            else
            {
                dataList = (object[])Data;
            }

            try
            {
                return com.AS_DataRequest(ProviderName, dataList);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Only communication failures reconnect and retry here; a timeout is reported with
                // the inactivity message instead.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, dataList);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as AS_DataRequest: one reconnect and retry on a communication failure, and
        /// the inactivity message on timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed by reference, so the value from the server's reply replaces the
        /// caller's.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the other IAppServer calls, no failure here reconnects or retries; a
        /// communication failure is reported with its own message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

        #region IKSoRevot Members

        /// <summary>
        /// The input is saved before the call, so later reconnects replay it even if this login
        /// fails. p_data_in must be object[] or null; other types throw InvalidCastException, which
        /// becomes a COMException.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] dataOut;
                int result = com.ProgramLogin((object[])p_data_in, out dataOut, out p_txtError);
                p_data_out = dataOut;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Communication and timeout failures return 0, with the error text and a boxed 0
                // as output, instead of throwing; this lets InicializaServer go on to the retried
                // call.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] dataIn;
            // DBNull is sent as {""}. The cast to object[] runs before the try, so any other
            // non-array value raises InvalidCastException unwrapped.
            if (pDataIN is DBNull)
            {
                dataIn = new object[] { "" };
            }
            else
            {
                dataIn = (object[])pDataIN;
            }

            try
            {
                object[] dataOut;
                int result = com.Generic(dataIn, out dataOut);
                pDataOUT = dataOut;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Generic never reconnects; both communication and timeout failures end the call
                // with the inactivity message.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// This call and the next four share one pattern: no reconnect, and each failure is
        /// reported as the exception type name, two spaces, then either the inactivity message or
        /// the original message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] dataOut;
                // The casts here run inside the try, so a non-array argument surfaces as a
                // COMException naming InvalidCastException.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out dataOut);
                pDataOUT = dataOut;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// As in AS_ApplyUpdates, a communication or timeout failure rebuilds the channel, re-runs
        /// the stored login and repeats the statement once; the repeat is not inside the try.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            int result;
            object[] dataOut;
            try
            {
                result = com.EjecutarSQL((object[])pDataIN, out dataOut, out pStError);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                result = com.EjecutarSQL((object[])pDataIN, out dataOut, out pStError);
            }
            catch (TimeoutException)
            {
                InicializaServer();
                result = com.EjecutarSQL((object[])pDataIN, out dataOut, out pStError);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
            // dataOut is definitely assigned on every path that reaches here, either by the first
            // call or by the retry.
            pDataOUT = dataOut;
            return result;
        }
       
        #endregion
    }
}
