// Stand-in for the Kactus application server: hosts IKNmComliWCF in memory, with no database.
using KNmComliBD.ServiceReference;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Threading;
namespace KNmComliWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKNmComli : IKNmComliWCF
    {
        private string usuario;
        private string empresa;
        private List<string> salidas = new List<string>();
        private Dictionary<string, object> paquetes = new Dictionary<string, object>();
        public static ServiceHost CrearHost(string servidor, string servicio)
        {
            ServiceHost host = new ServiceHost(typeof(ServidorKNmComli));
            host.AddServiceEndpoint(typeof(IKNmComliWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://" + servidor + "/" + servicio);
            host.Open();
            return host;
        }
        public static void Main(string[] args)
        {
            ServiceHost host = CrearHost(args.Length > 0 ? args[0] : "localhost:8523", args.Length > 1 ? args[1] : "KNmComliWCF");
            Console.WriteLine("Escuchando en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }
        private void VerificaSesion()
        {
            if (this.usuario == null)
            {
                throw new FaultException("La sesión no ha ingresado, debe ingresar nuevamente");
            }
        }
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string usuario = Convert.ToString(pDataIN[0]);
            if (usuario == "")
            {
                pDataOUT = new object[0];
                pStError = "Usuario vacío: ingreso rechazado";
                return 1;
            }
            this.usuario = usuario;
            pDataOUT = new object[] { "Bienvenido " + usuario };
            pStError = "";
            return 0;
        }
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            this.VerificaSesion();
            this.paquetes[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            this.VerificaSesion();
            object paquete;
            this.paquetes.TryGetValue(ProviderName, out paquete);
            RecsOut = paquete == null ? 0 : 1;
            OwnerData = CommandText + "(" + string.Join(",", Params) + ")";
            return paquete;
        }
        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            this.VerificaSesion();
            return ProviderName + "(" + string.Join(",", Data) + ")";
        }
        public object AS_GetProviderNames()
        {
            this.VerificaSesion();
            return string.Join(",", this.paquetes.Keys);
        }
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            this.VerificaSesion();
            return ProviderName + ":" + OwnerData;
        }
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            this.VerificaSesion();
            OwnerData = RequestType;
            return ProviderName + ":" + Row;
        }
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            this.VerificaSesion();
            OwnerData = ProviderName;
            Params = CommandText + "(" + Params + ")";
        }
        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            this.VerificaSesion();
            pDataOUT = new object[] { this.usuario, this.empresa, string.Join(",", this.salidas), string.Join(",", pDataIN) };
            return pDataIN.Length;
        }
        public DateTime BuscarFechaServidor()
        {
            this.VerificaSesion();
            return DateTime.Now;
        }
        public void ActualizarSalidas(string pStCodProg)
        {
            this.VerificaSesion();
            this.salidas.Add(pStCodProg);
        }
        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            this.VerificaSesion();
            pDataOUT = pArrPrograma.Select(p => (object)(pStTipUsua + "/" + pStCodUsua + "/" + p + ".exe " + pStParams)).ToArray();
        }
        public int GenerarRMT(object[] pDataIN)
        {
            this.VerificaSesion();
            return pDataIN.Length;
        }
        public void AsignaEmpresa(object[] pDataIN)
        {
            this.VerificaSesion();
            this.empresa = Convert.ToString(pDataIN[0]);
        }
        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            this.VerificaSesion();
            string sentencia = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[0];
            pStError = "";
            if (!sentencia.StartsWith("SELECT ", StringComparison.OrdinalIgnoreCase))
            {
                pStError = "Sentencia no soportada: " + sentencia;
                return 1;
            }
            try
            {
                pDataOUT = new object[] { new DataTable().Compute(sentencia.Substring(7), "") };
                return 0;
            }
            catch (Exception ex)
            {
                pStError = ex.Message;
                return 1;
            }
        }
    }
}
