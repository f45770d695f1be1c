using System;
using KGnGmenuBD;

namespace Example
{
    /// <summary>
    /// The calling program's part: arguments host, port, user, password.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Arguments are host, port, user and password, in that order; each is read without a
        /// length check.
        /// </summary>
        static int Main(string[] args)
        {
            var menu = new KGnGmenu();
            menu.Set_Appserver(args[0], args[1]);
            int login = menu.ProgramLogin(new object[] { args[2], args[3] }, out object dataOut, out string error);
            Console.WriteLine("ProgramLogin: " + login + " " + error);
            // A nonzero login result ends the program; error holds the reason.
            if (login != 0)
                return 1;

            menu.EjecutarSQL(new object[] { "CREATE TABLE IF NOT EXISTS CLIENTES(CODIGO, NOMBRE)" }, out object rows, out error);
            object owner = null;
            menu.AS_ApplyUpdates("CLIENTES", new object[] { new object[] { 1, "Ana" }, new object[] { 2, "Luis" } }, -1, out int errorCount, ref owner);
            // DBNull.Value means no parameters; the tests show it comes back as "".
            object parameters = DBNull.Value;
            var records = (object[])menu.AS_GetRecords("CLIENTES", -1, out int count, 0, "", ref parameters, ref owner);
            foreach (object[] record in records)
                Console.WriteLine(string.Join(" | ", record));
            Console.WriteLine("Server date: " + menu.BuscarFechaServidor());
            // Calls made after Dispose throw COMException.
            menu.Dispose();
            return 0;
        }
    }
}
