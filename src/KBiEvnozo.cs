/*
 * Gives COM clients a proxy, registered under a ProgId, that forwards each IKBiEvnozo and
 * Midas.IAppServer call to a channel of IKBiEvnozoWCF, converting COM values to and from the
 * contract's object arrays. Set_Appserver must run first, because it builds the channel and stores
 * the server and service names. ProgramLogin then stores its input. On communication or timeout
 * failures, several methods call InicializaServer, which rebuilds the channel from those stored
 * values, replays the login and retries the call once. Other failures are rethrown as COMException
 * so that COM callers see them as COM errors.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KBiEvnozoBD.ServiceReference;

namespace KBiEvnozoBD
{

    /// <summary>
    /// AutoDual gives COM clients a dual class interface besides IKBiEvnozo. The GUID and ProgId
    /// are the identities that registered COM callers bind to, so changing them breaks those
    /// clients.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("9F760F84-1141-4A2D-8973-005DE020C26A")]
    [ProgId("KBiEvnozoBD.KBiEvnozo")]
    public class KBiEvnozo : IKBiEvnozo, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Replaced by every Set_Appserver, including the reconnect path; the previous channel is
        /// aborted there first.
        /// </summary>
        private IKBiEvnozoWCF canal;
        /// <summary>
        /// Input of the last ProgramLogin call, kept so that InicializaServer can replay the same
        /// login on a rebuilt channel. It stays null until ProgramLogin has run.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives the output of the login that InicializaServer replays; no other shown code
        /// reads it.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Error text of the replayed login, used as the exception message when that login returns
        /// 1.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Kept with g_servicio so InicializaServer can rebuild the channel with the same arguments.
        /// </summary>
        private string g_servidor;
        private string g_servicio;

        /// <summary>
        /// Placed right after the exception type name when a channel failure is reported instead of
        /// retried. The AS_ methods join the two with nothing between them, and the later methods
        /// put two spaces between them.
        /// </summary>
        private string MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Leaves canal null. Until Set_Appserver runs, each forwarded call fails with
        /// NullReferenceException, which the general catch of most methods turns into a
        /// COMException starting with "System.NullReferenceException".
        /// </summary>
        public KBiEvnozo()
        {
        }

        /// <summary>
        /// Forwards the call to the channel and maps a null result to DBNull.Value, so the COM
        /// caller receives a VT_NULL variant instead of an empty one.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object result;
            try
            {
                result = canal.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                result = canal.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                result = canal.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// The contract takes Params as object[], so the COM value is normalized first. A null
        /// CommandText becomes "", and DBNull becomes "". A value that is not an array is then
        /// wrapped, so Params = 5 gives {5} and DBNull gives {""}.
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
            object[] paramArray;
            if (Params is object[])
            {
                paramArray = (object[])Params;
            }
            else
            {
                // An existing object[] is passed on as it is; only single values get this
                // one-element wrapper.
                paramArray = new object[1];
                paramArray[0] = Params;
            }
            object result;
            try
            {
                result = canal.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramArray, ref OwnerData);
                // Params returns to the caller as "", so whatever the service writes back into
                // paramArray never reaches the ref argument.
                Params = "";
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // The retry reuses the paramArray that was already normalized above.
                InicializaServer();
                result = canal.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramArray, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                result = canal.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramArray, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Data that is not DBNull is cast to object[] outside the try, so a value that is not an
        /// array raises InvalidCastException directly instead of a COMException. DBNull becomes the
        /// one-element array {""}.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] dataArray;
            if (!(Data is DBNull))
            {
                dataArray = (object[])Data;
            }
            else
            {
                dataArray = new object[1];
                dataArray[0] = "";
            }
            try
            {
                return canal.AS_DataRequest(ProviderName, dataArray);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return canal.AS_DataRequest(ProviderName, dataArray);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Follows the AS_DataRequest pattern: after a communication failure it reconnects and
        /// retries once, and on a timeout it reports the inactivity message.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return canal.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return canal.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// OwnerData passes by ref straight through to the channel, so any value the service writes
        /// into it reaches the COM caller. Errors follow the AS_DataRequest pattern.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return canal.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return canal.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Row and RequestType go to the channel unchanged. Because the contract declares object[]
        /// as a known type, an array Row can be serialized.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return canal.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return canal.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the other AS_ calls, a communication failure is not retried. It becomes a
        /// COMException carrying the channel's message, and canal is left as it is.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                canal.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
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
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Stores the input before casting it, so InicializaServer later replays exactly this
        /// login. The cast runs inside the try, so input that is not an array becomes a
        /// COMException.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] dataIn = (object[])p_data_in;
                object[] dataOut;
                int result = canal.ProgramLogin(dataIn, out dataOut, out p_txtError);
                p_data_out = dataOut;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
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

        /// <summary>
        /// DBNull input becomes {""}. Any other value must be an object[] and is cast outside the
        /// try, so a wrong type surfaces as InvalidCastException.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] dataIn;
            if (pDataIN is DBNull)
            {
                dataIn = new object[1];
                dataIn[0] = "";
            }
            else
            {
                dataIn = (object[])pDataIN;
            }
            try
            {
                object[] dataOut;
                int result = canal.Generic(dataIn, out dataOut);
                pDataOUT = dataOut;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// This method and the ones after it, up to AsignaEmpresa, never retry. They put two spaces
        /// between the type name and the message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return canal.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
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
                canal.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The cast of pArrPrograma runs inside the try, so an argument that is not an array
        /// becomes a COMException starting with "System.InvalidCastException  ".
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] dataOut;
                canal.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out dataOut);
                pDataOUT = dataOut;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer unchanged. Like AsignaEmpresa, it casts its input inside
        /// the try.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return canal.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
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
                canal.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Retries once after reconnecting, on both communication failures and timeouts. The cast
        /// is repeated in each catch because dataIn is not definitely assigned there, so the
        /// compiler rejects reusing it.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] dataIn;
            object[] dataOut;
            int result;
            try
            {
                dataIn = (object[])pDataIN;
                result = canal.EjecutarSQL(dataIn, out dataOut, out pStError);
                pDataOUT = dataOut;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                dataIn = (object[])pDataIN;
                result = canal.EjecutarSQL(dataIn, out dataOut, out pStError);
                pDataOUT = dataOut;
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                dataIn = (object[])pDataIN;
                result = canal.EjecutarSQL(dataIn, out dataOut, out pStError);
                pDataOUT = dataOut;
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the channel from the stored server and service names, then replays the stored
        /// login. The order matters, because ProgramLogin sends through canal, which Set_Appserver
        /// has just replaced. A login result of 1 is treated as failure and thrown with the login's
        /// error text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_servicio);
            // A replayed login that itself hits a channel failure returns 0, not 1, so nothing is
            // thrown here and the caller's retry goes ahead on the new channel.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Stores the names before building the channel, so they are kept even if building the
        /// channel throws.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStServicio)
        {
            g_servidor = pStServidor;
            g_servicio = pStServicio;
            // Every call builds a new channel from these two values; the one it replaces is aborted,
            // since Close throws on the faulted channel of the reconnect path.
            if (canal != null)
            {
                ((IClientChannel)canal).Abort();
            }
            canal = new KactusDiscovery.ServiceWrapper<IKBiEvnozoWCF>(pStServidor, pStServicio).Channel;
        }

        /// <summary>
        /// A faulted channel is aborted and Dispose returns at once, so Close runs only for
        /// channels in other states. Nothing happens if Set_Appserver never ran.
        /// </summary>
        public void Dispose()
        {
            if (canal != null)
            {
                IClientChannel channel = (IClientChannel)canal;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                    return;
                }
                channel.Close();
            }
        }
    }

}
