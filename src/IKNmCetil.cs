/*
 * Defines the COM-visible contract that COM clients call through. Each method mirrors an operation
 * of the remote service: data arrives as untyped variants, and results come back through out
 * parameters or integer return codes.
 */
using System;
using Midas;

using System.Runtime.InteropServices;

namespace KNmCetilBD
{
    [ComVisible(true)]
    [Guid("A4E4A5B6-3A0F-4421-A9AD-337113CFF21F")]           
    public interface IKNmCetil
    {
        /// <summary>
        /// Must be called before any other member, because it builds the connection that every
        /// other call goes through.
        /// </summary>
        void Set_Appserver(string server, string port);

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
}
