/*
 * Exposes a COM-visible client that forwards each call from COM callers to a sessionful WCF
 * service through the channel held in com. It converts variant-style arguments, such as DBNull,
 * scalars and Object-typed arrays, into the object arrays that the contract expects. Set_Appserver
 * must run first to create the channel, and then ProgramLogin. Their address, service name and
 * login input are stored so that InicializaServer can rebuild the channel and log in again after a
 * communication failure or timeout. After reconnecting, some methods repeat the call once, some
 * report the failure, and some return 1. Server faults become COMExceptions carrying the server's
 * message, and other errors become COMExceptions that carry the exception type name.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;

using KactusDiscovery;


namespace KNmPlarpBD
{
	/// <summary>
	/// AutoDual exposes the public members to COM as a dual interface, and the ProgId lets COM
	/// clients create the class by that name. The AS_ members implement Midas.IAppServer.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("B9B3F2E4-C98D-4371-A30F-1575DABA5F1F")]
	[ProgId("KNmPlarpBD.KNmPlarp")]
	public class KNmPlarp : IKNmPlarp, Midas.IAppServer, IDisposable
	{
		/// <summary>
		/// This text is appended to the exception type name when a communication failure or timeout
		/// is reported. For example, a timeout in Generic gives "System.TimeoutException" followed
		/// directly by this text, while some later methods insert two spaces between them.
		/// </summary>
		string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
		/// <summary>
		/// This is null until Set_Appserver runs. Any call made earlier fails inside its try block
		/// and ends in the general catch as a COMException about a NullReferenceException.
		/// </summary>
		private ServiceReference.IKNmPlarpWCF com;
		/// <summary>
		/// Holds the last input passed to ProgramLogin, which InicializaServer replays. g_data_out
		/// and g_Txterror only receive the outputs of that replayed login.
		/// </summary>
		private Object g_data_in;
		private Object g_data_out;
		private string g_Txterror;
		/// <summary>
		/// Holds the address and service name from the last Set_Appserver call, which
		/// InicializaServer reuses to build a new channel.
		/// </summary>
		private string g_serverAddress;
		private string g_serviceName;

		public Object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
		{
			try
			{
				Object l_salida = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				// A null result is returned as DBNull.Value, so the COM caller receives a null
				// variant rather than an empty one.
				if(l_salida == null)
					return DBNull.Value;
				else
					return l_salida;
			}
			catch (FaultException exFault)
			{
				// FaultException derives from CommunicationException, so it must be caught first.
				// A fault reported by the server keeps its own message and does not trigger a
				// reconnect.
				throw new COMException(exFault.Message);
			}
			catch (CommunicationException cEx)
			{
				// The service contract requires a session, so a dropped channel loses the server
				// session. Reconnect and log in again, but do not resend: the server may already have
				// applied the delta, so the failure is reported.
				InicializaServer();
				throw new COMException(cEx.GetType().FullName + Message);
			}
			catch (TimeoutException tex)
			{
				// Timeouts get the same reconnect without a resend as communication failures.
				InicializaServer();
				throw new COMException(tex.GetType().FullName + Message);
			}
			catch (System.Exception ex)
			{	
				// Other errors carry the exception type name directly before the message, with no
				// separator.
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		public Object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object Params, ref Object OwnerData)
		{
			// A null command text is sent as an empty string.
			if(CommandText == null)
				CommandText = "";
			
			// DBNull parameters become "", so the next step wraps them as the one-element array
			// [""].
			if(Params is DBNull)
				Params = "";
			
			Object[] t_params;
			// The contract takes object[]. An existing array is passed unchanged, while a scalar
			// such as 5 is wrapped as [5].
			if(Params is Object[] && !(Params is DBNull))
				t_params = (Object[])Params;
			else
			{
				t_params = new Object[1];
				t_params[0]= Params;
			}
			try
			{
				Object l_salida = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref t_params, ref OwnerData);
				// Values that the service writes back into t_params are not copied to Params.
				// Every successful return leaves Params set to "".
				Params = "";
				return l_salida;
			}
			catch (FaultException exFault)
			{
				throw new COMException(exFault.Message);
			}
			catch (CommunicationException cEx)
			{
				// A transport failure or timeout rebuilds the session and repeats the read once.
				// An exception from the reconnect or from the repeated call is not caught by the
				// sibling handlers, so it reaches the caller as thrown.
				InicializaServer();
				Object l_salida = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref t_params, ref OwnerData);
				Params = "";
				return l_salida;
			}
			catch (TimeoutException tex)
			{
				InicializaServer();
				Object l_salida = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref t_params, ref OwnerData);
				Params = "";
				return l_salida;
			}
			catch (System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}
    
		public Object AS_DataRequest(string ProviderName, Object Data)
		{
			Object[] t_params;
			// Any value other than DBNull must already be an object[]. The cast sits before the
			// try, so a mismatch reaches the caller as an InvalidCastException rather than a
			// COMException.
			if(!(Data is DBNull))
				t_params =(Object[]) Data;
			else
			{
				// DBNull is sent as the one-element array [""].
				t_params = new Object[1];
				t_params[0] ="";
			}
			try
			{
				return com.AS_DataRequest(ProviderName, t_params);
			}
			catch (FaultException exFault)
			{
				throw new COMException(exFault.Message);
			}
			catch (CommunicationException cEx)
			{
				// This retries once after reconnecting, and a second failure leaves this handler
				// unwrapped. A timeout, unlike in AS_GetRecords, is not retried.
				InicializaServer();
				return com.AS_DataRequest(ProviderName, t_params);			
			}
			catch (TimeoutException tex)
			{
				// Unlike AS_GetRecords, a timeout here is not retried. It is
				// reported with the inactivity message.
				throw new COMException(tex.GetType().FullName + Message);
			}
			catch (System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		public Object AS_GetProviderNames()
		{
			try
			{
				return com.AS_GetProviderNames();
			}
			catch (FaultException exFault)
			{
				throw new COMException(exFault.Message);
			}
			catch (CommunicationException cEx)
			{
				// Only communication failures are retried here, and timeouts are reported without
				// a reconnect.
				InicializaServer();
				return com.AS_GetProviderNames();
			}
			catch (TimeoutException tex)
			{
				throw new COMException(tex.GetType().FullName + Message);
			}
			catch (System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}			
		}

		public Object AS_GetParams(string ProviderName, ref Object OwnerData)
		{
			try
			{
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (FaultException exFault)
			{
				throw new COMException(exFault.Message);
			}
			catch (CommunicationException cEx)
			{
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (TimeoutException tex)
			{
				throw new COMException(tex.GetType().FullName + Message);
			}
			catch (System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}	
		}

		public Object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref Object OwnerData)
		{
			try
			{
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (FaultException exFault)
			{
				throw new COMException(exFault.Message);
			}
			catch (CommunicationException cEx)
			{
				InicializaServer();
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (TimeoutException tex)
			{
				throw new COMException(tex.GetType().FullName + Message);
			}
			catch (System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}	
		}

		public void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData)
		{
			try
			{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
			catch (FaultException exFault)
			{
				throw new COMException(exFault.Message);
			}
			catch (CommunicationException cEx)
			{
				// A transport failure here neither reconnects nor retries. Only the exception
				// message is reported, without the type name or the inactivity text.
				throw new COMException(cEx.Message);
			}
			catch (TimeoutException tex)
			{
				throw new COMException(tex.GetType().FullName + Message);
			}
			catch (System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}
        
        /// <summary>
        /// Rebuilds the channel with the stored address and replays the stored login, so it assumes
        /// Set_Appserver and ProgramLogin have already run. A login result of 1, which ProgramLogin
        /// also returns for a transport failure or timeout, is raised as a COMException with the
        /// login error text. Because it is called only from catch blocks, its exceptions bypass the
        /// caller's sibling handlers.
        /// </summary>
        private void InicializaServer(){
		Set_Appserver(g_serverAddress, g_serviceName);
		if(ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
			throw new COMException(g_Txterror);
	}
	/// <summary>
	/// Returns the server's result code. On a communication failure or timeout it returns 1 with
	/// the message in p_txtError, instead of throwing.
	/// </summary>
	public int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError)
	{
		try
		{
		      // The input is stored before the cast and the call, so InicializaServer replays this
		      // input however this login ends.
		      g_data_in = p_data_in;
		      Object[] t_data_in = (Object[]) p_data_in;
                Object[] t_data_out;
		
                int intSalida = com.ProgramLogin(t_data_in, out t_data_out, out p_txtError);
		      p_data_out = t_data_out;
		      return intSalida;
		}
		catch (FaultException exFault)
		{
			throw new COMException(exFault.Message);
		}
		catch (CommunicationException cEx)
		{
			// On these failures p_data_out becomes the integer 0, not an array.
			p_data_out = 0;
			p_txtError = cEx.Message;
			return 1;
		}
		catch (TimeoutException tex)
		{
			p_data_out = 0;
			p_txtError = tex.Message;
			return 1;
		}
		catch (System.Exception ex)
		{
			// Unlike the other methods, the type name is not prefixed to the message here.
			throw new COMException(ex.Message);
		}
	}

	public int Generic(Object pDataIN, out Object pDataOUT)
	{
		Object[] t_data_in;
		// DBNull input is sent as [""]. Any other non-array value fails the cast outside the try
		// and reaches the caller as an InvalidCastException.
		if(pDataIN is DBNull)
		{
			t_data_in = new Object[1];
			t_data_in[0]="";
		}
		else
			t_data_in =(Object[]) pDataIN;
		try
		{
			Object[] t_data_out;
			int ret = com.Generic(t_data_in, out t_data_out);
			pDataOUT = t_data_out;
			return ret;
		}
		catch (FaultException exFault)
		{
			throw new COMException(exFault.Message);
		}
		catch (CommunicationException cEx)
		{
			// Generic never reconnects. Transport failures and timeouts are both reported with the
			// inactivity text.
			throw new COMException(cEx.GetType().FullName + Message);
		}
		catch (TimeoutException tex)
		{
			throw new COMException(tex.GetType().FullName + Message);
		}
		catch (System.Exception ex)
		{
			throw new COMException(ex.GetType().FullName + ex.Message);
		}
	}
	public System.DateTime BuscarFechaServidor()
	{
		try
		{
			return com.BuscarFechaServidor();
		}
		catch (FaultException exFault)
		{
			throw new COMException(exFault.Message);
		}
		catch (CommunicationException cEx)
		{
			// From this method on, reported messages put two spaces between the type name and the
			// text.
			throw new COMException(cEx.GetType().FullName + "  " + Message);
		}
		catch (TimeoutException tex)
		{
			throw new COMException(tex.GetType().FullName + "  " + Message);
		}
		catch (System.Exception ex)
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
		catch (FaultException exFault)
		{
			throw new COMException(exFault.Message);
		}
		catch (CommunicationException cEx)
		{
			throw new COMException(cEx.GetType().FullName + "  " + Message);
		}
		catch (TimeoutException tex)
		{
			throw new COMException(tex.GetType().FullName + "  " + Message);
		}
		catch (System.Exception ex)
		{
			throw new COMException(ex.GetType().FullName + "  " + ex.Message);
		}
	}
	public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT)
	{
		try
		{	
			// The cast is inside the try, so a non-array argument ends as a COMException that
			// names InvalidCastException.
			Object[] t_arrPrograma = (Object[]) pArrPrograma;
			Object[] t_pDataOUT;
			com.BuscarPathProgramaArreglo(t_arrPrograma, pStParams, pStTipUsua, pStCodUsua, out t_pDataOUT);
			pDataOUT = t_pDataOUT;
		}
		catch (FaultException exFault)
		{
			throw new COMException(exFault.Message);
		}
		catch (CommunicationException cEx)
		{
			throw new COMException(cEx.GetType().FullName + "  " + Message);
		}
		catch (TimeoutException tex)
		{
			throw new COMException(tex.GetType().FullName + "  " + Message);
		}
		catch (System.Exception ex)
		{
			throw new COMException(ex.GetType().FullName + "  " + ex.Message);
		}
	}
	public int GenerarRMT(Object pDataIN)
	{
		try
		{
			Object[]  t_DataIN = (Object[]) pDataIN;
			return com.GenerarRMT(t_DataIN);
		}
		catch (FaultException exFault)
		{
			throw new COMException(exFault.Message);
		}
		catch (CommunicationException cEx)
		{
			throw new COMException(cEx.GetType().FullName + "  " + Message);
		}
		catch (TimeoutException tex)
		{
			throw new COMException(tex.GetType().FullName + "  " + Message);
		}
		catch (System.Exception ex)
		{
			throw new COMException(ex.GetType().FullName + "  " + ex.Message);
		}
	}
	public void AsignaEmpresa(Object pDataIN)
	{
		try
		{
			Object[]  t_DataIN = (Object[]) pDataIN;
			com.AsignaEmpresa(t_DataIN);
		}
		catch (FaultException exFault)
		{
			throw new COMException(exFault.Message);
		}
		catch (CommunicationException cEx)
		{
			throw new COMException(cEx.GetType().FullName + "  " + Message);
		}
		catch (TimeoutException tex)
		{
			throw new COMException(tex.GetType().FullName + "  " + Message);
		}
		catch (System.Exception ex)
		{
			throw new COMException(ex.GetType().FullName + "  " + ex.Message);
		}
	}
	public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError)
	{
		try
		{
			Object[] t_DataIN = (Object[]) pDataIN;
			Object[] t_pDataOUT;
			int ret =  com.EjecutarSQL(t_DataIN, out t_pDataOUT, out pStError);
                pDataOUT = t_pDataOUT;
			return ret;
		}
		catch (FaultException exFault)
		{
			throw new COMException(exFault.Message);
		}
		catch (CommunicationException cEx)
		{
			// Reconnect, but do not execute the SQL again: after a lost reply the server may have
			// run the statement already, so the failure is reported.
			InicializaServer();
			throw new COMException(cEx.GetType().FullName + "  " + Message);
		}
		catch (TimeoutException tex)
		{
			// A timeout gets the same reconnect without re-executing the statement.
			InicializaServer();
			throw new COMException(tex.GetType().FullName + "  " + Message);
		}
		catch (System.Exception ex)
		{
			throw new COMException(ex.GetType().FullName + "  " + ex.Message);
		}
	}
	public int Procesar(Object pDataIn, out Object pDataOut, out string pStError)
	{
		try
		{
			Object[] t_pDataIn = (Object[]) pDataIn;
			Object[] t_pDataOut;
			int intSalida = com.Procesar(t_pDataIn, out t_pDataOut, out pStError);
			pDataOut = t_pDataOut;
			return intSalida;
		}
		catch (FaultException exFault)
		{
			throw new COMException(exFault.Message);
		}
		catch (CommunicationException cEx)
		{
			// Procesar does not retry. Transport errors come back as return 1 with the message and
			// pDataOut set to 0, matching ProgramLogin.
			pDataOut = 0;
			pStError = cEx.Message;
			return 1;
		}
		catch (TimeoutException tex)
		{
			pDataOut = 0;
			pStError = tex.Message;
			return 1;
		}
		catch (System.Exception ex)
		{
			throw new COMException(ex.GetType().FullName + "  " + ex.Message);
		}
	}
	public int Progreso(Object pDataIn, out Object pDataOut, out string pStError)
	{
		try
		{
			Object[] t_pDataIn = (Object[]) pDataIn;
			Object[] t_pDataOut;
			int intSalida = com.Progreso(t_pDataIn, out t_pDataOut, out pStError);
                      pDataOut = t_pDataOut;
			return intSalida;
		}
		catch (FaultException exFault)
		{
			throw new COMException(exFault.Message);
		}
		catch (CommunicationException cEx)
		{
			// Unlike Procesar, this rebuilds the session and repeats the request once. The input
			// is cast again because t_pDataIn from the try block is out of scope here.
			InicializaServer();
			Object[] t_pDataIn = (Object[]) pDataIn;
			Object[] t_pDataOut;
			int intSalida = com.Progreso(t_pDataIn, out t_pDataOut, out pStError);
                      pDataOut = t_pDataOut;
			return intSalida;
		}
		catch (TimeoutException tex)
		{
			InicializaServer();
			Object[] t_pDataIn = (Object[]) pDataIn;
			Object[] t_pDataOut;
			int intSalida = com.Progreso(t_pDataIn, out t_pDataOut, out pStError);
                      pDataOut = t_pDataOut;
			return intSalida;
		}
		catch (System.Exception ex)
		{
			throw new COMException(ex.GetType().FullName + "  " + ex.Message);
		}
	}

		/// <summary>
		/// The constructor creates no channel, so Set_Appserver must be called before any service
		/// call.
		/// </summary>
		public KNmPlarp()
		{
		}

		/// <summary>
		/// Each call creates a new proxy and replaces com, aborting the previous channel.
		/// </summary>
		public void Set_Appserver(string serverAddress, string serviceName)
		{
            		g_serverAddress = serverAddress;
			g_serviceName = serviceName;
			// The new proxy is built before the old channel is aborted. If construction throws,
			// the previous channel stays in com.
			var proxy = new ServiceWrapper<ServiceReference.IKNmPlarpWCF>(serverAddress, serviceName);
			if (com != null)
				((System.ServiceModel.IClientChannel)com).Abort();
			com = proxy.Channel;
		}

		void OnChannelFaulted(object sender, EventArgs e)
		{ }

		public void Dispose()
		{
			if (com != null)
			{
				// Close on a faulted WCF channel throws, so a faulted channel is aborted.
				// Otherwise Close ends the session normally.
				if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
					((System.ServiceModel.IClientChannel)com).Abort();
				else
					((System.ServiceModel.IClientChannel)com).Close();
			}
		}
	}
}
