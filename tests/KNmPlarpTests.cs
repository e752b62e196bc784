/*
 * Runs KNmPlarp against an AppServer.Servicio host opened in this process, on a free loopback port
 * under the name "kactus", and aborted in Dispose. Conectar logs in first, since the server faults
 * most calls before login. The server's in-memory database is static and outlives each host, so
 * tests use distinct table names and PerderSesion can restart the host without losing data.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmPlarpBD;
using Xunit;

public class KNmPlarpTests : IDisposable
{
	readonly string direccion;
	ServiceHost host;
	readonly KNmPlarp plarp = new KNmPlarp();
	object datos, owner;
	string error;

	public KNmPlarpTests()
	{
		// Port 0 lets the system pick a free port, and stopping the listener frees it for the
		// service.
		var libre = new TcpListener(IPAddress.Loopback, 0);
		libre.Start();
		direccion = "127.0.0.1:" + ((IPEndPoint)libre.LocalEndpoint).Port;
		libre.Stop();
		host = AppServer.Servicio.Abrir(direccion, "kactus");
	}

	public void Dispose()
	{
		host.Abort();
	}

	/// <summary>
	/// Set_Appserver must come before ProgramLogin; an empty clave makes the server answer 1 with
	/// its reason.
	/// </summary>
	int Conectar(string clave = "secreto")
	{
		plarp.Set_Appserver(direccion, "kactus");
		return plarp.ProgramLogin(new object[] { "ana", clave }, out datos, out error);
	}

	/// <summary>
	/// The reopened host has none of the old sessions, so the client's next call meets a lost one.
	/// </summary>
	void PerderSesion()
	{
		Conectar();
		host.Abort();
		host = AppServer.Servicio.Abrir(direccion, "kactus");
	}

	object[] Sql(params object[] sql)
	{
		Assert.Equal(0, plarp.EjecutarSQL(sql, out datos, out error));
		return (object[])datos;
	}

	[Fact]
	public void ProgramLoginReturnsUserAndDateOrTheServersReason()
	{
		Assert.Equal(0, Conectar());
		Assert.Equal("ana", ((object[])datos)[0]);
		Assert.IsType<DateTime>(((object[])datos)[1]);
		Assert.Equal(1, Conectar(""));
		Assert.Equal("Usuario y clave son obligatorios", error);
	}

	[Fact]
	public void EjecutarSQLRunsStatementsWithParameters()
	{
		Conectar();
		Sql("CREATE TABLE sql_prueba (a, b)");
		Sql("INSERT INTO sql_prueba VALUES (@p1, @p2)", 7, "siete");
		Assert.Equal(new object[] { "7;siete" }, Sql("SELECT * FROM sql_prueba WHERE a = @p1", 7));
		Assert.Equal(1, plarp.EjecutarSQL(new object[] { "SELEC 1" }, out datos, out error));
		Assert.Contains("syntax error", error);
	}

	[Fact]
	public void ProvidersReadAndWriteTheirTable()
	{
		Conectar();
		Sql("CREATE TABLE proveedor (a, b)");
		Midas.IAppServer appServer = plarp;
		int cuenta;
		// The delta holds rows split by '\n' and fields by ';'; the server's null reaches the
		// caller as DBNull.Value.
		Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("proveedor", "1;x\n2;y", 0, out cuenta, ref owner));
		Assert.Equal(0, cuenta);
		object parametros = DBNull.Value;
		Assert.Equal("1;x\n2;y", appServer.AS_GetRecords("proveedor", -1, out cuenta, 0, null, ref parametros, ref owner));
		Assert.Equal(2, cuenta);
		parametros = "y";
		// The server limits rows only for a positive count, so 0 returns all matches; "y" binds to
		// @p1.
		Assert.Equal("2", appServer.AS_GetRecords("proveedor", 0, out cuenta, 0, "SELECT a FROM proveedor WHERE b = @p1", ref parametros, ref owner));
		Assert.Equal("", parametros);
		Assert.Contains("proveedor", ((string)appServer.AS_GetProviderNames()).Split(';'));
		Assert.Equal("a;b", appServer.AS_GetParams("proveedor", ref owner));
		Assert.Equal("2;y", appServer.AS_RowRequest("proveedor", 2, 0, ref owner));
		parametros = "z";
		appServer.AS_Execute("proveedor", "UPDATE proveedor SET b = @p1", ref parametros, ref owner);
		Assert.Equal(2, parametros);
		// The row count, 2, is followed by the Data item; DBNull.Value gives an empty one, hence
		// "2;".
		Assert.Equal("2;", appServer.AS_DataRequest("proveedor", DBNull.Value));
	}

	[Fact]
	public void GenericCarriesTheSessionsCompany()
	{
		Conectar();
		plarp.AsignaEmpresa(new object[] { "acme" });
		// Generic returns the item count, 1; the server prepends user and company, and the
		// DBNull.Value item comes back as "".
		Assert.Equal(1, plarp.Generic(DBNull.Value, out datos));
		Assert.Equal(new object[] { "ana", "acme", "" }, datos);
	}

	[Fact]
	public void ProgramCallsReachTheServer()
	{
		Conectar();
		plarp.ActualizarSalidas("PRG-SALIDA");
		Assert.Equal(new object[] { "ana;PRG-SALIDA" }, Sql("SELECT usuario, programa FROM salidas WHERE programa = @p1", "PRG-SALIDA"));
		plarp.BuscarPathProgramaArreglo(new object[] { "nomina" }, "-x", "A", "ana", out datos);
		Assert.Equal(new object[] { "A\\ana\\nomina.exe -x" }, datos);
		Assert.Equal(2, plarp.GenerarRMT(new object[] { "a", "", "b" }));
		Assert.InRange(plarp.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
	}

	[Fact]
	public void ProcesarNumbersAProcessThatProgresoKnows()
	{
		Conectar();
		// Numbers are summed, 1 + 2.5 = 3.5; the first item is a process number shared by all
		// sessions, which Progreso accepts from 1 up to the latest.
		Assert.Equal(0, plarp.Procesar(new object[] { 1, 2.5 }, out datos, out error));
		int numero = (int)((object[])datos)[0];
		Assert.Equal(3.5, ((object[])datos)[1]);
		Assert.Equal(0, plarp.Progreso(new object[] { numero }, out datos, out error));
		Assert.Equal(new object[] { numero, 100 }, datos);
	}

	[Fact]
	public void CallsAfterDisposeFail()
	{
		Conectar();
		plarp.Dispose();
		Assert.Throws<COMException>(() => plarp.BuscarFechaServidor());
	}

	[Fact]
	public void FaultsAndMissingChannelBecomeCOMExceptions()
	{
		Assert.Throws<COMException>(() => plarp.AS_GetProviderNames());
		plarp.Set_Appserver(direccion, "kactus");
		// With a channel but no login, the server's fault text becomes the COMException message.
		Assert.Equal("Sesion no iniciada", Assert.Throws<COMException>(() => plarp.GenerarRMT(new object[0])).Message);
	}

	[Fact]
	public void LostSessionIsRebuiltOrReported()
	{
		Conectar();
		Sql("CREATE TABLE reconexion (a)");
		Sql("INSERT INTO reconexion VALUES (@p1)", "r");
		PerderSesion();
		object parametros = "";
		int cuenta;
		// The table survives the restart, and this call is expected to succeed despite the lost
		// session.
		Assert.Equal("r", plarp.AS_GetRecords("reconexion", 0, out cuenta, 0, "", ref parametros, ref owner));

		PerderSesion();
		// Here the lost session is reported instead: the message is the exception type's name
		// followed by the text.
		Assert.Equal("System.TimeoutException" + "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente",
			Assert.Throws<COMException>(() => plarp.AS_DataRequest("reconexion", DBNull.Value)).Message);
		PerderSesion();
		// ProgramLogin and Procesar report a lost session through their return code and error
		// instead of throwing.
		Assert.Equal(1, plarp.ProgramLogin(new object[] { "ana", "secreto" }, out datos, out error));
		Assert.NotEmpty(error);
		PerderSesion();
		Assert.Equal(1, plarp.Procesar(new object[] { 1 }, out datos, out error));
		Assert.Equal(0, datos);
		Assert.NotEmpty(error);
	}
}
