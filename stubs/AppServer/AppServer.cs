// Stand-in for the application server behind ServiceReference.IKNmPlarpWCF, which cannot be had
// here: a net.tcp session service over one in-memory SQLite database shared by all sessions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmPlarpBD.ServiceReference;
using Mono.Data.Sqlite;

namespace AppServer
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class Servicio : IKNmPlarpWCF
	{
		static readonly SqliteConnection db = AbrirBase();
		static int procesos;
		string usuario, empresa;

		/// <summary>Opens the service at net.tcp://direccion/servicio; the caller closes or aborts it.</summary>
		public static ServiceHost Abrir(string direccion, string servicio)
		{
			var host = new ServiceHost(typeof(Servicio));
			host.AddServiceEndpoint(typeof(IKNmPlarpWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://" + direccion + "/" + servicio);
			host.Open();
			return host;
		}

		static void Main(string[] args)
		{
			var host = Abrir(args[0], args[1]);
			Console.WriteLine("Servidor escuchando en net.tcp://" + args[0] + "/" + args[1]);
			Console.In.ReadToEnd();
			host.Abort();
		}

		static SqliteConnection AbrirBase()
		{
			var conexion = new SqliteConnection("Data Source=:memory:");
			conexion.Open();
			new SqliteCommand("CREATE TABLE salidas (usuario, programa, fecha)", conexion).ExecuteNonQuery();
			return conexion;
		}

		static SqliteCommand Comando(string sql, IEnumerable<object> valores)
		{
			var comando = new SqliteCommand(sql, db);
			int i = 0;
			foreach (var valor in valores)
				comando.Parameters.AddWithValue("@p" + ++i, valor);
			return comando;
		}

		static List<string> Consultar(string sql, params object[] valores)
		{
			var filas = new List<string>();
			lock (db)
				using (var lector = Comando(sql, valores).ExecuteReader())
					while (lector.Read())
						filas.Add(string.Join(";", Enumerable.Range(0, lector.FieldCount).Select(i => Convert.ToString(lector.GetValue(i), CultureInfo.InvariantCulture))));
			return filas;
		}

		static int Ejecutar(string sql, params object[] valores)
		{
			lock (db)
				return Comando(sql, valores).ExecuteNonQuery();
		}

		static string Tabla(string nombre)
		{
			return "\"" + nombre.Replace("\"", "\"\"") + "\"";
		}

		void Sesion()
		{
			if (usuario == null)
				throw new FaultException("Sesion no iniciada");
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			string l_usuario = Convert.ToString(pDataIN.ElementAtOrDefault(0)), l_clave = Convert.ToString(pDataIN.ElementAtOrDefault(1));
			if (l_usuario == "" || l_clave == "")
			{
				pDataOUT = new object[0];
				pStError = "Usuario y clave son obligatorios";
				return 1;
			}
			usuario = l_usuario;
			pDataOUT = new object[] { usuario, DateTime.Now };
			pStError = "";
			return 0;
		}

		public DateTime BuscarFechaServidor()
		{
			return DateTime.Now;
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			Sesion();
			try
			{
				pDataOUT = Consultar((string)pDataIN[0], pDataIN.Skip(1).ToArray()).ToArray<object>();
				pStError = "";
				return 0;
			}
			catch (SqliteException ex)
			{
				pDataOUT = new object[0];
				pStError = ex.Message;
				return 1;
			}
		}

		public object AS_GetProviderNames()
		{
			Sesion();
			return string.Join(";", Consultar("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name"));
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			Sesion();
			var filas = CommandText != "" ? Consultar(CommandText, Params) : Consultar("SELECT * FROM " + Tabla(ProviderName));
			if (Count > 0)
				filas = filas.Take(Count).ToList();
			RecsOut = filas.Count;
			return string.Join("\n", filas);
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			Sesion();
			ErrorCount = 0;
			foreach (var fila in Convert.ToString(Delta).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var campos = fila.Split(';');
				try
				{
					Ejecutar("INSERT INTO " + Tabla(ProviderName) + " VALUES (" + string.Join(", ", campos.Select((c, i) => "@p" + (i + 1))) + ")", campos);
				}
				catch (SqliteException)
				{
					ErrorCount++;
				}
			}
			return null;
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			Sesion();
			return Consultar("SELECT * FROM " + Tabla(ProviderName) + " WHERE rowid = @p1", Row).FirstOrDefault();
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			Sesion();
			return string.Join(";", Consultar("SELECT name FROM pragma_table_info(@p1)", ProviderName));
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			Sesion();
			return string.Join(";", Consultar("SELECT count(*) FROM " + Tabla(ProviderName)).Concat(Data.Select(d => Convert.ToString(d))));
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			Sesion();
			Params = Ejecutar(CommandText, Params);
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			Sesion();
			empresa = Convert.ToString(pDataIN[0]);
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			Sesion();
			pDataOUT = new object[] { usuario, empresa }.Concat(pDataIN).ToArray();
			return pDataIN.Length;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			Sesion();
			Ejecutar("INSERT INTO salidas VALUES (@p1, @p2, @p3)", usuario, pStCodProg, DateTime.Now);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			Sesion();
			pDataOUT = pArrPrograma.Select(p => (object)(pStTipUsua + "\\" + pStCodUsua + "\\" + p + ".exe " + pStParams)).ToArray();
		}

		public int GenerarRMT(object[] pDataIN)
		{
			Sesion();
			return pDataIN.Count(d => Convert.ToString(d) != "");
		}

		public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			Sesion();
			double suma = 0, valor;
			foreach (var d in pDataIn)
				if (double.TryParse(Convert.ToString(d, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out valor))
					suma += valor;
			pDataOut = new object[] { Interlocked.Increment(ref procesos), suma };
			pStError = "";
			return 0;
		}

		public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			Sesion();
			int numero = Convert.ToInt32(pDataIn[0]);
			if (numero < 1 || numero > procesos)
			{
				pDataOut = new object[0];
				pStError = "Proceso desconocido: " + numero;
				return 1;
			}
			pDataOut = new object[] { numero, 100 };
			pStError = "";
			return 0;
		}
	}
}
