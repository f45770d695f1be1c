using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

using System.Runtime.InteropServices;

namespace KGnGmenuBD
{
    /// <summary>
    /// Interface IKGnGmenu
    /// </summary>
    [GuidAttribute("AC795E9A-2037-41DE-BBA7-C2DC2AB1E1B8"), ComVisible(true)]
    public interface IKGnGmenu
    {
        /// <summary>
        /// Must be called before any other member, because it creates the channel every call uses.
        /// The values are kept so a later reconnect can rebuild the same channel.
        /// </summary>
        void Set_Appserver(string host, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
