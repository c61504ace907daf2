// Stand-in for the application server that KBiEvnozo reaches over WCF, which can't be had: it
// hosts IKBiEvnozoWCF at net.tcp://localhost:PORT/KBiEvnozo, keeps each provider's rows in memory
// and computes every answer from its input. Start: AppServer.exe PORT USER PASSWORD.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using KactusDiscovery;
using KBiEvnozoBD.ServiceReference;

namespace AppServer
{

    public class ServidorKBiEvnozo : IKBiEvnozoWCF
    {
        private static readonly Dictionary<string, List<object>> tablas = new Dictionary<string, List<object>>();
        public static readonly List<string> Salidas = new List<string>();
        public static object Empresa;
        private static string usuario;
        private static string clave;
        private bool logueado;

        public static void Main(string[] args)
        {
            ServiceHost host = Abrir(int.Parse(args[0]), args[1], args[2]);
            Console.WriteLine("Servidor escuchando en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Abrir(int puerto, string pUsuario, string pClave)
        {
            usuario = pUsuario;
            clave = pClave;
            ServiceHost host = new ServiceHost(typeof(ServidorKBiEvnozo));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKBiEvnozoWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + puerto + "/KBiEvnozo");
            TiposConocidos.Aplicar(endpoint.Contract);
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        private void Verificar()
        {
            if (!logueado)
            {
                throw new FaultException("Sesión sin ingreso: llame primero a ProgramLogin");
            }
        }

        private static List<object> Tabla(string proveedor)
        {
            List<object> tabla;
            if (!tablas.TryGetValue(proveedor, out tabla))
            {
                throw new FaultException("Proveedor desconocido: " + proveedor);
            }
            return tabla;
        }

        private static object[] Filas(string proveedor, object llave)
        {
            lock (tablas)
            {
                return Tabla(proveedor).Where(fila => Equals(((object[])fila)[0], llave)).ToArray();
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            logueado = usuario.Equals(pDataIN[0]) && clave.Equals(pDataIN[1]);
            if (!logueado)
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave incorrectos";
                return 1;
            }
            pDataOUT = new object[] { pDataIN[0] };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Verificar();
            lock (tablas)
            {
                if (!tablas.ContainsKey(ProviderName))
                {
                    tablas[ProviderName] = new List<object>();
                }
                tablas[ProviderName].AddRange((object[])Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Verificar();
            object[] filas;
            lock (tablas)
            {
                filas = "".Equals(Params[0]) ? Tabla(ProviderName).ToArray() : Filas(ProviderName, Params[0]);
            }
            if (Count >= 0)
            {
                filas = filas.Take(Count).ToArray();
            }
            RecsOut = filas.Length;
            return filas;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Verificar();
            return Filas(ProviderName, Data[0]);
        }

        public object AS_GetProviderNames()
        {
            Verificar();
            lock (tablas)
            {
                return string.Join(",", tablas.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Verificar();
            lock (tablas)
            {
                return Tabla(ProviderName).Count;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Verificar();
            return Filas(ProviderName, ((object[])Row)[0]).FirstOrDefault();
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Verificar();
            object llave = Params is object[] ? ((object[])Params)[0] : Params;
            lock (tablas)
            {
                Params = Tabla(ProviderName).RemoveAll(fila => Equals(((object[])fila)[0], llave));
            }
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Verificar();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Verificar();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Verificar();
            lock (Salidas)
            {
                Salidas.Add(pStCodProg);
            }
            Console.WriteLine("Salida: " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Verificar();
            pDataOUT = pArrPrograma.Select(programa => (object)(programa + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Verificar();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Verificar();
            Empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Verificar();
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }
    }

}
