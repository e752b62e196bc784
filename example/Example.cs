// Does a COM client's part: Example.exe HOST:PORT SERVICE USER PASSWORD
using System;
using KNmPlarpBD;

class Example
{
	static void Main(string[] args)
	{
		var plarp = new KNmPlarp();
		// One KNmPlarp object serves both roles: program calls go through IKNmPlarp, provider
		// calls through Midas.IAppServer.
		IKNmPlarp cliente = plarp;
		Midas.IAppServer appServer = plarp;
		// The server is named by args[0] as host:port and args[1] as the service name, before any
		// call.
		cliente.Set_Appserver(args[0], args[1]);
		object datos;
		string error;
		int codigo = cliente.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
		Console.WriteLine("ProgramLogin: " + codigo + " [" + string.Join(", ", (object[])datos) + "] " + error);
		// Code 1 means the login failed; its reason was already printed from error.
		if (codigo == 1)
			return;
		foreach (var sql in new[] {
			new object[] { "DROP TABLE IF EXISTS ejemplo" },
			new object[] { "CREATE TABLE ejemplo (codigo, nombre)" },
			new object[] { "INSERT INTO ejemplo VALUES (@p1, @p2)", 1, "uno" },
			new object[] { "INSERT INTO ejemplo VALUES (@p1, @p2)", 2, "dos" } })
			Console.WriteLine("EjecutarSQL " + sql[0] + ": " + cliente.EjecutarSQL(sql, out datos, out error) + " " + error);
		int filas;
		object parametros = DBNull.Value, owner = null;
		object registros = appServer.AS_GetRecords("ejemplo", -1, out filas, 0, "", ref parametros, ref owner);
		Console.WriteLine("AS_GetRecords ejemplo: " + filas + " filas\n" + registros);
		// Later calls on plarp would throw COMException, as the tests show.
		plarp.Dispose();
	}
}
