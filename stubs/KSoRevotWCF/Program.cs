// Stand-in: the remote application server behind the IKSoRevotWCF contract, a whole back-end
// program that can't be had here. It hosts that contract over net.tcp and answers each call from
// the call's own input, so that a caller sees what reached the server; the calls that change the
// server's state print one line each instead.
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KSoRevotBD.ServiceReference;

namespace KSoRevotWCF
{
    public static class Program
    {
        #region Host

        /// <summary>
        /// Opens the service at net.tcp://{direccion}/{servicio} with the given providers; each
        /// state-changing call prints its line to salida.
        /// </summary>
        public static ServiceHost Abrir(string direccion, string servicio, string[] proveedores, TextWriter salida)
        {
            ServidorKSoRevot.Proveedores = proveedores;
            ServidorKSoRevot.Salida = salida;
            ServiceHost host = new ServiceHost(typeof(ServidorKSoRevot));
            host.AddServiceEndpoint(typeof(IKSoRevotWCF), new NetTcpBinding(), "net.tcp://" + direccion + "/" + servicio);
            host.Open();
            return host;
        }

        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Uso: KSoRevotWCF.exe <host:port> <service> <provider>...");
                return 2;
            }
            Abrir(args[0], args[1], args.Skip(2).ToArray(), Console.Out);
            Console.WriteLine("KSoRevotWCF escuchando en net.tcp://" + args[0] + "/" + args[1]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        #endregion
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKSoRevot : IKSoRevotWCF
    {
        #region Private Vars

        internal static string[] Proveedores = new string[0];
        internal static TextWriter Salida = Console.Out;

        private string usuario;

        #endregion

        #region Utilitarios

        private void ValidaSesion()
        {
            if (usuario == null)
            {
                throw new FaultException("Se requiere iniciar sesion (ProgramLogin) antes de esta llamada");
            }
        }

        private void ValidaProveedor(string ProviderName)
        {
            ValidaSesion();
            if (!Proveedores.Contains(ProviderName))
            {
                throw new FaultException("Proveedor desconocido: " + ProviderName);
            }
        }

        private static string Texto(object valor)
        {
            object[] lista = valor as object[];
            return lista == null ? Convert.ToString(valor) : string.Join("|", lista.Select(Texto));
        }

        private void Imprimir(string llamada, params object[] argumentos)
        {
            Salida.WriteLine(llamada + " " + usuario + " " + string.Join(" ", argumentos.Select(Texto)));
            Salida.Flush();
        }

        #endregion

        #region IKSoRevotWCF Members

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ValidaProveedor(ProviderName);
            Imprimir("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            ValidaProveedor(ProviderName);
            RecsOut = Params.Length;
            return CommandText + "|" + Texto(Params);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            ValidaProveedor(ProviderName);
            return Texto(Data);
        }

        public object AS_GetProviderNames()
        {
            ValidaSesion();
            return string.Join("|", Proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            ValidaProveedor(ProviderName);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            ValidaProveedor(ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            ValidaProveedor(ProviderName);
            Imprimir("AS_Execute", ProviderName, CommandText, Params);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string user = pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            string password = pDataIN.Length > 1 ? Convert.ToString(pDataIN[1]) : "";
            pDataOUT = new object[0];
            if (user == "" || password == "")
            {
                pStError = user == "" ? "Falta el usuario" : "Falta la contrasena";
                return 1;
            }
            usuario = user;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            ValidaSesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            ValidaSesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            ValidaSesion();
            Imprimir("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            ValidaSesion();
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            ValidaSesion();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ValidaSesion();
            Imprimir("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            ValidaSesion();
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }

        #endregion
    }
}
