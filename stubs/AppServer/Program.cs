// Stand-in for the application server, a whole business server that is not rebuilt here: it
// hosts the contract IKIgRensavikWCF over net.tcp and answers each call from what it was sent.
// Arguments: the port, then the provider names it offers.
namespace AppServer
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.Threading;
    using KIgRensavikBD.ServiceReference;

    public static class Program
    {
        public static void Main(string[] args)
        {
            string[] providerNames = new string[args.Length - 1];
            Array.Copy(args, 1, providerNames, 0, providerNames.Length);
            OpenHost(int.Parse(args[0]), providerNames);
            Console.WriteLine("App server listening on port " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Opens the service at net.tcp://localhost:{port}/IKIgRensavikWCF, the address that
        /// ServiceWrapper builds, with fault texts passed on to the client.
        /// </summary>
        public static ServiceHost OpenHost(int port, string[] providerNames)
        {
            AppServerService.ProviderNames = providerNames;
            ServiceHost host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IKIgRensavikWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/" + typeof(IKIgRensavikWCF).Name);
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }
    }

    /// <summary>
    /// One instance per client session: ProgramLogin keeps the user, and every other call needs it.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class AppServerService : IKIgRensavikWCF
    {
        public static string[] ProviderNames = new string[0];

        private string user;

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string candidate = (pDataIN != null && pDataIN.Length > 0) ? pDataIN[0] as string : null;
            if (string.IsNullOrEmpty(candidate))
            {
                pDataOUT = new object[0];
                pStError = "Usuario no informado";
                return 1;
            }
            this.user = candidate;
            pDataOUT = new object[] { candidate };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            this.RequireLogin("Generic");
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            this.RequireLogin("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            this.RequireLogin("ActualizarSalidas");
            Console.WriteLine("ActualizarSalidas " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            this.RequireLogin("BuscarPathProgramaArreglo");
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            this.RequireLogin("GenerarRMT");
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            this.RequireLogin("AsignaEmpresa");
            Console.WriteLine("AsignaEmpresa " + string.Join(",", pDataIN));
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return this.Echo("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return this.Echo("Procesar", pDataIn, out pDataOut, out pStError);
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return this.Echo("Progreso", pDataIn, out pDataOut, out pStError);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            this.RequireLogin("AS_GetRecords");
            RecsOut = Params.Length;
            return ProviderName + "|" + CommandText + "|" + string.Join(",", Params);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            this.RequireLogin("AS_ApplyUpdates");
            ErrorCount = 0;
            return null;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            this.RequireLogin("AS_DataRequest");
            return string.Join(",", Data);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            this.RequireLogin("AS_GetParams");
            return ProviderName;
        }

        public object AS_GetProviderNames()
        {
            this.RequireLogin("AS_GetProviderNames");
            return string.Join(",", ProviderNames);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            this.RequireLogin("AS_RowRequest");
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            this.RequireLogin("AS_Execute");
            OwnerData = CommandText;
        }

        private int Echo(string operation, object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            this.RequireLogin(operation);
            pDataOut = pDataIn;
            pStError = "";
            return pDataIn.Length;
        }

        private void RequireLogin(string operation)
        {
            if (this.user == null)
            {
                throw new FaultException(operation + ": debe ingresar con ProgramLogin primero");
            }
        }
    }
}
