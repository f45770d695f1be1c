// Stand-in for the application server behind IKGnGmenuWCF, not the real server: it keeps its data in one
// in-memory SQLite database shared by all sessions and does only what the library's calls need.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KactusDiscovery;
using KGnGmenuBD.ServiceReference;
using Mono.Data.Sqlite;

namespace KGnGmenuServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Server : IKGnGmenuWCF
    {
        static readonly SqliteConnection db = new SqliteConnection("Data Source=:memory:");

        string user;
        object company;

        static Server()
        {
            db.Open();
            Rows("CREATE TABLE PROGRAMAS(CODIGO, RUTA); CREATE TABLE SALIDAS(PROGRAMA, USUARIO, EMPRESA, FECHA); CREATE TABLE RMT(USUARIO, EMPRESA, DATOS)");
        }

        /// <summary>
        /// Opens the stand-in on net.tcp://localhost:port/IKGnGmenuWCF.
        /// </summary>
        public static ServiceHost Start(int port)
        {
            var host = new ServiceHost(typeof(Server));
            KnownTypesSerializerBehavior.Apply(host.AddServiceEndpoint(typeof(IKGnGmenuWCF),
                new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/IKGnGmenuWCF"));
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            ServiceHost host = Start(int.Parse(args[0]));
            Console.WriteLine("Stand-in server listening on " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Runs sql with values as its parameters; returns the rows read, each an object[], and the rows changed.
        /// </summary>
        static List<object[]> Rows(string sql, IEnumerable<object> values, out int changed)
        {
            lock (db)
            using (var cmd = new SqliteCommand(sql, db))
            {
                foreach (object value in values)
                    cmd.Parameters.Add(new SqliteParameter { Value = value });
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    var rows = new List<object[]>();
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row.Select(v => v is DBNull ? null : v).ToArray());
                    }
                    changed = reader.RecordsAffected;
                    return rows;
                }
            }
        }

        static List<object[]> Rows(string sql, params object[] values)
        {
            return Rows(sql, values, out int changed);
        }

        void CheckLogin()
        {
            if (user == null)
                throw new FaultException("Sesión no iniciada");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            if (Convert.ToString(pDataIN[0]) == "" || Convert.ToString(pDataIN[1]) == "")
            {
                pStError = "Usuario o contraseña vacíos";
                return 1;
            }
            user = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[] { user };
            return 0;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            CheckLogin();
            pDataOUT = null;
            pStError = "";
            try
            {
                pDataOUT = Rows((string)pDataIN[0], pDataIN.Skip(1).ToArray()).ToArray<object>();
                return 0;
            }
            catch (SqliteException e)
            {
                pStError = e.Message;
                return 1;
            }
        }

        public object AS_GetProviderNames()
        {
            CheckLogin();
            return string.Join(",", Rows("SELECT name FROM sqlite_master WHERE type = 'table'").Select(r => r[0]));
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            CheckLogin();
            List<object[]> rows = Rows(CommandText != "" ? CommandText : "SELECT * FROM " + ProviderName, Params ?? new object[0]);
            object[] result = (Count == -1 ? rows : rows.Take(Count)).ToArray<object>();
            RecsOut = result.Length;
            return result;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            CheckLogin();
            var errors = new List<object>();
            foreach (object[] row in (object[])Delta)
            {
                try
                {
                    Rows("INSERT INTO " + ProviderName + " VALUES (" + string.Join(", ", row.Select(v => "?")) + ")", row);
                }
                catch (SqliteException e)
                {
                    errors.Add(e.Message);
                }
            }
            ErrorCount = errors.Count;
            return errors.Count == 0 ? null : errors.ToArray();
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            CheckLogin();
            return Rows("SELECT * FROM " + ProviderName + " WHERE rowid = ?", Row).FirstOrDefault();
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            CheckLogin();
            return Rows("SELECT name FROM pragma_table_info(?)", ProviderName).Select(r => r[0]).ToArray();
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            CheckLogin();
            return Data;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            CheckLogin();
            Rows(CommandText, Params as object[] ?? new object[0], out int changed);
            OwnerData = changed;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            CheckLogin();
            return DateTime.Now;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            CheckLogin();
            company = pDataIN[0];
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            CheckLogin();
            Rows("INSERT INTO SALIDAS VALUES (?, ?, ?, ?)", pStCodProg, user, company, DateTime.Now);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = pArrPrograma.Select(code => Rows("SELECT RUTA FROM PROGRAMAS WHERE CODIGO = ?", code).FirstOrDefault())
                .Select(row => row == null ? (object)"" : row[0] + " " + pStParams).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            CheckLogin();
            lock (db)
            {
                Rows("INSERT INTO RMT VALUES (?, ?, ?)", user, company, string.Join("|", pDataIN));
                return Convert.ToInt32(Rows("SELECT last_insert_rowid()")[0][0]);
            }
        }
    }
}
