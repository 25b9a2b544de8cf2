// Stand-in for the application server that KNmCetil calls: a console program that hosts the
// contract IKNmCetilWCF at net.tcp://localhost:<port>/IKNmCetilWCF, one service instance per
// session, and answers each call from its own arguments and its session's user and company.
// Started as `AppServer.exe <port>`, it prints a line when it listens and one for each call, and
// runs until it is killed.
using System;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmCetilBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Service : IKNmCetilWCF
    {
        private string user;
        private string company;

        static void Main(string[] args)
        {
            // Under Mono each open session keeps a pool thread waiting for its next message; spare
            // threads let new sessions open without waiting for the pool to grow.
            ThreadPool.SetMinThreads(64, 64);
            ServiceHost host = new ServiceHost(typeof(Service));
            string address = "net.tcp://localhost:" + args[0] + "/IKNmCetilWCF";
            host.AddServiceEndpoint(typeof(IKNmCetilWCF), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            Console.WriteLine("AppServer listening on " + address);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Prints the call, refuses it when the session has no login (but for ProgramLogin), and
        /// returns the answer text: the operation, the session's user@company and the arguments.
        /// </summary>
        private string Call(string operation, params object[] args)
        {
            Console.WriteLine(operation + " " + Show(args));
            if (user == null && operation != "ProgramLogin")
                throw new FaultException(operation + ": the session has no login");
            return operation + " " + user + "@" + company + " " + Show(args);
        }

        private static string Show(object value)
        {
            if (value == null) return "null";
            if (value is string) return "'" + value + "'";
            if (value is byte[]) return "0x" + BitConverter.ToString((byte[])value);
            if (value is object[]) return "{" + string.Join(",", ((object[])value).Select(Show)) + "}";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private int Run(string operation, object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            pDataOut = new object[] { Call(operation, pDataIn) };
            pStError = "";
            return pDataIn.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            OwnerData = Call("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = Delta is byte[] ? Math.Min(MaxErrors, ((byte[])Delta).Length) : 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Math.Min(Count, Params.Length);
            return Call("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Call("AS_DataRequest", ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            return Call("AS_GetProviderNames");
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Call("AS_GetParams", ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Call("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Params = Call("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("ProgramLogin", pDataIN);
            pDataOUT = new object[0];
            pStError = "";
            if (string.IsNullOrEmpty(pDataIN[0] as string) || string.IsNullOrEmpty(pDataIN[1] as string))
            {
                pStError = "ProgramLogin: the user or the password is empty";
                return 1;
            }
            user = (string)pDataIN[0];
            pDataOUT = new object[] { user };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            string pStError;
            return Run("Generic", pDataIN, out pDataOUT, out pStError);
        }

        public DateTime BuscarFechaServidor()
        {
            Call("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Call("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            string answer = Call("BuscarPathProgramaArreglo", pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)(answer + " " + Show(p))).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", pDataIN);
            company = pDataIN[0] as string;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Run("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Run("Procesar", pDataIn, out pDataOut, out pStError);
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Run("Progreso", pDataIn, out pDataOut, out pStError);
        }
    }
}
