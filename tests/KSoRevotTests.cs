using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace KSoRevotBD.Tests
{
    /// <summary>
    /// Drives KSoRevot as the COM client does, against the stand-in server opened in-process.
    /// </summary>
    public class KSoRevotTests : IDisposable
    {
        #region Setup

        private readonly string direccion;
        private readonly StringWriter salida = new StringWriter();
        private ServiceHost host;
        private readonly KSoRevot server = new KSoRevot();
        private object ownerData;

        public KSoRevotTests()
        {
            // Binding to port 0 lets the system pick a free port, read back from LocalEndpoint;
            // the listener is stopped so the host can open on that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            direccion = "localhost:" + ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            Abrir("KSoRevotWCF");
            server.Set_Appserver(direccion, "KSoRevotWCF");
            Assert.Equal(0, Login("juan", "secreto"));
        }

        public void Dispose()
        {
            // Dispose_LaterCallsRaiseCOMException already disposes the client, so in that test it
            // is disposed a second time here.
            server.Dispose();
            host.Close();
        }

        private void Abrir(string servicio)
        {
            host = KSoRevotWCF.Program.Abrir(direccion, servicio, new[] { "clientes", "pedidos" }, salida);
        }

        private void Reiniciar()
        {
            host.Close();
            Abrir("KSoRevotWCF");
        }

        private int Login(string user, string password)
        {
            object dataOut;
            string txtError;
            return server.ProgramLogin(new object[] { user, password }, out dataOut, out txtError);
        }

        private object GetRecords(string CommandText, object Params, out int RecsOut)
        {
            object resultado = ((Midas.IAppServer)server).AS_GetRecords("clientes", -1, out RecsOut, 0, CommandText, ref Params, ref ownerData);
            // Whatever Params was sent, the client is required to hand it back as an empty string.
            Assert.Equal("", Params);
            return resultado;
        }

        #endregion

        #region Calls

        [Fact]
        public void Set_Appserver_ReachesTheNamedService()
        {
            host.Close();
            Abrir("Otro");
            server.Set_Appserver(direccion, "Otro");
            Assert.Equal(0, Login("ana", "clave"));
        }

        [Fact]
        public void ProgramLogin_ReturnsTheServersData()
        {
            object dataOut;
            string txtError;
            Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out txtError));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
            Assert.Equal("", txtError);
        }

        [Fact]
        public void Generic_ReturnsCountAndData()
        {
            object dataOut;
            Assert.Equal(2, server.Generic(new object[] { "a", 7 }, out dataOut));
            Assert.Equal(new object[] { "a", 7 }, (object[])dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsTheServersDate()
        {
            Assert.True((DateTime.Now - server.BuscarFechaServidor()).Duration() < TimeSpan.FromMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_ReachesTheServer()
        {
            server.ActualizarSalidas("PRG01");
            Assert.Contains("ActualizarSalidas juan PRG01", salida.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArreglo_ReturnsTheServersAnswer()
        {
            object dataOut;
            server.BuscarPathProgramaArreglo(new object[] { "PRG01", "PRG02" }, "", "A", "juan", out dataOut);
            Assert.Equal(new object[] { "PRG01", "PRG02" }, (object[])dataOut);
        }

        [Fact]
        public void GenerarRMT_ReturnsTheServersCount()
        {
            Assert.Equal(3, server.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void AsignaEmpresa_ReachesTheServer()
        {
            server.AsignaEmpresa(new object[] { "EMP01", 5 });
            Assert.Contains("AsignaEmpresa juan EMP01|5", salida.ToString());
        }

        [Fact]
        public void EjecutarSQL_ReturnsResultDataAndError()
        {
            object dataOut;
            string txtError;
            Assert.Equal(1, server.EjecutarSQL(new object[] { "q" }, out dataOut, out txtError));
            Assert.Equal(new object[] { "q" }, (object[])dataOut);
            Assert.Equal("", txtError);
        }

        [Fact]
        public void AS_GetRecords_ReturnsTheRecords()
        {
            int recsOut;
            Assert.Equal("cmd|a|1", GetRecords("cmd", new object[] { "a", 1 }, out recsOut));
            Assert.Equal(2, recsOut);
        }

        [Fact]
        public void AS_ApplyUpdates_ReturnsDBNullWhenNoErrorPacket()
        {
            int errorCount;
            Assert.Equal(DBNull.Value, ((Midas.IAppServer)server).AS_ApplyUpdates("clientes", new byte[] { 1 }, 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            Assert.Contains("AS_ApplyUpdates juan clientes", salida.ToString());
        }

        [Fact]
        public void AS_GetProviderNames_ReturnsTheServersProviders()
        {
            Assert.Equal("clientes|pedidos", ((Midas.IAppServer)server).AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams_ReturnsTheServersAnswer()
        {
            Assert.Equal("pedidos", ((Midas.IAppServer)server).AS_GetParams("pedidos", ref ownerData));
        }

        [Fact]
        public void AS_DataRequest_ReturnsTheServersAnswer()
        {
            Assert.Equal("a|b", ((Midas.IAppServer)server).AS_DataRequest("clientes", new object[] { "a", "b" }));
        }

        [Fact]
        public void AS_RowRequest_ReturnsTheServersAnswer()
        {
            Assert.Equal("fila", ((Midas.IAppServer)server).AS_RowRequest("clientes", "fila", 1, ref ownerData));
        }

        [Fact]
        public void AS_Execute_ReachesTheServer()
        {
            object param = "p1";
            ((Midas.IAppServer)server).AS_Execute("pedidos", "cmd", ref param, ref ownerData);
            Assert.Contains("AS_Execute juan pedidos cmd p1", salida.ToString());
        }

        [Fact]
        public void ServerFault_BecomesCOMExceptionWithItsText()
        {
            Assert.Contains("Proveedor desconocido: nada", Assert.Throws<COMException>(() => ((Midas.IAppServer)server).AS_GetParams("nada", ref ownerData)).Message);
        }

        [Fact]
        public void LostSession_RetryingCallLogsInAgain()
        {
            Reiniciar();
            int recsOut;
            Assert.Equal("cmd|a", GetRecords("cmd", "a", out recsOut));
        }

        [Fact]
        public void Dispose_LaterCallsRaiseCOMException()
        {
            server.Dispose();
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
        }

        #endregion

        #region Rules

        [Fact]
        public void ProgramLogin_EmptyFieldIsRefusedWithTheServersText()
        {
            object dataOut;
            string txtError;
            Assert.Equal(1, server.ProgramLogin(new object[] { "juan", "" }, out dataOut, out txtError));
            Assert.Equal("Falta la contrasena", txtError);
        }

        [Fact]
        public void DBNullAndSingleValues_AreSentAsArrays()
        {
            int recsOut;
            // A null CommandText adds nothing and DBNull.Value arrives as one empty item, giving |
            // and a count of 1.
            Assert.Equal("|", GetRecords(null, DBNull.Value, out recsOut));
            Assert.Equal(1, recsOut);
            Assert.Equal("", ((Midas.IAppServer)server).AS_DataRequest("clientes", DBNull.Value));
            object dataOut;
            // Generic echoes its input, so the array holding one empty string shows what DBNull
            // was sent as.
            Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, (object[])dataOut);
        }

        [Fact]
        public void GenerarRMT_NonArrayNamesInvalidCastException()
        {
            // Here a single non-array value is not wrapped; the InvalidCastException's name must
            // reach the COMException message.
            Assert.Contains("InvalidCastException", Assert.Throws<COMException>(() => server.GenerarRMT("x")).Message);
        }

        [Fact]
        public void LostSession_NonRetryingCallRaisesTheInactivityMessage()
        {
            Reiniciar();
            // BuscarFechaServidor is not retried after the lost session; the client reports
            // inactivity instead.
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => server.BuscarFechaServidor()).Message);
        }

        [Fact]
        public void LostSession_ReplayedLoginRefusedRaisesItsText()
        {
            Assert.Equal(1, Login("juan", ""));
            Reiniciar();
            object dataOut;
            string txtError;
            // EjecutarSQL reconnects and replays juan with an empty password; the refusal's text
            // becomes the whole COMException message.
            Assert.Equal("Falta la contrasena", Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "q" }, out dataOut, out txtError)).Message);
        }

        #endregion
    }
}
