/*
 * Runs one session against the application server: it logs in, stores two rows under the Empleados
 * provider, reads every row back and prints it, then prints the server's date. The client is
 * disposed only on the success path.
 */
using System;
using KBiEvnozoBD;

namespace Example
{

    /// <summary>
    /// Plays the COM caller, which creates KBiEvnozoBD.KBiEvnozo through its ProgId.
    /// Use: Example.exe HOST:PORT USER PASSWORD
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            KBiEvnozo servidor = new KBiEvnozo();
            servidor.Set_Appserver(args[0], "KBiEvnozo");
            object datosSalida;
            string error;
            int resultado = servidor.ProgramLogin(new object[] { args[1], args[2] }, out datosSalida, out error);
            Console.WriteLine("ProgramLogin: " + resultado);
            // A result of 1 means the credentials were refused, and error then holds the server's
            // text.
            if (resultado == 1)
            {
                Console.WriteLine(error);
                return;
            }
            int errores;
            object ownerData = null;
            object[] filas = { new object[] { 1, "Ana" }, new object[] { 2, "Luis" } };
            servidor.AS_ApplyUpdates("Empleados", filas, 0, out errores, ref ownerData);
            int registros;
            object parametros = "";
            // A Count of -1 asks for no row limit; each returned row is an object[] of column
            // values.
            object[] leidas = (object[])servidor.AS_GetRecords("Empleados", -1, out registros, 0, null, ref parametros, ref ownerData);
            foreach (object[] fila in leidas)
            {
                Console.WriteLine(string.Join(" ", fila));
            }
            Console.WriteLine("BuscarFechaServidor: " + servidor.BuscarFechaServidor());
            servidor.Dispose();
        }
    }

}
