/*
 * Declares the COM-visible interface, under a fixed GUID, that COM clients use for server
 * selection, login and the service operations of KNmPlarp. Its loosely typed Object arguments are
 * cast to object arrays by the implementing class.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmPlarpBD
{
	
	[ComVisible(true)]
	[Guid("18F9D2E9-1883-489C-91B9-733CFDA5EEC8")]
	public interface IKNmPlarp
	{
		/// <summary>
		/// This must be called before any other member, since it creates the channel that every
		/// other call uses.
		/// </summary>
		void Set_Appserver(string serverAddress, string serviceName);
		int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
		int Generic(Object pDataIN, out Object pDataOUT);
		System.DateTime BuscarFechaServidor();
		void ActualizarSalidas(string pStCodProg);
		void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
		int GenerarRMT(Object pDataIN);
		void AsignaEmpresa(Object pDataIN);
		int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);
		int Procesar(Object pDataIn, out Object pDataOut, out string pStError);
		int Progreso(Object pDataIn, out Object pDataOut, out string pStError);
	}
}
