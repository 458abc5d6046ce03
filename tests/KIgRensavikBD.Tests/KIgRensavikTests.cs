namespace KIgRensavikBD.Tests
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using Xunit;

    /// <summary>
    /// Drives KIgRensavik as a COM caller would, against the app-server stand-in hosted in-process
    /// on a free loopback port.
    /// </summary>
    public class KIgRensavikTests : IDisposable
    {
        /// <summary>
        /// The host joins these names, so AS_GetProviderNames is expected to give
        /// "Clientes,Pedidos".
        /// </summary>
        private static readonly string[] Providers = new string[] { "Clientes", "Pedidos" };
        private int port;
        private ServiceHost host;

        public KIgRensavikTests()
        {
            // Port 0 lets the system choose a free loopback port. The listener only reads that
            // port and stops, which frees it for the service host.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            this.port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            this.host = AppServer.Program.OpenHost(this.port, Providers);
        }

        public void Dispose()
        {
            // Abort closes the host at once, without waiting for open client sessions to finish.
            this.host.Abort();
        }

        [Fact]
        public void ProgramLoginReturnsTheUserOrTheServersRefusal()
        {
            KIgRensavik client = this.Connect();
            object dataOut;
            string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, (object[]) dataOut);
            Assert.Equal(1, client.ProgramLogin(new object[] { "", "clave" }, out dataOut, out error));
            Assert.Equal("Usuario no informado", error);
        }

        [Fact]
        public void ForwardedCallsAnswerFromTheirInput()
        {
            KIgRensavik client = this.Login("ana");
            object dataOut;
            string error;
            Assert.Equal(2, client.Generic(new object[] { "a", 5 }, out dataOut));
            Assert.Equal(new object[] { "a", 5 }, (object[]) dataOut);
            // DBNull is expected to reach the server as a one-element array holding "". The host
            // echoes that array and returns its length, 1.
            Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, (object[]) dataOut);
            // The host answers with its own DateTime.Now on this machine, so a one-minute window
            // either side is enough.
            Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            client.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "x", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "P1", "P2" }, (object[]) dataOut);
            Assert.Equal(3, client.GenerarRMT(new object[] { "r1", "r2", "r3" }));
            Assert.Equal(2, client.EjecutarSQL(new object[] { "SELECT 1", "x" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1", "x" }, (object[]) dataOut);
            Assert.Equal(2, client.Procesar(new object[] { "pr", 1 }, out dataOut, out error));
            Assert.Equal(new object[] { "pr", 1 }, (object[]) dataOut);
            Assert.Equal(2, client.Progreso(new object[] { "pg", 2 }, out dataOut, out error));
            Assert.Equal(new object[] { "pg", 2 }, (object[]) dataOut);
            // The host prints these two calls to the console of this process, so output is
            // captured here. The finally block restores the console even if a call throws.
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                client.ActualizarSalidas("PRG01");
                client.AsignaEmpresa(new object[] { "E1", "E2" });
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("ActualizarSalidas PRG01", printed.ToString());
            Assert.Contains("AsignaEmpresa E1,E2", printed.ToString());
        }

        [Fact]
        public void AppServerCallsConvertTheirValues()
        {
            KIgRensavik client = this.Login("ana");
            object owner = "dueno";
            object parameters = new object[] { "p1", "p2" };
            int count;
            Assert.Equal("Clientes|SELECT|p1,p2", client.AS_GetRecords("Clientes", -1, out count, 0, "SELECT", ref parameters, ref owner));
            Assert.Equal(2, count);
            // The ref argument is expected back as an empty string, not as the array that was
            // passed.
            Assert.Equal("", parameters);
            parameters = DBNull.Value;
            // DBNull becomes { "" } and the null command text joins as nothing: "Clientes|" + "" +
            // "|" + "" gives "Clientes||". The count is 1.
            Assert.Equal("Clientes||", client.AS_GetRecords("Clientes", -1, out count, 0, null, ref parameters, ref owner));
            Assert.Equal(1, count);
            // The host returns null, which is expected to reach the caller as DBNull.Value.
            Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("Clientes", "delta", 0, out count, ref owner));
            Assert.Equal(0, count);
            Assert.Equal("d1,d2", client.AS_DataRequest("Clientes", new object[] { "d1", "d2" }));
            Assert.Equal("", client.AS_DataRequest("Clientes", DBNull.Value));
            Assert.Equal("Pedidos", client.AS_GetParams("Pedidos", ref owner));
            Assert.Equal("Clientes,Pedidos", client.AS_GetProviderNames());
            Assert.Equal("fila", client.AS_RowRequest("Clientes", "fila", 1, ref owner));
            parameters = "p";
            client.AS_Execute("Clientes", "UPDATE", ref parameters, ref owner);
            // The host copies CommandText into OwnerData. Params is expected back unchanged as
            // "p".
            Assert.Equal("UPDATE", owner);
            Assert.Equal("p", parameters);
        }

        [Fact]
        public void ServerFaultComesBackAsComExceptionWithItsText()
        {
            KIgRensavik client = this.Connect();
            COMException fault = Assert.Throws<COMException>(() => client.Generic(new object[] { "a", "b" }, out object ignored));
            // No login has run, so the host throws a FaultException. Its text is expected to
            // become the COMException message unchanged.
            Assert.Equal("Generic: debe ingresar con ProgramLogin primero", fault.Message);
        }

        [Fact]
        public void LostConnectionRebuildsTheChannelLogsInAgainAndRetries()
        {
            KIgRensavik client = this.Login("ana");
            // An empty user makes the host refuse with code 1. This client keeps the refused login
            // for the retry checked below.
            KIgRensavik refused = this.Login("");
            this.RestartHost();
            object dataOut;
            string error;
            // The restart lost the session, so this call succeeds only if the client reconnects,
            // logs in as "ana" again and repeats the call.
            Assert.Equal(2, client.EjecutarSQL(new object[] { "SELECT 1", "x" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1", "x" }, (object[]) dataOut);
            // When the refused client logs in again, the host refuses again, and its refusal text
            // is expected to surface as the COMException message.
            COMException relogin = Assert.Throws<COMException>(() => refused.EjecutarSQL(new object[] { "a", "b" }, out object ignored, out string text));
            Assert.Equal("Usuario no informado", relogin.Message);
            // A second restart checks that recovery also works for the AS_ calls.
            this.RestartHost();
            object owner = null;
            object parameters = new object[] { "p1", "p2" };
            int count;
            Assert.Equal("Clientes|SELECT|p1,p2", client.AS_GetRecords("Clientes", -1, out count, 0, "SELECT", ref parameters, ref owner));
        }

        [Fact]
        public void LoginAndProcesarReturnZeroWithTheFailureWhenTheServerIsGone()
        {
            KIgRensavik login = this.Login("ana");
            KIgRensavik process = this.Login("ana");
            this.host.Close();
            object dataOut;
            string error;
            Assert.Equal(0, login.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
            // Once the host is closed, dataOut is expected to be the integer 0, with error holding
            // some text instead of an exception.
            Assert.Equal(0, dataOut);
            Assert.NotEmpty(error);
            Assert.Equal(0, process.Procesar(new object[] { "a", "b" }, out dataOut, out error));
            Assert.Equal(0, dataOut);
            Assert.NotEmpty(error);
        }

        [Fact]
        public void CallAfterDisposeRaisesComException()
        {
            KIgRensavik client = this.Login("ana");
            client.Dispose();
            Assert.Throws<COMException>(() => client.GenerarRMT(new object[] { "a", "b" }));
        }

        private KIgRensavik Connect()
        {
            KIgRensavik client = new KIgRensavik();
            client.Set_Appserver("localhost", this.port.ToString());
            return client;
        }

        private KIgRensavik Login(string user)
        {
            KIgRensavik client = this.Connect();
            object dataOut;
            string error;
            // The result is ignored, so Login("") returns a client whose login was refused.
            client.ProgramLogin(new object[] { user, "clave" }, out dataOut, out error);
            return client;
        }

        private void RestartHost()
        {
            this.host.Close();
            // The same port lets existing clients reach the new host, whose sessions start with no
            // user.
            this.host = AppServer.Program.OpenHost(this.port, Providers);
        }
    }
}
