using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KGnGmenuBD;
using KGnGmenuServer;
using Xunit;

namespace KGnGmenuBD.Tests
{
    /// <summary>
    /// The stand-in server, hosted in the test process on a free loopback port.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public readonly int Port;
        public ServiceHost Host;

        public ServerFixture()
        {
            // Port 0 lets the system choose a free loopback port. The listener is stopped so the
            // server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Host = Server.Start(Port);
        }

        public void Restart()
        {
            Host.Abort();
            Host = Server.Start(Port);
        }

        public void Dispose()
        {
            Host.Abort();
        }
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own client logged in as
    /// "ana". All tests share one server and its tables, so each test that creates a table uses its
    /// own table name.
    /// </summary>
    public class KGnGmenuTests : IClassFixture<ServerFixture>, IDisposable
    {
        readonly ServerFixture server;
        readonly KGnGmenu menu = new KGnGmenu();

        public KGnGmenuTests(ServerFixture server)
        {
            this.server = server;
            Assert.Equal(0, Login(menu, "ana", "clave", out object dataOut, out string error));
        }

        public void Dispose()
        {
            menu.Dispose();
        }

        int Login(KGnGmenu client, string user, string password, out object dataOut, out string error)
        {
            client.Set_Appserver("localhost", server.Port.ToString());
            return client.ProgramLogin(new object[] { user, password }, out dataOut, out error);
        }

        object[] Sql(string sql, params object[] values)
        {
            // The first element is the SQL and the rest are its parameters, in order.
            Assert.Equal(0, menu.EjecutarSQL(new object[] { sql }.Concat(values).ToArray(), out object rows, out string error));
            return (object[])rows;
        }

        object[] Records(string provider, int count, string commandText, ref object parameters)
        {
            object owner = null;
            var rows = (object[])menu.AS_GetRecords(provider, count, out int recsOut, 0, commandText, ref parameters, ref owner);
            // The count returned through recsOut must match the rows actually returned.
            Assert.Equal(rows.Length, recsOut);
            return rows;
        }

        [Fact]
        public void ProgramLogin_AcceptsUserAndRefusesEmptyPassword()
        {
            var other = new KGnGmenu();
            Assert.Equal(0, Login(other, "luis", "clave", out object dataOut, out string error));
            Assert.Equal(new object[] { "luis" }, dataOut);
            Assert.Equal(1, Login(other, "luis", "", out dataOut, out error));
            Assert.Equal("Usuario o contraseña vacíos", error);
            server.Restart();
            // The restart drops this client's channel, so its next login returns 1 instead of
            // throwing.
            Assert.Equal(1, other.ProgramLogin(new object[] { "luis", "clave" }, out dataOut, out error));
        }

        [Fact]
        public void ProviderCalls_ReadTheTables()
        {
            Sql("CREATE TABLE LEER(CODIGO, NOMBRE)");
            Sql("INSERT INTO LEER VALUES (1, 'Ana'), (2, 'Luis'), (3, 'Eva')");
            object parameters = new object[0], owner = null;
            Assert.Contains("LEER", ((string)menu.AS_GetProviderNames()).Split(','));
            Assert.Equal(2, Records("LEER", 2, "", ref parameters).Length);
            // SQLite returns integers as long, so CODIGO 2 reads back as 2L. The row is picked by
            // rowid.
            Assert.Equal(new object[] { 2L, "Luis" }, menu.AS_RowRequest("LEER", 2, 0, ref owner));
            Assert.Equal(new object[] { "CODIGO", "NOMBRE" }, menu.AS_GetParams("LEER", ref owner));
            Assert.Equal(new object[] { 7, "x" }, menu.AS_DataRequest("LEER", new object[] { 7, "x" }));
        }

        [Fact]
        public void Writes_InsertAndUpdateRows()
        {
            Sql("CREATE TABLE ESCRIBIR(CODIGO, NOMBRE)");
            object owner = null, parameters = new object[] { "Eva", 1 };
            // When the server returns null for no errors, the caller receives DBNull.Value.
            Assert.Equal(DBNull.Value, menu.AS_ApplyUpdates("ESCRIBIR", new object[] { new object[] { 1, "Ana" }, new object[] { 2, "Luis" } }, -1, out int errors, ref owner));
            Assert.Equal(0, errors);
            menu.AS_Execute("ESCRIBIR", "UPDATE ESCRIBIR SET NOMBRE = ? WHERE CODIGO = ?", ref parameters, ref owner);
            // After AS_Execute, owner holds the number of changed rows: one row matches CODIGO =
            // 1.
            Assert.Equal(1, owner);
            Assert.Equal(new object[] { "Eva", "Luis" }, Sql("SELECT NOMBRE FROM ESCRIBIR ORDER BY CODIGO").Select(r => ((object[])r)[0]));
        }

        [Fact]
        public void EjecutarSQL_ReturnsRowsOrTheError()
        {
            // 3 + 2 comes back as the long 5L.
            Assert.Equal(new object[] { 5L }, Sql("SELECT ? + 2", 3)[0]);
            Assert.Equal(1, menu.EjecutarSQL(new object[] { "SELEC 1" }, out object rows, out string error));
            Assert.Contains("syntax error", error);
        }

        [Fact]
        public void Generic_EchoesItsData()
        {
            Assert.Equal(2, menu.Generic(new object[] { "a", 1 }, out object dataOut));
            Assert.Equal(new object[] { "a", 1 }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_GivesTheServerDate()
        {
            // A one-minute margin is allowed because the server runs on the same machine.
            Assert.InRange(menu.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_RecordsTheCompanyOfAsignaEmpresa()
        {
            menu.AsignaEmpresa(new object[] { "E01", "Norte" });
            menu.ActualizarSalidas("NOMINA");
            // Only the first item given to AsignaEmpresa is stored as the company.
            Assert.Equal(new object[] { "ana", "E01" }, Sql("SELECT USUARIO, EMPRESA FROM SALIDAS WHERE PROGRAMA = ?", "NOMINA")[0]);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_GivesEachPathWithTheParams()
        {
            Sql("INSERT INTO PROGRAMAS VALUES (?, ?)", "CONTAB", "/opt/contab");
            menu.BuscarPathProgramaArreglo(new object[] { "CONTAB", "NADA" }, "-e E01", "A", "ana", out object paths);
            // An unknown code gives "" with no parameters appended.
            Assert.Equal(new object[] { "/opt/contab -e E01", "" }, paths);
        }

        [Fact]
        public void GenerarRMT_StoresTheItems()
        {
            int id = menu.GenerarRMT(new object[] { "a", "b" });
            Assert.Equal(new object[] { "ana", "a|b" }, Sql("SELECT USUARIO, DATOS FROM RMT WHERE rowid = ?", id)[0]);
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            // Disposing a client that never connected must not throw. The menu is disposed again
            // by Dispose(), so a second Dispose must not throw either.
            new KGnGmenu().Dispose();
            menu.Dispose();
            Assert.Throws<COMException>(() => menu.BuscarFechaServidor());
        }

        [Fact]
        public void ServerFault_ReachesTheCallerAsCOMException()
        {
            var other = new KGnGmenu();
            other.Set_Appserver("localhost", server.Port.ToString());
            // A client that has not logged in gets the server's fault text as the COMException
            // message.
            Assert.Equal("Sesión no iniciada", Assert.Throws<COMException>(() => other.BuscarFechaServidor()).Message);
        }

        [Fact]
        public void AfterARestart_RetryingMembersLogInAgain_OthersReportInactivity()
        {
            object parameters = DBNull.Value;
            server.Restart();
            // Each restart drops the session. AS_GetRecords and EjecutarSQL log in again and
            // retry, while Generic reports inactivity instead. When a commandText is given, the
            // provider name is not used.
            Assert.Single(Records("PROGRAMAS", -1, "SELECT 1", ref parameters));
            server.Restart();
            Assert.Equal(new object[] { 1L }, Sql("SELECT 1")[0]);
            server.Restart();
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => menu.Generic(new object[] { 1 }, out object dataOut)).Message);
        }

        [Fact]
        public void InputRules_FromTheComments()
        {
            object parameters = DBNull.Value;
            Assert.Single(Records("PROGRAMAS", -1, "SELECT 1", ref parameters));
            // DBNull.Value parameters come back as "".
            Assert.Equal("", parameters);
            parameters = 4;
            // A single non-array value is sent as the one parameter: 4 comes back as 4L.
            Assert.Equal(new object[] { 4L }, Records("", -1, "SELECT ?", ref parameters)[0]);
            Assert.Equal("", parameters);
            // A string where an array is expected fails on the client with InvalidCastException.
            // In BuscarPathProgramaArreglo the same mistake surfaces as a COMException.
            Assert.Throws<InvalidCastException>(() => menu.AS_DataRequest("X", "no es arreglo"));
            Assert.Throws<COMException>(() => menu.BuscarPathProgramaArreglo("CONTAB", "", "", "", out object paths));
        }
    }
}
