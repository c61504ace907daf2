/*
 * Tests drive the KBiEvnozo client against ServidorKBiEvnozo hosted in the same process. Each test
 * must call Ingresar before anything else, since the server refuses every other call on a session
 * without a login. The server keeps rows, Salidas and Empresa in static fields, so they outlive
 * Reiniciar and are shared by every test. Reiniciar only drops the session. The fields datos,
 * error, ownerData and registros take the out and ref results of the client calls.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServer;
using Xunit;

namespace KBiEvnozoBD.Tests
{

    /// <summary>
    /// Each test gets the stand-in server on a free localhost port and a client connected to it,
    /// as a COM caller would have it after Set_Appserver.
    /// </summary>
    public class KBiEvnozoTests : IDisposable
    {
        private readonly int puerto;
        private ServiceHost host;
        private readonly KBiEvnozo cliente = new KBiEvnozo();
        private object datos;
        private string error;
        private object ownerData;
        private int registros;

        public KBiEvnozoTests()
        {
            // Port 0 lets the system pick a free loopback port. The listener is stopped before the
            // server opens so that the server can bind it.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = ServidorKBiEvnozo.Abrir(puerto, "ana", "secreto");
            cliente.Set_Appserver("localhost:" + puerto, "KBiEvnozo");
        }

        public void Dispose()
        {
            // Abort tears the host down at once instead of closing it gracefully, which in WCF
            // waits for open sessions.
            host.Abort();
        }

        private int Ingresar(string clave = "secreto")
        {
            return cliente.ProgramLogin(new object[] { "ana", clave }, out datos, out error);
        }

        private void Reiniciar()
        {
            // The server's instance and its login state are lost, while the static rows stay. This
            // is the lost session that the SesionPerdida tests need.
            host.Abort();
            host = ServidorKBiEvnozo.Abrir(puerto, "ana", "secreto");
        }

        [Fact]
        public void ProgramLogin_DevuelveCeroConClaveCorrectaYUnoConElErrorSiNo()
        {
            // The wrong password gives 1 and the server's text. The right one gives 0, and datos
            // holds the user name.
            Assert.Equal(1, Ingresar("mala"));
            Assert.Equal("Usuario o clave incorrectos", error);
            Assert.Equal(0, Ingresar());
            Assert.Equal(new object[] { "ana" }, (object[])datos);
        }

        [Fact]
        public void LlamadasDeProveedor_GuardanYLeenFilas()
        {
            Ingresar();
            object filas = new object[] { new object[] { 1, "Ana" }, new object[] { 2, "Luis" }, new object[] { "", "Sin código" } };
            int errores;
            // The server returns null here, and the client is expected to hand it back as
            // DBNull.Value.
            Assert.Same(DBNull.Value, cliente.AS_ApplyUpdates("Empleados", filas, 0, out errores, ref ownerData));

            // The key 2 selects only the Luis row, and Params is expected back as an empty string.
            object parametros = 2;
            object leidas = cliente.AS_GetRecords("Empleados", -1, out registros, 0, "", ref parametros, ref ownerData);
            Assert.Equal(new object[] { 2, "Luis" }, (object[])((object[])leidas).Single());
            Assert.Equal("", parametros);
            // DBNull.Value is expected to return all three rows, including the one whose key is
            // empty.
            parametros = DBNull.Value;
            Assert.Equal(3, ((object[])cliente.AS_GetRecords("Empleados", -1, out registros, 0, null, ref parametros, ref ownerData)).Length);
            // Count 1 trims the three rows to one, and registros reports 1.
            Assert.Single((object[])cliente.AS_GetRecords("Empleados", 1, out registros, 0, null, ref parametros, ref ownerData));
            Assert.Equal(1, registros);

            // DBNull.Value as the key is expected to find the row holding "Sin código".
            object sinCodigo = ((object[])cliente.AS_DataRequest("Empleados", DBNull.Value)).Single();
            Assert.Equal("Sin código", ((object[])sinCodigo)[1]);
            Assert.Equal(new object[] { 1, "Ana" }, (object[])cliente.AS_RowRequest("Empleados", new object[] { 1 }, 0, ref ownerData));
            object borrar = new object[] { 1 };
            // AS_Execute removes every row whose first column equals 1 and puts the removed count,
            // 1, into Params. AS_GetParams then gives the rows left: 3 - 1 = 2.
            cliente.AS_Execute("Empleados", "", ref borrar, ref ownerData);
            Assert.Equal(1, borrar);
            Assert.Equal(2, cliente.AS_GetParams("Empleados", ref ownerData));
            // The names come comma-joined. Contains is used because other tests add providers to
            // the shared static tables.
            Assert.Contains("Empleados", ((string)cliente.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void OtrasLlamadas_LleganAlServidor()
        {
            Ingresar();
            Assert.Equal(2, cliente.Generic(new object[] { "a", 1 }, out datos));
            Assert.Equal(new object[] { "a", 1 }, (object[])datos);
            // The server reads the same machine's clock, so a one-minute window on either side is
            // enough.
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            cliente.ActualizarSalidas("NM0001");
            // Salidas is a static list on the server, readable in-process.
            Assert.Contains("NM0001", ServidorKBiEvnozo.Salidas);
            cliente.BuscarPathProgramaArreglo(new object[] { "nomina" }, "/p", "A", "ana", out datos);
            // Each program name becomes name + ".exe " + params: "nomina" and "/p" give
            // "nomina.exe /p".
            Assert.Equal(new object[] { "nomina.exe /p" }, (object[])datos);
            Assert.Equal(3, cliente.GenerarRMT(new object[] { 1, 2, 3 }));
            cliente.AsignaEmpresa(new object[] { "EMP01" });
            Assert.Equal("EMP01", ServidorKBiEvnozo.Empresa);
            Assert.Equal(1, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])datos);
            Assert.Equal("", error);
        }

        [Fact]
        public void FallaDelServidor_LlegaComoCOMExceptionConSuTexto()
        {
            Ingresar();
            object parametros = "";
            // The server's FaultException reaches the caller as a COMException carrying the same
            // message.
            COMException ex = Assert.Throws<COMException>(() =>
                cliente.AS_GetRecords("NoExiste", -1, out registros, 0, "", ref parametros, ref ownerData));
            Assert.Equal("Proveedor desconocido: NoExiste", ex.Message);
        }

        [Fact]
        public void SesionPerdida_AS_GetRecordsYEjecutarSQLVuelvenAIngresar()
        {
            Ingresar();
            int errores;
            // The row is stored before the restart. Getting it back afterwards works only if the
            // client logs in again by itself.
            cliente.AS_ApplyUpdates("Cargos", new object[] { new object[] { "C1", "Jefe" } }, 0, out errores, ref ownerData);
            Reiniciar();
            object parametros = "C1";
            Assert.Single((object[])cliente.AS_GetRecords("Cargos", -1, out registros, 0, "", ref parametros, ref ownerData));
            Reiniciar();
            Assert.Equal(1, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
        }

        [Fact]
        public void SesionPerdida_GenericYAS_ExecuteNoReintentan()
        {
            Ingresar();
            int errores;
            cliente.AS_ApplyUpdates("Areas", new object[] { new object[] { "A1", "Ventas" } }, 0, out errores, ref ownerData);
            Reiniciar();
            // Generic does not log in again, so the lost session surfaces as a COMException with
            // this text.
            COMException ex = Assert.Throws<COMException>(() => cliente.Generic(new object[] { 1 }, out datos));
            Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);

            // Set_Appserver and a fresh login are needed to get a working channel after the
            // failure.
            cliente.Set_Appserver("localhost:" + puerto, "KBiEvnozo");
            Ingresar();
            Reiniciar();
            object parametros = "A1";
            // AS_Execute fails too and does not retry, so A1 is never deleted and AS_GetParams
            // still counts 1 row.
            Assert.Throws<COMException>(() => cliente.AS_Execute("Areas", "", ref parametros, ref ownerData));
            cliente.Set_Appserver("localhost:" + puerto, "KBiEvnozo");
            Ingresar();
            Assert.Equal(1, cliente.AS_GetParams("Areas", ref ownerData));
        }

        [Fact]
        public void ProgramLogin_SinServidorDevuelveCeroConElTextoDelTransporte()
        {
            Ingresar();
            host.Abort();
            // With the host gone, ProgramLogin is expected to return 0 rather than 1, with datos
            // set to 0 and the transport's text in error.
            Assert.Equal(0, Ingresar());
            Assert.Equal(0, datos);
            Assert.NotEqual("", error);
        }

        [Fact]
        public void EntradaQueNoEsArreglo_ProgramLoginDaCOMExceptionYAS_DataRequestInvalidCast()
        {
            Ingresar();
            // A non-array input to ProgramLogin is wrapped as a COMException, while AS_DataRequest
            // lets an unwrapped InvalidCastException through.
            Assert.Throws<COMException>(() => cliente.ProgramLogin("ana", out datos, out error));
            Assert.Throws<InvalidCastException>(() => cliente.AS_DataRequest("Empleados", "ana"));
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            Ingresar();
            cliente.Dispose();
            // After Dispose the channel is closed, so any later call fails as a COMException.
            Assert.Throws<COMException>(() => cliente.Generic(new object[] { 1 }, out datos));
        }
    }

}
