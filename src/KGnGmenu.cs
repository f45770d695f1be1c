using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KGnGmenuBD
{
    /// <summary>
    /// Class KGnGmenu
    /// </summary>
    [GuidAttribute("6E1772B8-04B2-41AA-AD3E-546A386563B5"), ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), ProgId("KGnGmenuBD.KGnGmenu")]
    public class KGnGmenu : IKGnGmenu, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Proxy created by Set_Appserver; every remote call goes through it, so Set_Appserver must
        /// run before any other member.
        /// </summary>
        private ServiceReference.IKGnGmenuWCF com;

        /// <summary>
        /// Appended after the exception type name whenever a timeout or dropped connection is
        /// reported back to the COM caller instead of retried.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Inicializador de la clase KGnGmenu
        /// </summary>
        public KGnGmenu()
        {

        }

        #region BLOQUE DE FUNCIONES DEL DATASNAP
        //ApplyUpdates
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object res;

            try
            {
                res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull so the COM caller receives a null variant
                // rather than a null reference.
                return res == null ? DBNull.Value : res;
            }
            catch (FaultException ee)
            {
                throw new COMException(ee.Message);
            }
            catch (CommunicationException)
            {
                // The contract requires a session, so a new channel has no login state until
                // InicializaServer logs in again. The call is retried only once, and an exception
                // from the retry leaves the method unwrapped.
                InicializaServer();
                res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return res == null ? DBNull.Value : res;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return res == null ? DBNull.Value : res;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        //GetRecords
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is sent as an empty string.
            CommandText = CommandText == null ? "" : CommandText;
            // The service expects an object array. DBNull becomes "", and any non-array value is
            // wrapped, so Params = 5 is sent as { 5 }.
            Params = Params is DBNull ? "" : Params;
            object[] p = Params as object[] ?? new object[] { Params };
            object res;
            try
            {
                res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
                // The caller always gets "" back in Params. Values the service writes into p are
                // not passed on.
                Params = "";
                return res;
            }
            catch (FaultException ee)
            {
                throw new COMException(ee.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
                Params = "";
                return res;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
                Params = "";
                return res;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        //Data Request
        public object AS_DataRequest(string ProviderName, object Data)
        {
            // Data must be DBNull or an object array. DBNull is sent as { "" }. The cast runs
            // outside the try, so any other type raises InvalidCastException rather than
            // COMException.
            object[] p = !(Data is DBNull) ? (object[])Data : new object[] { "" };
            try
            {
                return com.AS_DataRequest(ProviderName, p);
            }
            catch (FaultException ee)
            {
                throw new COMException(ee.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, p);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + this.Message);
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
                return com.AS_GetProviderNames();
            }
            catch (FaultException ee)
            {
                throw new COMException(ee.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + this.Message);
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
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ee)
            {
                throw new COMException(ee.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + this.Message);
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
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ee)
            {
                throw new COMException(ee.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ee)
            {
                throw new COMException(ee.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #region BLOQUE CODIGO CONDICIONAL PARA INVOCAR SERVICIO WCF
        /// <summary>
        /// Kept from the last Set_Appserver and ProgramLogin calls so InicializaServer can rebuild
        /// the channel and repeat the login without the caller.
        /// </summary>
        String g_host, g_port, g_Txterror;
        Object g_data_in, g_data_out;

        /// <summary>
        /// Rebuilds the channel and logs in again with the cached values. A login result of 1 is
        /// raised as COMException carrying the error text, which stops the retry.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }
        #endregion

        #region BLOQUE DE FUNC. DEL IKGnGmenu

        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            // Each call replaces the proxy with a new channel, which starts a new session. The
            // previous channel is aborted so its connection is released.
            if (com != null)
                ((IClientChannel)com).Abort();
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKGnGmenuWCF>(host, port).Channel;
            ((IClientChannel)com).Faulted += OnChannelFaulted;
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call so a reconnect can repeat this login even if this attempt
                // fails.
                g_data_in = p_data_in;
                // p_data_in must be an object array. Any other type is reported as COMException by
                // the general catch.
                int iRetorno = com.ProgramLogin((object[])p_data_in, out object[] p_data_out_tmp, out p_txtError);
                p_data_out = p_data_out_tmp;
                return iRetorno;
            }
            catch (FaultException ee)
            {
                throw new COMException(ee.Message);
            }
            catch (CommunicationException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (TimeoutException e)
            {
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
            // Same input rule as AS_DataRequest: DBNull is sent as { "" }, any non-array raises
            // InvalidCastException outside the try.
            object[] p = !(pDataIN is DBNull) ? (object[])pDataIN : new object[] { "" };
            try
            {
                int iRetorno = com.Generic(p, out object[] pDataOUT_tmp);
                pDataOUT = pDataOUT_tmp;
                return iRetorno;
            }
            catch (FaultException ee)
            {
                throw new COMException(ee.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ee)
            {
                throw new COMException(ee.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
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
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ee)
            {
                throw new COMException(ee.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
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
                // The cast sits inside the try, so a non-array argument is reported as
                // COMException with the exception type name.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out object[] pDataOUT_tmp);
                pDataOUT = pDataOUT_tmp;
            }
            catch (FaultException ee)
            {
                throw new COMException(ee.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException ee)
            {
                throw new COMException(ee.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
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
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException ee)
            {
                throw new COMException(ee.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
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
                int iRetorno = com.EjecutarSQL((object[])pDataIN, out object[] pDataOUT_p, out pStError);
                pDataOUT = pDataOUT_p;
                return iRetorno;
            }
            catch (FaultException ee)
            {
                throw new COMException(ee.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and logs in again, then repeats the call once.
                InicializaServer();
                int iRetorno = com.EjecutarSQL((object[])pDataIN, out object[] pDataOUT_p, out pStError);
                pDataOUT = pDataOUT_p;
                return iRetorno;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                int iRetorno = com.EjecutarSQL((object[])pDataIN, out object[] pDataOUT_p, out pStError);
                pDataOUT = pDataOUT_p;
                return iRetorno;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        #endregion

        #region FUNCIONES Y PROCEDIMIENTOS AUXILIARES

        /// <summary>
        /// Event Channel.Faulted
        /// </summary>
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Cierra el canal de comunicación, o lo aborta si está en estado de falla
        /// </summary>
        public void Dispose()
        {
            // Nothing to release if Set_Appserver was never called.
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                // Close on a faulted channel throws, so a faulted channel is aborted instead.
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                    return;
                }
                // Close also throws when the server can't be reached in time; the channel is
                // then aborted.
                try
                {
                    channel.Close();
                }
                catch (CommunicationException)
                {
                    channel.Abort();
                }
                catch (TimeoutException)
                {
                    channel.Abort();
                }
            }
        }

        #endregion
    }
}
