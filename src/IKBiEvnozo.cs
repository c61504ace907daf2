/*
 * Declares the COM-visible interface, under a fixed GUID, through which COM clients set the
 * service connection, log in, make generic calls, read the server date, run SQL and reach related
 * operations. KBiEvnozo implements it by forwarding each call to a WCF channel.
 */
using System;
using Midas;
using System.Runtime.InteropServices;

namespace KBiEvnozoBD
{

    [ComVisible(true)]
    [Guid("ADE2668B-87E5-4578-8FEB-FCDC67C62A7C")]
    public interface IKBiEvnozo
    {
        void Set_Appserver(string pStServidor, string pStServicio);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua,
            string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);


    }

}
