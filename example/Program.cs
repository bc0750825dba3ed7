// The COM client's part: creates the application server, logs in and reads a provider's records.
using System;
using KSoRevotBD;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Five arguments are needed: the address as host:port, the service name, the user, the
            // password and the provider; exit code 2 marks a usage error.
            if (args.Length < 5)
            {
                Console.Error.WriteLine("Uso: Example.exe <host:port> <service> <user> <password> <provider>");
                return 2;
            }
            // Disposing at the block's end releases the server object before the process exits.
            using (KSoRevot server = new KSoRevot())
            {
                server.Set_Appserver(args[0], args[1]);

                object dataOut;
                string txtError;
                int login = server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out txtError);
                Console.WriteLine("ProgramLogin: " + login + " " + txtError);
                // A result of 1 is a refused login, and the process then exits with 1; any other
                // result goes on to the calls below.
                if (login == 1)
                {
                    return 1;
                }

                Console.WriteLine("Fecha del servidor: " + server.BuscarFechaServidor());
                Console.WriteLine("Proveedores: " + server.AS_GetProviderNames());

                int recsOut;
                // DBNull.Value as Params is sent as a one-item array, as the tests'
                // DBNullAndSingleValues check shows.
                object param = DBNull.Value;
                object ownerData = null;
                object registros = server.AS_GetRecords(args[4], -1, out recsOut, 0, "", ref param, ref ownerData);
                Console.WriteLine("Registros (" + recsOut + "): " + registros);
            }
            return 0;
        }
    }
}
